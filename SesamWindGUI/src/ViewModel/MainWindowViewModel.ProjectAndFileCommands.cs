/*
 * Handles the main window's project lifecycle and file chores: opening a project and keeping the
 * recent-projects list, importing or browsing files into the project folder, opening external
 * editors, converter windows and the file explorer, cancelling runs, pruning result files and
 * undoing deleted wave/wind combinations. Most of these work through the shared state
 * ProjectFolderPath, StructureFile, Settings.Default and the two task-in-execution collections.
 * OpenProject sets ProjectFolderPath and the other project values before the model is read, and
 * every file-based command resolves its paths against that folder. ActualStatus is the common
 * reporting channel: it timestamps each message, logs it and prepends it to ActualStatusList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using GALDALOR.Sesam.Wind.CloudClient;
using GALDALOR.Sesam.Wind.ExecutionModel;
using System.Windows.Input;
using GALDALOR.BRIX.Explorer;
using GALDALOR.BRIX.Explorer.Services;
using SesamWindGUI.Properties;
using SesamWindGUI.ViewModel;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using MessageBox = System.Windows.MessageBox;
using GALDALOR.Sesam.Wind.CloudData;
using GALDALOR.Sesam.Wind.Helpers;
using FileHelper;
using FolderHelper;
using SesamWindModel;
using System.Windows.Forms;
using System.Windows.Threading;
using BladedLoadFileConverter;
using BladedReader;
using FEMFileHelper;
using FEMToBladed;
using SesamToBHawCConverter;
using WindDataFile;
using Settings = SesamWindGUI.Properties.Settings;
using UserControl = System.Windows.Controls.UserControl;
using Bladed2GeniEjs;
using SesamWindDamageResults;
using System.Xml;
using System.Xml.Serialization;
using BHawCToWind;

namespace SesamWindGUI.ViewModel
{
    // ReSharper disable InconsistentNaming
    public partial class MainWindowViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Splits a full project path into folder and file name for the two-argument overload. Any
        /// exception is logged and swallowed, so a caller gets no signal that opening failed.
        /// </summary>
        public void OpenProject(String projectFile)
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

        /// <summary>
        /// The window is disabled and emptied before the claim check, so when ClaimProject refuses
        /// the project the method returns with an empty, disabled window. A missing folder or file
        /// is raised as an exception, so it goes through the same catch path as any other failure.
        /// </summary>
        public void OpenProject(string selectedFolder, string fileName)
        {
            // Nothing happens only when both parts are empty; an empty folder alone falls back to
            // the current directory below.
            if (string.IsNullOrEmpty(selectedFolder) && string.IsNullOrEmpty(fileName))
                return;
            DisableAndEmptyMainWindow();
            if (!FileHelper.FileHelper.ClaimProject(selectedFolder, IsDosMode)) return;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (string.IsNullOrEmpty(selectedFolder))
                    selectedFolder = Path.GetFullPath(Directory.GetCurrentDirectory());
                if (!Directory.Exists(selectedFolder))
                    throw new DirectoryNotFoundException();
                var fullName = Path.Combine(selectedFolder, fileName);
                if (!FileHelper.FileHelper.FileExists(fullName))
                    throw new FileNotFoundException();
                ActualStatus = String.Format("Opening project: {0}", fullName);
                // SetProjectValues must run before ReadModelAndUpdateGuiProperties, because the
                // path passed to it comes from the ProjectFile property that SetProjectValues
                // assigns.
                SetProjectValues(FileHelper.FileHelper.GetProperFilePathCapitalization(fullName));
                if (ReadModelAndUpdateGuiProperties(ProjectFile))
                {
                    MainWindowFieldsEnabled = true;
                    // Remove followed by Insert(0) moves the project to the front without a
                    // duplicate entry: with the list [A, B, C], opening C gives [C, A, B].
                    Settings.Default.LastUsedProjects.Remove(ProjectFile);
                    Settings.Default.LastUsedProjects.Insert(0, ProjectFile);
                    AvailableProjects = RemoveFoldersForFirstItemInList(GetListOfLastUsedProjects());
                }
                else
                {
                    // When the model cannot be read, the project is dropped from the recent list
                    // and all project values are cleared, so later commands see an empty
                    // ProjectFolderPath.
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
                ActualStatus = String.Format("Error opening project: Folder: {0}, File: {1}, Error: {2}", selectedFolder, fileName, ex.Message);
                Settings.Default.LastUsedProjects.Remove(ProjectFile);
                MainWindowFieldsEnabled = false;
                SetProjectValues("");
            }
            finally
            {
                // Runs on success, failure and the exception path alike, so the wait cursor set
                // above is always reset once the claim has succeeded.
                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// An empty or null path clears the folder, setup file name and project file together.
        /// Otherwise, for example, "C:\proj\setup.xml" gives SetupFileName "setup.xml" and
        /// ProjectFolderPath "C:\proj".
        /// </summary>
        public void SetProjectValues(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                ProjectFolderPath = SetupFileName = ProjectFile = "";
                return;
            }
            SetupFileName = Path.GetFileName(fullName);
            ProjectFolderPath = Path.GetDirectoryName(fullName);
            ProjectFile = fullName;
        }
        public ICommand OpenRecentProjectCommand { get; private set; }
        /// <summary>
        /// Enabled only while neither the normal task collection nor the BHawC task collection
        /// holds a running task.
        /// </summary>
        public bool CanRunOpenRecentProjectCommand() { return TasksInExecution.Count <= 0 && BHawCTasksInExecution.Count <= 0; }
        public void OpenRecentProject()
        {
        }

        public ICommand ConvertWindDataFilesCommand { get; private set; }
        /// <summary>
        /// Directory.Exists returns false for an empty string, so a cleared project also disables
        /// the command. The same test guards the other converter commands below.
        /// </summary>
        public bool CanRunConvertWindDataFilesCommand()
        {
            return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);
        }
        /// <summary>
        /// Opens the converter window modally on the current project folder, so the main window
        /// stays blocked until the dialog closes.
        /// </summary>
        private void ConvertWindDataFiles()
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            var win = new ConvertWindDataFilesWindow(ProjectFolderPath);
            win.ShowDialog();
        }


        public ICommand SesamToBladedCommand { get; private set; }
        public bool CanRunSesamToBladed()
        {
            return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);
        }
        /// <summary>
        /// Unlike the other converter launchers, this one catches and logs any exception raised
        /// while the window is built or shown.
        /// </summary>
        private void SesamToBladed()
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod());
                var win = new ConvertSesamToBladedWindow(ProjectFolderPath);
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        public ICommand ConvertBladedDataFilesCommand { get; private set; }
        public bool CanRunConvertBladedDataFiles()
        {
            return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);

        }
        private void ConvertBladedDataFiles()
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            var win = new ConvertBladedFilesWindow(ProjectFolderPath) { ShowActivated = true };

            win.ShowDialog();
        }
        public ICommand ConvertBHawCToWindCommand { get; private set; }
        public bool CanRunConvertBHawCToWind()
        {
            return ProjectFolderPath != null && Directory.Exists(ProjectFolderPath);

        }
        private void ConvertBHawCToWind()
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            var win = new ConvertBHawCToWindWindow(ProjectFolderPath) { ShowActivated = true };
            win.ShowDialog();
        }
        public ICommand EditTextFileCommand { get; private set; }
        /// <summary>
        /// Path.Combine throws when either argument is null, so a missing project folder or file
        /// name disables the command instead of failing.
        /// </summary>
        public bool CanRunEditTextFileCommand(string fileName)
        {
            try
            {
                return File.Exists(Path.Combine(ProjectFolderPath, fileName));
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Starts the configured text editor with the file name as its argument and the project
        /// folder as the working directory, so the relative name resolves there. It does not wait
        /// for the editor to exit.
        /// </summary>
        private void EditTextFile(string fileName)
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            try
            {
                var process = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = ProjectFolderPath,
                        Arguments = fileName,
                        FileName = Settings.Default.TextEditor
                    }
                };
                process.Start();

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #region CancelExecutionsCommand

        public ICommand CancelExecutionsCommand { get; private set; }
        /// <summary>
        /// Enabled while either task collection holds at least one entry, which mirrors
        /// CanRunOpenRecentProjectCommand.
        /// </summary>
        public bool CanCancelExecutionsCommand() { return TasksInExecution.Count > 0 || BHawCTasksInExecution.Count > 0; }
        /// <summary>
        /// The cloud job is cancelled first, then every normal task and every BHawC task.
        /// Everything runs inside one try block, so an exception from any single Cancel ends the
        /// remaining cancellations and is only logged.
        /// </summary>
        public void CancelExecutions()
        {
            try
            {
                if (JobInCloud)
                {
                    client.CancelJob();
                }
                foreach (var tasksInExecution in TasksInExecution)
                {
                    tasksInExecution.Value.Cancel();
                }
                foreach (var tasksInExecution in BHawCTasksInExecution)
                {
                    tasksInExecution.Value.Cancel();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        public void RemoveAllFilesExceptSinAndSifFromDirectory(string workingFolder)
        {
            // These patterns are handed to ExecutionFileHelper.DeleteAllFilesOfCertainTypes, and
            // that helper decides how they are applied in the folder.
            var fileTypesToKeepAndDelete = new List<string>
                {
                    "FRAMEWORK.JNL","*.csv","*.TMS"
                };
            ExecutionFileHelper.DeleteAllFilesOfCertainTypes(workingFolder, fileTypesToKeepAndDelete);
        }

        public ICommand KeepOnlyFrameworkResultsCommand { get; private set; }
        public bool CanKeepOnlyFrameworkResultsCommand() { return TasksInExecution.Count <= 0; }
        /// <summary>
        /// Acts on every selected wave/wind combination. It returns silently when the project
        /// cannot be claimed or when the model has no combination list.
        /// </summary>
        public void KeepOnlyFrameworkResults()
        {
            if (!FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode)) return;
            if (Model.WaveWindCombination == null) return;
            foreach (var waveWindCombination in Model.WaveWindCombination.Where(x => x.Selected))
            {
                // The folder is looked up by the text name-uniqueId; for example, a combination
                // named "LC1" with id "abc" is searched for as "LC1-abc".
                var folderName = FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, waveWindCombination.Name + "-" + waveWindCombination.UniqueId, waveWindCombination.UniqueId);
                // The helper applies these patterns to each combination folder in the same way as
                // in RemoveAllFilesExceptSinAndSifFromDirectory.
                var fileTypesToKeepAndDelete = new List<string>
                {
                    "*.FEM","*.BAK","*.BELOAD1","*.BNLOAD","*_R*.SIN","*_M*.SIF","*_R*.SIF","*.LIS","*.INP","*.MOD","*.MLG"
                    ,"*.DHS","*.14","*.10","*.MNT","*_const.JNL","*.idx","*.20","*.jnl","*.SER"
                };
                ExecutionFileHelper.DeleteAllFilesOfCertainTypes(folderName, fileTypesToKeepAndDelete);
            }
        }

        public ICommand BrowseFileCommand { get; private set; }
        /// <summary>
        /// Always enabled; parameter checks happen inside BrowseFile.
        /// </summary>
        public bool CanRunBrowseFileCommand(string fileMask)
        {
            return true;

        }

        /// <summary>
        /// The parameter has the form "description;mask". For example, "Structure file;*.FEM"
        /// becomes the filter "Structure file (*.FEM)|*.FEM|All files (*.*)|*.*". The chosen file
        /// is copied into the project folder under its own name and becomes the StructureFile.
        /// </summary>
        private void BrowseFile(string destVarAndfileMask)
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            if (!CheckIfParamterersAreOk(destVarAndfileMask))
                return;

            var openFileDialog = new OpenFileDialog
            {
                Filter = String.Format("{0} ({1})|{1}|All files (*.*)|*.*", destVarAndfileMask.Split(';')[0],
                    destVarAndfileMask.Split(';')[1]),
                InitialDirectory = ProjectFolderPath,
            };
            if (openFileDialog.ShowDialog() != DialogResult.OK) return;
            var fileName = openFileDialog.FileName;
            var newFileName = Path.GetFileName(fileName);
            // File names with spaces are rejected before anything is copied. This matches
            // AvailableProjects, which also drops any path containing a space.
            if (newFileName != null && newFileName.Contains(" "))
            {
                ShowWarningBarAtTop("File cannot contain space(s)!");
                return;
            }
            var file = Path.Combine(ProjectFolderPath, newFileName);
            // CopyAndReplaceFile skips the copy when the chosen file is already the project copy.
            // StructureFile is set whatever the copy returns.
            CopyAndReplaceFile(file, fileName);
            StructureFile = newFileName;
        }

        public ICommand ImportFileCommand { get; private set; }

        /// <summary>
        /// Expands a leading '*' into the structure file's prefix. For example, StructureFile
        /// "Tower_T1.FEM" splits at its last '_' into the prefix "Tower", so "*pile.inp" becomes
        /// "Tower_pile.inp". Every '*' in the name is replaced, not only the first one. Names
        /// without a leading '*' and null are returned unchanged. An empty StructureFile, or one
        /// without '_', yields "".
        /// </summary>
        public string GetFileName(string fileName)
        {
            if (fileName == null || !fileName.StartsWith("*")) return fileName;
            if (string.IsNullOrEmpty(StructureFile)) return "";
            var index = StructureFile.LastIndexOf('_');
            if (index == -1) return "";
            var prefix = StructureFile.Substring(0, index);
            return fileName.Replace("*", prefix + "_");
        }

        /// <summary>
        /// The parameter is "destination;mask", where the destination may use the '*' prefix form
        /// of GetFileName. An existing destination needs OK in a confirmation box before the open
        /// dialog is shown.
        /// </summary>
        public void ImportFile(string destFileNameAndfileMask)
        {
            if (!CheckIfParamterersAreOk(destFileNameAndfileMask)) return;

            var destFile = GetFileName(destFileNameAndfileMask.Split(';')[0]);
            var file = Path.Combine(ProjectFolderPath, destFile);
            if (File.Exists(file) && MessageBox.Show("The file " + destFile + " allready exists. Overwrite?", "File exists", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            var fileMask = destFileNameAndfileMask.Split(';')[1];
            var openFileDialog = new OpenFileDialog
                {
                    Filter = String.Format("{0} ({0})|{0}|All files (*.*)|*.*", fileMask), InitialDirectory = Settings.Default.PileSoilFolderLocation,
                    CheckFileExists =true
                };

            if (openFileDialog.ShowDialog() != DialogResult.OK) return;

            if (!CopyAndReplaceFile(file, openFileDialog.FileName))
                return;

            // Only a chosen source path containing "T21" updates the stored location. What is
            // stored is the full path of the project copy, and it is saved at once.
            if (openFileDialog.FileName.Contains("T21"))
            {
                Settings.Default.PileSoilFolderLocation = Path.GetFullPath(file);
                Settings.Default.Save();
            }
                     

            // The getters of these properties check the disk, and SpliceInputFile may rewrite its
            // file, so raising the notifications makes the bindings re-read them after the import.
            UpdatePileSoilGuiTextAndColor();
            OnPropertyChanged(() => PileInputFile);
            OnPropertyChanged(() => SoilInputFile);
            OnPropertyChanged(() => SpliceInputFile);
            OnPropertyChanged(() => PileSoilStatusBackgroundColor);
        }

        /// <summary>
        /// Accepts exactly two ';'-separated parts with a non-empty first part. The second part may
        /// be empty, so "a;" passes while "a" and "a;b;c" fail.
        /// </summary>
        public bool CheckIfParamterersAreOk(string paramter)
        {
            var parameters = paramter.Split(';');
            if (parameters.Length != 2) return false;
            return !string.IsNullOrEmpty(parameters[0]);
        }


        /// <summary>
        /// Despite the parameter names, originalFile is the destination and newFile is the source,
        /// which File.Copy overwrites onto it. Identical path strings count as success without
        /// copying. The comparison is ordinal, so the same path in different casing is still
        /// copied. On failure the exception message becomes the status and false is returned.
        /// </summary>
        public bool CopyAndReplaceFile(string originalFile, string newFile)
        {
            try
            {
                if (originalFile == newFile)
                    return true;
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

        /// <summary>
        /// Resolves PileInputFileSuffix through GetFileName and returns the name only if that file
        /// exists in the project folder, storing it in PropertyPileInputFile as it goes. Otherwise,
        /// or when the path cannot be built, it returns "".
        /// </summary>
        public string PileInputFile
        {
            get
            {
                var pileInputFile = GetFileName(PileInputFileSuffix);
                try
                {
                    if (File.Exists(Path.Combine(ProjectFolderPath, pileInputFile)))
                    {
                        PropertyPileInputFile = pileInputFile;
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
        /// <summary>
        /// Returns SoilInputFileName only when that file exists in the project folder. Exceptions
        /// are logged, and "" is returned in every other case.
        /// </summary>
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

        /// <summary>
        /// Reading this property can change the file on disk. When the splice input's prefix
        /// differs from the structure file's prefix, the prefix is rewritten, and when its
        /// load-vector count differs from NumberOfLoadCases, the count is rewritten. Each refresh
        /// of a binding therefore keeps the file in step with the current structure file and time
        /// settings.
        /// </summary>
        public string SpliceInputFile
        {
            get
            {
                try
                {
                    var spliceInp = Path.Combine(ProjectFolderPath, SpliceInputFileName);
                    if (File.Exists(spliceInp))
                    {
                        if (SpliceInputCreator.UpdateInputFile.FindPrefixFromSpliceInputFile(spliceInp) !=
                            FileHelper.FileHelper.GetStructureFilePrefix(StructureFile))
                        {
                            SpliceInputCreator.UpdateInputFile.ReplacePrefixInSpliceInputFile(spliceInp,
                                FileHelper.FileHelper.GetStructureFilePrefix(StructureFile));
                        }
                        if (SpliceInputCreator.UpdateInputFile.GetNumberOfLoadVectors(spliceInp) != NumberOfLoadCases)
                        {
                            SpliceInputCreator.UpdateInputFile.UpdateNumberOfLoadVectorsSpliceInp(spliceInp,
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

        /// <summary>
        /// Gives the number of time steps including the start. For example, SeastateSimlength 600
        /// with TimeIncrement 0.5 gives 1200 + 1 = 1201. The cast truncates, so an increment of 0.7
        /// gives 857 + 1 = 858. A zero increment, within 1e-10, yields 0 instead of dividing.
        /// </summary>
        public int NumberOfLoadCases
        {
            get
            {
                try
                {
                    if (Math.Abs(TimeIncrement - 0) < 0.0000000001)
                        return 0;
                    return (Int32)(SeastateSimlength / TimeIncrement) + 1;
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                    return 0;
                }
            }
        }

        public ICommand EditFileCommand { get; private set; }
        public bool CanRunEditFileCommand(string fileMask)
        {
            return true;
        }


        /// <summary>
        /// Unlike EditTextFile, this waits until the editor process exits. The calling thread,
        /// which is the UI thread when invoked from a command, stays blocked for as long as the
        /// editor is open.
        /// </summary>
        private void EditFile(string fileMask)
        {
            try
            {
                var process = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = ProjectFolderPath,
                        Arguments = fileMask,
                        FileName = Settings.Default.TextEditor
                    }
                };
                process.Start();
                // WaitForExit without a timeout is repeated while HasExited still reports false.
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
            return (SelectedWaveWindCombination != null);
        }
        /// <summary>
        /// When no folder containing ActualWaveWindCombinationFolder is found, meaning an empty
        /// result, a folder name is generated from the selected combination and created. This way
        /// the explorer always has an existing folder to open.
        /// </summary>
        public void OpenWaveWindCombinationFolder()
        {
            var folder = FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, ActualWaveWindCombinationFolder, "");
            if (folder == string.Empty)
            {
                folder = FileHelper.FileHelper.GenerateFolderNameFromLoadcaseNameAndGuid(ProjectFolderPath, SelectedWaveWindCombination);
                Directory.CreateDirectory(folder);
            }

            Log.DebugFormat("ProjectFolderPath {0} ActualWaveWindCombinationFolder: {1}", ProjectFolderPath, ActualWaveWindCombinationFolder);
            Log.DebugFormat("Open with {0} the folder: {1}", Settings.Default.FileExplorer, folder);
            try
            {
                // The folder is passed both as the working directory and as the argument to the
                // configured file explorer program.
                var process = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = folder,
                        Arguments = folder,
                        FileName = Settings.Default.FileExplorer
                    }
                };
                process.Start();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #region HideTop...MessageBarCommand        

        public ICommand HideTopWarningMessageBarCommand { get; private set; }
        public bool CanRunHideTopWarningMessageBar() { return true; }
        /// <summary>
        /// Collapsing the bar also clears SesamApplicationsInstalled through that property's
        /// setter.
        /// </summary>
        public void HideTopWarningMessageBar()
        {
            ShowSesamApplicationsInstalled = Visibility.Collapsed;
        }

        #endregion


        #region UndoDeleteWaveWindCombinationsCommand

        public ICommand UndoDeleteWaveWindCombinationsCommand { get; private set; }
        public bool CanRunUndoDeleteWaveWindCombinationsCommand() { return DeletedWaveWindCombinations.Count > 0; }
        /// <summary>
        /// Each deleted combination's folder is moved back from its deleted name to its regular
        /// generated name. A failed move is logged at debug level and not counted. All combinations
        /// on the undo stack are still appended to the list, and the stack is emptied. For example,
        /// with three deleted and one failed move, the status reads "Recovered 2" while three
        /// entries are added back.
        /// </summary>
        public void UndoDeleteWaveWindCombinations()
        {
            try
            {
                var Counter = 0;
                foreach (var deletedWaveWindCombination in DeletedWaveWindCombinations)
                {
                    try
                    {
                        var newDirname = FileHelper.FileHelper.GenerateFolderNameFromLoadcaseNameAndGuid(ProjectFolderPath, deletedWaveWindCombination);
                        Directory.Move(FindFolder.GetDeletedDirectoryName(newDirname), newDirname);
                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        Log.DebugFormat(ex.ToString());
                    }
                }
                AddWaveWindToTheEndOfList(DeletedWaveWindCombinations);
                DeletedWaveWindCombinations.Clear();
                ActualStatus = String.Format("Recovered {0} wave/wind combinations.", Counter);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Deletes every direct subfolder of the project folder whose name starts with "_deleted_",
        /// not only those on the undo stack. The stack is then cleared, so an undo is no longer
        /// possible afterwards.
        /// </summary>
        public void DeleteDeletedWaveWindCombinationsAndEmptyUndoStack()
        {
            try
            {
                foreach (var deletedWaveWindCombination in Directory.GetDirectories(ProjectFolderPath, "_deleted_*"))
                {
                    try
                    {
                        FileHelper.FileHelper.TryToDeleteFolder(deletedWaveWindCombination);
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

        #endregion


        public Int64 AvailableSpaceOnDisk
        {
            get
            {
                // The value comes directly from GetAvailableSpaceOnDisk for the project folder's
                // disk, and each read logs it.
                var bytes = FileHelper.FileHelper.GetAvailableSpaceOnDisk(ProjectFolderPath);
                Log.InfoFormat("Available Space on Disc: {0}GB", bytes);
                return bytes;
            }
        }

        public Visibility ShowSesamApplicationsInstalled
        {
            get
            {
                return PropertyShowSesamApplicationsInstalled;
            }
            // Any value other than Visible also clears SesamApplicationsInstalled, so a bar that
            // is shown again starts without old text.
            set
            {
                if (Equals(PropertyShowSesamApplicationsInstalled, value)) return;
                PropertyShowSesamApplicationsInstalled = value;
                if (value != Visibility.Visible) SesamApplicationsInstalled = string.Empty;
                OnPropertyChanged(() => ShowSesamApplicationsInstalled);
            }
        }
        public string SesamApplicationsInstalled
        {
            get { return PropertySesamApplicationsInstalled; }
            // Raises a change for ShowSesamApplicationsInstalled as well, because text changes and
            // visibility are bound together.
            set
            {
                if (Equals(PropertySesamApplicationsInstalled, value)) return;
                PropertySesamApplicationsInstalled = value;
                OnPropertyChanged(() => SesamApplicationsInstalled);
                OnPropertyChanged(() => ShowSesamApplicationsInstalled);
            }
        }

        public int StartedExcecutions
        {
            get { return startedExecutions; }
            // Always raises the notification, even when the value is unchanged, unlike the
            // counters below.
            set
            {
                startedExecutions = value;
                OnPropertyChanged(() => StartedExcecutions);
            }
        }

        public int CompletedExecutions
        {
            get { return PropertyCompletedExecutions; }
            // Negative values are ignored and the stored count is kept, but the notification is
            // still raised. Only an equal value skips it.
            set
            {
                if (Equals(PropertyCompletedExecutions, value)) return;
                if (value >= 0)
                    PropertyCompletedExecutions = value;
                OnPropertyChanged(() => CompletedExecutions);
            }
        }

        public int FaultedExecutions
        {
            get { return PropertyFaultedExecutions; }
            set
            {
                if (Equals(PropertyFaultedExecutions, value)) return;
                if (value >= 0)
                    PropertyFaultedExecutions = value;
                OnPropertyChanged(() => FaultedExecutions);
            }
        }

        public bool PlaySounds
        {
            get
            {
                return Settings.Default.MainWindowPlaySounds;
            }
            // Writes straight through to the application settings and saves them at once, so the
            // choice survives a restart. AutoLaunchLastProject below works the same way.
            set
            {
                Settings.Default.MainWindowPlaySounds = value;
                Settings.Default.Save();
                OnPropertyChanged(() => PlaySounds);
            }
        }

        public bool AutoLaunchLastProject
        {
            get
            {
                return Settings.Default.AutoLaunchLastProject;
            }
            set
            {
                Settings.Default.AutoLaunchLastProject = value;
                Settings.Default.Save();
                OnPropertyChanged(() => AutoLaunchLastProject);
            }
        }


        public int NumberOfParallelTasks
        {
            // Each read also pushes the stored setting into TaskProcessor.Count, so the
            // processor's parallelism follows the saved value whenever the binding reads it.
            get
            {
                GALDALOR.BRIX.TaskExecution.TaskProcessor.Count = Properties.Settings.Default.LastusedNumberOfParallelTasks;
                return Properties.Settings.Default.LastusedNumberOfParallelTasks;
            }
            set
            {
                // Values below 1 fall back to the processor count plus two; for example, 0 on an
                // 8-CPU machine gives 10. The result is saved and notified, and a value equal to
                // the current count does nothing.
                if (GALDALOR.BRIX.TaskExecution.TaskProcessor.Count == value)
                    return;
                if (value >= 1)
                    GALDALOR.BRIX.TaskExecution.TaskProcessor.Count = value;
                else
                    GALDALOR.BRIX.TaskExecution.TaskProcessor.Count = NumberOfCpus + 2;

                Properties.Settings.Default.LastusedNumberOfParallelTasks = GALDALOR.BRIX.TaskExecution.TaskProcessor.Count;
                Properties.Settings.Default.Save();
                OnPropertyChanged(() => NumberOfParallelTasks);
            }
        }

        public int NumberOfCpus
        {
            get { return Environment.ProcessorCount; }
        }

        public String ActualStatus
        {
            get { return PropertyActualStatus; }
            // Null or empty messages are ignored. Only the first line is shown, prefixed with the
            // time; for example, a message at 9:05:03.007 becomes "09:05:03:007 | message". The
            // full message goes to the log, and the formatted line is prepended to
            // ActualStatusList.
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                var str = String.Format("{0:00}:{1:00}:{2:00}:{3:000} | {4}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, FileHelper.FileHelper.GetFirstLineOfString(value));
                PropertyActualStatus = str;
                Console.WriteLine(str);
                ActualStatusList = new ObservableCollection<string> { str };
                Log.Info(value);
                OnPropertyChanged(() => ActualStatus);
            }
        }

        public ObservableCollection<String> ActualStatusList
        {
            get { return PropertyActualStatusList; }
            // Assigning does not replace the list. Each item of the new value is inserted at index
            // 0 of the existing collection, so the newest entry comes first. The backing
            // collection must already exist.
            set
            {
                var collection = PropertyActualStatusList;
                foreach (var str in value)
                {
                    collection.Insert(0, str);
                }
                PropertyActualStatusList = collection;
                OnPropertyChanged(() => ActualStatusList);
            }
        }

        public bool ShallRunWajac
        {
            get { return Properties.Settings.Default.ShallRunWajac; }
            // Changes the setting only in memory, without Save, unlike PlaySounds. It also
            // notifies both ready-to-start flags so their bindings re-evaluate. The other ShallRun
            // properties below follow the same pattern.
            set
            {
                Properties.Settings.Default.ShallRunWajac = value;
                OnPropertyChanged(() => ShallRunWajac);
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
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
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
            }
        }

        public bool ShallRunSestra
        {
            get { return Properties.Settings.Default.ShallRunSestra; }
            set
            {
                Properties.Settings.Default.ShallRunSestra = value;
                OnPropertyChanged(() => ShallRunSestra);
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
            }
        }
        public bool ShallRunFramework
        {
            get { return Properties.Settings.Default.ShallRunFramework; }
            set
            {
                Properties.Settings.Default.ShallRunFramework = value;
                OnPropertyChanged(() => ShallRunFramework);
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
            }
        }

        public List<String> AvailableProjects
        {
            get { return _propertyAvailableProjects; }
            // Entries containing a space are filtered out before they are stored, so such projects
            // never appear in the list.
            set
            {
                var list = value.Where(folder => !folder.Contains(" ")).ToList();
                _propertyAvailableProjects = list;
                OnPropertyChanged(() => AvailableProjects);
            }
        }

        public DamageResultsTableRow SelectedResultRow
        {
            get { return PropertySelectedResultRow; }
            set
            {
                PropertySelectedResultRow = value;
                OnPropertyChanged(() => SelectedResultRow);
            }
        }

        public SesamWindExtensionSetUpWaveWindCombination SelectedWaveWindCombination
        {
            get { return PropertySelectedWaveWindCombination; }
            set
            {
                // The comparison is by reference, so only assigning the same object skips the
                // notification.
                if (PropertySelectedWaveWindCombination == value) return;
                PropertySelectedWaveWindCombination = value;
                OnPropertyChanged(() => SelectedWaveWindCombination);
            }
        }

        public int NumberOfWindWaveCombinations
        {
            get { return WaveWindCombinations.Count; }
        }

        public int InternalNodeNr
        {
            get
            {
                return PropertyInternalNodeNr;
            }
            // Zero or negative input is clamped to 1 and always notified, even if the value is
            // already 1. Only an equal positive value returns early.
            set
            {
                if (value <= 0)
                    PropertyInternalNodeNr = 1;
                else
                {
                    if (PropertyInternalNodeNr == value) return;
                    PropertyInternalNodeNr = value;
                }
                OnPropertyChanged(() => InternalNodeNr);
            }
        }

        public int WindWaveCombinationNumber
        {
            get { return PropertyWindWaveCombinationNumber; }
            // Values below 1 are clamped to 1. There is no equality check, so every assignment
            // raises the notification.
            set { PropertyWindWaveCombinationNumber = (value >= 1) ? value : 1; OnPropertyChanged(() => WindWaveCombinationNumber); }
        }

        public List<DamageResultsTableRow> ResultsTable
        {
            get { return PropertyResultsTable; }
            set
            {
                // The comparison is by reference: assigning the same list instance after changing
                // its rows raises no notification.
                if (PropertyResultsTable == value) return;
                PropertyResultsTable = value;
                OnPropertyChanged(() => ResultsTable);
            }
        }
    }
}
