/*
 * Prepares, checks and post-processes a Sestra run for a wind/wave load case and turns its results
 * into a BHawC .dat load file. PreExecute first resolves the Sestra input file and removes outputs
 * named like this run's, then fails if no input file was found. When CreateInputFile is set, it
 * adapts the S file and writes SESTRA.INP, and in every case it copies the S1 file to S11.
 * PostExecute deletes temporary files and fails on error text in SESTRA.LIS. It then reads wave
 * heights from the first .SER file, combines them with the Sestra SIF results into a .dat file
 * named by GetBHawcFileName, and copies that file into the BHawC folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Reflection;

using GALDALOR.Sesam.ExecutionModel;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using FileHelper;


namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    using BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.Sesam.ExecutionModel;
    using GALDALOR.Sesam.Wind.ExecutionModel;
    using GALDALOR.Sesam.Wind.Helpers;
    using FileHelper = FileHelper.FileHelper;
    using log4net;
    using Logger;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using System.Reflection;   

    using SesamToBHawCConverter;

    /// <summary>
    /// shall preprocess stuff and then run the Sesam Sestra application
    /// Gets a closed input file
    /// </summary>
    public class SestraForBHawCTask : SesamExecutableTask<SesamWindLoadcase>
    {
        public SestraForBHawCTask()
        {
            Application = "Sestra";
            ExpectedReturnCode = 0;
            // CreateInputFile defaults to true; when false, PreExecute neither modifies the S file
            // nor writes SESTRA.INP but still copies S1 to S11.
            CreateInputFile = true;
            ShallRunSpliceReduction = false;
            ShallRunRetracking = false;
        }

        public bool CreateInputFile { get; set; }

        public bool ShallRunSpliceReduction { get; set; }

        public bool ShallRunRetracking { get; set; }

        /// <summary>
        /// Convert the output file from Sestra directly to BHawC. No need for creating an SN-file as input to ESACSWIN
        /// Do clean-up
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="context"></param>
        protected override void PostExecute(IScope scope, object context)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());          
            // Temporary files are removed before the SESTRA.LIS check, so they are deleted even
            // when Sestra reported errors.
            CleanUpTempFiles(context);           
             // This check is outside the try block, so its ApplicationException reaches the caller
             // without the converter wrapper text.
             CheckForErrorInSestraOutputFile(context);

            try
            {
                var lc = context.GetLc();
                // This SIF name, built with 1 and "M", is the same one that
                // DeletePreviouslyGeneratedOutputIfExists removes in PreExecute, so a stale file
                // from an earlier run cannot be converted.
                var sifFileName = Path.Combine(lc.WorkingDirectory, FileHelper.SifFileName(FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 1, "M"));
                var bHawcFileName = Path.Combine(lc.WorkingDirectory, GetBHawcFileName(lc));
                var listOfSerFiles = ExecutionFileHelper.GetListOfFilesWithCertainFileType(lc.WorkingDirectory, "*.SER");
                // A null or empty list fails here; the message then gets wrapped by the catch
                // below.
                if (listOfSerFiles == null || listOfSerFiles.Count <= 0)
                {
                    throw new ApplicationException(string.Format(".SER file not found in: {0}", lc.WorkingDirectory));
                }
                // Only the first .SER entry in the returned list is read, even if several exist.
                var listOfWaveHeights = SerFileParser.WaveHeightReader.GetListOfWaveHeights(Path.Combine(lc.WorkingDirectory, listOfSerFiles.FirstOrDefault()));
                foreach (var d in listOfWaveHeights)
                {
                    // Invariant culture keeps the logged decimal separator independent of the
                    // machine's locale.
                    Log.InfoFormat(d.ToString(CultureInfo.InvariantCulture));
                }
                // The conversion combines the SIF results with the wave heights, using the
                // project's TimeStep and structure prefix, and writes the .dat file in the working
                // directory.
                BHawCWaveLoadDataFile.ConvertToSiemensFormat(sifFileName, listOfWaveHeights, bHawcFileName, lc.Model.ProjectSettings.TimeStep, FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
                
                BHawCFileNameHelper.BHawcPrefix.CopyToBHawCFolder(lc.ProjectDirectory,bHawcFileName);
            }
            catch (Exception e)
            {
                // Any failure in finding, reading, converting or copying becomes one
                // ApplicationException whose text includes the original exception.
                throw new ApplicationException(string.Format("Error in Loads to SuperElement converter: {0}", e));
            }

        }

        private static string GetBHawcFileName(SesamWindLoadcase lc)
        {
            try
            {
                // Dashes are removed from UniqueId because, when the combination has no name, five
                // characters from index 18 of the result are used instead; an ID shorter than 23
                // characters there throws and yields the fallback name.
                var unique = lc.Combination.UniqueId.Replace("-", string.Empty);
                var combinations = (string.IsNullOrEmpty(lc.Combination.Name) ? unique.Substring(18, 5) : lc.Combination.Name.PadRight(5, '_').Substring(0, 5));
                // Each missing annotation is replaced, the project name by the structure file
                // prefix and the others by a run of "x" characters, before being padded with "_"
                // and cut to a fixed width.
                var projectName = !string.IsNullOrEmpty(lc.Model.ProjectSettings.ProjectNameAnnotation) ? lc.Model.ProjectSettings.ProjectNameAnnotation : FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile);
                var projectPositionName = !string.IsNullOrEmpty(lc.Model.ProjectSettings.ProjectPositionAnnotation) ? lc.Model.ProjectSettings.ProjectPositionAnnotation : "xxxxxxxxxxxxxxxxx";
                var projectAdditionalProjectName = !string.IsNullOrEmpty(lc.Model.ProjectSettings.ProjectAdditionalAnnotation) ? lc.Model.ProjectSettings.ProjectAdditionalAnnotation : "xxxxxxxxxxxxxxxxx";
                var seaStateAnnotation = !string.IsNullOrEmpty(lc.Combination.SeaStateDescription) ? lc.Combination.SeaStateDescription : "xxxxxxxxxxxxxxxxx";
     
                // For example, project name "North", no position or additional annotation, row 12,
                // sea state "Calm" and combination "AB" give a name starting
                // "North___xxxx_xxx_0012_Cal_AB___"; then come misalignment, wind speed, seed,
                // wind direction, wave direction and yaw error, each in its fixed digit format.
                return string.Format("{9}_{10}_{11}_{0:0000}_{2}_{1}_{8}_{3:00}_{7:00}_{5:000}_{6:000}_{4:000}.dat",
                  lc.RowNumber, combinations, seaStateAnnotation.PadRight(3, '_').Substring(0, 3),     //Row number, combination, sea state annotation
                  lc.Combination.WindSpeed, lc.Combination.YawError, 
                  BHawCWaveLoadDataFile.FromSesamDirectionToBHawCDirection(lc.Combination.WindDirection), 
                  BHawCWaveLoadDataFile.FromSesamDirectionToBHawCDirection(lc.Combination.MainWaveDirection), 
                 lc.Combination.WaveSeed, 
                 BHawCWaveLoadDataFile.CalculateMisalignment(lc.Combination.MainWaveDirection, lc.Combination.WindDirection),
                  projectName.PadRight(7, '_').Substring(0, 7),               //Project name
                  projectPositionName.PadRight(4, '_').Substring(0, 4),       //Project position
                  projectAdditionalProjectName.PadRight(3, '_').Substring(0, 3));
            }
            catch (Exception)
            {
                // Any exception yields this fixed name, which has no .dat extension.
                return "ExceptionInGetBHawcFileName";
            }
        }


        private void CleanUpTempFiles(object context)
        {
            //// Here we delete temp files that may have been passed forward from previous task(s).

            var lc = context.GetLc();
            // These types are deleted on every run; Sestra input files are removed only when
            // DeleteIntermediateFiles is set.
            IEnumerable<string> fileType =  new List<string>(){"*.DHS", "*.BELOAD1", "*.BNLOAD", "*.bak"};
            ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, fileType);
            if (lc.DeleteIntermediateFiles)
            {
                ExecutionFileHelper.DeleteSestraInputFiles(lc.WorkingDirectory, FileHelper.GetStructureFilePrefix(lc.Model.ProjectSettings.StructureFile));
            }
        }

        /// <summary>
        /// Check for any errors reported in the output file from Sestra
        /// </summary>
        /// <param name="context"></param>
        private static void CheckForErrorInSestraOutputFile(object context)
        {
            var lc = context.GetLc();
            // A non-empty result means SESTRA.LIS holds error text, which is copied into the
            // exception message.
            var err = ExecutionFileHelper.LisFileContainsErrorText(lc, "SESTRA.LIS");
            if (!string.IsNullOrEmpty(err))
            {
                throw new ApplicationException(string.Format("Error reported in SESTRA.LIS: {0}", err));
            }
        }

        /// <summary>
        /// Preparation for running Sestra:
        /// 1) Find the Sestra input file for the load case.
        /// 2) Delete any outputs from previous run files (same file names).
        /// 3) Create the Sestra input file with dynamic analysis options if requested
        /// 4) Copy the S1 file to S11
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="context"></param>
        protected override void PreExecute(IScope scope, object context)
        {

            // The framework override forwards to the public overload, so the same preparation can
            // run without an IScope.
            PreExecute(context);

    
        }

        public void PreExecute(object context)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                var lc = context.GetLc();

                SetJobstatus(lc);

                // SestraInputFile must be set before the deletion below, because both the SIF and
                // SIN file names to delete are built from its prefix.
                lc.SestraInputFile = FileHelper.GetSestraInputFile(lc.StructureFilePath, lc.WindMergeData.FemFileNumber, lc.WorkingDirectory);
                DeletePreviouslyGeneratedOutputIfExists(lc, lc.WorkingDirectory, lc.StructureFileName, lc.WindMergeData.FemFileNumber);

                // The empty check comes after the deletion; its ArgumentException is caught below
                // and rethrown as ApplicationException.
                if (string.IsNullOrEmpty(lc.SestraInputFile))
                {
                    var info = string.Format("Cannot find suitable L file.");
                    Log.ErrorFormat("{0}", info);
                    throw new ArgumentException(info);
                }

                string structureFilePrefix;
                string loadFilePrefix;
                string sestraInpFormat;

                SetUpForNormalSestraRun(lc, out structureFilePrefix, out loadFilePrefix, out sestraInpFormat);

                if (CreateInputFile)
                {
                    // The S file named by the load prefix is adapted for dynamic analysis before
                    // SESTRA.INP is written.
                    SestraInputCreator.SfileHelper.ModifySfileForDynamicAnalyses(loadFilePrefix, lc.WorkingDirectory);

                    ///  Create Input filed for sestra with dynamic analysis options and options for creating output compatible with BHAWC input
                    var sestraInputFile = new SestraInputCreator.InputFile(lc.ProjectDirectory, lc.WorkingDirectory, @"SESTRA.INP");
                    // The dynamic-analysis options, time increment and number of eigenvalues for
                    // modal superposition come from the load case; a false return becomes an
                    // ApplicationException.
                    if (!sestraInputFile.CreateInputFile(structureFilePrefix, loadFilePrefix, "BHawC", lc.DoDynamicAnalysis, lc.WindMergeData.TimeIncrement, lc.DoDynamicanalysisModelSuperPosition, lc.NumberOfEigenvaluesUsedForModalSuperPosition))
                        throw new System.ApplicationException("SESTRA.INP could not be written.");
                }

                // The copy to S11 runs whether or not SESTRA.INP was written.
                ExecutionFileHelper.CopyS1FileToS11(loadFilePrefix, lc.WorkingDirectory);

            }
            catch (Exception err)
            {
                 Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);
                 // Every failure, including the missing input file and an unwritten SESTRA.INP,
                 // leaves PreExecute as an ApplicationException with the full original text.
                 throw new ApplicationException(err.ToString()); 
            }
        }


        private static void SetJobstatus(SesamWindLoadcase lc)
        {
            try
            {
                // Without a Combination no status is written, and any exception here is swallowed
                // so the run continues.
                if (lc.Combination != null)
                {
                    lc.Combination.JobStatus = "Processing for SuperElement: Sestra and converting to SuperElement";
                }
            }
            catch
            {
                //// If the method fails - there is no combination set(could be Sesam loadcase
            }
        }

        /// <summary>
        /// Determines the structure and load file prefixes and the Sestra input format for the load case.
        /// </summary>
        /// <param name="lc"></param>
        /// <param name="structureFilePrefix"></param>
        /// <param name="loadFilePrefix"></param>
        /// <param name="sestraInpFormat"></param>
        public static void SetUpForNormalSestraRun(SesamWindLoadcase lc, out string structureFilePrefix, out string loadFilePrefix, out string sestraInpFormat)
        {
            try
            {
                // The directory is stripped from StructureFilePath before the prefix is taken.
                structureFilePrefix = FileHelper.GetStructureFilePrefix(Path.GetFileName(lc.StructureFilePath));

                // The load prefix comes from SestraInputFile, so this must run after PreExecute
                // has assigned that property.
                loadFilePrefix = FileHelper.GetSestraFilePrefix(lc.SestraInputFile);
              
                sestraInpFormat = lc.DoStressStiffening ? @"SingleSuperElementWithStressStiffening" : @"SingleSuperElement" ;    
            }
            catch (Exception err)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), err);
                // On failure the out values are left unassigned and an ApplicationException
                // carries the original text.
                throw new ApplicationException(err.ToString());
            }
        } 


        /// <summary>
        /// Deletes all files in TMP with same name as the generated.
        /// Reason: Temp Server filenames will garble everything.
        /// </summary>
        /// <param name="lc"></param>
        /// <param name="workingDirectory"></param>
        /// <param name="femFileName"></param>
        /// <param name="femFileNumber"></param>
        public void DeletePreviouslyGeneratedOutputIfExists(SesamWindLoadcase lc, string workingDirectory, string femFileName, int femFileNumber)
        {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                IEnumerable<string> fileType = new List<string>(){"*.dat"};
                // Removing every .dat file also removes BHawC files written here by an earlier
                // PostExecute, since GetBHawcFileName always ends in .dat unless its fallback name
                // is used.
                ExecutionFileHelper.DeleteAllFilesOfCertainTypes(lc.WorkingDirectory, fileType); ///Also delete .dat from previous run if TMP folder is not emptied
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.SifFileName(FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 1, "M")));
                // The SIN name is built with 11 and "R", matching the SIF name above but with unit
                // 11 instead of 1.
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory, FileHelper.SinFileName(FileHelper.GetSestraFilePrefix(lc.SestraInputFile), 11, "R")));

                //// Also delete any converted input file that might hang around
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(workingDirectory,ExecutionFileHelper.GetFrameworkInputFile(FileHelper.GetStructureFilePrefix(femFileName), femFileNumber, workingDirectory)));
            }
            catch (Exception err)
            {
                Log.ErrorFormat("{0}", err);
                // Only the exception is logged, then it is rethrown as ArgumentException;
                // PreExecute wraps that as ApplicationException.
                throw new ArgumentException(err.ToString());
            }            
        }

        /// <summary>
        /// The static logger is named after the declaring type through reflection.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
