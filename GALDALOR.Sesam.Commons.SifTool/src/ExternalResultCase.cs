using System;
using System.Collections.Generic;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Class representing the ExternalResults data defined for each result case internal reference number. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    public class ExternalResultCase : BasisData
    {
        private int ires;
        private int irno;
        private int ieres;
        private int icalty;
        private int icompl;
        private int numtyp;
        private SortedDictionary<int, List<int>> lt;

        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains("RDRESREF"))
            {
                // ResultData[0] holds the card length, so the reference triples start at index 7
                // and run while i < length; a length of 7 leaves the map empty.
                int length = (int)sr.ResultData[0];
                ires = (int)sr.ResultData[1];
                irno = (int)sr.ResultData[2];
                ieres = (int)sr.ResultData[3];
                SetIdentification(ieres);
                icalty = (int)sr.ResultData[4];
                icompl = (int)sr.ResultData[5];
                numtyp = (int)sr.ResultData[6];

                // The map is rebuilt on every call, so calling SetData again replaces the earlier
                // references instead of merging them.
                lt = new SortedDictionary<int, List<int>>();
                // Each reference type takes three values: the key, then two values. For example, a
                // length of 13 reads triples at 7 and 10.
                for (int i = 7; i < length; i = i + 3)
                {
                    int irtref = (int)sr.ResultData[i];
                    List<int> values = new List<int>(2);
                    values.Add((int)sr.ResultData[i + 1]);
                    values.Add((int)sr.ResultData[i + 2]);
                    // Dictionary.Add throws if the same reference type number appears twice on one
                    // card.
                    lt.Add(irtref, values);
                }
            }
            else
            {
                throw new ArgumentException("Error from ExternalResultCase::SetData - Wrong card passed should have been RDRESREF but was " + sr.ResultCard);
            }
        }

        /// <summary>
        /// Internal result case reference number (typically contained in a LOAD command that has created this result case)
        /// </summary>
        public int ResultCaseReferenceNumber
        {
            get { return ires; }
        }

        /// <summary>
        /// Run number for this result case created by the Sesam analysis program
        /// </summary>
        public int AnalysisRunNumber
        {
            get { return irno; }
        }

        /// <summary>
        /// External result case identification number created by the Results SIF Tool SIFRESREF command
        /// </summary>
        public int ExternalResultCaseIdentificationNumber
        {
            get { return ieres; }
        }

        /// <summary>
        /// Calculation type number
        /// </summary>
        public int CalculationTypeNumber
        {
            get { return icalty; }
        }

        /// <summary>
        /// If not 0 then the results are complex load results
        /// </summary>
        public int ComplexLoadFlag
        {
            get { return icompl; }
        }

        /// <summary>
        /// Number of reference control types included on this card
        /// </summary>
        public int NumberOfReferenceTypes
        {
            get { return numtyp; }
        }

        /// <summary>
        /// A map of matrix type numbers(keys) and lists of matrix reference(value[0]) and matrix reference value (value[1])
        /// </summary>
        public SortedDictionary<int, List<int>> ResultCaseReferenceValues
        {
            get { return lt; }
        }

        /// <summary>
        /// Method for printing the input data
        /// </summary>
        /// <param name="anSW"></param>
        public void Print(StreamWriter anSW)
        {
            if (anSW != null)
            {
                anSW.WriteLine(" ");
                anSW.WriteLine("External result case identification number = " + ieres.ToString());
                anSW.WriteLine("Internal result case reference number      = " + ires.ToString());
                anSW.WriteLine("Run number created by the analysis program = " + irno.ToString());
                anSW.WriteLine("Sesam calculation type number              = " + icalty.ToString());
                anSW.WriteLine("Number of reference types                  = " + numtyp.ToString());
                // Only a flag of exactly 1 prints as complex. Any other non-zero value is reported
                // as "No complex loads", although the property summary treats every non-zero value
                // as complex.
                if (icompl == 1) anSW.WriteLine("Complex loads are included                 = " + icompl.ToString());
                else anSW.WriteLine("No complex loads included                  = " + icompl.ToString());
                // This throws if Print runs before SetData, because lt is still null.
                foreach (KeyValuePair<int, List<int>> pair in lt)
                {
                    anSW.WriteLine("   Type of reference value = " + pair.Key.ToString());
                    anSW.WriteLine("      Reference identification number = " + pair.Value[0].ToString() + "   Reference identification value = " + pair.Value[1].ToString());
                }
            }
        }
    }
}
