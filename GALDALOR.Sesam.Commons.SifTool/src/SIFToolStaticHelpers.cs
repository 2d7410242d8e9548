using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    public static class SIFToolStaticHelpers
    {

        #region SIFTOOL Methods

        /// <summary>
        /// The element at index 0 holds the count n, and the copy includes that element. For input
        /// {3, 7, 8, 9} the result is {3, 7, 8}. Throws if n is greater than the array length or
        /// negative.
        /// </summary>
        public static double[] CreateArraySegment(double[] segmentA)
        {
            int n = (int)(segmentA[0]);
            double[] buf = new double[n];
            for (int i = 0; i < n; i++)
            {
                 buf[i] = segmentA[i];                 
            }
            return buf;
        }
        #endregion SIFTOOL Methods
        /// <summary>
        /// Reads the superelement id from the IDENT record.
        /// </summary>
        public static int SuperElementId()
        {
            int idse = 0;
            int[] ind = new int[3];                                
            string ident = "IDENT   ";
            int nmset = 0;
            int unu = 5;
            // Receives the IDENT record values. The superelement id is read from index 2 of this
            // array.
            double[] identRecord = new double[unu];
            int err = 0;

            // GNRC73 locates the record. GRES73 is only called when that succeeds, because it
            // fills the buffer from the located record.
            SIFTool.GNRC73(ident, ref nmset, ind, ref idse, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.SuperElementId::GNRC73");
            }
            else
            {
                SIFTool.GRES73(ident, ref nmset, ind, ref idse, identRecord, ref unu, ref err);
                if (err != 0)
                {
                    ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.SuperElementId::GRES73");
                }
            }
            // If the exception trigger returns instead of throwing, this returns the unfilled zero
            // value.
            return (int)identRecord[2];
        }

        /// <summary>
        /// Create, open, copy, close FEM file. THIS IS ONLY TO BE USED FOR NON C# READERS!
        /// </summary>
        public static void MoveDataFromSINToFEM(int unitFEM, string FEMFilePathAndName)
        {// When called to write back a Windtool FEM..
            // The steps below must run in order: open, copy, finish, close. Any nonzero status
            // stops the sequence, and in that case the FEM file is left open.
            int numOfDB = WindToolGlobals._NumberOfSIFDataBasesToOpen;//Initialised to 1
            string ext = ".FEM";
            string operState = "NEW";
            string format = "FORMATTED";
            string sequensialState = "NORSAM";
            int err = 0;

            //Create new FEM file - from Windtool to FEM (and extend with .FEM)
            SIFTool.OPENSQ(ref unitFEM, FEMFilePathAndName, string.Empty, ext, operState, format, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromSINToFEM.SIFTool.OPENSQ");
            }

            //Move data from in memory db to FEM file.
            int n = 0; //num records??
            // Copies from the database unit to the FEM unit. The argument order here is source
            // first, then target.
            SIFTool.SRES73(ref numOfDB, sequensialState, ref unitFEM, format, ref n, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromSINToFEM.SIFTool.SRES73");
            }

            int nWarning = 0;
            // Only negative values count as failure. Positive warning values are ignored.
            SIFTool.MRES73(ref nWarning, ref err);
            if (err < 0)// This function actually does not seem to give a positive error, however, maybe it could? and should still be discarded?!
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromSINToFEM.SIFTool.MRES73");
            }

            //Close FEM file
            SIFTool.CLOSSQ(ref unitFEM, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromSINToFEM.SIFTool.CLOSSQ");
            }
        }

        /// <summary>
        /// Joins the path and file names, then converts, and always closes the database afterwards.
        /// </summary>
        public static void MoveDataFromFEMToSIN_A(int unitFEM, string FEMFileName, string FEMFilePath, string SINFileName, string SINFilePath)
        {// When called to write back a Windtool FEM..
            string FEMFilePathAndName = Path.Combine(FEMFilePath, FEMFileName);
            string SINFilePathAndName = Path.Combine(SINFilePath, SINFileName);
            MoveDataFromFEMToSIN(true, unitFEM, FEMFilePathAndName, SINFilePathAndName);
        }

        public static void MoveDataFromFEMToSIN(bool CloseSinFile, int unitFEM, string FEMFilePathAndName, string SINFilePathAndName)
        {// When called to write back a Windtool FEM..
            int numOfDB = WindToolGlobals._NumberOfSIFDataBasesToOpen; //Initialised to 1
            string extFEM = ".FEM";
            string extSIN = ".SIN";
            string operEmpty = "NEW";
            string operRead = "OLD";
            string format = "FORMATTED";
            string sequensialState = "NORSAM";
            string operState = operEmpty;
            int err = 0;

            //Create or get empty SINFile - from FEM to Windtool (and extend with .SIN)
            SIFTool.OPEN73(ref numOfDB, SINFilePathAndName, string.Empty, extSIN, ref operState);
            // ifit was not a overwrite of an existing file there should still be no errors... Empty is the correct case.
            if (operState != "EMPTY")
            {
                ExceptionTrigger.Trigger_ArgumentException("SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.OPEN73 - status = " + operState);
            }

            //Open the FEM file
            SIFTool.OPENSQ(ref unitFEM, FEMFilePathAndName, string.Empty, extFEM, operRead, format, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.OPENSQ");
            }

            //Move data from FEM file in to the empty SIN file.
            int n = 0; //num records??
            // This is the reverse direction of the copy in MoveDataFromSINToFEM, with the FEM unit
            // as the source and the database as the target.
            SIFTool.SRES73(ref unitFEM, format, ref numOfDB, sequensialState, ref n, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.SRES73");
            }

            int nWarning = 0;
            SIFTool.MRES73(ref nWarning, ref err);
            if (err < 0) // The SIFTool.MRES73 only gives negative errors.
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.MRES73");
            }

            //Close the FEM file
            SIFTool.CLOSSQ(ref unitFEM, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.CLOSSQ");
            }
            
            // Overwrite the existing DB(in memory, no sesam file attached..) with the one in SIN file.
            SIFTool.SRES73(ref numOfDB, sequensialState, ref numOfDB, sequensialState, ref n, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.SRES73");
            }

            //Set the superelement number, since when the FEM file is first moved to SIN no superelement exists...
            int superElementID = SuperElementId();
            //err superElemID is not the same as idset number..just 1 here, since only one superElem..
            SIFTool.PSEL73(ref superElementID, ref err);
            if (err != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.PSEL73");
            }


            // When the file is left open, the database stays on unit 1, and later opens on that
            // unit will conflict with it.
            if (CloseSinFile)
            {
                SIFTool.CLOS73(ref numOfDB, ref err);
                if (err != 0)
                {
                    ExceptionTrigger.Trigger_ArgumentException(err, "SIFToolStaticHelpers.MoveDataFromFEMToSIN.SIFTool.CLOS73");
                }
            }
        }
    }
}
