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

            // Orders by the first pair: ewm ascending, then ewn descending, then the second pair
            // in the same way. Inputs that are not PairBase throw a null reference.
            if (firstMemberDef.ewa().ewm < secondMemberDef.ewa().ewm)
            {
                return -1;
            }
            else if (firstMemberDef.ewa().ewn > secondMemberDef.ewa().ewn)
            {
                return -1;
            }
            else if (firstMemberDef.ewa().ewm == secondMemberDef.ewa().ewm && firstMemberDef.ewa().ewn == secondMemberDef.ewa().ewn)
            {
                if (firstMemberDef.ewb().ewm < secondMemberDef.ewb().ewm)
                {
                    return -1;
                }
                else if (firstMemberDef.ewb().ewm > secondMemberDef.ewb().ewm)
                {
                    return 1;
                }
                else if (firstMemberDef.ewb().ewn > secondMemberDef.ewb().ewn)
                {
                    return -1;
                }
            }
            else
                return 1;
            // Equal keys, and pairs that differ only by a larger second ewn on the right, return
            // 0.
            return 0;
        }

        #endregion
    }

    internal class MemberOrderComparer : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Identical references return 0 before any member is read, so an item compared with
            // itself never touches its keys.
            if (x == y)
            {
                return 0;
            }

            TableEntry firstEntry = x as TableEntry;
            TableEntry secondEntry = y as TableEntry;

            // Sorts by name first and uses bpd only to break ties.
            int result = firstEntry.bpc().CompareTo(secondEntry.bpc());
            if (result != 0)
            {
                return result;
            }
            return firstEntry.bpd().CompareTo(secondEntry.bpd());
        }

        #endregion
    }
}
