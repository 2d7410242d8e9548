/*
 * Orders triples of integers lexicographically by i, then j, then k, so they can serve as sorted
 * keys.
 */
using System;

namespace GALDALOR.Sesam.Commons.SifTool
{
    // This is a class to hold three integers i,j and k
    // used for element number and Gauss point indices i j k

    internal struct Triple : IComparable<Triple>
    {
        private int i;
        private int j;
        private int k;

        internal Triple(int i, int j, int k)
        {
            this.i = i;
            this.j = j;
            this.k = k;
        }
        #region IComparable<Triple> Members

        /// <summary>
        /// Example: (1,2,3) against (1,2,5) gives -1 from k, (2,0,0) against (1,9,9) gives 1 from i
        /// alone, and equal triples give 0.
        /// </summary>
        int IComparable<Triple>.CompareTo(Triple other)
        {
            int value = 0;
            // The first differing component decides the result; later components are compared only
            // when all earlier ones are equal.
            if (this.i == other.i && this.j == other.j)
            {
                if (this.k > other.k)
                {
                    value = 1;
                }
                else if (this.k < other.k)
                {
                    value = -1;
                }
            }
            else if (this.i == other.i)
            {
                if (this.j > other.j)
                {
                    value = 1;
                }
                else if (this.j < other.j)
                {
                    value = -1;
                }
            }
            else if (this.i > other.i)
            {
                value = 1;
            }
            else if (this.i < other.i)
            {
                value = -1;
            }

            return value;
        }

        #endregion

    }
}
