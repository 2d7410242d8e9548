namespace GALDALOR.Sesam.Commons.SifTool {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Thin wrappers over the native library. Each string is passed as a StringBuilder and its
    /// length is added as a trailing argument, so the native side reads exactly that many
    /// characters. Callers must not pass null strings, because .Length is read.
    /// </summary>
    public static class SIFTool {
        public static void CLOS73(ref int IMD, ref int ISTAT) {
            UnsafeNativeMethods.CLOS73(ref IMD, ref ISTAT);
        }

        public static void CLOSSQ(ref int IUNIT, ref int ISTAT) {
            UnsafeNativeMethods.CLOSSQ(ref IUNIT, ref ISTAT);
        }

        public static void CSEL73(ref int IREF, ref int ISTAT) {
            UnsafeNativeMethods.CSEL73(ref IREF, ref ISTAT);
        }

        public static void DREC73(string IDGR, ref int NWG, int[] IREF, ref int NIREF, ref int ISTAT) {
            // IDGR.Length is passed separately, after ISTAT, because the native routine takes the
            // string length as an extra argument rather than finding a terminator.
            UnsafeNativeMethods.DREC73(new System.Text.StringBuilder(IDGR), ref NWG, IREF, ref NIREF, ref ISTAT, IDGR.Length);
        }

        public static void DTAB73(string IDGR, ref int ISTAT) {
            UnsafeNativeMethods.DTAB73(new System.Text.StringBuilder(IDGR), ref ISTAT, IDGR.Length);
        }

        public static void FSAV73(ref int IREF, ref int ISTAT) {
            UnsafeNativeMethods.FSAV73(ref IREF, ref ISTAT);
        }

        public static void GESLST(ref int IHTOP, int[] ISHREF, ref int N1LSEL, ref int ISTAT) {
            UnsafeNativeMethods.GESLST(ref IHTOP, ISHREF, ref N1LSEL, ref ISTAT);
        }

        public static void GNRC73(string IDGR, ref int NREC, int[] IREF, ref int NREF, ref int ISTAT) {
            UnsafeNativeMethods.GNRC73(new System.Text.StringBuilder(IDGR), ref NREC, IREF, ref NREF, ref ISTAT, IDGR.Length);
        }

        public static void GREC73(ref string IDGR, ref int NWG, double[] REC, ref int NREC, ref int ISTAT) {
            byte[] fortranStr;
            // With an empty IDGR, an 8-byte buffer is handed over for the native routine to fill,
            // so the name it writes back still has room to land.
            if (IDGR == string.Empty) {
                fortranStr = new byte[8];
            } else {
                // A non-empty IDGR is copied byte for byte, padded to its own length only. The
                // returned name is therefore limited to that many characters.
                fortranStr = CreateStatusInput(IDGR, "GREC73");
            }
            UnsafeNativeMethods.GREC73(fortranStr, ref NWG, REC, ref NREC, ref ISTAT, fortranStr.Length);
            // IDGR is replaced with whatever the native routine left in the buffer, with
            // surrounding spaces trimmed.
            IDGR = CreateStatusOutput(fortranStr);
        }

        public static void GRES73(string IDGR, ref int NWG, int[] IREF, ref int NIREF, double[] REC, ref int NREC, ref int ISTAT) {
            UnsafeNativeMethods.GRES73(new System.Text.StringBuilder(IDGR), ref NWG, IREF, ref NIREF, REC, ref NREC, ref ISTAT, IDGR.Length);
        }

        public static void GSEL73(ref int IREF, ref int ISTAT) {
            UnsafeNativeMethods.GSEL73(ref IREF, ref ISTAT);
        }

        public static void GTXT73(bool trim, int nbytes, string IDGR, int[] IREF, ref int NIREF, ref List<string> TNAME, ref int NLNAME, ref int MLTEXT, ref List<string> TEXT, ref int NLTEXT, ref int ISTAT) {
            int num2;
            // 0x48 is 72 bytes per line, used when nbytes is zero or negative. For example, MLTEXT
            // 3 and nbytes 0 give two 3 x 72 byte arrays.
            const int defaultLength = 0x48;
            if (nbytes > 0) {
                num2 = nbytes;
            } else {
                num2 = defaultLength;
            }
            // MLTEXT is the row capacity the native routine may fill. NLNAME and NLTEXT come back
            // as the number of rows actually used.
            byte[,] bTNAME = new byte[MLTEXT, num2];
            byte[,] bTEXT = new byte[MLTEXT, num2];
            UnsafeNativeMethods.GTXT73(new System.Text.StringBuilder(IDGR), IREF, ref NIREF, bTNAME, ref NLNAME, ref MLTEXT, bTEXT, ref NLTEXT, ref ISTAT, IDGR.Length, num2, num2);
            bool flag = true;
            // Only a negative ISTAT suppresses conversion. On a positive status the returned rows
            // are still read.
            if (ISTAT < 0) {
                flag = false;
            }
            if (flag) {
                // With a zero count, the caller's list is left exactly as it was passed in, which
                // may be null.
                if (NLNAME > 0) {
                    TNAME = InterpreteByteArray(ref trim, ref num2, ref NLNAME, bTNAME);
                }
                if (NLTEXT > 0) {
                    TEXT = InterpreteByteArray(ref trim, ref num2, ref NLTEXT, bTEXT);
                }
            }
        }

        /// <summary>
        /// eElId is converted from an external to an internal id only when requested. The result
        /// arrays must already be allocated by the caller, since they are handed to native code as
        /// they are.
        /// </summary>
        public static int GetBeamElementStress(bool bConvertId2Internal, int eElId, int loadId, ref double[] sigxxArray, ref double[] sigbyxArray, ref double[] sigbzxArray, ref double[] tauTxArray, ref double[] tauxyArray, ref double[] tauxzArray, ref double[] vonMisesArray) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                // If the native lookup does not set a value, the id becomes -1 and is passed on as
                // that.
                eElementId = GetInternFromExternElId(eElId);
            }
            int num;
            try {
                num = UnsafeNativeMethods.GetBeamElementStress(ref eElementId, ref loadId, sigxxArray, sigbyxArray, sigbzxArray, tauTxArray, tauxyArray, tauxzArray, vonMisesArray);
            } catch {
                return -1;
            }
            return num;
        }

        public static void GetBeamSection(bool bConvertId2Internal, ref int eElId, ref double area, ref double sectModWx, ref double sectModWy, ref double sectModWz, ref double staticAreaSy, ref double staticAreaSz) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            UnsafeNativeMethods.GetBeamSection(ref eElementId, ref area, ref sectModWx, ref sectModWy, ref sectModWz, ref staticAreaSy, ref staticAreaSz);
        }

        public static void GetElementCenterStress(bool bConvertId2Internal, ref int eElId, ref int loadId, ref double sigmaX, ref double sigmaY, ref double tau, ref double vonMises) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            UnsafeNativeMethods.GetElementCenterStress_(ref eElementId, ref loadId, ref sigmaX, ref sigmaY, ref tau, ref vonMises);
        }

        /// <summary>
        /// elementCoordinateArray is filled in place and never reallocated, so it must be large
        /// enough for the coordinates of neNode nodes.
        /// </summary>
        public static void GetElementCoord(bool bConvertId2Internal, ref int eElId, ref int neNode, ref double[] elementCoordinateArray) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            UnsafeNativeMethods.GetElementCoord(ref eElementId, ref neNode, elementCoordinateArray);
        }

        public static void GetElementMaterial(bool bConvertId2Internal, ref int eElId, ref double thickness, ref double @yield, ref double elasticEModule) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            UnsafeNativeMethods.GetElementMaterial(ref eElementId, ref thickness, ref @yield, ref elasticEModule);
        }

        public static int GetElementMidpointStress(bool bConvertId2Internal, int eElId, int loadId, ref double[] sigmaX, ref double[] sigmaY, ref double[] tauXy, ref double[] tauXz, ref double[] tauYz, ref double[] vonMises, ref double[] sigmaP1, ref double[] sigmaP2, ref double[] pTrans) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            int num;
            try {
                num = UnsafeNativeMethods.GetElementMidpointStress(ref eElementId, ref loadId, sigmaX, sigmaY, tauXy, tauXz, tauYz, vonMises, sigmaP1, sigmaP2, pTrans);
            } catch {
                return -1;
            }
            return num;
        }

        public static int GetElementMidpointStressWithTransformation(bool bConvertId2Internal, int eElId, int loadId, ref double[] sigmaX, ref double[] sigmaY, ref double[] tauXy, ref double[] tauXz, ref double[] tauYz, ref double[] vonMises, ref double[] sigmaP1, ref double[] sigmaP2, ref double[] pTrans) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            int num;
            try {
                num = UnsafeNativeMethods.GetElementMidpointStressWithTransformation(ref eElementId, ref loadId, sigmaX, sigmaY, tauXy, tauXz, tauYz, vonMises, sigmaP1, sigmaP2, pTrans);
            } catch {
                return -1;
            }
            return num;
        }

        public static void GetElementSize(bool bConvertId2Internal, ref int eElId, ref int elType, ref int neNod) {
            int eElementId = eElId;
            if (bConvertId2Internal) {
                eElementId = GetInternFromExternElId(eElId);
            }
            UnsafeNativeMethods.GetElementSize(ref eElementId, ref elType, ref neNod);
        }

        public static int GetExternFromInternElId(int intElementId) {
            // -1 is returned when the native routine leaves the output untouched.
            int extElementId = -1;
            UnsafeNativeMethods.GetElementExternal(ref intElementId, ref extElementId);
            return extElementId;
        }

        public static int GetInternFromExternElId(int extElementId) {
            int intElementId = -1;
            UnsafeNativeMethods.GetElementInternal(ref extElementId, ref intElementId);
            return intElementId;
        }

        public static int GetResultCaseAttributes(ref int iRes, ref int iRun, ref int iLoad, ref int iCompl, ref bool lComb, ref string calculationType, int calcTypeStringLength, ref int numTyp, ref int[] idRef, ref double[] refDat, ref int mTyp, ref string[] attributeType, int attrTypeStringLength) {
            try {
                // A non-positive width falls back to 20 characters per attribute name.
                if (attrTypeStringLength < 1) {
                    attrTypeStringLength = 20;
                }
                // The buffer holds numTyp fixed-width fields. For example, numTyp 3 and width 20
                // give 60 characters, of which the first 59 are read.
                System.Text.StringBuilder strOut = new System.Text.StringBuilder(numTyp * attrTypeStringLength);
                // The native side fills the calculation type into a buffer of the given length.
                System.Text.StringBuilder calcTypeOut = new System.Text.StringBuilder(calcTypeStringLength);
                int num = UnsafeNativeMethods.GetResultCaseAttributes(ref iRes, ref iRun, ref iLoad, ref iCompl, ref lComb, calcTypeOut, calcTypeStringLength, ref numTyp, idRef, refDat, ref mTyp, strOut, attrTypeStringLength);
                calculationType = calcTypeOut.ToString();
                // The native side separates names with ';'. When numTyp is 0 the length is -1,
                // ToString throws, and the method returns -1.
                attributeType = strOut.ToString(0, (numTyp * attrTypeStringLength) - 1).Split(new char[] { ';' });
                return num;
            } catch {
                return -1;
            }
        }

        public static int GetResultCaseCount(ref int numberOfResults, ref int mLen, ref int mTyp) {
            return UnsafeNativeMethods.GetResultCaseCount(ref numberOfResults, ref mLen, ref mTyp);
        }

        /// <summary>
        /// resultCaseNames is replaced by a new array. Any exception, including zero results,
        /// yields -1.
        /// </summary>
        public static int GetResultCaseNames(int numberOfResults, ref string[] resultCaseNames, int stringLength) {
            try {
                System.Text.StringBuilder strOut = new System.Text.StringBuilder(numberOfResults * stringLength);
                int num = UnsafeNativeMethods.GetResultCaseNames(ref numberOfResults, strOut, stringLength);
                // The names are split on whitespace, so a single case name that contains spaces
                // comes back as several entries.
                resultCaseNames = System.Text.RegularExpressions.Regex.Split(strOut.ToString(0, (numberOfResults * stringLength) - 1).Trim(), @"\s+");
                return num;
            } catch {
                return -1;
            }
        }

        public static int GetSetBoundary(ref int setId, ref double minX, ref double minY, ref double minZ, ref double maxX, ref double maxY, ref double maxZ) {
            return UnsafeNativeMethods.GetSetBoundary(ref setId, ref minX, ref minY, ref minZ, ref maxX, ref maxY, ref maxZ);
        }

        public static void GetSetCount(ref int numberOfSets, ref int stringLengthOut) {
            UnsafeNativeMethods.GetSetCount(ref numberOfSets, ref stringLengthOut);
        }

        /// <summary>
        /// elementIdArray is filled in place and must hold at least nEl entries. Ids are converted
        /// to external ids one by one only when internal ids are not wanted.
        /// </summary>
        public static void GetSetElements(bool bElementIdOutIsInternal, ref int setId, ref int nEl, ref int[] elementIdArray) {
            UnsafeNativeMethods.GetSetElements(ref setId, ref nEl, elementIdArray);
            if (!bElementIdOutIsInternal) {
                for (int i = 0; i < nEl; i++) {
                    elementIdArray[i] = GetExternFromInternElId(elementIdArray[i]);
                }
            }
        }

        /// <summary>
        /// This method has no try/catch. numberOfSets 0 makes the ToString length -1 and throws to
        /// the caller.
        /// </summary>
        public static int GetSetNames(int numberOfSets, ref int[] setIdArray, out string[] setNameArray, int stringLength) {
            System.Text.StringBuilder strOut = new System.Text.StringBuilder(numberOfSets * stringLength);
            int num = UnsafeNativeMethods.GetSetNames(ref numberOfSets, setIdArray, strOut, stringLength);
            setNameArray = strOut.ToString(0, (numberOfSets * stringLength) - 1).Split(new char[] { ';' });
            for(int i = 0; i < setNameArray.Length; i++) {
                // Passing an empty char array to TrimEnd removes trailing whitespace, which strips
                // the fixed-width padding.
                setNameArray[i] = setNameArray[i].TrimEnd(new char[0]);
            }
            return num;
        }

        public static void GetSetSize(ref int setId, ref int nEl) {
            UnsafeNativeMethods.GetSetSize(ref setId, ref nEl);
        }

        public static void MRES73(ref int IOP, ref int ISTAT) {
            UnsafeNativeMethods.MRES73(ref IOP, ref ISTAT);
        }

        public static void OPEN73(ref int IMD, string PREFIX, string FILNAM, string EXT, ref string STATUS) {
            // For OPEN73 the status buffer is padded to at least 11 characters, so the native
            // routine can write a longer status word back than the one passed in.
            byte[] fortranStr = CreateStatusInput(STATUS, "OPEN73");
            UnsafeNativeMethods.OPEN73(ref IMD, new System.Text.StringBuilder(PREFIX), new System.Text.StringBuilder(FILNAM), new System.Text.StringBuilder(EXT), fortranStr, PREFIX.Length, FILNAM.Length, EXT.Length, fortranStr.Length);
            // STATUS now carries the native reply. Callers compare it with RESULTS or EMPTY to
            // decide success.
            STATUS = CreateStatusOutput(fortranStr);
        }

        public static void OPENSQ(ref int IUNIT, string FILPRE, string FILNAM, string FILTYP, string STATUS, string FORM, ref int ISTAT) {
            UnsafeNativeMethods.OPENSQ(ref IUNIT, new System.Text.StringBuilder(FILPRE), new System.Text.StringBuilder(FILNAM), new System.Text.StringBuilder(FILTYP), new System.Text.StringBuilder(STATUS), new System.Text.StringBuilder(FORM), ref ISTAT, FILPRE.Length, FILNAM.Length, FILTYP.Length, STATUS.Length, FORM.Length);
        }

        public static void PREM73(string IDGR, ref int NWG, int[] IREF, ref int NREF, ref int IPREC, double[] REC, ref int NREC, ref int ISTAT) {
            UnsafeNativeMethods.PREM73(new System.Text.StringBuilder(IDGR), ref NWG, IREF, ref NREF, ref IPREC, REC, ref NREC, ref ISTAT, IDGR.Length);
        }

        public static void PRES73(string IDGR, ref int NWG, double[] REC, ref int NREC, ref int ISTAT) {
            UnsafeNativeMethods.PRES73(new System.Text.StringBuilder(IDGR), ref NWG, REC, ref NREC, ref ISTAT, IDGR.Length);
        }

        public static void PSEL73(ref int IREF, ref int ISTAT) {
            UnsafeNativeMethods.PSEL73(ref IREF, ref ISTAT);
        }

        public static void PTAB73(string IDGR, int[] ITAB, ref int NTAB, ref int ISTAT) {
            UnsafeNativeMethods.PTAB73(new System.Text.StringBuilder(IDGR), ITAB, ref NTAB, ref ISTAT, IDGR.Length);
        }

        /// <summary>
        /// Converts TEXT to a fixed-width, space-padded byte matrix. For example, "AB" and "CDE"
        /// give a 2 x 3 matrix: "AB " and "CDE".
        /// </summary>
        public static void PTXT73(string IDGR, int[] IREF, ref int NIREF, string TNAME, List<string> TEXT, ref int ISTAT) {
            // Max length of each string in TEXT.
            int ncol = 0;
            // Length of list TEXT.
            int nlTEXT = 0;
            // Array containing TEXT
            byte[,] bTEXT = null;

            // Find max length of input string and create byte array for native interop.
            if (TEXT != null) {
                foreach (string text in TEXT) {
                    if (text.Length > ncol) {
                        ncol = text.Length;
                    }

                }

                int mltext = TEXT.Count;
                bTEXT = new byte[mltext, ncol];

                // Transfer string to byte array.
                char[] cTEXT;
                int j;
                int i = 0;
                foreach (string text in TEXT) {

                    // Each char is cast to a byte, so only the low byte of characters beyond 255
                    // survives.
                    cTEXT = text.ToCharArray();
                    for (j = 0; j < ncol; j++) {
                        // Every row is filled with spaces first, so shorter lines arrive
                        // blank-padded to ncol.
                        bTEXT[i, j] = 32;
                    }

                    for (j = 0; j < text.Length; j++) {
                        bTEXT[i, j] = (byte)cTEXT[j];
                    }

                    i++;
                }

                nlTEXT = TEXT.Count;
            }

            // A null TNAME is sent as a single space with a count of 0, so the native side still
            // receives a non-empty string.
            int nlTNAME = 0;
            string localTNAME = null;
            if (TNAME != null) {
                nlTNAME = 1;
                localTNAME = TNAME;
            } else {
                localTNAME = " ";
            }
            // When there is neither a name nor text, the native call is skipped and ISTAT keeps
            // its incoming value.
            if (nlTNAME != 0 || nlTEXT != 0) {
                UnsafeNativeMethods.PTXT73(new System.Text.StringBuilder(IDGR), IREF, ref NIREF, new System.Text.StringBuilder(localTNAME), ref nlTNAME, bTEXT, ref nlTEXT, ref ISTAT, IDGR.Length, localTNAME.Length, ncol);
            }
        }

        public static void RSEL73(ref int ISTAT) {
            UnsafeNativeMethods.RSEL73(ref ISTAT);
        }

        public static void SFIR73(string IDGR, ref int ILOP, ref int ISTAT) {
            UnsafeNativeMethods.SFIR73(new System.Text.StringBuilder(IDGR), ref ILOP, ref ISTAT, IDGR.Length);
        }

        public static void SIFGLS(ref int IHTOP, string OPTION, ref int MIHREF, int[] IHREF, ref int NIHREF, ref int ISTAT) {
            UnsafeNativeMethods.SIFGLS(ref IHTOP, new System.Text.StringBuilder(OPTION), ref MIHREF, IHREF, ref NIHREF, ref ISTAT, OPTION.Length);
        }

        public static void SIFLST(ref int IUNIT, int[] ISHREF, ref int NSEL) {
            UnsafeNativeMethods.SIFLST(ref IUNIT, ISHREF, ref NSEL);
        }

        public static void SIFTOL(ref int LUMES, ref int LUNOR, ref int NCD, int[] IUCD, ref int NMD, int[] IUMD, ref int ISTAT) {
            UnsafeNativeMethods.SIFTOL(ref LUMES, ref LUNOR, ref NCD, IUCD, ref NMD, IUMD, ref ISTAT);
        }

        public static void SRES73(ref int IFIL, string IFORM, ref int OFIL, string OFORM, ref int IPRSW, ref int ISTAT) {
            UnsafeNativeMethods.SRES73(ref IFIL, new System.Text.StringBuilder(IFORM), ref OFIL, new System.Text.StringBuilder(OFORM), ref IPRSW, ref ISTAT, IFORM.Length, OFORM.Length);
        }

        public static int SiftoolRead(string fileNameIn, ref int superElementNoIn) {   
            return UnsafeNativeMethods.SiftoolRead(new System.Text.StringBuilder(fileNameIn), fileNameIn.Length, ref superElementNoIn);
        }

        public static void VTCPUN(ref int icpun) {
            UnsafeNativeMethods.VTCPUN(ref icpun);
        }

        public static void VTPRMS(string CFUNC, string CKEY, string CVALUE) {
            // The function name is compared case-insensitively. Values other than PUT and GET do
            // nothing.
            if (CFUNC.ToUpper() == "PUT") {
                // CONVERT TO BYTE ARRAY TO AVOID FORTRAN PROBLEM WITH INDEX IN THE CALLBACK
                // FUNCTION RECEIVING CALLBACK FROM SIFTOOL IF CALLED WITH A STRING
                // WHICH HAS LESS LENGTH THAN CVALUE.LENGTH
                byte[] bCVALUE = new byte[CVALUE.Length];
                char[] cCVALUE = CVALUE.ToCharArray();
                for (int i = 0; i < CVALUE.Length; i++) {
                    bCVALUE[i] = (byte)cCVALUE[i];
                }
                UnsafeNativeMethods.VTPRMS(new System.Text.StringBuilder(CFUNC), new System.Text.StringBuilder(CKEY), bCVALUE, CFUNC.Length, CKEY.Length, CVALUE.Length);
            } else if (CFUNC.ToUpper() == "GET") {
                // GET receives its reply in a fixed 72-byte buffer.
                const int maxLength = 72;
                byte[] fortranStr = new byte[maxLength];
                UnsafeNativeMethods.VTPRMS(new System.Text.StringBuilder(CFUNC), new System.Text.StringBuilder(CKEY), fortranStr, CFUNC.Length, CKEY.Length, fortranStr.Length);
                CVALUE = CreateStatusOutput(fortranStr);
            }
        }

        /// <summary>
        /// Create initiated string for interop with fortran dll.
        /// </summary>
        /// <param name="STATUS"></param>
        /// <param name="nativeMethod"></param>
        /// <returns></returns>
        private static byte[] CreateStatusInput(string STATUS, string nativeMethod) {
            // OPEN73 requires a minimum length.
            const int openStringMinLength = 11;
            // Only routines whose name contains OPEN73 get the 11-character minimum. For all
            // others, the buffer is exactly STATUS.Length bytes long.
            int minLength = 0;
            if (nativeMethod.Trim().ToUpper().Contains("OPEN73")) {
                minLength = openStringMinLength;
            }

            // For example, "NEW" for OPEN73 gives 11 bytes: "NEW" followed by 8 spaces.
            int maxLength = Math.Max(minLength, STATUS.Length);

            byte[] fortranStr = new byte[maxLength];

            // Create char array to be transferred.
            char[] cStatus = new char[maxLength];
            int i;
            for (i = 0; i < cStatus.Length; i++) {
                cStatus[i] = ' ';
            }

            // Add chars from input string.
            char[] sampleStatus = STATUS.ToCharArray();
            for (int j = 0; j < sampleStatus.Length; j++) {
                cStatus[j] = sampleStatus[j];
            }

            // Transfer string to byte array.
            for (int j = 0; j < cStatus.Length; j++) {
                // Chars are narrowed to one byte each, so only the low byte of any non-Latin-1
                // character survives.
                fortranStr[j] = (byte)cStatus[j];
            }
            return fortranStr;
        }

        /// <summary>
        /// Convert a byte array to string.
        /// </summary>
        /// <param name="transferStatus"></param>
        /// <returns></returns>
        private static string CreateStatusOutput(byte[] transferStatus) {
            // This function transfers a byte array to a string.
            char[] cTransferStatus = new char[transferStatus.Length];
            for (int i = 0; i < transferStatus.Length; i++) {
                cTransferStatus[i] = (char)transferStatus[i];
            }

            // Trim removes the blank padding the native side leaves in the fixed-width buffer.
            return new string(cTransferStatus).Trim();
        }

        /// <summary>
        /// Turns the first NLTEXT rows of an ncol-wide byte matrix into strings. Rows beyond NLTEXT
        /// are ignored. When trim is false, the padding is kept.
        /// </summary>
        private static List<string> InterpreteByteArray(ref bool trim, ref int ncol, ref int NLTEXT, byte[,] bTEXT) {
            char[] cTEXT = new char[ncol];
            List<string> list = new List<string>();
            for (int i = 0; i < NLTEXT; i++) {
                for (int j = 0; j < ncol; j++) {
                    cTEXT[j] = ' ';
                }

                for (int j = 0; j < ncol; j++) {
                    cTEXT[j] = (char)bTEXT[i, j];
                }

                string workString = (new String(cTEXT));
                if (trim) {
                    list.Add(workString.Trim());
                } else {
                    list.Add(workString);
                }
            }

            return list;
        }
    }
}
