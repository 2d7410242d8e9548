namespace GALDALOR.Sesam.Commons.SifTool {
    using System;
    using System.IO;

    public static class SifToolStartUp {
        public const int FemFileUnitNumber = 10;
        public const int Ncd = SifToolConstants.Ncd;
        public const int NumberOfSifDataBasesToOpen = 1;
        public const int Output = SifToolConstants.Output;

        /// <summary>
        /// Incremented only after SIFTOL succeeds, so a failed initialization is attempted again on
        /// the next call.
        /// </summary>
        private static int callCounter = 0;

        #region Public Properties

        /// <summary>
        /// Gets the first unit number following the units assigned by <see cref="CreateInitConstants"/>.
        /// </summary>
        /// <value>
        /// The fem file unit.
        /// </value>
        public static int FemFileUnit { get; private set; }

        /// <summary>
        /// Gets or sets the out put file path and name.
        /// </summary>
        /// <value>
        /// The out put file path and name.
        /// </value>
        public static string OutPutFilePathAndName { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Closes a SIN database previously opened by an invocation of the <see cref="OpenExistingSifToolDataBase(System.String)"/> method.
        /// </summary>
        /// <exception cref="System.ApplicationException">CloseExistingSifToolDataBase.SIFTool.CLOS73: Close results data base failed.</exception>
        public static void CloseExistingSifToolDataBase() {
            int icRes = 1;
            int errorStatus = 0;
            SIFTool.CLOS73(ref icRes, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("CloseExistingSifToolDataBase.SIFTool.CLOS73: Close results data base failed.");
            }
        }

        /// <summary>
        /// Converts a SIF data base to a SIN database.
        /// </summary>
        /// <param name="sifPathAndFileName">The SIF path and name of the data base to be converted.</param>
        /// <param name="sinPathAndFileName">The converted results on binary format.</param>
        public static void ConvertSif2Sin(string sifPathAndFileName, out string sinPathAndFileName) {
            // The order matters: open the input, create the SIN database, set formats, move the
            // data, save the pointer tables, then close the input.
            OpenExistingFormattedSifFile(sifPathAndFileName);
            string pathName, extension;
            GetPathNameAndExtension(sifPathAndFileName, out pathName, out extension);
            // For example, "C:\run\model.FEM" becomes "C:\run\model.SIN".
            sinPathAndFileName = pathName + SifToolConstants.ExtSin;
            OpenNewSifToolDataBase(sinPathAndFileName);
            int inp = SifToolConstants.Input;
            int sinDataBase = SifToolConstants.Imd01;
            int softwareVersionsWillBeUsed = 0;
            int errorStatus = 0;
            SIFTool.SRES73(ref inp, SifToolConstants.Format, ref sinDataBase, SifToolConstants.BinFormat, ref softwareVersionsWillBeUsed, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSif2Sin: Cannot set input - output units and format specifications.");
            }

            TransferFromSif2Sin();
            int superElementReference = 1;
            // The pointer tables are saved for superelement reference 1 only.
            SIFTool.PSEL73(ref superElementReference, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSif2Sin: Cannot save pointer tables to SIN data base.");
            }
            SIFTool.CLOSSQ(ref inp, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSif2Sin: Cannot close input SIF file.");
            }
        }

        /// <summary>
        /// Converts a SIN database to a SIF data base.
        /// </summary>
        /// <param name="sifPathAndFileName">The SIF file name and path of the converted results.</param>
        /// <param name="sinPathAndFileName">The SIN file name and path to be converted.</param>
        /// <param name="iref">The index number of the superelement to extract. Omit the input (zero) will extract the
        /// superelement with the lowest index number.</param>
        public static void ConvertSin2Sif(string sifPathAndFileName, string sinPathAndFileName = null, int iref = 0) {
            // With no SIN path, the database already opened on index 1 is used.
            if (!string.IsNullOrEmpty(sinPathAndFileName)) {
                OpenExistingSifToolDataBase(sinPathAndFileName);
            }
            OpenNewFormattedSifFile(sifPathAndFileName);
            int errorStatus = 0;
            // An iref of 0 selects the superelement with the lowest index number.
            SIFTool.CSEL73(ref iref, ref errorStatus);
            int iop = 1;
            int softwareVersionsWillBeUsed = 0;
            int outF = SifToolConstants.Output;
            SIFTool.SRES73(ref iop, SifToolConstants.BinFormat, ref outF, SifToolConstants.Format, ref softwareVersionsWillBeUsed, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSin2Sif: Cannot set input - output units and format specifications.");
            }

            int index = 0;
            SIFTool.MRES73(ref index, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSin2Sif:  Cannot move input SIN data base to SIF data.");
            }
            SIFTool.CLOSSQ(ref outF, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("ConvertSin2Sif: Cannot close output SIF file.");
            }
        }

        /// <summary>
        /// Creates the SIFTOOL initialization constants.
        /// </summary>
        /// <param name="iucd">The iucd; on return contains the unit numbers for card databases..</param>
        /// <param name="nmd">The NMD; on return contains the number of model databases.</param>
        /// <param name="iumd">The unit numbers for model databases.</param>
        public static void CreateInitConstants(out int[] iucd, out int nmd, out int[] iumd) {
            // The card databases get units 10 and 11, and the single model database gets unit 12.
            // FemFileUnit therefore ends up as 13.
            int unitCounter = 10;
            iucd = new int[] { unitCounter++, unitCounter++ };
            // At least one model database is always created, even if the constant is lowered to 0.
            nmd = Math.Max(NumberOfSifDataBasesToOpen, 1);
            iumd = new int[nmd];
            for (int i = 0; i < nmd; i++) {
                iumd[i] = unitCounter++;
            }
            FemFileUnit = unitCounter;
        }

        /// <summary>
        /// Initializes the SIFTOOL system (SIFTOL routine in SIFTOOL). The method can be called repeatedly, but only the first call will reach the SIFTOL routine.
        /// </summary>
        /// <exception cref="System.ApplicationException">InitializeSIFTool.SIFTool.SIFTOL: SIFTool initialization failed.</exception>
        public static void InitializeSiftool() {
            if (callCounter == 0) {
                // The output name must be set before SIFTOL runs for it to reach this single
                // initialization.
                if (!string.IsNullOrEmpty(OutPutFilePathAndName)) {
                    SIFTool.VTPRMS("PUT", "OUTNAME", OutPutFilePathAndName);
                }
                int lumes = SifToolConstants.Output;
                int lunor = SifToolConstants.Output;
                int ncd = SifToolConstants.Ncd;
                int[] iucd;
                int nmd;
                int[] iumd;
                CreateInitConstants(out iucd, out nmd, out iumd);
                int errorStatus = 0;
                if (!string.IsNullOrEmpty(SuppressLicenceCheck) && SuppressLicenceCheck == "SuppressLicenceCheck") {
                    SIFTool.VTCPUN(ref errorStatus);
                    errorStatus = -errorStatus;
                }
                SIFTool.SIFTOL(ref lumes, ref lunor, ref ncd, iucd, ref nmd, iumd, ref errorStatus);
                if (errorStatus != 0) {
                    throw new ApplicationException("InitializeSIFTool.SIFTool.SIFTOL: SIFTool initialization failed.");
                }
                callCounter++;
            }
        }

        /// <summary>
        /// Opens an existing formatted input file.
        /// </summary>
        /// <param name="sifPathAndFileName">The FEM file name and path.</param>
        /// <exception cref="System.IO.FileNotFoundException">OpenExistingFormattedSifFile: Cannot find input FEM data file.</exception>
        /// <exception cref="System.ApplicationException">OpenExistingFormattedSifFile: Open existing SIF file failed.</exception>
        public static void OpenExistingFormattedSifFile(string sifPathAndFileName) {
            if (!File.Exists(sifPathAndFileName)) {
                throw new FileNotFoundException("OpenExistingFormattedSifFile: Cannot find input FEM data file.");
            }
            int errorStatus = 0;
            int inp = SifToolConstants.Input;
            string pathName, extension;
            GetPathNameAndExtension(sifPathAndFileName, out pathName, out extension);
            // The extension is passed separately from the path so the native routine can rebuild
            // the file name.
            SIFTool.OPENSQ(ref inp, pathName, string.Empty, extension, SifToolConstants.Old, SifToolConstants.Format, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("OpenExistingFormattedSifFile: Open existing SIF file failed.");
            }
        }

        /// <summary>
        /// Opens an existing SIN results database.
        /// </summary>
        /// <param name="sinPathAndFileName">The SIN file name and path.</param>
        /// <exception cref="System.IO.FileNotFoundException">OpenExistingSifToolDataBase: Cannot find input SIN data file.</exception>
        /// <exception cref="System.ApplicationException">
        /// OpenExistingSifToolDataBase: Wrong extension on SIN data base.
        /// or
        /// OpenExistingSifToolDataBase: Open existing SIN data base failed.
        /// </exception>
        public static void OpenExistingSifToolDataBase(string sinPathAndFileName) {
            if (!File.Exists(sinPathAndFileName)) {
                throw new FileNotFoundException("OpenExistingSifToolDataBase: Cannot find input SIN data file.");
            }
            string status = SifToolConstants.Read;
            string pathName, extension;
            GetPathNameAndExtension(sinPathAndFileName, out pathName, out extension);
            // The comparison is case-sensitive, so ".sin" is rejected.
            if (extension != SifToolConstants.ExtSin) {
                throw new ApplicationException("OpenExistingSifToolDataBase: Wrong extension on SIN data base.");
            }
            int icRes = SifToolConstants.Imd01;
            SIFTool.OPEN73(ref icRes, pathName, string.Empty, extension, ref status);
            // Success is judged only by the returned status word, not by an error code.
            if (status != SifToolConstants.SinResults) {
                throw new ApplicationException("OpenExistingSifToolDataBase: Open existing SIN data base failed.");
            }
        }

        /// <summary>
        /// Opens a new formatted output file.
        /// </summary>
        /// <param name="sifPathAndFileName">The FEM file name and path.</param>
        /// <exception cref="System.ApplicationException">OpenNewFormattedSifFile: Open new SIF file failed.</exception>
        public static void OpenNewFormattedSifFile(string sifPathAndFileName) {
            int errorStatus = 0;
            int outp = SifToolConstants.Output;
            string pathName, extension;
            GetPathNameAndExtension(sifPathAndFileName, out pathName, out extension);
            SIFTool.OPENSQ(ref outp, pathName, string.Empty, extension, SifToolConstants.New, SifToolConstants.Format, ref errorStatus);
            if (errorStatus != 0) {
                throw new ApplicationException("OpenNewFormattedSifFile: Open new SIF file failed.");
            }
        }

        /// <summary>
        /// Opens a new SIN results database.
        /// </summary>
        /// <param name="sinPathAndFileName">The SIN path name.</param>
        /// <exception cref="System.ApplicationException">OpenNewSifToolDataBase: Open new SIN data base failed.</exception>
        public static void OpenNewSifToolDataBase(string sinPathAndFileName) {
            string pathName, extension;
            GetPathNameAndExtension(sinPathAndFileName, out pathName, out extension);
            // The extension is forced to .SIN whatever the caller passed.
            extension = SifToolConstants.ExtSin;
            string fileNameWithoutPath = Path.GetFileName(sinPathAndFileName);
            string pa = fileNameWithoutPath != null ? Path.GetFullPath(sinPathAndFileName).Replace(fileNameWithoutPath, string.Empty) : Path.GetFullPath(sinPathAndFileName);
            // The parent directory is created if it is missing, so OPEN73 can create the file
            // there.
            if (!Directory.Exists(pa)) {
                Directory.CreateDirectory(pa);
            }
            int icRes = SifToolConstants.Imd01;
            string status = SifToolConstants.New;
            SIFTool.OPEN73(ref icRes, pathName, string.Empty, extension, ref status);
            if (status != SifToolConstants.SinEmpty) {
                throw new ApplicationException("OpenNewSifToolDataBase: Open new SIN data base failed.");
            }
        }

        /// <summary>
        /// Move the input SIF-file to the newly opened SIN database by MRES73 until MRES73 reaches EOF.
        /// </summary>
        /// <exception cref="System.ApplicationException">ConvertSif2Sin: Cannot move input SIF data to SIN data base.</exception>
        private static void TransferFromSif2Sin() {
            int errorStatus = 0;
            int index = 0;
            // Status 0 and status 7302 both continue the loop, and 7301 marks the end of input.
            // Any other status falls through to the exception.
            while (true) {
                SIFTool.MRES73(ref index, ref errorStatus);
                if (errorStatus != 0) {
                    if (errorStatus == 7301) {
                        return;
                    }
                    if (errorStatus != 7302) {
                        break;
                    }
                }
            }
            throw new ApplicationException("ConvertSif2Sin: Cannot move input SIF data to SIN data base.");
        }

        /// <summary>
        /// Gets the path name and extension.
        /// </summary>
        /// <param name="pathAndFileName">The path and file name.</param>
        /// <param name="pathAndName">The path and name without any extensions.</param>
        /// <param name="extension">The extension.</param>
        private static void GetPathNameAndExtension(string pathAndFileName, out string pathAndName, out string extension) {
            // For example, "C:\run\m.FEM" gives "C:\run\m" and ".FEM". Replace removes every
            // occurrence of the extension text, not just the final one.
            extension = Path.GetExtension(pathAndFileName);
            if (!string.IsNullOrEmpty(extension)) {
                pathAndName = pathAndFileName.Replace(extension, string.Empty);
            } else {
                pathAndName = pathAndFileName;
                extension = string.Empty;
            }
        }
        #endregion Public Methods

        public static string SuppressLicenceCheck { get; set; }
    }
}
