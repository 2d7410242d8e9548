/*
 * Holds one load combination record (RBLODCMB): result case reference, complex flag, number of
 * basic load cases, and a map from basic load case number to factor and phase angle. SetData
 * parses the record, and Print writes a readable summary to an optional writer.
 */
#region Using directives

using System.IO;
using System.Collections.Generic;

#endregion

namespace GALDALOR.Sesam.Commons.SifTool {
/// <summary>
/// Load combination data class. 
/// </summary>
    internal class LoadComb : BasisData 
    {
        #region Properties.
        public int ResultCaseReferenceNumber {get { return this.ires; }}
        public int ComplexLoadFlag {get { return this.icompl; }} 
        public int NumberOfBasicLoadCases {get { return this.nblc; }}
        public SortedDictionary<int,List<double>> LoadCombination {get { return this.lc; }}
        #endregion

        #region Internals.
        /// <summary>
        /// Slot 0 is the record length NRREC, and triples start at slot 4. Example: NRREC 10 gives
        /// triples at slots 4 to 6 and 7 to 9. A repeated basic load case number makes Add throw.
        /// </summary>
        internal override void SetData(SuperElementResults sr) 
        {
            if (sr.ResultCard.Contains("RBLODCMB")) {
                int NRREC   = (int)(sr.ResultData[0]);
                ires        = (int)(sr.ResultData[1]);
                SetIdentification(ires);
                icompl      = (int)(sr.ResultData[2]);
                nblc        = (int)(sr.ResultData[3]);
                // As the load combination is a vector with triples of values (number, factor, phase angle) this
                // is=3,NRREC-1,3.
                this.lc         = new SortedDictionary<int, List<double>>();
                for (int i = 4; i < NRREC; i += 3) {
                    int number = (int)(sr.ResultData[i]);
                    List<double> aList = new List<double>(2);
                    aList.Add(sr.ResultData[i+1]);
                    aList.Add(sr.ResultData[i+2]);
                    this.lc.Add(number, aList);
                }
            } else {
                throw new System.ArgumentException("Error from LoadComb::SetData - Wrong card passed should have been RBLODCMB but was " + sr.ResultCard);
            }
        }
        
        /// <summary>
        /// Prints nothing for a null writer. It needs SetData to have run, since the combination
        /// map is created only there; only a complex flag of 1 is reported as complex.
        /// </summary>
        public void Print(StreamWriter anSW) {
            if (anSW != null) {
                anSW.WriteLine(" ");
                anSW.WriteLine("Internal result case reference number = " + this.ires);
                anSW.WriteLine("Number of basic load cases            = " + this.nblc);
                if (this.icompl == 1) {
                    anSW.WriteLine("Complex loads are included            = " + this.icompl);
                } else {
                    anSW.WriteLine("No complex loads included             = " + this.icompl);
                }
                foreach (KeyValuePair<int, List<double>> pair in this.lc) {
                    anSW.WriteLine("   Basic load case number = " + pair.Key);
                    anSW.WriteLine("      Load case factor = " + pair.Value[0] + "   Phase angle in radians = " + pair.Value[1]);
                }
            }
        }
        #endregion

        #region Privates.
        private int ires;
        private int icompl;
        private int nblc;
        private SortedDictionary<int, List<double>> lc;
        #endregion
    } // End class LoadComb.
} // End namespace GALDALOR.Sesam.Commons.SifTool.
