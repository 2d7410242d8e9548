/*
 * Prepares the working folder for a Wajac run on one wind load case and checks the run's listing
 * afterwards. PreExecute holds a lock on the task while it does the following in order: marks the
 * combination as processing, copies the structure file into the combination folder, deletes Wajac
 * and merge output left from an earlier run, copies the Wajac template into the project folder,
 * and writes the Wajac input from the load case's project, wave and Wajac settings. After the run,
 * PostExecute fails the task when WAJAC.LIS mentions an error. Each failure in preparation is
 * logged and rethrown as an exception whose message is the full text of the original one.
 */
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using GALDALOR.Sesam.Wind.ExecutionModel;
using log4net;
using Logger;
using System;
using System.IO;
using System.Reflection;

namespace GALDALOR.Sesam.ExecutionModel
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class WajacTask : GALDALOR.Sesam.ExecutionModel.SesamExecutableTask<GALDALOR.Sesam.Wind.ExecutionModel.SesamWindLoadcase> 
    {
        /// <summary>
        /// These fixed values are passed as the two sigma arguments on every run, and no load case
        /// setting replaces them.
        /// </summary>
        private const double SigmaA = 0.07;
        private const double SigmaB = 0.09;
        /// <summary>
        /// Passed unchanged as the wave spectrum type argument of the Wajac input.
        /// </summary>
        private const double DefaultWaveSpectrumType = 2d;

        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Application also supplies the status text that SetJobstatus writes, here "Processing in
        /// Wajac".
        /// </summary>
        public WajacTask()
        {
            Application = "Wajac";
            ExpectedReturnCode = 0;
        }

        protected override void PreExecute(IScope scope, Object context)
        {
            // The base hook only forwards, and the public overload lets the preparation run
            // without a scope.
            PreExecute(context);
        }

        public void PreExecute(Object context)
        {
            // The lock serializes concurrent PreExecute calls on the same instance, so two threads
            // do not copy, delete and rewrite the same files at once.
            lock (this)
            {
                Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
                try
                {
                    SesamWindLoadcase lc = FileHelper.GetLc(context);
                    SetJobstatus(lc);

                    // The name of the copied file is kept because the output names deleted below
                    // and the prefixes given to the input are derived from it.
                    string structureFilename = FileHelper.CopyStructureFileToWaveWindCombinationFolder(lc);
                    // Old Wajac and merge output is removed before the new input is written, so
                    // results of an earlier run are not left beside it.
                    DeletePreviouslyGeneratedOutputIfExists(lc.WorkingDirectory, structureFilename, lc.WindMergeData.FemFileNumber);
                    // The template is copied into the project folder, and CreateInputFile reads it
                    // from there through the combined path below while the InputFile object writes
                    // into the working folder.
                    WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(lc.ProjectDirectory, lc.WajacInpAppendixFile);

                    var wajacInpFile = new WajacInputCreator.InputFile(lc.WorkingDirectory, lc.WajacInpAppendixFile);
                    
                    // The structure prefix names the input model, and the same prefix plus
                    // "withWave_" names the Wajac output. Direction, height, zero-crossing period,
                    // gamma and seed come from the wave combination. Simulation length, time step,
                    // depth and below-mud value come from the Wajac context.
                    wajacInpFile.CreateInputFile(
                        System.IO.Path.Combine(lc.ProjectDirectory, lc.WajacInpAppendixFile),
                        FileHelper.GetStructureFilePrefix(structureFilename),
                        FileHelper.GetStructureFilePrefix(structureFilename) + "withWave_",
                        lc.Model.ProjectSettings.LoadCaseNumber,
                        DefaultWaveSpectrumType,
                        lc.WajacContext.SeastateSimlength,
                        lc.Model.ProjectSettings.SmallestWavePeriod,
                        lc.WajacContext.TimeStep,
                        lc.Combination.MainWaveDirection,
                        lc.WajacContext.Depth,
                        lc.WajacContext.BelowMud,
                        lc.Combination.WaveHeight,
                        lc.Combination.ZeroCrossingPeriod,
                        SigmaA,
                        SigmaB, 
                        lc.Combination.Gamma,
                        "C   ",
                        lc.Combination.WaveSeed);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                    // The original exception becomes message text only, so callers receive an
                    // ApplicationException that has no inner exception.
                    throw new System.ApplicationException(e.ToString());
                }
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
    
        /// <summary>
        /// Deletes the Wajac L and S output and the merge L and S output for the given structure
        /// file name and FEM file number. Any failure is logged and rethrown as an
        /// ArgumentException that carries the original text, and PreExecute then wraps it again.
        /// </summary>
        public static void DeletePreviouslyGeneratedOutputIfExists(string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string wajacOutputL = Path.Combine(workingDirectory, FileHelper.GetWajacOutputL(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(wajacOutputL);

                string wajacOutputS = Path.Combine(workingDirectory, FileHelper.GetWajacOutputS(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(wajacOutputS);

                string mergeOutputL = Path.Combine(workingDirectory, FileHelper.GetMergeOutputL(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(mergeOutputL);

                string mergeOutputS = Path.Combine(workingDirectory, FileHelper.GetMergeOutputS(femFileName, femFileNumber));
                FileHelper.DeleteFileIfExists(mergeOutputS);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                throw new System.ArgumentException(e.ToString());
            }
        }

        protected override void PostExecute(IScope scope, Object context)
        {
            if (WajacLisFileContainsErrorText(FileHelper.GetLc(context)))
            {
                throw new System.ApplicationException("Error reported in WAJAC.LIS");
            }
        }

        private static bool WajacLisFileContainsErrorText(SesamWindLoadcase loadcase)
        {
            try
            {
                string wajacOutputFile = Path.Combine(loadcase.WorkingDirectory, "WAJAC.LIS");
                // Upper-casing with the invariant culture makes the match case-insensitive, so
                // "Error" or "error" anywhere in WAJAC.LIS, in any context, returns true.
                string content = File.ReadAllText(wajacOutputFile).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                return content.Contains("ERROR");
            }
            catch (Exception)
            {
                // When WAJAC.LIS is missing or cannot be read, the check returns false and
                // PostExecute lets the task pass.
                return false;
            }
        }

    }
}
