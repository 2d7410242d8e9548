/*
 * Holds the main window's command handlers. Each command pairs an ICommand property with a CanRun
 * predicate and an action method. The actions share view-model state: ProjectFolderPath,
 * SelectedWaveWindCombination, WaveWindCombinations, ActualWaveWindCombinationFolder and
 * Properties.Settings.Default. They import chosen wind or result files into the project folder and
 * match wind files to load cases from parameters encoded in file names. They also start external
 * tools as processes that are not waited for, and create or open projects after first saving the
 * current one through SaveSetUpFile. Many actions catch exceptions and log them, and some also
 * write the message to ActualStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using BHawCToWind;
using BHawCToWind.EigenFrequency;
using BHawCToWind.ShortTermReductions;
using BladedLoadFileConverter;
using GALDALOR.BRIX.Explorer;
using GALDALOR.BRIX.Explorer.DataModels;
using GALDALOR.BRIX.Explorer.Services;
using GALDALOR.Sesam.Wind.CloudData;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution;
using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution.TaskExceptions;
using DamageDataTypes;
using FatigueHelper;
using log4net;
using Logger;
using MailSender;
using Microsoft.Win32;
using SesamWindDamageResults;
using SesamWindGUI.View;
using SesamWindModel;
using SesamToBHawCConverter;
using SestraInputCreator;
using SpliceInputCreator;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using WindowPositionHelper;
using Environment = System.Environment;
using FileHelper;
using FolderHelper;

namespace SesamWindGUI.ViewModel
{
    public partial class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region Project and execution related

        #region Damage results table

        /// <summary>
        /// Adds at most one row for the joint: the hotspot with the largest DamageSum across all
        /// positions, together with its position. When useBoundaryValue is true, hotspots below
        /// boundaryValue are ignored. For example, hotspots 0.2, 0.7 and 0.5 with boundary 0.6
        /// leave only 0.7, and its row is added. If no hotspot qualifies, nothing is added. An
        /// exception is logged, and the list keeps whatever was added before it.
        /// </summary>
        private static void AddPositonsWithWorstDamageOnlyToTable(bool useBoundaryValue, double boundaryValue, SesamWindDamageResults.SesamWindDamageResultsBeam beam, SesamWindDamageResults.SesamWindDamageResultsBeamJoint joint, ref List<SesamWindModel.DamageResultsTableRow> resultFromXml)
        {
            try
            {
                // A hotspot must exceed this start value to be picked, so a DamageSum of -10000 or
                // less is never chosen.
                var worstDamage = -10000d;
                SesamWindDamageResults.SesamWindDamageResultsBeamJointPosition worstPosition = null;
                SesamWindDamageResults.SesamWindDamageResultsBeamJointPositionHotspot worstHotspot = null;

                foreach (var position in joint.Position)
                {
                    foreach (var hotspot in position.Hotspot)
                    {
                        // Only values strictly below the boundary are skipped, so a hotspot equal
                        // to boundaryValue still counts.
                        if (useBoundaryValue && hotspot.DamageSum < boundaryValue) continue;
                        // Strict comparison: on a tie the earlier hotspot is kept, and a NaN
                        // DamageSum never passes.
                        if (!(hotspot.DamageSum > worstDamage)) continue;

                        worstDamage = hotspot.DamageSum;
                        worstHotspot = hotspot;
                        worstPosition = position;
                    }
                }

                // Both are assigned together, so this only tests whether any hotspot qualified.
                if (worstHotspot != null && worstPosition != null)
                {
                    resultFromXml.Add(SesamWindModel.DamageResultsTableRow.GenerateTableRow(joint, worstPosition, worstHotspot, beam));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in {0}: {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region Save set-up file command

        public ICommand SaveSetUpFileCommand { get; private set; }

        /// <summary>
        /// Saving needs an existing project folder and an enabled main window.
        /// </summary>
        public bool CanRunSaveSetUpFileCommand()
        {
            return Directory.Exists(ProjectFolderPath) && MainWindowFieldsEnabled;
        }

        /// <summary>
        /// Writes the current project back to disk. It is also called by CreateNewProject and
        /// OpenProjectFile before they switch project, so its early returns mean nothing is saved
        /// there either.
        /// </summary>
        public void SaveSetUpFile()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // With the window disabled nothing is written, not even the settings.
            if (!MainWindowFieldsEnabled) return;

            // Stops when ClaimProject returns false for the project folder.
            if (!FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
            {
                return;
            }

            // An empty ProjectFile skips writing the model, but the later steps still run.
            if (ProjectFile != "")
            {
                UpdateModelAndSetupFile(ProjectFile);
            }

            UpdateFolderNamesWhenLoadcaseNameHasChanged();
            // Runs after the setup file is written, so the undo stack is only cleared once the
            // changes are saved.
            DeleteDeletedWaveWindCombinationsAndEmptyUndoStack();

            Log.DebugFormat("Splice.inp = {0}", SpliceInputFile);

            // Persists the user settings, including the last-used folder that the file dialogs
            // update.
            Properties.Settings.Default.Save();
        }
        #endregion

        #region Select Wind File command

        public ICommand SelectWindFileCommand { get; private set; }

        public bool CanRunSelectWindFileCommand()
        {
            // A wind file can only be assigned when a combination is selected.
            return Directory.Exists(ProjectFolderPath) && SelectedWaveWindCombination != null;
        }

        public void SelectWindFile()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // Falls back to the project folder when the stored folder is empty or no longer
            // exists. The fallback is written back to the settings so the next dialog starts there
            // too.
            var selectedFolder = Directory.Exists(Properties.Settings.Default.LastUsedWindFileFolder) ? Properties.Settings.Default.LastUsedWindFileFolder : ProjectFolderPath;
            Properties.Settings.Default.LastUsedWindFileFolder = selectedFolder;
            Log.DebugFormat("Settings: {0}, Selected: {1}", Properties.Settings.Default.LastUsedWindFileFolder, selectedFolder);
            // CheckFileExists makes the dialog accept only existing files.
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = Properties.Resources.WindfileFileFilterPattern, InitialDirectory = selectedFolder, CheckFileExists = true };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetThisFileAsWindFileForTheSelectedWaveWindCombination(openFileDialog.FileName);
            }

        }

        /// <summary>
        /// Copies the file into the project folder under its own name, remembers its folder for the
        /// next dialog, and makes it the selected combination's wind input. The copy happens before
        /// the selection check, so with no selected combination the file is still imported but not
        /// assigned.
        /// </summary>
        public void SetThisFileAsWindFileForTheSelectedWaveWindCombination(string fullPath)
        {
            try
            {
                var windFile = Path.GetFileName(fullPath);

                // Path.GetFileName returns null only for a null path.
                if (windFile == null) return;

                var targetPath = Path.Combine(ProjectFolderPath, windFile);

                // The source folder is stored, not the project folder, so the next dialog opens
                // where this file came from.
                Properties.Settings.Default.LastUsedWindFileFolder = Path.GetDirectoryName(fullPath);

                FileHelper.FileHelper.ReplaceTargetFileWithSourceFile(fullPath, targetPath);

                if (SelectedWaveWindCombination == null) return;

                // A combination holds either a wind input or a result input. Setting the wind file
                // clears the result file, and
                // SetThisFileAsResultFileAndImportTheFileToProjectFolder does the reverse.
                SelectedWaveWindCombination.ResultInputFile = "";
                SelectedWaveWindCombination.WindInputFile = windFile;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in {0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region Autofill wind files command

        public ICommand AutoFillWindFilesCommand { get; private set; }

        public bool CanRunAutoFillWindFilesCommand()
        {
            return Directory.Exists(ProjectFolderPath);
        }

        /// <summary>
        /// For each selected combination it looks for a top-level *.wind file in the project
        /// folder. It first tries a file with a BHawC-style name whose encoded parameters match the
        /// load case. If there is none, it takes any other file whose path contains the load case
        /// name. If that also fails, the wind input becomes empty.
        /// </summary>
        public void AutoFillWindFiles()
        {
            try
            {
                Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
                var windFiles = Directory.GetFiles(ProjectFolderPath, "*.wind", SearchOption.TopDirectoryOnly).ToList();
                // Combinations that are not Selected keep their current inputs.
                foreach (var loadcase in WaveWindCombinations.Where(x => x.Selected))
                {
                    var wind = GetBHawCWindThatMatchesLoadcase(loadcase, windFiles);
                    if (wind == null) wind = GetNonBHawCWindThatMatchesLoadcase(loadcase, windFiles);
                    // Path.GetFileName of an empty string gives an empty string, so an unmatched
                    // load case ends up with an empty WindInputFile.
                    if (wind == null) wind = string.Empty;

                    // ResultInputFile is cleared for every selected combination, even when no wind
                    // file was found.
                    loadcase.ResultInputFile = "";
                    loadcase.WindInputFile = Path.GetFileName(wind);
                }
            }
            catch (Exception ex)
            {
                var txt = $"Exception in {MethodBase.GetCurrentMethod()} Exception: {ex}";
                Log.ErrorFormat(txt);
                ActualStatus = txt;
            }
        }

        /// <summary>
        /// Returns the full path of the first file that passes every check. The path must contain
        /// the load case name (case-insensitive), and the file name must start with "bhr_" or
        /// "HT__brh". Wind speed, wave direction, wind direction, yaw error and wave seed parsed
        /// from the name must all match the load case. A file whose field cannot be parsed is
        /// skipped. Returns null when no file matches or on an exception, which is logged and shown
        /// in ActualStatus.
        /// </summary>
        private string GetBHawCWindThatMatchesLoadcase(SesamWindExtensionSetUpWaveWindCombination loadcase, List<string> windFiles)
        {
            try
            {

                // A null name matches nothing and also avoids calling ToUpperInvariant on null.
                if (loadcase.Name == null) return null;

                // Contains is tested on the full path, so the folder part of the path also takes
                // part in the name match.
                foreach (var wind in windFiles.Where(x => x.ToUpperInvariant().Contains(loadcase.Name.ToUpperInvariant())))
                {
                    var filename = Path.GetFileName(wind);

                    if (filename == null) continue;
                    // The prefix test is case-sensitive. Files without these prefixes are left to
                    // GetNonBHawCWindThatMatchesLoadcase.
                    if (!filename.StartsWith("bhr_") && !filename.StartsWith("HT__brh")) continue;
                    
                    // Example: a load case speed of 11.5 rounds away from zero to 12 and matches a
                    // file encoding 12, while 10.5 rounds to 11.
                    var windspeed = FileNameHelpers.GetMeanWindSpeedFromBHawCFileName(filename);
                    if (!windspeed.HasValue) continue;
                    // The file name holds the speed rounded to whole m/s (GetBHawcFileName), so the
                    // load case speed is rounded the same way before the 0.1 test.
                    if (!(Math.Abs(windspeed.Value - Math.Round(loadcase.WindSpeed, MidpointRounding.AwayFromZero)) < 0.1)) continue;

                    // Example: a parsed direction of 180 against a converted 180.6 differs by
                    // -0.6, which truncates to 0 and matches. A converted 181.0 differs by -1 and
                    // fails.
                    var waveDirection = FileNameHelpers.GetWaveDirectionFromBHawCFileName(filename);
                    if (!waveDirection.HasValue) continue;
                    // The load case direction is converted to the BHawC direction convention
                    // before comparing. The difference is cast to int, truncating toward zero, so
                    // directions within 1 unit match.
                    if (!(Math.Abs((int)(waveDirection - BHawCWaveLoadDataFile.FromSesamDirectionToBHawCDirection(loadcase.MainWaveDirection))) < 0.1)) continue;

                    var windDirection = FileNameHelpers.GetWindDirectionFromBHawCFileName(filename);
                    if (!windDirection.HasValue) continue;
                    if (!(Math.Abs((int)(windDirection - BHawCWaveLoadDataFile.FromSesamDirectionToBHawCDirection(loadcase.WindDirection))) < 0.1)) continue;

                    // Yaw error and wave seed are compared without rounding, so they must agree to
                    // within 0.1. For example, a file yaw of 8 matches a load case yaw of 7.95.
                    var yawError = FileNameHelpers.GetYawErrorFromBHawCFileName(filename);
                    if (!yawError.HasValue || !(Math.Abs(yawError.Value -loadcase.YawError) < 0.1)) continue;


                    var waveSeed = FileNameHelpers.GetWaveSeedFromBHawCFileName(filename);
                    if (!waveSeed.HasValue || !(Math.Abs(waveSeed.Value - loadcase.WaveSeed)< 0.1)) continue;


                    // The first file in directory-listing order that passes wins, and later
                    // matches are ignored.
                    return wind;
                }
            }
            catch (Exception ex)
            {
                var txt = $"Exception in {MethodBase.GetCurrentMethod()} Exception: {ex}";
                Log.ErrorFormat(txt);
                ActualStatus = txt;
            }
            return null;
        }

        /// <summary>
        /// The fallback search, used only when the BHawC search returns null. It returns the first
        /// file whose path contains the load case name and whose name lacks both BHawC prefixes. No
        /// parameters are checked.
        /// </summary>
        private string GetNonBHawCWindThatMatchesLoadcase(SesamWindExtensionSetUpWaveWindCombination loadcase, List<string> windFiles)
        {
            try
            {
                if (loadcase.Name == null) return null;
                
                foreach (var wind in windFiles.Where(x => x.ToUpperInvariant().Contains(loadcase.Name.ToUpperInvariant())))
                {
                    var filename = Path.GetFileName(wind);
                    if (filename == null) continue;

                    // BHawC-named files were already tested by parameter, so they are excluded
                    // here; a file whose parameters did not match is never used as a fallback.
                    if (filename.StartsWith("bhr_") || filename.StartsWith("HT__brh")) continue;
                    return wind;
                }
            }
            catch (Exception ex)
            {
                var txt = $"Exception in {MethodBase.GetCurrentMethod()} Exception: {ex}";
                Log.ErrorFormat(txt);
                ActualStatus = txt;
            }
            return null;
        }


        #endregion

        #region Select FEM file command

        public ICommand SelectResultsInputFileCommand { get; private set; }

        public bool CanRunSelectResultsInputFileCommand()
        {
            // Same condition as the wind file selection, because the chosen file is assigned to
            // the selected combination.
            return Directory.Exists(ProjectFolderPath) && SelectedWaveWindCombination != null;
        }

        public void SelectResultsInputFile()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // Shares the LastUsedWindFileFolder setting with the wind file dialog, so both dialogs
            // open in the folder last used by either.
            var selectedFolder = Directory.Exists(Properties.Settings.Default.LastUsedWindFileFolder) ? Properties.Settings.Default.LastUsedWindFileFolder : ProjectFolderPath;
            Properties.Settings.Default.LastUsedWindFileFolder = selectedFolder;
            Log.DebugFormat("Settings: {0}, Selected: {1}", Properties.Settings.Default.LastUsedWindFileFolder, selectedFolder);

            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = Properties.Resources.ResultFileFilterPattern, InitialDirectory = selectedFolder, CheckFileExists = true };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetThisFileAsResultFileAndImportTheFileToProjectFolder(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Imports the chosen result file into the project folder and assigns it to the selected
        /// combination. It clears the combination's wind input, mirroring
        /// SetThisFileAsWindFileForTheSelectedWaveWindCombination.
        /// </summary>
        public void SetThisFileAsResultFileAndImportTheFileToProjectFolder(string fullPath)
        {
            try
            {
                var resultFile = Path.GetFileName(fullPath);

                if (resultFile == null) return;

                var targetPath = Path.Combine(ProjectFolderPath, resultFile);

                Properties.Settings.Default.LastUsedWindFileFolder = Path.GetDirectoryName(fullPath);
                // Skips the replace when the chosen file already lies at the target path in the
                // project folder. The test is an exact string comparison.
                if (fullPath != targetPath)
                {
                FileHelper.FileHelper.ReplaceTargetFileWithSourceFile(fullPath, targetPath);
                }

                // As with the wind file, the file is imported even when no combination is
                // selected.
                if (SelectedWaveWindCombination == null) return;
                SelectedWaveWindCombination.ResultInputFile = resultFile;
                SelectedWaveWindCombination.WindInputFile = "";
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in {0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }


        #endregion

        #region Splice

        public ICommand CanRunSpliceCommand { get; private set; }

        /// <summary>
        /// Each time it is evaluated, it raises change notifications for the pile, soil and splice
        /// input file properties so bound views refresh. It returns true only when all three files
        /// exist in the project folder.
        /// </summary>
        public bool CanRunCanRunSpliceCommand()
        {
            OnPropertyChanged(() => PileInputFile);
            OnPropertyChanged(() => SoilInputFile);
            OnPropertyChanged(() => SpliceInputFile);

            return File.Exists(Path.Combine(ProjectFolderPath, PileInputFile)) &&
                   File.Exists(Path.Combine(ProjectFolderPath, SoilInputFile)) &&
                   File.Exists(Path.Combine(ProjectFolderPath, SpliceInputFile));
        }

        public void RunSpliceCommand()
        {
        }
        #endregion

        #region result window

        public ICommand ShowDetailedDamageWindowCommand { get; private set; }

        /// <summary>
        /// Can run when a row is selected
        /// </summary>
        public bool CanRunShowDetailedDamageWindowCommand()
        {
            return SelectedResultRow != null;
        }

        /// <summary>
        /// Shows the detailed damage window.
        /// </summary>
        public void ShowDetailedDamageWindow()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {

                // The window is shown modally, so this blocks until the user closes it.
                DetailedDamageInfoWindow detailedDamageInfoWindow = new DetailedDamageInfoWindow(SelectedResultRow);
                detailedDamageInfoWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region Run Xtract

        public ICommand XtractCommand { get; private set; }

        /// <summary>
        /// Enabled only when an installed Xtract executable is found and GetResultFemFile finds a
        /// file.
        /// </summary>
        public bool CanRunXtractCommand()
        {
            if (string.IsNullOrEmpty(AVMHelper.GetInstalledVersions.GetExe("Xtract"))) return false;
            if (string.IsNullOrEmpty(GetResultFemFile())) return false;
            return true;
        }

        public void RunXtract()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            var archivePath = GetResultFemFile();
            try
            {
                // Starts Xtract in the current combination folder with the found file as its only
                // argument. The process is started and left running without waiting.
                var xtractExecProcess = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = ActualWaveWindCombinationFolder,
                        Arguments = archivePath,
                        FileName = AVMHelper.GetInstalledVersions.GetExe("Xtract")
                    }
                };
                xtractExecProcess.Start();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Search order: first the selected combination's ResultInputFile, if it exists in
        /// ActualWaveWindCombinationFolder. Then the framework input file numbered 1, then
        /// DefaultSuperModelFemFileNumber, then 21, the last only when ShallRunSplice is set.
        /// Returns an empty string when none is found, which disables the Xtract command.
        /// </summary>
        public string GetResultFemFile()
        {
            if (SelectedWaveWindCombination != null)
            {
                if (!string.IsNullOrEmpty(SelectedWaveWindCombination.ResultInputFile))
                {
                    var xtractFile = Path.Combine(ActualWaveWindCombinationFolder, SelectedWaveWindCombination.ResultInputFile);
                    if (File.Exists(xtractFile)) return xtractFile;
                }
            }

            // All three lookups use the prefix derived from StructureFile and search only the
            // current combination folder.
            var femFile21 = ExecutionFileHelper.GetFrameworkInputFile(FileHelper.FileHelper.GetStructureFilePrefix(StructureFile), 1, ActualWaveWindCombinationFolder);
            if (!string.IsNullOrEmpty(femFile21)) return femFile21;

            var femFile22 = ExecutionFileHelper.GetFrameworkInputFile(FileHelper.FileHelper.GetStructureFilePrefix(StructureFile), DefaultSuperModelFemFileNumber, ActualWaveWindCombinationFolder);
            if (!string.IsNullOrEmpty(femFile22)) return femFile22;

            if (ShallRunSplice)
            {
                var femFile23 = ExecutionFileHelper.GetFrameworkInputFile(FileHelper.FileHelper.GetStructureFilePrefix(StructureFile), 21, ActualWaveWindCombinationFolder);
                if (!string.IsNullOrEmpty(femFile23)) return femFile23;
            }


            return string.Empty;
        }

        #endregion

        #region Run Framework

        public ICommand FrameworkCommand { get; private set; }

        public bool CanRunFrameworkCommand()
        {
            // Enabled only when an installed Framework executable is found and FRAMEWORK.MOD
            // exists in the combination folder.
            if (string.IsNullOrEmpty(AVMHelper.GetInstalledVersions.GetExe("Framework"))) return false;
            if (!File.Exists(Path.Combine(ActualWaveWindCombinationFolder, "FRAMEWORK.MOD"))) return false;
            return true;
        }

        public void RunFramework()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                // Starts Framework in the folder holding FRAMEWORK.MOD. The process is not waited
                // for.
                var frameworkExecProcess = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = ActualWaveWindCombinationFolder,
                        Arguments = "/status=old",
                        FileName = AVMHelper.GetInstalledVersions.GetExe("Framework")
                    }
                };
                frameworkExecProcess.Start();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region View Log

        public ICommand ViewLogCommand { get; private set; }

        public bool CanRunViewLogCommand()
        {
            // The file test joins the folder and name by plain concatenation, so it holds only
            // when LogOutputFolder ends with a separator. ViewLog builds the same path with
            // Path.Combine.
            return Directory.Exists(LoggerFactory.LogOutputFolder) && File.Exists(LoggerFactory.LogOutputFolder + "SesamWind.log");
        }

        public void ViewLog()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                // The log path is quoted so a folder containing spaces reaches the configured
                // TextEditor as one argument.
                var viewLogProcess = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = LoggerFactory.LogOutputFolder,
                        Arguments = "\"" + Path.Combine(LoggerFactory.LogOutputFolder, "SesamWind.log") + "\"",
                        FileName = Properties.Settings.Default.TextEditor
                    }
                };
                viewLogProcess.Start();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }
        #endregion

        #region help and tutorials

        public ICommand ShowUserManualCommand { get; private set; }

        /// <summary>
        /// Evaluating this predicate calls GetPathToHelpFiles twice, so a missing manual is logged
        /// twice each time.
        /// </summary>
        public static bool CanRunShowUserManualCommand()
        {
            Log.DebugFormat("GetPathToHelpFiles() is {0}", GetPathToHelpFiles(UserManualFile));
            return File.Exists(GetPathToHelpFiles(UserManualFile));
        }

        /// <summary>
        /// Combines the installation directory with the relative help file path and logs an error
        /// when that file is missing. It returns the path either way, so callers test existence
        /// themselves.
        /// </summary>
        public static string GetPathToHelpFiles(string relativePathToPdfFromInstallationDirectory)
        {
            Log.DebugFormat("{0} Findthis file: {1}", MethodBase.GetCurrentMethod(), relativePathToPdfFromInstallationDirectory);

            var filetoFind = Path.Combine(GetInstallationDirectory(), relativePathToPdfFromInstallationDirectory);
            if (!File.Exists(filetoFind))
            {
                Log.ErrorFormat("Could not find help file: {0}", filetoFind);
            }

            return Path.Combine(GetInstallationDirectory(), relativePathToPdfFromInstallationDirectory);
        }

        /// <summary>
        /// Returns the folder two GetParent steps above the application's base directory, or an
        /// empty string on failure. Help file paths then become relative to the current directory.
        /// </summary>
        public static string GetInstallationDirectory()
        {
            try
            {
                // With a base directory such as C:\App\bin\ (trailing separator), the first
                // GetParent gives C:\App\bin and the second gives C:\App.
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
            return File.Exists(GetPathToHelpFiles(TutorialFatigueFile));
        }

        public ICommand ShowTutorial2Command { get; private set; }

        public static bool CanRunShowTutorial2Command()
        {
            Log.DebugFormat("GetPathToHelpFiles() is {0}", GetPathToHelpFiles(TutorialPileSoilFile));
            return File.Exists(GetPathToHelpFiles(TutorialPileSoilFile));
        }

        #endregion

        #region Set workspace
        public ICommand SetDefaultWorkspaceFolderCommand { get; private set; }

        public bool CanRunSetDefaultWorkspaceFolderCommand()
        {
            // Choosing a default workspace is always allowed.
            return true;
        }

        public void SetDefaultWorkspaceFolder()
        {
            // The using block disposes the Windows Forms dialog once it is closed.
            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderBrowserDialog.Description = "Select Default Workspace Folder";
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A path containing a space is rejected with a status message, and the stored
                    // ProjectRoot stays unchanged.
                    if (folderBrowserDialog.SelectedPath.Contains(" "))

                    {
                        ActualStatus = "Default workspace folder not changed. No spaces allowed in workspace: " + folderBrowserDialog.SelectedPath;
                        return;
                    }

                    Properties.Settings.Default.ProjectRoot = folderBrowserDialog.SelectedPath;
                    // Saved immediately, so the new root survives a restart even if the project is
                    // never saved. CreateNewProject offers it as the starting WorkspaceName.
                    Properties.Settings.Default.Save();

                    ActualStatus = "Default workspace folder set to: " + Properties.Settings.Default.ProjectRoot;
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
            Log.DebugFormat("Open with {0} the folder: {1}", Properties.Settings.Default.FileExplorer, ProjectFolderPath);

            try
            {
                // Opens the project folder in the program configured as FileExplorer, passing the
                // folder unquoted as the argument.
                var explorerProcess = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = ProjectFolderPath,
                        Arguments = ProjectFolderPath,
                        FileName = Properties.Settings.Default.FileExplorer
                    }
                };
                explorerProcess.Start();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0}", ex);
            }
        }
        #endregion

        #region Exit program command

        public ICommand ExitProgramCommand { get; private set; }

        public bool CanRunExitProgramCommand()
        {
            // Exit is allowed only while no executions can be cancelled.
            return !CanCancelExecutionsCommand();
        }

        private static void ExitProgram()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                // Ends the WPF application. A failure is only logged.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0}", ex);
            }
        }
        #endregion

        #region Entries in the "Help" drop-down menu

        /// <summary>
        /// Starts the help file path directly as the process FileName, which relies on the file
        /// type's associated program.
        /// </summary>
        public void ShowPdfFile(string pdfFile)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {

                var showPdfProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = GetPathToHelpFiles(pdfFile)
                    }
                };

                showPdfProcess.Start();
            }
            catch (Win32Exception)
            {
                // Starting a document without an associated application raises Win32Exception. It
                // is reported in the status bar instead of the log.
                ActualStatus = "No application is associated with PDF.";
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region show about window command

        public ICommand ShowAboutWindowCommand { get; private set; }

        /// <summary>
        /// Can run the ShowAboutWindow command
        /// </summary>
        /// <returns>True because we always can show about</returns>
        public bool CanRunShowAboutWindowCommand()
        {
            return true;
        }

        public void ShowAboutWindow()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                // Shown modally, so this blocks until the About window is closed.
                var about = new About();
                about.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region Save Report command

        public ICommand SaveReportCommand { get; private set; }

        public bool CanRunSaveReportCommand()
        {
            // Needs a results table and no result reading in progress.
            return ResultsTable != null && !ResultReadingInProgress;
        }

        private void ShowSaveReportDialog()
        {
            // RestoreDirectory restores the process's current directory after the dialog closes.
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            { Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*", InitialDirectory = PropertyProjectFolderPath, RestoreDirectory = true };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SaveReportToFile(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Waits until ResultReadingInProgress becomes false and then writes ResultsTable to
        /// reportFile through WriteResults.ToFile. A write failure sets a status message and logs
        /// the exception.
        /// </summary>
        public void SaveReportToFile(string reportFile)
        {
            try
            {
                while (ResultReadingInProgress)
                {
                    // SpinWait(100) spins for 100 iterations, not milliseconds. The loop
                    // busy-waits on the calling thread until the flag is cleared elsewhere.
                    Thread.SpinWait(100);
                }
                WriteResults.ToFile(ResultsTable, reportFile);
            }
            catch (Exception ex)
            {
                ActualStatus = "Error writing results to file. See log for more information.";
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region Copy workspace to clipboard command

        public ICommand CopyWorkspaceToClipboardCommand { get; private set; }

        public bool CanRunCopyWorkspaceToClipboardCommand()
        {
            // Copying needs an existing project folder, an enabled window, and no tasks running in
            // either TasksInExecution or BHawCTasksInExecution.
            return Directory.Exists(ProjectFolderPath) && MainWindowFieldsEnabled && TasksInExecution.Count <= 0 && !(BHawCTasksInExecution.Count>0);
        }

        public void CopyWorkspaceToClipboard()
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            try
            {
                // Sets the files returned by ListOfNecessaryFiles as a file drop list, so the
                // workspace can be pasted as files.
                Clipboard.SetFileDropList(CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(ProjectFolderPath, SetupFileName, Model, true));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Copying files to clipboard failed! Exception: {0}", ex);
            }
        }

        #endregion

        #region  Create new project command

        public ICommand CreateNewProjectCommand { get; private set; }

        public bool CanRunCreateNewProjectCommand()
        {
            // Blocked while any task in either execution list is running.
            return TasksInExecution.Count <= 0 && !(BHawCTasksInExecution.Count > 0);
        }

        /// <summary>
        /// Saves the current project, then asks for a workspace folder and setup file name. If that
        /// setup file already exists, Cancel aborts, No opens the existing project, and Yes deletes
        /// the file and continues. After that it releases the old project, clears the combinations,
        /// creates the folder and an empty setup file, and opens the new project.
        /// </summary>
        public void CreateNewProject()
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            SaveSetUpFile(); // Save existing project
            var dialog = new NewWorkspace { WorkspaceName = Properties.Settings.Default.ProjectRoot };

            if (!(dialog.ShowDialog() == true)) return;

            try
            {
                SetupFileName = dialog.FileName;
                // The extension test ignores case, so "proj" becomes "proj.xml" while "proj.XML"
                // is kept as it is.
                if (!SetupFileName.ToUpper().EndsWith(".XML"))
                {
                    SetupFileName = SetupFileName + ".xml";
                }

                // A trailing separator is trimmed so that Path.Combine here, and the backslash
                // added by CreateNewProjectFolder, give exactly one separator.
                var projectFolder = dialog.WorkspaceName.TrimEnd(Path.DirectorySeparatorChar);
                var setupFile = Path.Combine(projectFolder, SetupFileName);

                if (File.Exists(setupFile))
                {
                    // Closing a Yes/No/Cancel box without choosing returns Cancel, so that also
                    // aborts.
                    var result = MessageBox.Show("This workspace already exists. Do you want to overwrite? Press Yes to overwrite. Press No to open existing project. Press Cancel to exit", "Workspace exists", MessageBoxButton.YesNoCancel);
                    switch (result)
                    {
                        case MessageBoxResult.Cancel: return;
                        case MessageBoxResult.No:
                            OpenProject(projectFolder, SetupFileName);
                            return;
                        case MessageBoxResult.Yes:
                            File.Delete(setupFile);
                            break;
                    }
                }

                // The current project is released only after the dialogs, so cancelling earlier
                // keeps the claim on it.
                FileHelper.FileHelper.ReleaseProject(ProjectFolderPath);

                // Cleared before the new setup file is written and opened, so combinations from
                // the previous project are not carried over.
                WaveWindCombinations.Clear();
                CreateNewProjectFolder(projectFolder);
                CreateEmptySetupFile(setupFile);

                OpenProject(projectFolder, SetupFileName);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Creates the folder if it is missing and stores it as ProjectFolderPath with a trailing
        /// backslash. On an exception it logs, returns false, and leaves ProjectFolderPath
        /// unchanged.
        /// </summary>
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
        #endregion

        #region Open project xml command

        public ICommand OpenProjectFolderCommand { get; private set; }

        public bool CanRunOpenProjectFolderCommand()
        {
            // Same condition as creating a project: no task may be running in either execution
            // list.
            return TasksInExecution.Count <= 0 && !(BHawCTasksInExecution.Count > 0);
        }

        /// <summary>
        /// Saves the current project, then lets the user pick a setup XML file. A file whose name
        /// or path contains a space is refused: a warning is shown and the main window is disabled
        /// and emptied, after the previous project was already saved. Otherwise the project is
        /// opened from the full path.
        /// </summary>
        public void OpenProjectFile()
        {
            SaveSetUpFile(); // Save existing project

            Log.Debug(MethodBase.GetCurrentMethod());
            var ofd = new System.Windows.Forms.OpenFileDialog
            {
                Filter = $"Xml-Files|" + $"*.xml",
                InitialDirectory = ProjectFolderPath
            };
            if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            var fileWithPath = ofd.FileName;

            var fileName = Path.GetFileName(fileWithPath);
            // The name is checked first so the warning can tell a space in the file name apart
            // from one in the folder part.
            if (fileName != null && fileName.Contains(" "))
            {
                ShowWarningBarAtTop("File cannot contain space(s)!");
                DisableAndEmptyMainWindow();
                return;
            }

            // Reached only when the file name has no space, so a space found here lies in the
            // folder part of the path.
            if (fileWithPath.Contains(" "))
            {
                ShowWarningBarAtTop("Folder cannot contain space(s)!");
                DisableAndEmptyMainWindow();
                return;
            }

            OpenProject(fileWithPath);
        }
        #endregion
        #endregion
    }
}
