using System;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Shared constants and unit numbers for the result library. Unit numbers are plain integers,
    /// and every number handed to the library must be different.
    /// </summary>
    public static class WindToolGlobals
    {
        #region Constants
        public const int _ncd = 10;

        public const int _output = 6;

        public const int _FEMFileUnitNumber = 10;

        /// <summary>
        /// PECFEM only opens one at a time for source files, always has one as both src and target for multiple source files.
        /// </summary>
        public const int _NumberOfSIFDataBasesToOpen = 1;
        #endregion Constants

        /// <summary>
        /// The static constructor ensures that by the time it's time to InitSIFTool, 
        /// the class is initialised and the output file name is set.
        /// </summary>
        static WindToolGlobals(){}
        
        /// <summary>
        /// Counts successful initialisations. It is not thread safe, so concurrent first calls may
        /// both initialise.
        /// </summary>
        static private int _callCounter = 0;

        /// <summary>
        /// Set filename to write output to.
        /// </summary>
        public static string OutPutFilePathAndName { get; set; }
        
        #region Get Open File Unit Numbers
        
        /// <summary>
        /// FEM file Unit unique per call.
        /// </summary>
        public static int FEMFileUnit { get; private set; }
        #endregion
        #region SIFTOOL Initialization

        public static void InitializeSiftool()
        {
            if (_callCounter == 0)
            {// Only call on first constructor of SIFResultsReader..
                // The output name is only passed to the library if it is set before the first
                // initialisation. Setting it later has no effect.
                if (OutPutFilePathAndName != null && OutPutFilePathAndName != string.Empty)
                {
                    SIFTool.VTPRMS("PUT", "OUTNAME", OutPutFilePathAndName);
                }

                int nout = _output;
                int unitNumMessage = _output;
                int ncd = _ncd;
                int[] iscrat;
                int naddit;
                int[] iunit;
                CreateInitConstants(out iscrat, out naddit, out iunit);
                int istatus = 0;
                SIFTool.SIFTOL(ref nout, ref unitNumMessage, ref ncd, iscrat, ref naddit, iunit, ref istatus);
                if (istatus != 0)
                {// Exception..                
                    throw new ApplicationException("InitializeSIFTool.SIFTol: SIFTool initialization failed.");
                }
                // The counter is only incremented after a successful call, so a failed
                // initialisation is retried on the next call.
                _callCounter++;
            }
        }

        /// <summary>
        /// Hands out consecutive unit numbers starting at 10. With one database this gives IUCD =
        /// {10, 11}, IUMD = {12} and FEMFileUnit = 13.
        /// </summary>
        public static void CreateInitConstants(out int[] IUCD, out int NMD, out int[] IUMD)
        {
            int unitSIFTool = _FEMFileUnitNumber;//10
            int numUnits = _NumberOfSIFDataBasesToOpen;
            IUCD = new int[] { unitSIFTool++, unitSIFTool++ };
            // At least one database unit is always allocated, even if the configured count is zero
            // or negative.
            NMD = Math.Max(1, numUnits);
            IUMD = new int[NMD];
            for (int i = 0; i < NMD; i++)
            {
                IUMD[i] = unitSIFTool++;
            }
            FEMFileUnit = unitSIFTool;
        }
        #endregion SIFTOOL Initialization
        #region SIFTOOL Main Functions
        public static void OpenSIFToolDataBase(string pathAndName) 
        {
            // The database is opened on unit 1, the configured database count, rather than on one
            // of the units allocated in CreateInitConstants.
            int unit = _NumberOfSIFDataBasesToOpen;
            string ext = ".SIN"; // Default if extension is EMPTY.

            // Open the existing SIFToolDataBase; only RESULTS mode is accepted.
            string faSta = "READ";
            // faSta is passed in as the requested mode, and the library overwrites it with the
            // state it finds for the file.
            SIFTool.OPEN73(ref unit, pathAndName, string.Empty, ext, ref faSta);
            // Anything other than an existing results database is rejected, including a new or
            // empty file.
            if (faSta != "RESULTS")
            {
                ExceptionTrigger.Trigger_ArgumentException("HandlingFrameworkResultData.OpenFrameworkResultDB.SIFTool.OPEN73 - status = " + faSta);
            }
        }
        #endregion
    }   
}
