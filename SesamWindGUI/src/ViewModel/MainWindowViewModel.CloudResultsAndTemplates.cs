/*
 * Restores template input files, submits wave/wind combinations to the Sesam Cloud client, and
 * reads fatigue damage results into the results table. ShowAzureWindow claims the project, saves
 * the setup, replaces the cloud client and shows the login dialog. On acceptance,
 * CheckCredentialsAndRun checks authentication and calls RunAllInAzure, which builds one execution
 * model and job per combination, submits them together, then starts a background task that polls
 * job states. ReadResult clears the table and calls SummaryOfResults, which builds damage XML on a
 * worker thread from each selected combination's result file, then filters and sorts it into rows.
 * The node-number and node-coordinate mode properties keep each other opposite.
 */
namespace SesamWindGUI.ViewModel {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using GALDALOR.BRIX.Explorer;
    using GALDALOR.BRIX.TaskExecution;
    using GALDALOR.BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.Sesam.Wind.CloudClient;
    using GALDALOR.Sesam.Wind.CloudData;
    using GALDALOR.Sesam.Wind.ExecutionModel;
    using GALDALOR.Sesam.Wind.Helpers;
    using Microsoft.Win32;
    using SesamWindDamageResults;
    using SesamWindGUI.Properties;
    using SesamWindGUI.View;
    using SesamWindModel;

    public partial class MainWindowViewModel : NotifyPropertyChangedBase {
        /// <summary>
        /// Each check restores a template only when the file is missing from the project folder and
        /// the option that needs it is on. The Wajac and Framework checks always run, because their
        /// CanRun methods return true.
        /// </summary>
        public void CheckThatInputFilesExists() {
            // When no Wajac file is selected, this falls back to WajacConstFileName, the same
            // fallback UseDefaultWajacInpFile uses, so the file checked is the file rewritten.
            if (CanRunUseDefaultWajacInpFileCommand() && !File.Exists(Path.Combine(ProjectFolderPath, SelectedWajacInpFile ?? WajacConstFileName))) {
                UseDefaultWajacInpFile();
            }

            if (DoQuasiStaticAnalysisWithoutPileSoil && !File.Exists(Path.Combine(ProjectFolderPath, SestraQuasiStaticFileName))) {
                UseDefaultSestraStaticFile();
            }

            // Splice needs both the pile reduction and the pile retracking files. Each is checked
            // separately, so only a missing one is restored.
            if (ShallRunSplice && !File.Exists(Path.Combine(ProjectFolderPath, SestraPileReductionFileName))) {
                UseDefaultSestraPileReductionFile();
            }

            if (ShallRunSplice && !File.Exists(Path.Combine(ProjectFolderPath, SestraPileRetrackingFileName))) {
                UseDefaultSestraPileRetrackingFile();
            }

            if (DoDynamicAnalysis & !File.Exists(Path.Combine(ProjectFolderPath, SestraDynamicFileName))) {
                UseDefaultSestraDynamicFile();
            }

            if (DoDynamicAnalysisModalSuperposition & !File.Exists(Path.Combine(ProjectFolderPath, SestraDynamicModalFileName))) {
                UseDefaultSestraDynamicModalFile();
            }

            if (CanRunUseDefaultFramweworkJnlFileCommand() & !File.Exists(Path.Combine(ProjectFolderPath, FrameworkConstFileName))) {
                UseDefaultFramweworkJnlFile();
            }
        }

        /// <summary>
        /// The user name lives in application settings and is saved on every set. Clearing it after
        /// a failed submission in RunAllInAzure therefore also clears the stored value.
        /// </summary>
        public string AzureUserName {
            get {
                return Settings.Default.LastUsedCloudUsername;
            }

            set {
                Settings.Default.LastUsedCloudUsername = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// The password is kept only in memory, never in settings. Null means no password, which
        /// CheckCredentialsAndRun treats as not logged in.
        /// </summary>
        private SecureString AzurePassword
        {
            get;
            set;
        }

        public void RunSelectedWindWaveCombinationsInAzure() {
            ShowAzureWindow(ProjectFolderPath, false);
        }

        public void RunSelectedWindWaveCombinationsInAzureDevelopment() {
            ShowAzureWindow(ProjectFolderPath, true);
        }

        /// <summary>
        /// Set to true once a submission has been sent; nothing in this code resets it.
        /// </summary>
        public bool JobInCloud {
            get;
            set;
        }

        /// <summary>
        /// Returns true only when a user name and password are present and the client reports that
        /// it is authenticated; the return value of RunAllInAzure is ignored. An exception is
        /// logged and shown in the status, and false is returned.
        /// </summary>
        private bool CheckCredentialsAndRun() {
            if (!string.IsNullOrEmpty(AzureUserName) && AzurePassword != null) {
                try {
                    ActualStatus = "Verifying credentials...";
                    if (client.IsAuthenticated()) {
                        ActualStatus = "Sending job...";
                        RunAllInAzure(true);
                        return true;
                    }
                } catch (Exception ex) {
                    Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                    ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodInfo.GetCurrentMethod(), ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Clears earlier jobs, creates one WindAnalysisJob per usable combination, submits them
        /// all in one call, then starts an unawaited polling task. Returns true once submission is
        /// sent, even when no combination qualified.
        /// </summary>
        public bool RunAllInAzure(bool selectedOnly) {
            try {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Clearing first makes the submission, the started count and the polling loop see
                // only this run's jobs.
                if (TasksInExecution != null) {
                    TasksInExecution.Clear();
                }

                // Raised so bound controls re-evaluate their enabled state after the job list
                // changes.
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);

                var modelList = new List<SesamWindLoadcase>();
                CompletedExecutions = FaultedExecutions = 0;
                Log.InfoFormat("RunAllInAzure selectedOnly: {0}", selectedOnly);
                // The counter is the index in the full array, not among selected items, so skipped
                // combinations still use up indices. For example, when only the third combination
                // is selected, index 2 is passed.
                for (var counter = 0; counter < Model.WaveWindCombination.Length; counter++) {
                    var combination = Model.WaveWindCombination[counter];
                    if (selectedOnly && !combination.Selected) {
                        continue;
                    }

                    // Progress and status are set before the execution model is built, so a
                    // combination whose model comes back null keeps these values but gets no job.
                    combination.Progress = 5;
                    combination.JobStatus = SesamWindGUI.Properties.Resources.Scheduled;
                    var execModel = CreateExecutionModelCombination(Model.ProjectSettings, combination, counter);
                    if (execModel != null) {
                        modelList.Add(execModel);
                        // Jobs are keyed by the combination's UniqueId. SupressEvents is set here,
                        // and the polling loop below calls FlushLatestEvent for each job.
                        var analysisJob = new WindAnalysisJob(WindAnalysisJob.TaskDefinitions[0], combination.UniqueId, execModel) {
                            SupressEvents = true
                        };
                        analysisJob.PropertyChanged += analysisJob_PropertyChanged;
                        if (TasksInExecution != null) {
                            TasksInExecution.Add(combination.UniqueId, analysisJob);
                        }

                        // The combination's working folder is found by the text "Name-UniqueId",
                        // with UniqueId passed as a further argument, and is cleaned before the
                        // run.
                        RemoveAllFilesExceptSinAndSifFromDirectory(FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, combination.Name + "-" + combination.UniqueId, combination.UniqueId));
                    }
                }

                // Nothing is sent when no job was created, for example when no combination is
                // selected.
                if (TasksInExecution != null && TasksInExecution.Count > 0) {
                    StartedExcecutions = TasksInExecution.Count;
                    ActualStatus = "Sending selected analyses to Sesam Cloud...";
                    // A snapshot array lets the background loop iterate without touching the
                    // shared job collection.
                    var tasks = TasksInExecution.Values.ToArray();
                    // The context carries the occurrence sum from GetSumOfOccurrences, which
                    // covers either the selected combinations or all of them, depending on
                    // SumProbabilitiesForSelectedOnly.
                    client.SubmitJob(modelList, 
                        TasksInExecution.Values.ToList(), 
                        new Context
                        {
                            AccumulateResultsYears = AccumulateResultsYears,
                            NumberOfOccurrences = 0,
                            PropertyProbabilityMode = Model.ProjectSettings.ProbabilityMode,
                            SumOfOccurrences = GetSumOfOccurrences()
                        });

                    JobInCloud = true;
                    ActualStatus = string.Format("Processing {0} wave/wind combinations in Sesam Cloud.", TasksInExecution.Count);
                    // The calling thread's synchronization context is captured here. sc.Send runs
                    // FlushLatestEvent synchronously on that context, so job events are raised
                    // there rather than on the worker thread.
                    var sc = SynchronizationContext.Current;
                    var task = new Task(() => {
                        var startedTasks = StartedExcecutions;
                        int completedTasks;
                        // Each pass recounts the jobs that are aborted, completed or faulted, and
                        // stops when that count equals the number started. For example, with 3
                        // started, 2 completed and 1 faulted give 3 and end the loop.
                        do {
                            completedTasks = 0;
                            foreach (var taskIt in tasks) {
                                SendOrPostCallback postCallback = o => taskIt.FlushLatestEvent();
                                sc.Send(postCallback, null);
                                if (taskIt.JobState == TaskExecutionJobState.Aborted ||
                                    taskIt.JobState == TaskExecutionJobState.Completed ||
                                    taskIt.JobState == TaskExecutionJobState.Faulted) {
                                    completedTasks++;
                                }
                            }
                        } while (completedTasks != startedTasks);
                    });
                    task.Start();
                }
            } catch (Exception ex) {
                ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodInfo.GetCurrentMethod(), ex);
                AzureUserName = string.Empty;
                AzurePassword = null;
                if (TasksInExecution != null) {
                    TasksInExecution.Clear();
                }

                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                return false;
            } finally {
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the project cannot be claimed. The setup file is saved first, so the
        /// file list handed to the dialog reflects the current setup.
        /// </summary>
        public void ShowAzureWindow(string workspace, bool runInDevelopment) {
            Log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            if (!global::FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode)) {
                return;
            }

            SaveSetUpFile();
            try {
                // Any previous client is closed and replaced, so runInDevelopment takes effect on
                // every call.
                if (client != null) {
                    client.Close();
                }

                client = new SesamWindCloudClient(runInDevelopment);
                var azureWindow = new AzureWindow(client, workspace, AzureUserName, AzurePassword, CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(ProjectFolderPath, SetupFileName, Model, false));
                // ShowDialog returns a nullable bool. Only true starts a run; false or null just
                // keeps the entered credentials for the next time the dialog opens.
                var result = azureWindow.ShowDialog();
                if (result == true) {
                    AzureUserName = azureWindow.AzureViewModel.LoginName;
                    AzurePassword = azureWindow.AzureViewModel.Password;
                    CheckCredentialsAndRun();
                } else {
                    AzureUserName = azureWindow.AzureViewModel.LoginName;
                    AzurePassword = azureWindow.AzureViewModel.Password;
                }
            } catch (Exception exception) {
                ActualStatus = string.Format("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), exception.Message);
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), exception);
            }
        }

        /// <summary>
        /// Does nothing when no client has been created.
        /// </summary>
        public void CloseCloudClient() {
            if (client != null) {
                client.Close();
            }
        }

        public Visibility DeveloperModeEnabled {
            get {
                return PropertyDeveloperModeEnabled;
            }
            set {
                PropertyDeveloperModeEnabled = value;
                OnPropertyChanged(() => DeveloperModeEnabled);
            }
        }

        /// <summary>
        /// Saves settings and raises the change notification on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool DeleteIntermediateFiles {
            get {
                return PropertyDeleteIntermediateFiles;
            }
            set {
                PropertyDeleteIntermediateFiles = value;
                Settings.Default.DeleteIntermediateFiles = value;
                Settings.Default.Save();
                OnPropertyChanged(() => DeleteIntermediateFiles);
            }
        }

        /// <summary>
        /// No notification is raised when the value is unchanged.
        /// </summary>
        public bool MainWindowFieldsEnabled {
            get {
                return PropertyMainWindowFieldsEnabled;
            }
            set {
                if (PropertyMainWindowFieldsEnabled == value) {
                    return;
                }

                PropertyMainWindowFieldsEnabled = value;
                OnPropertyChanged(() => MainWindowFieldsEnabled);
            }
        }

        /// <summary>
        /// Mirrors IsWindNodeCoordMode. It returns early only when it already holds this value and
        /// the other mode is already opposite. Otherwise it writes ProjectSettings and sets the
        /// other mode, which re-enters this pair once. Only this setter writes
        /// UseWindForceNodeNumberAndNotCoordinates, so setting coordinate mode reaches
        /// ProjectSettings through here.
        /// </summary>
        public bool IsWindNodeNrMode {
            get {
                return PropertyIsWindNodeNrMode;
            }
            set {
                // A model must exist before ProjectSettings can be written.
                IfModelIsNullMakeNewModelAndProjectSettings();
                if (PropertyIsWindNodeNrMode == value && PropertyWindNodeCoordMode != value) {
                    return;
                }

                PropertyIsWindNodeNrMode = value;
                Model.ProjectSettings.UseWindForceNodeNumberAndNotCoordinates = PropertyIsWindNodeNrMode;
                if (IsWindNodeCoordMode != !value) {
                    IsWindNodeCoordMode = !value;
                }

                SetUpInternalNodeNrAndExternalNodeName();
                OnPropertyChanged(() => IsWindNodeNrMode);
            }
        }

        public bool AccumulatedTimeInUse {
            get {
                return PropertyAccumulatedTimeInUse;
            }
            set {
                PropertyAccumulatedTimeInUse = value;
                OnPropertyChanged(() => AccumulatedTimeInUse);
            }
        }

        /// <summary>
        /// Stored in Model.ProjectSettings, so it is saved with the project. It switches
        /// GetSumOfOccurrences between selected combinations and all combinations.
        /// </summary>
        public bool SumProbabilitiesForSelectedOnly {
            get {
                return Model.ProjectSettings.SumProbabilitiesForSelectedOnly;
            }
            set {
                IfModelIsNullMakeNewModelAndProjectSettings();
                Model.ProjectSettings.SumProbabilitiesForSelectedOnly = value;
                OnPropertyChanged(() => SumProbabilitiesForSelectedOnly);
            }
        }

        /// <summary>
        /// Setting true from false sets IsWindNodeNrMode to false, whose setter then finds this
        /// mode already true and does not call back. SetUpInternalNodeNrAndExternalNodeName
        /// therefore runs once in each setter.
        /// </summary>
        public bool IsWindNodeCoordMode {
            get {
                return PropertyWindNodeCoordMode;
            }
            set {
                IfModelIsNullMakeNewModelAndProjectSettings();
                if (PropertyWindNodeCoordMode == value && PropertyIsWindNodeNrMode != value) {
                    return;
                }

                PropertyWindNodeCoordMode = value;

                if (IsWindNodeNrMode != !value) {
                    IsWindNodeNrMode = !value;
                }

                SetUpInternalNodeNrAndExternalNodeName();

                OnPropertyChanged(() => IsWindNodeCoordMode);
            }
        }

        /// <summary>
        /// These display settings are written to Settings.Default, but these setters do not call
        /// Save.
        /// </summary>
        public bool ShallShowWorstResultsForEachNode {
            get {
                return Settings.Default.LastUsedShallShowWorstResultsForEachNode;
            }
            set {
                if (Settings.Default.LastUsedShallShowWorstResultsForEachNode == value) {
                    return;
                }

                Settings.Default.LastUsedShallShowWorstResultsForEachNode = value;
                OnPropertyChanged(() => ShallShowWorstResultsForEachNode);
            }
        }

        public double LowestResultBoundaryValue {
            get {
                return Settings.Default.LastUsedLowestResultBoundaryValue;
            }
            set {
                // Differences below 1e-7 count as unchanged, which avoids notifications from
                // floating-point noise.
                if (Math.Abs(Settings.Default.LastUsedLowestResultBoundaryValue - value) < 0.0000001) {
                    return;
                }

                Settings.Default.LastUsedLowestResultBoundaryValue = value;
                OnPropertyChanged(() => LowestResultBoundaryValue);
            }
        }

        public bool UseBoundaryValue {
            get {
                return Settings.Default.LastUsedUseBoundaryValue;
            }
            set {
                if (Settings.Default.LastUsedUseBoundaryValue == value) {
                    return;
                }

                Settings.Default.LastUsedUseBoundaryValue = value;
                OnPropertyChanged(() => UseBoundaryValue);
            }
        }

        public ICommand ReadResultCommand {
            get;
            private set;
        }

        /// <summary>
        /// Because SummaryOfResults is async void and returns at its first await, the cursor is
        /// restored before the results have been read.
        /// </summary>
        public void ReadResult() {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Log.Debug(MethodInfo.GetCurrentMethod());
            SetUpInternalNodeNrAndExternalNodeName();
            if (ResultsTable != null) {
                ResultsTable.Clear();
            }

            SummaryOfResults();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        public bool ResultReadingInProgress {
            get;
            set;
        }

        /// <summary>
        /// Keeps the read command disabled while SummaryOfResults is running.
        /// </summary>
        public bool CanRunReadResultCommand() {
            return ResultReadingInProgress == false;
        }

        /// <summary>
        /// Compares the installed Framework version with 3.6.6. For example, "3.7" passes because
        /// its minor part 7 exceeds 6, and "3.6.5" fails. A version string that cannot be parsed is
        /// logged and gives false.
        /// </summary>
        private static bool FrameworkVersionOkForPileSoil() {
            try {
                var frameworkVersion = new Version(AVMHelper.GetInstalledVersions.FrameworkVersionNumber());
                var frameworkOkForPileSoil = new Version("3.6.6");
                return frameworkVersion >= frameworkOkForPileSoil;
            } catch (Exception ex) {
                Log.ErrorFormat("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Overwrites the status with the row count compared to the beam count, then appends a note
        /// when ReadResults reported that the safety factor is on.
        /// </summary>
        private void ShowStatusOfResultCalculationInActualStatus(SesamWindDamageResults damageXml) {
            if (damageXml.Beam != null) {
                ActualStatus = "Showing " + ResultsTable.Count + " results of " + damageXml.Beam.Length + " Beams/Members.";
            }

            if (_safetyFactorIsOn) {
                ActualStatus += "\tThe fatigue safety factor is turned on, results may looks strange because of this. Please read the framework user manual to find more information.";
            }
        }

        /// <summary>
        /// Waits in 100 ms steps until no other read holds the flag, then builds the damage XML and
        /// the table rows on worker threads. Each message overwrites ActualStatus, so only the last
        /// one stays visible. The finally block clears the flag on every exit.
        /// </summary>
        public async void SummaryOfResults() {
            try {
                if (Model.WaveWindCombination == null) {
                    return;
                }

                SesamWindDamageResults damageXml = null;
                while (ResultReadingInProgress) {
                    await Task.Delay(100);
                }

                ResultReadingInProgress = true;
                // Building the XML can block for a long time because of file-read retries, so it
                // runs off the calling thread.
                await Task.Run(() => damageXml = CalculateSummaryOfResults());
                if (damageXml.Messages != null) {
                    foreach (var message in damageXml.Messages) {
                        ActualStatus = message.Text;
                    }
                }

                await Task.Run(() => ResultsTable = ShowDamageResultsTable(damageXml, ShallShowWorstResultsForEachNode, UseBoundaryValue, LowestResultBoundaryValue));

                ShowStatusOfResultCalculationInActualStatus(damageXml);
            } catch (Exception exception) {
                Log.ErrorFormat("Exception in {0}: {1}", MethodInfo.GetCurrentMethod(), exception);
                ActualStatus = exception.ToString();
            } finally {
                ResultReadingInProgress = false;
            }
        }

        /// <summary>
        /// Sums NumberofOccurrences over the selected or all combinations. For example, with 10, 20
        /// and 30 occurrences and the first two selected, it gives 30 rather than 60. An empty
        /// array gives 0.
        /// </summary>
        public double GetSumOfOccurrences() {
            if (SumProbabilitiesForSelectedOnly) {
                return (from x in Model.WaveWindCombination where x.Selected select x.NumberofOccurrences).Sum();
            } else {
                return (from combination in Model.WaveWindCombination select combination.NumberofOccurrences).Sum();
            }
        }

        /// <summary>
        /// Accumulates results only from selected combinations, passing the occurrence sum each
        /// time. An exception is stored as a message in the returned XML instead of being thrown.
        /// </summary>
        public SesamWindDamageResults CalculateSummaryOfResults() {
            var damageXml = new SesamWindDamageResults();
            try {
                var sumOfOccurrences = GetSumOfOccurrences();
                foreach (var combination in Model.WaveWindCombination.Where(x => x.Selected == true)) {
                    damageXml = AddDamageResultsFromThisCombination(combination, sumOfOccurrences, damageXml);
                }
            } catch (Exception ex) {
                AddResultsToSchema.AddMessageToDamageXml(ref damageXml, "Exception: ", string.Format("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), ex));
            }

            return damageXml;
        }

        /// <summary>
        /// When no result file is found, a message is added and the XML is returned unchanged.
        /// Otherwise reading is tried up to 20 times, 3 seconds apart, which blocks the worker for
        /// up to about a minute before a warning is added.
        /// </summary>
        private SesamWindDamageResults AddDamageResultsFromThisCombination(SesamWindExtensionSetUpWaveWindCombination combination, double sumOfOccurrences, SesamWindDamageResults damageXml) {
            try {
                var fullPathToResultFile = GetFrameworkResultFileName(combination);
                var fullPathToFolder = FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, combination.Name + "-" + combination.UniqueId, combination.UniqueId);
                // A null name from GetFrameworkResultFileName, which is how it reports a failure,
                // is treated the same as a missing file.
                if (fullPathToResultFile == null || !File.Exists(Path.Combine(fullPathToFolder, fullPathToResultFile))) {
                    AddResultsToSchema.AddMessageToDamageXml(ref damageXml, "File", string.Format("No result file found in folder: {0}", combination.UniqueId));
                    return damageXml;
                }

                const int NumberOfTries = 20;
                for (var loopCounter = 0; loopCounter < NumberOfTries; loopCounter++) {
                    if (DamageRusultsManager.ReadResults(fullPathToFolder,
                        fullPathToResultFile,
                        combination.NumberofOccurrences,
                        sumOfOccurrences,
                        FatigueHelper.Timing.GetRealSimulationLength(Model.ProjectSettings.SeastatsSimulationLength, combination.OffsetTime, combination.FatigueStopTime),
                        Model.ProjectSettings.AccumulationTime,
                        Model.ProjectSettings.ProbabilityMode,
                        GenerateLoadCaseNameForResultReport(combination),
                        combination.WindSpeed,
                        combination.WindDirection,
                        combination.MainWaveDirection,
                        combination.WaveHeight,
                        combination.ZeroCrossingPeriod,
                        ref _safetyFactorIsOn,
                      ref damageXml)) {
                        return damageXml;
                    }

                    Thread.Sleep(3000);
                }

                AddResultsToSchema.AddMessageToDamageXml(ref damageXml, "File", string.Format("Warning: Problem reading file " + Path.Combine(fullPathToFolder, fullPathToResultFile)));
            } catch (Exception ex) {
                AddResultsToSchema.AddMessageToDamageXml(ref damageXml, "Exception: ", string.Format("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), ex));
            }

            return damageXml;
        }

        /// <summary>
        /// Gives the report a fixed label when the combination has no name.
        /// </summary>
        private static string GenerateLoadCaseNameForResultReport(SesamWindExtensionSetUpWaveWindCombination combination) {
            if (string.IsNullOrEmpty(combination.Name)) {
                return "Not named.";
            }

            return combination.Name;
        }

        /// <summary>
        /// Looks up the .sin output name inside the combination's folder. Any exception is logged
        /// and gives null.
        /// </summary>
        public string GetFrameworkResultFileName(SesamWindExtensionSetUpWaveWindCombination combination) {
            try {
                return ExecutionFileHelper.GetFrameworkOutPutFileSin(FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, combination.Name + "-" + combination.UniqueId, combination.UniqueId));
            } catch (Exception ex) {
                Log.ErrorFormat("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), ex);
                return null;
            }
        }

        public ICommand UseDefaultWajacInpFileCommand {
            get;
            private set;
        }

        /// <summary>
        /// Always true, so CheckThatInputFilesExists always checks the Wajac file.
        /// </summary>
        public static bool CanRunUseDefaultWajacInpFileCommand() {
            return true;
        }

        /// <summary>
        /// Deletes the current file and copies the template in its place, overwriting any edits.
        /// WajacInpFilesList is refreshed afterwards so the list shows the file. Does nothing when
        /// no project folder is set.
        /// </summary>
        public void UseDefaultWajacInpFile() {
            try {
                if (ProjectFolderPath == null) {
                    return;
                }

                var wajacInpFilename = SelectedWajacInpFile ?? WajacConstFileName;
                ExecutionFileHelper.DeleteFileIfExists(Path.Combine(ProjectFolderPath, wajacInpFilename));
                WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(ProjectFolderPath, wajacInpFilename);
                ActualStatus = "Wajac input file " + wajacInpFilename + " set to default.";
                OnPropertyChanged(() => WajacInpFilesList);
            } catch (Exception exception) {
                Log.ErrorFormat("Exception in {0}: {1}", MethodInfo.GetCurrentMethod(), exception);
                ActualStatus = exception.ToString();
            }
        }

        public ICommand UseDefaultSestraStaticFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultSestraStaticFileCommand() {
            return true;
        }

        public void UseDefaultSestraStaticFile() {
            CopySestraFileFromTemplate(SestraQuasiStaticFileName);
        }

        public ICommand UseDefaultSestraDynamicFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultSestraDynamicFileCommand() {
            return true;
        }

        public void UseDefaultSestraDynamicFile() {
            CopySestraFileFromTemplate(SestraDynamicFileName);
        }

        public ICommand UseDefaultSestraDynamicModalFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultSestraDynamicModalFileCommand() {
            return true;
        }

        /// <summary>
        /// The modal-superposition default also restores the Sestra BHawC file.
        /// </summary>
        public void UseDefaultSestraDynamicModalFile() {
            CopySestraFileFromTemplate(SestraDynamicModalFileName);
            CopySestraFileFromTemplate(SestraBhawcFileName);
        }

        public ICommand UseDefaultSestraPileReductionFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultSestraPileReductionFileCommand() {
            return true;
        }

        public void UseDefaultSestraPileReductionFile() {
            CopySestraFileFromTemplate(SestraPileReductionFileName);
        }

        public ICommand UseDefaultSestraPileRetrackingFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultSestraPileRetrackingFileCommand() {
            return true;
        }

        private void UseDefaultSestraPileRetrackingFile() {
            CopySestraFileFromTemplate(SestraPileRetrackingFileName);
        }

        /// <summary>
        /// Does nothing without a project folder. Whether the reset worked is reported only through
        /// the status text.
        /// </summary>
        public void CopySestraFileFromTemplate(string sestraInputFile) {
            if (ProjectFolderPath == null) {
                return;
            }

            if (SestraInputCreator.InputFile.SetInputFileToDefault(ProjectFolderPath, sestraInputFile)) {
                ActualStatus = "Sestra input file " + sestraInputFile + " set to default.";
            } else {
                ActualStatus = "Could not set sestra file " + sestraInputFile + " to default.";
            }
        }

        public ICommand UseDefaultFramweworkJnlFileCommand {
            get;
            private set;
        }

        public bool CanRunUseDefaultFramweworkJnlFileCommand() {
            return true;
        }

        /// <summary>
        /// The existing journal is deleted first, so the copy step, which copies only when the file
        /// is absent, always writes the template.
        /// </summary>
        public void UseDefaultFramweworkJnlFile() {
            ExecutionFileHelper.DeleteFileIfExists(Path.Combine(ProjectFolderPath, FrameworkConstFileName));
            ExecutionFileHelper.CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(new SesamWindLoadcase { ProjectDirectory = ProjectFolderPath, FrameworkJournalFile = FrameworkConstFileName });
            ActualStatus = "Framework input file Framework_const.jnl to default.";
        }

        /// <summary>
        /// Walks the beams and joints and adds rows for each position. The final sort orders rows
        /// by DamageData, highest first. An exception is logged and gives an empty list.
        /// </summary>
        private static List<DamageResultsTableRow> ShowDamageResultsTable(SesamWindDamageResults damageXml, bool showWorstDamageOnly, bool useBoundaryValue, double boundaryValue) {
            var resultFromXml = new List<DamageResultsTableRow>();
            try {
                if (damageXml.Beam != null) {
                    foreach (var beam in damageXml.Beam) {
                        if (beam.Joint != null) {
                            foreach (var jointIt in beam.Joint) {
                                // Worst-only mode hands row selection to
                                // AddPositonsWithWorstDamageOnlyToTable; otherwise every hotspot
                                // is added.
                                if (showWorstDamageOnly) {
                                    AddPositonsWithWorstDamageOnlyToTable(useBoundaryValue, boundaryValue, beam, jointIt, ref resultFromXml);
                                } else {
                                    AddAllPositionsToTable(useBoundaryValue, boundaryValue, beam, jointIt, ref resultFromXml);
                                }
                            }
                        }
                    }
                }

                resultFromXml.Sort((p1, p2) => p2.PositionNr.CompareTo(p1.PositionNr));
                resultFromXml.Sort((p1, p2) => p2.DamageData.CompareTo(p1.DamageData));
                return resultFromXml;
            } catch (Exception ex) {
                Log.ErrorFormat("Exception in {0}: {1}", MethodInfo.GetCurrentMethod(), ex);
            }

            return new List<DamageResultsTableRow>();
        }

        /// <summary>
        /// Adds one row per hotspot of every position. With the boundary on, only hotspots whose
        /// DamageSum is at least the boundary are kept; for example, with a boundary of 0.1, 0.1 is
        /// kept and 0.09 is dropped. An exception is logged, and rows added before it stay in the
        /// list.
        /// </summary>
        private static void AddAllPositionsToTable(bool useBoundaryValue, double boundaryValue, SesamWindDamageResultsBeam beam, SesamWindDamageResultsBeamJoint joint, ref List<DamageResultsTableRow> resultFromXml) {
            try {
                if (useBoundaryValue) {
                    foreach (var position in joint.Position) {
                        foreach (var hotspot in position.Hotspot) {
                            if (hotspot.DamageSum >= boundaryValue) {
                                resultFromXml.Add(DamageResultsTableRow.GenerateTableRow(joint, position, hotspot, beam));
                            }
                        }
                    }
                } else {
                    foreach (var position in joint.Position) {
                        foreach (var hotspot in position.Hotspot) {
                            resultFromXml.Add(DamageResultsTableRow.GenerateTableRow(joint, position, hotspot, beam));
                        }
                    }
                }
            } catch (Exception ex) {
                Log.ErrorFormat("Exception in {0}: {1}", MethodInfo.GetCurrentMethod(), ex);
            }
        }
    }
}
