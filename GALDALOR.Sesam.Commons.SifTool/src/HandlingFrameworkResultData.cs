/*
 * Opens a framework result database on unit 1, selects its superelement and reads fatigue damage
 * results from it. RVFATDAM values are returned keyed by a pair of indices, and TDFATDAM texts are
 * returned keyed by a reference number. The output can also be moved into a FEM file named after
 * the superelement. OpenFrameworkResultDB must run first, because it sets SuperElementID, which
 * the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;


namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class HandlingFrameworkResultData
    {
        public int SuperElementID { get; private set; }
        
        public void OpenFrameworkResultDB(string path, string name)
        {
            int istat = 0;
            int imd = 1;
            string extensionIn = ".SIN";
            string statusIn = "READ";
            string fillippen = Path.Combine(path, name);
            // The combined path is passed as the prefix with an empty file name. OPEN73 replaces
            // statusIn with the state it found, and only RESULTS is accepted.
            SIFTool.OPEN73(ref imd, fillippen, string.Empty, extensionIn, ref statusIn);

            if (statusIn!="RESULTS")
            {
                ExceptionTrigger.Trigger_ArgumentException("HandlingFrameworkResultData.OpenFrameworkResultDB.SIFTool.OPEN73 - status = "+statusIn);
            }

            int superelementReference = 0;
            // Selects with reference 0, and the reference left in the variable after the call
            // becomes SuperElementID.
            SIFTool.CSEL73(ref superelementReference, ref istat);

            if (istat != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(istat, "HandlingFrameworkResultData.OpenFrameworkResultDB.SIFTool.SIFGLS - ISTAT = " + istat.ToString(CultureInfo.InvariantCulture));
            }
            this.SuperElementID = superelementReference;
        }

        public void CloseFrameworkResultDB()
        {
            int anIMD = 1;
            int istat = 0;
            SIFTool.CLOS73(ref anIMD, ref istat);
            if (istat != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(istat, "HandlingFrameworkResultData.CloseFrameworkResultDB.SIFTool.CLOS73 - ISTAT = " + istat.ToString(CultureInfo.InvariantCulture));
            }
        }


        public Dictionary<ComparablePair<int>, double[]> GetRVFatDamCards()
        {

            Dictionary<ComparablePair<int>, double[]> tmp = new Dictionary<ComparablePair<int>, double[]>();
            int istat = 0;
            // The superelement is selected again, so this works even if another selection was made
            // since opening.
            int sereg = SuperElementID;
            SIFTool.CSEL73(ref sereg, ref istat);

            if (istat != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(istat, "HandlingFrameworkResultData.GetRVFatDamCards.SIFTool.CSEL73 - ISTAT = " + istat.ToString(CultureInfo.InvariantCulture));
            }
            int[] nptr = new int[3];
            int nref = 0;
            int noGoto = 0;
            const string card = "RVFATDAM";
            // gnrc73 reports the number of keys in nref and the highest value of each key in nptr.
            // RVFATDAM is read only when it has two keys; having no records gives an empty map.
            SIFToolLowerCase.gnrc73(card, nptr, ref nref, out noGoto);

            if (nref == 2 && noGoto > 0)
            {
                 AdministrateDataRecord adr = new AdministrateDataRecord();

               
                int imax = nptr[0];
                int jmax = nptr[1];
                
                // Every key combination from (1,1) to (imax,jmax) is tried, and combinations
                // without a record are skipped. The map key stores j first and i second, so a
                // record found at i=2, j=3 is stored under (3,2).
                for(int i =1; i <= imax; i++)
                {
                    nptr[0] = i;
                    for (int j=1; j <= jmax; j++)
                    {
                        nptr[1] = j;
                        SIFToolLowerCase.gres73(adr, card, nptr, ref nref, out noGoto);

                        if (noGoto > 0)
                        {

                            tmp.Add(new ComparablePair<int>(j,i), SIFToolStaticHelpers.CreateArraySegment(adr.record));
                        }
                    }
                }
            }
            else if (nref != 2)
            {
                throw new ApplicationException("HandlingFrameworkResultData.GetRVFatDamCards - NREF != 2 but NREF = " + nref.ToString(CultureInfo.InvariantCulture));
            }
            return tmp;

        }

        public Dictionary<int, List<string>> GetTDFatDamCards()
        {
            Dictionary<int, List<string>> tmp = new Dictionary<int, List<string>>();
            
            int[] nptr = new int[3];
            int nref = 0;
            int noGoto = 0;
            const string card = "TDFATDAM";
            SIFToolLowerCase.gnrc73(card, nptr, ref nref, out noGoto);
            
            // TDFATDAM must have exactly one key; when no records exist, an empty map is returned.
            if (nref == 1 && noGoto > 0)
            {
                AdministrateDataRecord adr = new AdministrateDataRecord();
              
                int  imax = nptr[0];
                    
                for (int i = 1; i <= imax; i++)
                {
                    nptr[0] = i;
                    SIFToolLowerCase.gres73(adr, card, nptr, ref nref, out noGoto);
                    if (noGoto > 0)
                    {
                        // Record slot 1 gives the map key, so two records with the same reference
                        // would make Add throw.
                        int iDref = (int) adr.record[1];

                        int iDrvFat = (int) adr.record[2];
                        int upperleftI = iDrvFat/100;
                        int upperleftJ = iDrvFat%100;

                        int iDdamFat = (int)adr.record[3];

                        int lowerrightI = iDdamFat / 100;
                        int lowerrightJ = iDdamFat % 100;


                        int jMax = Math.Max(upperleftJ, lowerrightJ);

                        int header = 0;
                        int iMax = Math.Max(upperleftI, lowerrightI);

                        int nLines = 0;
                        List<string> texts = null;
                        List<string> textHeader = null;
                        int tmpistat = 0;
                        // Reads the text for the current record key. The header lines are returned
                        // in textHeader and the body in texts, and any nonzero status aborts with
                        // an exception.
                        SIFTool.GTXT73(true, jMax, card, nptr, ref nref,
                                     ref textHeader, ref header, ref iMax, ref texts, ref nLines, ref tmpistat);
                        if (tmpistat != 0)
                        {
                            throw new ApplicationException(SIFMethods.Methods("HandlingFrameworkResultData.GetRVFatDamCards.GTXT73", tmpistat));
                        }

                        // Appends the body after the header, so each map value lists the header
                        // lines first.
                        textHeader.AddRange(texts);
                        tmp.Add(iDref, textHeader);
                    }
                }
            }
            else if (nref != 1)
            {
                throw new ApplicationException("HandlingFrameworkResultData.GetTDFatDamCards - NREF != 1 but NREF = " + nref.ToString(CultureInfo.InvariantCulture));
            }
            return tmp;

        }

        public void MoveDataToOutputFEM(int unitFEM, string FemFileName, string FemFileLocationPath)
        {
            // The output name is the FEM name followed by "T" and the superelement number; "model"
            // with superelement 1 gives "modelT1" in the given folder.
            string outputFilename = Path.Combine(FemFileLocationPath, FemFileName + "T" + SuperElementID);
            SIFToolStaticHelpers.MoveDataFromSINToFEM(unitFEM, outputFilename); 
        }
    }
}
