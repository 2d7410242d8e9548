/*
 * Builds integer maps between the 1-based entry index and the number in record[1] for any card of
 * one superelement. BuildMap0 counts the entries through GetNumberOfEntriesAndReferenceStructure,
 * which also selects the superelement. BuildMapRef_1 then reads each entry. The result is null
 * when there are no entries, and more than one reference level throws.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    internal static class NumberMaps {

        internal static SortedDictionary<int, int> BuildMap0(AdministrateDataRecord recordAdministrator, bool swap, String card, ref int superElementReference) {
            int nref=0, nnod=0;
            int[] iref=new int[3];
            GetNumberOfEntriesAndReferenceStructure(card, ref superElementReference, ref nnod, ref nref, iref);
            SortedDictionary<int, int> theMap=null;
            if (nnod>0) {
                if (nref==1) {
                    theMap=BuildMapRef_1(recordAdministrator, swap, card, iref, ref nnod);
                } else {
                    throw new System.ArgumentException("Error from BuildMap0: Reference level numbering too deep - NREF = "+nref.ToString());
                }
            }
            return theMap;
        }

        /// <summary>
        /// Selects the superelement before counting, so NNOD, NREF and IREF describe the card
        /// within that superelement; PointNumberMaps and NameNumberMaps rely on this too.
        /// </summary>
        internal static void GetNumberOfEntriesAndReferenceStructure(String card, ref int superElementReference, ref int NNOD, ref int NREF, int[] IREF) {
            /* Select the superelement with reference 'ihref' */
            SIFToolLowerCase.csel73(ref superElementReference);

            SIFToolLowerCase.gnrc73(card, IREF, ref NREF, out NNOD);
        }
        
        private static SortedDictionary<int, int> BuildMapRef_1(AdministrateDataRecord recordAdministrator, bool swap, String card, int[] IREF, ref int NNOD) {
            SortedDictionary<int, int> theMap=new SortedDictionary<int, int>();           
            int nreco = 0, NREF = 1;
            for (int i=0; i<NNOD; i++) {
                int k=i+1;
                IREF[0]=k;
                SIFToolLowerCase.gres73(recordAdministrator,card, IREF, ref NREF, out nreco);
                if (nreco>0) {
                    // Example: entry 3 whose record[1] is 105 gives 3→105 without swap and 105→3
                    // with swap. With swap, a repeated record[1] makes Add throw
                    // ArgumentException.
                    if (swap) {
                        theMap.Add((int)recordAdministrator.record[1], k);
                    } else {
                        theMap.Add(k, (int)recordAdministrator.record[1]);
                    }
                }
            }
            return theMap;
        }         
    }
}
