namespace GALDALOR.Sesam.ExecutionModel
{

    using BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.Sesam.Wind.ExecutionModel;
    using GALDALOR.Sesam.Wind.Helpers;
    using FileHelper = FileHelper.FileHelper;
    using log4net;
    using Logger;
    using System;
    using System.IO;    
    using System.Reflection;   
    using WajacInputCreator;


    /// <summary>
    /// Prepares and checks a Wajac run for the calm-sea gravity load case. It copies the structure
    /// with gravity, writes the calm-sea T11 file and, after the run, replaces the Wajac S output.
    /// </summary>
    public class CalmSeaGravityBHawCLoadCaseTask : SesamExecutableTask<SesamWindLoadcase>
    {
        ///// These are parameters to the wave kinematics/state
        ///// We use a Jonswap spectrum as standard
        ///// The values for sigmaA and B are as the actual wave, but this might not be 
        ///// the correct representation of the calm(ish) sea-state in these generated files.
        ///// ALTERNATIVELY use SigmaA = 0.07; SigmaB = 0.09 (std default)

        private const double SigmaA = 0.07;
        private const double SigmaB = 0.09;
        private const double DefaultWaveSpectrumType = 2;

        public CalmSeaGravityBHawCLoadCaseTask()
        {
            Application = "Wajac";
            ExpectedReturnCode = 0;
        }


        protected override void PreExecute(IScope scope, object context)
        {
            PreExecute(context);
        }

        public void PreExecute(object context)
        {
            // Serialises calls on this task instance only.
            lock (this)
            {

                Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
                try
                {
                    var lc = context.GetLc();
                  
                    SetJobstatus(lc);


                    /////  We copy the structure file and add gravity as specified
                    var famstructFilenameNoPath = ExecutionFileHelper.CopyStructureFileToWaveWindCombinationFolderAndModifyforBHawC(lc, lc.Gravity);


                  
                    // Unlike the other two Wajac tasks, .dat files are left in place. Only Wajac
                    // and merge outputs are removed.
                    DeletePreviouslyGeneratedOutputIfExists(lc.WorkingDirectory, famstructFilenameNoPath, lc.WindMergeData.FemFileNumber);
                    
                    // The T11 file is built from the copied structure file. This must happen after
                    // the copy and delete steps.
                    ExecutionFileHelper.CreateBHawCsT11ForCalmSeaGravityLoadCaseFile(lc, Path.Combine(lc.WorkingDirectory, famstructFilenameNoPath));

                    /////WAJAC
                    WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(lc.ProjectDirectory, lc.WajacInpAppendixFile);

                    /////  Create Wajac INP file at WaveWindCombination folder
                    ///  WajacInputCreator creates a file which Sesam input command LOADAPDX-ok
                    ///  and which is well formatted
                    var wajacInputFile = new WajacInputCreator.InputFile(lc.WorkingDirectory, lc.WajacInpAppendixFile);
                    // The trailing flags true, false set this run apart from the wave-height run
                    // (false, true) and the wave-load run (false, false).
                    wajacInputFile.CreateInputFile(
                        Path.Combine(lc.ProjectDirectory,lc.WajacInpAppendixFile),
                        FileHelper.GetStructureFilePrefix(famstructFilenameNoPath),
                        // create a different output file name printed at LIS file.
                        FileHelper.GetStructureFilePrefix(famstructFilenameNoPath) + "withWave_",
                        lc.Model.ProjectSettings.LoadCaseNumber,
                        DefaultWaveSpectrumType,
                        lc.WajacContext.SeastateSimlength,
                        lc.Model.ProjectSettings.SmallestWavePeriod,
                        lc.WajacContext.TimeStep,
                        lc.Combination.MainWaveDirection,
                        lc.WajacContext.Depth + lc.Combination.WaterDepthDifference,
                        lc.WajacContext.BelowMud,
                        lc.Combination.WaveHeight,
                        lc.Combination.ZeroCrossingPeriod,
                        SigmaA, SigmaB,
                        lc.Combination.Gamma,
                        lc.Combination.WaveSeed,
                        true, false
                        );
                }
                catch (Exception err)
                {
                    Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);
                    throw new ApplicationException(err.ToString());
                }
            }
        }

        private void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing for SuperElement: calm-sea with gravity loacase in " + Application;
                }
            }
            catch
            {
                //// If the method fails - there is no combination set(could be Sesam loadcase
            }
        }


        /// <summary>
        /// Removes the Wajac and merge L and S outputs for this fem file number. Failures are
        /// rethrown as ArgumentException.
        /// </summary>
        public static void DeletePreviouslyGeneratedOutputIfExists(string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.GetWajacOutputL(femFileName,femFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.GetWajacOutputS(femFileName, femFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.GetMergeOutputL(femFileName, femFileNumber)));
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.GetMergeOutputS(femFileName, femFileNumber)));
            }
            catch (Exception err)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);
                throw new ArgumentException(err.ToString());
            }            
        }
        /// <summary>
        /// The S file is overwritten before the LIS check, so it is replaced even when Wajac
        /// reported an error.
        /// </summary>
        protected override void PostExecute(IScope scope, object context)
        {
            var lc = context.GetLc();
            /// overwrite the output .S file to fool sesam presuming it is an UNIFORM WAVE
            CreateSPecialBHawcLoadCaseSfile(lc.WorkingDirectory, FileHelper.GetWajacOutputS(Path.GetFileName(lc.StructureFilePath), lc.WindMergeData.FemFileNumber));
            var errMsg = ExecutionFileHelper.LisFileContainsErrorText(context.GetLc(), "WAJAC.LIS");
            if (!string.IsNullOrEmpty(errMsg))
            {
                throw new ApplicationException(string.Format("Error reported in WAJAC.LIS: {0}", errMsg));
            }
        }
        /// <summary>
        /// Saves a very dull .S file saying what the wave is(here nothing) to
        /// fool sestra in next run to presume that it not is a BHawC .S file coming along
        /// </summary>
        /// <param name="workingDirectory"></param>
        /// <param name="sFileName"></param>
        private void CreateSPecialBHawcLoadCaseSfile(string workingDirectory, string sFileName)
        {
            ///Delete old at first
            ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, sFileName));
            // Deleting first and then writing gives a fresh file. The three records are written
            // verbatim with StreamWriter's default UTF-8 encoding and no byte order mark.
            using (var writer = new StreamWriter(Path.Combine(workingDirectory, sFileName)))
            {
                writer.WriteLine(@"LOHI    1.   0.   2.   1.   1.   0.   0.   0.   0.    0.0000");
                writer.WriteLine(@"TILO    1.    0.0000 2.000        0.0000    0.0000  0.0000");
                writer.WriteLine(@"LCOM    1.    0.0000 2.000     1.000     1.000     1.0    ");               
                                                                                                     }

        }
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }


}
