/*
 * Prepares a combination folder for a Splice run. The structure file and then splice.inp are
 * copied from the project folder into the working folder, and the job status is set afterwards.
 * The status is set only after both copies succeed, and any failure is logged and rethrown as
 * ApplicationException carrying the original text.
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
    public class SpliceTask : GALDALOR.Sesam.ExecutionModel.SesamExecutableTask<SesamWindLoadcase> 
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SpliceTask()
        {
            Application = "Splice";
            ExpectedReturnCode = 0;
        }

        protected override void PreExecute(IScope scope, Object context)
        {
            PreExecute(context);
            SesamWindLoadcase lc = FileHelper.GetLc(context);
            SetJobstatus(lc);
        }

        /// <summary>
        /// Static, so the copy step runs without a task instance.
        /// </summary>
        public static void PreExecute(Object context)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                SesamWindLoadcase lc = FileHelper.GetLc(context);
                FileHelper.CopyStructureFileToWaveWindCombinationFolder(lc);

                // copy Splice input file to Job/WaveWindCombination folder
                CopySpliceInpFromProjectFolderToCombinationFolder(lc);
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

        public static void CopySpliceInpFromProjectFolderToCombinationFolder(SesamWindLoadcase lc)
        {
            try
            {
                string source = Path.Combine(lc.ProjectDirectory, "splice.inp");

                // The ArgumentException for a missing file is caught below, so callers see an
                // ApplicationException.
                if (!File.Exists(source))
                {
                    string error = string.Format("Splice input file {0} does not exist", source);
                    Log.ErrorFormat("{0}", error);
                    throw new ArgumentException(error);
                }
                string target = Path.Combine(lc.WorkingDirectory, "splice.inp");
                // Clearing attributes before the copy lets File.Copy replace a read-only
                // splice.inp, and clearing them afterwards drops a read-only flag taken over from
                // the source.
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
    }
}
