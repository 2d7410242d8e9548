/*
 * Configures the base executable task to run the Framework program for one wind loadcase. Before
 * the run, PreExecute clears earlier Framework output and, when the loadcase has a model, waits
 * briefly for the Sestra output file to be unlocked. It then brings any result input file into the
 * working directory, writes a journal from the project-folder copy with its placeholders filled,
 * and sets the command-line arguments to run that journal. The expected exit code is chosen once,
 * at construction, from the default installed Framework version. After the run, intermediate input
 * files are deleted if the loadcase asks for it, and errors there are only logged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using GALDALOR.ApplicationVersionManager.Core;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using FatigueHelper;
using log4net;
using Logger;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public partial class FrameworkTask : GALDALOR.Sesam.ExecutionModel.SesamExecutableTask<SesamWindLoadcase>
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public FrameworkTask()
        {
            Application = "Framework";
            // The expected code is 1 when the default installed Framework is older than 3.7.0, and
            // 0 otherwise, including when the version lookup fails.
            ExpectedReturnCode = IsFrameworkOlderOrSameAsVersion371(Application) ? 1 : 0;
        }

        // Runs fail where Framework returns an exit code for abnormal termination.
        public static Boolean IsFrameworkOlderOrSameAsVersion371(String application)
        {
            try
            {
                // The version number is parsed with System.Version, so "3.6.2" compares below
                // "3.7.0" and gives true. An unparsable number or a failed lookup lands in the
                // catch and gives false.
                var appVersion = new Version(AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application).VersionNumber);
                var minVersionForReturningZeroOnComplete = new Version("3.7.0");
                return appVersion < minVersionForReturningZeroOnComplete;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }
        /// <summary>
        /// Runs after the process and deletes the Framework input files named by the structure file
        /// prefix, but only when DeleteIntermediateFiles is set. Any exception is logged and
        /// swallowed, so a cleanup problem does not fail a finished run.
        /// </summary>
        protected override void PostExecute(IScope scope, object context)
        {
            try
            {
                var lc = FileHelper.GetLc(context);
                if (lc.DeleteIntermediateFiles)
                {
                    FileHelper.DeleteFrameworkInputFiles(lc.WorkingDirectory,
                        FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        // Sets the job status of the Framework step.
        private static void SetJobstatus(SesamWindLoadcase lc)
        {
            // Sets only a display status. A null Combination is skipped and any exception from the
            // setter is ignored, so this step never stops the run.
            try
            {
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing in Framework";
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// If previous output exists then delete it.
        /// Waits for the Sestra output file to be unlocked.
        /// If the result input is .xml then convert it, otherwise copy it to the workspace.
        /// Creates the framework journal file in the workspace and sets the program arguments:
        /// /status=new /interface=line /command=JOURNAL /forced-exit
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="context"></param>
        protected override void PreExecute(IScope scope, object context)
        {
            PreExecute(context);
        }
       
        /// <summary>
        /// Static, so it can be called without a task instance. Order matters here: old output is
        /// removed before anything is copied in, and the arguments are set only after the journal
        /// has been written to the working directory. Any exception is logged and rethrown as
        /// ApplicationException carrying the full exception text.
        /// </summary>
        public static void PreExecute(object context)
        {
            try
            {
                Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

                var lc = FileHelper.GetLc(context);
                FrameworkTask.SetJobstatus(lc);

                // Earlier results are removed first so that files from a previous run in the same
                // folder do not sit beside the new ones.
                FrameworkTask.DeletePreviouslyGeneratedOutputIfExists(lc.WorkingDirectory);

                // The wait needs the structure file name from the model, so it is skipped when the
                // loadcase has no model.
                if (lc.Model != null)
                {
                    CheckIfSestraOutputFileIsReadyToAccessForReadAndWaitIfNot(lc);
                }

                if (!string.IsNullOrEmpty(lc.Combination.ResultInputFile))
                {
                    // An .xml result file, matched without regard to case, is converted; any other
                    // extension is copied as it is. Both end up in the working directory.
                    if (lc.Combination.ResultInputFile.EndsWith(".xml", true, CultureInfo.InvariantCulture)) // case insensitive
                    {
                        ConvertFromXmlToSinAndCopyToWorkspaceFolder(lc.ProjectDirectory, lc.Combination.ResultInputFile, lc.WorkingDirectory);
                    }
                    else
                    {
                        CopySinFileToWorkspaceFolder(lc.ProjectDirectory, lc.Combination.ResultInputFile, lc.WorkingDirectory);
                    }
                }
                String fileNameJnl = FrameworkTask.GetFrameworkJnl(lc);

                lc.Arguments = "/status=new /interface=line " + "/command=" + fileNameJnl + " /forced-exit";

                Log.DebugFormat("{0} Arguments: {1}", MethodBase.GetCurrentMethod(), lc.Arguments);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ApplicationException(ex.ToString());
            }

        }


        // Runs fail where Framework returns an exit code for abnormal termination.
        // This code is here to wait for Sestra to unlock its output file (.SIN/.SS) before accssing it in Framework.
        private static void CheckIfSestraOutputFileIsReadyToAccessForReadAndWaitIfNot(SesamWindLoadcase lc)
        {
            var sestraFilename = FileHelper.GetSestraFileNameIfFileExist(lc.WorkingDirectory, FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
            // Checks the lock at most nine times, attempts 1 to 9, pausing one second after each
            // locked check. After that the method returns whether or not the file is still locked.
            for (int attempt = 1; attempt < 10; attempt++)
            {
                if (!FileHelper.IsFileLocked(sestraFilename))
                {
                    Log.Info("Sestra file is ready for reading. Starting Framework");
                    break;
                }
                Log.Info("Sestra file is locked by another process. Waiting 10 seconds");
                Thread.Sleep(1000);
            }
        }

        private static void CopySinFileToWorkspaceFolder(string projectDirectory, string resultInputFile, string workingDirectory)
        {
            // Builds both the working-directory path and the project-directory path from the same
            // relative name and hands them, with the bare name, to the file helper.
            FileHelper.CopyAndSetNormalAttributes(workingDirectory, Path.Combine(workingDirectory, resultInputFile), Path.Combine(projectDirectory, resultInputFile), resultInputFile);
        }

        public static string GetFrameworkJnl(SesamWindLoadcase lc)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // The journal name is fixed. CreateFrameworkInput reads the project-folder copy and
            // writes the filled-in copy into the working directory.
            lc.FrameworkJournalFile = "Framework_const.jnl";

            FileHelper.CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(lc);    // Jnl files need to be unique
            FrameworkTask.CreateFrameworkInput(lc); 

            Log.DebugFormat("{0} returning: {1}", MethodBase.GetCurrentMethod(), Path.Combine(lc.ProjectDirectory, lc.FrameworkJournalFile));
            // The returned path is the working-directory copy, not the project-folder path written
            // to the log line above.
            return Path.Combine(lc.WorkingDirectory, lc.FrameworkJournalFile);
        }

        public static string GetPrefix(SesamWindLoadcase lc)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            string returnValue;
            // Without a result input file, the prefix comes from the Framework input file found by
            // root prefix and FEM number, which is 21 for pile-soil runs. With one, it comes from
            // that file's name alone, so "sub\R1.SIN" gives the prefix of "R1.SIN".
            if (string.IsNullOrEmpty(lc.Combination.ResultInputFile))
            {
                returnValue = FileHelper.GetFrameworkFilePrefix(FileHelper.GetFrameworkInputFile(lc.RootPrefix, lc.RunPileSoil ? 21 : lc.WindMergeData.FemFileNumber, lc.WorkingDirectory));
            }
            else
            {
                returnValue = FileHelper.GetFrameworkFilePrefix(Path.GetFileName(Path.Combine(lc.WorkingDirectory, lc.Combination.ResultInputFile)));
            }
            // An empty prefix would leave #PREFIX# blank in the journal, so it is rejected with
            // ArgumentException.
            if (returnValue == string.Empty)
            {
                var errMsg = string.Format("Could not find Sestra Output needed as Framwork input.");
                Log.Error(errMsg);
                throw new ArgumentException(errMsg);
            }
            return returnValue;

        }

        /// <summary> 
        /// Writes the journal file of the project folder to the working directory with its placeholders replaced.</summary> 
        /// <param name="lc">The loadcase holding the folders and values.</param> 
        public static void CreateFrameworkInput(SesamWindLoadcase lc)
        {
            try
            {
                using (StreamReader reader = new StreamReader(Path.Combine(lc.ProjectDirectory, lc.FrameworkJournalFile)))
                {
                    // Numbers are written with the invariant culture, so the journal always uses a
                    // dot as the decimal separator whatever the machine's locale. #NUMBER# follows
                    // the same 21-or-FEM-number rule as GetPrefix.
                    string data = reader.ReadToEnd().
                       Replace("#FATIGUESTART#", lc.Combination.OffsetTime.ToString(CultureInfo.InvariantCulture)).
                       Replace("#FATIGUEEND#", Timing.GetFatigueEndValue(lc.WajacContext.SeastateSimlength, lc.Combination.OffsetTime, lc.Combination.FatigueStopTime).ToString(CultureInfo.InvariantCulture)).
                       Replace("#PREFIX#", FrameworkTask.GetPrefix(lc)).
                       Replace("#NUMBER#", lc.RunPileSoil ? "21" : lc.WindMergeData.FemFileNumber.ToString(CultureInfo.InvariantCulture));
                    
                    // The working-directory journal is overwritten, not appended to, so each run
                    // starts from a fresh copy of the project-folder file.
                    StreamWriter writer = new StreamWriter(Path.Combine(lc.WorkingDirectory, lc.FrameworkJournalFile), false);
                    try
                    {
                        writer.Write(data);
                        writer.Flush();
                        writer.Close();
                    }
                    finally
                    {
                        if (writer != null)
                            (writer as IDisposable).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                FrameworkTask.Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                // Only the message survives in the rethrown ArgumentException; the full exception
                // with its stack trace goes to the log.
                throw new ArgumentException(ex.Message);
            }
        }

        public static void DeletePreviouslyGeneratedOutputIfExists(string workingDirectory)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                // Matches files whose name contains _F and whose extension starts with SI, such as
                // "R1_F21.SIN". A missing directory throws, and that exception is rethrown as
                // ArgumentException.
                foreach (string filename in Directory.GetFiles(workingDirectory, "*_F*.SI?"))
                {
                    FileHelper.DeleteFileIfExists(filename);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ArgumentException(ex.ToString());
            }
        }
    }
}
