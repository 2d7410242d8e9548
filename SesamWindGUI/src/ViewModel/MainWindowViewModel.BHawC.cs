using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using GALDALOR.BRIX.Explorer;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.Wind.ExecutionModel;
using SesamWindGUI.Properties;
using SesamWindModel;

namespace SesamWindGUI.ViewModel
{
    /// <summary>
    /// The BHawC runs, the folder rename after a load-case name change and the selection of the combinations
    /// with a wind file.
    /// </summary>
    public partial class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region BHawC runs

        /// <summary>
        /// Converts the combinations to SuperElement for BHawC, queued as RunAllParallell queues the fatigue jobs:
        /// each combination gets a BHawCJob that writes its wave height file, runs Wajac and the Sestra
        /// super-element and converts the result to the BHawC wave-load file, and one calm-sea gravity job writes
        /// the super-element data. The jobs are kept in BHawCTasksInExecution until they end.
        /// </summary>
        public void RunAllBHawCJobsParallell(bool selectedOnly)
        {
            SaveSetUpFile();
            if (!FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
            {
                return;
            }
            CheckThatInputFilesExists();
            Log.InfoFormat("RunAllBHawCJobsParallell selectedOnly: {0}", selectedOnly);
            JobInCloud = false;
            CompletedExecutions = FaultedExecutions = 0;
            SetUpInternalNodeNrAndExternalNodeName();
            for (var counter = 0; counter < Model.WaveWindCombination.Length; counter++)
            {
                var combination = Model.WaveWindCombination[counter];
                if (selectedOnly && !combination.Selected)
                {
                    continue;
                }
                combination.JobStatus = Resources.Scheduled;
                var loadcase = CreateExecutionModelCombination(Model.ProjectSettings, combination, counter);
                if (loadcase == null)
                {
                    continue;
                }
                loadcase.CreateWaveHeightFileLoadCase = true;
                loadcase.RunConversionToBHawC = true;
                QueueBHawCJob(combination, loadcase);
            }

            var calmSeaCombination = GetNewWaveWindCombination();
            var calmSeaLoadcase = CreateExecutionModelCombination(Model.ProjectSettings, calmSeaCombination);
            calmSeaLoadcase.RunCalmSeaGravityBHawCLoadCase = true;
            QueueBHawCJob(calmSeaCombination, calmSeaLoadcase);

            StartedExcecutions = BHawCTasksInExecution.Count;
            ActualStatus = string.Format("Processing {0} combinations to SuperElement.", BHawCTasksInExecution.Count);
        }

        /// <summary>
        /// Runs the BHawC eigenvalue load case of the structure for the given combination as one BHawCJob.
        /// </summary>
        public bool RunThisCombinationAsBHawCEigenvalueJob(SesamWindExtensionSetUpWaveWindCombination combination)
        {
            var loadcase = CreateExecutionModelCombination(Model.ProjectSettings, combination);
            if (loadcase == null)
            {
                return false;
            }
            loadcase.RunBHawCEigenvalueLoadCase = true;
            return QueueBHawCJob(combination, loadcase);
        }

        private bool QueueBHawCJob(SesamWindExtensionSetUpWaveWindCombination combination, SesamWindLoadcase loadcase)
        {
            try
            {
                var job = new BHawCJob(BHawCJob.TaskDefinitions[0], combination.UniqueId, loadcase)
                {
                    ProjectFolderPath = ProjectFolderPath
                };
                // The handler is attached before Run so that no early state change is missed.
                job.PropertyChanged += bHawCJob_PropertyChanged;
                lock (BHawCTasksInExecution)
                {
                    BHawCTasksInExecution.Add(job.JobId, job);
                }
                job.Run();
                return true;
            }
            catch (Exception ex)
            {
                lock (BHawCTasksInExecution)
                {
                    BHawCTasksInExecution.Remove(combination.UniqueId);
                }
                ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
                combination.JobStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }

        private void bHawCJob_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var job = (BHawCJob) sender;
            var jobEvent = e as BHawCJobEvent;
            if (jobEvent == null || jobEvent.ExecutionEvent == null)
            {
                return;
            }
            var combination = job.Loadcase.Combination;
            var latestEvent = jobEvent.ExecutionEvent;
            switch (latestEvent.EventType)
            {
                case TaskExecutionEventType.Progress:
                    combination.Progress = latestEvent.Progress * 100;
                    break;
                case TaskExecutionEventType.StateChange:
                    if (latestEvent.JobState == TaskExecutionJobState.Complete ||
                        latestEvent.JobState == TaskExecutionJobState.Faulted ||
                        latestEvent.JobState == TaskExecutionJobState.Cancelled)
                    {
                        // A job leaves BHawCTasksInExecution once it has ended, whichever way.
                        lock (BHawCTasksInExecution)
                        {
                            BHawCTasksInExecution.Remove(job.JobId);
                        }
                        CompletedExecutions += 1;
                        if (latestEvent.JobState == TaskExecutionJobState.Faulted)
                        {
                            FaultedExecutions += 1;
                            combination.JobStatus = string.Format("{0} at {1:HH:mm} Message: {2}", latestEvent.JobState, latestEvent.Time,
                                latestEvent.ErrorInfo == null ? "" : FileHelper.FileHelper.GetFirstLineOfString(latestEvent.ErrorInfo.Message));
                        }
                        else
                        {
                            combination.JobStatus = string.Format("{0} at {1:HH:mm:ss}", latestEvent.JobState, latestEvent.Time);
                        }
                        if (latestEvent.JobState == TaskExecutionJobState.Complete)
                        {
                            combination.Progress = 100;
                        }
                        ActualStatus = string.Format("{0}: {1}", combination.JobStatus, job.Loadcase.WorkingDirectory);
                        OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                        OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
                    }
                    else
                    {
                        combination.JobStatus = string.Format("{0}...", latestEvent.JobState);
                    }
                    break;
                case TaskExecutionEventType.TaskStatusChanged:
                    if (latestEvent.Message != null)
                    {
                        combination.JobStatus = latestEvent.Message;
                    }
                    break;
            }
        }

        #endregion

        #region Load case names and wind files

        /// <summary>
        /// A combination folder named after an earlier load-case name ("OldName-UniqueId") is renamed to the
        /// current name ("Name-UniqueId"), so the folder keeps following its combination. Folders named by the
        /// UniqueId alone and folders of deleted combinations are left as they are.
        /// </summary>
        public void UpdateFolderNamesWhenLoadcaseNameHasChanged()
        {
            if (Model == null || Model.WaveWindCombination == null || !Directory.Exists(ProjectFolderPath))
            {
                return;
            }
            foreach (var combination in Model.WaveWindCombination)
            {
                if (string.IsNullOrEmpty(combination.Name) || string.IsNullOrEmpty(combination.UniqueId))
                {
                    continue;
                }
                var folder = FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, "-" + combination.UniqueId);
                var newFolder = FileHelper.FileHelper.GenerateFolderNameFromLoadcaseNameAndGuid(ProjectFolderPath, combination);
                if (folder == string.Empty || folder == newFolder || Path.GetFileName(folder).StartsWith("_deleted_"))
                {
                    continue;
                }
                try
                {
                    Directory.Move(folder, newFolder);
                    Log.InfoFormat("Renamed folder {0} to {1}", folder, newFolder);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                    ActualStatus = string.Format("Could not rename folder {0} to {1}.", folder, newFolder);
                }
            }
        }

        /// <summary>
        /// Selects the combinations that have a wind file and clears the others, or the other way round when
        /// selected is false.
        /// </summary>
        public void SetAllWaveWindCombinationsWithWindFileSelected(bool selected)
        {
            foreach (var combination in WaveWindCombinations)
            {
                combination.Selected = string.IsNullOrEmpty(combination.WindInputFile) ? !selected : selected;
            }
            UpdateModelWithWaveWindCombinationPartFromGrid();
        }

        #endregion
    }
}
