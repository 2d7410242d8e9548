using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Designed for extracting the Superelement Results on SIN-format from the sif-container
    /// </summary>
    internal static class ListOfSuperElementResults {

        /// <summary>
        /// Create a list of the Superelement Results for a card
        /// </summary>
        /// <param name="recordAdministrator">access to SifTool I-O record storage</param>
        /// <param name="Key">Card name for the result extract</param>
        /// <param name="ihref">Superelement reference stored with each result</param>
        /// <returns>list of Superelement Results</returns>
        internal static List<SuperElementResults> getResultsForCard(AdministrateDataRecord recordAdministrator, String Key, int ihref) {
            // Reads every record of the card in sequence; 7351 and 7352 are accepted as data,
            // while 7303 and 7309 end the loop.
            int IERR=0;
            recordAdministrator.InitializeRecord();
            List<SuperElementResults> theList=new List<SuperElementResults>();
            int IHKOR=0, IREC=0;
            SIFToolLowerCase.sfir73(Key, ref IHKOR);
            while (IERR==0 || IERR==7351 || IERR==7352) {
                SIFTool.GREC73(ref Key, ref IREC, recordAdministrator.record, ref recordAdministrator.recLength, ref IERR);
                if (IERR==7303 || IERR==7309) {
                    break;
                } else if (IERR==7304) {
                    recordAdministrator.ExtendRecord();
                    IERR=0;
                    theList=null;
                    theList=new List<SuperElementResults>();
                    SIFToolLowerCase.sfir73(Key, ref IHKOR);
                } else {
                    switch (IERR) {
                        case 0:
                        case 7351:
                        case 7352:
                            {
                                // IREC is passed as the count of values to copy from the record.
                                theList.Add(SuperElementRecordReader.SetSuperElementResults(recordAdministrator, ihref, Key, IREC));
                                break;
                            }
                        default: throw new System.ArgumentException(SIFMethods.Methods("Results::GREC73", IERR));
                    }
                }
            }
            return theList;
        }

    }

    public class SuperElementResults {
        private int ihref;
        private string resultCard;
        private List<double> resultData;

        public int SuperElementReference { get { return ihref; } set { ihref=value; } }
        public string ResultCard { get { return resultCard; } set { resultCard=value; } }
        internal List<double> ResultData { get { return resultData; } set { resultData=value; } }
    }
}
