/*
 * Two IComparer implementations. ReferenceOrderComparer orders PairBase items by their try span
 * and then by their handler span, and MemberOrderComparer orders TableEntry items by name and then
 * by metadata token.
 */
using System;
using System.Collections.Generic;

namespace App.Resources
{
    public class ReferenceOrderComparer : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            PairBase firstMemberDef = x as PairBase;
            PairBase secondMemberDef = y as PairBase;

            // Orders by the protected range: offset ascending, then length descending, then the handler range
            // in the same way. Inputs that are not PairBase throw a null reference.
            if (firstMemberDef.TrySpan().Low < secondMemberDef.TrySpan().Low)
            {
                return -1;
            }
            else if (firstMemberDef.TrySpan().Low == secondMemberDef.TrySpan().Low && firstMemberDef.TrySpan().High > secondMemberDef.TrySpan().High)
            {
                // With the same start, the larger end sorts first, so an outer range comes before
                // ranges nested at its start. Spans (0,20) against (0,10) give -1, while (0,10)
                // against (0,20) falls to the final else and gives 1.
                return -1;
            }
            else if (firstMemberDef.TrySpan().Low == secondMemberDef.TrySpan().Low && firstMemberDef.TrySpan().High == secondMemberDef.TrySpan().High)
            {
                // Handler spans are reached only when both try spans match exactly. With handlers
                // (30,40) and (30,50), the first gets 1, which puts the longer handler first.
                if (firstMemberDef.HandlerSpan().Low < secondMemberDef.HandlerSpan().Low)
                {
                    return -1;
                }
                else if (firstMemberDef.HandlerSpan().Low > secondMemberDef.HandlerSpan().Low)
                {
                    return 1;
                }
                else if (firstMemberDef.HandlerSpan().High > secondMemberDef.HandlerSpan().High)
                {
                    return -1;
                }
                else if (firstMemberDef.HandlerSpan().High < secondMemberDef.HandlerSpan().High)
                {
                    return 1;
                }
            }
            else
                return 1;
            // Equal keys return 0.
            return 0;
        }

        #endregion
    }

    internal class MemberOrderComparer : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            // The reference check returns 0 before any cast, so an item compared with itself never
            // reaches Name().
            if (x == y)
            {
                return 0;
            }

            TableEntry firstEntry = x as TableEntry;
            TableEntry secondEntry = y as TableEntry;

            // Sorts by name first and uses the token only to break ties.
            int result = firstEntry.Name().CompareTo(secondEntry.Name());
            if (result != 0)
            {
                return result;
            }
            // Two distinct entries that share a name still get a fixed order from their tokens;
            // only a shared token as well yields 0.
            return firstEntry.MetadataToken().CompareTo(secondEntry.MetadataToken());
        }

        #endregion
    }
}
