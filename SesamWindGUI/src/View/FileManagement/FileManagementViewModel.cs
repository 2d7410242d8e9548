/*
 * Runs pending file moves between a local workspace folder and blob storage on a background worker
 * as soon as it is constructed. The worker walks a copy of the ProjectFile list. For each file,
 * the cloud and workspace statuses decide whether to upload, download, delete the blob or delete
 * the local file, and a percentage and status text are reported before each action. Progress
 * reports raise change notifications for Progress and Status, and completion raises WorkCompleted
 * unless the run was cancelled. Each action catches and logs its own exceptions, so one failed
 * file does not stop the rest.
 */
using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Cloud.Core.Azure;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Logger;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View.FileManagement
{
    /// <summary>
    /// The sender is the view model, and the args are the worker's RunWorkerCompleted args.
    /// </summary>
    public delegate void WorkerStateHandler(object sender, EventArgs e);

    public class FileManagementViewModel : NotifyPropertyChangedBase
    {
        private readonly List<ProjectFile> _projectFiles;
        private const string SesamWindServiceName = "SesamWind";
        private readonly BlobHelper _blobHelper;
        /// <summary>
        /// The worker starts in the constructor, but BackgroundWorker posts completion to the
        /// creating thread's context, so a UI-thread subscriber that attaches right after
        /// construction is in time.
        /// </summary>
        public event WorkerStateHandler WorkCompleted;
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        BackgroundWorker _worker;

        public FileManagementViewModel(IEnumerable<ProjectFile> projects, BlobHelper helper)
        {            
            _blobHelper = helper;
            // Copies the sequence, so later changes to the caller's collection do not reach the
            // running loop.
            _projectFiles = new List<ProjectFile>(projects);
            DoBackgroundWork();
        }

        /// <summary>
        /// Setting Progress or Status directly raises no notification; WorkerProgressChanged raises
        /// the notifications after it updates them.
        /// </summary>
        public int Progress { get; set; }
        public string Status { get; set; }

        public void Cancel()
        {
            Status = "Canceling... Please wait...";
            // This is always true here, because DoBackgroundWork enables it; the request only
            // takes effect at the end of the current file's iteration.
            if (_worker.WorkerSupportsCancellation)
            {
                _worker.CancelAsync();
            }
        }

        private void DoBackgroundWork()
        {
            _worker = new BackgroundWorker
                {
                    WorkerReportsProgress = true, 
                    WorkerSupportsCancellation = true
                };
            _worker.ProgressChanged += WorkerProgressChanged;
            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;

            // The list is passed as the worker argument, but WorkerDoWork reads the _projectFiles
            // field instead.
            _worker.RunWorkerAsync(_projectFiles);
        }

        void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled is set when WorkerDoWork sets e.Cancel, and in that case WorkCompleted is
            // not raised.
            if (e.Cancelled)
            {
                Status = "Canceled!";
            }
            else
            {
                if (WorkCompleted != null)
                {
                    WorkCompleted(this, e);
                }
            }
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;

            // The percentage is index / total * 100, truncated. With 4 files, the third file
            // (index 2) gives 50; the first gives 0, and 100 is never reported inside the loop.
            int totalFiles = _projectFiles.Count;

            foreach (ProjectFile file in _projectFiles)
            {
                // A file is uploaded only while a local copy exists. This step runs before the
                // local delete further down, so a file that is both uploaded and removed locally
                // still exists when it is sent.
                if (file.CloudStatus == FileStatus.AddToCloud
                    && (file.WorkspaceStatus == FileStatus.InWorkspace || file.WorkspaceStatus == FileStatus.RemoveFromWorkspace))
                {
                    if (worker != null) worker.ReportProgress((int)(((double)_projectFiles.IndexOf(file) / totalFiles) * 100), "Adding file to cloud: " + file.FileName);
                    AddToCloud(file);
                }

                // The download likewise runs before the blob delete below, so a file can be pulled
                // down in the same pass that removes it from the cloud.
                if (file.WorkspaceStatus == FileStatus.AddToWorkspace
                    && (file.CloudStatus == FileStatus.InCloud || file.CloudStatus == FileStatus.RemoveFromCloud))
                {
                    if (worker != null) worker.ReportProgress((int)(((double)_projectFiles.IndexOf(file) / totalFiles) * 100), "Adding file to workspace: " + file.FileName);
                    DownloadToWorkspace(file);
                }

                if (file.CloudStatus == FileStatus.RemoveFromCloud)
                {
                    if (worker != null) worker.ReportProgress((int)(((double)_projectFiles.IndexOf(file) / totalFiles) * 100), "Removing file from cloud: " + file.FileName);                    
                    RemoveFromCloud(file);
                }

                if (file.WorkspaceStatus == FileStatus.RemoveFromWorkspace)
                {
                    if (worker != null) worker.ReportProgress((int)(((double)_projectFiles.IndexOf(file) / totalFiles) * 100), "Removing file from workspace: " + file.FileName);                    
                    RemoveFromWorkspace(file);
                }

                // Checked only after all actions for a file, so a cancel request lets the current
                // file finish first.
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so bound properties are
        /// updated from the UI thread.
        /// </summary>
        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            Status = (string) e.UserState;
            OnPropertyChanged(() => Progress);
            OnPropertyChanged(() => Status);
        }

        #region actions

        /// <summary>
        /// File.Delete does not throw when the file is already missing; other exceptions are logged
        /// and swallowed.
        /// </summary>
        public void RemoveFromWorkspace(ProjectFile file)
        {
            try
            {
                File.Delete(file.FilePathInWorkspace);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        public void AddToCloud(ProjectFile file)
        {
            try
            {
                // Example: workspace "C:\Proj\WS1" and file "a.xml" give the blob name
                // "SesamWind\WS1\a.xml", because Path.Combine uses backslashes on Windows.
                _blobHelper.UploadFileByName(file.FilePathInWorkspace,
                    Path.Combine(SesamWindServiceName, Path.Combine(Path.GetFileName(file.WorkspaceName), file.FileName)));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }
        
        public void DownloadToWorkspace(ProjectFile file)
        {
            try
            {
                var bytes = _blobHelper.ReadFile(Path.Combine(SesamWindServiceName, Path.GetFileName(file.WorkspaceName), file.FileName));
                // Writes to WorkspaceName plus the file name, not to FilePathInWorkspace, and
                // overwrites any existing file.
                File.WriteAllBytes(Path.Combine(file.WorkspaceName, file.FileName), bytes);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        public void RemoveFromCloud(ProjectFile file)
        {
            try
            {
                // Builds the same blob name as AddToCloud, so a blob uploaded there is the one
                // deleted here.
                _blobHelper.DeleteFile(Path.Combine(SesamWindServiceName, Path.GetFileName(file.WorkspaceName), file.FileName));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion
    }
}
