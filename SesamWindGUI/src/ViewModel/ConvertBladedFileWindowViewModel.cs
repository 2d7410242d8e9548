/*
 * Backs a window that converts a Bladed project and its load result files into a GeniE script,
 * per-member .wind load files and .SIN result files. Choosing a project file persists the path and
 * then follows a fixed order: it parses beams and materials into _listOfBeams and Materials, then
 * scans the project folder for result files. That scan fills two lists in the same order,
 * bladedFiles and ListOfBladedFilesToBeConverted. On convert, the GeniE script is written
 * synchronously. Two async loops then handle the selected files: the .wind loop when
 * ConvertOneNode is set and the .SIN loop when ConvertAllBeams is set. IsConvertingToWind and
 * IsConvertingToSin disable every command while a loop runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Bladed2GeniEjs;
using BladedLoadFileConverter;
using BladedReader;
using GALDALOR.BRIX.Explorer;
using log4net;
using StructureWithResults;
using StructureWithResultsToSin;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace SesamWindGUI.ViewModel
{
    /// <summary>
    /// Exposes bindable state and commands; every property setter raises change notification
    /// through the base class's lambda-based OnPropertyChanged.
    /// </summary>
    public class ConvertBladedFileWindowViewModel : NotifyPropertyChangedBase
    {
        #region log
        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(
    MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// Count of beams from the last parsed project; LoadMemberToConvert clamps member numbers
        /// to the range 1.._numberOfBeams.
        /// </summary>
        private int _numberOfBeams = 0;

        private string _prpoertyBladedProjectFile;
        private string PropertyActualStatus;
        private ObservableCollection<string> PropertyActualStatusList   = new ObservableCollection<string>();

        private bool PropertyBladedFileSelected;
        private bool PropertyConvertAllBeams;
        private bool PropertyConvertOneNode;
        private ObservableCollection<BladedFileListItem> PropertyListOfBladedFilesToBeConverted;
        private bool PropertyLoadMemberEnd1Enabled;
        private bool PropertyLoadMemberEnd2Enabled;
        private int? PropertyLoadMemberToConvert;
        private string PropertyProjectFolderPath;
        private List<string> PropertySourceBladedFileInfo;

        private string PropertyInfoNodeNumberEnd1;
        private string PropertyInfoCoordinateEnd1;
        private string PropertyInfoNodeNumberEnd2;       
        private string PropertyInfoCoordinateEnd2;

        private bool _propertyIsConvertingToWind;
        public bool IsConvertingToWind
        {
            get { return _propertyIsConvertingToWind; }
            set
            {
                if (_propertyIsConvertingToWind == value)
                {
                    return;
                }
                _propertyIsConvertingToWind = value;
                OnPropertyChanged(() => IsConvertingToWind);
            }
        }
        private bool _propertyIsConvertingToSin;
        public bool IsConvertingToSin
        {
            get { return _propertyIsConvertingToSin; }
            set
            {
                if (_propertyIsConvertingToSin == value)
                {
                    return;
                }
                _propertyIsConvertingToSin = value;
                OnPropertyChanged(() => IsConvertingToSin);
            }
        }

        /// <summary>
        /// Holds the same number of entries, in the same order, as ListOfBladedFilesToBeConverted,
        /// so FilesToConvert can pair them by index; it is cleared and refilled only by
        /// FindBladedLoadFilesToConvert.
        /// </summary>
        private List<BladedFile> bladedFiles = new List<BladedFile>();

        /// <summary>
        /// Beams parsed from the project file, where member number n is stored at index n - 1 (see
        /// GetBeam).
        /// </summary>
        private readonly List<Beam> _listOfBeams = new List<Beam>();

        private int PropertyNumberOfWindFilesConverted;
        private int PropertyNumberOfWindFilesToConvert;
        private int PropertyNumberOfSinFilesConverted;
        private int PropertyNumberOfSinFilesToConvert;
        private List<StructureWithResultsBeamMaterial> PropertyMaterials;

        /// <summary>
        /// Failures during setup are logged and swallowed, so the window still opens with whatever
        /// state was set before the exception.
        /// </summary>
        public ConvertBladedFileWindowViewModel(string projectFolderPath)
        {
            IsConvertingToWind = false;
            IsConvertingToSin = false;
            // Gives both progress bars a maximum of 1 and a value of 0 before any conversion has
            // run.
            ResetProgressBars(1);
            try
            {
                Log.Info(MethodInfo.GetCurrentMethod());

                // Each command gets a can-execute predicate, and every predicate returns false
                // while either conversion flag is set.
                SelectSourceBladedFileCommand = new DelegateCommand(SelectSourceFile, CanRunSelectSourceBladedFileCommand);
                ConvertBladedFileCommand = new DelegateCommand(ConvertBladedFiles, CanRunConvertBladedFolderCommand);
                SelectAllBladedFilesCommand = new DelegateCommand(SelectAllBladedFiles, CanRunSelectAllBladedFilesCommand);
                SelectNoneBladedFilesCommand = new DelegateCommand(DeselectAllBladedFiles, CanRunSelectNoneBladedFilesCommand);
                                
                ProjectFolderPath = projectFolderPath;

                // Goes through the BladedProjectFile setter, so a saved path that still exists is
                // parsed and scanned right away; a missing path leaves the field empty.
                BladedProjectFile = Properties.Settings.Default.LastUsedBladedSourceFile;

                // The setter also forces LoadMemberEnd2Enabled to false, so the window starts with
                // end 1 chosen.
                LoadMemberEnd1Enabled = true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex.ToString());
            }
        }

        public ICommand SelectSourceBladedFileCommand { get; private set; }
        public bool CanRunSelectSourceBladedFileCommand()
        {
            if (IsConvertingToWind || IsConvertingToSin)
            {
                return false;
            }
            return true;
        }
        public bool BladedFileSelected 
        {
            get
            {
                return PropertyBladedFileSelected;
            }
            set
            {
                if (PropertyBladedFileSelected == value)
                {
                    return;
                }

                PropertyBladedFileSelected = value;
                OnPropertyChanged(() => BladedFileSelected);
            }
        }
        /// <summary>
        /// Uses the WinForms file dialog; FilterIndex is 1-based, so project files are offered
        /// first. Cancelling leaves BladedProjectFile unchanged.
        /// </summary>
        public void SelectSourceFile()
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "Project file (.prj)|*.prj;*.$pj|" +
                            "Sesam in-file (*.in)|*.in",
                FilterIndex = 1
            };
           
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BladedProjectFile = openFileDialog.FileName;
            }
        }

        public ICommand SelectAllBladedFilesCommand { get; private set; }

        public bool CanRunSelectAllBladedFilesCommand()
        {
            if (IsConvertingToWind || IsConvertingToSin)
            {
                return false;
            }

            if (ListOfBladedFilesToBeConverted.Count == 0)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// Selects only the entries that passed validation (status "OK") and clears the selection
        /// on the rest, so files with the wrong length can't be bulk-selected.
        /// </summary>
        public void SelectAllBladedFiles()
        {
            foreach (var bladedFilePath in ListOfBladedFilesToBeConverted)
            {
                if (bladedFilePath.FileStatus == "OK")
                {
                    bladedFilePath.IsSelected = true;
                }
                else
                {
                    bladedFilePath.IsSelected = false;
                }
            }
            // Items are changed in place, so the collection notification is raised by hand.
            OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
        }

        public ICommand SelectNoneBladedFilesCommand { get; private set; }

        public bool CanRunSelectNoneBladedFilesCommand()
        {
            if (IsConvertingToWind || IsConvertingToSin)
            {
                return false;
            }
            if (ListOfBladedFilesToBeConverted.Count == 0)
            {
                return false;
            }
            return true;
        }
        public void DeselectAllBladedFiles()
        {
            foreach (var bladedFilePath in ListOfBladedFilesToBeConverted)
            {
                    bladedFilePath.IsSelected = false;                
            }
            OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
        }


        public ICommand ConvertBladedFileCommand { get; private set; }

        /// <summary>
        /// Requires an existing output folder and project file, plus a valid mode: all-beams mode
        /// without one-node, or one-node mode with exactly one end chosen and a member number set.
        /// If both mode flags are set, the second branch applies, and a later convert runs both
        /// loops.
        /// </summary>
        public bool CanRunConvertBladedFolderCommand()
        {
            if (IsConvertingToWind || IsConvertingToSin)
            {
                return false;
            }
            if (Directory.Exists(ProjectFolderPath) && File.Exists(BladedProjectFile))
            {
                if (ConvertAllBeams && !ConvertOneNode)
                {
                    return true;
                }
                if (ConvertOneNode && LoadMemberEnd1Enabled != LoadMemberEnd2Enabled)
                {
                    if (LoadMemberToConvert.HasValue)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Setting a value while a project is loaded clamps it into 1.._numberOfBeams; for example,
        /// with 10 beams, 15 becomes 10 and 0 becomes 1. Null stays null. The four end-info strings
        /// are then refreshed from the chosen beam. With no project loaded, any value is stored as
        /// null.
        /// </summary>
        public int? LoadMemberToConvert
        {
            get
            {
                return PropertyLoadMemberToConvert;
            }
            set
            {
                if (BladedFileSelected)
                {
                    if (value > _numberOfBeams && value.HasValue)
                    {
                        PropertyLoadMemberToConvert = _numberOfBeams;
                    }
                    else if (value < 1 && value.HasValue)
                    {
                        PropertyLoadMemberToConvert = 1;
                    }
                    else
                    {
                        PropertyLoadMemberToConvert = value;
                    }
                    // These write the backing fields directly, so the notifications for the info
                    // properties are raised explicitly below.
                    PropertyInfoNodeNumberEnd1 = GetNodeNumberEnd1(PropertyLoadMemberToConvert);
                    PropertyInfoCoordinateEnd1 = GetCoordinatesEnd1(PropertyLoadMemberToConvert);
                    PropertyInfoNodeNumberEnd2 = GetNodeNumberEnd2(PropertyLoadMemberToConvert);
                    PropertyInfoCoordinateEnd2 = GetCoordinatesEnd2(PropertyLoadMemberToConvert);
                }
                else
                {
                    PropertyLoadMemberToConvert = null;
                }
                OnPropertyChanged(() => LoadMemberToConvert);
                OnPropertyChanged(() => InfoNodeNumberEnd1);
                OnPropertyChanged(() => InfoCoordinateEnd1);
                OnPropertyChanged(() => InfoNodeNumberEnd2);
                OnPropertyChanged(() => InfoCoordinateEnd2);
            }
        }

        /// <summary>
        /// Maps a 1-based member number to _listOfBeams; member 1 is element 0.
        /// </summary>
        public Beam GetBeam(int? beamNumber)
        {
            var convertedBeamNumber = Convert.ToInt32(beamNumber);
            return _listOfBeams[convertedBeamNumber - 1];
        }

        /// <summary>
        /// Formats the start node as "X, Y, Z" with invariant culture, so decimals always use a
        /// dot, e.g. "1.5, 0, -20.25".
        /// </summary>
        private string GetCoordinatesEnd1(int? beamNumber)
        {
            if (!beamNumber.HasValue)
            {
                return null;
            }
            var theBeam = GetBeam(beamNumber);
            var node = theBeam.StartNode;
            return string.Format("{0}, {1}, {2}", node.X.ToString(CultureInfo.InvariantCulture), node.Y.ToString(CultureInfo.InvariantCulture), node.Z.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the start node's number as text, or null when no member is chosen.
        /// </summary>
        private string GetNodeNumberEnd1(int? beamNumber)
        {
            if (!beamNumber.HasValue)
            {
                return null;
            }
            var theBeam = GetBeam(beamNumber);
            var node = theBeam.StartNodeNumber;
            return node.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same formatting as GetCoordinatesEnd1, but for the beam's end node.
        /// </summary>
        private string GetCoordinatesEnd2(int? beamNumber)
        {
            if (!beamNumber.HasValue)
            {
                return null;
            }
            var theBeam = GetBeam(beamNumber);
            var node = theBeam.EndNode;
            return string.Format("{0}, {1}, {2}", node.X.ToString(CultureInfo.InvariantCulture), node.Y.ToString(CultureInfo.InvariantCulture), node.Z.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the end node's number as text, or null when no member is chosen.
        /// </summary>
        private string GetNodeNumberEnd2(int? beamNumber)
        {
            if (!beamNumber.HasValue)
            {
                return null;
            }
            var theBeam = GetBeam(beamNumber);
            var node = theBeam.EndNodeNumber;
            return node.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Setting this flag drives LoadMemberEnd2Enabled to the opposite value. The recursion
        /// stops after one step, because the other setter then finds the two flags already
        /// differing.
        /// </summary>
        public bool LoadMemberEnd1Enabled
        {
            get
            {
                return PropertyLoadMemberEnd1Enabled;
            }
            set
            {
                PropertyLoadMemberEnd1Enabled = value;
                if (LoadMemberEnd2Enabled == value)
                {
                    LoadMemberEnd2Enabled = !value;
                }
                OnPropertyChanged(() => LoadMemberEnd1Enabled);
            }
        }

        /// <summary>
        /// Mirror of LoadMemberEnd1Enabled: the two flags are kept opposite, so exactly one member
        /// end is chosen.
        /// </summary>
        public bool LoadMemberEnd2Enabled
        {
            get
            {
                return PropertyLoadMemberEnd2Enabled;
            }
            set
            {
                PropertyLoadMemberEnd2Enabled = value;
                if (LoadMemberEnd1Enabled == value)
                {
                    LoadMemberEnd1Enabled = !value;
                }
                OnPropertyChanged(() => LoadMemberEnd2Enabled);
            }
        }

        public bool ConvertOneNode
        {
            get
            {
                return PropertyConvertOneNode;
            }
            set
            {
                if (PropertyConvertOneNode == value)
                {
                    return;
                }
                PropertyConvertOneNode = value;
                OnPropertyChanged(() => ConvertOneNode);
            }
        }

        public bool ConvertAllBeams
        {
            get
            {
                return PropertyConvertAllBeams;
            }
            set
            {
                if (PropertyConvertAllBeams == value)
                {
                    return;
                }
                PropertyConvertAllBeams = value;
                OnPropertyChanged(() => ConvertAllBeams);
            }
        }

        /// <summary>
        /// Replaced as a whole list, with no equality check, so each assignment notifies the view.
        /// </summary>
        public List<string> SourceBladedFileInfo
        {
            get
            {
                return PropertySourceBladedFileInfo;
            }
            set
            {
                PropertySourceBladedFileInfo = value;
                OnPropertyChanged(() => SourceBladedFileInfo);
            }
        }

        /// <summary>
        /// The stored value is prefixed with the time as "HH:MM:SS:ms". Milliseconds are not
        /// padded, so 9:05:03.007 gives "09:05:03:7 | text". Every assignment also logs the raw
        /// text and pushes the stamped line into ActualStatusList.
        /// </summary>
        public string ActualStatus
        {
            get
            {
                return PropertyActualStatus;
            }
            set
            {
                var realTime = string.Format("{0:00}:{1:00}:{2:00}:{3}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                string theValue = string.Format("{0} | {1}", realTime, value);
                PropertyActualStatus = theValue;
                ActualStatusList = new ObservableCollection<string> { theValue };
                Log.Info(value);
                OnPropertyChanged(() => ActualStatus);
            }
        }
        /// <summary>
        /// Assigning a collection does not replace the history. Each item is inserted at index 0 of
        /// the existing list, so the newest status stays on top and older lines are kept.
        /// </summary>
        public ObservableCollection<string> ActualStatusList
        {
            get
            {
                return PropertyActualStatusList;
            }
            set
            {
                var tempCollection = PropertyActualStatusList;
                foreach (var item in value)
                {
                    tempCollection.Insert(0, item);
                }
                PropertyActualStatusList = tempCollection;
                OnPropertyChanged(() => ActualStatusList);
            }
        }

        /// <summary>
        /// An existing path is stored first, because GetProjectFileParameters and
        /// FindBladedLoadFilesToConvert both read it back through this property. The path is also
        /// saved to user settings. A path that does not exist, including null, clears the info list
        /// and leaves the field empty. It does not clear the beam or file lists.
        /// </summary>
        public string BladedProjectFile
        {
            get
            {
                return _prpoertyBladedProjectFile;
            }
            set
            {
                if (File.Exists(value))
                {
                    _prpoertyBladedProjectFile = value;
                    Properties.Settings.Default.LastUsedBladedSourceFile = value;
                    Properties.Settings.Default.Save();
                    GetProjectFileParameters();
                    FindBladedLoadFilesToConvert();
                    BladedFileSelected = true;
                }
                else
                {
                    if (SourceBladedFileInfo != null)
                    {
                        SourceBladedFileInfo.Clear();
                    }
                    _prpoertyBladedProjectFile = string.Empty;
                    BladedFileSelected = false;
                }
                OnPropertyChanged(() => BladedProjectFile);
            }
        }

        /// <summary>
        /// The getter creates the collection on first use. The setter copies items into that same
        /// instance rather than swapping it, so bound views keep their reference.
        /// </summary>
        public ObservableCollection<BladedFileListItem> ListOfBladedFilesToBeConverted
        {
            get
            {
                if (PropertyListOfBladedFilesToBeConverted == null)
                {
                    PropertyListOfBladedFilesToBeConverted = new ObservableCollection<BladedFileListItem>();
                }
                return PropertyListOfBladedFilesToBeConverted;
            }
            set
            {
                if (PropertyListOfBladedFilesToBeConverted == null)
                {
                    PropertyListOfBladedFilesToBeConverted = new ObservableCollection<BladedFileListItem>();
                }
                PropertyListOfBladedFilesToBeConverted.Clear();
                foreach (BladedFileListItem fileName in value)
                {
                    PropertyListOfBladedFilesToBeConverted.Add(fileName);
                }
                OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
            }
        }

        /// <summary>
        /// A folder that does not exist is stored as an empty string, which keeps
        /// CanRunConvertBladedFolderCommand false.
        /// </summary>
        public string ProjectFolderPath
        {
            get
            {
                return PropertyProjectFolderPath;
            }
            set
            {
                if (Directory.Exists(value))
                {
                    if (PropertyProjectFolderPath != value)
                    {
                        PropertyProjectFolderPath = value;
                    }
                }
                else
                {
                    PropertyProjectFolderPath = string.Empty;
                }           
                OnPropertyChanged(() => ProjectFolderPath);
            }
        }

        /// <summary>
        /// These info setters are not used by LoadMemberToConvert, which writes the backing fields
        /// directly.
        /// </summary>
        public string InfoNodeNumberEnd1
        {
            get
            {
                return PropertyInfoNodeNumberEnd1;
            }
            set
            {
                PropertyInfoNodeNumberEnd1 = value;
                OnPropertyChanged(() => InfoNodeNumberEnd1);
            }
        }

        public string InfoCoordinateEnd1
        {
            get
            {
                return PropertyInfoCoordinateEnd1;
            }
            set
            {
                PropertyInfoCoordinateEnd1 = value;
                OnPropertyChanged(() => InfoCoordinateEnd1);
            }
        }

        public string InfoNodeNumberEnd2
        {
            get
            {
                return PropertyInfoNodeNumberEnd2;
            }
            set
            {
                PropertyInfoNodeNumberEnd2 = value;
                OnPropertyChanged(() => InfoNodeNumberEnd2);
            }
        }

        public string InfoCoordinateEnd2
        {
            get
            {
                return PropertyInfoCoordinateEnd2;
            }
            set
            {
                PropertyInfoCoordinateEnd2 = value;
                OnPropertyChanged(() => InfoCoordinateEnd2);
            }
        }

        /// <summary>
        /// Progress counters skip notification when the value is unchanged; the conversion loops
        /// increment them once per file.
        /// </summary>
        public int NumberOfWindFilesConverted
        {
            get
            {
                return PropertyNumberOfWindFilesConverted;
            }
            set
            {
                if (PropertyNumberOfWindFilesConverted == value)
                {
                    return;
                }
                PropertyNumberOfWindFilesConverted = value;
                OnPropertyChanged(() => NumberOfWindFilesConverted);
            }
        }

        public int NumberOfWindFilesToConvert
        {
            get
            {
                return PropertyNumberOfWindFilesToConvert;
            }
            set
            {
                if (PropertyNumberOfWindFilesToConvert == value)
                {
                    return;
                }
                PropertyNumberOfWindFilesToConvert = value;
                OnPropertyChanged(() => NumberOfWindFilesToConvert);
            }
        }

        public int NumberOfSinFilesConverted
        {
            get
            {
                return PropertyNumberOfSinFilesConverted;
            }
            set
            {
                if (PropertyNumberOfSinFilesConverted == value)
                {
                    return;
                }
                PropertyNumberOfSinFilesConverted = value;
                OnPropertyChanged(() => NumberOfSinFilesConverted);
            }
        }

        public int NumberOfSinFilesToConvert
        {
            get
            {
                return PropertyNumberOfSinFilesToConvert;
            }
            set
            {
                if (PropertyNumberOfSinFilesToConvert == value)
                {
                    return;
                }
                PropertyNumberOfSinFilesToConvert = value;
                OnPropertyChanged(() => NumberOfSinFilesToConvert);
            }
        }

        /// <summary>
        /// Material list converted from the project file; it is passed to both the GeniE script
        /// writer and the .SIN result builder.
        /// </summary>
        public List<StructureWithResultsBeamMaterial> Materials
        {
            get
            {
                return PropertyMaterials;
            }
            set
            {
                PropertyMaterials = value;
                OnPropertyChanged(() => Materials);
            }
        }

        /// <summary>
        /// Refills _listOfBeams through ConvertToGeniEjs.GetListOfBeams, which also returns
        /// materials, nodes and support points. The summary lines are built only for projects with
        /// more than one member. When the file can't be read, SourceBladedFileInfo keeps its
        /// previous content. Exceptions are logged and swallowed.
        /// </summary>
        private void GetProjectFileParameters()
        {
            try
            {
                var beamMaterialsList = new List<string>();
                // Cleared first, because GetListOfBeams adds to the list it is given.
                _listOfBeams.Clear();

                if (ConvertToGeniEjs.GetListOfBeams(BladedProjectFile, beamMaterialsList, _listOfBeams, out var materials, out var listOfNodes, out var listOfSupportPoints))
                {
                    // Maps each parsed material into the result-structure material type, so the
                    // GeniE and .SIN converters share one list.
                    Materials = materials.Select(BladedProjectFileToStructureWithResults.GetMaterialIntoStructureWithResultsBeamMaterial).ToList();
                    var sourceBladedFileInfo = new List<string>();
                    // A project with a single member, or none, is reported as not convertible, but
                    // Materials and _listOfBeams are still set from it.
                    if (_listOfBeams.Count > 1)
                    {
                        ActualStatus = string.Format("Project File: {0} OK!", BladedProjectFile);
                        Log.Info(ActualStatus);
                        if (listOfNodes != null)
                        {
                            sourceBladedFileInfo.Add(string.Format("Number of Nodes: {0}", listOfNodes.Count.ToString(CultureInfo.InvariantCulture)));
                        }
                        if (listOfSupportPoints != null)
                        {
                            sourceBladedFileInfo.Add(string.Format("Number of Support Points: {0}", listOfSupportPoints .Count.ToString(CultureInfo.InvariantCulture)));
                        }
                        sourceBladedFileInfo.Add(string.Format("Number of Members: {0}", _listOfBeams.Count.ToString(CultureInfo.InvariantCulture)));
                        if (Materials != null)
                        {
                            sourceBladedFileInfo.Add(string.Format("Number of Materials: {0}", Materials.Count.ToString(CultureInfo.InvariantCulture)));
                            foreach (var material in Materials)
                            {
                                sourceBladedFileInfo.Add(string.Format("     Material: {0}", material.Name.ToString(CultureInfo.InvariantCulture)));
                            }
                        }
                    }
                    else
                    {
                        ActualStatus = string.Format("Can not convert single-member project file: {0}", BladedProjectFile);
                        sourceBladedFileInfo.Add(string.Format("Can only convert multi-body projects"));
                    }
                    SourceBladedFileInfo = sourceBladedFileInfo;
                }
                else
                {
                    ActualStatus = string.Format("Could not read Bladed project File: {0}", BladedProjectFile);
                    Log.Info(ActualStatus);
                }

                // Re-assigning LoadMemberToConvert re-runs its clamp against the new beam count
                // and refreshes the end info. When this runs from the BladedProjectFile setter on
                // first load, BladedFileSelected is still false there, so the value becomes null.
                _numberOfBeams = _listOfBeams.Count;
                LoadMemberToConvert = _numberOfBeams > 0 ? LoadMemberToConvert : null;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
            }
        }
     
        /// <summary>
        /// The GeniE script is written on the calling thread before anything else. Both progress
        /// bars are then sized to the selected file count, even if only one mode runs. The two
        /// async void loops each return to the caller at their first await, so the .SIN loop starts
        /// while the .wind loop is still converting.
        /// </summary>
        public void ConvertBladedFiles()
        {
            var fileList = FilesToConvert();
            ActualStatus = string.Format("Converting {0} file(s) -----------------------------------------", fileList.Count);
            Log.Info(ConvertProjectFileToGeniE(BladedProjectFile, ProjectFolderPath));
            ResetProgressBars(fileList.Count);
            ConvertFilesInListToWind(fileList);
            // The .SIN loop receives only the result file paths, not the BladedFile objects.
            ConvertFilesToSin(fileList.Select(a => a.BladedResultFile).ToList());     
        }

        public void ResetProgressBars(int maxValue)
        {
            NumberOfWindFilesToConvert = NumberOfSinFilesToConvert = maxValue;
            NumberOfWindFilesConverted = NumberOfSinFilesConverted = 0;
        }
        /// <summary>
        /// Pairs entries by index with bladedFiles, which works because
        /// FindBladedLoadFilesToConvert adds to both lists in the same order. A file is kept only
        /// if the user selected it and its own CanConvert check passes.
        /// </summary>
        private List<BladedFile> FilesToConvert()
        {
            var fileList = new List<BladedFile>();
            for (var i = 0; i < ListOfBladedFilesToBeConverted.Count; i++)
            {
                var selected = ListOfBladedFilesToBeConverted[i].IsSelected;
                var convert = bladedFiles[i].CanConvert();
                if (selected && convert )
                {
                    fileList.Add(bladedFiles[i]);
                }
            }
            return fileList;
        }

        /// <summary>
        /// Writes the GeniE script to the fixed path from outJsFileName and returns a message,
        /// which the caller logs, naming that path on success or failure.
        /// </summary>
        private string ConvertProjectFileToGeniE(string bladedProjectFile, string projectFolderPath)
        {
            var converted = ConvertToGeniEjs.ConvertFile(bladedProjectFile, Materials, outJsFileName(projectFolderPath) );
            if (converted)
            {
                return "Converted Successfully to file: " + outJsFileName(projectFolderPath);
            }
            return "Failure could not generate: " + outJsFileName(projectFolderPath);
        }

        /// <summary>
        /// Runs only in one-node mode. Files are converted one at a time, each awaited on a pool
        /// thread. A failure is written to the status and the loop moves on. The counter advances
        /// for every file, whether it succeeded or not, so the bar always reaches its maximum.
        /// </summary>
        private async void ConvertFilesInListToWind(List<BladedFile> filesToConvert)
        {
            if (!ConvertOneNode)
            {
                return;
            }
            IsConvertingToWind = true;
            foreach (var bladedFile in filesToConvert)
            {
                try
                {
                    var result = await ConvertOneNodeToWindOfThisBladeFileNumberInListAsync(bladedFile);
                    ActualStatus = result;
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                    ActualStatus = "Error converting " + bladedFile.BladedResultFile + ": " + ex.Message;
                }
                NumberOfWindFilesConverted++;
            }
            ActualStatus = "Finished converting to .wind -----------------------------------------";
            IsConvertingToWind = false;
        }

        /// <summary>
        /// Runs only in all-beams mode and handles files one after another. Each output name comes
        /// from GenereateXmlFileName with ".xml" swapped for "_R1.SIN", placed in
        /// ProjectFolderPath; errors are reported per file and the loop continues.
        /// </summary>
        private async void ConvertFilesToSin(List<string> filesToConvert)
        {
            if (!ConvertAllBeams)
            {
                return;
            }
            IsConvertingToSin = true;            
            foreach (var bladedFile in filesToConvert)
            {
                try
                {
                    var sinFilePath = Path.Combine(ProjectFolderPath, GenereateXmlFileName(bladedFile, Path.GetDirectoryName(BladedProjectFile))).Replace(".xml", "_R1.SIN");                
                    ActualStatus = string.Format("Converting {0}", bladedFile);
                    var result = await ConvertAllBeamResultsToXmlAsync(bladedFile, sinFilePath);
                    ActualStatus = result;
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                    ActualStatus = "Error converting " + bladedFile + ": " + ex.Message;
                }
                NumberOfSinFilesConverted++;
            }
            ActualStatus = "Finished converting to .SIN -----------------------------------------";
            IsConvertingToSin = false;
        }

        /// <summary>
        /// Runs the synchronous conversion on the thread pool so the UI stays responsive while
        /// awaiting it.
        /// </summary>
        public async Task<string> ConvertOneNodeToWindOfThisBladeFileNumberInListAsync(BladedFile bladedFile)
        {
            var result = await Task.Run(() => ConvertOneNodeToWindOfThisBladeFileNumberInList(bladedFile));
            return result;
        }
        
        /// <summary>
        /// Passes the member and end (1 or 2) as a tuple to BladedFile.ConvertLoads, which writes
        /// to a name built by GenerateOutFileName inside ProjectFolderPath. The result is a status
        /// message, not an exception. It also reads the current LoadMemberToConvert and end flags
        /// when it runs, not when the loop started.
        /// </summary>
        public string ConvertOneNodeToWindOfThisBladeFileNumberInList(BladedFile bladedFile )
        {
            if (LoadMemberToConvert != null)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                var windFilePath = Path.Combine(ProjectFolderPath, GenerateOutFileName(bladedFile.BladedResultFile, Path.GetDirectoryName(BladedProjectFile)));
                var isConverted = bladedFile.ConvertLoads(new Tuple<int, int>((int)LoadMemberToConvert, LoadMemberEnd1Enabled ? 1 : 2), windFilePath, BladedProjectFile, true);

                if (isConverted)
                {
                    return "Converted to:" + windFilePath;
                }
                else
                {
                    return "Error converting " + bladedFile.BladedResultFile + " to " + windFilePath;
                }

            }
            return "No load memeber selected.";
        }

        /// <summary>
        /// Pool-thread wrapper for ConvertAllBeamResultsToXml, awaited by the .SIN loop.
        /// </summary>
        public async Task<string> ConvertAllBeamResultsToXmlAsync(string bladedResultFilePath, string sinFilePath)
        {
            var result = await Task.Run(() => ConvertAllBeamResultsToXml(bladedResultFilePath, sinFilePath));
            return result;
        }

        /// <summary>
        /// Any existing output is removed first; if it can't be removed, the file is skipped. The
        /// project, materials and result file are then built into a result structure, which
        /// Converter.Convert writes to sinFilePath. outFilePath is used only to build the success
        /// message.
        /// </summary>
        public string ConvertAllBeamResultsToXml(string bladedResultFilePath, string sinFilePath)
        {     
            var outFilePath = Path.Combine(ProjectFolderPath, GenereateXmlFileName(bladedResultFilePath, Path.GetDirectoryName(BladedProjectFile)));
            if (DeleteSinFileIfExists(sinFilePath))
            {                
                var resultStructure = BladedProjectFileToStructureWithResults.ConvertToXml(BladedProjectFile, Materials, bladedResultFilePath);
                var isConverted = Converter.Convert(resultStructure, sinFilePath);
                if (isConverted)
                {
                    return "Converted  to: " + outFilePath.Replace(".xml", "_R1.SIN");
                }
                else
                {
                    return "Error converting " + bladedResultFilePath;
                }

            }
            else
            {
                return "Problem deleting " + sinFilePath + ". Skipping this file...";
            }
        }

        /// <summary>
        /// Returns true when the file is absent or was deleted. Returns false when it still exists
        /// after the delete, or when any I/O error was thrown and logged.
        /// </summary>
        public bool DeleteSinFileIfExists(string sinFileName)
        {
            try
            {
                if (File.Exists(sinFileName))
                {
                    File.Delete(sinFileName);
                    if (File.Exists(sinFileName))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
            
        }
        
        /// <summary>
        /// Searches the project's folder and all subfolders for load result files. Each file found
        /// is added to both bladedFiles and the display list, valid or not, which keeps the two
        /// lists index-aligned. On any exception both lists are emptied together.
        /// </summary>
        public void FindBladedLoadFilesToConvert()
        {
            try
            {
                bladedFiles.Clear();
                var directory = Path.GetDirectoryName(BladedProjectFile);
                if (directory != null)
                {
                    var listOfBladedFiles = new ObservableCollection<BladedFileListItem>();
                    // A three-character extension pattern can also match longer extensions that
                    // begin with it, so the suffix test below keeps only names ending in "25".
                    foreach (var bladedFilePath in Directory.GetFiles(directory, "*.$25", SearchOption.AllDirectories))
                    {
                        if (bladedFilePath.EndsWith("25"))
                        {
                            var bladedFile = new BladedFile(bladedFilePath);
                            // A file is valid only if its length agrees with its header and the
                            // project's beam count matches the header; valid files start selected,
                            // the rest are listed unselected in red.
                            if (bladedFile.CheckIfResultFileHasCorrectLength(bladedFile.HeaderFile, bladedFilePath) && bladedFile.CheckIfProjectFileContainsCorrectAmountOfBeams(BladedProjectFile, bladedFile.HeaderFile))
                            {
                                bladedFiles.Add(bladedFile);
                                listOfBladedFiles.Add(new BladedFileListItem
                                {
                                    FileName = bladedFilePath,
                                    IsSelected = true,
                                    FileStatus = "OK",
                                    FileStatusTextColor = "BLACK"
                                });
                            }
                            else
                            {
                                bladedFiles.Add(bladedFile);
                                listOfBladedFiles.Add(new BladedFileListItem
                                {
                                    FileName = bladedFilePath,
                                    IsSelected = false,
                                    FileStatus = "Does not have correct length.",
                                    FileStatusTextColor = "RED"
                                });
                            }
                        }
                    }
                    // Goes through the setter, which copies into the existing bound collection.
                    ListOfBladedFilesToBeConverted = listOfBladedFiles;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
                bladedFiles.Clear();
                ListOfBladedFilesToBeConverted = new ObservableCollection<BladedFileListItem>();
            }
        }

        /// <summary>
        /// Builds a flat .wind name from the result file's path relative to the project folder. For
        /// member 3, end 1, base C:\Proj and file C:\Proj\Run 1\loads.$25: the relative part "\Run
        /// 1\loads.$25" becomes "-Run_1-loads.$25", then "Run_1-loads.wind", giving
        /// "Member3End1-Run_1-loads.wind". Returns null after logging if path handling throws.
        /// </summary>
        public string GenerateOutFileName(string fullFileName, string baseDir)
        {
            try
            {
                fullFileName = Path.GetFullPath(fullFileName);
                baseDir = Path.GetFullPath(baseDir);

                var extension = Path.GetExtension(fullFileName);

                // String.Replace removes every case-sensitive occurrence of the base folder text,
                // not only a leading one.
                var finalMemberPath = fullFileName.Replace(baseDir, "");
                var end = LoadMemberEnd1Enabled ? "End1" : "End2";
                var thisResult = Path.Combine(
                    "Member"+ LoadMemberToConvert+ end +"-"+ finalMemberPath.Replace("\\", "-").Replace(" ", "_").TrimStart('-').Replace(extension, ".wind")
                            );
                return thisResult;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// Same base-folder stripping as GenerateOutFileName, but the extension, separators and
        /// dots are removed instead of becoming dashes. With the same example, "\Run 1\loads.$25"
        /// becomes "Run_1loads.xml", and the .SIN loop turns that into "Run_1loads_R1.SIN". Returns
        /// null after logging on failure.
        /// </summary>
        public string GenereateXmlFileName(string fullFileName, string baseDir)
        {
            try
            {
                fullFileName = Path.GetFullPath(fullFileName);
                baseDir = Path.GetFullPath(baseDir);

                var extension = Path.GetExtension(fullFileName);

                var finalMemberPath = fullFileName.Replace(baseDir, "").Replace(extension,"").Replace("\\", "")
                    .Replace(" ", "_").Replace(".","").TrimStart('-').TrimStart('_');
                
                var thisResult = finalMemberPath + ".xml";
                
                return thisResult;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// Maps member n to a node index: 2n - 1 for end 1 and 2n for end 2, so member 3 gives 5 or
        /// 6. A null member converts to 0, giving -1 or 0.
        /// </summary>
        public int ConvertLoadMemberToNode()
        {
            if (LoadMemberEnd2Enabled)
            {
                return Convert.ToInt32(LoadMemberToConvert) * 2;
            }
            return Convert.ToInt32(LoadMemberToConvert) * 2 - 1;
        }

        /// <summary>
        /// Every conversion writes the GeniE script to this same fixed name in the project folder.
        /// </summary>
        private string outJsFileName(string projectPath)
        {
            return Path.Combine(projectPath, "BladedToGenie.js");
        }
      

    }
}
