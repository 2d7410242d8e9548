/*
 * Prepares a combination folder for a gensod run. The structure file and gensod.inp are copied
 * from the project folder into the working folder, and any soil.10 from an earlier run is then
 * deleted. The base-class hook runs this preparation first and sets the job status only after it
 * succeeds, so a failed preparation leaves the status unchanged. Failures are logged and rethrown
 * as ApplicationException carrying the original exception text.
 */
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using Logger;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class GensodTask : GALDALOR.Sesam.ExecutionModel.SesamExecutableTask<SesamWindLoadcase>
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Name of the gensod output file in the working folder, removed before each run.
        /// </summary>
        public const string GensodOutputFile = "soil.10";

        public GensodTask()
        {
            // Application supplies the status text "Processing in Splice", while
            // DefaultExecutableName names the program separately.
            Application = "Splice";
            DefaultExecutableName = "gensod";
            ExpectedReturnCode = 0;
        }
      
        protected override void PreExecute(IScope scope, Object context)
        {
            PreExecute(context);
            SesamWindLoadcase lc = FileHelper.GetLc(context);
            SetJobstatus(lc);
        }

        /// <summary>
        /// Static, so the preparation can run without a task instance. Both copies happen before
        /// the old soil.10 is removed.
        /// </summary>
        public static void PreExecute(Object context)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                SesamWindLoadcase lc = FileHelper.GetLc(context);
                FileHelper.CopyStructureFileToWaveWindCombinationFolder(lc);
                CopyGensodInpFromProjectFolderToCombinationFolder(lc);

                DeletePreviouslyGeneratedOutputIfExists(lc.WorkingDirectory);
                
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        private void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                if(lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing in " + Application;
                }
            }
            catch
            {
                // needed for Unit testing
            }
        }
      
        public static void CopyGensodInpFromProjectFolderToCombinationFolder(SesamWindLoadcase lc)
        {
            try
            {
                string source = Path.Combine(lc.ProjectDirectory, "gensod.inp");

                // Checking first gives an error message that names the missing path. The
                // ArgumentException thrown here is caught below and reaches the caller as an
                // ApplicationException.
                if (!File.Exists(source))
                {
                    string error = string.Format("Gensod input file {0} does not exist", source);
                    Log.ErrorFormat("{0}", error);
                    throw new ArgumentException(error);
                }
                string target = Path.Combine(lc.WorkingDirectory, "gensod.inp");
                // The target's attributes are reset before the overwrite, since File.Copy does not
                // replace a read-only file. They are reset again afterwards, since the copy takes
                // over the source's attributes.
                FileHelper.SetFileAttributeToNormal(target);
                File.Copy(source, target, true);
                FileHelper.SetFileAttributeToNormal(target);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ApplicationException(e.ToString());
            }
        }

        /// <summary>
        /// Prepare for a new Gensod run.
        /// </summary>
        /// <param name="workingDirectory">Folder where the Splice input file structure.various resides,
        /// an on which Gensod will be executed. </param>
        public static void DeletePreviouslyGeneratedOutputIfExists(string workingDirectory)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                // Only soil.10 is deleted, and every other file in the working folder stays.
                string structureOutput = Path.Combine(workingDirectory, GensodOutputFile);
                FileHelper.DeleteFileIfExists(structureOutput);
              }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", e);
                throw new ArgumentException(e.ToString());
            }
        }
    }
}
