using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml;
using System.Xml.Serialization;
using BladedLoadFileConverter;
using GALDALOR.BRIX.Explorer;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.Wind.CloudClient;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using FatigueHelper;
using Logger;
using log4net;
using SesamWindGUI.Properties;
using SesamWindGUI.View;
using SesamWindModel;
using System.Windows.Forms;
using GALDALOR.ApplicationVersionManager.Core;
using SesamWindGUI;
using MessageBox = System.Windows.MessageBox;
using Settings = SesamWindGUI.Properties.Settings;
using Cursors = System.Windows.Forms.Cursors;
using CheckBox = System.Windows.Controls.CheckBox;
using Cursor = System.Windows.Forms.Cursor;
using DataFormats = System.Windows.DataFormats;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Orientation = System.Windows.Controls.Orientation;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace SesamWindGUI.ViewModel
{
	public class MainWindowViewModel : NotifyPropertyChangedBase
	{
		public static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private const int DefaultFemFileNumber = 1;
		public const string WajacConstFileName = "WAJAC.INP";
		public const string SestraQuasiStaticFileName = "SESTRA_STATIC.INP";
		public const string SestraDynamicFileName = "SESTRA_DYNAMICTIMEINTEGRATION.INP";
		public const string SestraDynamicModalFileName = "SESTRA_DYNAMICMODALSUPERPOSITION.INP";
		public const string SestraPileReductionFileName = "SESTRA_PILE.INP";
		public const string SestraPileRetrackingFileName = "SESTRA_RETRACKING.INP";
		public const string FrameworkConstFileName = "Framework_const.jnl";
		public const string SoilInputFileName = "gensod.inp";
		public const string SpliceInputFileName = "splice.inp";
		public const string PileInputFileSuffix = "*T21.FEM";
		public const string UserManualFile = "doc\\FatigueManager_UM.pdf";
		public const string TutorialFatigueFile = "doc\\Examples\\FatigueAnalysis\\fatigue_Tutorial.pdf";
		public const string TutorialPileSoilFile = "doc\\Examples\\FatigueAnalysisWithPileSoil\\fatigueWithPileSoil_Tutorial.pdf";
		public const double DefaultGravity = -9.80665;
	    public SesamWindExtensionSetUp Model;

		private Dictionary<string, SesamWindExtensionSetUpWaveWindCombination> waveWindCombinationLookup;
		private SesamWindCloudClient client;
		private bool _safetyFactorIsOn;
		private DateTime _timeprev = DateTime.Now;
		private DateTime _time = DateTime.Now;

		public class SortAdorner : Adorner
		{
			private static readonly Geometry AscGeometry =
				Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

			private static readonly Geometry DescGeometry =
				Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");

			public ListSortDirection Direction { get; private set; }

			public SortAdorner(UIElement element, ListSortDirection dir)
				: base(element)
			{
				this.Direction = dir;
			}

			protected override void OnRender(DrawingContext drawingContext)
			{
				base.OnRender(drawingContext);

				// Columns narrower than 20 px do not draw the 10 px sort arrow.
				if (AdornedElement.RenderSize.Width < 20)
					return;

				// The arrow is placed 15 px from the right edge and centred vertically. It is 5 px
				// high, so for a 25 px high header it starts at y = 10.
				drawingContext.PushTransform(
					new TranslateTransform(
						AdornedElement.RenderSize.Width - 15,
						(AdornedElement.RenderSize.Height - 5) / 2));

				drawingContext.DrawGeometry(Brushes.Black, null,
											Direction == ListSortDirection.Ascending ? AscGeometry : DescGeometry);

				drawingContext.Pop();
			}
		}

		public MainWindowViewModel(string projectFolderPath, bool isDosMode)
		{
			IsDosMode = isDosMode;
			CommonConstructor(projectFolderPath, "SesamWindModel.xml", isDosMode, false);
		}

		public MainWindowViewModel(string projectFolderPath, string setupFileName, bool isDosMode)
		{
			IsDosMode = isDosMode;
			CommonConstructor(projectFolderPath, setupFileName, isDosMode, false);
		}

		public MainWindowViewModel(string projectFolder, string projectFile, bool isDosMode, bool createNew)
		{
			IsDosMode = isDosMode;
			CommonConstructor(projectFolder, projectFile, isDosMode, createNew);
		}

		public void CommonConstructor(string projectFolder, string projectFile, bool isDosMode, bool createNew)
		{
			IsDosMode = isDosMode;
			Log.InfoFormat(
				"{0} projectFolder: {1} projectFile: {2} isDosMode: {3} createNew: {4}", MethodBase.GetCurrentMethod(),
				projectFolder, projectFile, isDosMode, createNew);

			InitalizeDelegateCommands();
			InitalizeGetStartupValues();

			var setUpFileName = projectFile;
			if (createNew)
			{
				// New setup file names always end in ".xml". The check ignores case, so "a.XML" is
				// kept as it is.
				if (!projectFile.ToUpper().EndsWith(".XML"))
				{
					setUpFileName = Path.GetFileName(projectFile) + ".xml";
				}
				else
				{
					setUpFileName = Path.GetFileName(projectFile);
				}
				CreateNewProjectFolder(projectFolder);
				CreateEmptySetupFile(setUpFileName);
			}
			SetupFileName = setUpFileName;
			OpenProject(projectFolder, setUpFileName);
		}

		public MainWindowViewModel()
		{
			Log.Info(MethodBase.GetCurrentMethod());
		    // When auto-launch is on, the constructor opens the last project and returns, and the
		    // other setup steps run inside CommonConstructor.
		    if (AutoLaunchLastProject)
		    {
		        CommonConstructor(
		            Settings.Default.LastSelectedProjectFolder,
		            Path.GetFileName(Settings.Default.LastSelectedProjectFile), false, false);
		        return;
		    }
            InitalizeDelegateCommands();
            InitalizeGetStartupValues();
		    MainWindowFieldsEnabled = false;
		}

		private void InitalizeGetStartupValues()
		{
			GetSesamApplicationsInAvm(new List<string>
			{
				"Framework",
				"Sestra",
				"Splice",
				"Wajac",
			});

			DeveloperModeEnabled = Visibility.Collapsed;

			AvailableProjects = GetListOfLastUsedProjects();
			WindWaveCombinationNumber = 1;
			WaveWindCombinationProbability = 1;
			JobInCloud = false;

			MainWindowFieldsEnabled = true;
			ActualStatus = string.Format("Started MELVENIX Software Fatigue Manager V{0}",
				Assembly.GetExecutingAssembly().GetName().Version);
		}

		private void InitalizeDelegateCommands()
		{
			RunSelectedWindWaveCombinationsCommand = new DelegateCommand(RunSelectedWindWaveCombinations);
			RunSelectedWindWaveCombinationsCommandAzure = new DelegateCommand(RunSelectedWindWaveCombinationsInAzure);
			RunSelectedWindWaveCombinationsCommandAzureDevelopment =
				new DelegateCommand(RunSelectedWindWaveCombinationsInAzureDevelopment, CanRunSelectedWindWaveCombinations);
			SaveSetUpFileCommand = new DelegateCommand(SaveSetUpFile, CanRunSaveSetUpFileCommand);
			SaveReportCommand = new DelegateCommand(ShowSaveReportDialog, CanRunSaveReportCommand);
			OpenProjectFolderCommand = new DelegateCommand(OpenProjectFile, CanRunOpenProjectFolderCommand);
			CreateNewProjectCommand = new DelegateCommand(CreateNewProject, CanRunCreateNewProjectCommand);
			OpenRecentProjectCommand = new DelegateCommand(OpenRecentProject, CanRunOpenRecentProjectCommand);
			ConvertWindDataFilesCommand = new DelegateCommand(ConvertWindDataFiles, CanRunConvertWindDataFilesCommand);
			ConvertBladedDataFilesCommand = new DelegateCommand(ConvertBladedDataFiles, CanRunConvertBladedDataFiles);
			CopyWorkspaceToClipboardCommand = new DelegateCommand(CopyWorkspaceToClipboard, CanRunCopyWorkspaceToClipboardCommand);
			EditTextFileCommand = new DelegateCommand<string>(EditTextFile, CanRunEditTextFileCommand);
			PasteFromClipboardToWaveWindCombinationGridCommand = new DelegateCommand(PasteFromClipboardToWaveWindCombinationGrid,
				CanRunPasteFromClipboardToWaveWindCombinationGridCommand);
			BrowseFileCommand = new DelegateCommand<string>(BrowseFile, CanRunBrowseFileCommand);
			ImportFileCommand = new DelegateCommand<string>(ImportFile);
			EditFileCommand = new DelegateCommand<string>(EditFile, CanRunEditFileCommand);
			ReadResultCommand = new DelegateCommand(ReadResult, CanRunReadResultCommand);
			UseDefaultFramweworkJnlFileCommand = new DelegateCommand(UseDefaultFramweworkJnlFile, CanRunUseDefaultFramweworkJnlFileCommand);
			UseDefaultSestraStaticFileCommand = new DelegateCommand(UseDefaultSestraStaticFile, CanRunUseDefaultSestraStaticFileCommand);
			UseDefaultSestraDynamicFileCommand = new DelegateCommand(UseDefaultSestraDynamicFile, CanRunUseDefaultSestraDynamicFileCommand);
			UseDefaultSestraDynamicModalFileCommand = new DelegateCommand(UseDefaultSestraDynamicModalFile,
				CanRunUseDefaultSestraDynamicModalFileCommand);
			UseDefaultSestraPileReductionFileCommand = new DelegateCommand(UseDefaultSestraPileReductionFile,
				CanRunUseDefaultSestraPileReductionFileCommand);
			UseDefaultSestraPileRetrackingFileCommand = new DelegateCommand(UseDefaultSestraPileRetrackingFile,
				CanRunUseDefaultSestraPileRetrackingFileCommand);
			UseDefaultWajacInpFileCommand = new DelegateCommand(UseDefaultWajacInpFile, CanRunUseDefaultWajacInpFileCommand);
			SelectWindFileCommand = new DelegateCommand(SelectWindFile, CanRunSelectWindFileCommand);
			SelectResultsInputFileCommand = new DelegateCommand(SelectResultsInputFile, CanRunSelectResultsInputFileCommand);

			XtractCommand = new DelegateCommand(RunXtract, CanRunXtractCommand);
			FrameworkCommand = new DelegateCommand(RunFramework, CanRunFrameworkCommand);
			ShowDetailedDamageWindowCommand = new DelegateCommand(ShowDetailedDamageWindow, CanRunShowDetailedDamageWindowCommand);
			CanRunSpliceCommand = new DelegateCommand(RunSpliceCommand, CanRunCanRunSpliceCommand);
			ViewLogCommand = new DelegateCommand(ViewLog, CanRunViewLogCommand);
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
			UndoDeleteWaveWindCombinationsCommand = new DelegateCommand(UndoDeleteWaveWindCombinations,
				CanRunUndoDeleteWaveWindCombinationsCommand);
			Log.Debug("Initialized Commands");
		}

		public List<string> RemoveFoldersForFirstItemInList(List<string> projectsAccessed)
		{
			try
			{
				if (projectsAccessed != null)
				{
					// Only the first entry is shortened to its file name, so the current project
					// appears by name and the older entries keep their full paths. A null list is
					// returned unchanged, and an empty list raises ArgumentOutOfRangeException,
					// which is caught.
					var spllittedOnSlashes = projectsAccessed[0].Split('\\');
					projectsAccessed[0] = spllittedOnSlashes[spllittedOnSlashes.Length - 1];
				}
				return projectsAccessed;
			}
			catch (ArgumentOutOfRangeException)
			{
				return projectsAccessed;
			}
		}

	    private ObservableCollection<SesamWindExtensionSetUpWaveWindCombination> PropertyWaveWindCombinations;

	    public ObservableCollection<SesamWindExtensionSetUpWaveWindCombination> WaveWindCombinations
		{
			get
			{
			    if (PropertyWaveWindCombinations == null)
			    {
			        PropertyWaveWindCombinations = new ObservableCollection<SesamWindExtensionSetUpWaveWindCombination>();
                    PropertyWaveWindCombinations.CollectionChanged += listWaveWindCombinations_CollectionChanged;
			    }
			    return PropertyWaveWindCombinations;
			}
		}

		private void listWaveWindCombinations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		    // Only removals are written back to the model. Removing rows is what triggers the
		    // folder rename and the undo list entry.
		    if (e.Action == NotifyCollectionChangedAction.Remove)
		    {
				UpdateModelWithWaveWindCombinationPartFromGrid();
		    }
			OnPropertyChanged(() => NumberOfWindWaveCombinations);
		}

		public List<string> GetListOfLastUsedProjects()
		{
			List<string> lastUsedProjectList = new List<string>();
			try
			{
				Log.Debug(MethodBase.GetCurrentMethod());
				// Distinct keeps the first occurrence of each path. Since new projects are
				// inserted at index 0, this keeps the most recent one.
				List<string> reversList = Settings.Default.LastUsedProjects.Cast<string>().Distinct().ToList();
				int j = 1;
			    string actualDir = Directory.GetCurrentDirectory();
				// File.Exists is called on each stored project path. The working directory is
				// moved to the temp folder meanwhile and restored afterwards.
				Directory.SetCurrentDirectory(Path.GetTempPath()); // Cannot set current directory to hard disk when the file is not on hard disk.
				foreach (var projectFile in reversList)
				{
					if (File.Exists(projectFile))
					{
						// At most 8 existing projects are kept. Because j grows only for files
						// that exist, missing entries do not use up slots.
						if (j < 9)
						{
							lastUsedProjectList.Add(projectFile);
						}
						j++;
					}
				}
                Directory.SetCurrentDirectory(actualDir);
				var scTemp = new StringCollection();
				scTemp.AddRange(lastUsedProjectList.ToArray());
				Settings.Default.LastUsedProjects = scTemp;
				Settings.Default.Save();
				return lastUsedProjectList;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return lastUsedProjectList;
			}
		}

		public void SetUpInternalNodeNrAndExternalNodeName()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			if (ProjectFolderPath == null || StructureFile == null ||
				!File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
			{
				return;
			}

			try
			{
				if (IsWindNodeNrMode)
				{
					InternalNodeNr = FEMFileHelper.Nodes.GetInternalNodeNameBasedOnExternalNodeName(
						Path.Combine(ProjectFolderPath, StructureFile), WindForceNode);
					Log.InfoFormat("ExternalNode {0} => InternalNode {1}", WindForceNode, InternalNodeNr);
				}
				else
				{
					Vector3D vector = ConvertFromStringToVector(WindForceNodeCoordinates);
					Log.InfoFormat("SetInternalNodeNrAndNodeName({0}, {1}, {2}, anArssifToolWind);", vector.X, vector.Y, vector.Z);

					SetInternalNodeNrAndNodeName(vector);
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		private void SetInternalNodeNrAndNodeName(Vector3D vector)
		{
			Log.InfoFormat("{0} vector: {1}, {2}, {3}", MethodBase.GetCurrentMethod(), vector.X, vector.Y, vector.Z);

			InternalNodeNr =
				FEMFileHelper.Nodes.FindInternalNodeClosestToThisCoordinate(Path.Combine(ProjectFolderPath, StructureFile),
					vector.X, vector.Y, vector.Z);
			Log.InfoFormat("InternalNodeNr: {0} based on Point: {1}, {2}, {3}", InternalNodeNr, vector.X, vector.Y, vector.Z);
		}

		public ICommand RunSelectedWindWaveCombinationsCommand { get; private set; }

		public ICommand RunSelectedWindWaveCombinationsCommandAzure { get; private set; }

		public ICommand RunSelectedWindWaveCombinationsCommandAzureDevelopment { get; private set; }

		public bool ReadyToStartNewProcessEnabled
		{
			get { return CanRunSelectedWindWaveCombinations(); }
		}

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
				StartProcessingButtonToolTipText = "Please specify wave/wind combinations.";
				return false;
			}
			// A selected combination that has a direct result file and Framework turned on is
			// enough to run, even without a structure model.
			if (WaveWindCombinationProbabilityWithDirectResultInputFileIsSelected() && ShallRunFramework)
			{
				return true;
			}
			if (string.IsNullOrEmpty(StructureFile) && !ShallRunFramework)
			{
				StartProcessingButtonToolTipText = "Please specify Structural Model in the Global Settings.";
				return false;
			}
			if (WaveWindCombinationsDoesNotContainDirectResultFiles() && !File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
			{
				StartProcessingButtonToolTipText = "Structural Model file '" + StructureFile + "' not found.";
				return false;
			}
			if (tasksInExecution.Count > 0)
			{
			    StartProcessingButtonToolTipText = "One or more analyses are ongoing.";
                return false;
			}
			return true;
		}

		private string PropertyStartProcessingButtonToolTipText;

		public string StartProcessingButtonToolTipText
		{
			get { return PropertyStartProcessingButtonToolTipText; }
			set
			{
				PropertyStartProcessingButtonToolTipText = value;
				OnPropertyChanged(() => StartProcessingButtonToolTipText);
			}
		}

		public bool WaveWindCombinationsDoesNotContainDirectResultFiles()
		{
			foreach (var combination in WaveWindCombinations)
			{
				if (!string.IsNullOrEmpty(combination.ResultInputFile) && combination.Selected)
					return false;
			}
			return true;
		}

		private bool WaveWindCombinationProbabilityWithDirectResultInputFileIsSelected()
		{
			foreach (
				SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
			{
				if (combination.Selected && !string.IsNullOrEmpty(combination.ResultInputFile))
				{
					return true;
				}
			}
			return false;
		}

		public void RunSelectedWindWaveCombinations()
		{
			RunAllParallell(true);
			OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
		}

		/// <summary>
		/// Check that input files exists. If not: Copy template and set them to default.
		/// The bool values like RunMerger can be true, but it is not enabaled for analysis if Framework does not shall run.
		/// </summary>
		public void CheckThatInputFilesExists()
		{
			if (CanRunUseDefaultWajacInpFileCommand() && !File.Exists(Path.Combine(ProjectFolderPath, WajacConstFileName)))
			{
				UseDefaultWajacInpFile();
			}

			if (DoQuasiStaticAnalysisWithoutPileSoil && !File.Exists(Path.Combine(ProjectFolderPath, SestraQuasiStaticFileName)))
			{
				UseDefaultSestraStaticFile();
			}

			if (ShallRunSplice && !File.Exists(Path.Combine(ProjectFolderPath, SestraPileReductionFileName)))
			{
				UseDefaultSestraPileReductionFile();
			}

			if (ShallRunSplice && !File.Exists(Path.Combine(ProjectFolderPath, SestraPileRetrackingFileName)))
			{
				UseDefaultSestraPileRetrackingFile();
			}

			if (DoDynamicAnalysis & !File.Exists(Path.Combine(ProjectFolderPath, SestraDynamicFileName)))
			{
				UseDefaultSestraDynamicFile();
			}

			if (DoDynamicAnalysisModalSuperposition
				& !File.Exists(Path.Combine(ProjectFolderPath, SestraDynamicModalFileName)))
			{
				UseDefaultSestraDynamicModalFile();
			}

			if (CanRunUseDefaultFramweworkJnlFileCommand()
				& !File.Exists(Path.Combine(ProjectFolderPath, FrameworkConstFileName)))
			{
				UseDefaultFramweworkJnlFile();
			}
		}

		public string AzureUserName
		{
			get { return Settings.Default.LastUsedCloudUsername; }
			set
			{
				Settings.Default.LastUsedCloudUsername = value;
				Settings.Default.Save();
			}
		}

		private SecureString AzurePassword { get; set; }

		public void RunSelectedWindWaveCombinationsInAzure()
		{
			ShowAzureWindow(ProjectFolderPath, false);
		}

		public void RunSelectedWindWaveCombinationsInAzureDevelopment()
		{
			ShowAzureWindow(ProjectFolderPath, true);
		}

		public bool JobInCloud { get; set; }

		/// <summary>
		/// Checks the cloud credentials. Verify against the Cloud Client API that the credentials are valid, and do
		/// the analysis job
		/// </summary>
		/// <returns></returns>
		private bool CheckCredentialsAndRun()
		{
			if (!string.IsNullOrEmpty(AzureUserName) &&
				AzurePassword != null)
			{
				try
				{
					ActualStatus = string.Format("Verifying credentials...");

					// A job is sent only when the client confirms the login. Otherwise this
					// returns false with no message beyond the status.
					if (client.IsAuthenticated())
					{
						ActualStatus = string.Format("Sending job...");
						RunAllInAzure(true);
						return true;
					}
				}
				catch (Exception e)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
					ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), e);
				}
			}
			return false;
		}

		/// <summary>
		/// Define analysis jobs, and put them on the queue for the client and the Sesam Cloud
		/// </summary>
		/// <param name="selectedOnly"></param>
		public bool RunAllInAzure(bool selectedOnly)
		{
		    try
		    {
                Cursor.Current = Cursors.WaitCursor;
                if (tasksInExecution != null)
                {
                    tasksInExecution.Clear();
                }
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                var loadCasesList = new List<SesamWindLoadcase>();
                CompletedExecutions = 0;
                Log.InfoFormat("RunAllInAzure selectedOnly: {0}", selectedOnly);
                foreach (var combination in Model.WaveWindCombination)
                {
                    if (!selectedOnly || combination.Selected)
                    {
                        combination.Progress = 5;
                        combination.JobStatus = "Scheduled...";
                        var execModelCombination = CreateExecutionModelCombination(
                            Model.ProjectSettings,
                            combination);

                        if (execModelCombination != null)
                        {
                            loadCasesList.Add(execModelCombination);

                            var taskDefinition = WindAnalysisJob.TaskDefinitions[0];

                            var t = new WindAnalysisJob(taskDefinition, combination.UniqueId, execModelCombination)
                            {
                                SupressEvents = true
                            };

                            t.PropertyChanged += analysisJob_PropertyChanged;

                            if (tasksInExecution != null)
                                tasksInExecution.Add(combination.UniqueId, t);

                            // Old intermediate outputs are cleared before the job is sent, so
                            // stale files from an earlier run cannot be taken as new results.
                            RemoveAllFilesExceptSinAndSifFromDirectory(Path.Combine(ProjectFolderPath, combination.UniqueId));
                        }
                    }
                }
                // The count is taken only after every selected combination has been registered.
                // The polling loop uses this number as its exit target.
                StartedExcecutions = tasksInExecution.Count;
                if (tasksInExecution != null && tasksInExecution.Count > 0)
                {
                    ActualStatus = string.Format("Sending selected analyses to Sesam Cloud...");

                    var tasks = this.tasksInExecution.Values.ToArray();

                    client.SubmitJob(loadCasesList, tasksInExecution.Values.ToList<WindAnalysisJob>(),
                        new GALDALOR.Sesam.Wind.CloudData.Context()
                        {
                            AccumulateResultsYears = AccumulateResultsYears,
                            NumberOfOccurrences = 0,
                            PropertyProbabilityMode = PropertyProbabilityMode,
                            SumOfOccurrences = GetSumOfOccurrences()
                        });

                    JobInCloud = true;
                    ActualStatus = string.Format("Processing {0} wave/wind combinations in Sesam Cloud.", tasksInExecution.Count);

                    // This must be captured here on the UI thread. Inside the task,
                    // SynchronizationContext.Current would not be the UI context.
                    SynchronizationContext sc = SynchronizationContext.Current;

                    // This task polls every job until all of them are Complete, Faulted or
                    // Cancelled. FlushLatestEvent is marshalled to the captured UI context through
                    // Send, so the job's events and the grid updates run on the UI thread while
                    // this loop runs in the background.
                    Task t1 = new Task(() =>
                    {
                        // This is read once at the start. The loop exits only when exactly this
                        // many jobs are in a terminal state, so it depends on StartedExcecutions
                        // not changing while it polls.
                        var numberOfTasks = StartedExcecutions;
                        int numberOfCompleteEvents;
                        do
                        {
                            numberOfCompleteEvents = 0;
                            foreach (var task in tasks)
                            {
                                var currentTask = task;
                                SendOrPostCallback startProcessAction = o =>
                                {
                                    currentTask.FlushLatestEvent();
                                };

                                sc.Send(startProcessAction, null);

                                if (currentTask.JobState == TaskExecutionJobState.Complete ||
                                    currentTask.JobState == TaskExecutionJobState.Faulted ||
                                    currentTask.JobState == TaskExecutionJobState.Cancelled)
                                {
                                    numberOfCompleteEvents++;
                                }
                            }

                        } while (numberOfCompleteEvents != numberOfTasks);
                    }

                    );
                    t1.Start();
                }
            }
            catch (Exception e)
            {
                // On any failure the stored cloud credentials are dropped and the job table is
                // emptied, so the user has to log in again and the run buttons become enabled
                // again.
                ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), e);
                AzureUserName = string.Empty;
                AzurePassword = null;

                if (tasksInExecution != null)
                {
                    tasksInExecution.Clear();
                }
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                return false;
            }
            finally
            {
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                Cursor.Current = Cursors.Default;
            }
			return true;
		}

        /// <summary>
        /// This shows the cloud client window, and informs and authenticates the user with ther cloud service
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="runInDevelopment"></param>
        public void ShowAzureWindow(string workspace, bool runInDevelopment)
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			// The project must be claimed before the cloud dialog opens, and it is saved so the
			// uploaded file list matches the disk.
			if (!FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			SaveSetUpFile();
			try
			{
				// Any earlier client is closed before a new one is made for the chosen
				// environment.
				if (client != null)
					client.Close();

			    client = new SesamWindCloudClient(runInDevelopment);
				var azureViewModel = new AzureWindow(client, workspace, AzureUserName,
					AzurePassword, 
                    CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(this.ProjectFolderPath, SetupFileName, Model, false));
				var foo = azureViewModel.ShowDialog();

				if (foo == true)
				{
					AzureUserName = azureViewModel.AzureViewModel.LoginName;
					AzurePassword = azureViewModel.AzureViewModel.Password;

					CheckCredentialsAndRun();
				}
				else
				{
					AzureUserName = azureViewModel.AzureViewModel.LoginName;
					AzurePassword = azureViewModel.AzureViewModel.Password;
				}
			}
			catch (Exception e)
			{
				ActualStatus = string.Format("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e.Message);
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
			}
		}

        public void CloseCloudClient()
	    {
	        if (client != null)
                client.Close();
	    }

		private Visibility PropertyDeveloperModeEnabled;

		public Visibility DeveloperModeEnabled
		{
			get { return PropertyDeveloperModeEnabled; }
			set
			{
				PropertyDeveloperModeEnabled = value;
				OnPropertyChanged(() => DeveloperModeEnabled);
			}
		}

		private bool PropertyDeleteIntermediateFiles;

		public bool DeleteIntermediateFiles
		{
			get { return PropertyDeleteIntermediateFiles; }
			set
			{
				PropertyDeleteIntermediateFiles = value;
				Settings.Default.DeleteIntermediateFiles = value;
				Settings.Default.Save();
				OnPropertyChanged(() => DeleteIntermediateFiles);
			}
		}

		private bool PropertyMainWindowFieldsEnabled;

		public bool MainWindowFieldsEnabled
		{
			get { return PropertyMainWindowFieldsEnabled; }
			set
			{
				if (PropertyMainWindowFieldsEnabled == value)
					return;
				PropertyMainWindowFieldsEnabled = value;
				OnPropertyChanged(() => MainWindowFieldsEnabled);
			}
		}

		private int PropertyInternalNodeNr = 1;

		private bool PropertyIsWindNodeNrMode;

		public bool IsWindNodeNrMode
		{
			get { return PropertyIsWindNodeNrMode; }
			set
			{
				PropertyIsWindNodeNrMode = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.UseWindForceNodeNumberAndNotCoordinates = PropertyIsWindNodeNrMode;
				if (IsWindNodeCoordMode != !value)
					IsWindNodeCoordMode = !value;

				SetUpInternalNodeNrAndExternalNodeName();
				OnPropertyChanged(() => IsWindNodeNrMode);
			}
		}

		private bool PropertyAccumulatedTimeInUse;

		public bool AccumulatedTimeInUse
		{
			get { return PropertyAccumulatedTimeInUse; }
			set
			{
				PropertyAccumulatedTimeInUse = value;
				OnPropertyChanged(() => AccumulatedTimeInUse);
			}
		}

		private bool PropertyWindNodeCoordMode;

		public bool IsWindNodeCoordMode
		{
			get { return PropertyWindNodeCoordMode; }
			set
			{
				PropertyWindNodeCoordMode = value;
				if (IsWindNodeNrMode != !value)
					IsWindNodeNrMode = !value;

				SetUpInternalNodeNrAndExternalNodeName();

				OnPropertyChanged(() => IsWindNodeCoordMode);
			}
		}

		public bool ShallShowWorstResultsForEachNode
		{
			get { return Settings.Default.LastUsedShallShowWorstResultsForEachNode; }
			set
			{
				if (Settings.Default.LastUsedShallShowWorstResultsForEachNode == value)
					return;
				Settings.Default.LastUsedShallShowWorstResultsForEachNode = value;
				OnPropertyChanged(() => ShallShowWorstResultsForEachNode);
			}
		}

		public double LowestResultBoundaryValue
		{
			get { return Settings.Default.LastUsedLowestResultBoundaryValue; }
			set
			{
				if (Math.Abs(Settings.Default.LastUsedLowestResultBoundaryValue - value) < 0.0000001)
					return;
				Settings.Default.LastUsedLowestResultBoundaryValue = value;
				OnPropertyChanged(() => LowestResultBoundaryValue);
			}
		}

		public bool UseBoundaryValue
		{
			get { return Settings.Default.LastUsedUseBoundaryValue; }
			set
			{
				if (Settings.Default.LastUsedUseBoundaryValue == value)
					return;
				Settings.Default.LastUsedUseBoundaryValue = value;
				OnPropertyChanged(() => UseBoundaryValue);
			}
		}

		public ICommand ReadResultCommand { get; private set; }

		public void ReadResult()
		{
			Cursor.Current = Cursors.WaitCursor;
			Log.Debug(MethodBase.GetCurrentMethod());
			SetUpInternalNodeNrAndExternalNodeName();
			if (ResultsTable != null)
				ResultsTable.Clear();

			SummaryOfResults();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// These decide which buttons are graphically "Enabled" (true) and "Disabled" (false).
		/// </summary>
		/// <returns></returns>
		public bool CanRunReadResultCommand()
		{
			return true;
		}

		public bool FrameworkVersionOkForPileSoil()
		{
			try
			{
				var version = new Version(FrameworkVersionNumberFromAvm());
				var version366 = new Version("3.6.6");
				// Pile/soil needs Framework 3.6.6 or newer. A version string that cannot be parsed
				// counts as too old.
				return version >= version366;
			}
			catch (Exception e)
			{
				Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), e);
				return false;
			}
		}

		private void ShowStatusOfResultCalculationInActualStatus(SesamWindDamageResults.SesamWindDamageResults damageXml)
		{
			if (damageXml.Beam != null)
			{
				ActualStatus = "Showing " + ResultsTable.Count + " results of " + damageXml.Beam.Length + " Beams/Members.";
			}
			if (_safetyFactorIsOn)
			{
				ActualStatus +=
					"\tThe fatigue safety factor is turned on, results may looks strange because of this. Please read the framework user manual to find more information.";
			}
		}

		public void SummaryOfResults()
		{
			if (Model.WaveWindCombination != null)
			{
				SesamWindDamageResults.SesamWindDamageResults damageXml = CalculateSummaryOfResults();
				ResultsTable = ShowDamageResultsTable(damageXml, ShallShowWorstResultsForEachNode, UseBoundaryValue,
					LowestResultBoundaryValue);
				ShowStatusOfResultCalculationInActualStatus(damageXml);
			}
		}

		public SesamWindDamageResults.SesamWindDamageResults CalculateSummaryOfResults()
		{
			var damageResults = new SesamWindDamageResults.SesamWindDamageResults();
			double sumOfOccurrences;
			foreach (SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
			{
				// This is the sum over all combinations, selected or not, so each result is
				// weighted against the whole set.
				sumOfOccurrences = GetSumOfOccurrences();
				if (combination.Selected)
				{
					string resultFile = GetFrameworkResultFileName(combination);
					if (resultFile != null && File.Exists(Path.Combine(ProjectFolderPath, combination.UniqueId, resultFile)))
					{
						try
						{
							var fileName = Path.Combine(ProjectFolderPath, combination.UniqueId);

							// Keep reading the file if it is locked.
							var numberOfTries = 1;
							if (IsDosMode)
								numberOfTries = 60;
							for (int i = 0; i < numberOfTries; i++)
							{
								if (DamageRusultsManager.ReadResults(resultFile,
									combination.NumberofOccurrences,
									sumOfOccurrences,
									fileName,
									FatigueHelper.Timing.GetRealSimulationLength(Model.ProjectSettings.SeastatsSimulationLength, combination.OffsetTime, combination.FatigueStopTime),
									combination.WindSpeed,
									combination.WindDirection,
									combination.MainWaveDirection,
									combination.WaveHeight,
									combination.ZeroCrossingPeriod,
									Model.ProjectSettings.ProbabilityMode,
									Model.ProjectSettings.AccumulationTime,
									ref _safetyFactorIsOn,
									ref damageResults))
								{
									break;
								}
								ActualStatus = "Warning: Problem reading file " + Path.Combine(fileName, resultFile);
								if (IsDosMode)
								{
									Thread.Sleep(1000); // Sleep 1 seconds. Try again.
								}
							}
						}
						catch (Exception ex)
						{
							Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
							ActualStatus = ex.Message;
						}
					}
					else
					{
						ActualStatus = "No result file found in folder: " + combination.UniqueId;
					}
				}
			}
			return damageResults;
		}

		public string GetFrameworkResultFileName(SesamWindExtensionSetUpWaveWindCombination combination)
		{
			try
			{
				return GALDALOR.Sesam.Wind.Helpers.FileHelper.GetFrameworkOutPutFileSin(Path.Combine(ProjectFolderPath, combination.UniqueId));
			}
			catch (Exception e)
			{
				Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), e);
			}
			return null;
		}

		public double GetSumOfOccurrences()
		{
			Log.Debug(MethodBase.GetCurrentMethod());

			double returnValue = 0;
			foreach (SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
			{
				// NumberofOccurrences is added as given. A set of 0, 3 and 7 gives 10.
				returnValue += combination.NumberofOccurrences;
			}
			return returnValue;
		}

		public ICommand UseDefaultWajacInpFileCommand { get; private set; }

		public bool CanRunUseDefaultWajacInpFileCommand()
		{
			return true;
		}

		public void UseDefaultWajacInpFile()
		{
			try
			{
				if (ProjectFolderPath != null)
				{
					string dest = Path.Combine(ProjectFolderPath, WajacConstFileName);
                    GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteFileIfExists(dest);
				    WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(ProjectFolderPath, WajacConstFileName);
					ActualStatus = "Wajac input file WAJAC.INP set to default.";
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in {0}: {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = ex.ToString();
			}
		}

		public ICommand UseDefaultSestraStaticFileCommand { get; private set; }

		public bool CanRunUseDefaultSestraStaticFileCommand()
		{
			return true;
		}

		public void UseDefaultSestraStaticFile()
		{
			CopySestraFileFromTemplate(SestraQuasiStaticFileName);
		}

		public ICommand UseDefaultSestraDynamicFileCommand { get; private set; }

		public bool CanRunUseDefaultSestraDynamicFileCommand()
		{
			return true;
		}

		public void UseDefaultSestraDynamicFile()
		{
			CopySestraFileFromTemplate(SestraDynamicFileName);
		}

		public ICommand UseDefaultSestraDynamicModalFileCommand { get; private set; }

		public bool CanRunUseDefaultSestraDynamicModalFileCommand()
		{
			return true;
		}

		public void UseDefaultSestraDynamicModalFile()
		{
			CopySestraFileFromTemplate(SestraDynamicModalFileName);
		}

		public ICommand UseDefaultSestraPileReductionFileCommand { get; private set; }

		public bool CanRunUseDefaultSestraPileReductionFileCommand()
		{
			return true;
		}

		public void UseDefaultSestraPileReductionFile()
		{
			CopySestraFileFromTemplate(SestraPileReductionFileName);
		}

		public ICommand UseDefaultSestraPileRetrackingFileCommand { get; private set; }

		public bool CanRunUseDefaultSestraPileRetrackingFileCommand()
		{
			return true;
		}

		public void UseDefaultSestraPileRetrackingFile()
		{
			CopySestraFileFromTemplate(SestraPileRetrackingFileName);
		}

		public void CopySestraFileFromTemplate(string sestraInputFile)
		{
			if (ProjectFolderPath != null)
			{
				if (SestraInputCreator.InputFile.SetInputFileToDefault(ProjectFolderPath, sestraInputFile))
				{
					ActualStatus = "Sestra input file " + sestraInputFile + " set to default.";
				}
				else
				{
					ActualStatus = "Could not set sestra file " + sestraInputFile + " to default.";
				}
			}
		}

		public ICommand UseDefaultFramweworkJnlFileCommand { get; private set; }

		public bool CanRunUseDefaultFramweworkJnlFileCommand()
		{
			return true;
		}

		public void UseDefaultFramweworkJnlFile()
		{
			var dest = Path.Combine(ProjectFolderPath, FrameworkConstFileName);
            GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteFileIfExists(dest);
			var combination = new SesamWindLoadcase
			{
				ProjectDirectory = ProjectFolderPath,
				FrameworkJournalFile = FrameworkConstFileName
			};
			GALDALOR.Sesam.Wind.Helpers.FileHelper.CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(combination);
			ActualStatus = "Framework input file Framework_const.jnl to default.";
		}

		private static List<DamageResultsTableRow> ShowDamageResultsTable(SesamWindDamageResults.SesamWindDamageResults damageXml,
			bool showWorstDamageOnly, bool useBoundaryValue, double boundaryValue)
		{
			List<DamageResultsTableRow> resultFromXml = new List<DamageResultsTableRow>();
			if (damageXml.Beam != null)
			{
				foreach (SesamWindDamageResults.SesamWindDamageResultsBeam beam in damageXml.Beam)
				{
					if (beam.Joint != null)
					{
						foreach (SesamWindDamageResults.SesamWindDamageResultsBeamJoint joint in beam.Joint)
						{
							if (showWorstDamageOnly)
							{
								AddPositonsWithWorstDamageOnlyToTable(useBoundaryValue, boundaryValue, beam, joint,
									ref resultFromXml);
							}
							else
							{
								AddAllPositionsToTable(useBoundaryValue, boundaryValue, beam, joint, ref resultFromXml);
							}
						}
					}
				}
			}
			// The list is sorted twice, first by position number descending and then by damage
			// descending. List.Sort is not stable, so the first sort does not reliably set the
			// order of rows with equal damage.
			resultFromXml.Sort((p1, p2) => p2.PositionNr.CompareTo(p1.PositionNr));
			// The final order puts the highest damage first. For example, damage values 0.2, 0.9
			// and 0.5 appear as 0.9, 0.5, 0.2.
			resultFromXml.Sort((p1, p2) => p2.DamageData.CompareTo(p1.DamageData));
			return resultFromXml;
		}

		public static void AddAllPositionsToTable(bool useBoundaryValue, double boundaryValue,
			SesamWindDamageResults.SesamWindDamageResultsBeam beam,
			SesamWindDamageResults.SesamWindDamageResultsBeamJoint joint, ref List<DamageResultsTableRow> resultFromXml)
		{
			foreach (SesamWindDamageResults.SesamWindDamageResultsBeamJointPosition position in joint.Position)
			{
				foreach (SesamWindDamageResults.SesamWindDamageResultsBeamJointPositionHotspot hotspot in position.Hotspot)
				{
					// With the boundary on, hotspots whose damage is below boundaryValue are
					// dropped. Equal values are kept.
					if (!useBoundaryValue || hotspot.DamageSum >= boundaryValue)
					{
						resultFromXml.Add(DamageResultsTableRow.GenerateTableRow(joint, position, hotspot, beam));
					}
				}
			}
		}

		private static void AddPositonsWithWorstDamageOnlyToTable(bool useBoundaryValue, double boundaryValue,
			SesamWindDamageResults.SesamWindDamageResultsBeam beam,
			SesamWindDamageResults.SesamWindDamageResultsBeamJoint joint, ref List<DamageResultsTableRow> resultFromXml)
		{
		    // The start value is below any real damage sum, so the first hotspot that passes the
		    // boundary filter is always picked. Among equal maxima the first one wins.
		    var maxValue = -10000.0;
			SesamWindDamageResults.SesamWindDamageResultsBeamJointPosition selectedPosition =
				null;
			SesamWindDamageResults.SesamWindDamageResultsBeamJointPositionHotspot selectedHotspot = null;
			foreach (SesamWindDamageResults.SesamWindDamageResultsBeamJointPosition position in joint.Position)
			{
				foreach (SesamWindDamageResults.SesamWindDamageResultsBeamJointPositionHotspot hotspot in position.Hotspot)
				{
					if (!useBoundaryValue || hotspot.DamageSum >= boundaryValue)
					{
						if (hotspot.DamageSum > maxValue)
						{
							maxValue = hotspot.DamageSum;
							selectedHotspot = hotspot;
							selectedPosition = position;
						}
					}
				}
			}
			// If no hotspot passes the boundary filter, no row is added for this joint.
			if (selectedHotspot != null && selectedPosition != null)
				resultFromXml.Add(DamageResultsTableRow.GenerateTableRow(joint, selectedPosition, selectedHotspot, beam));
		}

		public ICommand SaveSetUpFileCommand { get; private set; }

		public bool CanRunSaveSetUpFileCommand()
		{
			return Directory.Exists(ProjectFolderPath);
		}

		/// <summary>
		/// Save Setup file. If project file is empty, save new project.
		/// </summary>
		public void SaveSetUpFile()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			if (!MainWindowFieldsEnabled)
			{
				return;
			}

			if (!FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			// The model is written only when a project file is set. The purge of deleted folders
			// below still runs either way.
			if (ProjectFile != "")
			{
			    UpdateModelAndSetupFile(ProjectFile);
			}

			// Remove folders with exccess jobs. Save setupfile can be run from GUI or from the Wind Cloud client. Therefore, it is natural to store the delete jobs until this function is run.
			DeleteDeletedWaveWindCombinationsAndEmptyUndoStack();
		    Settings.Default.Save();
		}

		public ICommand SelectWindFileCommand { get; private set; }

		/// <summary>
		/// Enable this button when the selected wave/wind combination folder exists and the selected/hoghlighted row in the grid contains a valid value.
		/// </summary>
		/// <returns></returns>
		public bool CanRunSelectWindFileCommand()
		{
			return Directory.Exists(ProjectFolderPath) && SelectedWaveWindCombination != null;
		}

		/// <summary>
		/// Let the user select the wind file to use for the actual wave/wind combination
		/// </summary>
		public void SelectWindFile()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			string latestFolder = Directory.Exists(Settings.Default.LastUsedWindFileFolder)
				? Settings.Default.LastUsedWindFileFolder
				: ProjectFolderPath;
			Settings.Default.LastUsedWindFileFolder = latestFolder;
			Log.DebugFormat("Settings: {0}, Selected: {1}", Settings.Default.LastUsedWindFileFolder, latestFolder);
			var windOpenFileDialog = new OpenFileDialog
			{
				Filter = Resources.WindfileFileFilterPattern,
				InitialDirectory = latestFolder,
				CheckFileExists = true
			};
			if (windOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				SetThisFileAsWindFileForTheSelectedWaveWindCombination(windOpenFileDialog.FileName);
			}
		}

		/// <summary>
		/// Get the filepath of the Windfile, and sets it to be the windfile for the selected wave/wind combination
		/// </summary>
		/// <param name="fullPath"></param>
		public void SetThisFileAsWindFileForTheSelectedWaveWindCombination(string fullPath)
		{
			try
			{
				string fileName = Path.GetFileName(fullPath);
				if (fileName != null)
				{
					string copyFile = Path.Combine(ProjectFolderPath, fileName);
					Settings.Default.LastUsedWindFileFolder = Path.GetDirectoryName(fullPath);
					string originalFile = fullPath;
                    FileHelper.ReplaceTargetFileWithSourceFile(originalFile, copyFile);
					if (SelectedWaveWindCombination != null)
					{
						SelectedWaveWindCombination.ResultInputFile = "";
						SelectedWaveWindCombination.WindInputFile = fileName;
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in {0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand SelectResultsInputFileCommand { get; private set; }

		/// <summary>
		/// Enable this button when the selected wave/wind combination folder exists and the selected/hoghlighted row in the grid contains a valid value.
		/// </summary>
		/// <returns></returns>
		public bool CanRunSelectResultsInputFileCommand()
		{
			return Directory.Exists(ProjectFolderPath) && SelectedWaveWindCombination != null;
		}

		/// <summary>
		/// Let the user select the result file to use for the actual wave/wind combination
		/// </summary>
		public void SelectResultsInputFile()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			string latestFolder = Directory.Exists(Settings.Default.LastUsedWindFileFolder)
				? Settings.Default.LastUsedWindFileFolder
				: ProjectFolderPath;
			Settings.Default.LastUsedWindFileFolder = latestFolder;
			Log.DebugFormat("Settings: {0}, Selected: {1}", Settings.Default.LastUsedWindFileFolder, latestFolder);
			var windOpenFileDialog = new OpenFileDialog
			{
				Filter = Resources.ResultFileFilterPattern,
				InitialDirectory = latestFolder,
				CheckFileExists = true
			};
			if (windOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				SetThisFileAsResultFileAndImportTheFileToProjectFolder(windOpenFileDialog.FileName);
			}
		}

		/// <summary>
		/// Import the result file into the project folder and use it for the selected wave/wind combination
		/// </summary>
		/// <param name="fullPath"></param>
		public void SetThisFileAsResultFileAndImportTheFileToProjectFolder(string fullPath)
		{
			try
			{
				string fileName = Path.GetFileName(fullPath);
				if (fileName != null)
				{
					string copyFile = Path.Combine(ProjectFolderPath, fileName);
					Settings.Default.LastUsedWindFileFolder = Path.GetDirectoryName(fullPath);
					string originalFile = fullPath;
					if (originalFile != copyFile)
                    {
                        FileHelper.ReplaceTargetFileWithSourceFile(originalFile, copyFile);
					}
					if (SelectedWaveWindCombination != null)
					{
						SelectedWaveWindCombination.ResultInputFile = fileName;
						SelectedWaveWindCombination.WindInputFile = "";
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in {0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand CanRunSpliceCommand { get; private set; }

		public bool CanRunCanRunSpliceCommand()
		{
			OnPropertyChanged(() => PileInputFile);
			OnPropertyChanged(() => SoilInputFile);
			OnPropertyChanged(() => SpliceInputFile);
			return File.Exists(Path.Combine(ProjectFolderPath, PileInputFile)) &&
			       File.Exists(Path.Combine(ProjectFolderPath, SoilInputFile)) &&
			       File.Exists(Path.Combine(ProjectFolderPath, SpliceInputFile));
		}

		/// <summary>
		/// Not operational.
		/// </summary>
		public void RunSpliceCommand()
		{
		}

		public ICommand ShowDetailedDamageWindowCommand { get; private set; }

		public bool CanRunShowDetailedDamageWindowCommand()
		{
			return (SelectedResultRow != null);
		}

		public void ShowDetailedDamageWindow()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			try
			{
				var detailWindow = new DetailedDamageInfoWindow(SelectedResultRow);

				detailWindow.ShowDialog();
			}
			catch (Exception e)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
			}
		}

		private SesamWindExtensionSetUpWaveWindCombination PropertySelectedWaveWindCombination;

		public SesamWindExtensionSetUpWaveWindCombination SelectedWaveWindCombination
		{
			get { return PropertySelectedWaveWindCombination; }
			set
			{
				if (PropertySelectedWaveWindCombination == value)
					return;
				PropertySelectedWaveWindCombination = value;
				OnPropertyChanged(() => SelectedWaveWindCombination);
			}
		}

		public ICommand XtractCommand { get; private set; }

		public bool CanRunXtractCommand()
		{
			if (string.IsNullOrEmpty(GetXtractExe()))
			{
				return false;
			}

			// This needs SelectedWaveWindCombination to be set. It throws if no row is selected.
			if (!string.IsNullOrEmpty(SelectedWaveWindCombination.ResultInputFile))
			{
				return (File.Exists(Path.Combine(ActualWaveWindCombinationFolder,
					SelectedWaveWindCombination.ResultInputFile)));
			}

			// With splice the framework input is the FEM file numbered 21, otherwise number 1.
			int spliceFileNumber;
			if (ShallRunSplice)
				spliceFileNumber = 21;
			else
				spliceFileNumber = 1;

			string inputFile = GALDALOR.Sesam.Wind.Helpers.FileHelper.GetFrameworkInputFile(
                FileHelper.GetStructureFilePrefix(StructureFile),
				spliceFileNumber,
				ActualWaveWindCombinationFolder);


			return (!string.IsNullOrEmpty(inputFile));
		}

		public void RunXtract()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			string resultFile;

			if (string.IsNullOrEmpty(SelectedWaveWindCombination.ResultInputFile))
			{
				resultFile = GALDALOR.Sesam.Wind.Helpers.FileHelper.GetFrameworkInputFile(FileHelper.GetStructureFilePrefix(StructureFile),
					ShallRunSplice ? 21 : 1, ActualWaveWindCombinationFolder);
			}
			else
			{
				resultFile = SelectedWaveWindCombination.ResultInputFile;
			}
			try
			{
				var process = new Process
				{
					StartInfo = { WorkingDirectory = ActualWaveWindCombinationFolder, Arguments = resultFile, FileName = GetXtractExe() }
				};

				process.Start();
			}
			catch (Exception e)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
			}
		}

		public string GetXtractExe()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Xtract").ExeFilePath;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return "";
			}
		}

	    private string PropertyPileInputFile;

		public string PileInputFile
		{
			get
			{
				// The "*" in the suffix is replaced with the structure file prefix. An empty
				// result means no pile file.
				string fileName = GetFileName(PileInputFileSuffix);
				try
				{
					if (File.Exists(Path.Combine(ProjectFolderPath, fileName)))
					{
						PropertyPileInputFile = fileName;
						return PropertyPileInputFile;
					}
				}
				catch (Exception ex)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
					return "";
				}
				return "";
			}
			private set
			{
				PropertyPileInputFile = value;
				OnPropertyChanged(() => PileInputFile);
			}
		}

		public string SoilInputFile
		{
			get
			{
				try
				{
					if (File.Exists(Path.Combine(ProjectFolderPath, SoilInputFileName)))
					{
						return SoilInputFileName;
					}
				}
				catch (Exception ex)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				}
				return "";
			}
		}

		public string SpliceInputFile
		{
			get
			{
				try
				{
					string fileName = Path.Combine(ProjectFolderPath, SpliceInputFileName);
					if (File.Exists(fileName))
					{
						// The getter also rewrites splice.inp so its prefix and load-vector count
						// match the current structure file and NumberOfLoadCases.
						if (SpliceInputCreator.UpdateInputFile.FindPrefixFromSpliceInputFile(fileName)
						    != FileHelper.GetStructureFilePrefix(StructureFile))
						{
							SpliceInputCreator.UpdateInputFile.ReplacePrefixInSpliceInputFile(fileName,
                                FileHelper.GetStructureFilePrefix(StructureFile));
						}
						if (SpliceInputCreator.UpdateInputFile.GetNumberOfLoadVectors(fileName) !=
						    NumberOfLoadCases)
						{
							SpliceInputCreator.UpdateInputFile.UpdateNumberOfLoadVectorsSpliceInp(fileName,
								NumberOfLoadCases);
						}
						return SpliceInputFileName;
					}
				}
				catch (Exception ex)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
					return "";
				}
				return "";
			}
		}

		public int NumberOfLoadCases
		{
			get
			{
				try
				{
					// A zero increment returns 0 instead of dividing by zero and giving infinity.
					if (Math.Abs(TimeIncrement - 0) < 0.0000000001)
						return 0;
					// One load case per time increment plus one for time zero. For example, a 600
					// s seastate with a 0.5 s increment gives 1201 load cases. The cast truncates,
					// so 601 s with 0.5 s also gives 1201.
					return ((int) (SeastateSimlength/TimeIncrement) + 1);
				}
				catch (Exception ex)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
					return 0;
				}
			}
		}

		public ICommand FrameworkCommand { get; private set; }

		public bool CanRunFrameworkCommand()
		{
			if (string.IsNullOrEmpty(GetFrameworkExe()))
			{
				return false;
			}

			if (!File.Exists(Path.Combine(ActualWaveWindCombinationFolder, "FRAMEWORK.MOD")))
			{
				return false;
			}
			return true;
		}

		public void RunFramework()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = ActualWaveWindCombinationFolder;
				process.StartInfo.Arguments = "/status=old";
				process.StartInfo.FileName = GetFrameworkExe();
				process.Start();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public string GetFrameworkExe()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Framework").ExeFilePath;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return "";
			}
		}

		public ICommand ViewLogCommand { get; private set; }

		public bool CanRunViewLogCommand()
		{
			return Directory.Exists(LoggerFactory.LogOutputFolder) &&
			       File.Exists(LoggerFactory.LogOutputFolder + "SesamWind.log");
		}

		public void ViewLog()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = LoggerFactory.LogOutputFolder;
				process.StartInfo.Arguments = Path.Combine(LoggerFactory.LogOutputFolder, "SesamWind.log");
				process.StartInfo.FileName = Settings.Default.TextEditor;
				process.Start();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand ShowUserManualCommand { get; private set; }

		public static bool CanRunShowUserManualCommand()
		{
			Log.DebugFormat("GetPathToHelpFiles() is {0}", GetPathToHelpFiles(UserManualFile));
			var returnValue = File.Exists(GetPathToHelpFiles(UserManualFile));
			return returnValue;
		}

		public static string GetPathToHelpFiles(string relativePathToPdfFromInstallationDirectory)
		{
			Log.DebugFormat("{0} Findthis file: {1}", MethodBase.GetCurrentMethod(),
				relativePathToPdfFromInstallationDirectory);
			string returnFile = Path.Combine(GetInstallationDirectory(), relativePathToPdfFromInstallationDirectory);
			if (!File.Exists(returnFile))
			{
				Log.ErrorFormat("Could not find help file: {0}", returnFile);
			}
			return Path.Combine(GetInstallationDirectory(), relativePathToPdfFromInstallationDirectory);
		}

		public static string GetInstallationDirectory()
		{
			try
			{
				// The installation folder is two levels above the executable's folder, and the
				// help PDFs are found relative to it.
				return Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString()).ToString();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in {0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
				return "";
			}
		}

		public ICommand ShowTutorial1Command { get; private set; }

		public static bool CanRunShowTutorial1Command()
		{
			Log.DebugFormat("GetPathToHelpFiles() is {0}", GetPathToHelpFiles(TutorialFatigueFile));
			var returnValue = File.Exists(GetPathToHelpFiles(TutorialFatigueFile));
			return returnValue;
		}

		public ICommand ShowTutorial2Command { get; private set; }

		public static bool CanRunShowTutorial2Command()
		{
			Log.DebugFormat("GetPathToHelpFiles() is {0}", GetPathToHelpFiles(TutorialPileSoilFile));
			var returnValue = File.Exists(GetPathToHelpFiles(TutorialPileSoilFile));
			return returnValue;
		}

		public ICommand SetDefaultWorkspaceFolderCommand { get; private set; }

		public bool CanRunSetDefaultWorkspaceFolderCommand()
		{
			return true;
		}

		public void SetDefaultWorkspaceFolder()
		{
			using (var folderBrowserDialog = new FolderBrowserDialog())
			{
				folderBrowserDialog.Description = "Select Default Workspace Folder";
				folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					if (folderBrowserDialog.SelectedPath.Contains(" "))
					{
						ActualStatus = "Default workspace folder not changed. No spaces allowed in workspace: " +
						               folderBrowserDialog.SelectedPath;
					}
					else
					{
						Settings.Default.ProjectRoot = folderBrowserDialog.SelectedPath;
						Settings.Default.Save();
						ActualStatus = "Default workspace folder set to: " + Settings.Default.ProjectRoot;
					}
				}
			}
		}

		public ICommand ExploreCurrentWorkspaceCommand { get; private set; }

		public bool CanRunExploreCurrentWorkspaceCommand()
		{
			return Directory.Exists(ProjectFolderPath);
		}

		private void ExploreCurrentWorkspace()
		{
			Log.DebugFormat("ProjectFolderPath {0} ", ProjectFolderPath);
			Log.DebugFormat("Open with {0} the folder: {1}", Settings.Default.FileExplorer, ProjectFolderPath);
			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = ProjectFolderPath;
				process.StartInfo.Arguments = ProjectFolderPath;
				process.StartInfo.FileName = Settings.Default.FileExplorer;
				process.Start();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0}", ex);
			}
		}

		public ICommand ExitProgramCommand { get; private set; }

		public bool CanRunExitProgramCommand()
		{
			return !CanCancelExecutionsCommand();
		}

		private static void ExitProgram()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			try
			{
				System.Windows.Application.Current.Shutdown();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0}", ex);
			}
		}

		public void ShowPdfFile(string pdfFile)
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

			try
			{
				Process process = new Process();
				process.StartInfo.FileName = GetPathToHelpFiles(pdfFile);
				process.Start();
			}
			catch (Win32Exception)
			{
				ActualStatus = "No application is associated with PDF.";
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand ShowAboutWindowCommand { get; private set; }

		public bool CanRunShowAboutWindowCommand()
		{
			return true;
		}

		public void ShowAboutWindow()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			try
			{
				var about = new About();

				about.ShowDialog();
			}
			catch (Exception e)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
			}
		}

		public ICommand SaveReportCommand { get; private set; }

		public bool CanRunSaveReportCommand()
		{
			return ResultsTable != null;
		}

		/// <summary>
		/// Open the "save report file" dialog and then call the apropriate report genration method based on the actual result list type.
		/// </summary>
		private void ShowSaveReportDialog()
		{
			SaveFileDialog reportSaveFileDialog = new SaveFileDialog
			{
				Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*",
				InitialDirectory = PropertyProjectFolderPath,
				RestoreDirectory = true
			};
			if (reportSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				SaveReportToFile(reportSaveFileDialog.FileName);
			}
		}

		public void SaveReportToFile(string reportFile)
		{
			try
			{
				Log.InfoFormat("Saving report to {0}.", reportFile);
				// A copy of the current culture is kept so it can be restored after writing.
				var actualCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
				// The report is written in en-US culture so numbers use '.' as the decimal
				// separator. The culture is restored afterwards, but only when no exception is
				// thrown.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				using (Stream fileStream = File.Create(reportFile))
				using (TextWriter outputFile = new StreamWriter(fileStream))
				{
					outputFile.WriteLine("Time: {0} \t WindExtention: VERSION: {1}", DateTime.Now,
						Assembly.GetExecutingAssembly().GetName().Version);
					outputFile.WriteLine(GetResultReportHeader());
					foreach (DamageResultsTableRow keyValuePair in ResultsTable)
					{
						outputFile.WriteLine(GetResultReportContent(keyValuePair));
					}
				}
				Thread.CurrentThread.CurrentCulture = actualCulture;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public static string GetResultReportContent(DamageResultsTableRow keyValuePair)
		{
			// Each column is padded one narrower than its header field and then followed by a
			// space, so the values line up under GetResultReportHeader.
			return keyValuePair.WindSpeedData.ToString().PadRight(11) + " " +
			       keyValuePair.ElementName.PadRight(12) + " " +
			       keyValuePair.PositionNr.ToString().PadRight(15) + " " +
			       keyValuePair.SideDescription.PadRight(16) + " " +
			       keyValuePair.JointName.PadRight(10) + " " +
			       keyValuePair.HotspotNr.ToString().PadRight(14) + " " +
			       keyValuePair.DamageData.ToString().PadRight(19);
		}

		public static string GetResultReportHeader()
		{
			return "Wind Speed".PadRight(12) + "Element Name".PadRight(13) + "Position number".PadRight(16) +
			       "Side description".PadRight(17) + "Joint name".PadRight(11) + "Hotspot number".PadRight(15) +
			       "Damage".PadRight(20);
		}

		public ICommand CopyWorkspaceToClipboardCommand { get; private set; }

		public bool CanRunCopyWorkspaceToClipboardCommand()
		{
			return true;
		}

		public void CopyWorkspaceToClipboard()
		{
			Log.Debug(MethodBase.GetCurrentMethod());
		    System.Windows.Clipboard.SetFileDropList(CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(ProjectFolderPath, SetupFileName, Model, true));
		}

		public ICommand CreateNewProjectCommand { get; private set; }

		public bool CanRunCreateNewProjectCommand()
		{
			return tasksInExecution.Count == 0;
		}

		public void CreateNewProject()
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			SaveSetUpFile();
			var newProjectWindow = new NewWorkspace {WorkspaceName = Settings.Default.ProjectRoot};
			bool? result = newProjectWindow.ShowDialog();
			if (result == true)
			{
				try
				{
					SetupFileName = newProjectWindow.FileName;
					if (!SetupFileName.ToUpper().EndsWith(".XML"))
						SetupFileName = SetupFileName + ".xml";
					var workspace = newProjectWindow.WorkspaceName.TrimEnd(Path.DirectorySeparatorChar);
					var fileName = Path.Combine(workspace, SetupFileName);
					if (File.Exists(fileName))
					{
						// Workspace and file already exists.
						var overWriteOrOpen =
							MessageBox.Show(
								"This workspace already exists. Do you want to overwrite? Press Yes to overwrite. Press No to open existing project. Press Cancel to exit",
								"Workspace exists", MessageBoxButton.YesNoCancel);
						switch (overWriteOrOpen)
						{
							case MessageBoxResult.Cancel:
								return;
							case MessageBoxResult.No:
								OpenProject(workspace, SetupFileName);
								return;
							case MessageBoxResult.Yes:
								File.Delete(fileName);
								break;
						}
					}

					CreateNewProjectFolder(workspace);
					CreateEmptySetupFile(fileName);
					OpenProject(workspace, SetupFileName);
				}
				catch (Exception ex)
				{
					Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				}
			}
		}

		public bool CreateNewProjectFolder(string folder)
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			try
			{
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				ProjectFolderPath = folder + @"\";
				return true;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		public ICommand OpenProjectFolderCommand { get; private set; }

		public bool CanRunOpenProjectFolderCommand()
		{
			return tasksInExecution.Count == 0;
		}

		public void OpenProjectFile()
		{
			SaveSetUpFile();
			Log.Debug(MethodBase.GetCurrentMethod());
			var openProjectDialog = new OpenFileDialog
			{
				Filter =
					string.Format("Xml-Files|*.{0}", "xml"),
				InitialDirectory = ProjectFolderPath
			};
			DialogResult result = openProjectDialog.ShowDialog();
			if (result != DialogResult.OK)
			{
				return;
			}
			var fileName = openProjectDialog.FileName;
			var spaceCheckFileName = Path.GetFileName(fileName);
			if (spaceCheckFileName != null && spaceCheckFileName.Contains(" "))
			{
				MessageBox.Show("File cannot contain space(s)!");
				DisableAndEmptyMainWindow();
				return;
			}
			if (fileName.Contains(" "))
			{
				MessageBox.Show("Folder cannot contain space(s)!");
				DisableAndEmptyMainWindow();
				return;
			}
			OpenProject(fileName);
		}

		public void OpenProject(string projectFile)
		{
			try
			{
				OpenProject(Path.GetDirectoryName(projectFile), Path.GetFileName(projectFile));
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public void OpenProject(string selectedFolder, string fileName)
		{
			if (string.IsNullOrEmpty(selectedFolder) && string.IsNullOrEmpty(fileName))
				return;
			DisableAndEmptyMainWindow();
			// The project has to be claimed before anything is loaded. If the claim fails, the
			// window stays disabled and empty.
			if (!FileHelper.ClaimProject(selectedFolder, IsDosMode))
			{
				return;
			}
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if (!Directory.Exists(selectedFolder))
				{
					throw new DirectoryNotFoundException();
				}
				if (!FileHelper.FileExists(Path.Combine(selectedFolder, fileName)))
				{
					throw new FileNotFoundException();
				}
				ActualStatus = string.Format("Opening project {0}{1}{2}", selectedFolder, Path.DirectorySeparatorChar,
					fileName);
				
				// An empty folder name falls back to the current directory, so the full path below
				// has a folder part.
				if (selectedFolder == "")
					selectedFolder = Directory.GetCurrentDirectory();

			    SetProjectValues(
			        FileHelper.GetProperFilePathCapitalization(Path.Combine(Path.GetFullPath(selectedFolder), fileName)));

				if (ReadModelAndUpdateGuiProperties(ProjectFile))
				{
					MainWindowFieldsEnabled = true;
					// The project is moved to the top of the recent list. Remove first, then
					// Insert at 0, so the entry appears only once.
					Settings.Default.LastUsedProjects.Remove(ProjectFile);
					Settings.Default.LastUsedProjects.Insert(0, ProjectFile);
					AvailableProjects = RemoveFoldersForFirstItemInList(GetListOfLastUsedProjects());
				}
				else
				{
					DisableAndEmptyMainWindow();
					Settings.Default.LastUsedProjects.Remove(ProjectFile);
					AvailableProjects = GetListOfLastUsedProjects();
					SetProjectValues("");
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				Console.WriteLine(ex);
				ActualStatus = string.Format("Error opening project: Folder: {0}, File: {1}, Error: {2}", selectedFolder,
					fileName, ex.Message);
				Settings.Default.LastUsedProjects.Remove(ProjectFile);
				MainWindowFieldsEnabled = false;
				SetProjectValues("");
			}
			finally
			{
				// This sets the wait cursor again instead of resetting it.
				Cursor.Current = Cursors.WaitCursor;
			}
		}

		/// <summary>
		/// Use this function to set the values below. Use it when creating, saving, or opening a project/model/setup file
		/// SetupFileName, ProjectFolderPath, ProjectFile
		/// </summary>
		/// <param name="fullName"></param>
		public void SetProjectValues(string fullName)
		{
		    if (string.IsNullOrEmpty(fullName))
		    {
		        ProjectFile = ProjectFolderPath = SetupFileName = "";
		    }
		    else
		    {
		        SetupFileName = Path.GetFileName(fullName);
		        ProjectFolderPath = Path.GetDirectoryName(fullName);
		        ProjectFile = fullName;
		    }
		}

		public ICommand OpenRecentProjectCommand { get; private set; }

		public bool CanRunOpenRecentProjectCommand()
		{
			return tasksInExecution.Count == 0;
		}

		public void OpenRecentProject()
		{
		}

		public ICommand ConvertWindDataFilesCommand { get; private set; }

		public bool CanRunConvertWindDataFilesCommand()
		{
			return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);
		}

		private void ConvertWindDataFiles()
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			var convertDatToWnd = new ConvertWindDataFilesWindow(ProjectFolderPath);
			convertDatToWnd.ShowDialog();
		}

		public ICommand ConvertBladedDataFilesCommand { get; private set; }

		public bool CanRunConvertBladedDataFiles()
		{
			return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);
		}

		private void ConvertBladedDataFiles()
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			var convertBladedFilesWindow = new ConvertBladedFilesWindow(ProjectFolderPath);
			convertBladedFilesWindow.ShowDialog();
		}

		public ICommand EditTextFileCommand { get; private set; }

		public bool CanRunEditTextFileCommand(string fileName)
		{
			return File.Exists(Path.Combine(ProjectFolderPath, fileName));
		}

		private void EditTextFile(string fileName)
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = ProjectFolderPath;
				process.StartInfo.Arguments = fileName;
				process.StartInfo.FileName = Settings.Default.TextEditor;
				process.Start();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand CancelExecutionsCommand { get; private set; }

		public bool CanCancelExecutionsCommand()
		{
			return tasksInExecution.Count > 0;
		}

		public void CancelExecutions()
		{
			try
			{
				if (JobInCloud)
				{
					client.CancelJob();
				}
				foreach (KeyValuePair<string, WindAnalysisJob> task in tasksInExecution)
				{
					task.Value.Cancel();
				}
			}
			catch (Exception e)
			{
				Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), e);
			}
		}

		public ICommand KeepOnlyFrameworkResultsCommand { get; private set; }

		public bool CanKeepOnlyFrameworkResultsCommand()
		{
			// Intermediate files can only be removed while no job is running.
			return tasksInExecution.Count <= 0;
		}

		public void RemoveAllFilesExceptSinAndSifFromDirectory(string workingFolder)
		{
			Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(workingFolder, "FRAMEWORK.JNL"));
			Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(workingFolder, "*.csv"));
			Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(workingFolder, "*.TMS"));
			Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(workingFolder, "*_F*.SIN"));
			Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(workingFolder, "*_F*.SIF"));
        }

		public void KeepOnlyFrameworkResults()
		{
			if (!FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			if (Model.WaveWindCombination == null)
			{
				Model.WaveWindCombination = new SesamWindExtensionSetUpWaveWindCombination[0];
			}
			foreach (SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
			{
				if (combination.Selected)
				{
					string actualFolder = Path.Combine(ProjectFolderPath, combination.UniqueId);
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.FEM"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.BAK"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.BELOAD1"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.BNLOAD"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*_R*.SIN"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*_M*.SIF"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.LIS"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.INP"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.MOD"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.MLG"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*007"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.DHS"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.14"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.10"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, "*.MNT"));
                    Log.Debug(GALDALOR.Sesam.Wind.Helpers.FileHelper.DeleteAllFilesOfCertainType(actualFolder, @"*_const.JNL"));
				}
			}
		}

		public ICommand BrowseFileCommand { get; private set; }

		public bool CanRunBrowseFileCommand(string fileMask)
		{
			return true;
		}

		private void BrowseFile(string destVarAndfileMask)
		{
			Log.Debug(MethodBase.GetCurrentMethod());
			if (!CheckIfParamterersAreOk(destVarAndfileMask))
			{
				return;
			}
			var changeFile = new OpenFileDialog
			{
				Filter = string.Format("{0} ({1})|{1}|All files (*.*)|*.*",
					destVarAndfileMask.Split(';')[0],
					destVarAndfileMask.Split(';')[1]),
				InitialDirectory = ProjectFolderPath
			};
			if (changeFile.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			var copyFile = changeFile.FileName;
			var newFile = Path.GetFileName(copyFile);
			if (newFile != null && newFile.Contains(" "))
			{
				MessageBox.Show("File cannot contain space(s)!");
				return;
			}

			var originalFile = Path.Combine(ProjectFolderPath, newFile);
			CopyAndReplaceFile(originalFile, copyFile);
			StructureFile = newFile;
		}

		public ICommand ImportFileCommand { get; private set; }

		public string GetFileName(string fileName)
		{
			if (fileName != null && fileName.StartsWith("*"))
			{
				if (!String.IsNullOrEmpty(StructureFile))
				{
					// The prefix is everything before the last '_' in the structure file. For
					// example, "Jacket_T1.FEM" with "*T21.FEM" gives "Jacket_T21.FEM". A name
					// without '_' gives "".
					int pos = StructureFile.LastIndexOf('_');
					if (pos == -1)
						return "";
					var prefix = StructureFile.Substring(0, pos);
					var newFileName = fileName.Replace("*", prefix + "_");
					return newFileName;
				}
				return "";
			}
			return fileName;
		}

		public void ImportFile(string destFileNameAndfileMask) //  ex: destFileName;filemask => *.FEM; *.FEM
		{
			if (!CheckIfParamterersAreOk(destFileNameAndfileMask))
			{
				return;
			}
			var destFile = GetFileName(destFileNameAndfileMask.Split(';')[0]);
			var destFileFullPath = Path.Combine(ProjectFolderPath, destFile);
			if (File.Exists(destFileFullPath))
			{
				MessageBoxResult result = MessageBox.Show("The file " + destFile + " allready exists. Overwrite?", "File exists",
					MessageBoxButton.OKCancel);
				if (result != MessageBoxResult.OK)
				{
					return;
				}
			}
			var source = destFileNameAndfileMask.Split(';')[1];
			var changeFile = new OpenFileDialog
			{
				Filter =
					string.Format("{0} ({0})|{0}|All files (*.*)|*.*", source),
				InitialDirectory = Settings.Default.PileSoilFolderLocation,
				CheckFileExists = true
			};
			if (changeFile.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			if (!CopyAndReplaceFile(destFileFullPath, changeFile.FileName))
			{
				return;
			}
			// The last pile/soil import folder is remembered only for T21 files. It is stored as
			// the destination file path.
			if (changeFile.FileName.Contains("T21"))
			{
				Settings.Default.PileSoilFolderLocation = Path.GetFullPath(destFileFullPath);
				Settings.Default.Save();
			}
			UpdatePileSoilGuiTextAndColor();
			OnPropertyChanged(() => PileInputFile);
			OnPropertyChanged(() => SoilInputFile);
			OnPropertyChanged(() => SpliceInputFile);
			OnPropertyChanged(() => PileSoilStatusBackgroundColor);
		}

		public bool CheckIfParamterersAreOk(string paramter)
		{
			// The parameter has to be exactly "name;mask" with a non-empty name.
			var parameters = paramter.Split(';');
			if (parameters.Length != 2)
			{
				return false;
			}
			return !string.IsNullOrEmpty(parameters[0]);
		}

		public bool CopyAndReplaceFile(string originalFile, string newFile)
		{
			try
			{
				// A source that is the same as the destination counts as success, and nothing is
				// copied.
				if (originalFile == newFile)
				{
					return true;
				}
				File.Copy(newFile, originalFile, true);
				ActualStatus = "Added " + newFile + " to project.";
				return true;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = ex.Message;
				return false;
			}
		}

		public ICommand EditFileCommand { get; private set; }

		public bool CanRunEditFileCommand(string fileMask)
		{
			return true;
		}

		private void EditFile(string fileMask)
		{
			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = ProjectFolderPath;
				process.StartInfo.Arguments = fileMask;
				process.StartInfo.FileName = Settings.Default.TextEditor;
				process.Start();
				// This blocks the UI thread until the editor is closed.
				while (!process.HasExited)
				{
					process.WaitForExit();
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand OpenWaveWindCombinationFolderCommand { get; private set; }

		public bool CanRunOpenWaveWindCombinationFolderCommand()
		{
			return SelectedWaveWindCombination != null;
		}

		public void OpenWaveWindCombinationFolder()
		{
			string actualFolder = Path.Combine(ProjectFolderPath, ActualWaveWindCombinationFolder);
			if (!Directory.Exists(actualFolder))
			{
				Directory.CreateDirectory(actualFolder);
			}

			Log.DebugFormat("ProjectFolderPath {0} ActualWaveWindCombinationFolder: {1}", ProjectFolderPath,
				ActualWaveWindCombinationFolder);
			Log.DebugFormat("Open with {0} the folder: {1}", Settings.Default.FileExplorer, actualFolder);
			try
			{
				Process process = new Process();
				process.StartInfo.WorkingDirectory = actualFolder;
				process.StartInfo.Arguments = actualFolder;
				process.StartInfo.FileName = Settings.Default.FileExplorer;
				process.Start();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public string ActualWaveWindCombinationFolder
		{
			get
			{
				string returnValue = null;
				if (Model != null && SelectedWaveWindCombination != null && SelectedWaveWindCombination.UniqueId != null)
				{
					returnValue = Path.Combine(ProjectFolderPath, SelectedWaveWindCombination.UniqueId);
				}
				return returnValue ?? (string.Empty);
			}
		}

		public void DeleteWaveWindCombinationFolder(string uniqueId)
		{
			if (!FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			var actualWaveWindCombinationFolder = Path.Combine(ProjectFolderPath, uniqueId);
			// The existence check runs before the null check. Path.Combine with a null id throws
			// before this line is reached.
			if (!Directory.Exists(actualWaveWindCombinationFolder) || uniqueId == null)
			{
				return;
			}
			// Deleted combinations are kept as renamed "_deleted_" folders, so
			// UndoDeleteWaveWindCombinations can move them back. They are purged when the setup
			// file is saved. Replace acts on every occurrence of the id inside the full path.
			var folderToRemove = actualWaveWindCombinationFolder.Replace(uniqueId, "_deleted_" + uniqueId);
			try
			{
				Directory.Move(actualWaveWindCombinationFolder, folderToRemove);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public ICommand HideTopWarningMessageBarCommand { get; private set; }

		public bool CanRunHideTopWarningMessageBar()
		{
			return true;
		}

		public void HideTopWarningMessageBar()
		{
			ShowSesamApplicationsInstalled = Visibility.Collapsed;
		}

		public ICommand UndoDeleteWaveWindCombinationsCommand { get; private set; }

		public bool CanRunUndoDeleteWaveWindCombinationsCommand()
		{
			// Undo is possible only while there are deletions that have not been saved yet.
			return DeletedWaveWindCombinations.Count > 0;
		}

		public void UndoDeleteWaveWindCombinations()
		{
			try
			{
				int counter = 0;
				foreach (var combination in DeletedWaveWindCombinations)
				{
					try
					{
						// A folder that cannot be moved back is only logged. The combination is
						// still put back in the grid.
						Directory.Move(Path.Combine(ProjectFolderPath, "_deleted_" + combination.UniqueId),
							Path.Combine(ProjectFolderPath, combination.UniqueId));
						counter++;
					}
					catch (Exception ex)
					{
						Log.DebugFormat(ex.ToString());
					}
				}
				AddWaveWindToTheEndOfList(DeletedWaveWindCombinations);
				DeletedWaveWindCombinations.Clear();
				ActualStatus = string.Format("Recovered {0} wave/wind combinations.", counter);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public List<SesamWindExtensionSetUpWaveWindCombination> DeletedWaveWindCombinations = new List<SesamWindExtensionSetUpWaveWindCombination>();

		public void DeleteDeletedWaveWindCombinationsAndEmptyUndoStack()
		{
			try
			{
				var folders = Directory.GetDirectories(ProjectFolderPath, "_deleted_*");
				foreach (string folder in folders)
				{
					try
					{
						FileHelper.TryToDeleteFolder(folder);
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.ToString());
					}
				}
				DeletedWaveWindCombinations.Clear();
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public long AvailableSpaceOnDisk
		{
			get
			{
				long availableSpaceOnDisk = FileHelper.GetAvailableSpaceOnDisk(ProjectFolderPath);
				Log.InfoFormat("Available Space on Disc: {0}GB", availableSpaceOnDisk);
				return availableSpaceOnDisk;
			}
		}

		private Visibility PropertyShowSesamApplicationsInstalled;

		public Visibility ShowSesamApplicationsInstalled
		{
			get { return PropertyShowSesamApplicationsInstalled; }
			set
			{
				PropertyShowSesamApplicationsInstalled = value;
				OnPropertyChanged(() => ShowSesamApplicationsInstalled);
			}
		}

		private String PropertySesamApplicationsInstalled;

		public string SesamApplicationsInstalled
		{
			get { return PropertySesamApplicationsInstalled; }
			set
			{
				PropertySesamApplicationsInstalled = value;
				OnPropertyChanged(() => SesamApplicationsInstalled);
				OnPropertyChanged(() => ShowSesamApplicationsInstalled);
			}
		}

		private int startedExecutions;

		public int StartedExcecutions
		{
			get { return startedExecutions; }
			set
			{
				startedExecutions = value;
				OnPropertyChanged(() => StartedExcecutions);
			}
		}

		private int PropertyCompletedExecutions;

		public int CompletedExecutions
		{
			get { return PropertyCompletedExecutions; }
			set
			{
				if (PropertyCompletedExecutions == value)
					return;
				// Negative counts are ignored, but a change notification is still raised.
				if (value >= 0)
					PropertyCompletedExecutions = value;

				OnPropertyChanged(() => CompletedExecutions);
			}
		}

		public Dictionary<string, WindAnalysisJob> tasksInExecution = new Dictionary<string, WindAnalysisJob>();

		public bool PlaySounds
		{
			get { return Settings.Default.MainWindowPlaySounds; }
			set
			{
				Settings.Default.MainWindowPlaySounds = value;
				Settings.Default.Save();
				OnPropertyChanged(() => PlaySounds);
			}
		}

		public bool AutoLaunchLastProject
		{
			get { return Settings.Default.AutoLaunchLastProject; }
			set
			{
				Settings.Default.AutoLaunchLastProject = value;
				Settings.Default.Save();
				OnPropertyChanged(() => AutoLaunchLastProject);
			}
		}

		public int NumberOfParallelTasks
		{
			get
			{
			    // Reading the property also pushes the stored count into TaskProcessor, so it
			    // matches the setting.
			    TaskProcessor.Count = Settings.Default.LastusedNumberOfParallelTasks;
                return Settings.Default.LastusedNumberOfParallelTasks;
			}
			set
			{
				// Values below 1 fall back to the number of CPUs plus 2. That fallback is not
				// saved to disk.
				if (value >= 1)
				{
					Settings.Default.LastusedNumberOfParallelTasks = value;
					Settings.Default.Save();
                    TaskProcessor.Count = value;
				}
				else
				{
					Settings.Default.LastusedNumberOfParallelTasks = NumberOfCpus + 2;
                    TaskProcessor.Count = NumberOfCpus + 2;
				}
				OnPropertyChanged(() => NumberOfParallelTasks);
			}
		}

		public int NumberOfCpus
		{
			get { return Environment.ProcessorCount; }
		}

		private string PropertyActualStatus;

		public string ActualStatus
		{
			get { return PropertyActualStatus; }
			set
			{
				// Null or empty messages are ignored and keep the last status. Only the first line
				// is shown, with an hh:mm:ss:ms prefix.
				if (string.IsNullOrEmpty(value))
					return;

				string actualTime = String.Format("{0:00}:{1:00}:{2:00}:{3} | {4}", DateTime.Now.Hour,
					DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, GetFirstLineOfString(value));
				PropertyActualStatus = actualTime;
				Console.WriteLine(actualTime);
				ActualStatusList = new ObservableCollection<string>
				{
					actualTime
				};
				Log.Info(value);
				OnPropertyChanged(() => ActualStatus);
			}
		}

		public string GetFirstLineOfString(string text)
		{
			try
			{
				return text.Split('\n')[0].Replace("\r", "");
			}
			catch (Exception)
			{
				return "";
			}
		}

		private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();

		public ObservableCollection<string> ActualStatusList
		{
			get { return PropertyActualStatusList; }
			set
			{
				ObservableCollection<string> mylist = PropertyActualStatusList;
				// This setter does not replace the list. It inserts the new items at the top of
				// the existing list, so the newest status is shown first.
				foreach (var item in value)
				{
					mylist.Insert(0, item);
				}
				PropertyActualStatusList = mylist;
				OnPropertyChanged(() => ActualStatusList);
			}
		}

		public bool ShallRunWajac
		{
			get { return Settings.Default.ShallRunWajac; }
			set
			{
				Settings.Default.ShallRunWajac = value;
				OnPropertyChanged(() => ShallRunWajac);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		public bool ShallRunMerger
		{
			get { return Settings.Default.ShallRunMerger; }
			set
			{
				Settings.Default.ShallRunMerger = value;
				OnPropertyChanged(() => ShallRunMerger);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		public bool ShallRunSestra
		{
			get { return Settings.Default.ShallRunSestra; }
			set
			{
				Settings.Default.ShallRunSestra = value;
				OnPropertyChanged(() => ShallRunSestra);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		public bool ShallRunFramework
		{
			get { return Settings.Default.ShallRunFramework; }
			set
			{
				Settings.Default.ShallRunFramework = value;
				OnPropertyChanged(() => ShallRunFramework);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		private List<string> _propertyAvailableProjects;

		public List<string> AvailableProjects
		{
			get { return _propertyAvailableProjects; }
			set
			{
				List<string> projectsWithoutSpaces = new List<string>();
				// Projects whose path contains a space are left out of the recent list.
				foreach (var item in value)
				{
					if (!item.Contains(" "))
						projectsWithoutSpaces.Add(item);
				}
				_propertyAvailableProjects = projectsWithoutSpaces;
				OnPropertyChanged(() => AvailableProjects);
			}
		}

		public DamageResultsTableRow PropertySelectedResultRow;

		public DamageResultsTableRow SelectedResultRow
		{
			get { return PropertySelectedResultRow; }
			set
			{
				PropertySelectedResultRow = value;
				OnPropertyChanged(() => SelectedResultRow);
			}
		}

		public int NumberOfWindWaveCombinations
		{
			get { return WaveWindCombinations.Count; }
		}

		public int InternalNodeNr
		{
			get { return PropertyInternalNodeNr; }
			set
			{
				// Zero or negative node numbers are forced to 1. This also happens when
				// DisableAndEmptyMainWindow resets it to 0.
				if (value <= 0)
					PropertyInternalNodeNr = 1;
				else
				{
					if (PropertyInternalNodeNr == value)
						return;
					PropertyInternalNodeNr = value;
				}
				OnPropertyChanged(() => InternalNodeNr);
			}
		}

		private int PropertyWindWaveCombinationNumber;

		public int WindWaveCombinationNumber
		{
			get { return PropertyWindWaveCombinationNumber; }
			set
			{
				// The combination number is kept at 1 or more.
				PropertyWindWaveCombinationNumber = (value >= 1) ? value : 1;
				OnPropertyChanged(() => WindWaveCombinationNumber);
			}
		}

		private List<DamageResultsTableRow> PropertyResultsTable;

		public List<DamageResultsTableRow> ResultsTable
		{
			get { return PropertyResultsTable; }
			set
			{
				if (PropertyResultsTable == value)
					return;
				PropertyResultsTable = value;
				OnPropertyChanged(() => ResultsTable);
			}
		}

		private bool PropertyIsDosMode;

		public bool IsDosMode
		{
			get { return PropertyIsDosMode; }
			set { PropertyIsDosMode = value; }
		}

		private bool PropertyProjectFolderPathIsValid;

		public bool ProjectFolderPathIsValid
		{
			get { return PropertyProjectFolderPathIsValid; }
			set
			{
				if (PropertyProjectFolderPathIsValid == value)
					return;
				PropertyProjectFolderPathIsValid = value;
				OnPropertyChanged(() => ProjectFolderPathIsValid);
			}
		}

		private string PropertySetupFileName;

		public string SetupFileName
		{
			get
			{
				if (string.IsNullOrEmpty(PropertySetupFileName))
				{
					return "SesamWindModel.xml";
				}
				return PropertySetupFileName;
			}
			set
			{
				if (PropertySetupFileName == value)
					return;
				PropertySetupFileName = value;
			}
		}

		private string PropertyProjectFolderPath;

		public string ProjectFolderPath
		{
			get { return PropertyProjectFolderPath ?? ""; }
			set
			{
				try
				{
					if (PropertyProjectFolderPath != value)
					{
						// A path containing a space is rejected and leaves the folder empty and
						// invalid. Folder and file names with spaces are refused in several other
						// places too.
						if (SetupFileName != null && !value.Contains(" "))
						{
							var file = Path.Combine(value, SetupFileName);
						    // The file is opened and closed only to prove the setup file exists
						    // and can be read. If it throws, the catch marks the folder invalid.
						    File.OpenRead(file).Close();
                            ProjectFile = file;
                            Log.DebugFormat("Directory.SetCurrentDirectory({0});", value);
							// The process working directory follows the open project, so relative
							// file names resolve against it.
							Directory.SetCurrentDirectory(value);
						    PropertyProjectFolderPath = value;

						    // Set this call, which remembers what the last folder used was. We need to make sure it is never set to empty folder when browsing, or exiting.
							Settings.Default.LastSelectedProjectFolder = value;
							Settings.Default.LastUsedWindFileFolder = value;
							if (ResultsTable != null)
								ResultsTable = new List<DamageResultsTableRow>();

							ProjectFolderPathIsValid = true;
						}
						else
						{
							PropertyProjectFolderPath = string.Empty;
							ProjectFolderPathIsValid = false;
						}
					}
				}
				catch (Exception)
				{
					PropertyProjectFolderPath = string.Empty;
					ProjectFolderPathIsValid = false;
				}

				OnPropertyChanged(() => WaveWindCombinations);
			}
		}

		private string PropertyProjectFile;

		public string ProjectFile
		{
			get { return PropertyProjectFile; }
			set
			{
				// ProjectFolderPath has to be set before ProjectFile. While the folder is empty,
				// any value is replaced by "".
				if (string.IsNullOrEmpty(ProjectFolderPath))
				{
					PropertyProjectFile = "";
				}
				else
				{
					if (PropertyProjectFile == value) return;
					PropertyProjectFile = value;
					Settings.Default.LastSelectedProjectFile = value;

					// Insert in table of last used projects
					AddToListOfLAstUsedProjects(value);
				}
				OnPropertyChanged(() => WindowTitle);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		private void AddToListOfLAstUsedProjects(string folder)
		{
			if (!Settings.Default.LastUsedProjects.Contains(folder))
			{
				Settings.Default.LastUsedProjects.Insert(0, folder);
			}
		}

		public string WindowTitle
		{
			get
			{
				var returnValue = string.Format("Fatigue Manager V{0}", Assembly.GetExecutingAssembly().GetName().Version);
				if (!string.IsNullOrEmpty(ProjectFile))
				{
					returnValue += " - " + ProjectFile;
				}
				return returnValue;
			}
		}

		private string PropertyStructureFile;

		public string StructureFile
		{
			get { return PropertyStructureFile; }
			set
			{
				if (PropertyStructureFile == value)
					return;
				PropertyStructureFile = value;
				SetUpInternalNodeNrAndExternalNodeName();
				if (Model != null)
				{
					if (Model.ProjectSettings == null)
						Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
					Model.ProjectSettings.StructureFile = value;
				}
				OnPropertyChanged(() => StructureFile);
				OnPropertyChanged(() => StructureFileBorder);
				OnPropertyChanged(() => StructureFileToolTip);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		public string StructureFileBorder
		{
			get
			{
				if (!string.IsNullOrEmpty(ProjectFolderPath) && !string.IsNullOrEmpty(StructureFile) &&
				    !File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
					return "Red";
				return "White";
			}
		}

		public string StructureFileToolTip
		{
			get
			{
				if (!string.IsNullOrEmpty(ProjectFolderPath) && !string.IsNullOrEmpty(StructureFile))
				{
					if (!File.Exists(Path.Combine(ProjectFolderPath, StructureFile)))
						return string.Format("Cannot find file {0}", Path.Combine(ProjectFolderPath, StructureFile));
					return Path.Combine(ProjectFolderPath, StructureFile);
				}
				return "";
			}
		}

		private int PropertyNumberOfEigenvaluesUsedForModalSuperPosition;

		public int NumberOfEigenvaluesUsedForModalSuperPosition
		{
			get { return PropertyNumberOfEigenvaluesUsedForModalSuperPosition; }
			set
			{
				PropertyNumberOfEigenvaluesUsedForModalSuperPosition = (value > 0) ? value : 0;

				if (Model == null)
					Model = new SesamWindExtensionSetUp();

				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();

				Model.ProjectSettings.NumberOfEigenvaluesUsedForModalSuperPosition =
					PropertyNumberOfEigenvaluesUsedForModalSuperPosition;
				OnPropertyChanged(() => NumberOfEigenvaluesUsedForModalSuperPosition);
			}
		}

		private int PropertyWaveLoadCaseNumber;

		public int WaveLoadCaseNumber
		{
			get
			{
				DepthError = false;
				return PropertyWaveLoadCaseNumber;
			}
			set
			{
				PropertyWaveLoadCaseNumber = (value > 0) ? value : 1;

				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();

				Model.ProjectSettings.LoadCaseNumber = PropertyWaveLoadCaseNumber;
				OnPropertyChanged(() => WaveLoadCaseNumber);
			}
		}

		private double PropertyGravity;

		public double Gravity
		{
			get { return PropertyGravity; }
			set
			{
				if (Math.Abs(PropertyGravity - value) < 0.00001)
					return;
				PropertyGravity = value;

				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();

				Model.ProjectSettings.Gravity = PropertyGravity;
				OnPropertyChanged(() => Gravity);
			}
		}

		private bool PropertyIncludeSelfWeight;

		public bool IncludeSelfWeight
		{
			get { return PropertyIncludeSelfWeight; }
			set
			{
				if (PropertyIncludeSelfWeight == value)
					return;
				PropertyIncludeSelfWeight = value;

				if (Model == null)
					Model = new SesamWindExtensionSetUp();

				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();

				Model.ProjectSettings.IncludeSelfWeight = PropertyIncludeSelfWeight;
				OnPropertyChanged(() => IncludeSelfWeight);
			}
		}

		private bool PropertyDoQuasiStaticAnalysis;

		public bool DoQuasiStaticAnalysis
		{
			get { return PropertyDoQuasiStaticAnalysis; }
			set
			{
				if (PropertyDoQuasiStaticAnalysis == value)
					return;

				PropertyDoQuasiStaticAnalysis = value;
				// The three analysis types exclude each other. Choosing quasi-static clears both
				// dynamic modes. Leaving quasi-static also drops splice, which needs it.
				if (value)
				{
					DoDynamicAnalysisModalSuperposition = false;
					DoDynamicAnalysis = false;
					IncludePileSoilCheckBoxEnabled = true;
				}
				else
				{
					IncludePileSoilCheckBoxEnabled = false;
					ShallRunSplice = false;
				}

				OnPropertyChanged(() => DoQuasiStaticAnalysis);
				OnPropertyChanged(() => ShallRunSplice);
				OnPropertyChanged(() => IncludePileSoilCheckBoxEnabled);
				OnPropertyChanged(() => DoQuasiStaticAnalysisWithoutPileSoil);
			}
		}

		public bool DoQuasiStaticAnalysisWithoutPileSoil
		{
			get { return (DoQuasiStaticAnalysis && !ShallRunSplice); }
		}

		private bool PropertyIncludePileSoilCheckBoxEnabled;

		public bool IncludePileSoilCheckBoxEnabled
		{
			get { return PropertyIncludePileSoilCheckBoxEnabled; }
			set
			{
				// The pile/soil checkbox can only be enabled with Framework 3.6.6 or newer and
				// quasi-static analysis. Otherwise it is forced off whatever value is given.
				if (FrameworkVersionOkForPileSoil() && DoQuasiStaticAnalysis)
					PropertyIncludePileSoilCheckBoxEnabled = value;
				else
				{
					PropertyIncludePileSoilCheckBoxEnabled = false;
				}
				OnPropertyChanged(() => IncludePileSoilCheckBoxEnabled);
			}
		}

		private bool PropertyDoDynamicAnalysis;

		public bool DoDynamicAnalysis
		{
			get { return PropertyDoDynamicAnalysis; }
			set
			{
				if (PropertyDoDynamicAnalysis == value)
					return;
				PropertyDoDynamicAnalysis = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.DoDynamicAnalysis = value;
				if (value)
				{
					DoDynamicAnalysisModalSuperposition = false;
					DoQuasiStaticAnalysis = false;
				}
				IncludePileSoilCheckBoxEnabled = !value;
				OnPropertyChanged(() => DoDynamicAnalysis);
			}
		}

		private bool DoPropertyDynamicAnalysisModalSuperposition;

		public bool DoDynamicAnalysisModalSuperposition
		{
			get { return DoPropertyDynamicAnalysisModalSuperposition; }
			set
			{
				if (DoPropertyDynamicAnalysisModalSuperposition == value)
					return;
				DoPropertyDynamicAnalysisModalSuperposition = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.DoDynamicAnalysisModalSuperposition = value;
				if (value)
				{
					DoDynamicAnalysis = false;
					DoQuasiStaticAnalysis = false;
				}
				IncludePileSoilCheckBoxEnabled = !value;
				OnPropertyChanged(() => DoDynamicAnalysisModalSuperposition);
			}
		}

		private string PropertyPileSoilStatusBackgroundColor;

		public string PileSoilStatusBackgroundColor
		{
			get { return PropertyPileSoilStatusBackgroundColor; }
			set
			{
				if (PropertyPileSoilStatusBackgroundColor == value)
					return;
				PropertyPileSoilStatusBackgroundColor = value;
				OnPropertyChanged(() => PileSoilStatusBackgroundColor);
			}
		}

		private string PropertyPileSoilStatusText;

		public string PileSoilStatusText
		{
			get { return PropertyPileSoilStatusText; }
			set
			{
				if (PropertyPileSoilStatusText == value)
					return;
				PropertyPileSoilStatusText = value;
				OnPropertyChanged(() => PileSoilStatusText);
			}
		}

		private string PropertyPileSoilStatusLongText;

		public string PileSoilStatusLongText
		{
			get { return PropertyPileSoilStatusLongText; }
			set
			{
				if (PropertyPileSoilStatusLongText == value)
					return;
				PropertyPileSoilStatusLongText = value;
				OnPropertyChanged(() => PileSoilStatusLongText);
			}
		}

		private bool PropertyShallRunSplice;

		public bool ShallRunSplice
		{
			get { return PropertyShallRunSplice; }
			set
			{
				// Splice can only be on during quasi-static analysis. Any request made otherwise
				// turns it off.
				if (DoQuasiStaticAnalysis && value != false)
				{
					if (PropertyShallRunSplice == true)
						return;
					PropertyShallRunSplice = true;
					// Splice and stress stiffening exclude each other. Turning one on turns the
					// other off, and the equality guards stop the two setters from bouncing back
					// and forth.
					ShallDoStressStiffening = false;
				}
				else
				{
					if (PropertyShallRunSplice == false)
						return;
					PropertyShallRunSplice = false;
				}
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.RunSplice = PropertyShallRunSplice;

				UpdatePileSoilGuiTextAndColor();
				OnPropertyChanged(() => ShallRunSplice);
				OnPropertyChanged(() => DoQuasiStaticAnalysisWithoutPileSoil);
				OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
			}
		}

		private bool PropertyShallDoStressStiffening;

		public bool ShallDoStressStiffening
		{
			get { return PropertyShallDoStressStiffening; }
			set
			{
				if (PropertyShallDoStressStiffening == value)
					return;
				PropertyShallDoStressStiffening = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.ShallDoStressStiffening = value;
				if (value)
				{
					ShallRunSplice = false;
				}
				OnPropertyChanged(() => ShallDoStressStiffening);
			}
		}

		private int PropertyStressStiffeningLoadCase;

		public int StressStiffeningLoadCase
		{
			get { return PropertyStressStiffeningLoadCase; }
			set
			{
				if (PropertyStressStiffeningLoadCase == value)
					return;
				PropertyStressStiffeningLoadCase = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.StressStiffeningLoadCaseNumber = value;

				OnPropertyChanged(() => StressStiffeningLoadCase);
			}
		}

		private List<string> PropertyProbabilityModes = new List<string> {"Probability", "RelativeOccurrence", "AbsoluteOccurrence"};

		public List<string> ProbabilityModes
		{
			get { return PropertyProbabilityModes; }
		}

		private string PropertyProbabilityMode;

		public string ProbabilityMode
		{
			get { return PropertyProbabilityMode; }
			set
			{
				// This matches by substring, so "Proba" and "Relativ" pick the first two modes and
				// anything else, including null, means AbsoluteOccurrence. The accumulated time
				// field is used only in the two probability-based modes.
				if (value != null && value.Contains("Proba"))
				{
					if (PropertyProbabilityMode == ProbabilityModes[0])
						return;
					PropertyProbabilityMode = ProbabilityModes[0];
					AccumulatedTimeInUse = true;
				}
				else if (value != null && value.Contains("Relativ"))
				{
					if (PropertyProbabilityMode == ProbabilityModes[1])
						return;
					PropertyProbabilityMode = ProbabilityModes[1];
					AccumulatedTimeInUse = true;
				}
				else
				{
					if (PropertyProbabilityMode == ProbabilityModes[2])
						return;
					PropertyProbabilityMode = ProbabilityModes[2];
					AccumulatedTimeInUse = false;
				}
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.ProbabilityMode = PropertyProbabilityMode;

				OnPropertyChanged(() => ProbabilityMode);
			}
		}

		private double PropertyAccumulateResultsYears;

		public double AccumulateResultsYears
		{
			get { return PropertyAccumulateResultsYears; }
			set
			{
				if (Math.Abs(PropertyAccumulateResultsYears - value) < 0.01)
					return;
				PropertyAccumulateResultsYears = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.AccumulationTime = value;
				OnPropertyChanged(() => AccumulateResultsYears);
			}
		}

		private double PropertyWaveWindCombinationProbability;

		public double WaveWindCombinationProbability
		{
			get { return PropertyWaveWindCombinationProbability; }
			set
			{
				if (Math.Abs(PropertyWaveWindCombinationProbability - value) < 0.00001)
					return;
				PropertyWaveWindCombinationProbability = value;
				OnPropertyChanged(() => WaveWindCombinationProbability);
			}
		}

		private double PropertyDepth;

		public double Depth
		{
			get
			{
				DepthError = false;
				return PropertyDepth;
			}
			set
			{
				PropertyDepth = (value >= 0) ? value : 0;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.Depth = PropertyDepth;
				OnPropertyChanged(() => Depth);
			}
		}

		private double PropertyBelowMud;

		public double BelowMud
		{
			get
			{
				DepthError = false;
				return PropertyBelowMud;
			}
			set
			{
				if (Math.Abs(PropertyBelowMud - value) < 0.0001)
					return;
				PropertyBelowMud = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.BelowMud = value;
				OnPropertyChanged(() => BelowMud);
			}
		}

		public bool DepthError { get; set; }

		private double PropertySeastateSimlength;

		public double SeastateSimlength
		{
			get
			{
				SeastateSimlengthError = false;
				return PropertySeastateSimlength;
			}
			set
			{
				if (Math.Abs(PropertySeastateSimlength - value) < 0.001)
					return;
				PropertySeastateSimlength = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.SeastatsSimulationLength = value;
				OnPropertyChanged(() => SeastateSimlength);
			}
		}

		public bool SeastateSimlengthError { get; set; }

		private double PropertySmallestWavePeriod;

		public double SmallestWavePeriod
		{
			get
			{
				SmallestWavePeriodError = false;
				return PropertySmallestWavePeriod;
			}
			set
			{
				if (Math.Abs(PropertySmallestWavePeriod - value) < 0.001)
					return;
				PropertySmallestWavePeriod = value;

				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();

				Model.ProjectSettings.SmallestWavePeriod = value;
				OnPropertyChanged(() => SmallestWavePeriod);
			}
		}

		public bool SmallestWavePeriodError { get; set; }

		private double PropertyTimeStep;

		public double TimeStep
		{
			get
			{
				TimeStepError = false;
				return PropertyTimeStep;
			}
			set
			{
				if (Math.Abs(PropertyTimeStep - value) < 0.001)
					return;
				PropertyTimeStep = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.TimeStep = value;
				// The smallest wave period follows the time step at twice its value. For example,
				// a 0.1 s step gives 0.2 s.
				SmallestWavePeriod = value*2;
				// This keeps TimeIncrement <= TimeStep. Lowering the step lowers the increment to
				// match, and TimeIncrement's setter raises the step when needed.
				if (value < TimeIncrement)
				{
					TimeIncrement = value;
				}
				OnPropertyChanged(() => TimeStep);
			}
		}

		public bool TimeStepError { get; set; }

		private int PropertyWindForceNode;

		public int WindForceNode
		{
			get
			{
				WindForceNodeError = false;
				return PropertyWindForceNode;
			}
			set
			{
				PropertyWindForceNode = (value > 0) ? value : 1;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.WindForceNode = PropertyWindForceNode;
				SetUpInternalNodeNrAndExternalNodeName();
				OnPropertyChanged(() => WindForceNode);
			}
		}

		public bool WindForceNodeError { get; set; }

		private string PropertyWindForceNodeCoordinates;

		public string WindForceNodeCoordinates
		{
			get { return PropertyWindForceNodeCoordinates; }
			set
			{
				if (PropertyWindForceNodeCoordinates == value)
					return;
				PropertyWindForceNodeCoordinates = value;
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.WindForceNodeCoordinates = value;
				SetUpInternalNodeNrAndExternalNodeName();
				OnPropertyChanged(() => WindForceNodeCoordinates);
			}
		}

		private double PropertyTimeIncrement;

		public double TimeIncrement
		{
			get
			{
				TimeIncrementError = false;
				return PropertyTimeIncrement;
			}
			set
			{
				if (Math.Abs(PropertyTimeIncrement - value) < 0.0000001)
					return;
				PropertyTimeIncrement = value;
				if (value > TimeStep)
				{
					TimeStep = value;
				}
				if (Model == null)
					Model = new SesamWindExtensionSetUp();
				if (Model.ProjectSettings == null)
					Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
				Model.ProjectSettings.TimeIncrement = PropertyTimeIncrement;
				OnPropertyChanged(() => TimeIncrement);
			}
		}

		public bool TimeIncrementError { get; set; }

		public bool ReadModelAndUpdateGuiProperties(string projectFile)
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			if (!DeserializeSetupFile(projectFile))
			    return false;
			UpdateGuiProperties();
			UpdatePileSoilGuiTextAndColor();
			return true;
		}

		public ICommand UpdatePileSoilGuiTextAndColorCommand { get; private set; }

		public bool CanRunUpdatePileSoilGuiTextAndColor()
		{
			return true;
		}

		/// <summary>
		/// Update PileSoilStatusBackgroundColor,PileSoilStatusText and PileSoilStatusLongText
		/// </summary>
		public void UpdatePileSoilGuiTextAndColor()
		{
			if (!ShallRunSplice)
			{
				PileSoilStatusBackgroundColor = "#07000000";
				PileSoilStatusText = "";
				PileSoilStatusLongText = "";
				return;
			}
			ShowSesamApplicationsInstalled = Visibility.Collapsed;
			if (CanRunCanRunSpliceCommand() && FrameworkVersionOkForPileSoil())
			{
				PileSoilStatusBackgroundColor = "#FF429B35";
				PileSoilStatusText = "All Pile/Soil Files In Place";
				PileSoilStatusLongText = "Ok to run Pile/Soil";
				return;
			}
			if (!FrameworkVersionOkForPileSoil())
			{
				PileSoilStatusBackgroundColor = "Coral";
				PileSoilStatusText = "Wrong Framework-version";
				PileSoilStatusLongText = "";
				if (!SesamApplicationsInstalled.Contains("Framework"))
					SesamApplicationsInstalled = string.Format(
						"Framework-version in Application Version Manager too old to run Pile/Soil! (Found version {0}. Need version 3.6.6 or higher.)",
						FrameworkVersionNumberFromAvm());
				ShowSesamApplicationsInstalled = Visibility.Visible;
				ActualStatus = string.Format("Found Framework version {0} in Application Version Manager",
					FrameworkVersionNumberFromAvm());
				ActualStatus = "Pile/Soil analysis require Framework version 3.6.6 or higer.";
				return;
			}
			if (!CanRunCanRunSpliceCommand() && ShallRunSplice)
			{
				PileSoilStatusBackgroundColor = "Coral";
				PileSoilStatusText = "Files missing!";
				PileSoilStatusLongText = "Please check for missing T21-file, gensoid.inp and splice.inp!";
			}
		}

		private void UpdateGuiProperties()
		{
			try
			{
				Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
				StructureFile = Model.ProjectSettings.StructureFile;
				UpdateModelWithWaveWindCombinationPartToGrid();
				// The order matters. The settings are applied through setters that clear each
				// other, so splice is applied after the analysis mode it depends on.
				ShallDoStressStiffening = Model.ProjectSettings.ShallDoStressStiffening;
				DoDynamicAnalysis = Model.ProjectSettings.DoDynamicAnalysis;
				DoDynamicAnalysisModalSuperposition = Model.ProjectSettings.DoDynamicAnalysisModalSuperposition;
				// Quasi-static is derived, not stored. It is true only when neither dynamic mode
				// was saved.
				DoQuasiStaticAnalysis = !DoDynamicAnalysis && !DoDynamicAnalysisModalSuperposition;
				NumberOfEigenvaluesUsedForModalSuperPosition = Model.ProjectSettings.NumberOfEigenvaluesUsedForModalSuperPosition;
				StressStiffeningLoadCase = Model.ProjectSettings.StressStiffeningLoadCaseNumber;
				IncludeSelfWeight = Model.ProjectSettings.IncludeSelfWeight;
				Gravity = Model.ProjectSettings.Gravity;
				WaveLoadCaseNumber = Model.ProjectSettings.LoadCaseNumber;
				Depth = Model.ProjectSettings.Depth;
				BelowMud = Model.ProjectSettings.BelowMud;
				SeastateSimlength = Model.ProjectSettings.SeastatsSimulationLength;
				SmallestWavePeriod = Model.ProjectSettings.SmallestWavePeriod;
				// TimeStep is restored before TimeIncrement so each setter's limit check compares
				// against the saved partner value.
				TimeStep = Model.ProjectSettings.TimeStep;
				TimeIncrement = Model.ProjectSettings.TimeIncrement;
				IsWindNodeNrMode = Model.ProjectSettings.UseWindForceNodeNumberAndNotCoordinates;
				WindForceNode = Model.ProjectSettings.WindForceNode;
				WindForceNodeCoordinates = Model.ProjectSettings.WindForceNodeCoordinates;
				ShallRunSplice = Model.ProjectSettings.RunSplice;
				ProbabilityMode = Model.ProjectSettings.ProbabilityMode;
				AccumulateResultsYears = Model.ProjectSettings.AccumulationTime;
				PileInputFile = Path.GetFileName(GetFileName(PileInputFileSuffix));
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Problem reading xml-file {0}. Corrupt or wrong format.", ProjectFile);
			}
		}

		/// <summary>
		/// Delete all folders that are not mentioned in the wind setup xml file.
		/// </summary>
		/// <returns>Returns true if all unused folders were removed from the project. False if not all or any unused folders were removed.</returns>
		public bool DeleteUnusedWaveWindFolders()
		{
			return Model != null && Model.WaveWindCombination != null && ProjectFolderPath != null &&
			       FileHelper.DeleteUnunsedWaveWindFolders(Model.WaveWindCombination, ProjectFolderPath);
		}

		public void UpdateModelAndSetupFile(string projectFile)
		{
			Log.DebugFormat("{0} file: {1}", MethodBase.GetCurrentMethod(), projectFile);

			SerializeSetupFile(projectFile);

			DeleteUnusedWaveWindFolders();
		}

		public bool DeserializeSetupFile(string projectFile)
		{
			try
			{
				var serializer = new XmlSerializer(typeof (SesamWindExtensionSetUp));
				// DTD processing is ignored and no resolver is used, so the setup XML cannot pull
				// in external entities.
				var readerSettings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Ignore, XmlResolver = null};
				using (var file = new StreamReader(projectFile))
				using (var reader = XmlReader.Create(file, readerSettings))
				{
					Model = (SesamWindExtensionSetUp) serializer.Deserialize(reader);
					// An empty property name refreshes every binding after the model is replaced.
					OnPropertyChanged("");
				}
				ActualStatus = string.Format("Read model from: {0}", projectFile);

				// Return true if deserialization succeeded.
				return (Model.ProjectSettings != null);
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException)
				{
					ActualStatus = string.Format("File: {0} not found.", projectFile);
				}
				else if (ex is DirectoryNotFoundException)
				{
					ActualStatus = string.Format("Coud not find directory: {0}.", projectFile);
				}
				else
				{
					ActualStatus = string.Format("Invalid or corrupt file: {0}.", projectFile);
				}
				DisableAndEmptyMainWindow();

				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		public bool SerializeSetupFile(string projectFile)
		{
			Log.DebugFormat("Start: {0}", MethodBase.GetCurrentMethod());
			try
			{
				if (projectFile == null)
				{
					Log.ErrorFormat("Exception in:{0} => ProjectFile was null...", MethodBase.GetCurrentMethod());
					return false;
				}
				var serializer = new XmlSerializer(typeof (SesamWindExtensionSetUp));
				var file = new StreamWriter(projectFile);
				serializer.Serialize(file, Model);
				file.Close();
				ActualStatus = string.Format("Saved model to: {0}", projectFile);
				return true;
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Cannot save to file: {0} - Check permissions!", ProjectFile);
				return false;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Cannot save model in folder:{0} Exception: {1}", ProjectFile, ex);
				return false;
			}
		}

		/// <summary>
		/// Create new empty xml Setup file.
		/// </summary>
		/// <param name="projectFile"></param>
		/// <returns></returns>
		public bool CreateEmptySetupFile(string projectFile)
		{
			try
			{
				var emptyModel = new SesamWindExtensionSetUp
				{
					ProjectSettings = new SesamWindExtensionSetUpProjectSettings
					{
						Depth = 0,
						BelowMud = 0,
						LoadCaseNumber = 0,
						ShallDoStressStiffening = false,
						StressStiffeningLoadCaseNumber = 0,
						StructureFile = "",
						SeastatsSimulationLength = 0,
						SmallestWavePeriod = 0,
						TimeStep = 0,
						TimeIncrement = 0,
						UseWindForceNodeNumberAndNotCoordinates = true,
						WindForceNode = 0,
						WindForceNodeCoordinates = "0,0,0",
						RunSplice = false,
						ProbabilityMode = "AbsoluteOccurence",
						AccumulationTime = 0,
						Gravity = DefaultGravity
					},
					WaveWindCombination = new SesamWindExtensionSetUpWaveWindCombination[1]
				};

				emptyModel.WaveWindCombination[0] = GetNewWaveWindCombination();
				Serialization<SesamWindExtensionSetUp>.Serialize(emptyModel, projectFile);
				ProjectFile = projectFile;
				return true;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Cannot create new setup file: {0}", ex);
				return false;
			}
		}

		public static SesamWindExtensionSetUpWaveWindCombination GetNewWaveWindCombination()
		{
			var uniqueId = Guid.NewGuid().ToString();
			return new SesamWindExtensionSetUpWaveWindCombination
			{
				UniqueId = uniqueId,
				MainWaveDirection = 0,
				WindInputFile = "",
				ResultInputFile = "",
				WindDirection = 0,
				Gamma = 0,
				WaveHeight = 0,
				ZeroCrossingPeriod = 0,
				WaveSeed = 1,
				WindSpeed = 0,
				OffsetTime = 0,
				FatigueStopTime = 0
			};
		}

		public void RunAll(bool selectedOnly)
		{
			RunAllParallell(selectedOnly);
			Console.WriteLine(@"All tasks put in execution pipeline. Number of parallel tasks: {0}", NumberOfParallelTasks);
		}

		public void RunAllParallell(bool selectedOnly)
		{
			// The setup file is saved first, so the jobs read the current project settings and the
			// deleted-combination folders are purged before any run.
			SaveSetUpFile();
			if (!FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			// Any missing input templates are copied in before the jobs are built. Otherwise a
			// step would start without its input file.
			CheckThatInputFilesExists();
			Log.InfoFormat("RunAllParallel selectedOnly: {0}", selectedOnly);
			Console.WriteLine(Resources.MainWindowViewModel_RunAllParallell_);
			JobInCloud = false;
			CompletedExecutions = 0;
			SetUpInternalNodeNrAndExternalNodeName();
			foreach (var combination in Model.WaveWindCombination)
			{
				if (!selectedOnly || combination.Selected)
				{
					// Progress starts at a small non-zero value (about 3.14 %) so a scheduled row
					// shows as started even before the job reports any progress.
					combination.Progress = Math.PI;
					combination.JobStatus = "Scheduled...";
					Console.WriteLine("Starting job: {0} Windfile: {1} Dir: {2} Speed: {3} Hs: {4} Tz: {5} Start: {6} Stop: {7} Prob: {8}", combination.UniqueId, combination.WindInputFile, combination.MainWaveDirection, combination.WindSpeed, combination.WaveHeight, combination.ZeroCrossingPeriod, combination.OffsetTime, combination.FatigueStopTime, combination.NumberofOccurrences);
					// Stale framework outputs from an earlier run are removed before each job
					// starts, so the completion check in analysisJob_PropertyChanged cannot pick
					// up an old result file.
					RemoveAllFilesExceptSinAndSifFromDirectory(Path.Combine(ProjectFolderPath, combination.UniqueId));
					RunThisCombination(combination);
				}
			}
			StartedExcecutions = tasksInExecution.Count;
			ActualStatus = string.Format("Processing {0} wave/wind combinations.", tasksInExecution.Count);
		}

		public bool RunThisCombination(SesamWindExtensionSetUpWaveWindCombination combination)
		{
			try
			{
				var execModelCombination = CreateExecutionModelCombination(Model.ProjectSettings, combination);

				if (execModelCombination == null)
					return false;

				var taskDefinition = WindAnalysisJob.TaskDefinitions[0];

				var t = new WindAnalysisJob(taskDefinition, combination.UniqueId, execModelCombination)
				{
					ProjectFolderPath = ProjectFolderPath
				};
				// The handler is attached before Run so that no early state change is missed.
				t.PropertyChanged += analysisJob_PropertyChanged;
				t.Run();

				if (tasksInExecution != null)
				{
					Console.WriteLine("Adding new job: " + t.JobId + " - " + t);
					// Jobs are keyed by JobId. Adding the same id twice throws, and the exception
					// is reported as a failure of this combination.
					tasksInExecution.Add(t.JobId, t);
				}
				else
				{
					Console.WriteLine("RunThisCombination tasksInExecution == null");
				}
				return true;
			}
			catch (Exception ex)
			{
				ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
				Console.WriteLine("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
				combination.JobStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
			    return false;
			}
		}

		void analysisJob_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SesamWindExtensionSetUpWaveWindCombination changedWaveWindCombination = GetCombinationThatChanged(sender);
			if (changedWaveWindCombination == null)
				return;

			if (e is JobEvent)
			{
				TaskExecutionEvent latestEvent = ((JobEvent) e).ExecutionEvent;
				switch (latestEvent.EventType)
				{
					case TaskExecutionEventType.Progress:
						Log.DebugFormat("TaskExecutionEventType.Progress: {0}", ((JobEvent) e).ExecutionEvent.Progress);
						// Job progress arrives as a fraction from 0 to 1. The grid shows percent,
						// so for example 0.42 becomes 42.
						changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
						break;
					case TaskExecutionEventType.StateChange:
						Log.DebugFormat("TaskExecutionEventType.StateChange: {0}", latestEvent.JobState);

						if (latestEvent.JobState == TaskExecutionJobState.Complete)
						{
							// A job leaves tasksInExecution on Complete, Faulted or Cancelled.
							// This count drives CanRunSelectedWindWaveCombinations and the exit
							// and cancel commands.
							tasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							// A completion counts as fully successful only if the framework result
							// file exists and is not still locked by the writer.
							if (GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(((JobEvent) e).Job.Loadcase) &&
							    !GALDALOR.Sesam.Wind.Helpers.FileHelper.IsFileLocked(((JobEvent) e).Job.Loadcase))
							{
								if (PlaySounds)
									SystemSounds.Asterisk.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed at {0:HH:mm:ss}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId));

								ActualStatus = string.Format("Completed at {0:HH:mm:ss} Job Folder: {1}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId), ((JobEvent)e).Job.Loadcase.UniqueId);

								changedWaveWindCombination.Progress = 100;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
							else if (!ShallRunFramework && !GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(((JobEvent) e).Job.Loadcase))
							{
								if (PlaySounds)
									SystemSounds.Asterisk.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed at {0:HH:mm:ss} but no Framework result file created.",
										WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId));
								ActualStatus = string.Format("Completed at {0:HH:mm:ss} Job Folder: {1}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId), ((JobEvent) e).Job.Loadcase.UniqueId);
								changedWaveWindCombination.Progress = 90;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
							else
							{
								if (PlaySounds)
									SystemSounds.Hand.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed with error at {0:HH:mm:ss}, no result file found in folder. Check Framework.mlg",
										((JobEvent) e).ExecutionEvent.Time);
								changedWaveWindCombination.Progress = 90;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
						}
					    else if (latestEvent.JobState == TaskExecutionJobState.Faulted)
						{
							if (PlaySounds)
								SystemSounds.Hand.Play();
							tasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							changedWaveWindCombination.JobStatus =
								string.Format("{0} at {1:HH:mm} Message: {2}", latestEvent.JobState, ((JobEvent) e).ExecutionEvent.Time,
									GetFirstLineOfString(((JobEvent) e).ExecutionEvent.ErrorInfo.Message));
							ActualStatus = ((JobEvent) e).ExecutionEvent.ErrorInfo.Message;
							Log.ErrorFormat("Excecution faulted at {2:HH:mm} minutes. Message: {0},\n Exception: {1}",
								((JobEvent) e).ExecutionEvent.ErrorInfo.Message, ((JobEvent) e).ExecutionEvent.ErrorInfo.Exception,
								((JobEvent) e).ExecutionEvent.Time);
							Console.WriteLine("Excecution faulted at {2:HH:mm} minutes. Message: {0},\n Exception: {1}",
								((JobEvent) e).ExecutionEvent.ErrorInfo.Message, ((JobEvent) e).ExecutionEvent.ErrorInfo.Exception,
								((JobEvent) e).ExecutionEvent.Time);
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Cancelled)
						{
							if (PlaySounds)
								SystemSounds.Beep.Play();
							changedWaveWindCombination.JobStatus = string.Format("Cancelled at {0:HH:mm}", ((JobEvent) e).ExecutionEvent.Time);

							tasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Cancelling)
						{
							changedWaveWindCombination.JobStatus = "Cancelling...";
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Processing)
						{
							changedWaveWindCombination.JobStatus = "Processing...";
							changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
							// A Processing state that reports 0 progress is shown as 5 %, so the
							// row visibly leaves the scheduled state.
							if (Math.Abs(changedWaveWindCombination.Progress - (0.0)) < 0.000001)
							{
								changedWaveWindCombination.Progress = 5;
							}
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Created)
						{
							changedWaveWindCombination.JobStatus = "Created...";
							changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						break;
					case TaskExecutionEventType.TaskStatusChanged:
						changedWaveWindCombination.JobStatus = ((JobEvent) e).ExecutionEvent.Message;
						Log.DebugFormat("TaskExecutionEventType.TaskStatusChange: {0}", ((JobEvent) e).ExecutionEvent.Message);
						if (((JobEvent) e).ExecutionEvent.Message != null)
							ActualStatus = string.Format("Status changed: {0}", ((JobEvent) e).ExecutionEvent.Message);
						break;
					default:
						break;
				}
			}
		}

		public string GetProgressBar(double progress)
		{
			// Values above 1 are treated as already being a percentage and are returned as plain
			// text with no bar.
			if (progress > 1)
				return progress.ToString();
			string progressText = "";
			// The loop runs 41 times (i = 0 to 40), so the bar is 41 symbols long. A cell gets '#'
			// while progress*40 > i. For example, 0.5 gives 20 '#' followed by 21 '.'.
			for (int i = 0; i <= 40; i++)
			{
				string symbol = ((progress*40 > i) ? "#" : ".");
				progressText += symbol;
			}
			string perCent = " " + string.Format("{00:0}", progress*100) + "% ";
			// The percent label overwrites the bar. The text before it is the first 23 symbols
			// minus the label length, and the text after it is symbols 23 to 39. For " 50% " (5
			// chars) that is 18 + 5 + 17 = 40 chars between the brackets.
			string before = progressText.Substring(0, 23 - perCent.Length);
			string after = progressText.Substring(23, 17);
			var fullSting = before + perCent + after;
			return "[" + fullSting + "]";
		}

		public SesamWindExtensionSetUpWaveWindCombination GetCombinationThatChanged(object sender)
		{
			WindAnalysisJob analysisjob = (WindAnalysisJob) sender;
			// This throws KeyNotFoundException if the job's id is not in the lookup. The lookup is
			// only rebuilt in UpdateModelWithWaveWindCombinationPartToGrid.
			return waveWindCombinationLookup[analysisjob.JobId];
		}

		/// <summary>
		/// Create a SesamWindLoadcase.
		/// </summary>
		/// <param name="projectSettings"></param>
		/// <param name="combination"></param>
		/// <returns></returns>
		public SesamWindLoadcase CreateExecutionModelCombination(SesamWindExtensionSetUpProjectSettings projectSettings,
			SesamWindExtensionSetUpWaveWindCombination combination)
		{
			if (combination == null)
			{
				ActualStatus = "Please check the input: combination == null";
				return null;
			}

			return new SesamWindLoadcase
			{
				Model = new SesamWindExtensionSetUp { ProjectSettings = Model.ProjectSettings },
				Combination = combination,
				DoStressStiffening = ShallDoStressStiffening,
				StressStiffeningLoadCaseNumber = StressStiffeningLoadCase,
				IncludeSelfWeight = IncludeSelfWeight,
				Gravity = Gravity,
				RunWajac = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunWajac,
				RunMerger = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunMerger,
				DoDynamicAnalysis = DoDynamicAnalysis,
				DoDynamicanalysisModelSuperPosition = DoDynamicAnalysisModalSuperposition,
				DeleteIntermediateFiles = DeleteIntermediateFiles,
				NumberOfEigenvaluesUsedForModalSuperPosition = NumberOfEigenvaluesUsedForModalSuperPosition,
				RunSestra = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSestra && !ShallRunSplice,
				RunSestraReduction = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunPileSoil = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice,
				RunGensod = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunSplice = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunSestraRetracking = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunFramework = ShallRunFramework,
				UniqueId = combination.UniqueId,
				ProjectDirectory = ProjectFolderPath,
				WorkingDirectory = Path.Combine(ProjectFolderPath, combination.UniqueId),
				RelativeStructureFilePath = projectSettings.StructureFile,
				PeakEnhancement = combination.Gamma,
				WaveSeed = combination.WaveSeed,
				WaveDirection = combination.MainWaveDirection,
				WindSpeed = combination.WindSpeed,
				OffsetTime = combination.OffsetTime,
				NumberOfOccurrences = combination.NumberofOccurrences,
				Progress = 0.0,
				WajacContext = new WajacExecutionContext()
				{
					WaveLoadCaseNumber = projectSettings.LoadCaseNumber,
					SeastateSimlength = SeastateSimlength,
					SmallestWavePeriod = SmallestWavePeriod,
					TimeStep = TimeStep,
					Depth = projectSettings.Depth,
					BelowMud = projectSettings.BelowMud,
					WaveHeight = combination.WaveHeight,
					ZeroCrossingPeriod = combination.ZeroCrossingPeriod,
					Gamma = combination.Gamma
				},
				WindLoadFile = combination.WindInputFile,
				WindLoadDirection = combination.WindDirection,
				WindMergeData = new WindMergeContext()
				{
					IdOfNodeWhereWindForcesShallBeApplied = InternalNodeNr,
					TimeIncrement = TimeIncrement,
					FemFileNumber = 1
				}
			};
		}

		public void UpdateModelWithWaveWindCombinationPartToGrid()
		{
			Log.DebugFormat("Start: {0}", MethodBase.GetCurrentMethod());

			if (Model != null && WaveWindCombinations != null)
			{
				WaveWindCombinations.Clear();
				if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
				{
					foreach (SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
					{
						if (!WaveWindCombinations.Contains(combination))
						{
							DateTime? mainWindowsJobStatus = GetLastWaveWindCompletionDateTimeForSinFile(combination.UniqueId);
							if (mainWindowsJobStatus != null)
							{
								combination.Progress = 100;
								combination.JobStatus = string.Format("{0} {1}", "Completed on", mainWindowsJobStatus);
							}
							if (!string.IsNullOrEmpty(combination.ResultInputFile))
							{
								combination.WindInputFile = "";
							}
							WaveWindCombinations.Add(combination);
						}
					}
				}
			}
			OnPropertyChanged(() => WaveWindCombinations);
			// The lookup lets job events find their grid row by UniqueId. ToDictionary throws if
			// two rows share a UniqueId.
			waveWindCombinationLookup = WaveWindCombinations.ToDictionary(c => c.UniqueId);
		}

		public static SesamWindExtensionSetUpWaveWindCombination GetNewEmptyWaveWindCombination()
		{
			var uniqueId = Guid.NewGuid().ToString();
			return new SesamWindExtensionSetUpWaveWindCombination
			{
				UniqueId = uniqueId,
				WindInputFile = "",
				ResultInputFile = ""
			};
		}

		private DateTime? WaveWindCombinationCompletionTime(string uniqueId)
		{
			var returnValue = DateTime.Now;
			var sinTime = GetLastWaveWindCompletionDateTimeForSinFile(uniqueId);
			// If no output file exists, the current time is used instead.
			return sinTime ?? returnValue;
		}

		public DateTime? GetLastWaveWindCompletionDateTimeForSinFile(string uniqueId)
		{
			try
			{
				var currentDirectory = Path.Combine(ProjectFolderPath, uniqueId);
				var fileWithoutCompletePath = GetFileNameOfSinFile(currentDirectory);

				// This returns null when there is no framework output file. Otherwise it returns
				// the file's last write time, which is used as the completion time.
				return fileWithoutCompletePath == String.Empty ? default(DateTime?) : File.GetLastWriteTime(Path.Combine(currentDirectory, fileWithoutCompletePath));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public void UpdateModelWithWaveWindCombinationPartFromGrid()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			if (Model != null)
			{
				if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
				{
					foreach (SesamWindExtensionSetUpWaveWindCombination combinationInTheModel in Model.WaveWindCombination)
					{
						// A combination that is in the model but no longer in the grid has been
						// removed by the user. Its folder is renamed for undo and it is pushed
						// onto the undo list.
						if (!WaveWindCombinations.Any(combinationInTheGUI => combinationInTheModel.UniqueId == combinationInTheGUI.UniqueId))
						{
							DeleteWaveWindCombinationFolder(combinationInTheModel.UniqueId);
							DeletedWaveWindCombinations.Add(combinationInTheModel);
						}
						combinationInTheModel.MainWaveDirection = InputCheck.GetMainWaveDirectionBetween0and360(combinationInTheModel.MainWaveDirection);
						combinationInTheModel.WindDirection = InputCheck.GetWindDirectionBetweenMinus360and360(combinationInTheModel.WindDirection);
					}
				}
				// An empty grid stores null instead of an empty array in the model.
				if (WaveWindCombinations.Count == 0)
				{
					Model.WaveWindCombination = null;
					return;
				}
				Model.WaveWindCombination = new SesamWindExtensionSetUpWaveWindCombination[WaveWindCombinations.Count];
				for (int i = 0; i < WaveWindCombinations.Count; i++)
				{
					// Rows added directly in the grid may have no id. One is created so each
					// combination gets its own working folder.
					if (String.IsNullOrEmpty(WaveWindCombinations[i].UniqueId))
					{
						WaveWindCombinations[i].UniqueId = Guid.NewGuid().ToString();
					}
					WaveWindCombinations[i].MainWaveDirection = InputCheck.GetMainWaveDirectionBetween0and360(WaveWindCombinations[i].MainWaveDirection);
					WaveWindCombinations[i].WindDirection = InputCheck.GetWindDirectionBetweenMinus360and360(WaveWindCombinations[i].WindDirection);
					Model.WaveWindCombination[i] = WaveWindCombinations[i];
				}
			}
		}

		public ICommand PasteFromClipboardToWaveWindCombinationGridCommand { get; private set; }

		public bool CanRunPasteFromClipboardToWaveWindCombinationGridCommand()
		{
			return true;
		}

		public void PasteFromClipboardToWaveWindCombinationGrid()
		{
			try
			{
				var retrievedData = System.Windows.Clipboard.GetData(DataFormats.Text).ToString();
				if (!String.IsNullOrEmpty(retrievedData))
				{
					PasteFromClipboard(retrievedData);
				}
			}
			catch (Exception ex)
			{
				Log.DebugFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public bool PasteFromClipboard(String data)
		{
			if (!String.IsNullOrEmpty(data))
			{
				// Carriage returns are removed so both CRLF and LF line endings split cleanly.
				// Blank lines are skipped.
				data = data.Replace("\r", "");
				string[] lines = data.Split('\n');
				List<SesamWindExtensionSetUpWaveWindCombination> combinations = new List<SesamWindExtensionSetUpWaveWindCombination>();
				foreach (string line in lines)
				{
					if (!string.IsNullOrEmpty(line))
					{
						string[] sArray = line.Split('\t');
						SesamWindExtensionSetUpWaveWindCombination combination = GetNewWaveWindCombination();
						// Tab-separated columns are mapped by index in the grid's column order.
						// Column 0 is ignored. A cell that does not parse gives 0 because the
						// TryParse result is not checked.
						for (int i = 0; i < sArray.Length; i++)
						{
							Double doubleValue;
							int intValue;
							double.TryParse(sArray[i], out doubleValue);
							// intValue is parsed but none of the cases read it.
							int.TryParse(sArray[i], out intValue);
							switch (i)
							{
								case 1: combination.ResultInputFile = sArray[i]; break;
								case 2: combination.WindInputFile = sArray[i]; break;
								case 3: combination.WindSpeed = doubleValue; break;
								case 4: combination.WindDirection = doubleValue; break;
								case 10: combination.OffsetTime = doubleValue; break;
								case 11: combination.FatigueStopTime = doubleValue; break;
								case 6: combination.WaveHeight = doubleValue; break;
								case 7: combination.ZeroCrossingPeriod = doubleValue; break;
								case 8: combination.Gamma = doubleValue; break;
								case 9: combination.WaveSeed = doubleValue; break;
								case 5: combination.MainWaveDirection = doubleValue; break;
								case 12: combination.NumberofOccurrences = doubleValue; break;
							}
						}
						combinations.Add(combination);
					}
				}
				if (combinations.Count > 0)
				{
					AddWaveWindToTheEndOfList(combinations);
				}
				return true;
			}
			return false;
		}

		private void AddWaveWindToTheEndOfList(List<SesamWindExtensionSetUpWaveWindCombination> combinations)
		{
			if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
			{
				// The existing rows are put in front, so new or restored combinations are appended
				// at the end and the earlier order is kept.
				combinations.InsertRange(0, Model.WaveWindCombination);
			}
			Model.WaveWindCombination = combinations.ToArray();
			UpdateModelWithWaveWindCombinationPartToGrid();
		}

		public void AddNewRowToDataGrid(SesamWindExtensionSetUpWaveWindCombination newCombination)
		{
			List<SesamWindExtensionSetUpWaveWindCombination> combinations = new List<SesamWindExtensionSetUpWaveWindCombination> {newCombination};
			AddWaveWindToTheEndOfList(combinations);
		}

		public void SetAllWaveWindCombinationsSelected(bool selected)
		{
			foreach (var combination in WaveWindCombinations)
			{
				combination.Selected = selected;
			}
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		public void SetAllWaveWindCombinationsWithResultsSelected(bool selected)
		{
			foreach (var combination in WaveWindCombinations)
			{
				if (FolderContainsResultFile(Path.Combine(ProjectFolderPath, combination.UniqueId)))
				{
					combination.Selected = selected;
				}
				else
				{
					combination.Selected = !selected;
				}
			}
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		public void SetNext10UnselectedWithoutResultsToSelected()
		{
			var numberOfSelectionsDone = 0;
			foreach (var combination in WaveWindCombinations)
			{
				if (numberOfSelectionsDone >= 10) break;
				if (!combination.Selected && !FolderContainsResultFile(Path.Combine(ProjectFolderPath, combination.UniqueId)))
				{
					combination.Selected = true;
					numberOfSelectionsDone++;
				}

			}
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		private bool FolderContainsResultFile(string folder)
		{
			try
			{
				return GetFileNameOfSinFile(folder) != String.Empty;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private string GetFileNameOfSinFile(string folder)
		{
			return GALDALOR.Sesam.Wind.Helpers.FileHelper.GetFrameworkOutPutFileSin(folder);
		}

		public Vector3D ConvertFromStringToVector(string input) //"Path3D <-45,0,5> <-45,-30,-2>"
		{
			Log.DebugFormat("{0} input: {1}", MethodBase.GetCurrentMethod(), input);
			if (input != null)
			{
				// All spaces are removed and the brackets are stripped before splitting on commas.
				// For example, "(-45, 0, 5)" becomes (-45, 0, 5). Anything that is not exactly
				// three values gives (0, 0, 0).
				input = input.Replace(" ", "");
				input = Regex.Replace(input, @"\(|\)", "");
				string[] stringValues = Regex.Split(input, @" |,|, ");
				if (stringValues.Length == 3)
				{
					try
					{
						Vector3D returnVector = new Vector3D(Convert.ToDouble(stringValues[0], CultureInfo.InvariantCulture),
							Convert.ToDouble(stringValues[1], CultureInfo.InvariantCulture),
							Convert.ToDouble(stringValues[2], CultureInfo.InvariantCulture));
						Log.DebugFormat("Return: {0}, {1}, {2}", returnVector.X, returnVector.Y, returnVector.Z);
						return returnVector;
					}
					catch (Exception ex)
					{
						ActualStatus = string.Format("Exception when converting wind loads node coordinates: {0}", ex);
						Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
					}
				}
			}
			return new Vector3D(0, 0, 0);
		}

		public double SnapMainWindowTopValueInsideWindow(double mainWindowPositionTop, double virtualScreenHeight,
			double mainWindowSizeHeight)
		{
			if (mainWindowPositionTop < 0)
			{
				return 0;
			}
			if ((mainWindowPositionTop + mainWindowSizeHeight) <= virtualScreenHeight)
			{
				return mainWindowPositionTop;
			}
			// A window larger than the screen is pinned to 0. Otherwise one that sticks out is
			// moved back so its far edge meets the screen edge.
			if (mainWindowPositionTop + mainWindowSizeHeight > virtualScreenHeight && virtualScreenHeight - mainWindowSizeHeight < 0)
			{
				return 0;
			}
			return virtualScreenHeight - mainWindowSizeHeight;
		}

		public double SnapMainWindowLeftValueInsideWindow(double mainWindowPositionLeft, double virtualScreenWidth,
			double mainWindowSizeWidth)
		{
			if (mainWindowPositionLeft < 0)
			{
				return 0;
			}
			if ((mainWindowPositionLeft + mainWindowSizeWidth) <= virtualScreenWidth)
			{
				return mainWindowPositionLeft;
			}
			if (mainWindowPositionLeft + mainWindowSizeWidth > virtualScreenWidth && virtualScreenWidth - mainWindowSizeWidth < 0)
			{
				return 0;
			}
			return virtualScreenWidth - mainWindowSizeWidth;
		}

		public double GetMainWindowHeightValue(double mainWindowSizeHeight, double virtualScreenHeight)
		{
			return ((mainWindowSizeHeight <= virtualScreenHeight) ? mainWindowSizeHeight : virtualScreenHeight);
		}

		public double GetMainWindowWidthValue(double mainWindowSizeWidth, double virtualScreenWidth)
		{
			return ((mainWindowSizeWidth <= virtualScreenWidth) ? mainWindowSizeWidth : virtualScreenWidth);
		}

		public void DisableAndEmptyMainWindow()
		{
			// With '|' this condition is true for any value of StructureFile.
			if (StructureFile != "" | StructureFile != null)
				StructureFile = "";
			WindForceNode = 0;
			WindForceNodeCoordinates = "";
			InternalNodeNr = 0;
			ShallDoStressStiffening = false;
			SeastateSimlength = 0;
			TimeStep = 0;
			TimeIncrement = 0;
			Depth = 0;
			BelowMud = 0;
			ShallRunSplice = false;
			if (WaveWindCombinations != null)
				WaveWindCombinations.Clear();
			if (ResultsTable != null)
				ResultsTable.Clear();
			ProjectFile = "";
			MainWindowFieldsEnabled = false;
		}

		public void GetSesamApplicationsInAvm(List<string> applicationsToCheck)
		{
			try
			{
				SesamApplicationsInstalled = "";
				String appenderForWarningSesamAppMessage = "";
				String separator = "";
				ShowSesamApplicationsInstalled = Visibility.Collapsed;
				foreach (var application in applicationsToCheck)
				{
					if (!ApplicationIsListedInAvm(application))
					{
						ShowSesamApplicationsInstalled = Visibility.Visible;
						appenderForWarningSesamAppMessage += (separator + application);
						separator = ", ";
					}
				}
				if (appenderForWarningSesamAppMessage != "")
				{
					// Only the last ", " becomes " and ". For example, "Sestra, Splice, Wajac"
					// becomes "Sestra, Splice and Wajac".
					appenderForWarningSesamAppMessage = ReplaceLastOccurrence(appenderForWarningSesamAppMessage, separator, " and ");
					SesamApplicationsInstalled = "Warning: " + appenderForWarningSesamAppMessage + " not installed. ";
				}

				var frameworkVersion = new Version(FrameworkVersionNumberFromAvm());
				var version366 = new Version("3.6.6");
				if (!FrameworkVersionOkForPileSoil() && !SesamApplicationsInstalled.Contains("Framework"))
				{
					SesamApplicationsInstalled +=
						String.Format("        Warning: Framework-version too old. Must be {1} or newer. Found {0}        ",
							frameworkVersion, version366);
					ShowSesamApplicationsInstalled = Visibility.Visible;
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		public static string ReplaceLastOccurrence(string source, string find, string replace)
		{
			try
			{
				// If find is missing, LastIndexOf gives -1. Remove then throws and the source is
				// returned unchanged.
				int place = source.LastIndexOf(find, StringComparison.Ordinal);
				var result = source.Remove(place, find.Length).Insert(place, replace);
				return result;
			}
			catch
			{
				return source;
			}
		}

		public bool ApplicationIsListedInAvm(string application)
		{
			try
			{
				if (AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application) != null)
				{
					return true;
				}
				ActualStatus = string.Format("Warning: {0} not installed!", application);
				return false;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Problem searching for application {0} in AVM.", application);
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		public static bool IsFrameworkOlderOrSameAsVersion371(string application)
		{
			try
			{
				var frameworkVersion = new Version(
					AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application).VersionNumber);
				// This returns true only for versions strictly below 3.7.0.
				var version370 = new Version("3.7.0");
				return (frameworkVersion < version370);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		private static string FrameworkVersionNumberFromAvm()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Framework").VersionNumber;
			}
			catch (Exception ex)
			{

				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				// "0.0.0" is returned when Framework cannot be found, so version checks fail
				// cleanly instead of throwing.
				return "0.0.0";
			}
		}

		~MainWindowViewModel()
		{
			// The project claim is released when the view model is finalized.
			FileHelper.ReleaseProject(ProjectFolderPath);
		}

		public void UpdateButtonsOnWaveWindCombinationTab()
		{
			OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
		}
	}
}
