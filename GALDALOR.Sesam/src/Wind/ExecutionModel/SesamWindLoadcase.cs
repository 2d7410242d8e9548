/*
 * Describes one wind and wave load case: the setup model and combination, the file names it reads
 * and writes, flags that pick which analysis steps run, and nested contexts for the wave-load and
 * merge steps. Properties marked XmlIgnore are worked out from ProjectDirectory,
 * RelativeStructureFilePath and the merge prefix, so XmlSerializer stores only those inputs.
 * FileHelper.GetLc calls Validate before a task may use the case. Most other members are plain
 * settable values with no checks.
 */
using System.IO;
using System.Xml.Serialization;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using SesamWindModel;
using GALDALOR.Sesam.ExecutionModel;
using Logger;
using System.Reflection;
using System.Diagnostics;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class SesamWindLoadcase : SesamWindExecutableContext
    {
        public SesamWindExtensionSetUp Model { get; set; }

        public SesamWindExtensionSetUpWaveWindCombination Combination { get; set; }

        public double SimulationLength { get; set; }

        public string UniqueId { get; set; }

        public string ProjectDirectory { get; set; }

        public string RelativeStructureFilePath { get; set; }

        [XmlIgnore]
        public string StructureFilePath
        {
            get
            {
                // Both parts are needed; if either is empty the path is "", and StructureFileName
                // and RootPrefix are then "" too. For example, a project folder "P" and
                // "models/Jacket_T1.FEM" combine to "P/models/Jacket_T1.FEM", while a rooted
                // relative path is returned unchanged by Path.Combine.
                if (!string.IsNullOrEmpty(ProjectDirectory) && !string.IsNullOrEmpty(RelativeStructureFilePath))
                {
                    return Path.Combine(ProjectDirectory, RelativeStructureFilePath);
                }

                return string.Empty;
            }
        }

        [XmlIgnore]
        public string StructureFileName
        {
            get { return Path.GetFileName(StructureFilePath); }
        }

        public string SestraInputFile { get; set; }

        public string FrameworkJournalFile { get; set; }

        public string WajacInpAppendixFile { get; set; }

        public string WindLoadFile { get; set; }

        public double WindSpeed { get; set; }

        public double WindLoadDirection { get; set; }

        public double OffsetTime { get; set; }

        public double PeakEnhancement { get; set; }        

        public double WaveSeed { get; set; }

        public double WaveDirection { get; set; }

        public double NumberOfOccurrences { get; set; }

        public WajacExecutionContext WajacContext { get; set; }

        public WindMergeContext WindMergeData { get; set; }

        public bool RunWajac { get; set; }

        public bool RunMerger { get; set; }

        public bool RunNewMerger { get; set; }

        public bool RunSestra { get; set; }

        public bool RunSestraReduction { get; set; }

        public bool RunGensod { get; set; }

        public bool RunSplice { get; set; }

        public bool RunSestraRetracking { get; set; }

        public bool RunFramework { get; set; }

        public bool RunPileSoil { get; set; }

        public bool CreateWaveHeightFileLoadCase { get; set; }

        public bool RunConversionToBHawC { get; set; }

        public bool RunCalmSeaGravityBHawCLoadCase { get; set; }

        public bool RunBHawCEigenvalueLoadCase { get; set; }

        /// <summary>Row of the combination in the grid; part of the BHawC file name.</summary>
        public int RowNumber { get; set; }

        public bool DoStressStiffening { get; set; }

        public bool DoDynamicAnalysis { get; set; }

        public bool DoDynamicanalysisModelSuperPosition { get; set; }

        public int StressStiffeningLoadCaseNumber { get; set; }

        public bool DeleteIntermediateFiles { get; set; }

        public int NumberOfEigenvaluesUsedForModalSuperPosition { get; set; }

        /// <summary>
        /// Creates both nested contexts so a new instance never has them null; the merge context
        /// gets a back-reference to this case.
        /// </summary>
        public SesamWindLoadcase()
        {
            WajacContext = new WajacExecutionContext();
            WindMergeData = new WindMergeContext(this);
            FrameworkJournalFile = "Framework_const.jnl";
            WajacInpAppendixFile = "WAJAC.INP";
        }

        /// <summary>
        /// Checks, in this order, that ProjectDirectory is set, that it exists, and that
        /// WorkingDirectory is set; the first failure is traced, logged as an error and returns
        /// false. A working directory that is set but missing is only traced and logged at info
        /// level, and the result is still true.
        /// </summary>
        public bool Validate()
        {
            log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            if (string.IsNullOrEmpty(ProjectDirectory))
            {
                Trace.TraceError("Project directory not set");
                Log.ErrorFormat("Project directory not set");
                return false;
            }

            if (!Directory.Exists(ProjectDirectory))
            {
                string message = string.Format("Project directory {0} does not exist", ProjectDirectory);
                Trace.TraceError(message);
                Log.ErrorFormat(message);
                return false;
            }

            if (string.IsNullOrEmpty(WorkingDirectory))
            {
                Trace.TraceError("Working directory not set");
                Log.ErrorFormat("Working directory not set");
                return false;
            }

            if (!Directory.Exists(WorkingDirectory))
            {
                string message = string.Format("Working directory {0} does not exist", WorkingDirectory);
                Trace.TraceError(message);
                Log.InfoFormat(message);
            }

            return true;
        }

        [XmlIgnore]
        public string WindDataFilePrefix
        {
            get
            {
                // Returns null, not "", when there is no merge context or its FilePrefix is empty.
                if (WindMergeData != null && !string.IsNullOrEmpty(WindMergeData.FilePrefix))
                {
                    return WindMergeData.FilePrefix;
                }

                return null;
            }
        }

        [XmlIgnore]
        public string RootPrefix
        {
            get
            {
                // Output-name prefix taken from the structure file name: "Jacket_T1.FEM" gives
                // "Jacket_". With no structure path, or a name without "_T", the result is "".
                if (!string.IsNullOrEmpty(StructureFilePath))
                {
                    return FileHelper.GetStructureFilePrefix(Path.GetFileName(StructureFilePath));
                }

                return string.Empty;
            }
        }

        public bool IncludeSelfWeight { get; set; }

        public double Gravity { get; set; }
    }
}
