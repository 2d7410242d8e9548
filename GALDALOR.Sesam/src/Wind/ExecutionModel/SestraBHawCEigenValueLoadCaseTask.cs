/*
 * Prepares a Sestra run for a wind load case and checks its result, writing SESTRA.INP with the
 * analysis kind "BHawCEigenvalue". PreExecute stores the resolved input file on lc.SestraInputFile
 * and removes old output. When CreateInputFile is set, it also clears the S file and writes
 * SESTRA.INP in the working directory. After the run, PostExecute deletes temporary files and then
 * turns any error text in SESTRA.LIS into an exception. Failures inside PreExecute's try block
 * reach the caller as an ApplicationException carrying the full text of the original exception.
 */
using System;
using System.Collections.Generic;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using System.IO;
using GALDALOR.Sesam.ExecutionModel;
using FileHelper;
using SestraInputCreator;

using GALDALOR.Sesam.Wind.Helpers;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    public class SestraBHawCEigenValueLoadCaseTask : SesamExecutableTask<SesamWindLoadcase>
    {
        /// <summary>
        /// One logger per class, keyed by the declaring type found through reflection.
        /// </summary>
        private static readonly log4net.ILog Log = Logger.LoggerFactory.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Defaults ask the base task to run "Sestra" and treat only return code 0 as success, with
        /// input-file creation on and the two optional steps off.
        /// </summary>
        public SestraBHawCEigenValueLoadCaseTask()
        {
            Application = "Sestra";
            ExpectedReturnCode = 0;
            CreateInputFile = true; 
            ShallRunSpliceReduction = false;
            ShallRunRetracking = false;
        }

        /// <summary>
        /// When false, PreExecute still resolves the input file and deletes old output, but leaves
        /// the S file and any existing SESTRA.INP untouched.
        /// </summary>
        public bool CreateInputFile { get; set; }
        public bool ShallRunSpliceReduction { get; set; }
        public bool ShallRunRetracking { get; set; }

        /// <summary>
        /// Cleanup runs before the error check, so temporary files are removed even when SESTRA.LIS
        /// reports an error and the check throws.
        /// </summary>
        protected override void PostExecute(IScope scope, object context)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodInfo.GetCurrentMethod());
            CleanUpTempFiles(context);
            CheckForErrorInSestraOutputFile(context);
        }

        private void CleanUpTempFiles(object context)
        {
            SesamWindLoadcase lc = ExecutionFileHelper.GetLc(context);
            // Patterns are matched in the working directory only; these files are removed on every
            // run whatever DeleteIntermediateFiles says.
            IEnumerable<string> allFileTypesToDelete = new List<string>()
                              {
                                "*.DHS",
                                "*.BELOAD1",
                                "*.BNLOAD",
                                "*.bak"
                              };
            ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, allFileTypesToDelete);
            // The prefix comes from the project's structure file, not from the load case's own
            // StructureFilePath.
            if (lc.DeleteIntermediateFiles)
            {
                ExecutionFileHelper.DeleteSestraInputFiles(lc.WorkingDirectory, FileHelper.FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
            }

        }

        /// <summary>
        /// Any non-empty text returned by the LIS scan counts as a failure; null or empty means the
        /// run is accepted.
        /// </summary>
        private static void CheckForErrorInSestraOutputFile(object context)
        {
            string error = ExecutionFileHelper.LisFileContainsErrorText(ExecutionFileHelper.GetLc(context), "SESTRA.LIS");
            if (!string.IsNullOrEmpty(error))
            {
                string message = $"Error reported in SESTRA.LIS: {error}";
                throw new ApplicationException(message);
            }
        }

        

        /// <summary>
        /// Delegates so the same preparation can also be called directly with only a context.
        /// </summary>
        protected override void PreExecute(IScope scope, object context)
        {
            PreExecute(context);
        }

        public void PreExecute(object context)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                SesamWindLoadcase lc = ExecutionFileHelper.GetLc(context);

                // Job status is set before any file work and any failure there is ignored, so a
                // status problem never stops the run.
                SetJobstatus(lc);

                // The resolved name is stored on the load case because later steps derive their
                // file prefixes from it.
                lc.SestraInputFile = FileHelper.FileHelper.GetSestraInputFile(lc.StructureFilePath, lc.WindMergeData.FemFileNumber, lc.WorkingDirectory);

                // Runs before the empty check below, so the deletion is attempted even when no
                // input file was found.
                DeletePreviouslyGeneratedOutputIfExists(lc, lc.WorkingDirectory, lc.StructureFileName, lc.WindMergeData.FemFileNumber);

                // An empty result means no suitable input file exists; the ArgumentException
                // thrown here is caught below and rethrown as ApplicationException.
                if (string.IsNullOrEmpty(lc.SestraInputFile))
                {
                    string errorMessage = $"Cannot find suitable L file.";
                    Log.ErrorFormat("{0}", errorMessage);
                    throw new ArgumentException(errorMessage);
                }

                string structureFilePrefix;
                string loadFilePrefix;
                string sestraInpFormat;
                // Only the two prefixes are used further on; the format string is chosen but not
                // passed on.
                SetUpForNormalSestraRun(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);

                if (CreateInputFile)
                {
                    // The S file for this load prefix is deleted before SESTRA.INP is written.
                    SfileHelper.DeleteSFile(loadFilePrefix, lc.WorkingDirectory);

                    InputFile sestraInputFile = new InputFile(lc.ProjectDirectory, lc.WorkingDirectory, "SESTRA.INP");

                    // CreateInputFile reports failure by returning false rather than throwing, so
                    // the false result is turned into an exception here.
                    if (!sestraInputFile.CreateInputFile(structureFilePrefix,
                                                    loadFilePrefix,
                                                    "BHawCEigenvalue",
                                                    lc.DoDynamicAnalysis,
                                                    lc.WindMergeData.TimeIncrement,
                                                    lc.DoDynamicanalysisModelSuperPosition,
                                                    lc.NumberOfEigenvaluesUsedForModalSuperPosition))
                        throw new System.ApplicationException("SESTRA.INP could not be written.");
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", System.Reflection.MethodInfo.GetCurrentMethod(),e);
                // The message is e.ToString(), so callers get the original type, message and stack
                // trace as text, not as an inner exception.
                throw new ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Only touches Combination when it is set; load cases without a combination are skipped
        /// silently.
        /// </summary>
        private static void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing for SuperElement: calm-sea with gravity loacase in Sestra";
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Both prefixes come from file names: the structure prefix from the file name part of
        /// StructureFilePath, the load prefix from lc.SestraInputFile. The latter must therefore be
        /// resolved before this is called.
        /// </summary>
        public static void SetUpForNormalSestraRun(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                structureFilePrefix = FileHelper.FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
                loadFilePrefix = FileHelper.FileHelper.GetSestraFilePrefix(lc.SestraInputFile);

                  // For example, DoStressStiffening true gives
                  // "SingleSuperElementWithStressStiffening", false gives "SingleSuperElement".
                  sestraInpFormat = lc.DoStressStiffening ? "SingleSuperElementWithStressStiffening" : "SingleSuperElement";
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", System.Reflection.MethodInfo.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// The target file name is built only from lc.SestraInputFile's prefix, with index 1 and
        /// kind "M"; the directory comes from workingDirectory.
        /// </summary>
        public void DeletePreviouslyGeneratedOutputIfExists(SesamWindLoadcase lc, string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.FileHelper.SifFileName(FileHelper.FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 1, "M")));
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", e);
                // Wrapped as ArgumentException here; inside PreExecute this is wrapped again as
                // ApplicationException.
                throw new ArgumentException(e.ToString());
            }
        }
    }
}
