/*
 * Prepares and checks a Wajac run that produces wave-height series for a wind/wave load case.
 * PreExecute holds a lock on the task while it does its work. It copies and adapts the structure
 * file with the load case's Gravity, clears .dat files and earlier Wajac and merge outputs, copies
 * the Wajac template, and writes the Wajac input from the combination's sea-state values. After
 * Wajac has run, PostExecute fails on any error text in WAJAC.LIS or when the working directory
 * has no .SER file. It then deletes the .INP files there, leaving the .SER file in place;
 * SestraForBHawCTask reads wave heights from the first .SER file in a load case's working
 * directory.
 */
namespace GALDALOR.Sesam.ExecutionModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using System.Reflection;

    using BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.Sesam.Wind.ExecutionModel;
    using GALDALOR.Sesam.Wind.Helpers;
    using FileHelper = FileHelper.FileHelper;
    using log4net;
    using Logger;
    using SestraInputCreator;
    using WajacInputCreator;

    ///Creates a Wajac input file for the wave heights
    ///and checks that Wajac has created the .SER file
    public class CreateWaveHeightFileTask : SesamExecutableTask<SesamWindLoadcase>
    {
        ///// These are parameters to the wave kinematics/state
        ///// We use a Jonswap spectrum as standard
        ///// The values for sigmaA and B are as the actual wave, but this might not be 
        ///// the correct representation of the calm(ish) sea-state in these generated files
        ///// used only to link calculated forces to structure.
       
        private const double SigmaA = 0.07;
        /// <summary>
        /// SigmaA and SigmaB go to CreateInputFile unchanged for every load case, while Gamma and
        /// the other sea-state values come from the combination.
        /// </summary>
        private const double SigmaB = 0.09;
        private const double DefaultWaveSpectrumType = 2;


        /// <summary>
        /// Application also ends the job status text written by SetJobstatus, giving "...
        /// Wave-heights file in Wajac".
        /// </summary>
        public CreateWaveHeightFileTask()
        {
            Application = "Wajac";
            ExpectedReturnCode = 0;
        }


        protected override void PreExecute(IScope scope, object context)
        {
            // The framework override forwards to the public overload, so the same preparation can
            // be run without an IScope.
            PreExecute(context); 

        }

        public void PreExecute(object context)
        {
            // Locking on the instance keeps two PreExecute calls on the same task object from
            // preparing the working directory at the same time.
            lock (this)
            {

                Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
                try
                {
                    var sesamWindLoadcase = context.GetLc();

                    SetJobstatus(sesamWindLoadcase);

                    // The returned name has no directory part; the deletions below and both
                    // prefixes passed to Wajac are built from it, so the copy must come first.
                    var famstructFilenameNoPath = ExecutionFileHelper.CopyStructureFileToWaveWindCombinationFolderAndModifyforBHawC(sesamWindLoadcase, sesamWindLoadcase.Gravity);
                    // Clearing old outputs before Wajac runs means the LIS and .SER checks in
                    // PostExecute cannot be satisfied by files left from an earlier run.
                    DeletePreviouslyGeneratedOutputIfExists(sesamWindLoadcase, famstructFilenameNoPath);


                    //////Copy the needed input templates to folder for each wind/wave combination:
                    WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(sesamWindLoadcase.ProjectDirectory, sesamWindLoadcase.WajacInpAppendixFile);


                    ///  Create Wajac INP file at WaveWindCombination folder
                    ///  WajacInputCreator creates a file which Sesam input command LOADAPDX-ok
                    ///  and which is well formatted
                    var wajacInputFile = new WajacInputCreator.InputFile(sesamWindLoadcase.WorkingDirectory, sesamWindLoadcase.WajacInpAppendixFile);
                    // The water depth is the context depth plus the combination's offset, e.g. 30
                    // + (-2) gives 28. The output prefix is the structure prefix followed by
                    // "withWave_". The last two flags are false, true here, while
                    // WajacForBHawCTask passes false, false.
                    wajacInputFile.CreateInputFile(
                        Path.Combine(sesamWindLoadcase.ProjectDirectory, sesamWindLoadcase.WajacInpAppendixFile),
                        FileHelper.GetStructureFilePrefix(famstructFilenameNoPath),
                        // create a different output file name printed at LIS file.
                        FileHelper.GetStructureFilePrefix(famstructFilenameNoPath) + "withWave_",
                        sesamWindLoadcase.Model.ProjectSettings.LoadCaseNumber,
                        DefaultWaveSpectrumType,
                        sesamWindLoadcase.WajacContext.SeastateSimlength,
                        sesamWindLoadcase.Model.ProjectSettings.SmallestWavePeriod,
                        sesamWindLoadcase.WajacContext.TimeStep,
                        sesamWindLoadcase.Combination.MainWaveDirection,
                        sesamWindLoadcase.WajacContext.Depth + sesamWindLoadcase.Combination.WaterDepthDifference,
                        sesamWindLoadcase.WajacContext.BelowMud,
                        sesamWindLoadcase.Combination.WaveHeight,
                        sesamWindLoadcase.Combination.ZeroCrossingPeriod,
                        SigmaA, SigmaB,
                        sesamWindLoadcase.Combination.Gamma,
                        sesamWindLoadcase.Combination.WaveSeed,
                        false, true
                        );

                }
                catch (Exception err)
                {
                    Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);                    
                    // Any failure surfaces as an ApplicationException whose message holds the full
                    // original exception text, stack trace included.
                    throw new ApplicationException(err.ToString());
                }
            }
        }

        private void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                // A null Combination is skipped, and any exception while setting the status is
                // swallowed, so status reporting never stops the preparation.
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing for SuperElement: Wave-heights file in " + Application;
                }
            }
            catch
            {
                //// If the method fails - there is no combination set(could be Sesam loadcase
            }
        }

        /// <summary>
        /// Removes every .dat file in the working directory, then the Wajac L and S outputs and the
        /// merge L and S outputs named from the FEM file name and FemFileNumber.
        /// </summary>
        public static void DeletePreviouslyGeneratedOutputIfExists(SesamWindLoadcase lc, string femFileName)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                IEnumerable<string> fileType = new List<string>() { "*.dat" };
                ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, fileType); 
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(lc.WorkingDirectory, FileHelper.GetWajacOutputL(femFileName, lc.WindMergeData.FemFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(lc.WorkingDirectory, FileHelper.GetWajacOutputS(femFileName, lc.WindMergeData.FemFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(lc.WorkingDirectory, FileHelper.GetMergeOutputL(femFileName, lc.WindMergeData.FemFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(lc.WorkingDirectory, FileHelper.GetMergeOutputS(femFileName, lc.WindMergeData.FemFileNumber)));
            }
            catch (Exception err)
            {   Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);
                // Failures are logged and rethrown as ArgumentException with the original text;
                // PreExecute then wraps that again in an ApplicationException.
                throw new ArgumentException(err.ToString());
            }
        }
        /// <summary>
        /// Delete all .inp in the TMP folder
        /// </summary>
        /// <param name="context"></param>
        private static void CleanUpFilesForNextWajacRun (object context)
        {
            var lc = context.GetLc();
            // Only .INP files are removed, so the .SER file checked in PostExecute stays in the
            // working directory.
            IEnumerable<string> fileType = new List<string>() { "*.INP" };
            ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, fileType); 
        }

        protected override void PostExecute(IScope scope, object context)
        {
            var lc = context.GetLc();

            // Any non-empty error text from WAJAC.LIS stops the task before the .SER check.
            var errMsg = ExecutionFileHelper.LisFileContainsErrorText(lc, "WAJAC.LIS");
            if (!string.IsNullOrEmpty(errMsg))
            {
                 throw new ApplicationException(string.Format("Error reported in WAJAC.LIS: {0}", errMsg));
            }

            var listOfSerFiles = ExecutionFileHelper.GetListOfFilesWithCertainFileType(lc.WorkingDirectory, "*.SER");
            // A null list and an empty list are both treated as "no .SER created".
            if (listOfSerFiles == null || listOfSerFiles.Count <= 0)
            {
                throw new ApplicationException(string.Format(".SER not created in: {0}", lc.WorkingDirectory));
            }

            // Cleanup runs only after both checks pass, so on failure the .INP files remain for
            // inspection.
            CleanUpFilesForNextWajacRun(context);
        }

        /// <summary>
        /// The logger is named after the declaring type, found through reflection in the static
        /// initializer.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
