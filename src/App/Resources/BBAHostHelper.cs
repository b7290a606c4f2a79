/*
 * Plain data holders for the block structure of a method body. TryBlock lists its try, catch and
 * finally parts, CatchHandler carries an offset and a catch type, and FinallyHandler and
 * NestedScope keep their contents in ArrayLists. ILTextWriter.WriteBlocks chooses its writer by
 * checking which of these types an item is. PositionedItem pairs a TableEntry with a label.
 */
using System;

namespace App.Resources
{
    public class NestedScope
    {
        public System.Int32 Depth;
        public System.Collections.ArrayList Children;
        public NestedScope()
        {
        }
    }

    public class CatchHandler
    {
        public Int32 Offset;
        public System.Collections.ArrayList Handlers;
        public MetadataType CatchType;
        public CatchHandler()
        {
        }
    }

    public class FinallyHandler
    {
        public Int32 Id;
        public System.Collections.ArrayList Body;
        public FinallyHandler()
        {
        }
    }

    public class TryBlock
    {
        public Int32 Level;

        public System.Collections.ArrayList TryBlocks;

        public System.Collections.ArrayList CatchBlocks;

        public System.Collections.ArrayList FinallyBlocks;

        public BlockKind Kind;

        public enum BlockKind
        {
            None = 0,
            Catch = 1,
            Filter = 2,
            Finally = 3,

        }
        /// <summary>
        /// Only Kind is set here; the three ArrayLists stay null until a caller assigns them.
        /// </summary>
        public TryBlock(BlockKind kind)
        {
            Kind = kind;
        }
    }

    public class EmptyState
    {
    }

    public struct PositionedItem
    {
        public TableEntry Member;
        public String Label;

        public PositionedItem(TableEntry p, String s)
        {
            Member = p;
            Label = s;
        }
    }
}
