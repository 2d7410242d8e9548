/*
 * Applies pending cloud and workspace changes to a list of project files on a BackgroundWorker
 * that starts as soon as the view model is built. The worker takes the files in order and uploads,
 * downloads or deletes each one according to its two status values, reporting progress into the
 * bound Progress and Status values. Cancel only requests a stop. A finished run raises
 * WorkCompleted; a cancelled one only sets the status text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Cloud.Core.Azure;
using log4net;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View.FileManagement
{
    public class FileManagementViewModel : NotifyPropertyChangedBase
    {
        private const string SesamWindServiceName = "SesamWind";
        public event WorkerStateHandler WorkCompleted;

        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly List<ProjectFile> _projectFiles;
        private readonly BlobHelper _blobHelper;

        public FileManagementViewModel(IEnumerable<ProjectFile> projects, BlobHelper helper)
        {
            _blobHelper = helper;
            _projectFiles = new List<ProjectFile>(projects);
            // Work begins inside the constructor, so the file list and blob helper must be ready
            // before construction. The list is copied, so later changes to the caller's sequence
            // do not affect the run.
            DoBackgroundWork();
        }

        /// <summary>
        /// These are plain properties; the view hears of changes only through the notifications
        /// raised in WorkerProgressChanged.
        /// </summary>
        public int Progress { get; set; }
        public string Status { get; set; }

        public void Cancel()
        {
            Status = "Canceling... Please wait...";
            if (_worker.WorkerSupportsCancellation)
            {    // Tell the worker to cancel first... 
                // CancelAsync only sets CancellationPending; the loop checks it after finishing
                // each file, so the file in progress still completes.
                _worker.CancelAsync();
            }
        }

        private void DoBackgroundWork()
        {
            _worker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true,
            };

            _worker.ProgressChanged += WorkerProgressChanged;
            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.RunWorkerAsync(_projectFiles);
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Status = "Canceled!";
                return;
            }

            // This is reached even when files failed, since each operation logs its own exceptions
            // instead of ending the loop.
            if (WorkCompleted != null)
            {
                WorkCompleted(this, e);
            }
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            // Progress is the file's index over this count: the third of four files (index 2)
            // reports 2/4*100 = 50 percent, so the last file reports below 100.
            var totalWork = _projectFiles.Count;
            foreach (var file in _projectFiles)
            {
                // If file to cloud
                if (file.CloudStatus == FileStatus.AddToCloud && 
                    (file.WorkspaceStatus == FileStatus.InWorkspace || file.WorkspaceStatus == FileStatus.RemoveFromWorkspace))
                {
                    if (worker != null)
                        worker.ReportProgress((int)((_projectFiles.IndexOf(file) / (double)(totalWork)) * 100), 
                            "Adding file to cloud: " + file.FileName);
                    // Uploads only when a workspace copy exists (InWorkspace or
                    // RemoveFromWorkspace). The upload runs before the workspace deletion later in
                    // this iteration, so a file marked for both is read before it is deleted.
                    AddToCloud(file);
                }
                else
                    // File to workspace
                    if (file.WorkspaceStatus == FileStatus.AddToWorkspace && (file.CloudStatus == default(FileStatus) || file.CloudStatus == FileStatus.RemoveFromCloud))
                    {
                        if (worker != null)
                            worker.ReportProgress((int) ((_projectFiles.IndexOf(file)/(double) (totalWork))*100),
                                                  "Adding file to workspace: " + file.FileName);
                        // Download needs a cloud status of RemoveFromCloud or the enum's default
                        // value. It runs before the cloud deletion below, so the blob is read
                        // before it is removed.
                        DownloadToWorkspace(file);
                    }

                // If file to remove from cloud
                if (file.CloudStatus == FileStatus.RemoveFromCloud)
                {
                    if (worker != null)
                        worker.ReportProgress((int) ((_projectFiles.IndexOf(file)/(double) (totalWork))*100),
                                                  "Removing file from cloud: " + file.FileName);
                    RemoveFromCloud(file);

                }

                // If file to remove from workspace
                if (file.WorkspaceStatus == FileStatus.RemoveFromWorkspace)
                {
                    if (worker != null)
                        worker.ReportProgress((int) ((_projectFiles.IndexOf(file)/(double) (totalWork))*100),
                                                  "Removing file to workspace: " + file.FileName);
                    RemoveFromWorkspace(file);
                }

                if (worker == null) continue;

                if (!worker.CancellationPending) continue;
                // Setting Cancel makes RunWorkerCompleted report Cancelled, which sends it down
                // its cancelled branch.
                e.Cancel = true;
                break;
            }
        }


        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // This is raised through the synchronization context captured when the worker started,
            // which is the UI thread when started from the window's constructor.
            Progress = e.ProgressPercentage;
            Status = (string)e.UserState;

            OnPropertyChanged(() => Progress);
            OnPropertyChanged(() => Status);
        }

        public void RemoveFromWorkspace(ProjectFile file)
        {
            try
            {
                // Any failure, such as a file in use, is logged and swallowed so the loop moves on
                // to the next file.
                File.Delete(file.FilePathInWorkspace);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        public void AddToCloud(ProjectFile file)
        {
            try
            {
                // The blob name is SesamWind/<last segment of WorkspaceName>/<FileName>; for
                // WorkspaceName C:\Proj\WS1 and FileName a.dat that gives SesamWind\WS1\a.dat on
                // Windows.
                _blobHelper.UploadFileByName(file.FilePathInWorkspace, Path.Combine(SesamWindServiceName, Path.Combine(Path.GetFileName(file.WorkspaceName), file.FileName)));
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        public void DownloadToWorkspace(ProjectFile file)
        {
            try
            {
                var memFile = _blobHelper.ReadFile(Path.Combine(SesamWindServiceName, Path.GetFileName(file.WorkspaceName), file.FileName));
                // The target path is built from WorkspaceName and FileName, not from
                // FilePathInWorkspace.
                File.WriteAllBytes(Path.Combine(file.WorkspaceName, file.FileName), memFile);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }
        public void RemoveFromCloud(ProjectFile file)
        {
            try
            {
                _blobHelper.DeleteFile(Path.Combine(SesamWindServiceName, Path.GetFileName(file.WorkspaceName), file.FileName));
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        #region Private members
        private BackgroundWorker _worker;
        #endregion Private members
    }
}
