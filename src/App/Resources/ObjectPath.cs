/*
 * Holds a path as segments produced by ParseSegments and writes them back out as text. ToString
 * goes through the segments in order. For each one it adds a separator chosen by IsHierarchical,
 * or none when that is null, and then the name. Indexer segments also get an argument list built
 * from StringTable markers: opening text, text between arguments, and closing text. Each
 * argument's type is written through a format string.
 */
using System;
using System.Text;

namespace App.Resources
{
    internal partial class ObjectPath
    {
        private static readonly char[] Separators = new char[] { '.', '/', '[', ']' };

        private readonly PathSegment[] segments;

        public ObjectPath( string path )
        {
            segments = ParseSegments( path );
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach ( PathSegment segment in segments )
            {
                // A null IsHierarchical means no separator; true and false each pick a different
                // StringTable text.
                if ( segment.IsHierarchical.HasValue )
                {
                    if ( segment.IsHierarchical.Value )
                        builder.Append( StringTable.gyt() );
                    else
                        builder.Append( StringTable.god() );
                }
                builder.Append( segment.Name );
                if ( segment.IsIndexer )
                {
                    IndexerArgument[] arguments = segment.IndexerArguments;
                    for ( int i = 0; i < arguments.Length; i++ )
                    {
                        // The first argument gets the opening text and each later one gets the
                        // between-arguments text, so three arguments produce opening, between,
                        // between.
                        if ( i == 0 )
                            builder.Append( StringTable.gwh() );
                        else
                            builder.Append( StringTable.gvp() );

                        if ( !string.IsNullOrEmpty( arguments[ i ].Type ) )
                            builder.AppendFormat( StringTable.ijs(), arguments[ i ].Type );

                        if ( !string.IsNullOrEmpty( arguments[ i ].Value ) )
                        {
                            string value = arguments[ i ].Value;
                            // Each '[', ']' or space in a value is preceded by the
                            // StringTable.iwk() text. All other characters are copied as they are.
                            for ( int j = 0; j < value.Length; j++ )
                            {
                                char ch = value[ j ];
                                if ( ch == '[' || ch == ']' || ch == ' ' )
                                    builder.Append( StringTable.iwk() );
                                builder.Append( ch );
                            }
                        }
                    }
                    builder.Append( StringTable.gwi() );
                }
            }
            return builder.ToString();
        }
    }
}
