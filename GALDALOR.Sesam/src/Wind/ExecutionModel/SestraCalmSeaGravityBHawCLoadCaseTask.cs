/*
 * Prepares a Sestra run for a wind load case, writing SESTRA.INP with the analysis kind "BHawC",
 * then converts its result and hands it to BHawC. PreExecute stores the resolved input file on
 * lc.SestraInputFile and deletes the old result file. When CreateInputFile is set, it adapts the S
 * file for dynamic analyses and writes SESTRA.INP. It then always runs the S1-to-S11 copy.
 * PostExecute removes temporary files and fails on any error text in SESTRA.LIS. Only after that
 * check does it convert the result file into SuperElementData.dat and copy it into the project's
 * BHawC folder. Failures in either phase surface as ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.ExecutionModel;
using BHawCFileNameHelper;
using FileHelper;
using SestraInputCreator;
using SesamToBHawCConverter;
using GALDALOR.Sesam.Wind.Helpers;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    public class SestraCalmSeaGravityBHawCLoadCaseTask : SesamExecutableTask<SesamWindLoadcase>
    {
        private static readonly log4net.ILog Log = Logger.LoggerFactory.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Defaults ask the base task to run "Sestra" and accept only return code 0, with
        /// input-file creation on and the two optional steps off.
        /// </summary>
        public SestraCalmSeaGravityBHawCLoadCaseTask()
        {
            Application = "Sestra";
            ExpectedReturnCode = 0;
            CreateInputFile = true; 
            ShallRunSpliceReduction = false;
            ShallRunRetracking = false;
        }

        /// <summary>
        /// When false, the S file is not adapted and SESTRA.INP is not rewritten, but the S1-to-S11
        /// copy still runs.
        /// </summary>
        public bool CreateInputFile { get; set; }
        public bool ShallRunSpliceReduction { get; set; }
        public bool ShallRunRetracking { get; set; }

        /// <summary>
        /// The order matters: cleanup first, then the LIS check, which throws on error so the
        /// conversion below only runs on a run without reported errors.
        /// </summary>
        protected override void PostExecute(IScope scope, object context)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodInfo.GetCurrentMethod());
            CleanUpTempFiles(context);
            CheckForErrorInSestraOutputFile(context);
            try
            {
                SesamWindLoadcase lc = ExecutionFileHelper.GetLc(context);
                // This is the same path that DeletePreviouslyGeneratedOutputIfExists removes
                // before the run. A file found here was therefore written by this run, not left
                // from an earlier one.
                string sifFile = Path.Combine(lc.WorkingDirectory, FileHelper.FileHelper.SifFileName(FileHelper.FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 1, "M"));
                // The converted output always has this fixed name in the working directory, so
                // each run overwrites the previous conversion there.
                string convertedSEFile = Path.Combine(lc.WorkingDirectory, "SuperElementData.dat");
                // The structure prefix is taken from the project settings' structure file and
                // passed to the converter alongside the two paths.
                SuperElementDataFile.ConvertToSiemensFormat(sifFile, convertedSEFile, FileHelper.FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
                BHawcPrefix.CopyToBHawCFolder(lc.ProjectDirectory, convertedSEFile);
            }
            catch (Exception e)
            {
                // Any failure in conversion or copying is reported as a converter error, with the
                // original exception text embedded in the message.
                throw new ApplicationException($"Error in SuperElement to BHawC converter: {e}");
            }
        }

        private void CleanUpTempFiles(object context)
        {
            SesamWindLoadcase lc = ExecutionFileHelper.GetLc(context);
            // These patterns are deleted from the working directory on every run;
            // DeleteIntermediateFiles only controls the extra Sestra input cleanup below.
            IEnumerable<string> allFileTypesToDelete = new List<string>()
                              {
                                "*.DHS",
                                "*.BELOAD1",
                                "*.BNLOAD",
                                "*.bak"
                              };
            ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, allFileTypesToDelete);
            if (lc.DeleteIntermediateFiles)
            {
                ExecutionFileHelper.DeleteSestraInputFiles(lc.WorkingDirectory, FileHelper.FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
            }

        }

        /// <summary>
        /// A non-empty result from the LIS scan is treated as a failed run; null or empty means no
        /// error was found.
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
        /// Delegates so the same preparation can be called directly with only a context.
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

                // Status errors are swallowed inside SetJobstatus, so this step cannot stop
                // preparation.
                SetJobstatus(lc);

                // Stored on the load case because the prefixes used for deletion, input writing
                // and the later conversion are all derived from it.
                lc.SestraInputFile = FileHelper.FileHelper.GetSestraInputFile(lc.StructureFilePath, lc.WindMergeData.FemFileNumber, lc.WorkingDirectory);

                // Runs before the empty check, so deletion is attempted even if no input file was
                // resolved.
                DeletePreviouslyGeneratedOutputIfExists(lc, lc.WorkingDirectory, lc.StructureFileName, lc.WindMergeData.FemFileNumber);

                // The ArgumentException thrown on an empty name is caught below and rethrown as
                // ApplicationException.
                if (string.IsNullOrEmpty(lc.SestraInputFile))
                {
                    string errorMessage = $"Cannot find suitable L file.";
                    Log.ErrorFormat("{0}", errorMessage);
                    throw new ArgumentException(errorMessage);
                }

                string structureFilePrefix;
                string loadFilePrefix;
                string sestraInpFormat;
                SetUpForNormalSestraRun(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);

                if (CreateInputFile)
                {

                    
                    // The S file for the load prefix is adapted for dynamic analyses, not deleted.
                    SfileHelper.ModifySfileForDynamicAnalyses(loadFilePrefix, lc.WorkingDirectory);
                    
                    InputFile sestraInputFile = new InputFile(lc.ProjectDirectory, lc.WorkingDirectory, "SESTRA.INP");

                    // A false return means SESTRA.INP was not written, which is raised as an
                    // exception here.
                    if (!sestraInputFile.CreateInputFile(structureFilePrefix,
                                                    loadFilePrefix,
                                                    "BHawC",
                                                    lc.DoDynamicAnalysis,
                                                    lc.WindMergeData.TimeIncrement,
                                                    lc.DoDynamicanalysisModelSuperPosition,
                                                    lc.NumberOfEigenvaluesUsedForModalSuperPosition))
                        throw new System.ApplicationException("SESTRA.INP could not be written.");
                }

                // Sits outside the CreateInputFile branch, so it runs on every preparation that
                // gets this far.
                ExecutionFileHelper.CopyS1FileToS11(loadFilePrefix, lc.WorkingDirectory);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", System.Reflection.MethodInfo.GetCurrentMethod(),e);
                // Callers receive e.ToString() as the message, keeping the original type and stack
                // trace as text rather than as an inner exception.
                throw new ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Any exception while setting the status is ignored, and a null Combination is skipped.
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
        /// The load prefix is read from lc.SestraInputFile, so that property must be set before
        /// this is called. The structure prefix uses only the file name part of StructureFilePath.
        /// </summary>
        public static void SetUpForNormalSestraRun(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                structureFilePrefix = FileHelper.FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
                loadFilePrefix = FileHelper.FileHelper.GetSestraFilePrefix(lc.SestraInputFile);

                  // For example, DoStressStiffening false gives "SingleSuperElement", true gives
                  // "SingleSuperElementWithStressStiffening".
                  sestraInpFormat = lc.DoStressStiffening ? "SingleSuperElementWithStressStiffening" : "SingleSuperElement";
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", System.Reflection.MethodInfo.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// The file removed is named from lc.SestraInputFile's prefix with index 1 and kind "M",
        /// placed in workingDirectory.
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
                // Rethrown as ArgumentException, which PreExecute's own catch turns into
                // ApplicationException.
                throw new ArgumentException(e.ToString());
            }
        }
    }
}
