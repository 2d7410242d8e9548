using System;
using System.Linq;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// This is a class to hold a pair of integers used for e.g. 
    /// element reference and internal element reference or 
    /// node reference and internal node reference
    /// </summary>
    internal struct Pair : IComparable<Pair>
    {
        private int first;
        private int second;
        public Pair(int f, int s)
        {
            first = f;
            second = s;
        }
        internal int First
        {
            get { return first; }
        }
        internal int Second
        {
            get { return second; }
        }
        #region IComparable<Pair> Members

        /// <summary>
        /// Orders by First, then by Second, so pairs sort by element or node reference first.
        /// Returns 0 only when both members are equal.
        /// </summary>
        int IComparable<Pair>.CompareTo(Pair other)
        {
            int value = 0;

            if (this.First == other.First)
            {
                if (this.Second > other.Second)
                {
                    value = 1;
                }
                else if (this.Second < other.Second)
                {
                    value = -1;
                }
            }
            else if (this.First > other.First)
            {
                value = 1;
            }
            else if (this.First < other.First)
            {
                value = -1;
            }

            return value;
        }
        #endregion
    }

}
