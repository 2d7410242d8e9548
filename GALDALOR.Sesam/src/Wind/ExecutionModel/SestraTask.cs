/*
 * Prepares, checks and tidies a SESTRA run for one wind load case. PreExecute copies the structure
 * file, resolves the SESTRA input file name into lc.SestraInputFile and removes the output of the
 * chosen mode. It then picks one of three setups (splice reduction, retracking or a normal run),
 * each yielding the structure prefix, load prefix and input format. With CreateInputFile set it
 * writes SESTRA.INP, first adjusting the S1 file for dynamic runs. With self weight included it
 * adds gravity cards to the selected L file. PostExecute deletes temporary files and then fails
 * the task when SESTRA.LIS mentions an error. Both phases read the mode flags, so the flags must
 * stay unchanged between them.
 */
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using NewDataMerger;
using Logger;
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Globalization;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class SestraTask : GALDALOR.Sesam.ExecutionModel.SesamExecutableTask<SesamWindLoadcase>
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SestraTask()
        {
            Application = "Sestra";
            ExpectedReturnCode = 0;
            // The defaults select a normal run that writes SESTRA.INP, and callers set the flags
            // after construction to pick another mode.
            CreateInputFile = true;
            ShallRunSpliceReduction = false;
            ShallRunRetracking = false;
        }

        public bool CreateInputFile { get; set; }
        public bool ShallRunSpliceReduction { get; set; }
        public bool ShallRunRetracking { get; set; }
    
        protected override void PostExecute(IScope scope, Object context)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // Cleanup runs before the error check, so temporary files are removed even when the
            // check then throws.
            CleanUpTempFiles(context);
            CheckForErrorInSestraOutputFile(context);
       }


        private void CleanUpTempFiles(Object context)
        {
            SesamWindLoadcase lc = FileHelper.GetLc(context);
            // Nothing is deleted after a splice reduction run. For every other run the patterns
            // below are removed from the working folder and the helper's result is logged.
            if (!ShallRunSpliceReduction)
            {
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*.DHS"));
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*.BELOAD1"));
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*.BNLOAD"));
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*007"));
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*007.bak"));
                Log.Debug(FileHelper.DeleteAllFilesOfCertainType(lc.WorkingDirectory, "*_M*.SIF"));

                // The SESTRA input files for the structure prefix are also removed, but only when
                // the load case asks for intermediate files to be deleted.
                if(lc.DeleteIntermediateFiles)
                {
                    FileHelper.DeleteSestraInputFiles(lc.WorkingDirectory, FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
                }
            }
        }

        private void CheckForErrorInSestraOutputFile(Object context)
        {
            if (SestraLisFileContainsErrorText(FileHelper.GetLc(context)))
            {
                throw new System.ApplicationException("Error reported in SESTRA.LIS");
            }
        }

        private static bool SestraLisFileContainsErrorText(SesamWindLoadcase loadcase)
        {
            try
            {
                string sestraOutputFile = System.IO.Path.Combine(loadcase.WorkingDirectory, "SESTRA.LIS");
                // With invariant upper-casing, "Error" or "error" anywhere in SESTRA.LIS fails the
                // task.
                string content = System.IO.File.ReadAllText(sestraOutputFile).ToUpper(CultureInfo.InvariantCulture);
                return content.Contains("ERROR");
            }
            catch (Exception)
            {
                // A missing or unreadable listing counts as "no error", so the task then passes.
                return false;
            }
        }

        protected override void PreExecute(IScope scope, Object context)
        {
            PreExecute(context);
        }

        public void PreExecute(Object context)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
 
            try
            {
                SesamWindLoadcase lc = FileHelper.GetLc(context);
                // The status is set before any file work, so it shows SESTRA even when the
                // preparation then fails.
                SetJobstatus(lc);

                FileHelper.CopyStructureFileToWaveWindCombinationFolder(lc);

                // This replaces any name WindMergeTask stored earlier in the same property. It
                // must come before the deletion below, because the retracking branch there reads
                // lc.SestraInputFile.
                lc.SestraInputFile = FileHelper.GetSestraInputFile(lc.StructureFilePath, lc.WindMergeData.FemFileNumber, lc.WorkingDirectory);

                DeletePreviouslyGeneratedOutputIfExists(lc, lc.WorkingDirectory, lc.StructureFileName, lc.WindMergeData.FemFileNumber);

                // The check follows the deletion, so an unset name is reported only after old
                // output has been removed, and it reaches the caller as an ApplicationException.
                if (string.IsNullOrEmpty(lc.SestraInputFile))
                {
                    string error = string.Format("Sestra input file is not set");
                    Log.ErrorFormat("{0}", error);
                    throw new ArgumentException(error);
                }

                string structureFilePrefix;
                string loadFilePrefix;
                string sestraInpFormat;

                // Splice reduction is checked first, so it takes precedence over retracking when
                // both flags are set.
                if (ShallRunSpliceReduction)
                {
                    SetUpForSpliceReduction(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);
                }
                else if (ShallRunRetracking)
                {
                    SetUpForRetracking(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);
                }
                else
                {
                    SetUpForNormalSestraRun(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);
                }



                // With CreateInputFile false the setup above has still run, including any T21 or
                // S21 file it writes, but no SESTRA.INP is produced.
                if (CreateInputFile)
                {
                    if (lc.DoDynamicAnalysis || lc.DoDynamicanalysisModelSuperPosition)
                    {
                        // Only dynamic runs, direct or by modal superposition, have the S1 file
                        // rewritten before SESTRA.INP is created.
                        ModifySfile(loadFilePrefix, lc.WorkingDirectory);
                    }

                    var input = new SestraInputCreator.InputFile(
                        lc.ProjectDirectory, lc.WorkingDirectory, "SESTRA.INP");

                    // A false return from CreateInputFile becomes an exception here, which the
                    // outer catch wraps once more.
                    if (!input.CreateInputFile(
                        structureFilePrefix,
                        loadFilePrefix,
                        sestraInpFormat,
                        lc.DoDynamicAnalysis,
                        lc.WindMergeData.TimeIncrement,
                        lc.DoDynamicanalysisModelSuperPosition,
                        lc.NumberOfEigenvaluesUsedForModalSuperPosition))
                        throw new System.ApplicationException("SESTRA.INP could not be written.");

                }

                if (lc.IncludeSelfWeight)
                {
                    // The L file name follows the FEM file number. With load prefix "X_" and
                    // number 2 it is "X_L2", and the S file read next is "X_S2" in the working
                    // folder.
                    var femFileBasename = loadFilePrefix + "L" + lc.WindMergeData.FemFileNumber.ToString();
                    var sfile = DiscretizationReader.
                        Read(System.IO.Path.Combine(lc.WorkingDirectory, new Regex("_L").Replace(femFileBasename, "_S")));
                    // Gravity cards go to the L file that FemFileNumber selects, the pair of the
                    // S-file that gives the load case range.
                    var femFile = Path.Combine(lc.WorkingDirectory, femFileBasename + ".FEM");
                    var sFileSuffix = Path.Combine(lc.WorkingDirectory, new Regex("_L").Replace(loadFilePrefix, "_S"));
                    // sFileSuffix is used only in this log line.
                    Log.DebugFormat("Add BGRAV to {0} with Index.End: {1}, from S-File: {2}",
                        femFile, sfile.Index.End, sFileSuffix);
                    // The end of the S file's index range is passed along with lc.Gravity.
                    GravityCard.AddGravityCard.AddBgravCards(femFile,
                        sfile.Index.End, lc.Gravity);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());

            }

        }

        /// <summary>
        /// The status text is fixed to SESTRA here instead of being built from Application. The
        /// method is static because it reads no instance state.
        /// </summary>
        private static void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                if(lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing in Sestra";
                }
            }
            catch
            {
                // needed for Unit testing
            }
        }

        /// <summary>
        /// Replaces the character at zero-based position 17 of loadFilePrefix + "S1.FEM" with a
        /// space and writes the file back, using file number 1 whatever FemFileNumber is. For
        /// example, in "ABCDEFGHIJKLMNOPQRST" position 17 holds 'R', giving "ABCDEFGHIJKLMNOPQ ST".
        /// A file shorter than 18 characters makes Substring throw, which ends as an
        /// ApplicationException.
        /// </summary>
        public static void ModifySfile(string loadFilePrefix, string workingdirectory)
        {
            try
            {
                string sfile = Path.Combine(workingdirectory, loadFilePrefix + "S1.FEM");

                string sFileContent;
                using (StreamReader strearmReader = new StreamReader(sfile))
                {
                    sFileContent = strearmReader.ReadToEnd();
                    sFileContent = sFileContent.Substring(0, 17) + " " + sFileContent.Substring(18);
                }

                // The old file is deleted, and the whole edited text is written back under the
                // same name with append off.
                File.Delete(sfile);
                using (StreamWriter streamWriter = new StreamWriter(sfile, false))
                {
                    streamWriter.Write(sFileContent);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Both prefixes come from file names alone: the structure prefix from the structure file
        /// name and the load prefix from lc.SestraInputFile, so that property must already be set.
        /// </summary>
        public static void SetUpForNormalSestraRun(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                structureFilePrefix = FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
                loadFilePrefix = FileHelper.GetSestraFilePrefix(lc.SestraInputFile);
                // Stress stiffening changes only the input format name, not the prefixes.
                if (!lc.DoStressStiffening)
                {
                    sestraInpFormat = "SingleSuperElement";
                }
                else
                {
                    sestraInpFormat = "SingleSuperElementWithStressStiffening";
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Before the load prefix is derived, the T21 file in the working folder receives BSELL
        /// cards built from the node index range of a fresh S21 copy.
        /// </summary>
        public static void SetUpForSpliceReduction(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                structureFilePrefix = FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
                SetCorrectNumberOfBsellCardsInT21File(lc);
                loadFilePrefix = FileHelper.GetSestraFilePrefix(lc.SestraInputFile);
                sestraInpFormat = "Pile";
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        private static void SetCorrectNumberOfBsellCardsInT21File(SesamWindLoadcase lc)
        {
            try
            {
                string sfile = CreateDuplicateSfileWithS21Suffix(lc);
                Discretization discretization = DiscretizationReader.Read(sfile);
                int nodeIndexStart = discretization.Index.Start;
                int nodeIndexEnd = discretization.Index.End;

                // The T21 file name is built from the structure prefix, and both its
                // project-folder path and its working-folder path are passed to the card writer.
                string filename = FileHelper.FemFileName(FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath)), 21, "T");
                SestraInputCreator.UpdateT21Fem.AddBSellCards(
                    Path.Combine(lc.ProjectDirectory, filename),
                    Path.Combine(lc.WorkingDirectory, filename),
                    nodeIndexStart,
                    nodeIndexEnd);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Copies the S file of the current FEM number to an S21 file and returns the new path. If
        /// the input name is "P_L1.FEM" with FemFileNumber 1, "_L" becomes "_S" to give "P_S1.FEM",
        /// and "S1" becomes "S21" to give "P_S21.FEM". Both replacements act on every match in the
        /// path.
        /// </summary>
        private static string CreateDuplicateSfileWithS21Suffix(SesamWindLoadcase lc)
        {
            try
            {
                string workingSfile = Path.Combine(lc.WorkingDirectory, 
                    new Regex("_L").Replace(FileHelper.GetSestraInputFile(lc.StructureFilePath,
                        lc.WindMergeData.FemFileNumber, lc.WorkingDirectory), "_S"));

                string workingS21FemFile = workingSfile.Replace(
                    string.Format("S{0}", lc.WindMergeData.FemFileNumber), "S21");

                // The target is made writable first, so the overwrite succeeds when an earlier S21
                // copy is read-only.
                FileHelper.SetFileAttributeToNormal(workingS21FemFile);
                File.Copy(workingSfile, workingS21FemFile, true);
                return workingS21FemFile;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

    

        /// <summary>
        /// Makes the S21 copy as splice reduction does but discards its path, then derives both
        /// prefixes as a normal run does.
        /// </summary>
        public void SetUpForRetracking(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                CreateDuplicateSfileWithS21Suffix(lc);

                structureFilePrefix = FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
                loadFilePrefix = FileHelper.GetSestraFilePrefix(lc.SestraInputFile);
                sestraInpFormat = "Retracking";
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// An instance method because the mode flags decide what is deleted. Splice reduction
        /// removes the T21 FEM and M21 SIF files, retracking removes the R21 SIN file, and a normal
        /// run removes the framework input file for femFileNumber.
        /// </summary>
        public void DeletePreviouslyGeneratedOutputIfExists(SesamWindLoadcase lc, string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                if(ShallRunSpliceReduction)
                {
                    string t21 = Path.Combine(workingDirectory, FileHelper.FemFileName(FileHelper.GetStructureFilePrefix(femFileName), 21, "T"));
                    FileHelper.DeleteFileIfExists(t21);
                    string s21 = Path.Combine(workingDirectory, FileHelper.SifFileName(FileHelper.GetStructureFilePrefix(femFileName), 21, "M"));
                    FileHelper.DeleteFileIfExists(s21);
                }
                else if (ShallRunRetracking)
                {
                    // Reads lc.SestraInputFile, which PreExecute sets just before calling this
                    // method.
                    string sin21 = Path.Combine(workingDirectory, FileHelper.SinFileName(FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 21, "R"));
                    FileHelper.DeleteFileIfExists(sin21);
                }
                else
                {
                    string output = Path.Combine(workingDirectory, FileHelper.GetFrameworkInputFile(FileHelper.GetStructureFilePrefix(femFileName), femFileNumber, workingDirectory));
                    FileHelper.DeleteFileIfExists(output);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", e);
                // Failures come back as ArgumentException, which PreExecute in turn wraps as
                // ApplicationException.
                throw new ArgumentException(e.ToString());
            }

        }
    }
}
