/*
 * Drives the sequential-file routines to move result data between files. The SIN-to-SIF overloads
 * open a new formatted file, run SRES73 and then MRES73, and close the unit. One overload builds
 * the file name from a super element reference and uses unit 22; another does this for a list of
 * references; a third takes the unit, prefix and name directly. createSINFromFEM runs the same
 * sequence on an already open unit. Any nonzero status throws: IOException for open and close,
 * ArgumentException for the other steps, except that createSINFromFEM also accepts 7301 from
 * MRES73.
 */
using System;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Auxiliary methods for conversion from SIF to super-element FEM files (SIN). 
    /// </summary>
    internal static class InterfaceFileConversion {
        private const int IUNIT22 = 22;

		#region Internals.
        /// <summary>
        /// Handles only the first N1LSEL entries of ISHREF, one file each, so ISHREF must hold at
        /// least that many references.
        /// </summary>
        internal static void moveFromSIN2SIF(int N1LSEL, int[] ISHREF) {
            int I1 = 0;
            for (int i = 0; i < N1LSEL; i++) {
                I1 = ISHREF[i];
                moveFromSIN2SIF(I1);
            }
        }
        
        /// <summary>
        /// Example: reference 3 gives the name UnitTestSIF_SUPRef_3 with extension .SIF.txt under
        /// prefix ./, built from aRef as it stands after csel73. Opening uses NEW, and every
        /// reference shares unit 22.
        /// </summary>
        internal static void moveFromSIN2SIF(int aRef) {
            int ISTAT = 0;
            int IUNIT = IUNIT22;
            int IREAD = 1;
            string PREFIX = "./";
            string FILENAME = "UnitTestSIF";
            SIFToolLowerCase.csel73(ref aRef);
            SIFTool.OPENSQ(ref IUNIT, PREFIX, FILENAME + "_SUPRef_" + aRef, ".SIF.txt", "NEW", "FORMATTED", ref ISTAT);
            if (ISTAT != 0) {
                throw new IOException(SIFMethods.Methods("moveFromSIN2SIF::OPENSQ", ISTAT));
            }
            int IBCD = 0;
            SIFTool.SRES73(ref IREAD, "NORSAM", ref IUNIT, "FORMATTED", ref IBCD, ref ISTAT);
            if (ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("moveFromSIN2SIF::SRES73", ISTAT));
            }
            int ISUPW = 0;
            SIFTool.MRES73(ref ISUPW, ref ISTAT);
            if (ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("moveFromSIN2SIF::MRES73", ISTAT));
            }
            SIFTool.CLOSSQ(ref IUNIT, ref ISTAT);
            if (ISTAT != 0) {
                throw new IOException(SIFMethods.Methods("moveFromSIN2SIF::CLOSSQ", ISTAT));
            }
        }
        
        /// <summary>
        /// Same sequence as the reference-based overload, but the caller chooses the unit and file
        /// name and no super element call is made first.
        /// </summary>
        internal static void moveFromSIN2SIF(int unit, string prefix, string fileName) {
            int ISTAT = 0;
            int IREAD = 1;
            SIFTool.OPENSQ(ref unit, prefix, fileName, ".SIF.txt", "NEW", "FORMATTED", ref ISTAT);
            if (ISTAT != 0) {
                throw new IOException(SIFMethods.Methods("moveFromSIN2SIF::OPENSQ", ISTAT));
            }
            int IBCD = 0;
            SIFTool.SRES73(ref IREAD, "NORSAM", ref unit, "FORMATTED", ref IBCD, ref ISTAT);
            if (ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("moveFromSIN2SIF::SRES73", ISTAT));
            }
            int ISUPW = 0;
            SIFTool.MRES73(ref ISUPW, ref ISTAT);
            if (ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("moveFromSIN2SIF::MRES73", ISTAT));
            }
            SIFTool.CLOSSQ(ref unit, ref ISTAT);
            if (ISTAT != 0) {
                throw new IOException(SIFMethods.Methods("moveFromSIN2SIF::CLOSSQ", ISTAT));
            }
        }
        
        /// <summary>
        /// The unit is expected to be open already, since only SRES73, MRES73 and CLOSSQ are called
        /// here, and the unit is closed at the end.
        /// </summary>
        internal static void createSINFromFEM(int unit) {
            int ISTAT = 0;
            int IREAD = 1;
            int IBCD = 0;
            SIFTool.SRES73(ref unit, "FORMATTED", ref IREAD, "NORSAM", ref IBCD, ref ISTAT);
            if (ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("createSINFromFEM::SRES73", ISTAT));
            }
            int ISUPW = 0;
            SIFTool.MRES73(ref ISUPW, ref ISTAT);
            // Status 7301 from MRES73 is tolerated along with 0 here, unlike in the SIN-to-SIF
            // overloads.
            if (ISTAT != 7301 && ISTAT != 0) {
                throw new ArgumentException(SIFMethods.Methods("createSINFromFEM::MRES73", ISTAT));
            }
            SIFTool.CLOSSQ(ref unit, ref ISTAT);
            if (ISTAT != 0) {
                throw new IOException(SIFMethods.Methods("createSINFromFEM::CLOSSQ", ISTAT));
            }
        }
        #endregion
    }
}
