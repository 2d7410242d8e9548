/*
 * Wraps one value so it can be ordered by Comparer<T>.Default, which makes it usable as a sorted
 * key.
 */
using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Comparable number used as a key.
    /// </summary>
    public struct ComparableNumber<T> : IComparable<ComparableNumber<T>>
    {
        private T _x;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">value.</param>
        public ComparableNumber(T x) { _x = x; }

        /// <summary>X value.</summary>
        public T X { get { return _x; } set { _x = value; } }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IComparable. Any raw comparer
        /// result is reduced to -1, 0 or 1; for example, 7 becomes 1.
        /// </summary>
        int IComparable<ComparableNumber<T>>.CompareTo(ComparableNumber<T> other)
        {
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(_x, other.X);
            int iresult2 = 0;
            if (iresult1 < 0) iresult2 = -1;
            else if (iresult1 > 0) iresult2 = 1;
            return iresult2;
        }
    }
}
