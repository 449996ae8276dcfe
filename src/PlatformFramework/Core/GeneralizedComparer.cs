/*
 * Orders values by CompareTo but never returns zero, so equal values count as greater and a sorted
 * collection that uses it keeps duplicates rather than rejecting them.
 */
using System;
using System.Collections.Generic;

namespace PlatformFramework.Core
{
    public class GeneralizedComparer<T> : IComparer<T>
        where T : IComparable
    {
        #region IComparer<T> Members

        int IComparer<T>.Compare(T x, T y)
        {
            int cmp = x.CompareTo(y);
            if (cmp != 0)
            {
                return cmp;
            }
            else
            {
                return 1;
            }
        }

        #endregion
    }
}
