/*
 * Identifies a SIF card by its type name plus up to three integer indices, and orders these
 * identifiers. The constructors take an array whose first entry is the index count and whose
 * following entries are the indices. One constructor can store the indices in reverse order.
 * Ordering compares the type's order from SifCardIndexInfo first and then i, j and k in turn, and
 * Equals and CompareTo both rest on it. The == and != operators use a separate test that only
 * checks whether two cards match.
 */
using System.Collections.Generic;
namespace GALDALOR.Sesam.Commons.SifTool
{
    public class SifCard_Index : System.IComparable<SifCard_Index>
    {
        public SifCard_Index(string ident, int[] indexValues)
        {
            this.Ident = ident;
            // indexValues[0] is the count of indices; a count of 0 reads no further entry, so {0}
            // is enough.
            this.NumberOfIndexValues = indexValues[0];

            this.SetStandardIndexer(indexValues);
        }

        public SifCard_Index(string ident, int[] indexValues, bool swap)
        {
            this.Ident = ident;
            this.NumberOfIndexValues = indexValues[0];

            // TEMP-FIX: for now, we assume that HYP1(2), HYP3(4), HYP6(7) and HYP9(10) are erroneously written. There are two 
            // options: either the entries should be swapped, or the corresponding cards need to be written properly 
            // (for example: GRDELI 1 2 should be GRDELI 2 1, and GRDELE 3 3 4 should be GRDELE 4 3 3). 
            // Unfortunately, there is no way to detect how the error was made in the SIF. Therefore, base on what 
            // Sesam does, we swap the entries

            if (swap && this.NumberOfIndexValues > 1)
            {
                // A count of 1 has nothing to reverse, so that case takes the standard path.
                this.SetSwappedIndexer(indexValues);
            }
            else
            {
                this.SetStandardIndexer(indexValues);
            }
        }

        #region Update Indexers

        /// <summary>
        /// Copies entries 1 to 3 into i, j and k as far as the count allows. A count above 3 still
        /// fills only these three fields.
        /// </summary>
        private void SetStandardIndexer(int[] indexValues)
        {

            if (this.NumberOfIndexValues > 0)
            {
                this.i = indexValues[1];
            }

            if (this.NumberOfIndexValues > 1)
            {
                this.j = indexValues[2];
            }

            if (this.NumberOfIndexValues > 2)
            {
                this.k = indexValues[3];
            }
        }
        /// <summary>
        /// Reverses the entries, so {3, 1, 2, 5} gives i = 5, j = 2, k = 1. It is reached only with
        /// a count above 1, so any count other than 2 takes the three-index branch and needs at
        /// least four entries.
        /// </summary>
        private void SetSwappedIndexer(int[] indexValues)
        {

            //note: indices are swapped so they are proper
            if (this.NumberOfIndexValues == 2)
            {
                this.i = indexValues[2];
                this.j = indexValues[1];
            }
            else
            {
                this.i = indexValues[3];
                this.j = indexValues[2];
                this.k = indexValues[1];
            }
        }

        #endregion

        #region Properties

        int NumberOfIndexValues { get; set; }

        /// <summary>
        /// Indices beyond the count keep their default of 0.
        /// </summary>
        int i { get; set; }
        int j { get; set; }
        int k { get; set; }

        public string Ident { get; private set; }

        #endregion

        #region IComparable Comparer Methods
        int System.IComparable<SifCard_Index>.CompareTo(SifCard_Index other)
        {
            return this.GetLexicoGraphicIndex(other);
        }

        /// <summary>
        /// Compares the card-type order first and goes to i, then j, then k only on a tie, stopping
        /// at the first difference. How many indices are compared follows this card's count, not
        /// the other's. For example, with the same type, i of 5 and 5, and j of 2 and 4, the result
        /// is -1.
        /// </summary>
        public int GetLexicoGraphicIndex(SifCard_Index other)
        {
            int result = this.CompareIndexValues(SifCardIndexInfo.GetSifCardOrder(this.Ident),
                                                    SifCardIndexInfo.GetSifCardOrder(other.Ident));

            if (result == 0 && this.NumberOfIndexValues > 0)
            {
                int tempResult = this.CompareIndexValues(i, other.i);

                if (this.NumberOfIndexValues > 1 && tempResult == 0)
                {
                    int tempResult2 = this.CompareIndexValues(j, other.j);
                    if (this.NumberOfIndexValues > 2 && tempResult2 == 0)
                    {
                        result = this.CompareIndexValues(k, other.k);
                    }
                    else
                    {
                        result = tempResult2;
                    }
                }
                else
                {
                    result = tempResult;
                }
            }

            return result;
        }

        // returns -1 if i_this < i_other, 0 if equal, 1 if i_this > i_other
        private int CompareIndexValues(int i_this, int i_other)
        {
            int result = 0;
            if (i_this > i_other)
            {
                result = 1;
            }
            else if (i_this < i_other)
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// The hash depends only on the card type's order, so two cards that Equals treats as equal
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return SifCardIndexInfo.GetSifCardOrder(this.Ident);
        }

        public override bool Equals(object obj)
        {
            bool are_indices_equal = false;
            // A null or non-SifCard_Index argument returns false.
            if (obj is SifCard_Index && this.GetLexicoGraphicIndex((SifCard_Index)obj) == 0)
            {
                are_indices_equal = true;
            }

            return are_indices_equal;
        }

        /// <summary>
        /// Uses AnotherComparer rather than Equals, and only asks whether its result is 0.
        /// </summary>
        public static bool operator ==(SifCard_Index p1, SifCard_Index p2)
        {
            bool result = false;

            if (SifCard_Index.AnotherComparer(p1, p2) == 0)
            {
                result = true;
            }

            return result;
        }

        public static bool operator !=(SifCard_Index p1, SifCard_Index p2)
        {
            bool result = false;

            if (SifCard_Index.AnotherComparer(p1, p2) != 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns 0 for a match and a nonzero value otherwise. A mismatch in the indices gives 1
        /// whichever card is larger, so the value works as a test, not as an ordering.
        /// </summary>
        private static int AnotherComparer(SifCard_Index p1, SifCard_Index p2)
        {
            // Two nulls match and a null against a card does not; this also keeps the member reads
            // below from touching null.
            if (object.ReferenceEquals(p1, null) || object.ReferenceEquals(p2, null))
            {
                return object.ReferenceEquals(p1, p2) ? 0 : 1;
            }

            int result = p1.CompareIndexValues(SifCardIndexInfo.GetSifCardOrder(p1.Ident),
                                                    SifCardIndexInfo.GetSifCardOrder(p2.Ident));

            // Indices are compared only when both cards have the same count of 1 to 3. With equal
            // type order but different counts, or a count above 3, the result stays 0.
            if (result == 0 && p1.NumberOfIndexValues == p2.NumberOfIndexValues && p1.NumberOfIndexValues > 0)
            {
                if (p1.NumberOfIndexValues == 1 && p1.i != p2.i)
                {
                    result = 1;
                }

                if (p1.NumberOfIndexValues == 2)
                {
                    if (p1.i != p2.i || p1.j != p2.j)
                    {
                        result = 1;
                    }
                }

                if (p1.NumberOfIndexValues == 3)
                {
                    if (p1.i != p2.i || p1.j != p2.j || p1.k != p2.k)
                    {
                        result = 1;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
