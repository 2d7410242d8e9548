/*
 * Performs the wind merge inside ExecuteTask by calling Merger. It checks that the wind load file
 * exists, removes earlier merge output and records the name of the SESTRA input file. It then has
 * the merger apply the wind load file at one node of the L file for FemFileNumber, found under the
 * wind file prefix. That prefix falls back to the structure prefix plus "withWave". Settings come
 * from WindMergeData, the load case and its Wajac context, and a failed merge becomes an
 * ApplicationException carrying the merger's message.
 */
using System;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using Logger;
using log4net;
using System.IO;
using NewDataMerger;
using System.Text;
using System.Diagnostics;
using System.Reflection;

namespace GALDALOR.Sesam.Wind.ExecutionModel 
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class WindMergeTask : ExecutableTaskBase<SesamWindLoadcase>
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WindMergeTask()
        {
        }

        protected override void PreExecute(IScope scope, Object context)
        {
            // Only the job status is set before the merge, and the file checks happen in
            // ExecuteTask.
            SesamWindLoadcase lc = FileHelper.GetLc(context);
            SetJobstatus(lc);
        }    

        private static void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing in WindMerge";
                }
            }
            catch
            {
                // needed for Unit testing
            }
        }

        protected override void ExecuteTask(IScope scope, SesamWindLoadcase lc)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
      
            string windLoadFileWithPath = Path.Combine(lc.ProjectDirectory, lc.WindLoadFile);
            if (!File.Exists(windLoadFileWithPath))
            {
                // The message names the file as configured, without the project folder, and it is
                // written to both Trace and the log.
                string error = string.Format("Wind load file {0} does not exist", lc.WindLoadFile);
                Trace.TraceError(error);
                Log.ErrorFormat("{0}", error);
                throw new ArgumentException(error);
            }

            double increment = lc.WindMergeData.TimeIncrement;
            double windDirection = lc.WindLoadDirection;
            string windFilePrefix = lc.WindMergeData.FilePrefix;
            string structureFilePrefix = FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));
            // An empty prefix in the merge data falls back to the structure prefix plus
            // "withWave", so "P" gives "PwithWave".
            if (string.IsNullOrEmpty(windFilePrefix))
            {
                windFilePrefix = structureFilePrefix + "withWave";
            }

            // Delete merge output, if any
            DeletePreviouslyGeneratedOutputIfExists(lc.WorkingDirectory, Path.GetFileName(lc.StructureFilePath), lc.WindMergeData.FemFileNumber);

            string prefix = windFilePrefix + "_new";
            // With prefix "PwithWave" and FEM number 1 the name becomes "PwithWave_new_L1.FEM".
            // SestraTask.PreExecute later sets this property again from its own lookup.
            lc.SestraInputFile = FemFileName(prefix, lc.WindMergeData.FemFileNumber, "_L");
            Log.DebugFormat("__Setting SestraInputfile to: {0}", lc.SestraInputFile);

            string workingDirectory = lc.WorkingDirectory;
            int windLoadNode = lc.WindMergeData.IdOfNodeWhereWindForcesShallBeApplied;
            
            string prefix2 = windFilePrefix;

            Log.InfoFormat("Start Merger prefix: {0}, workingDirectory: {1}, windLoadNode: {2}, windFile: {3}, increment: {4}, windDirection: {5}, IncludeSelfWeight: {6}, Gravity: {7}", 
                           prefix2+ "_L" + lc.WindMergeData.FemFileNumber, 
                           lc.WorkingDirectory, windLoadNode, windLoadFileWithPath, 
                           increment, windDirection, lc.IncludeSelfWeight, lc.Gravity);
            // In the same example the merger receives "PwithWave_L1", so it works from the prefix
            // without "_new" while the stored name carries it.
            Merger merger = new Merger(prefix2 + "_L" + lc.WindMergeData.FemFileNumber, 
                                        lc.WorkingDirectory, 
                                        windLoadNode, windLoadFileWithPath, increment, windDirection,
                                        lc.WajacContext.SeastateSimlength, 
                                        lc.IncludeSelfWeight, lc.Gravity);
            
            string errorMessage;
            // StartMerging reports failure through its return value and message, and the false
            // case is turned into an exception here.
            if (! merger.StartMerging(out errorMessage))
            {
                throw new System.ApplicationException(errorMessage);
            }
        }

        /// <summary>
        /// Removes only the merge L and S output for the given file name and number, and failures
        /// surface as ArgumentException carrying the original text.
        /// </summary>
        public static void DeletePreviouslyGeneratedOutputIfExists(string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string output = Path.Combine(workingDirectory, FileHelper.GetMergeOutputL(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(output);

                string out2 = Path.Combine(workingDirectory, FileHelper.GetMergeOutputS(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(out2);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", e);
                throw new ArgumentException(e.ToString());
            }
        }


        /// <summary>
        /// Joins prefix, stub, number and ".FEM" in that order, so ("A", 3, "_L") gives "A_L3.FEM".
        /// </summary>
        public static string FemFileName(string prefix, int number, string stub)
        {
            StringBuilder sb = new StringBuilder(prefix);
            sb.Append(stub);
            sb.Append(number);
            sb.Append(".FEM");
            return sb.ToString();
        }

    }
}
