/*
 * Turns every record of one card for one super element into typed BasisData objects, keyed by
 * their identification in a sorted dictionary. The overload with SuperElementData returns null
 * when that card was not listed for the super element. The other overload always returns a
 * dictionary, possibly empty. In both, two records with the same identification make Add throw.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Auxiliary class for reading data records for given super element.
    /// </summary>
    internal static class ListOfSuperElementData {
        /// <summary>
        /// Auxiliary method for reading data records for given super element.
        /// </summary>
        internal static SortedDictionary<int, T> GetSuperelementData<T>(AdministrateDataRecord recordAdministrator, string card, int superElementReference, SuperElementData content) where T : BasisData, new() {
            SortedDictionary<int, T> returnValue = null;
            if (content.Contents.ContainsKey(card)) {
                returnValue = new SortedDictionary<int, T>();
                T t;
                foreach (SuperElementResults sr in ListOfSuperElementResults.getResultsForCard(recordAdministrator, card, superElementReference)) {
                    t = new T();
                    t.SetData(sr);
                    returnValue.Add(t.Id, t);
                }
            }
            return returnValue;
        }

        internal static SortedDictionary<int, T> GetSuperelementData<T>(AdministrateDataRecord recordAdministrator, string card, int superElementReference) where T : BasisData, new() {
            SortedDictionary<int, T> returnValue = null;
            returnValue = new SortedDictionary<int, T>();
            T t;
            foreach (SuperElementResults sr in ListOfSuperElementResults.getResultsForCard(recordAdministrator, card, superElementReference)) {
                t = new T();
                t.SetData(sr);
                returnValue.Add(t.Id, t);
            }
            return returnValue;
        }
    }
}
