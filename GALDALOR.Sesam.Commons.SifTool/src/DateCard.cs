/*
 * Collects the text of every DATE record for one super element. It first asks gnrc73 how many DATE
 * records exist, then fetches each by its 1-based index with gres73. For each record found, it
 * reads the text lines with GTXT73, using record slots 4 and 3 of the shared record administrator
 * as the record and character counts. GTXT73 status 0 or 7304 is accepted and any other status
 * throws, so the result holds one text list per DATE record found and is empty when there are
 * none.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Class for reading result case data from DATE card. 
    /// </summary>
    internal static class DateCard {
        /// <summary>
        /// Auxiliary method for reading result case data from DATE card. 
        /// </summary>
		internal static List<List<String>> GetDate(AdministrateDataRecord recordAdministrator, int superElementReference) {
            List<List<String>> returnValue = new List<List<String>>();
            SIFToolLowerCase.csel73(ref superElementReference);
            int ISTAT1 = 0;
            int ISTAT2 = 0;
            int NREF = 0;
            int[] IREF = new int[3];
            SIFToolLowerCase.gnrc73("DATE", IREF, ref NREF, out ISTAT1);
            // From here on only IREF[0] carries the record index, so the reference count passed to
            // gres73 is one.
            NREF = 1;
            for (int i = 0; i < ISTAT1; i++) {
                int refNo = i+1;
                IREF[0] = refNo;
                int ISTAT = 0;
                SIFToolLowerCase.gres73(recordAdministrator, "DATE", IREF, ref NREF, out ISTAT);
                // A non-positive status means the record is missing; it is skipped without error
                // and contributes nothing to the result.
                if (ISTAT > 0) {
                    // Both counts are read from the administrator's record filled by the gres73
                    // call just above, so that call has to come first.
                    int NREC = (int)(recordAdministrator.record[4]);
                    int MCHREQ = 0;
                    int NCHREC = (int)(recordAdministrator.record[3]);
                    int LISTCH = 0;
                    List<String> aList = null;
                    List<string> ChRecords = null;
                    SIFTool.GTXT73(true, NREC, "DATE", IREF, ref NREF, ref ChRecords, ref MCHREQ, ref NCHREC, ref aList, ref LISTCH, ref ISTAT2);
                    Boolean accepted = true;
                    switch (ISTAT2)
                    {
                        case 0:
                            break;
                        case 7304:
                            break;
                        default:
                            throw new ArgumentException(SIFMethods.Methods("GetResultCaseName::GTXT73", ISTAT2));
                    }
                    if (accepted) { returnValue.Add(aList); }
                }
            }
            return returnValue;
        }
	}
}
