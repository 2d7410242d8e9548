/*
 * Exposes a project's setup data to the main window: most properties read from and write into
 * Model.ProjectSettings, while others keep folder, file and display state in backing fields. The
 * usual setter first calls IfModelIsNullMakeNewModelAndProjectSettings, then skips equal values
 * (often within a tolerance), writes the model and raises PropertyChanged. Several getters read
 * Model.ProjectSettings directly and need a model to be present, either from
 * ReadModelAndUpdateGuiProperties or from an earlier guarded setter. The analysis-mode, splice and
 * stress-stiffening setters call one another to keep their flags consistent, and TimeStep and
 * TimeIncrement adjust each other. Setting ProjectFolderPath checks that the folder holds the
 * setup file, then sets ProjectFile, the process working directory and the user settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using GALDALOR.BRIX.Explorer;
using GALDALOR.Sesam.Wind.CloudData;
using GALDALOR.BRIX.TaskExecution.TaskProcessing;
using FolderHelper;
using log4net;
using SesamWindGUI.Properties;
using SesamWindModel;
using StringHelper;
using GALDALOR.Sesam.Wind.CloudClient;
using System.Runtime.CompilerServices;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using FileHelper;
using System.Reflection;
using WajacInputCreator;

namespace SesamWindGUI.ViewModel
{
    public partial class MainWindowViewModel :NotifyPropertyChangedBase
    {
        #region Properties and fields

        /// <summary>
        /// Gives the folder for the selected wave/wind combination under ProjectFolderPath, as
        /// returned by the FileHelper call. It returns an empty string, never null, when there is
        /// no model, no selected combination or no UniqueId, and also when the helper returns null.
        /// </summary>
        public string ActualWaveWindCombinationFolder
        {
            get
            {
                string actualWaveWindCombinationFolder = null;
                if (Model != null && SelectedWaveWindCombination != null && SelectedWaveWindCombination.UniqueId != null)
                {
                    actualWaveWindCombinationFolder = FileHelper.FileHelper.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ProjectFolderPath, SelectedWaveWindCombination);
                }
                return actualWaveWindCombinationFolder ?? string.Empty;
            }
        }

        /// <summary>
        /// Does not remove anything from disk: it renames the folder whose name contains uniqueId
        /// to the name that FindFolder.GetDeletedDirectoryName gives. Nothing happens if the
        /// project cannot be claimed, if no existing folder is found or if uniqueId is null.
        /// </summary>
        public void DeleteWaveWindCombinationFolder(string uniqueId)
        {
            try
            {
                // If the claim fails, the method returns without logging and without raising an
                // error.
                if (!FileHelper.FileHelper.ClaimProject(this.ProjectFolderPath, this.IsDosMode)) return;
                {
                    var directoryToDelete = FolderHelper.FindFolder.ThatContainsThisText(this.ProjectFolderPath, uniqueId);
                    if (Directory.Exists(directoryToDelete) && uniqueId != null)
                    {
                        // A folder whose name already starts with "_deleted_" is left alone, so it
                        // is not renamed a second time.
                        if (Path.GetFileName(directoryToDelete).StartsWith($"_{"deleted"}_")) return;
                        var changedDirectoryToDelete = FindFolder.GetDeletedDirectoryName(directoryToDelete);
                        Directory.Move(directoryToDelete, changedDirectoryToDelete);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the claim, the search or the move are logged and swallowed, so
                // the caller cannot tell whether the rename happened.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }
        #region sesamwindmodel xml properties

        /// <summary>
        /// Passed to FileHelper.ClaimProject when a combination folder is renamed.
        /// </summary>
        public bool IsDosMode { get; set; }

        /// <summary>
        /// The getter normalises a null annotation to an empty string and stores it back in the
        /// model, so the view never binds to null. The setter follows the common pattern: ensure a
        /// model exists, return on an equal value, store, then notify.
        /// </summary>
        public string ProjectNameAnnotation {
            get {
                { IfModelIsNullMakeNewModelAndProjectSettings(); if (Model.ProjectSettings.ProjectNameAnnotation == null) Model.ProjectSettings.ProjectNameAnnotation = string.Empty; return Model.ProjectSettings.ProjectNameAnnotation; }
            }
            set {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                // Returning on an equal value stops PropertyChanged from firing when a binding
                // writes back the value it has just read.
                if (Model.ProjectSettings.ProjectNameAnnotation == value)
                    return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.ProjectNameAnnotation = value; }
                OnPropertyChanged(() => ProjectNameAnnotation);
            }
        }

        /// <summary>
        /// Same null-to-empty normalisation and change-only notification as ProjectNameAnnotation.
        /// </summary>
        public string ProjectPositionAnnotation {
            get {
                { IfModelIsNullMakeNewModelAndProjectSettings(); if (Model.ProjectSettings.ProjectPositionAnnotation == null) Model.ProjectSettings.ProjectPositionAnnotation = string.Empty; return Model.ProjectSettings.ProjectPositionAnnotation; }
            }
            set {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.ProjectPositionAnnotation == value)
                    return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.ProjectPositionAnnotation = value; }
                OnPropertyChanged(() => ProjectPositionAnnotation);
            }
        }

        /// <summary>
        /// Same null-to-empty normalisation and change-only notification as ProjectNameAnnotation.
        /// </summary>
        public string ProjectAdditionalAnnotation {
            get {
                { IfModelIsNullMakeNewModelAndProjectSettings(); if (Model.ProjectSettings.ProjectAdditionalAnnotation == null) Model.ProjectSettings.ProjectAdditionalAnnotation = string.Empty; return Model.ProjectSettings.ProjectAdditionalAnnotation; }
            }
            set {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.ProjectAdditionalAnnotation == value)
                    return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.ProjectAdditionalAnnotation = value; }
                OnPropertyChanged(() => ProjectAdditionalAnnotation);
            }
        }

        /// <summary>
        /// A bool has no null case, so the getter only makes sure a model exists before it reads.
        /// </summary>
        public bool EMailNotification {
            get { { IfModelIsNullMakeNewModelAndProjectSettings(); return Model.ProjectSettings.EMailNotification; } }
            set {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.EMailNotification == value)
                    return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.EMailNotification = value; }
                OnPropertyChanged(() => EMailNotification);
            }
        }

        /// <summary>
        /// Same pattern as the annotation properties: a null address reads as an empty string, and
        /// that empty string is stored in the model.
        /// </summary>
        public string EMailAddress {
            get {
                { IfModelIsNullMakeNewModelAndProjectSettings(); if (Model.ProjectSettings.EMailAddress == null) Model.ProjectSettings.EMailAddress = string.Empty; return Model.ProjectSettings.EMailAddress; }
            }
            set {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.EMailAddress == value)
                    return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.EMailAddress = value; }
                OnPropertyChanged(() => EMailAddress);
            }
        }

        /// <summary>
        /// Set by the ProjectFolderPath setter: true after a folder is accepted and false after a
        /// rejection or an exception.
        /// </summary>
        public bool ProjectFolderPathIsValid
        {
            get { return PropertyProjectFolderPathIsValid; }
            set
            {
                if (PropertyProjectFolderPathIsValid == value) return;
                PropertyProjectFolderPathIsValid = value;
                OnPropertyChanged(() => ProjectFolderPathIsValid);
            }
        }


        /// <summary>
        /// Falls back to DefaultWindmodelXml whenever the backing field is null or empty, so
        /// assigning null or "" restores the default name. The setter raises no change
        /// notification.
        /// </summary>
        public string SetupFileName
        {
            get
            {
                return string.IsNullOrEmpty(PropertySetupFileName) ? DefaultWindmodelXml : PropertySetupFileName;
            }
            set
            {
                if (PropertySetupFileName != null && PropertySetupFileName == value) return;
                PropertySetupFileName = value;
            }
        }

        /// <summary>
        /// The getter never returns null. The setter does its work only when the value differs from
        /// the stored path. A folder is accepted when its path has no space and the setup file
        /// inside it can be opened. A rejected folder, or any exception, clears the path and marks
        /// it invalid. WaveWindCombinations is notified on every assignment, including unchanged
        /// and failed ones.
        /// </summary>
        public string ProjectFolderPath
        {
            get { return PropertyProjectFolderPath ?? ""; }
            set
            {
                try
                {
                    if (PropertyProjectFolderPath != value)
                    {
                        // A path with a space is rejected. For example, "C:\My Projects\A" leaves
                        // the path empty and ProjectFolderPathIsValid false. A null value throws
                        // here and ends in the catch with the same result.
                        if (SetupFileName != null && !value.Contains(" "))
                        {
                            // Opening and closing the file works as an existence and access check;
                            // a missing or locked file throws into the catch before any state has
                            // changed.
                            File.OpenRead(Path.Combine(value, SetupFileName)).Close();
                            // This must be stored before ProjectFile is assigned, because the
                            // ProjectFile setter blanks the file name while ProjectFolderPath is
                            // still empty.
                            PropertyProjectFolderPath = value;
                            ProjectFile = Path.Combine(value, SetupFileName);
                            Log.DebugFormat("Directory.SetCurrentDirectory({0});", value);
                            // This changes the working directory for the whole process, so
                            // relative paths used later resolve against the project folder.
                            Directory.SetCurrentDirectory(value);
                            PropertyProjectFolderPath = value;
                            Settings.Default.LastSelectedProjectFolder = value;
                            Settings.Default.LastUsedWindFileFolder = value;
                            // A results table that already exists is replaced by an empty list so
                            // results from the previous folder are not shown; a null table stays
                            // null.
                            if (ResultsTable != null)
                                ResultsTable = new List<DamageResultsTableRow>();
                            this.ProjectFolderPathIsValid = true;
                        }
                        else
                        {
                            PropertyProjectFolderPath = string.Empty;
                            this.ProjectFolderPathIsValid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    PropertyProjectFolderPath = string.Empty;
                    this.ProjectFolderPathIsValid = false;
                }
                OnPropertyChanged(() => WaveWindCombinations);
            }
        }


        /// <summary>
        /// When no project folder is set, the setter stores an empty file name whatever value it is
        /// given. Otherwise it records a changed value in the settings and the recent-projects
        /// list. It notifies WindowTitle and ReadyToStartNewProcessEnabled but not ProjectFile
        /// itself.
        /// </summary>
        public string ProjectFile
        {
            get { return PropertyProjectFile; }
            set
            {
                if (string.IsNullOrEmpty(ProjectFolderPath))
                {
                    PropertyProjectFile = "";
                }
                else
                {
                    if (PropertyProjectFile == value) return;
                    PropertyProjectFile = value;
                    Settings.Default.LastSelectedProjectFile = value;
                    AddToListOfLastUsedProjects(value);
                }
                OnPropertyChanged(() => WindowTitle);
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
            }
        }

        /// <summary>
        /// Inserts at the front only when the entry is absent; an entry already in the list is not
        /// moved to the top. In the shown caller the argument is the project file path.
        /// </summary>
        private static void AddToListOfLastUsedProjects(string folder)
        {
            if (!Settings.Default.LastUsedProjects.Contains(folder))
                Settings.Default.LastUsedProjects.Insert(0, folder);
        }

        public string WindowTitle
        {
            get
            {
                string assName = string.Format("Fatigue Manager V{0}", Assembly.GetExecutingAssembly().GetName().Version);
                if (!string.IsNullOrEmpty(ProjectFile)) assName = assName + " - " + ProjectFile;
                return assName;
            }
        }


        /// <summary>
        /// On a change, the setter recomputes the node mapping, mirrors the name into the model if
        /// one exists (it creates ProjectSettings when missing, but never a Model), and notifies
        /// the border, tooltip and both readiness flags that depend on the structure file.
        /// </summary>
        public string StructureFile
        {
            get { return PropertyStructureFile; }
            set
            {
                if (PropertyStructureFile == value) return;
                    PropertyStructureFile = value;
                    // This runs before the model is updated, so it sees the new
                    // PropertyStructureFile while Model.ProjectSettings.StructureFile still holds
                    // the old name.
                    SetUpInternalNodeNrAndExternalNodeName();
                    #region Update the model
                    if (Model != null)
                    {
                        if (Model.ProjectSettings == null) Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
                        Model.ProjectSettings.StructureFile = value;
                    }
                    #endregion
                    OnPropertyChanged(() => StructureFile);
                    OnPropertyChanged(() => StructureFileBorder);
                    OnPropertyChanged(() => StructureFileToolTip);
                    OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                    OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
            }
        }
        /// <summary>
        /// A change smaller than 0.01 is ignored. For example, 10.0 to 10.005 keeps 10.0 and raises
        /// no notification; the same holds for StructureFileMaxZ.
        /// </summary>
        public double StructureFileMinZ { get { return PropertyStructureFileMinZ; } set { if (Math.Abs(PropertyStructureFileMinZ - value) < .01) return; PropertyStructureFileMinZ = value; OnPropertyChanged(() => StructureFileMinZ); } }
        public double StructureFileMaxZ { get { return PropertyStructureFileMaxZ; } set { if (Math.Abs(PropertyStructureFileMaxZ - value) < .01) return; PropertyStructureFileMaxZ = value; OnPropertyChanged(() => StructureFileMaxZ); } }

        /// <summary>
        /// Checks the disk on each read. It returns "Red" only when both the folder and the file
        /// name are set and the combined path does not exist; if either is empty it returns
        /// "White".
        /// </summary>
        public string StructureFileBorder
        {
            get
            {
                return !string.IsNullOrEmpty(ProjectFolderPath) && !string.IsNullOrEmpty(StructureFile) &&
                       !File.Exists(Path.Combine(ProjectFolderPath, StructureFile)) ? "Red" : "White";
            }
        }
        
        /// <summary>
        /// Empty when the folder or the file name is missing; otherwise either a "Cannot find file"
        /// message or the full path of the existing file.
        /// </summary>
        public string StructureFileToolTip
        {
            get
            {
                return !string.IsNullOrEmpty(ProjectFolderPath) && !string.IsNullOrEmpty(StructureFile) ?
                           !File.Exists(Path.Combine(ProjectFolderPath, StructureFile))
                           ? string.Format("Cannot find file {0}", Path.Combine(ProjectFolderPath, StructureFile))
                           : Path.Combine(ProjectFolderPath, StructureFile) 
                           : "";
            }
        }


        /// <summary>
        /// The getter reads Model.ProjectSettings without the guard, so it depends on a model being
        /// present. The setter clamps negative values to 0 (for example, -3 becomes 0) and notifies
        /// on every assignment, even an unchanged one.
        /// </summary>
        public int NumberOfEigenvaluesUsedForModalSuperPosition
        {
            get { return Model.ProjectSettings.NumberOfEigenvaluesUsedForModalSuperPosition; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.NumberOfEigenvaluesUsedForModalSuperPosition = value > 0 ? value : 0; }
                OnPropertyChanged(() => NumberOfEigenvaluesUsedForModalSuperPosition);
            }
        }

        /// <summary>
        /// Reading this property resets DepthError to false as a side effect. The setter turns zero
        /// or negative values into 1, so 0 is stored as 1.
        /// </summary>
        public int WaveLoadCaseNumber
        {
            get { DepthError = false; return Model.ProjectSettings.LoadCaseNumber; }
            set { { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.LoadCaseNumber = value > 0 ? value : 1; }
                OnPropertyChanged(() => WaveLoadCaseNumber);
            }
        }
        
        /// <summary>
        /// Differences below 0.00001 count as equal, so tiny floating-point changes from the view
        /// do not rewrite the model or notify.
        /// </summary>
        public double Gravity
        {
            get { return Model.ProjectSettings.Gravity; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.Gravity - value) < .00001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.Gravity = value; }
                OnPropertyChanged(() => Gravity);
            }
        }

        public bool IncludeSelfWeight
        {
            get { return Model.ProjectSettings.IncludeSelfWeight; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.IncludeSelfWeight == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.IncludeSelfWeight = value; }
                OnPropertyChanged(() => IncludeSelfWeight);
            }
        }


        /// <summary>
        /// Kept in a backing field rather than in Model.ProjectSettings. Turning it on switches off
        /// both dynamic modes. Turning it off disables the pile/soil checkbox and switches off
        /// splice.
        /// </summary>
        public bool DoQuasiStaticAnalysis
        {
            get { return PropertyDoQuasiStaticAnalysis; }
            set
            {
                if (PropertyDoQuasiStaticAnalysis == value) return;
                // The field is assigned before the other setters run, because
                // IncludePileSoilCheckBoxEnabled grants true only while DoQuasiStaticAnalysis
                // already reads true.
                PropertyDoQuasiStaticAnalysis = value;

                if (value)
                {
                    // Each of these setters returns early on an unchanged value and clears other
                    // modes only when set to true, so this chain of setters ends and does not loop
                    // back here.
                    DoDynamicAnalysisModalSuperposition = false;
                    DoDynamicAnalysis = false;
                    IncludePileSoilCheckBoxEnabled = true;
                   }
                else
                {
                    IncludePileSoilCheckBoxEnabled = false;
                    // The ShallRunSplice setter now sees quasi-static off, so it clears RunSplice
                    // if it is set and refreshes the pile/soil status.
                    ShallRunSplice = false;
                }

                OnPropertyChanged(() => DoQuasiStaticAnalysis);
                OnPropertyChanged(() => ShallRunSplice);
                OnPropertyChanged(() => IncludePileSoilCheckBoxEnabled);
                OnPropertyChanged(() => DoQuasiStaticAnalysisWithoutPileSoil);
            }
        }


        /// <summary>
        /// True only when quasi-static analysis is on and splice is off; both of those setters
        /// raise this property.
        /// </summary>
        public bool DoQuasiStaticAnalysisWithoutPileSoil
        {
            get { return DoQuasiStaticAnalysis && !ShallRunSplice; }
        }             
        
        /// <summary>
        /// The requested value is kept only when the framework version allows pile/soil and
        /// quasi-static analysis is on; otherwise the flag is forced false. For example, switching
        /// DoDynamicAnalysis off requests true but yields false if quasi-static is off. It notifies
        /// on every assignment.
        /// </summary>
        public bool IncludePileSoilCheckBoxEnabled
        {
            get { return PropertyIncludePileSoilCheckBoxEnabled; }
            set
            {
                if (FrameworkVersionOkForPileSoil() && DoQuasiStaticAnalysis)
                {
                    PropertyIncludePileSoilCheckBoxEnabled = value;
                }
                else
                {
                    PropertyIncludePileSoilCheckBoxEnabled = false;
                }

                OnPropertyChanged(() => IncludePileSoilCheckBoxEnabled);
            }
        }


        /// <summary>
        /// Turning dynamic analysis on clears modal superposition and quasi-static analysis, which
        /// makes these three modes mutually exclusive.
        /// </summary>
        public bool DoDynamicAnalysis
        {
            get { return Model.ProjectSettings.DoDynamicAnalysis; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.DoDynamicAnalysis == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.DoDynamicAnalysis = value; }

                if (value)
                {
                    DoDynamicAnalysisModalSuperposition = false;
                    DoQuasiStaticAnalysis = false;
                }

                // Both directions go through the checkbox setter's own rule, so switching dynamic
                // off enables the checkbox only when quasi-static analysis is on.
                IncludePileSoilCheckBoxEnabled = !value;
              
                OnPropertyChanged(() => DoDynamicAnalysis);
            }
        }

        /// <summary>
        /// Creates an empty model and empty project settings when either is missing; existing
        /// objects are never replaced. Setters call it so they work before any setup file has been
        /// read.
        /// </summary>
        public void IfModelIsNullMakeNewModelAndProjectSettings()
        {
            if (Model == null) Model = new SesamWindExtensionSetUp();
            if (Model.ProjectSettings == null) Model.ProjectSettings = new SesamWindExtensionSetUpProjectSettings();
        }

        /// <summary>
        /// Mirrors DoDynamicAnalysis: turning it on clears the other two analysis modes, and the
        /// checkbox is requested as enabled only when this mode is off.
        /// </summary>
        public bool DoDynamicAnalysisModalSuperposition
        {
            get { return Model.ProjectSettings.DoDynamicAnalysisModalSuperposition; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.DoDynamicAnalysisModalSuperposition == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.DoDynamicAnalysisModalSuperposition = value; }

                if (value)
                {
                    DoDynamicAnalysis = false;
                    DoQuasiStaticAnalysis = false;
                }

                IncludePileSoilCheckBoxEnabled = !value;

                OnPropertyChanged(() => DoDynamicAnalysisModalSuperposition);
            }
        }
        /// <summary>
        /// These three status properties are set by UpdatePileSoilGuiTextAndColor and notify only
        /// on a real change.
        /// </summary>
        public string PileSoilStatusBackgroundColor
        {
            get
            {
                return PropertyPileSoilStatusBackgroundColor;
            }
            set
            {
                if (PropertyPileSoilStatusBackgroundColor == value) return;
                PropertyPileSoilStatusBackgroundColor = value;
                OnPropertyChanged(() => PileSoilStatusBackgroundColor);
            }
        }

        public string PileSoilStatusText {
            get { return PropertyPileSoilStatusText; }
            set {
                if (PropertyPileSoilStatusText == value) return;
                PropertyPileSoilStatusText = value;
                OnPropertyChanged(() => PileSoilStatusText);
            }
        }

        public string PileSoilStatusLongText
        {
            get { return PropertyPileSoilStatusLongText; }
            set
            {
                if (PropertyPileSoilStatusLongText == value) return;
                PropertyPileSoilStatusLongText = value;
                OnPropertyChanged(() => PileSoilStatusLongText);
            }
        }



        /// <summary>
        /// Splice can become true only while quasi-static analysis is on; any other assignment,
        /// including true with quasi-static off, clears it. Turning it on also switches off stress
        /// stiffening. The status text and colour are refreshed only when the stored flag actually
        /// changes.
        /// </summary>
        public bool ShallRunSplice
        {
            get { return Model.ProjectSettings.RunSplice; }
            set
            {
                {
                    IfModelIsNullMakeNewModelAndProjectSettings();
                }

                if (DoQuasiStaticAnalysis & value)
                {
                    if (Model.ProjectSettings.RunSplice) return;
                    Model.ProjectSettings.RunSplice = true;
                    // The stiffening setter gets false, so it does not call back into
                    // ShallRunSplice, and there is no recursion.
                    ShallDoStressStiffening = false;
                }
                else
                {
                    if (!Model.ProjectSettings.RunSplice) return;
                    Model.ProjectSettings.RunSplice = false;
                }

                UpdatePileSoilGuiTextAndColor();

                OnPropertyChanged(() => ShallRunSplice);
                OnPropertyChanged(() => DoQuasiStaticAnalysisWithoutPileSoil);
                OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
                OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
            }
        }



        /// <summary>
        /// Turning stiffening on switches splice off, so the two options are never on together.
        /// </summary>
        public bool ShallDoStressStiffening
        {
            get { return Model.ProjectSettings.ShallDoStressStiffening; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.ShallDoStressStiffening == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.ShallDoStressStiffening = value; }

                if (value)
                {
                    ShallRunSplice = false;
                }
                
                OnPropertyChanged(() => ShallDoStressStiffening);
            }
        }   
        
        /// <summary>
        /// No range check is applied; any integer, including zero or a negative, is stored.
        /// </summary>
        public int StressStiffeningLoadCase
        {
            get { return Model.ProjectSettings.StressStiffeningLoadCaseNumber; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.StressStiffeningLoadCaseNumber == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.StressStiffeningLoadCaseNumber = value; }
                OnPropertyChanged(() => StressStiffeningLoadCase);
            }
        }
                

        /// <summary>
        /// The ProbabilityMode setter indexes entries 0, 1 and 2, so this list needs at least three
        /// entries.
        /// </summary>
        public List<string> ProbabilityModes { get { return PropertyProbabilityModes; } }


        /// <summary>
        /// When nothing is selected, the getter picks WajacConstFileName, which is always the first
        /// entry of WajacInpFilesList. It stores that choice without raising a notification. The
        /// setter treats null as the same default.
        /// </summary>
        public string SelectedWajacInpFile
        {
            get
            {
                if(string.IsNullOrEmpty(PropertySelectedWajacInpFile) && WajacInpFilesList.Contains(WajacConstFileName))
                    PropertySelectedWajacInpFile = WajacConstFileName;

                return PropertySelectedWajacInpFile;
            }
            set
            {
                if (value == null) value = WajacConstFileName;
                if (PropertySelectedWajacInpFile == value) return;
                PropertySelectedWajacInpFile = value;
                OnPropertyChanged(() => SelectedWajacInpFile);
                OnPropertyChanged(() => WajacInpFilesList);
            }
        }


        /// <summary>
        /// Negative counts are ignored and the old count stays. The getter and setter have no model
        /// guard, so both need a model to be present. A change also notifies WajacInpFilesList so
        /// the choice list is rebuilt.
        /// </summary>
        public int NumberOfAdditionalSeaStateFiles
        {
            get
            {
                return Model.ProjectSettings.NumberOfAdditionalSeaStateFiles;
            }
            set
            {
                if (Model.ProjectSettings.NumberOfAdditionalSeaStateFiles == value) return;
                if (value < 0) return;
                Model.ProjectSettings.NumberOfAdditionalSeaStateFiles = value;
                OnPropertyChanged(() => NumberOfAdditionalSeaStateFiles);
                OnPropertyChanged(() => WajacInpFilesList);
            }
        }

        /// <summary>
        /// Builds a new list on each read: the base name, then one numbered name per additional
        /// sea-state file. For example, a count of 2 gives the base name plus the names generated
        /// for 1 and 2. An exception ends the loop and returns what was built, which is at least
        /// the base name.
        /// </summary>
        public List<string> WajacInpFilesList
        {
            get
            {
                var options = new List<string>() {WajacConstFileName};
                try
                {
                    for (int i = 1; i <= NumberOfAdditionalSeaStateFiles; i++)
                    {
                        options.Add(InputFile.GenerateInputFileNameWithNumber(WajacConstFileName,i));
                    }
                }
                catch {}
                return options;
            }
        }

        /// <summary>
        /// Maps the text it receives to one of the canonical entries in ProbabilityModes and sets
        /// AccumulatedTimeInUse to match. It notifies on every assignment.
        /// </summary>
        public string ProbabilityMode
        {
            get { return Model.ProjectSettings.ProbabilityMode; }
            set
            {
                {
                    IfModelIsNullMakeNewModelAndProjectSettings();
                }


                // Null and unmatched text both select entry 2, with accumulated time off.
                if (value == null)
                {
                    Model.ProjectSettings.ProbabilityMode = ProbabilityModes[2];
                    AccumulatedTimeInUse = false;
                }
                else if (Resources.Probability_Probability.Contains(value))
                {
                    Model.ProjectSettings.ProbabilityMode = ProbabilityModes[0];
                    AccumulatedTimeInUse = true;
                }
                else if (Resources.Probability_RelativeOccurrence.Contains(value))
                {
                    Model.ProjectSettings.ProbabilityMode = ProbabilityModes[1];
                    AccumulatedTimeInUse = true;
                }
                else
                {
                    Model.ProjectSettings.ProbabilityMode = ProbabilityModes[2];
                    AccumulatedTimeInUse = false;
                }

                OnPropertyChanged(() => ProbabilityMode);
                OnPropertyChanged(() => AccumulatedTimeInUse);
            }
        }


        /// <summary>
        /// Changes smaller than 0.01 years are ignored.
        /// </summary>
        public double AccumulateResultsYears
        {
            get { return Model.ProjectSettings.AccumulationTime; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.AccumulationTime - value) < .01) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.AccumulationTime = value; }
                OnPropertyChanged(() => AccumulateResultsYears);
            }
        }


        /// <summary>
        /// Kept outside the model in a backing field; changes below 0.00001 are ignored.
        /// </summary>
        public double WaveWindCombinationProbability {
            get { return PropertyWaveWindCombinationProbability; }
            set { if (Math.Abs(PropertyWaveWindCombinationProbability - value) < .00001) return; PropertyWaveWindCombinationProbability = value;
                OnPropertyChanged(() => WaveWindCombinationProbability);
            }
        }

        /// <summary>
        /// These error flags are plain properties with no notification. The matching getters reset
        /// them to false on read: DepthError by Depth, BelowMud and WaveLoadCaseNumber.
        /// </summary>
        public bool DepthError { set; get; }
        public bool SmallestWavePeriodError { set; get; }
        public bool SeastateSimlengthError { set; get; }
        public bool TimeStepError { get; set; }
        public bool WindForceNodeError { get; set; }
        public bool TimeIncrementError { get; set; }

        /// <summary>
        /// Negative depths are stored as 0, so -5 becomes 0. There is no equality check, so every
        /// assignment notifies.
        /// </summary>
        public double Depth
        {
            get { DepthError = false; return Model.ProjectSettings.Depth; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                Model.ProjectSettings.Depth = value >= 0 ? value : 0;
                OnPropertyChanged(() => Depth);
            }
        }
        /// <summary>
        /// Differences below 0.0001 are ignored; negative values are accepted unchanged.
        /// </summary>
        public double BelowMud
        {
            get { DepthError = false; return Model.ProjectSettings.BelowMud; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.BelowMud - value) < 0.0001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.BelowMud = value; }
                OnPropertyChanged(() => BelowMud);
            }
        }
        /// <summary>
        /// A change also raises SpliceInputFile so bindings to it read again.
        /// </summary>
        public double SeastateSimlength
        {
            get { SeastateSimlengthError = false; return Model.ProjectSettings.SeastatsSimulationLength; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.SeastatsSimulationLength - value) < 0.001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.SeastatsSimulationLength = value; }
                OnPropertyChanged(() => SeastateSimlength);
                OnPropertyChanged(()=>SpliceInputFile);
            }
        }
        public double SmallestWavePeriod
        {
            get { SmallestWavePeriodError = false; return Model.ProjectSettings.SmallestWavePeriod; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.SmallestWavePeriod - value) < .001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.SmallestWavePeriod = value; }
                OnPropertyChanged(() => SmallestWavePeriod);
            }
        }
        /// <summary>
        /// A new time step sets SmallestWavePeriod to twice its value and lowers TimeIncrement if
        /// it is larger. For example, step 0.05 with increment 0.1 gives a smallest period of 0.1
        /// and an increment of 0.05. The step is stored first, so the TimeIncrement setter sees the
        /// new step and does not push it back.
        /// </summary>
        public double TimeStep
        {
            get { TimeStepError = false; return Model.ProjectSettings.TimeStep; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.TimeStep - value) < .001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.TimeStep = value; }
                // This overwrites any smallest wave period entered by hand whenever the time step
                // changes by 0.001 or more.
                SmallestWavePeriod = value * 2;
                if (value < TimeIncrement)
                    TimeIncrement = value;
                OnPropertyChanged(() => TimeStep);
            }
        }     
        
        /// <summary>
        /// The getter returns 0 when there is no model. The setter stores values of 0 or less as 1.
        /// Its equality shortcut applies only when the stored node is positive, so a stored 0
        /// assigned 0 is rewritten as 1. Each change recomputes the node mapping.
        /// </summary>
        public int WindForceNode
        {
            get
            {
                WindForceNodeError = false;
                return Model == null ? 0 : Model.ProjectSettings.WindForceNode;
            }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.WindForceNode > 0 && Model.ProjectSettings.WindForceNode == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.WindForceNode = value > 0 ? value : 1; }
                SetUpInternalNodeNrAndExternalNodeName();
                OnPropertyChanged(() => WindForceNode);
            }
        }      
        
        /// <summary>
        /// Reads "0,0,0" when there is no model. A change recomputes the node mapping, as
        /// WindForceNode does.
        /// </summary>
        public string WindForceNodeCoordinates
        {
            get
            {
                return Model == null ? "0,0,0" : Model.ProjectSettings.WindForceNodeCoordinates;
            }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Model.ProjectSettings.WindForceNodeCoordinates == value) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.WindForceNodeCoordinates = value; }
                SetUpInternalNodeNrAndExternalNodeName();
                OnPropertyChanged(() => WindForceNodeCoordinates);
            }
        }
        
        /// <summary>
        /// Raising the increment above the time step pushes the step up, and the step in turn
        /// doubles into SmallestWavePeriod. For example, increment 0.2 with step 0.1 gives step 0.2
        /// and smallest period 0.4. Together with the TimeStep setter this keeps TimeIncrement no
        /// larger than TimeStep.
        /// </summary>
        public double TimeIncrement
        {
            get { TimeIncrementError = false; return Model.ProjectSettings.TimeIncrement; }
            set
            {
                { IfModelIsNullMakeNewModelAndProjectSettings(); }
                if (Math.Abs(Model.ProjectSettings.TimeIncrement - value) < .0000001) return;
                { IfModelIsNullMakeNewModelAndProjectSettings(); Model.ProjectSettings.TimeIncrement = value; }
            
                if (value > TimeStep)
                    TimeStep = value;
                OnPropertyChanged(() => TimeIncrement);
                OnPropertyChanged(() => SpliceInputFile);
            }
        }  

        #endregion

        /// <summary>
        /// Returns true after loading the file and refreshing every view property; on failure it
        /// disables and clears the main window and returns false.
        /// </summary>
        public bool ReadModelAndUpdateGuiProperties(string projectFile)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            var warningMessage = string.Empty;
            // Model is passed by ref: a file that parses replaces it, and a failed read keeps it.
            if (ModelFileAccess.DeserializeSetupFile(projectFile, ref Model, ref warningMessage))
            {
                UpdateGuiProperties();
                // The pile/soil status depends on ShallRunSplice, which reads the model that has
                // just been loaded.
                UpdatePileSoilGuiTextAndColor();
                // An empty property name tells WPF bindings that every property of the view model
                // may have changed.
                OnPropertyChanged("");
                
                return true;
            }
            DisableAndEmptyMainWindow();
            return false;
        }
        #endregion properties


        #region react on any gui change
        public ICommand UpdatePileSoilGuiTextAndColorCommand { get; private set; }
        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public bool CanRunUpdatePileSoilGuiTextAndColor() { return true; }


        /// <summary>
        /// Sets three states from ShallRunSplice, the splice check and the framework check. With
        /// splice off, it shows a neutral colour and empty texts. With files and framework in
        /// order, it shows green. A framework that is too old takes priority over missing files and
        /// also shows the warning bar. Otherwise it reports missing files.
        /// </summary>
        public void UpdatePileSoilGuiTextAndColor()
        {
            if (!ShallRunSplice)
            {
                PileSoilStatusBackgroundColor = "#07000000";
                PileSoilStatusText = "";
                PileSoilStatusLongText = "";
            }
            else
            {
                // The warning bar is hidden first and made visible again only in the framework
                // branch.
                ShowSesamApplicationsInstalled = Visibility.Collapsed;
                if (CanRunCanRunSpliceCommand() && FrameworkVersionOkForPileSoil())
                {
                    PileSoilStatusBackgroundColor = "#FF429B35";
                    PileSoilStatusText = "All Pile/Soil Files In Place";
                    PileSoilStatusLongText = "Ok to run Pile/Soil";
                }
                else if (!FrameworkVersionOkForPileSoil())
                {
                    PileSoilStatusBackgroundColor = "Coral";
                    PileSoilStatusText = "Wrong Framework-version";
                    PileSoilStatusLongText = "";
                    
                    var frameworkVersion = AVMHelper.GetInstalledVersions.FrameworkVersionNumber();


                    // The bar text is replaced only if it does not already mention "Framework", so
                    // refreshing the status again does not overwrite the framework warning.
                    if (!SesamApplicationsInstalled.Contains("Framework"))
                    {
                        SesamApplicationsInstalled = $"{"Framework-version in Application Version Manager too old to run"} Pile/Soil! (Found version {frameworkVersion}. Need version 3.6.6 or higher.)";
                    }
                    ShowSesamApplicationsInstalled = Visibility.Visible;
                        

                    ActualStatus = $"Found Framework version {frameworkVersion} in Application Version Manager";
                    
                    ActualStatus = $"{"Pile/Soil analysis requires Framework version 3.6.6 or higher."}";
                }
                else if (!CanRunCanRunSpliceCommand() && ShallRunSplice)
                {
                    // Reached when the framework check passes but the splice check fails.
                    PileSoilStatusBackgroundColor = "Coral";
                    PileSoilStatusText = "Files missing!";
                    PileSoilStatusLongText = "Please check for missing T21-file, gensod.inp and splice.inp!";
                }

            }
        }


        /// <summary>
        /// Appends text to the bar with " | " as a separator, or starts it when empty, then shows
        /// the bar. For example, "A" followed by "B" gives "A | B".
        /// </summary>
        private void ShowWarningBarAtTop(string text)
        {
            if (SesamApplicationsInstalled == string.Empty)
                SesamApplicationsInstalled = text;
            else
                SesamApplicationsInstalled = $"{SesamApplicationsInstalled} | {text}";

            ShowSesamApplicationsInstalled = Visibility.Visible;
        }

        #endregion
    }
}
