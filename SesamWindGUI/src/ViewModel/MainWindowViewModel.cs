/*
 * View model for the main window of a fatigue analysis workspace. A constructor wires the
 * commands, loads startup values, then opens a project from a folder and a setup file, and can
 * create both first. The grid's wave/wind combination collection pushes removals back into the
 * setup model and reports the count change. The wind force node is resolved to an internal node of
 * the structure file, either by external node name or as the node nearest a coordinate. The CanRun
 * predicates decide whether an analysis or BHawC run may start, write the reason into a bound
 * tooltip, and refuse while either job dictionary holds running work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Wind.ExecutionModel;
using log4net;
using SesamWindGUI.Properties;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace SesamWindGUI.ViewModel
{
    public partial class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// Loaded setup model. WaveWindCombinationProbabilityWithDirectResultInputFileIsSelected
        /// reads its WaveWindCombination list, while the other selection checks read the grid
        /// collection WaveWindCombinations, so the two must be kept in step.
        /// </summary>
        public SesamWindModel.SesamWindExtensionSetUp Model;
        private Dictionary<string, SesamWindModel.SesamWindExtensionSetUpWaveWindCombination> _waveWindCombinationLookup;
        private bool _runSelectedOnly;

        /// <summary>
        /// Standard gravity in m/s², stored with a negative sign.
        /// </summary>
        public const double DefaultGravity = -9.80665;
        public const string WajacConstFileName = "WAJAC.INP";
        public const string SestraQuasiStaticFileName = "SESTRA_STATIC.INP";
        public const string SestraDynamicFileName = "SESTRA_DYNAMICTIMEINTEGRATION.INP";
        public const string SestraDynamicModalFileName = "SESTRA_DYNAMICMODALSUPERPOSITION.INP";
        public const string SestraBhawcFileName = "SESTRA_BHAWC.INP";
        public const string SestraPileReductionFileName = "SESTRA_PILE.INP";
        public const string SestraPileRetrackingFileName = "SESTRA_RETRACKING.INP";
        public const string FrameworkConstFileName = "Framework_const.jnl";
        public const string SoilInputFileName = "gensod.inp";
        public const string SpliceInputFileName = "splice.inp";
        /// <summary>
        /// The value starts with an asterisk, so it is a file search pattern that matches any name
        /// ending in T21.FEM, not a literal file name.
        /// </summary>
        public const string PileInputFileSuffix = "*T21.FEM";

        /// <summary>
        /// Relative paths handed to ShowPdfFile by the three help commands wired in
        /// InitalizeDelegateCommands.
        /// </summary>
        private const string UserManualFile = @"doc\FatigueManager_UM.pdf";
        private const string TutorialFatigueFile = @"doc\Examples\FatigueAnalysis\fatigue_Tutorial.pdf";
        private const string TutorialPileSoilFile = @"doc\Examples\FatigueAnalysisWithPileSoil\fatigueWithPileSoil_Tutorial.pdf";

        /// <summary>
        /// Setup file name used by the constructor that takes only a folder and the DOS-mode flag.
        /// </summary>
        private const string DefaultWindmodelXml = "SesamWindModel.xml";
        private const int DefaultFemFileNumber = 1;
        private const int DefaultSuperModelFemFileNumber = 11;

        private ObservableCollection<SesamWindModel.SesamWindExtensionSetUpWaveWindCombination> _propertyWaveWindCombinations;
        /// <summary>
        /// Backing field for the run button tooltip; CanRunSelectedWindWaveCombinations rewrites it
        /// every time it is evaluated.
        /// </summary>
        private string PropertyStartProcessingButtonToolTipText;
        private string PropertyStartProcessingForBHawCButtonToolTipText;
        private GALDALOR.Sesam.Wind.CloudClient.SesamWindCloudClient client;
        private Visibility PropertyDeveloperModeEnabled;
        private bool PropertyDeleteIntermediateFiles;
        private bool PropertyMainWindowFieldsEnabled;
        private bool PropertyIsWindNodeNrMode;
        private bool PropertyAccumulatedTimeInUse;
        private bool PropertyWindNodeCoordMode;
        private bool _safetyFactorIsOn;
        private string PropertyPileInputFile;
        private string PropertyActualStatus;
        private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();
        private int PropertyWindWaveCombinationNumber;
        /// <summary>
        /// Starts at 1 and keeps that value until SetUpInternalNodeNrAndExternalNodeName resolves a
        /// node from the structure file.
        /// </summary>
        private int PropertyInternalNodeNr = 1;
        /// <summary>
        /// The three probability modes, built from localized resources when the instance is
        /// created.
        /// </summary>
        private List<string> PropertyProbabilityModes = new List<string> {Properties.Resources.Probability_Probability, Properties.Resources.Probability_RelativeOccurrence, Properties.Resources.Probability_AbsoluteOccurrence};
        private List<string> _propertyAvailableProjects;
        private List<SesamWindModel.DamageResultsTableRow> PropertyResultsTable;
        private SesamWindModel.SesamWindExtensionSetUpWaveWindCombination PropertySelectedWaveWindCombination;
        private Visibility PropertyShowSesamApplicationsInstalled;
        private string PropertySesamApplicationsInstalled;

        private int startedExecutions ;
        private int PropertyCompletedExecutions;
        private int PropertyFaultedExecutions;
        public SesamWindModel.DamageResultsTableRow PropertySelectedResultRow;
        private bool PropertyProjectFolderPathIsValid;
        private string PropertySetupFileName;
        private string PropertyProjectFolderPath;
        private string PropertyProjectFile;
        private string PropertyStructureFile;
        private double PropertyStructureFileMinZ;
        private double PropertyStructureFileMaxZ;
        private bool PropertyDoQuasiStaticAnalysis;
        private bool PropertyIncludePileSoilCheckBoxEnabled;
        private string PropertyPileSoilStatusBackgroundColor;
        private string PropertyPileSoilStatusText;
        private string PropertyPileSoilStatusLongText;
        private string PropertySelectedWajacInpFile;

        private double PropertyWaveWindCombinationProbability;

        /// <summary>
        /// Running analysis jobs keyed by string. While it holds any entry, both CanRun predicates
        /// refuse to start new work.
        /// </summary>
        public Dictionary<string, WindAnalysisJob> TasksInExecution = new Dictionary<string, WindAnalysisJob>();

        /// <summary>
        /// Running BHawC jobs. RunBHawCSpectralConvergence uses its count as the number of started
        /// executions.
        /// </summary>
        private Dictionary<string, BHawCJob> BHawCTasksInExecution = new Dictionary<string, BHawCJob>();

        public List<SesamWindModel.SesamWindExtensionSetUpWaveWindCombination> DeletedWaveWindCombinations = new List<SesamWindModel.SesamWindExtensionSetUpWaveWindCombination>();

        #endregion

        #region Constructors
        /// <summary>
        /// Opens the project with the default setup file SesamWindModel.xml and never creates a new
        /// one.
        /// </summary>
        public MainWindowViewModel(string projectFolderPath, bool isDosMode)
        {
            IsDosMode = isDosMode;
            CommonConstructor(projectFolderPath, DefaultWindmodelXml, isDosMode, false);
        }

        /// <summary>
        /// Opens the project with the setup file named by the caller, without creating it.
        /// </summary>
        public MainWindowViewModel(string projectFolderPath, string setupFileName, bool isDosMode)
        {
            IsDosMode = isDosMode;
            CommonConstructor(projectFolderPath, setupFileName, isDosMode, false);
        }

        /// <summary>
        /// The fourth argument is passed on as CommonConstructor's createNew flag. When it is true,
        /// the folder and an empty setup file are created before the project is opened. The third
        /// argument also becomes IsDosMode.
        /// </summary>
        public MainWindowViewModel(string projectFolder, string projectFile, bool isCreateAndTestOfNewWorkspace, bool doNotSaveSetup)
        {
            IsDosMode = isCreateAndTestOfNewWorkspace;
            CommonConstructor(projectFolder, projectFile, isCreateAndTestOfNewWorkspace, doNotSaveSetup);
        }

        /// <summary>
        /// Shared start-up path. It logs the arguments, creates the commands, loads startup values,
        /// optionally creates a new project, and then opens the project and clears
        /// ResultReadingInProgress.
        /// </summary>
        private void CommonConstructor(string projectFolder, string projectFile, bool isDosMode, bool createNew)
        {
            // Set here as well because the parameterless constructor reaches this method without
            // setting IsDosMode itself.
            IsDosMode = isDosMode;

            Log.InfoFormat("{0} projectFolder: {1} projectFile: {2} isDosMode: {3} createNew: {4}",
                MethodBase.GetCurrentMethod(), projectFolder, projectFile, isDosMode, createNew);
            InitalizeDelegateCommands();
            InitalizeGetStartupValues();

            var setupFileName = projectFile;
            if (createNew)
            {
                // The extension test ignores case. For example, "MyProj" becomes "MyProj.xml" and
                // "C:\\x\\Run.XML" becomes "Run.XML". GetFileName drops any directory part in both
                // branches.
                if (!projectFile.ToUpper().EndsWith(".XML"))
                {
                    setupFileName = Path.GetFileName(projectFile) + ".xml";
                }
                else
                {
                    setupFileName = Path.GetFileName(projectFile);
                }
                // The folder is created before the empty setup file. CreateEmptySetupFile receives
                // only the file name, not the folder.
                CreateNewProjectFolder(projectFolder);
                CreateEmptySetupFile(setupFileName);
            }

            SetupFileName = setupFileName;
            // Uses the normalized name, so OpenProject gets the file name without a directory even
            // when createNew is set.
            OpenProject(projectFolder, setupFileName);
            ResultReadingInProgress = false;
        }


        /// <summary>
        /// Parameterless constructor. It reopens the last project when AutoLaunchLastProject is
        /// set; otherwise it initializes an empty window with input fields disabled.
        /// </summary>
        public MainWindowViewModel()
        {

            Log.Info(MethodBase.GetCurrentMethod());

            if (AutoLaunchLastProject)
            {
                // Only the file name of the stored last project file is passed, so the file is
                // looked up inside the stored last folder. DOS mode and creation are both off.
                CommonConstructor(Properties.Settings.Default.LastSelectedProjectFolder, Path.GetFileName(Properties.Settings.Default.LastSelectedProjectFile), false, false);
            }
            else
            {
                InitalizeDelegateCommands();
                InitalizeGetStartupValues();

                // Must come after InitalizeGetStartupValues, which sets MainWindowFieldsEnabled to
                // true; this line overrides it because no project is open.
                MainWindowFieldsEnabled = false;
            }
        }

        /// <summary>
        /// Looks up which of the four listed Sesam applications are available and resets the
        /// user-facing defaults: one combination number, probability 1.0, local rather than cloud
        /// execution, and enabled fields. It also loads the recent project list.
        /// </summary>
        private void InitalizeGetStartupValues()
        {
            GetSesamApplicationsInAvm(new List<string> { "Framework", "Sestra", "Splice", "Wajac" });

            DeveloperModeEnabled = Visibility.Collapsed;

            AvailableProjects = GetListOfLastUsedProjects();
            WindWaveCombinationNumber = 1;
            WaveWindCombinationProbability = 1.0;
            JobInCloud = false;
            MainWindowFieldsEnabled = true;

            // The status line shows the executing assembly's version number.
            ActualStatus = string.Format("Started Fatigue Manager V{0}",
                Assembly.GetExecutingAssembly().GetName().Version);

        }

        /// <summary>
        /// Creates every bound command. Most pair an action with a CanRun predicate that the UI
        /// queries to enable or disable the control.
        /// </summary>
        private void InitalizeDelegateCommands()
        {
            RunSelectedWindWaveCombinationsCommand = new DelegateCommand(RunSelectedWindWaveCombinations);
            RunBHawCJobsCommand = new DelegateCommand(RunSelectedWindWaveCombinationsForBHawC, CanRunSelectedWindWaveCombinationsForBHawC);
            // Shares the BHawC run predicate, so spectral convergence is available under the same
            // conditions as a normal BHawC run.
            RunBHawCSpectralConvergenceCommand =  new DelegateCommand(RunBHawCSpectralConvergence, CanRunSelectedWindWaveCombinationsForBHawC);
            RunSelectedWindWaveCombinationsCommandAzure = new DelegateCommand(RunSelectedWindWaveCombinationsInAzure);
            // Only the development cloud command is guarded by the standard run predicate; the
            // plain cloud command is given no predicate here.
            RunSelectedWindWaveCombinationsCommandAzureDevelopment = new DelegateCommand(RunSelectedWindWaveCombinationsInAzureDevelopment,
                                                                                        CanRunSelectedWindWaveCombinations);
            SaveSetUpFileCommand = new DelegateCommand(SaveSetUpFile, CanRunSaveSetUpFileCommand);
            SaveReportCommand = new DelegateCommand(ShowSaveReportDialog, CanRunSaveReportCommand);
            OpenProjectFolderCommand = new DelegateCommand(OpenProjectFile, CanRunOpenProjectFolderCommand);
            CreateNewProjectCommand = new DelegateCommand(CreateNewProject, CanRunCreateNewProjectCommand);
            OpenRecentProjectCommand = new DelegateCommand(OpenRecentProject, CanRunOpenRecentProjectCommand);
            ConvertWindDataFilesCommand = new DelegateCommand(ConvertWindDataFiles, CanRunConvertWindDataFilesCommand);
            ConvertBladedDataFilesCommand = new DelegateCommand(ConvertBladedDataFiles, CanRunConvertBladedDataFiles);
            SesamToBladedCommand = new DelegateCommand(SesamToBladed, CanRunSesamToBladed);
            ConvertBHawCToWindCommand = new DelegateCommand(ConvertBHawCToWind, CanRunConvertBHawCToWind);

            CopyWorkspaceToClipboardCommand = new DelegateCommand(CopyWorkspaceToClipboard, CanRunCopyWorkspaceToClipboardCommand);

            EditTextFileCommand = new DelegateCommand<string>(EditTextFile, CanRunEditTextFileCommand);
            PasteFromClipboardToWaveWindCombinationGridCommand = new DelegateCommand(PasteFromClipboardToWaveWindCombinationGrid, CanRunPasteFromClipboardToWaveWindCombinationGridCommand);
            BrowseFileCommand = new DelegateCommand<string>(BrowseFile, CanRunBrowseFileCommand);
            ImportFileCommand = new DelegateCommand<string>(ImportFile);
            EditFileCommand = new DelegateCommand<string>(EditFile, CanRunEditFileCommand);

            

            ReadResultCommand = new DelegateCommand(ReadResult, CanRunReadResultCommand);

            UseDefaultFramweworkJnlFileCommand = new DelegateCommand(UseDefaultFramweworkJnlFile, CanRunUseDefaultFramweworkJnlFileCommand);
            UseDefaultSestraStaticFileCommand = new DelegateCommand(UseDefaultSestraStaticFile, CanRunUseDefaultSestraStaticFileCommand);
            UseDefaultSestraDynamicFileCommand = new DelegateCommand(UseDefaultSestraDynamicFile, CanRunUseDefaultSestraDynamicFileCommand);
            UseDefaultSestraDynamicModalFileCommand = new DelegateCommand(UseDefaultSestraDynamicModalFile, CanRunUseDefaultSestraDynamicModalFileCommand);
            UseDefaultSestraPileReductionFileCommand = new DelegateCommand(UseDefaultSestraPileReductionFile, CanRunUseDefaultSestraPileReductionFileCommand);
            UseDefaultSestraPileRetrackingFileCommand = new DelegateCommand(UseDefaultSestraPileRetrackingFile, CanRunUseDefaultSestraPileRetrackingFileCommand);
            UseDefaultWajacInpFileCommand = new DelegateCommand(UseDefaultWajacInpFile, CanRunUseDefaultWajacInpFileCommand);

            SelectWindFileCommand = new DelegateCommand(SelectWindFile, CanRunSelectWindFileCommand);
            AutoFillWindFilesCommand = new DelegateCommand(AutoFillWindFiles, CanRunAutoFillWindFilesCommand);
            SelectResultsInputFileCommand = new DelegateCommand(SelectResultsInputFile, CanRunSelectResultsInputFileCommand);

            XtractCommand = new DelegateCommand(RunXtract, CanRunXtractCommand);
            FrameworkCommand = new DelegateCommand(RunFramework, CanRunFrameworkCommand);
            ShowDetailedDamageWindowCommand = new DelegateCommand(ShowDetailedDamageWindow, CanRunShowDetailedDamageWindowCommand);
            CanRunSpliceCommand = new DelegateCommand(RunSpliceCommand, CanRunCanRunSpliceCommand);
            ViewLogCommand = new DelegateCommand(ViewLog, CanRunViewLogCommand);
            // Each help command captures its own constant path, so all three share ShowPdfFile.
            ShowUserManualCommand = new DelegateCommand(() => ShowPdfFile(UserManualFile), CanRunShowUserManualCommand);
            ShowTutorial1Command = new DelegateCommand(() => ShowPdfFile(TutorialFatigueFile), CanRunShowTutorial1Command);
            ShowTutorial2Command = new DelegateCommand(() => ShowPdfFile(TutorialPileSoilFile), CanRunShowTutorial2Command);

            SetDefaultWorkspaceFolderCommand = new DelegateCommand(SetDefaultWorkspaceFolder, CanRunSetDefaultWorkspaceFolderCommand);
            ExploreCurrentWorkspaceCommand = new DelegateCommand(ExploreCurrentWorkspace, CanRunExploreCurrentWorkspaceCommand);
            ExitProgramCommand = new DelegateCommand(ExitProgram, CanRunExitProgramCommand);
            ShowAboutWindowCommand = new DelegateCommand(ShowAboutWindow, CanRunShowAboutWindowCommand);
            CancelExecutionsCommand = new DelegateCommand(CancelExecutions, CanCancelExecutionsCommand);
            KeepOnlyFrameworkResultsCommand = new DelegateCommand(KeepOnlyFrameworkResults, CanKeepOnlyFrameworkResultsCommand);

            OpenWaveWindCombinationFolderCommand = new DelegateCommand(OpenWaveWindCombinationFolder, CanRunOpenWaveWindCombinationFolderCommand);
            HideTopWarningMessageBarCommand = new DelegateCommand(HideTopWarningMessageBar, CanRunHideTopWarningMessageBar);

            UpdatePileSoilGuiTextAndColorCommand = new DelegateCommand(UpdatePileSoilGuiTextAndColor, CanRunUpdatePileSoilGuiTextAndColor);
            UndoDeleteWaveWindCombinationsCommand = new DelegateCommand(UndoDeleteWaveWindCombinations, CanRunUndoDeleteWaveWindCombinationsCommand);

            Log.Debug("Initialized Commands");
        }

        #endregion
        #region Setup wind/wave combinations

        /// <summary>
        /// Changes the list in place and returns it. Only the first entry is cut to the text after
        /// its last backslash; for example, "C:\\work\\a.xml" becomes "a.xml". A null list returns
        /// null. An empty list makes the index throw ArgumentOutOfRangeException, which is caught,
        /// and the empty list is returned unchanged.
        /// </summary>
        public static List<string> RemoveFoldersForFirstItemInList(List<string> projectsAccessed)
        {
            try
            {
                if (projectsAccessed == null)
                    return null;
                var lst = projectsAccessed[0].Split('\\');
                projectsAccessed[0] = lst[lst.Length - 1];
                return projectsAccessed;
            }
            catch (ArgumentOutOfRangeException)
            {
                return projectsAccessed;
            }
        }

        /// <summary>
        /// Public Property mainly for UnitTest
        /// </summary>
        public ObservableCollection<SesamWindModel.SesamWindExtensionSetUpWaveWindCombination> WaveWindCombinations
        {
            // Created lazily on first read, so the change handler is attached exactly once and the
            // getter never returns null.
            get
            {
                if (_propertyWaveWindCombinations != null)
                    return _propertyWaveWindCombinations;

                _propertyWaveWindCombinations = new ObservableCollection<SesamWindModel.SesamWindExtensionSetUpWaveWindCombination>();
                _propertyWaveWindCombinations.CollectionChanged += ListWaveWindCombinationsCollectionChanged;
                return _propertyWaveWindCombinations;
            }
        }

        /// <summary>
        /// Only removals are copied back into the model; added or replaced rows are not synced
        /// here. Every kind of change re-announces NumberOfWindWaveCombinations so count-based
        /// bindings and predicates refresh.
        /// </summary>
        private void ListWaveWindCombinationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
                UpdateModelWithWaveWindCombinationPartFromGrid();
            base.OnPropertyChanged(() => this.NumberOfWindWaveCombinations);
        }

        /// <summary>
        /// Reads the recent project list from settings and removes duplicates while keeping
        /// first-seen order. It keeps only files that exist, caps the list at ten, writes the
        /// pruned list back to settings and saves. On an exception it logs and returns whatever was
        /// gathered so far.
        /// </summary>
        private static List<string> GetListOfLastUsedProjects()
        {
            var res = new List<string>();
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod());

                List<string> projectsAccessed = Properties.Settings.Default.LastUsedProjects.Cast<string>().Distinct().ToList();
                string cur = Directory.GetCurrentDirectory();
                // File.Exists resolves relative paths against the current directory. Switching to
                // the temp folder for the check means relative entries are tested there, not in
                // the working directory; the original directory is restored afterwards.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                res.AddRange(projectsAccessed.Where(File.Exists));
                // Keeps the first ten in settings order; for example, 14 existing files are cut to
                // the first 10.
                if (res.Count > 10)
                    res = res.GetRange(0, 10);
                Directory.SetCurrentDirectory(cur);
                var collection = new StringCollection();
                collection.AddRange(res.ToArray());
                // The filtered list replaces the stored one, so entries whose files are gone are
                // dropped from settings permanently.
                Properties.Settings.Default.LastUsedProjects = collection;
                Properties.Settings.Default.Save();
                return res;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return res;
            }
        }
        #endregion

        #region Locations and InternalNode
        /// <summary>
        /// Resolves InternalNodeNr for the wind force. It does nothing if the folder or structure
        /// file is unset or the file does not exist. It first records the model's vertical extent,
        /// then maps either the external node name or the entered coordinates to an internal node.
        /// </summary>
        private void SetUpInternalNodeNrAndExternalNodeName()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            if (ProjectFolderPath == null || StructureFile == null ||
                !File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
                return;
            // Any exception is logged and swallowed. InternalNodeNr then keeps its earlier value,
            // while StructureFileMinZ and StructureFileMaxZ may already hold the new values.
            try
            {
                var minMax = FEMFileHelper.Nodes.GetMinAndMaxZ(Path.Combine(ProjectFolderPath, StructureFile));
                StructureFileMinZ = minMax.Item1;
                StructureFileMaxZ = minMax.Item2;
                
                if (IsWindNodeNrMode)
                {
                    InternalNodeNr = FEMFileHelper.Nodes.GetInternalNodeNameBasedOnExternalNodeName(Path.Combine(ProjectFolderPath, StructureFile), WindForceNode);
                    Log.InfoFormat("ExternalNode {0} => InternalNode {1}", WindForceNode, InternalNodeNr);
                }
                else
                {
                    // Coordinate mode: the text in WindForceNodeCoordinates is parsed into a
                    // vector, and the nearest structure node is chosen below.
                    var vector = ConvertFromStringToVector(WindForceNodeCoordinates);
                    Log.InfoFormat("SetInternalNodeNrAndNodeName({0}, {1}, {2}, anArssifToolWind);", vector.X, vector.Y, vector.Z);
                    SetInternalNodeNrAndNodeName(vector);
                }
                
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Sets InternalNodeNr to the structure file node closest to the given point. The caller
        /// must ensure ProjectFolderPath and StructureFile are set.
        /// </summary>
        private void SetInternalNodeNrAndNodeName(Vector3D vector)
        {
            Log.InfoFormat("{0} vector: {1}, {2}, {3}", MethodBase.GetCurrentMethod(), vector.X, vector.Y, vector.Z);
            InternalNodeNr = FEMFileHelper.Nodes.FindInternalNodeClosestToThisCoordinate(Path.Combine(ProjectFolderPath, StructureFile), vector.X, vector.Y,
                                                                                            vector.Z);
            Log.InfoFormat("InternalNodeNr: {0} based on Point: {1}, {2}, {3}", InternalNodeNr, vector.X, vector.Y, vector.Z);
            
        }

        #endregion

        #region CommandsRun
        public ICommand RunSelectedWindWaveCombinationsCommand { get; private set; }
        public ICommand RunBHawCJobsCommand { get; private set; }
        public ICommand RunBHawCSpectralConvergenceCommand { get; private set; }
        public ICommand RunSelectedWindWaveCombinationsCommandAzure { get; private set; }
        public ICommand RunSelectedWindWaveCombinationsCommandAzureDevelopment { get; private set; }

        /// <summary>
        /// Each read re-runs the predicate, so reading it also refreshes the tooltip text as a side
        /// effect.
        /// </summary>
        public bool ReadyToStartNewProcessEnabled => CanRunSelectedWindWaveCombinations();

        public bool ReadyToStartNewBHawCProcessEnabled => CanRunSelectedWindWaveCombinationsForBHawC();

        /// <summary>
        /// Checks run in a fixed order. The tooltip is first reset to its default, and the first
        /// failing check replaces it with its reason and returns false.
        /// </summary>
        public bool CanRunSelectedWindWaveCombinations()
        {
            StartProcessingButtonToolTipText = "Runs all selected wave/wind combinations.";
            if (!ShallRunWajac && !ShallRunMerger && !ShallRunSestra && !ShallRunFramework)
            {
                StartProcessingButtonToolTipText = "Please select one or more analysis step(s).";
                return false;
            }

            if (NumberOfWindWaveCombinations <= 0)
            {
                StartProcessingButtonToolTipText = "Please select one or more combinations.";
                return false;
            }
            // When a selected combination has a direct result file and Framework is to run, this
            // returns true at once. The structure file, ongoing-analysis and pile/soil checks
            // below are then not reached.
            if (WaveWindCombinationProbabilityWithDirectResultInputFileIsSelected() && ShallRunFramework) return true;

            // A structural model is required only when Framework is not among the chosen steps.
            if (string.IsNullOrEmpty(StructureFile) && !ShallRunFramework)
            {
                StartProcessingButtonToolTipText = "Please specify Structural Model in the Global Settings.";
                return false;
            }
            // The model file is only checked on disk when no selected combination supplies a
            // direct result file; an unset model counts as not found.
            if (WaveWindCombinationsDoesNotContainDirectResultFiles() && !File.Exists(Path.Combine(ProjectFolderPath, StructureFile ?? string.Empty)))
            {
                StartProcessingButtonToolTipText = "Structural Model file '" + StructureFile + "' not found.";
                return false;
            }
            // Jobs from either the analysis or the BHawC dictionary block a new run.
            if (TasksInExecution.Count > 0 || BHawCTasksInExecution.Count > 0)
            {
                StartProcessingButtonToolTipText = "One or more analyses are ongoing.";
                return false;
            }

            // Applies only when Splice is chosen; the pile/soil readiness predicate decides.
            if (ShallRunSplice && !CanRunCanRunSpliceCommand())
            {
                StartProcessingButtonToolTipText = "Not all pile/soil files are in place.";
                return false;
            }

            return true;
        }
        public string StartProcessingButtonToolTipText
        {
            get { return PropertyStartProcessingButtonToolTipText; }
            set
            {
                PropertyStartProcessingButtonToolTipText = value;
                base.OnPropertyChanged(() => StartProcessingButtonToolTipText);
            }

        }

        public string StartProcessingForBHawCButtonToolTipText
        {
            get { return PropertyStartProcessingForBHawCButtonToolTipText; }
            set
            {
                PropertyStartProcessingForBHawCButtonToolTipText = value;
                base.OnPropertyChanged(() => StartProcessingForBHawCButtonToolTipText);
            }

        }

        /// <summary>
        /// Scans the grid collection. With no selected rows, All returns true, so an empty
        /// selection counts as having no direct result files.
        /// </summary>
        public bool WaveWindCombinationsDoesNotContainDirectResultFiles()
        {
            return WaveWindCombinations.Where(combination => combination.Selected)
                                    .All(combination => string.IsNullOrEmpty(combination.ResultInputFile));
        }

        /// <summary>
        /// Scans Model rather than the grid collection, so Model must be loaded before the run
        /// predicate reaches this call.
        /// </summary>
        private bool WaveWindCombinationProbabilityWithDirectResultInputFileIsSelected()
        {
            return Model.WaveWindCombination.Where(x => x.Selected).Any(
                x => !string.IsNullOrEmpty(x.ResultInputFile));
        }

        /// <summary>
        /// After the jobs are started, both readiness properties are announced so run buttons
        /// re-evaluate against the now non-empty job dictionaries.
        /// </summary>
        public void RunSelectedWindWaveCombinations()
        {
            RunAllParallell(true);
            base.OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
            base.OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);

        }

        /// <summary>
        /// Predicate for BHawC runs. Unlike the standard predicate it does not reset the tooltip
        /// first: the two running-job checks return false and leave the previous tooltip text, and
        /// the success text is set only at the end.
        /// </summary>
        private bool CanRunSelectedWindWaveCombinationsForBHawC()
        {
            if (NumberOfWindWaveCombinations <= 0)
            {
                StartProcessingForBHawCButtonToolTipText = "Please select one or more combinations.";
                return false;
            }
            
            // An empty structure file name is rejected before the path is built, so the later
            // File.Exists never sees an empty name.
            if (string.IsNullOrEmpty(StructureFile))
            {
                StartProcessingForBHawCButtonToolTipText = "Please specify Structural Model in the Global Settings.";
                return false;
            }
            if (!File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
            {
                StartProcessingForBHawCButtonToolTipText = "Structural Model file '" + StructureFile + "' not found.";
                return false;
            }
            if (TasksInExecution.Count > 0)
            {
                return false;
            }

            if (BHawCTasksInExecution.Count > 0)
            {
                return false;
            }
            StartProcessingForBHawCButtonToolTipText = "Converts selected combinations to SuperElement.";
            return true;
        }

        public void RunSelectedWindWaveCombinationsForBHawC()
        {
            RunAllBHawCJobsParallell(true);
            base.OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
            base.OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
        }
        /// <summary>
        /// Saves the setup and then claims the project folder; if the claim fails it returns,
        /// although the setup has already been saved. Otherwise it resets the counters, resolves
        /// the wind node, builds one new combination, and runs it as a BHawC eigenvalue job.
        /// </summary>
        public void RunBHawCSpectralConvergence()
        {
            SaveSetUpFile();
            if (!FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
            {
                return;
            }
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            JobInCloud = false;
            CompletedExecutions = FaultedExecutions = 0;
            SetUpInternalNodeNrAndExternalNodeName();
            var combination = GetNewWaveWindCombination();
            RunThisCombinationAsBHawCEigenvalueJob(combination);
            // The started count is taken from the BHawC dictionary after the job is queued, so it
            // includes any BHawC entries already present.
            StartedExcecutions = BHawCTasksInExecution.Count;
            ActualStatus = string.Format("Processing {0} combinations to SuperElement.", BHawCTasksInExecution.Count);
            base.OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
            base.OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
        }

        #endregion


    }
}
