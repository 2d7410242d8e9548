/*
 * Reads the result cases of one superelement. GetExternalResultData selects the superelement and
 * counts the RDRESREF entries. For each entry that is present, it takes the internal number, the
 * external number and the complex flag from the record. It then reads the TDRESREF entry at the
 * same index for a name, after checking that both records carry the same internal number. Null is
 * returned when there are no RDRESREF entries, and an entry without a TDRESREF record keeps a null
 * name.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Designed for extracting external results case numbers
    /// </summary>
    public static class ListOfExternalResultData {
        
        public static List<ExternalResultData> GetExternalResultData(AdministrateDataRecord recordAdministrator, int superElementReference) {
            List<ExternalResultData> rese=null;
            /* Select the superelement with reference 'ihref' */
            SIFToolLowerCase.csel73(ref superElementReference);

            int nnod = 0, nref = 0;
            int[] iref=new int[3];
            String card="RDRESREF";
            SIFToolLowerCase.gnrc73(card, iref, ref nref, out nnod);
            if (nnod>0) {
                rese=new List<ExternalResultData>();
                // With nref set to 1, each gres73 lookup keys only on iref[0], the 1-based entry
                // index.
                nref=1;
                int ires=0;
                int ieres=0;
                int icompl=0;
                String resultcasename=null;
                for (int i=0; i<nnod; i++) {
                    iref[0]=i+1;
                    int nreco=0;
                    SIFToolLowerCase.gres73(recordAdministrator,card, iref, ref nref, out nreco);
                    if (nreco>0) {
                        // These three values must be read now, because the TDRESREF gres73 call
                        // below overwrites the same shared record buffer.
                        ires=(int)recordAdministrator.record[1];
                        ieres=(int)recordAdministrator.record[3];
                        icompl=(int)recordAdministrator.record[5];
                        resultcasename=null;
                        int itres=0;
                        SIFToolLowerCase.gres73(recordAdministrator,"TDRESREF", iref, ref nref, out itres);
                        if (itres>0) {                    
                            int idres=(int)recordAdministrator.record[1];
                            // The TDRESREF record at the same index must hold the same internal
                            // result case number in record[1]; a mismatch stops the whole read
                            // with IOException.
                            if (idres!=ires) {
                                throw new System.IO.IOException("Wrong result case correspondence IRES = "+ires.ToString() + " IREF = "+ idres.ToString());
                            }
                            int icol=(int)recordAdministrator.record[2];
                            // Row and column are packed as row*100+column. Example: 1240 gives row
                            // 12 and column 40. ltxt takes the larger of the two columns and
                            // minchs the larger of the two rows.
                            int irow=icol/100;
                            icol=icol%100;
                            int maxcol=(int)recordAdministrator.record[3];
                            int maxrow=maxcol/100;
                            maxcol=maxcol%100;
                            int ltxt=Math.Max(icol, maxcol);
                            int nlin=0;
                            int minchs=Math.Max(irow, maxrow);
                            List<String> htxt=null;
                            List<String> txt=null;
                            int nhlin=0;
                            int IERR=0;
                            SIFTool.GTXT73(true, ltxt,"TDRESREF", iref, ref nref, ref txt, ref nlin, ref minchs, ref htxt, ref nhlin, ref IERR);
                            switch (IERR) {
                                case 0:
                                case 7304:
                                    // On code 0 or 7304 the loop keeps only the first string of
                                    // the list passed sixth, and an empty list leaves the name
                                    // null. Any other code throws ArgumentException with the text
                                    // from SIFMethods.Methods.
                                    foreach (String text in txt) {
                                        resultcasename=text;
                                        break;
                                    }
                                    break;
                                default:
                                    throw new System.ArgumentException(SIFMethods.Methods("GetResultCaseName::GTXT73", IERR));
                            }
                        }
                        rese.Add(new ExternalResultData(ires, ieres, icompl, resultcasename));
                    }
                }
            }
            return rese;
        }

    }

    /// <summary>
    /// Values are set once in the constructor and are exposed only through getters.
    /// </summary>
    public class ExternalResultData {
        private int ires, ieres, icompl;
        private string resultcasename;

        public ExternalResultData(int internalResultCaseNumber, int externalResultCaseNumber, int complexData, string resultCaseName) {
            ires=internalResultCaseNumber;
            ieres=externalResultCaseNumber;
            icompl=complexData;
            resultcasename=resultCaseName;
        }

        public int InternalResultCaseNumber { get { return ires; } }
        public int ExternalResultCaseNumber { get { return ieres; } }
        public int ComplexFlag { get { return icompl; } }
        public string ResultCaseName { get { return resultcasename; } }
    }
}
