using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Generic pair of comparable elements to use as key.
    /// </summary>
    public struct ComparablePair<T> : IComparable<ComparablePair<T>>
    {
        /// <summary>
        /// Equality and ordering use Comparer&lt;T&gt;.Default, so T needs a default comparison.
        /// Otherwise the comparer throws at the first compare.
        /// </summary>
        private T _x;
        private T _y;

        /// <summary>Initializing constructor.</summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public ComparablePair(T x, T y) { _x = x; _y = y; }

        /// <summary>X.</summary>
        public T X { get { return _x; } set { _x = value; } }
        /// <summary>Y</summary>
        public T Y { get { return _y; } set { _y = value; } }

        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if equal.</returns>
        public static bool operator ==(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = false;
            // Both X and Y must compare equal.
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.X, p2.X);
            int iresult2 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.Y, p2.Y);
            if (iresult1 == 0 && iresult2 == 0) retb = true;
            return retb;
        }

        /// <summary>
        /// Greater than operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if p1 greater than p2.</returns>
        public static bool operator >(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = false;
            // This orders lexicographically: X decides, and Y is compared only when the X values
            // are equal.
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.X, p2.X);
            if (iresult1 == 0)
            {
                int iresult2 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.Y, p2.Y);
                if (iresult2 > 0) retb = true;
            }
            else if (iresult1 > 0) retb = true;
            return retb;
        }

        /// <summary>
        /// Greater than or equal operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if p1 is greater than or equal to p2.</returns>
        public static bool operator >=(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = true;
            // This is defined as "not less than", so it agrees with the < operator.
            if (p1 < p2) retb = false;
            return retb;
        }

        /// <summary>
        /// Not-equal operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if p1 not equal to p2.</returns>
        public static bool operator !=(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = true;
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.X, p2.X);
            int iresult2 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.Y, p2.Y);
            if (iresult1 == 0 && iresult2 == 0) retb = false;
            return retb;
        }

        /// <summary>
        /// Less than operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if p1 less than p2.</returns>
        public static bool operator <(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = false;
            // This orders lexicographically: X decides, and Y is compared only on a tie in X. For
            // example, (1,9) < (2,0).
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.X, p2.X);
            if (iresult1 == 0)
            {
                int iresult2 = System.Collections.Generic.Comparer<T>.Default.Compare(p1.Y, p2.Y);
                if (iresult2 < 0) retb = true;
            }
            else if (iresult1 < 0) retb = true;
            return retb;
        }

        /// <summary>
        /// Less than or equal operator.
        /// </summary>
        /// <param name="p1">First ComparablePair.</param>
        /// <param name="p2">Second ComparablePair.</param>
        /// <returns>True if p1 less than or equal to p2.</returns>
        public static bool operator <=(ComparablePair<T> p1, ComparablePair<T> p2)
        {
            bool retb = true;
            // This is defined as "not greater than", so it agrees with the > operator.
            if (p1 > p2) retb = false;
            return retb;
        }

        /// <summary>
        /// Implements IComparable.CompareTo. Order: smaller X before larger X, and smaller Y before larger Y.
        /// </summary>
        /// <param name="other"> ComparablePair</param>
        /// <returns>Negative integer if smaller than other, positive if larger.</returns>
        public int CompareTo(ComparablePair<T> other)
        {
            // The result is normalized to -1, 0 or 1, with X as the primary key and Y as the
            // secondary key.
            int iresult1 = System.Collections.Generic.Comparer<T>.Default.Compare(_x, other.X);
            int iresult2 = 0;
            if (iresult1 == 0)
            {
                int iresult3 = System.Collections.Generic.Comparer<T>.Default.Compare(_y, other.Y);
                if (iresult3 < 0) iresult2 = -1;
                else if (iresult3 > 0) iresult2 = 1;
            }
            else if (iresult1 < 0) iresult2 = -1;
            else if (iresult1 > 0) iresult2 = 1;

            return iresult2;
        }

        /// <summary>
        /// Method to Equal two objects.
        /// </summary>
        /// <param name="obj"> object to copmare.</param>
        /// <returns>true of false</returns>
        public override bool Equals(object obj) { return base.Equals(obj); }

        /// <summary>
        /// Method to fetch the hash code.
        /// </summary>
        /// <returns>int hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        int IComparable<ComparablePair<T>>.CompareTo(ComparablePair<T> other) { return CompareTo(other); }
    }
}
