/*
 * Builds, for every super element in the file, the set of known result cards actually present.
 * Contents lists super element references from HIERARCH records through GESLST. If there are none
 * (status 7309), it falls back to a single reference taken from the IDENT record, defaulting to 0.
 * It then probes each card from SIFInfo.ResultCards with SFIR73 per reference. Warnings go to the
 * optional writer, and unexpected statuses throw ArgumentException.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Auxiliary class for getting a list of results on super element level.
    /// </summary>
    internal class ListOfContents {
        private const int NOTDEFINEDQUANTIFIER = -1;
        private StreamWriter aStreamWriter;

		#region Constructors.
		internal ListOfContents(StreamWriter aStreamWriter) {
        	this.aStreamWriter = aStreamWriter;
		}
   		#endregion
    
		/// <summary>
		/// Returns a sorted dictionary keyed by super element reference, and a duplicate reference
		/// from the list would make the Add throw.
		/// </summary>
		internal SortedDictionary<int, SuperElementData> Contents() {
            int N1LSEL = 0;
            SIFToolLowerCase.csel73(ref N1LSEL);
            int ISTAT = 0;
            int[] ISHREF = null;
            int N1UIDSE = 0;
            int NW = 0;
            int NITMRK = 0;
            int[] IREF = new int[3];
            SIFTool.GNRC73("HIERARCH", ref NITMRK, IREF, ref NW, ref ISTAT);
            // Without HIERARCH records the list has exactly one entry, and ISHREF[0] stays 0
            // unless IDENT supplies a reference.
            if (ISTAT == 7309) {
                if (this.aStreamWriter != null) { this.aStreamWriter.WriteLine("Warning from Contents::GNRC73: No HIERARCH records"); }
                N1UIDSE = 1;
                ISHREF = new int[1];
                ISHREF[0] = 0;
                // No SESUV files exists produce list of superelement by this approach.
                String FIELDN = "IDENT   ";
                SIFTool.GNRC73(FIELDN, ref NITMRK, IREF, ref NW, ref ISTAT);
                if (ISTAT != 0) {
                    // With no writer, a missing IDENT record aborts; with a writer, it only warns.
                    // Other nonzero statuses keep the default reference of 0.
                    if (ISTAT == 7309) {
                        if (this.aStreamWriter != null) { this.aStreamWriter.WriteLine("Warning from Contents::GNRC73: No IDENT record"); } 
                        else { abortContentsBuild(ISTAT, "GNRC73"); }
                    }
                } else {
                    int NROW = 0;
                    int NCOL = 5;
                    double[] RREF = new double[NCOL];
                    SIFTool.GRES73(FIELDN, ref NROW, IREF, ref NW, RREF, ref NCOL, ref ISTAT);
                    if (ISTAT != 0) {
                        if (ISTAT > 0) {
                            if (this.aStreamWriter != null) {
                                this.aStreamWriter.WriteLine("Warning from Contents::GRES73: No IDENT record");
                                this.aStreamWriter.WriteLine("                       GRES73: ISTAT = " + ISTAT);
                            }
                        } else { abortContentsBuild(ISTAT, "GRES73"); }
                    } else { ISHREF[0] = (int) RREF[2]; }
                }
            } else if (ISTAT != 0) {
                abortContentsBuild(ISTAT, "GNRC73");
            } else {
                // NITMRK from GNRC73 sizes the array, and GESLST then reports in N1UIDSE how many
                // slots it filled.
                ISHREF = new int[NITMRK]; // Super elements in file.
                N1UIDSE = 0; // Here result is size of list of references in ISHREF(N1UIDSE)
                SIFTool.GESLST(ref N1LSEL, ISHREF, ref N1UIDSE, ref ISTAT);
                if (ISTAT != 0) {
                    throw new ArgumentException(SIFMethods.Methods("Contents::GESLST", ISTAT));
                }
            }
            return getSuperelementResultCardList(N1UIDSE, ISHREF);                      
        }
        
        /// <summary>
        /// Filters the given card names against the currently selected super element without
        /// selecting one first.
        /// </summary>
        internal List<String> GetContents(List<String> DataCards) {
            List<String> returnValue = new List<String>();
            foreach (String card in DataCards) {
                if (cardPresent(card)) { returnValue.Add(card); }
            }
            return returnValue;
        }

        private void abortContentsBuild(int ISTAT, String METHOD) {
		    throw new ArgumentException(SIFMethods.Methods("Contents::"+METHOD, ISTAT));
        }

        private SortedDictionary<int, SuperElementData> getSuperelementResultCardList(int N1LSEL, int[] ISHREF) {
            List<String> DataCards = SIFInfo.ResultCards;
            SortedDictionary<int, SuperElementData> returnValue = new SortedDictionary<int,SuperElementData>();
            int I1 = 0;
            for (int i = 0; i < N1LSEL; i++) {
	            SuperElementData superElement = new SuperElementData();
                I1 = ISHREF[i];
                superElement.SuperElementReference = I1;
                superElement.Contents = getContents(I1, DataCards);

                returnValue.Add(I1, superElement);
                superElement = null;
            }
            return returnValue;
        }
        
        /// <summary>
        /// If aRef is not positive after csel73, no cards are probed and an empty dictionary is
        /// returned. Each present card maps to -1.
        /// </summary>
        private Dictionary<String, int> getContents(int aRef, List<String> ResultCards) {
// Currently only result cards are of interest and search will only be performed in the result space
// initiated by the SIFInfo class.             
            SIFToolLowerCase.csel73(ref aRef);
            Dictionary<String,int> returnValue = new Dictionary<String,int>();
            if (aRef > 0)
                foreach (String card in ResultCards) { 
                    if (cardPresent(card)) {
                        returnValue.Add(card, NOTDEFINEDQUANTIFIER);
                    } 
                } 						
            return returnValue;
        } 
        
        /// <summary>
        /// Only status 0 means present. Statuses 7303 and 7309 mean absent, and any other status
        /// throws.
        /// </summary>
        private Boolean cardPresent(String s) {
            Boolean returnValue = false;
            int ISTAT = 0;
            int IREF = 0;
            SIFTool.SFIR73(s, ref IREF, ref ISTAT);
            switch (ISTAT) {
            case 0:
                returnValue = true;
                break;
            case 7303: // data not found
                break;
            case 7309: // table of content not initiated
                break;
            default:
                throw new ArgumentException(SIFMethods.Methods("cardPresent::SFIR73", ISTAT));
            }
            return returnValue;
        }
    }
}
