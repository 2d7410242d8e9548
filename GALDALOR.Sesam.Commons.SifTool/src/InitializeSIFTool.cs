/*
 * Starts the SIFTool library. It passes a non-empty output name through VTPRMS, then hands SIFTOL
 * two unit numbers followed by one unit per database to open, all counted up from 10, and throws
 * when the returned status is nonzero. FEMFileUnitNumber holds the first unit not handed to
 * SIFTOL, so it is meaningful only after SIFTol has run.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    using System;

    internal class InitializeSIFTool
    {
        private string _OutPutFilePathAndName;
        private int _NumberOfSIFDataBasesToOpen = 1;
        private int _FEMFileUnitNumber;

        public string OutPutFilePathAndName
        {
            set { this._OutPutFilePathAndName = value; }
        }

        public int NumberOfSIFDataBasesToOpen
        {
            set { this._NumberOfSIFDataBasesToOpen = value; }
        }

        public int FEMFileUnitNumber
        {
            get { return this._FEMFileUnitNumber; }
        }

        public void SIFTol()
        {
            int NAMSI = 6, 
                NAMSO = 6, 
                NCO = 10;
            // Null or empty names skip VTPRMS entirely.
            if (this._OutPutFilePathAndName != null && this._OutPutFilePathAndName != string.Empty)
            {
                SIFTool.VTPRMS("PUT", "OUTNAME", this._OutPutFilePathAndName);
            }

            // unit 01-09 is used for ROOT and backup files (in unix).
            this._FEMFileUnitNumber = 10;
            // Post-increment gives units 10 and 11 and leaves the counter at 12; with two
            // databases IDUMF2 then gets 12 and 13, and FEMFileUnitNumber ends at 14.
            int[] idumF3 = new int[] { this._FEMFileUnitNumber++, this._FEMFileUnitNumber++ };

            int[] IDUMF1 = idumF3;
            // Zero or negative settings are raised to 1, so at least one database unit is always
            // passed.
            int NSIFDB = Math.Max(1, this._NumberOfSIFDataBasesToOpen);
            int[] IDUMF2 = new int[NSIFDB];
            for (int iSIF = 0; iSIF < NSIFDB; iSIF++)
            {
                IDUMF2[iSIF] = this._FEMFileUnitNumber++;
            }

            int ISTAT = 0;
            SIFTool.SIFTOL(ref NAMSI, ref NAMSO, ref NCO, IDUMF1, ref NSIFDB, IDUMF2, ref ISTAT);
            if (ISTAT != 0)
            {
                throw new ApplicationException("InitializeSIFTool.SIFTol: SIFTool initialization failed.");
            }
        }
    }
}
