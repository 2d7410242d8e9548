/*
 * Prepares a Wajac wave-load run for a wind/wave load case and checks its listing afterwards.
 * PreExecute holds a lock on the task while it works. It copies and adapts the structure file with
 * a gravity argument of 0, clears .dat files and earlier Wajac and merge outputs, and creates the
 * BHawC T11 file from the copied structure file. It then copies the Wajac template and writes the
 * Wajac input from the combination's sea-state values. PostExecute only throws when WAJAC.LIS
 * reports error text; unlike CreateWaveHeightFileTask, it neither requires a .SER file nor deletes
 * .INP files.
 */
namespace GALDALOR.Sesam.ExecutionModel
{
    using System;

    using System.IO;
    using System.Reflection;

    using BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.Sesam.Wind.ExecutionModel;
    using GALDALOR.Sesam.Wind.Helpers;
    using FileHelper = FileHelper.FileHelper;
    using log4net;
    using Logger;
    using WajacInputCreator;

    using System.Collections.Generic;


    public class WajacForBHawCTask : SesamExecutableTask<SesamWindLoadcase>
    {
        ///// These are parameters to the wave kinematics/state
        ///// We use a Jonswap spectrum as standard
        ///// The values for sigmaA and B are as the actual wave, but this might not be 
        ///// the correct representation of the calm(ish) sea-state in these generated files
        ///// ALTERNATIVELY use SigmaA = 0.07; SigmaB = 0.09 (std default)

        private const double SigmaA = 0.07;
        /// <summary>
        /// The same SigmaA and SigmaB values are passed to Wajac for every combination; the
        /// spectrum type constant is passed as a double.
        /// </summary>
        private const double SigmaB = 0.09;
        private const double DefaultWaveSpectrumType = 2;

        /// <summary>
        /// Application ends the status text set in SetJobstatus, giving "... Wave-Loads in Wajac".
        /// </summary>
        public WajacForBHawCTask()
        {
            Application = "Wajac";
            ExpectedReturnCode = 0;
        }

        protected override void PreExecute(IScope scope, object context)
        {
            // The framework override forwards to the public overload, so preparation can also be
            // run without an IScope.
            PreExecute(context); 

        }

        public void PreExecute(object context)
        {
            // Locking on the instance serializes PreExecute calls made on the same task object.
            lock (this)
            {

                Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
                try
                {
                    var sesamWindLoadcase = context.GetLc();

                    SetJobstatus(sesamWindLoadcase);

                    // The gravity argument is 0 here, whereas CreateWaveHeightFileTask passes the
                    // load case's Gravity; the returned file name has no directory part.
                    var famstructFilenameNoPath = ExecutionFileHelper.CopyStructureFileToWaveWindCombinationFolderAndModifyforBHawC(sesamWindLoadcase, 0);
                    
                    // Old outputs are removed after the copy because their names are derived from
                    // the copied file name.
                    DeletePreviouslyGeneratedOutputIfExists(sesamWindLoadcase, famstructFilenameNoPath);


                    // The T11 file is built from the copied structure file in the working
                    // directory, so the copy must already exist.
                    ExecutionFileHelper.CreateBHawCsT11File(sesamWindLoadcase, Path.Combine(sesamWindLoadcase.WorkingDirectory, famstructFilenameNoPath));


                    //////Copy the needed input templates to folder for each wind/wave combination:
                    WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(sesamWindLoadcase.ProjectDirectory, sesamWindLoadcase.WajacInpAppendixFile);


                    ///  Create Wajac INP file at WaveWindCombination folder
                    ///  WajacInputCreator creates a file which Sesam input command LOADAPDX-ok
                    ///  and which is well formatted
                    var wajacInputFile = new WajacInputCreator.InputFile(sesamWindLoadcase.WorkingDirectory, sesamWindLoadcase.WajacInpAppendixFile);
                    // The depth passed is context depth plus the combination's
                    // WaterDepthDifference, e.g. 25 + 1.5 gives 26.5. Both trailing flags are
                    // false, unlike the other two Wajac tasks.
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
                        false, false
                        );

                }
                catch (Exception err)
                {
                    Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);                    
                    // Every failure in the preparation reaches the caller as an
                    // ApplicationException carrying the full original exception text.
                    throw new ApplicationException(err.ToString());
                }
            }
        }
        private void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                // Without a Combination no status is written, and any exception here is swallowed.
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing for SuperElement: Wave-Loads in " + Application;
                }
            }
            catch
            {
                //// If the method fails - there is no combination set(could be Sesam loadcase
            }
        }



        /// <summary>
        /// Removes every .dat file in the working directory, then the Wajac and merge L and S
        /// outputs for this FEM file and FemFileNumber, so PostExecute and later tasks read only
        /// files from this run.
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
                // Failures are logged and rethrown as ArgumentException; the caller in PreExecute
                // rewraps that as ApplicationException.
                throw new ArgumentException(err.ToString());
            }
        }

        protected override void PostExecute(IScope scope, object context)
        {
            // Any non-empty error text found in WAJAC.LIS fails the task; an empty or null result
            // means success.
            var errMsg = ExecutionFileHelper.LisFileContainsErrorText(context.GetLc(), "WAJAC.LIS");
            if (!string.IsNullOrEmpty(errMsg))
            {
                throw new ApplicationException(string.Format("Error reported in WAJAC.LIS: {0}", errMsg));
            }
        }

        /// <summary>
        /// The static logger is named after the declaring type through reflection.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
