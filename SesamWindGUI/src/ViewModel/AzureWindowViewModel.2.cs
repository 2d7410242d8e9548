using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Wind.CloudClient;
using Path = System.IO.Path;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;
using SesamWindGUI.View;
using Microsoft.Win32;
using GALDALOR.Sesam.Cloud.Core.Azure;
using Microsoft.WindowsAzure.Storage.Blob;
using log4net;

namespace SesamWindGUI.ViewModel
{
    public class AzureWindowViewModel : NotifyPropertyChangedBase
    {

        private const string SesamWindServiceName = "SesamWind";
        /// <summary>
        /// Paths supplied by the caller; AutomaticallyCheckFiles matches them exactly against
        /// FilePathInWorkspace, so they must use the same form as Directory.GetFiles returns.
        /// </summary>
        private readonly StringCollection WorkspaceFiles;

        private readonly SesamWindCloudClient _client;
        /// <summary>
        /// Cached together with _helperInstance; both are cleared by ResetBlobHelper on logout so
        /// the next user gets a fresh container connection.
        /// </summary>
        private ContainerSignature _containerSignature;
        private BlobHelper _helperInstance;

        /// <summary>Gets the files list.</summary>
        public ObservableCollection<ProjectFile> FilesList { get; private set; }

        /// <summary>Gets the grouped list.</summary>
        public ListCollectionView GroupedList { get; private set; }

        public bool CloseWindowOnExecute;
        private bool _changesApplied;

        /// <summary>
        /// ViewModel for AzureWindow.
        /// This window directs user through authentication procedure in Azure,
        /// and manages files before they are send to cloud. The files could be copied
        /// from/to cloud, and being added automatically, manually or based on certain conditions.
        /// </summary>
        /// <param name="cloudClient">SesamWind cloud client for requesting or uploading files</param>
        /// <param name="workspacepath">Folder on user path in which necessary files exist</param>
        /// <param name="requiredFiles">List of required files by server</param>
        /// <param name="user">user used for signing in</param>
        /// <param name="password">password for signing in (only saved in memory, never saved to file)</param>
        public AzureWindowViewModel(SesamWindCloudClient cloudClient, string workspacepath, StringCollection requiredFiles, string user, SecureString password)
        {
            _client = cloudClient;
            WorkspaceFiles = requiredFiles;
            LoginName = user;
            Password = password;
            Workspace = workspacepath;
            ManualOptionChecked = false;
            FilesList = new ObservableCollection<ProjectFile>();
            GroupedList = new ListCollectionView(FilesList);
            InitializeDelegateCommands();
            CloseWindowOnExecute = false;
            FilesInWorspaceAndCloudCompared = false;
            FileManagementHasChanged = false;

            // With stored credentials the window starts as logged in and checks them in the
            // background; a failed check sets IsLoggedIn back to false.
            if (String.IsNullOrEmpty(LoginName) || Password == null)
                IsLoggedIn = false;
            else
            {
                IsLoggedIn = true;       
                // Queued on the current dispatcher at Background priority so the window can finish
                // constructing and render before the cloud call runs.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { LogIntoCloudAndUpdateFileList(LoginName, Password); }), DispatcherPriority.Background);
            }
        }

        private void InitializeDelegateCommands()
        {
            LoginCommand = new DelegateCommand<PasswordBox>(RunLoginAndGetFiles);
            AddFileCommand = new DelegateCommand(RunAddFileCommand, CanRunAddFileCommand);
            SaveFileChangesCommand = new DelegateCommand(RunSaveFileChangesCommand, CanRunSaveFileChangesCommand);
            ShowFileManagementCommand = new DelegateCommand(RunShowFileManagementCommand, CanRunShowFileManagementCommand);
        }

        /// <summary>
        /// Checks if some files will be deleted, and runs process in cloud command.
        /// DelegateCommand is applied.
        /// </summary>
        public void RunProcessInCloudCommand()
        {
            // Uploading applies all pending marks, including removals from the workspace, so the
            // user must confirm those first; answering No cancels the whole run.
            if (FilesInWorkspaceWillBeDeleted())
            {
                if (!ShowWarningAboutFileWillBeDeleted())
                    return;
            }
            Accept(WorkspaceFiles);
            // Set only after Accept returns; the view reads this flag to decide whether to close.
            CloseWindowOnExecute = _changesApplied;
        }

        public ICommand ShowFileManagementCommand { get; private set; }

        /// <summary>
        /// Selecting 'change' option is active only if user credentials have been successfully checked and list of files has been received.
        /// </summary>
        /// <returns></returns>
        public bool CanRunShowFileManagementCommand()
        {
            return this.IsLoggedIn && this.FilesInWorspaceAndCloudCompared;
        }

        private void RunShowFileManagementCommand()
        {
        }

        public ICommand SaveFileChangesCommand { get; private set; }

        /// <summary>
        /// Function execution based on changes by user. DelegateCommand is applied
        /// </summary>
        /// <returns>Command can be executed only if changes to workspace files have been made manually.</returns>
        public bool CanRunSaveFileChangesCommand()
        {
            // Saving is offered only in manual mode and only after a mark has changed.
            return this.ManualOptionChecked && this.FileManagementHasChanged;
        }

        /// <summary>
        /// If some changes may lead to deletion of files in workspace, user will be asked if he really wants to apply changes.
        /// DelegateCommand is applied.
        /// </summary>
        private void RunSaveFileChangesCommand()
        {
            if (FilesInWorkspaceWillBeDeleted())
            {
                if (ShowWarningAboutFileWillBeDeleted())
                {
                    SaveChanges();
                }
            }
            else
                SaveChanges();
        }

        /// <summary>
        /// Shows warning message when file status changes will lead to workspace file removal
        /// </summary>
        /// <returns></returns>
        private bool ShowWarningAboutFileWillBeDeleted()
        {
            MessageBoxResult messageBoxResult = MessageBox.Show(
                    "Warning: Some files are marked as 'unchecked' in workspace and will be deleted from workspace. " +
                    "Select 'Yes' to delete files permanently. Select 'No' to go back.",
                     "Warning, file(s) will be deleted",
                     MessageBoxButton.YesNo
                    );
            return MessageBoxResult.Yes == messageBoxResult;
        }

        public ICommand AddFileCommand { get; private set; }
        public bool CanRunAddFileCommand()
        {
            return this.ManualOptionChecked;
        }

        /// <summary>
        /// Runs import file command and lets user to import file.
        /// DelegateCommand is applied.
        /// </summary>
        private void RunAddFileCommand()
        {
            var dlg = new OpenFileDialog {Title = "Choose file to import"};
            var result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool; null or false means the dialog was cancelled.
            if (result != null && (result.Value && File.Exists(dlg.FileName)))
            {
                ImportFile(dlg.FileName);
            }
        }

        public ICommand LoginCommand { get; private set; }
        private string PropertyLoginName;
        public string LoginName
        {
            get { return this.PropertyLoginName; }
            set
            {
                this.PropertyLoginName = value;
                OnPropertyChanged(() => LoginName);
            }
        }

        /// <summary>
        /// Runs login procedure when a user tries to log into azure backend.
        /// Also starts loading file list from cloud. Executed as DelegateCommand.
        /// </summary>
        /// <param name="password">password, which is being checked by cloud, after user intered it.</param>
        private void RunLoginAndGetFiles(PasswordBox password)
        {
            // The same command toggles: when logged in it logs out and ignores the password box.
            if (IsLoggedIn)
            {
                Logout();
            }
            else
            {
                /// Show actual status: verifying of credentials - works like a progress bar.
                ActualStatus = String.Format("Verifying credentials...");
                // The SecurePassword is read when the queued action runs, so the box content at
                // that moment is what is checked.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { LogIntoCloudAndUpdateFileList(LoginName, password.SecurePassword); }),
                    DispatcherPriority.Background);
            }
        }

        private SecureString PropertyPassword;
        /// <summary>
        /// Password of logged in account.
        /// </summary>
        public SecureString Password { get { return this.PropertyPassword; } set { this.PropertyPassword = value; OnPropertyChanged(() => this.Password); } }

        public String LogInText
        {
            get
            {
                return IsLoggedIn ? "Logged in as: " + LoginName : "User Name:";
            }
        }

        public Visibility ShowLoginFields
        {
            get
            {
                return IsLoggedIn ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private bool PropertyIsLoggedIn;

        /// <summary>
        /// Has user authenticated correctly into Azure backend.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return this.PropertyIsLoggedIn; }
            set
            {
                this.PropertyIsLoggedIn = value;
                // Every property derived from IsLoggedIn is raised here, so a new derived property
                // must be added to this list or the view will not refresh it.
                OnPropertyChanged(() => this.IsLoggedIn);///Update dependent properties.
                OnPropertyChanged(() => this.IsNotLoggedIn);
                OnPropertyChanged(() => this.ManualOptionChecked);
                OnPropertyChanged(() => this.IsCheckWorkspaceEnabled);
                OnPropertyChanged(() => this.LogOnOff);
                OnPropertyChanged(() => this.ShowLoginFields);
                OnPropertyChanged(() => this.LogInText);

            }
        }

        /// <summary>
        /// Label for login and logout button.
        /// </summary>
        public String LogOnOff
        {
            get { return IsLoggedIn ? "Logout" : "Login"; }
        }

        private String PropertyActualStatus;
        /// <summary>
        /// Status messages about what is being done in background.
        /// If cloud connection is slow, the feedback instructs user what is being done.
        /// </summary>
        public String ActualStatus { get { return this.PropertyActualStatus; }
            set 
            {
                // The time has no leading zeros on milliseconds, so 09:05:03:7 means 7 ms.
                string time = String.Format("{0:00}:{1:00}:{2:00}:{3}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                var value1 = time + " | " + value;
                this.PropertyActualStatus = value1;
                Console.WriteLine(value1);
                // Assigning a one-item collection goes through the ActualStatusList setter, which
                // prepends that item to the existing list rather than replacing it.
                ActualStatusList = new ObservableCollection<string>() { value1 };
                OnPropertyChanged(() => this.ActualStatus); 

            } }

        private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();

        /// <summary>
        /// List of statuses allows to view every action, not only the last one.
        /// Statuses are registered by date.
        /// </summary>
        public ObservableCollection<string> ActualStatusList
        {
            get
            {
                return this.PropertyActualStatusList;
            }
            set
            {
                // The same collection instance is kept, so bindings to it stay valid and the
                // newest status appears first.
                var oc = this.PropertyActualStatusList;

                foreach (var item in value)
                {
                    oc.Insert(0, item); //always add on the top.
                }
                this.PropertyActualStatusList = oc;
                OnPropertyChanged(() => this.ActualStatusList);
            }
        }


        private bool PropertyManualOptionChecked;

        /// <summary>
        /// Is manual option checked by user.
        /// </summary>
        public bool ManualOptionChecked
        {
            get { return this.PropertyManualOptionChecked; }
            set
            {
                this.PropertyManualOptionChecked = value;
                OnPropertyChanged(() => this.ManualOptionChecked);
                // IsCheckWorkspaceEnabled depends on this value, so it is raised along with it.
                OnPropertyChanged(() => this.IsCheckWorkspaceEnabled);
            }
        }

        private bool PropertyFilesInWorspaceAndCloudCompared;

        /// <summary>
        /// Are files in workspace and in cloud compared.
        /// When this property is set to true, file list is shown to user.
        /// </summary>
        public bool FilesInWorspaceAndCloudCompared
        {
            get { return this.PropertyFilesInWorspaceAndCloudCompared; }
            set
            {
                this.PropertyFilesInWorspaceAndCloudCompared = value;
                OnPropertyChanged(() => this.FilesInWorspaceAndCloudCompared);
            }
        }

        private bool PropertyFileManagementHasChanged;

        /// <summary>
        /// With this property we can tell if user has made some manual changes in File Management Window.
        /// </summary>
        public bool FileManagementHasChanged
        {
            get { return this.PropertyFileManagementHasChanged; }
            set
            {
                this.PropertyFileManagementHasChanged = value;
                OnPropertyChanged(() => this.FileManagementHasChanged);
            }
        }

        private string PropertyWorkspace;

        /// <summary>
        /// Shows what files are in workspace
        /// </summary>
        public string WorkspaceHeaderText { get { return "Files in Workspace:\t" + Workspace; } }

        public string Workspace { get { return this.PropertyWorkspace; }
            set
            {
                this.PropertyWorkspace = value;
                // Only the header text is raised; nothing is raised for Workspace itself.
                OnPropertyChanged(() => this.WorkspaceHeaderText);
            }
        }

        /// <summary>
        /// Determines if the workspace is being checked for files.
        /// </summary>
        public bool IsCheckWorkspaceEnabled { get { return IsLoggedIn && ManualOptionChecked; } }

        /// <summary>
        /// Negation of login property.
        /// </summary>
        public bool IsNotLoggedIn { get { return !IsLoggedIn; } }

        /// <summary>
        /// Calls login method and checks credentials. When credentials are OK updates file list.
        /// </summary>
        /// <param name="login">user name on Azure</param>
        /// <param name="password">password to the account provided in login.</param>
        public bool LogIntoCloudAndUpdateFileList(String login, SecureString password)
        {
            try
            {
                // The wait cursor is reset only on failure; on success ListProjectFiles, which
                // runs later, restores it.
                Cursor.Current = Cursors.WaitCursor;
                if (LogIntoCloudAccount(login, password))
                {
                    ActualStatus = "Checking files in cloud";
                    // Listing is queued so the login status message can be shown before the slower
                    // cloud listing starts.
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { ListProjectFiles(); }),
                            DispatcherPriority.Background);
                    return true;
                }
                Cursor.Current = Cursors.Default;
                return false;
            }
            catch (Exception ex)
            {
                ActualStatus = String.Format("Exception occurred: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Tries to log user to azure account.
        /// </summary>
        /// <param name="login">Login has to be an email address.</param>
        /// <param name="password">Password written by user in the login window.</param>
        /// <returns>True if user is logged in, false when something went wrong.</returns>
        private bool LogIntoCloudAccount(string login, SecureString password)
        {
            {
                try
                {
                    if (!String.IsNullOrEmpty(login) && password != null)
                    {
                        // The password becomes a plain managed string here because the client
                        // takes a string; the unmanaged copy is zeroed, but this string is not.
                        String value = SecureStringToString(password);
                        _client.SpecifyUserCredentials(login, value);
                        if (_client.IsAuthenticated())
                        {
                            LoginName = login;
                            Password = password;
                            IsLoggedIn = true;
                            ActualStatus = "Logged in.";
                            return true;
                        }
                        else
                        {
                            // A rejected password is dropped so the constructor's stored
                            // credentials are not reused.
                            Password = null;
                            IsLoggedIn = false;
                            ActualStatus = String.Format("Wrong credentials! Type again.");
                            return false;
                        }
                    }
                    else
                    {
                        ActualStatus = String.Format("Type login and password! Fields cannot be empty!");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    ActualStatus = String.Format("Exception occurred: {0}", ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// sourch: http://stackoverflow.com/questions/818704/how-to-convert-securestring-to-system-string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SecureStringToString(SecureString value)
        {
            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(bstr);
            }
            finally
            {
                // Runs even if conversion throws; with bstr still zero nothing was allocated.
                Marshal.ZeroFreeGlobalAllocUnicode(bstr);
            }
        }

        /// <summary>
        /// Gets project files from cloud and workspace, compares them, and shows them to user.
        /// </summary>
        public void ListProjectFiles()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (!String.IsNullOrEmpty(Workspace))
            {
                // The list is rebuilt from scratch, so any marks not yet saved are lost.
                FilesList.Clear();
                // GetProjectsInCloud returns null after an error; MergeLists then treats it as an
                // empty cloud list.
                var filesInAzure = GetProjectsInCloud(Workspace);
                var filesInWorkspace = GetProjectsInWorkspace(Workspace);
                var listToUpdateByUser = MergeLists(filesInAzure, filesInWorkspace);
                foreach (var item in listToUpdateByUser)
                {
                    FilesList.Add(item);
                }
                FilesInWorspaceAndCloudCompared = true;
            }
            else
                ActualStatus = "Current workspace not set.";
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Logs user out and clears all data displayed in List View.
        /// </summary>
        public void Logout()
        {
            ResetBlobHelper();
            // Empty credentials clear the client so later calls are not authenticated as the
            // previous user.
            _client.SpecifyUserCredentials(string.Empty, string.Empty);
            IsLoggedIn = false;
            FilesInWorspaceAndCloudCompared = false;
            FilesList.Clear();
            ManualOptionChecked = false;
            ActualStatus = "Logged out.";
            OnPropertyChanged(() => this.IsCheckWorkspaceEnabled);
            OnPropertyChanged(() => this.FilesInWorspaceAndCloudCompared);
        }

        /// <summary>
        /// Writes file to workspace. Used in import file command.
        /// </summary>
        /// <param name="path"></param>
        public void ImportFile(string path)
        {
            ProjectFile file = new ProjectFile
            {
                FileName = Path.GetFileName(path),
                FilePathInWorkspace = path,
                IsInCloud = false,
                IsInWorkspace = true,
                WorkspaceName = this.Workspace,
                WorkspaceStatus = FileStatus.InWorkspace,
                CloudStatus = FileStatus.NotInCloud
            };
            CopyToWorkspace(file);
        }
        /// <summary>
        /// This method compares actual statuses with the last saved state,
        /// and afterwards applies the changes.
        /// </summary>
        public void SaveChanges()
        {
            _changesApplied = false;
            try
            {
                // With no internet connection nothing is applied and the pending marks remain.
                if (_client.CheckInternetConnection())
                {
                    var changes = GetEditedProjects(FilesList);
                    if (changes.Count > 0)
                    {
                        var fileManagementWindow = new FileManagementWindow(changes, GetBlobHelper());
                        var result = fileManagementWindow.ShowDialog();
                        // result.Value is read before HasValue, but the null check before it
                        // already guarantees a value.
                        if (result != null && (result.Value && result.HasValue))
                        {
                            ApplyChanges();
                            FileManagementHasChanged = false;
                            _changesApplied = true;
                        }
                    }
                    else if (changes.Count == 0)
                    {
                        // With no pending marks there is nothing to send, so the changed flag is
                        // simply cleared.
                        FileManagementHasChanged = false;
                        _changesApplied = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ActualStatus = "Exception occurred: " + ex.Message;
            }
        }

        /// <summary>
        /// Checks if some files in workspace will be deleted.
        /// </summary>
        /// <returns></returns>
        public bool FilesInWorkspaceWillBeDeleted()
        {
            var changes = GetEditedProjects(FilesList);
            foreach (var file in changes)
            {
                // Only files marked for removal from the workspace count as a deletion here.
                if (file.WorkspaceStatus == FileStatus.RemoveFromWorkspace)
                    return true;
            }
            return false;
        }

        public void Accept(StringCollection requiredFiles)
        {
            // Required files are marked for upload before SaveChanges so they are part of the
            // changes shown for confirmation.
            AutomaticallyCheckFiles(requiredFiles);
            SaveChanges();
            if (_changesApplied)
                ActualStatus = "Files send.";
        }

        /// <summary>
        /// Controls the file management changes and marks the missing files to be copied from the cloud to local workspace.
        /// </summary>
        /// <param name="file"></param>
        public void AddToWorkspace(ProjectFile file)
        {
            // The two checks act as a toggle: NotInWorkspace becomes AddToWorkspace, and a pending
            // RemoveFromWorkspace returns to InWorkspace; the second check cannot match the value
            // set by the first.
            if (file.WorkspaceStatus == FileStatus.NotInWorkspace) ///Mark file to be copied to workspace
            {
                file.WorkspaceStatus = FileStatus.AddToWorkspace;
            }

            if (file.WorkspaceStatus == FileStatus.RemoveFromWorkspace)
            {
                file.WorkspaceStatus = FileStatus.InWorkspace;
            }
            FileManagementHasChanged = true;
        }

        /// <summary>
        /// Controls the file management changes and marks selected file to be deleted from workspace.
        /// </summary>
        /// <param name="file"></param>
        public void RemoveFromWorkspace(ProjectFile file)
        {
            // Reverse of AddToWorkspace: InWorkspace becomes RemoveFromWorkspace, and a pending
            // AddToWorkspace is cancelled back to NotInWorkspace.
            if (file.WorkspaceStatus == FileStatus.InWorkspace)///Mark file to be deleted from workspace
            {
                file.WorkspaceStatus = FileStatus.RemoveFromWorkspace;
            }

            if (file.WorkspaceStatus == FileStatus.AddToWorkspace)
            {
                file.WorkspaceStatus = FileStatus.NotInWorkspace;
            }
            FileManagementHasChanged = true;
        }

        /// <summary>
        /// Controls the file management changes and marks the missing files to be copied from the local workspace to the cloud.
        /// </summary>
        /// <param name="file"></param>
        public void AddToCloud(ProjectFile file)
        {
            // NotInCloud becomes AddToCloud, and a pending RemoveFromCloud is cancelled back to
            // InCloud.
            if (file.CloudStatus == FileStatus.NotInCloud)///Mark file to be copied to azure
            {
                file.CloudStatus = FileStatus.AddToCloud;
            }
            if (file.CloudStatus == FileStatus.RemoveFromCloud)
            {
                file.CloudStatus = FileStatus.InCloud;
            }
            FileManagementHasChanged = true;
        }

        /// <summary>
        /// Controls the file management changes and marks the selected file to be deleted from cloud.
        /// </summary>
        /// <param name="file"></param>
        public void RemoveFromCloud(ProjectFile file)
        {
            // InCloud becomes RemoveFromCloud, and a pending AddToCloud is cancelled back to
            // NotInCloud.
            if (file.CloudStatus == FileStatus.InCloud)///Mark file to be deleted from azure
            {
                file.CloudStatus = FileStatus.RemoveFromCloud;
            }
            if (file.CloudStatus == FileStatus.AddToCloud)
            {
                file.CloudStatus = FileStatus.NotInCloud;
            }
            FileManagementHasChanged = true;
        }

        private List<ProjectFile> GetEditedProjects(IEnumerable<ProjectFile> projectFiles)
        {
            var listOfChanges = new List<ProjectFile>();
            foreach (var file in projectFiles)
            {
                // A file counts as edited when either status is a pending action, i.e. not one of
                // the two resting states in or not in.
                if (file.CloudStatus != FileStatus.InCloud && file.CloudStatus != FileStatus.NotInCloud ||
                    file.WorkspaceStatus != FileStatus.InWorkspace && file.WorkspaceStatus != FileStatus.NotInWorkspace)
                {
                    listOfChanges.Add(file);
                }
            }
            return listOfChanges;
        }

        private void ApplyChanges()
        {
            ActualStatus = "Comparing Workspace and Cloud files.";
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { ListProjectFiles(); }),
                DispatcherPriority.Background);
        }

        private void AutomaticallyCheckFiles(StringCollection requiredFiles)
        {
            foreach (string path in requiredFiles)
            {
                foreach (ProjectFile file in FilesList)
                {
                    if (path.Equals(file.FilePathInWorkspace))
                    {
                        // A workspace file is marked for upload when it is not yet in the cloud,
                        // or when its local copy is newer.
                        if (file.WorkspaceStatus == FileStatus.InWorkspace && file.CloudStatus != FileStatus.InCloud)
                        {
                            file.CloudStatus = FileStatus.AddToCloud;
                        }
                        // LastModificationInCloud holds only the date while the workspace time is
                        // UTC with time of day, so a file edited on the upload day usually
                        // compares as newer and is uploaded again.
                        if (file.WorkspaceStatus == FileStatus.InWorkspace && file.CloudStatus == FileStatus.InCloud && file.LastModificationInWorkspace > file.LastModificationInCloud)
                        {
                            file.CloudStatus = FileStatus.AddToCloud;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a file to workspace. File can be copied from cloud, or from the location pointed by user.
        /// </summary>
        /// <param name="file">File selected by user for import or from cloud.</param>
        private void CopyToWorkspace(ProjectFile file)
        {
            try
            {
                if (file.IsInCloud)
                {
                    ActualStatus = String.Format("Downloading file from cloud: " + file.FileName + " Please wait...");
                    byte[] f = GetBlobHelper().ReadFile(file.FileName);
                    // The download overwrites any workspace file of the same name.
                    File.WriteAllBytes(Path.Combine(Workspace, file.FileName), f);
                    ActualStatus = String.Format("File: " + file.FileName + " downloaded to workspace.");
                }
                else
                {
                    ActualStatus = String.Format("Copying file: {0} Please wait...", file.FilePathInWorkspace);
                    // File.Copy overwrites the target; copying a file that is already in the
                    // workspace onto itself throws, which is reported in the status.
                    File.Copy(file.FilePathInWorkspace, Path.Combine(Workspace, file.FileName), true);
                    ActualStatus = String.Format("File: {0} added to workspace.", Path.Combine(Workspace, file.FileName));
                }
            }
            catch (Exception ex)
            {
                ActualStatus = String.Format("Exception occurred: {0}", ex);
            }
            finally
            {
                // Always runs, so the list is refreshed even after a failed copy.
                ActualStatus = "Comparing Workspace and Cloud files.";
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { ListProjectFiles(); }),
                   DispatcherPriority.Background);
            }
        }

        private IEnumerable<ProjectFile> MergeLists(List<ProjectFile> filesInAzure, IEnumerable<ProjectFile> filesInWorkspace)
        {
            List<ProjectFile> mergedList = new List<ProjectFile>();
            filesInAzure = filesInAzure ?? new List<ProjectFile>();
            try
            {
                foreach (var fileInWorkspace in filesInWorkspace)
                {
                    foreach (var fileInAzure in filesInAzure)
                    {
                        // Names match by exact, case-sensitive string comparison, so names
                        // differing only in case are listed as two entries.
                        if (fileInWorkspace.FileName.Equals(fileInAzure.FileName))
                        {
                            fileInWorkspace.CloudStatus = FileStatus.InCloud;
                            fileInWorkspace.FilePathInCloud = fileInAzure.FilePathInCloud;
                            fileInWorkspace.LastModificationInCloud = fileInAzure.LastModificationInCloud;
                            break;
                        }
                    }
                    mergedList.Add(fileInWorkspace);
                }
                // Cloud-only files are appended after all workspace files, keeping workspace files
                // first.
                foreach (var fileInAzure in filesInAzure)
                {
                    var alreadyAdded = false;
                    foreach (var addedFile in mergedList)
                    {
                        if(fileInAzure.FileName.Equals(addedFile.FileName))
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if(!alreadyAdded)
                        mergedList.Add(fileInAzure);
                }
            }
            catch (Exception)
            {
                return mergedList;
            }
            return mergedList;
        }

        /// <summary>
        /// Lists all projects on Azure server.
        /// </summary>
        /// <param name="workspace">If file already exists on Azure server, it will be added to list.</param>
        /// <returns></returns>
        public List<ProjectFile> GetProjectsInCloud(String workspace)
        {
            try
            {
                var blobs = GetBlobHelper().ListCloudBlobs();
                List<ProjectFile> exsitingFiles = new List<ProjectFile>();
                foreach (CloudBlockBlob blob in blobs)
                {
                    /// Got into problem when blob.Name (above) has a structure different from blob.Uri.AbsolutePath ->  Name is url encoded (">" -> "%3E"), so "better" to parse Uri.AbsolutePath
                    // The parts start at the container: the storage emulator puts the account name before it.
                    var parts = blob.Uri.AbsolutePath.Split(new[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).SkipWhile(part => part != blob.Container.Name).ToArray();
                    // For a path like /container/SesamWind/ws/file.inp the parts are container,
                    // SesamWind, ws, file.inp; a blob path with fewer than two parts throws here
                    // and the whole listing fails.
                    var serviceName = parts[1]; // parts[0] is container name, part[1] is service name
                    if (serviceName.Equals(SesamWindServiceName))
                    {
                        var selectedWorkspaceName = Path.GetFileName(workspace);
                        /// parts[2] is workspace folder name
                        if (parts.Length == 4 && parts[2].Equals(selectedWorkspaceName))
                        {
                            var filename = parts[3];  // parts[3] is always the filename
                            var file = new ProjectFile
                                {
                                    FilePathInCloud = blob.Name,
                                    IsInCloud = true,
                                    FileName = filename,
                                    IsInWorkspace = false,
                                    WorkspaceName = Workspace,
                                    CloudStatus = FileStatus.InCloud,
                                    WorkspaceStatus = FileStatus.NotInWorkspace,
                                    Size = blob.Properties.Length,
                                    LastModificationInCloud = blob.Properties.LastModified.Value.Date
                                };
                            exsitingFiles.Add(file);
                        }
                    }
                }
                ActualStatus = "Finished checking files in cloud";
                return exsitingFiles;
            }
            catch (Exception ex)
            {
                ActualStatus = String.Format("Exception occurred: {0}", ex);
                return null;
            }
        }

        private BlobHelper GetBlobHelper()
        {
            // Connection and helper are created on first use and reused until ResetBlobHelper
            // clears them.
            if (_containerSignature == null)
                _containerSignature = _client.GetConnectionToContainer(true);
            if (_helperInstance == null)
                _helperInstance = new BlobHelper(_containerSignature.Endpoint, _containerSignature.ContainerName, _containerSignature.SharedSignature);
            
            return _helperInstance;
        }

        private void ResetBlobHelper()
        {
            _containerSignature = null;
            _helperInstance = null;
        }
        /// <summary>
        /// Lists all files in workspace and the ones that match files in cloud.
        /// </summary>
        /// <param name="workspace">Folder in which files are located</param>
        /// <returns>List of project files.</returns>
        private IEnumerable<ProjectFile> GetProjectsInWorkspace(String workspace)
        {
            // Only top-level files are listed; subfolders are not searched.
            var files = Directory.GetFiles(workspace).ToList();///Get all files in current directory
            List<ProjectFile> exsitngFiles = new List<ProjectFile>();
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                var filename = Path.GetFileName(file);
                var projectFile = new ProjectFile
                    {
                        FilePathInWorkspace = file,
                        IsInCloud = false,
                        FileName = filename,
                        IsInWorkspace = true,
                        WorkspaceName = Workspace,
                        CloudStatus = FileStatus.NotInCloud,
                        WorkspaceStatus = FileStatus.InWorkspace,
                        Size = fileInfo.Length,
                        LastModificationInWorkspace = fileInfo.LastWriteTimeUtc
                    };
                exsitngFiles.Add(projectFile);
            }
            return exsitngFiles;
        }

    }
}
