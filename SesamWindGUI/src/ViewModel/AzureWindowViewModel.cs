/*
 * Logs a user into a cloud storage account, lists the files of a local workspace folder next to
 * the blobs stored under that workspace's name, and lets the user mark files to be added to or
 * removed from either side. Login work is queued on the dispatcher at background priority. A
 * successful login then queues ListProjectFiles, which reads both sides, merges them by file name
 * and refills FilesList. The marking methods change each file's WorkspaceStatus or CloudStatus and
 * set FileManagementHasChanged. SaveChanges passes the files with pending statuses to a
 * FileManagementWindow, and the container signature and blob helper stay cached until logout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using SesamWindDamageResults;


using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Cloud.Core.Azure;
using GALDALOR.Sesam.Wind.CloudClient;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;
using SesamWindGUI.View;
using Microsoft.Win32;
using FolderHelper;
using WindFatigueAnalysisGUI;

namespace SesamWindGUI.ViewModel
{
    /// <summary>
    /// Holds the login state, a timestamped status log, the merged file list and the commands bound
    /// by the window; most setters raise change notifications for the properties derived from them.
    /// </summary>
    public class AzureWindowViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Paths received as requiredFiles; RunProcessInCloudCommand hands them to Accept, which
        /// marks the matching listed files for upload.
        /// </summary>
        private readonly StringCollection WorkspaceFiles;
        /// <summary>
        /// Used for setting and clearing credentials, the authentication check, the internet check
        /// and obtaining the container connection.
        /// </summary>
        private readonly SesamWindCloudClient _client;
        private const string SesamWindServiceName = "SesamWind";
        
        // For improving performance: create blob helper only once for whole session
        private ContainerSignature _containerSignature;
        /// <summary>
        /// Built in GetBlobHelper from the cached container signature; null means it has not been
        /// built yet in this login session.
        /// </summary>
        private BlobHelper _helperInstance;

        //To decide if window should be closed
        public bool CloseWindowOnExecute = false;

        /// <summary>
        /// Cleared and refilled by ListProjectFiles and cleared on logout; the marking methods
        /// change the statuses of its items in place.
        /// </summary>
        public ObservableCollection<ProjectFile> FilesList { get; private set; }

        /// <summary>
        /// A view over FilesList, so additions and removals there show through it; no grouping or
        /// sorting is configured here.
        /// </summary>
        public ListCollectionView GroupedList { get; private set; }
                
        /// <summary>
        /// Backing fields for the notifying properties below; they are written only through those
        /// properties, so each change raises its notifications.
        /// </summary>
        private string PropertyLoginName;
        private SecureString PropertyPassword;
        private bool PropertyIsLoggedIn;

        private string PropertyActualStatus;
        private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();

        private bool PropertyManualOptionChecked;
        private bool PropertyFilesInWorspaceAndCloudCompared;
        private bool PropertyFileManagementHasChanged;

        private string PropertyWorkspace;

        #region initialize
        /// <summary>
        /// Constructor, 
        /// </summary>
        public AzureWindowViewModel(SesamWindCloudClient cloudClient, string workspacepath, StringCollection requiredFiles, string user, SecureString password)
        {
            _client = cloudClient;
            WorkspaceFiles = requiredFiles;
            // Assigned through the properties so bindings see the values passed in from the
            // caller.
            LoginName = user;
            Password = password;
            Workspace = workspacepath;
            // Keeps manual mode off at start, so CanRunAddFileCommand and
            // CanRunSaveFileChangesCommand both return false.
            ManualOptionChecked = false;

            FilesList = new ObservableCollection<ProjectFile>();

            GroupedList = new ListCollectionView(FilesList);

            // Commands are created before any early return, so the window can bind them whether or
            // not credentials were supplied.
            InitializeDelegateCommands();
            CloseWindowOnExecute = false;

            //Enabling very specific toggle buttons and such
            FilesInWorspaceAndCloudCompared = false;
            FileManagementHasChanged = false;
            
            //leave if no login valid...
            if (string.IsNullOrEmpty(LoginName) || Password == null)
            {
                // Without a user name or password the login fields stay visible and the user has
                // to run LoginCommand.
                IsLoggedIn = false;
                return;
            }
            
            // Marked as logged in before the client has checked anything; LogIntoCloudAccount
            // resets it to false if the credentials are rejected. The login itself is queued at
            // background priority, so it runs after the window has been set up.
            IsLoggedIn = true;
            //... else continue with login and eventually get files in cloud
            Dispatcher.CurrentDispatcher.BeginInvoke( new Action( () => LogIntoCloudAndUpdateFileList(LoginName, Password) ), System.Windows.Threading.DispatcherPriority.Background );
            
        }

        private void InitializeDelegateCommands()
        {
            // The PasswordBox is passed as the parameter so its SecurePassword is read when the
            // command runs, not when it is created.
            LoginCommand = new DelegateCommand<PasswordBox>(RunLoginAndGetFiles);    //if the user was already logged in the function will call logout.function
            AddFileCommand = new DelegateCommand(RunAddFileCommand, CanRunAddFileCommand);
            SaveFileChangesCommand = new DelegateCommand(RunSaveFileChangesCommand, CanRunSaveFileChangesCommand);
            ShowFileManagementCommand = new DelegateCommand(RunShowFileManagementCommand, CanRunShowFileManagementCommand);
        }

        /// <summary>
        /// Warns only when some edited file has IsInWorkspace false. Answering No leaves everything
        /// unchanged, and the window flag stays false.
        /// </summary>
        public void RunProcessInCloudCommand()
        {
            // Warn user that the files will be deleted and let them choose to exit
            if (FilesInWorkspaceWillBeDeleted() && !ShowWarningAboutFileWillBeDeleted())
                return;

            // Marks the required files for upload and saves. CloseWindowOnExecute is then set even
            // when SaveChanges returned early or the dialog was cancelled.
            Accept(WorkspaceFiles);
            CloseWindowOnExecute = true;
        }

        #endregion

        #region ShowFileManagementCommand

        public ICommand ShowFileManagementCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// True only after a successful login and a completed listing, because Logout clears both
        /// flags.
        /// </summary>
        public bool CanRunShowFileManagementCommand()
        {
            return IsLoggedIn && FilesInWorspaceAndCloudCompared;
        }

        private void RunShowFileManagementCommand()
        {
        }

        #endregion

        #region SaveFileChangesCommand

        public ICommand SaveFileChangesCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Requires manual mode and at least one status change recorded by the marking methods
        /// since the last save.
        /// </summary>
        public bool CanRunSaveFileChangesCommand()
        {
            return ManualOptionChecked && FileManagementHasChanged;
        }

        /// <summary>
        /// When a deletion would follow, saving happens only if the user confirms. Otherwise the
        /// marks and the changed flag stay as they are.
        /// </summary>
        private void RunSaveFileChangesCommand()
        {
            if (FilesInWorkspaceWillBeDeleted())
            {
                if (ShowWarningAboutFileWillBeDeleted())
                    SaveChanges();                
            }
            else
                SaveChanges();
        }

        /// <summary>
        /// Only a Yes answer returns true; No or closing the box returns false.
        /// </summary>
        private bool ShowWarningAboutFileWillBeDeleted()
        {
            var result = MessageBox.Show("Warning: Some files are marked as 'unchecked' in workspace and will be deleted from" +
                                    " workspace. Select 'Yes' to delete files permanently. Select 'No' to go back.",
                                    "Warning, file(s) will be deleted", MessageBoxButton.YesNo);

            return MessageBoxResult.Yes == result;
        }

        #endregion

        #region AddFileCommand

        public ICommand AddFileCommand
        {
            get;
            private set;
        }

        public bool CanRunAddFileCommand()
        {
            return ManualOptionChecked;
        }

        /// <summary>
        /// The File.Exists check skips a dialog result naming a file that is no longer there;
        /// cancelling the dialog does nothing.
        /// </summary>
        private void RunAddFileCommand()
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Choose file to import";

            var result = dialog.ShowDialog();
            if (result == true && File.Exists(dialog.FileName))
            {
                ImportFile(dialog.FileName);
            }
        }
        #endregion

        #region LoginCommand
        public ICommand LoginCommand
        {
            get;
            private set;
        }
        #endregion

        #region LoginName
        public string LoginName
        {
            get { return PropertyLoginName; }
            set
            {
                PropertyLoginName = value;
                OnPropertyChanged(() => LoginName);
            }
        }

        /// <summary>
        /// Acts as a toggle: when already logged in it logs out. Otherwise the status text is set
        /// first and the login is queued at background priority, which is below render priority, so
        /// the "Verifying credentials" text can be drawn before the client call blocks the thread.
        /// </summary>
        private void RunLoginAndGetFiles(PasswordBox password)
        {
            //if the logged in, this means we want to logout
            if ((IsLoggedIn))
            {
                Logout();
                return;
            }     

            ActualStatus = string.Format("Verifying credentials...");
            Dispatcher.CurrentDispatcher.BeginInvoke( new Action( () => LogIntoCloudAndUpdateFileList(LoginName, password.SecurePassword) ), System.Windows.Threading.DispatcherPriority.Background );
        }
        #endregion

        #region Password
        public SecureString Password
        {
            get { return PropertyPassword; }
            set
            {
                PropertyPassword = value;
                OnPropertyChanged(() => Password);
            }
        }
        #endregion

        #region LogInText
        public string LogInText
        {
            get
            {
                return IsLoggedIn ? "Logged in as: " + LoginName : "User Name:";
            }

        }
        #endregion

        #region ShowLoginFileds
        public Visibility ShowLoginFields
        {
            get
            {
                return IsLoggedIn ? Visibility.Collapsed : Visibility.Visible;
            }

        }

        #endregion

        #region IsLoggedIn

        /// <summary>
        /// Besides its own change, raises notifications for every property derived from it
        /// (IsNotLoggedIn, IsCheckWorkspaceEnabled, LogOnOff, ShowLoginFields, LogInText) and for
        /// ManualOptionChecked.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                return PropertyIsLoggedIn;
            }
            set
            {
                PropertyIsLoggedIn = value;
                OnPropertyChanged(() => IsLoggedIn);
                OnPropertyChanged(() => IsNotLoggedIn);
                OnPropertyChanged( () => ManualOptionChecked);
                OnPropertyChanged (() => IsCheckWorkspaceEnabled);
                OnPropertyChanged( () => LogOnOff);
                OnPropertyChanged( () => ShowLoginFields);
                OnPropertyChanged( () => LogInText);
            }
        }

        #endregion

        #region LogOnOff
        public string LogOnOff { get { return IsLoggedIn ? "Logout" : "Login"; } }
        
        #endregion

        #region ActualStatus

        /// <summary>
        /// Stores the message with a time prefix, writes it to the console and prepends it to
        /// ActualStatusList. For example, "Logged in." set at 9:05:07 and 42 ms becomes
        /// "09:05:07:42 | Logged in."; milliseconds are not zero-padded.
        /// </summary>
        public string ActualStatus
        {
            get { return PropertyActualStatus; }
            set
            {
                string message = String.Format("{0:00}:{1:00}:{2:00}:{3} | {4}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, value);
                PropertyActualStatus = message;
                Console.WriteLine(message);
                ActualStatusList = new ObservableCollection<string> { message };
                OnPropertyChanged(() => ActualStatus);
            }
        }

        #endregion

        #region ActualStatusList
        /// <summary>
        /// The setter does not replace the collection: it inserts each given item at index 0 of the
        /// existing one, so the newest message comes first. Existing [a] with value [b, c] becomes
        /// [c, b, a].
        /// </summary>
        public ObservableCollection<string> ActualStatusList
        {
            get
            {
                return PropertyActualStatusList;
            }

            set
            {
                var items = PropertyActualStatusList;
                foreach (string item in value)
                {
                    items.Insert(0, item);
                }

                PropertyActualStatusList = items;
                OnPropertyChanged(() => ActualStatusList);
            }
        }
        #endregion

        #region ManualChecked

        /// <summary>
        /// Also notifies IsCheckWorkspaceEnabled, which depends on this value and on IsLoggedIn.
        /// </summary>
        public bool ManualOptionChecked
        {
            get { return PropertyManualOptionChecked; }
            set
            {
                PropertyManualOptionChecked = value;
                OnPropertyChanged(() => ManualOptionChecked);
                OnPropertyChanged(() => IsCheckWorkspaceEnabled);
            }
        }
        #endregion

        #region FilesInWorspaceAndCloudCompared

        public bool FilesInWorspaceAndCloudCompared
        {
            get
            {
                return PropertyFilesInWorspaceAndCloudCompared;
            }
            set
            {
                PropertyFilesInWorspaceAndCloudCompared = value;
                OnPropertyChanged(() => FilesInWorspaceAndCloudCompared);
            }
        }

        #endregion

        #region FileManagementHasChanged

        public bool FileManagementHasChanged
        {
            get
            {
                return PropertyFileManagementHasChanged;
            }
            set
            {
                PropertyFileManagementHasChanged = value;
                OnPropertyChanged(() => FileManagementHasChanged);
            }
        }

        #endregion

        #region Workspace
        public string WorkspaceHeaderText
        {
            get
            {
                return "Files in Workspace:\t" + Workspace;
            }
        }

        /// <summary>
        /// The setter raises a change only for WorkspaceHeaderText, the property that shows this
        /// value.
        /// </summary>
        public string Workspace
        {
            get
            {
                return PropertyWorkspace;
            }
            set
            {
                PropertyWorkspace = value;
                OnPropertyChanged(() => WorkspaceHeaderText);
            }
        }
        #endregion

        public bool IsCheckWorkspaceEnabled
        {
            get { return IsLoggedIn && ManualOptionChecked; }
        }

        public bool IsNotLoggedIn
        {
            get { return !IsLoggedIn; }
        }

        #region login and updating views
        /// <summary>
        /// Returns true as soon as login succeeds, before the queued listing has run; the wait
        /// cursor then stays until ListProjectFiles resets it. On a failed login the cursor is
        /// reset here and false is returned.
        /// </summary>
        public bool LogIntoCloudAndUpdateFileList(string login, SecureString password)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            
                bool loginSuccessfull = LogIntoCloudAccount(login, password);

                if (loginSuccessfull)
                {
                    ActualStatus = "Checking files in cloud";
                    Dispatcher.CurrentDispatcher.BeginInvoke( new Action(ListProjectFiles), System.Windows.Threading.DispatcherPriority.Background );
                    return true;
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return false;

            }
            catch (Exception ex)
            {
                ActualStatus = String.Format("Exception occurred: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks if the user with the provided login and password can log into the cloud account.
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private bool LogIntoCloudAccount(string login, SecureString password)
        {
            // Empty fields produce a message without calling the client. Otherwise the password is
            // turned into a plain string, handed to the client with the login, and the client is
            // asked whether it is authenticated. Success stores the credentials and sets
            // IsLoggedIn; rejection clears Password and sets IsLoggedIn to false.
            try
            {
                if (!string.IsNullOrEmpty(login) && password != null)
                {
                    var unSecureString = SecureStringToString(password);

                    _client.SpecifyUserCredentials(login, unSecureString);

                    if (_client.IsAuthenticated())
                    {
                        LoginName = login;
                        Password = password;
                        IsLoggedIn = true;
                        ActualStatus = "Logged in.";
                        return true;
                    }

                    Password = null;
                    IsLoggedIn = false;
                    ActualStatus = string.Format("Wrong credentials! Type again.");
                    return false;
                }

                ActualStatus = string.Format("Type login and password! Fields cannot be empty!");
                return false;

            }
            catch (Exception ex)
            {
                ActualStatus = string.Format("Exception occurred: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the secure string into an unmanaged Unicode buffer, builds a managed string from
        /// it, and in the finally block zeroes and frees the buffer, whether or not the conversion
        /// succeeded.
        /// </summary>
        private static string SecureStringToString(SecureString value)
        {
            var valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// With a workspace set, clears the list, reads the cloud listing, then the local folder,
        /// merges them and adds the result. Setting the compared flag enables
        /// CanRunShowFileManagementCommand. Without a workspace, only a status message is written
        /// and the list is left as it was.
        /// </summary>
        public void ListProjectFiles()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            if (!string.IsNullOrEmpty(Workspace))
            {
                FilesList.Clear();

                var filesInAzure = GetProjectsInCloud(Workspace);
                var filesInWorkspace = GetProjectsInWorkspace(Workspace);

                var mergedList = MergeLists(filesInAzure, filesInWorkspace);

                foreach (var p in mergedList)
                {
                    FilesList.Add(p);
                }

                FilesInWorspaceAndCloudCompared = true;
            }
            else
            {
                ActualStatus = "Current workspace not set.";
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Dropping the cached helper makes the next GetBlobHelper call ask the client for a new
        /// container connection instead of reusing this session's.
        /// </summary>
        public void Logout()
        {
            ResetBlobHelper();

            // Empty strings replace the stored credentials on the client.
            _client.SpecifyUserCredentials(String.Empty, String.Empty);

            IsLoggedIn = false;

            FilesInWorspaceAndCloudCompared = false;

            FilesList.Clear();

            ManualOptionChecked = false;

            ActualStatus = "Logged out.";

            OnPropertyChanged(() => IsCheckWorkspaceEnabled);
            OnPropertyChanged(() => FilesInWorspaceAndCloudCompared);
        }
        #endregion

        #region Import / Export / Manage

        /// <summary>
        /// The given path is stored as FilePathInWorkspace and IsInCloud is false, so
        /// CopyToWorkspace copies that file into the workspace folder under its own name,
        /// overwriting any file with that name. The copy then triggers a fresh listing.
        /// </summary>
        public void ImportFile(string path)
        {
            //File is not checked in. it is just added to the list

            var fileInWorkspace = new ProjectFile
            {
                FileName = Path.GetFileName(path),
                FilePathInWorkspace = path,
                IsInCloud = false,
                IsInWorkspace = true,
                WorkspaceName = Workspace,
                WorkspaceStatus = FileStatus.InWorkspace,
                
                CloudStatus = FileStatus.NotInCloud
            };

            //import it to the filesList
            CopyToWorkspace(fileInWorkspace);
        }

        /// <summary>
        /// Returns silently when the client reports no internet connection. Files with pending
        /// statuses go to the management dialog with the shared blob helper. Only when it returns
        /// true is the changed flag cleared, and the list is refreshed if manual mode is on. With
        /// no pending files the flag is just cleared. Exceptions end up as a status message.
        /// </summary>
        public void SaveChanges()
        {
            try
            {
                if (!_client.CheckInternetConnection())
                    return;

                var projectFiles = GetEditedProjects(FilesList);
                if (projectFiles.Count > 0)
                {
                    var fileManagement = new FileManagementWindow(projectFiles, GetBlobHelper());

                    var ret = fileManagement.ShowDialog();

                    if (ret.HasValue && ret.Value)
                    {
                        if (ManualOptionChecked)
                        {
                            ApplyChanges();
                        }                        

                        FileManagementHasChanged = false; 
                    }
                }
                else if(projectFiles.Count == 0)
                {
                    FileManagementHasChanged = false; 
                }
            }
            catch (Exception ex)
            {
                ActualStatus = String.Format("Exception occurred: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Checks the IsInWorkspace flag of the files with pending statuses, not their
        /// WorkspaceStatus; the marking methods never change that flag.
        /// </summary>
        public bool FilesInWorkspaceWillBeDeleted()
        {
            var projectFiles = GetEditedProjects(FilesList);
            foreach (var projectFile in projectFiles)
            {
                if (projectFile.IsInWorkspace == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The status text is set after SaveChanges whether or not the dialog was shown or
        /// accepted.
        /// </summary>
        public void Accept(StringCollection requiredFiles)
        {
            AutomaticallyCheckFiles(requiredFiles);

            SaveChanges();

            ActualStatus = "Files send.";
        }

        /// <summary>
        /// Acts as a toggle against RemoveFromWorkspace: NotInWorkspace becomes AddToWorkspace, and
        /// a pending removal returns to InWorkspace. The changed flag is set even when the status
        /// was already pending.
        /// </summary>
        public void AddToWorkspace(ProjectFile file)
        {
            if (file.WorkspaceStatus == FileStatus.NotInWorkspace)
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
        /// Mirror of AddToWorkspace: InWorkspace becomes RemoveFromWorkspace, and a pending
        /// addition returns to NotInWorkspace.
        /// </summary>
        public void RemoveFromWorkspace(ProjectFile file)
        {
            if (file.WorkspaceStatus == FileStatus.InWorkspace)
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
        /// NotInCloud becomes AddToCloud and a pending cloud removal returns to InCloud; the flag
        /// is set in every case.
        /// </summary>
        public void AddToCloud(ProjectFile file)
        {
            if (file.CloudStatus == FileStatus.NotInCloud)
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
        /// InCloud becomes RemoveFromCloud and a pending upload returns to NotInCloud; the flag is
        /// set in every case.
        /// </summary>
        public void RemoveFromCloud(ProjectFile file)
        {
            if (file.CloudStatus == FileStatus.InCloud)
            {
                file.CloudStatus = FileStatus.RemoveFromCloud;
            }

            if (file.CloudStatus == FileStatus.AddToCloud)
            {
                file.CloudStatus = FileStatus.NotInCloud;
            }

            FileManagementHasChanged = true;
        }

        /// <summary>
        /// A file counts as edited when either status is anything other than its two settled
        /// values. For example, CloudStatus AddToCloud with WorkspaceStatus InWorkspace is
        /// included, while InCloud with NotInWorkspace is not.
        /// </summary>
        private List<ProjectFile> GetEditedProjects(IEnumerable<ProjectFile> projectFiles)
        {
            var editedProjectFiles = new List<ProjectFile>();

            foreach (var file in projectFiles)
            {
                if (( file.CloudStatus != FileStatus.InCloud && file.CloudStatus != FileStatus.NotInCloud)
                     || 
                    ( file.WorkspaceStatus != FileStatus.InWorkspace && file.WorkspaceStatus != FileStatus.NotInWorkspace))
                {
                    editedProjectFiles.Add(file);
                }
            }

            return editedProjectFiles;
        }

        /// <summary>
        /// Refreshes the listing at background priority so the status message is shown first.
        /// </summary>
        private void ApplyChanges()
        {
            ActualStatus = "Comparing Workspace and Cloud files.";
            Dispatcher.CurrentDispatcher.BeginInvoke( new Action(ListProjectFiles), System.Windows.Threading.DispatcherPriority.Background );
        }

        /// <summary>
        /// Matches each required path against FilePathInWorkspace with exact, case-sensitive string
        /// equality, so only files already present in FilesList can be marked. A workspace file not
        /// in the cloud is marked for upload. A file in both places is marked when its UTC write
        /// time is later than the cloud value, which holds only the date part, so any write later
        /// on the day of the cloud upload counts as newer.
        /// </summary>
        private void AutomaticallyCheckFiles(StringCollection requiredFiles)
        {
            /* Add these files to Azure automatically !*/
                        
            foreach (string file in requiredFiles)
            {
                foreach (ProjectFile project in FilesList)
                {
                    if (file.Equals(project.FilePathInWorkspace))
                    {
                        if (project.WorkspaceStatus == FileStatus.InWorkspace && project.CloudStatus != FileStatus.InCloud)
                        {
                            project.CloudStatus = FileStatus.AddToCloud;
                        }

                        if (project.WorkspaceStatus == FileStatus.InWorkspace && project.CloudStatus == FileStatus.InCloud
                            && project.LastModificationInWorkspace > project.LastModificationInCloud)
                        {
                            project.CloudStatus = FileStatus.AddToCloud;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Downloads the blob named after the file when it is in the cloud; otherwise copies
        /// FilePathInWorkspace into the workspace folder. Both branches overwrite an existing file
        /// of the same name. The finally block queues a fresh listing even after an error.
        /// </summary>
        private void CopyToWorkspace(ProjectFile file)
        {
            try
            {
                //if exists in cloud, for sure download it from cloud (if the user effort forgot to download the newer version than cloud one, the code below checks last modification date of both files)
                if (file.IsInCloud)
                {
                    ActualStatus = string.Format("Downloading file from cloud: " + file.FileName + " Please wait...");

                    //download file from cloud and save to workspace
                    var blob = GetBlobHelper().ReadFile(file.FileName);
                    File.WriteAllBytes(Path.Combine(Workspace, file.FileName), blob);

                    ActualStatus = string.Format("File: " + file.FileName + " downloaded to workspace.");
                }
                else //just copy file from windows directory
                {
                    ActualStatus = string.Format("Copying file: {0} Please wait...", file.FilePathInWorkspace);

                    File.Copy(file.FilePathInWorkspace, Path.Combine(Workspace, file.FileName), true);

                    ActualStatus = string.Format("File: {0} added to workspace.", Path.Combine(Workspace, file.FileName));
                }
            }
            catch (Exception ex)
            {
                ActualStatus = string.Format("Exception occurred: {0}", ex);
            }
            finally
            {
                ActualStatus = "Comparing Workspace and Cloud files.";
                Dispatcher.CurrentDispatcher.BeginInvoke( new Action(ListProjectFiles), System.Windows.Threading.DispatcherPriority.Background );
            }
        }

        /// <summary>
        /// Matches files by exact, case-sensitive name. Workspace files that match take the cloud
        /// status, path and date, and cloud files left unmatched are appended. Workspace {a, b} and
        /// cloud {b, c} give [a, b (both sides), c (cloud only)]. When the cloud list is null, the
        /// first enumeration throws and the catch returns the empty list.
        /// </summary>
        private IEnumerable<ProjectFile> MergeLists(List<ProjectFile> filesInAzure, IEnumerable<ProjectFile> filesInWorkspace)
        {
            var mergedList = new List<ProjectFile>();
            try
            {
                //fill merged list with files of pc workspace and update cloud data if same files
                foreach (ProjectFile workspaceFile in filesInWorkspace)
                {
                    foreach (ProjectFile cloudFile in filesInAzure)
                    {
                        if (workspaceFile.FileName.Equals(cloudFile.FileName))
                        {
                            workspaceFile.CloudStatus = FileStatus.InCloud;
                            workspaceFile.FilePathInCloud = cloudFile.FilePathInCloud;
                            workspaceFile.LastModificationInCloud = cloudFile.LastModificationInCloud;
                            break;
                        }

                    }
                    mergedList.Add(workspaceFile);
                }

                //add to merged list all cloud files that doesn't exists in the pc
                foreach (ProjectFile cloudFile in filesInAzure)
                {
                    bool fileAlreadyExistsInCloud = false;
                    foreach (ProjectFile mergedFile in mergedList)
                    {
                        if (cloudFile.FileName.Equals(mergedFile.FileName))
                        {
                            fileAlreadyExistsInCloud = true;
                            break;
                        }
                    }

                    if (!fileAlreadyExistsInCloud)
                    {
                        mergedList.Add(cloudFile);
                    }
                }

                return mergedList;
            }
            catch (Exception)
            {
                return mergedList;
            }
        }

        /// <summary>
        /// Splits each blob URI path on '/' and keeps only paths of exactly four segments whose
        /// second segment is the service name and whose third is the workspace folder's last name.
        /// For workspace C:\Work\MyWs, "/box/SesamWind/MyWs/model.fem" yields model.fem, while
        /// deeper paths are skipped. Only the date part of the last-modified time is kept, and any
        /// error returns null.
        /// </summary>
        public List<ProjectFile> GetProjectsInCloud(string workspace)
        {
            try
            {
                IEnumerable<Microsoft.WindowsAzure.Storage.Blob.CloudBlockBlob> cloudBlockBlobs = GetBlobHelper().ListCloudBlobs();
                var filesInAzure = new List<ProjectFile>();

                foreach (Microsoft.WindowsAzure.Storage.Blob.CloudBlockBlob cloudBlockBlob in cloudBlockBlobs)
                {
                    string[] arr = cloudBlockBlob.Uri.AbsolutePath.Split(new[] { Path.AltDirectorySeparatorChar }, System.StringSplitOptions.RemoveEmptyEntries);

                    if (arr[1].Equals(SesamWindServiceName))
                    {
                        string wsName = Path.GetFileName(workspace);
                        if (arr.Length == 4 && arr[2].Equals(wsName))
                        {
                            string fileName = arr[3];
                            var file = new ProjectFile { FilePathInCloud = cloudBlockBlob.Name, IsInCloud = true, FileName = fileName, IsInWorkspace = false, WorkspaceName = Workspace, CloudStatus = FileStatus.InCloud, WorkspaceStatus = FileStatus.NotInWorkspace, Size = cloudBlockBlob.Properties.Length, LastModificationInCloud = cloudBlockBlob.Properties.LastModified.Value.Date };
                            filesInAzure.Add(file);
                        }
                    }
                }

                ActualStatus = "Finished checking files in cloud";
                return filesInAzure;
            }
            catch (Exception ex)
            {
                ActualStatus = string.Format("Exception occurred: {0}", ex);
                return null;
            }
        }

        /// <summary>
        /// Creates and saves blob helper instance for future use.
        ///
        /// Creating BlobHelper instance involves AND Explorer service call which leads to graphical glitches
        /// </summary>
        /// <returns>BlobHelper instance generated using Explorer token</returns>
        private BlobHelper GetBlobHelper()
        {
            if (_containerSignature == null)
                _containerSignature = _client.GetConnectionToContainer(readWritePermission: true);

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
        /// Directory.GetFiles lists only the folder's top level, so subfolders are ignored. Each
        /// file is recorded as present only in the workspace, with its size and UTC last write
        /// time, ready for MergeLists to attach cloud data.
        /// </summary>
        private IEnumerable<ProjectFile> GetProjectsInWorkspace(string workspace)
        {
            var filesNames = Directory.GetFiles(workspace).ToList();
            var filesInWorkspace = new List<ProjectFile>();
            foreach (string filePath in filesNames)
            {
                var fInfo = new FileInfo(filePath);
                string fileName = Path.GetFileName(filePath);
                var file = new ProjectFile { FilePathInWorkspace = filePath, IsInCloud = false, FileName = fileName, IsInWorkspace = true, WorkspaceName = Workspace, CloudStatus = FileStatus.NotInCloud, WorkspaceStatus = FileStatus.InWorkspace, Size = fInfo.Length, LastModificationInWorkspace = fInfo.LastWriteTimeUtc };
                filesInWorkspace.Add(file);
            }

            return filesInWorkspace;
        }

        #endregion
    }
}
