/*
 * Looks up the name of one result case in one superelement. It selects the superelement, reads the
 * TDRESREF entry whose index is the result case number, then reads that entry's text and returns
 * the first string. It returns null when that list is empty.
 */
using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool {

    /// <summary>
    /// Designed for extracting ResultCaseName for a Super Element
    /// </summary>
    internal static class ResultCaseName {

        internal static string GetResultCaseName(AdministrateDataRecord recordAdministrator, int superElementReference, int resultCase) {
            string resultCaseName=null;

            /* Select the superelement with reference 'ihref' */
            SIFToolLowerCase.csel73(ref superElementReference);

            /* Find all TDRESREF-entries with IHREF=ihref and IREF1=ires */
            int IERR=0;
            int nref=0, nnod;
            int[] iref=new int[3];            
            String card = "TDRESREF";
            SIFToolLowerCase.gnrc73(card, iref, ref nref, out nnod);
            // The iref and nref values filled by gnrc73 are overwritten here, so the lookup keys
            // only on the result case number.
            iref[0]=resultCase;
            nref=1;
            SIFToolLowerCase.gres73(recordAdministrator,card,iref, ref nref, out nnod);
            List<String> txt=null;
            int nlin=0;
            // record[3] comes from the gres73 call just above. At least 1 is passed, so a zero or
            // negative value still requests one line.
            int maxlin=Math.Max((int)recordAdministrator.record[3],1);            
            List<String> htxt=null;
            int nhlin=0;
            SIFTool.GTXT73(true, 0, card, iref, ref nref, ref htxt, ref nlin, ref maxlin, ref txt, ref nhlin,ref IERR);
            // Codes other than 0 and 7304 throw ArgumentException with the text from
            // SIFMethods.Methods.
            switch (IERR) {
                case(0):
                case 7304:
                    foreach (String text in htxt) {
                        resultCaseName=text;
                        break;
                    }
                    break;
                default:
                    throw new System.ArgumentException(SIFMethods.Methods("GetResultCaseName::GTXT73", IERR));
            }
            return resultCaseName;
        }
    }
}
