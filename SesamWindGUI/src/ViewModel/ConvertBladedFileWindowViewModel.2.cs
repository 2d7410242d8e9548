/*
 * View model for a window that turns a Bladed project and its result files into Sesam inputs.
 * Assigning BladedProjectFile reads the project's beams and materials into _listOfBeams and
 * Materials. It then scans the project folder tree for result files, which fills the index-aligned
 * lists bladedFiles and ListOfBladedFilesToBeConverted. The option flags and the chosen member
 * number decide when the convert command is enabled. ConvertBladedFiles first writes a GeniE
 * script, then makes a .wind file for one member end and/or a SIN file for each selected result
 * file. Every status message gets a timestamp and is put at the front of ActualStatusList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using BladedReader;
using Bladed2GeniEjs;
using Logger;
using log4net;
using System.Reflection;
using GALDALOR.BRIX.Explorer;
using StructureWithResultsToSin;
using StructureWithResults;
using System.Windows.Forms;
using SesamWindGUI.Properties;
using BladedLoadFileConverter;
using ICommand = System.Windows.Input.ICommand;

namespace SesamWindGUI.ViewModel
{
    /// <summary>
    /// Position i in bladedFiles always belongs to position i in ListOfBladedFilesToBeConverted,
    /// because ConvertFilesInListToSin pairs them by index. Any code that adds or removes items
    /// must keep the two lists in step.
    /// </summary>
    public class ConvertBladedFileWindowViewModel:NotifyPropertyChangedBase
    {
        #region init
        private static readonly ILog Log =LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds one BladedFile for each result file found, including files that failed the checks,
        /// so the indexes stay aligned with the displayed list.
        /// </summary>
        private readonly List<BladedFile> bladedFiles=new List<BladedFile>();
        /// <summary>
        /// Filled by GetProjectFileParameters. Member numbers are 1-based, so GetBeam reads entry
        /// n-1 for member n.
        /// </summary>
        private readonly List<Beam> _listOfBeams = new List<Beam>();
        /// <summary>
        /// Copy of _listOfBeams.Count, taken after each project read. It is the upper bound when
        /// LoadMemberToConvert is clamped.
        /// </summary>
        private int _numberOfBeams;

        /// <summary>
        /// The commands are created before any property is assigned. Any exception is logged and
        /// swallowed, so the window may open with a partly initialised model.
        /// </summary>
        public ConvertBladedFileWindowViewModel(string projectFolderPath)
        {
            try
            {
                Log.Info(MethodBase.GetCurrentMethod());
                SelectSourceBladedFileCommand = new DelegateCommand(SelectSourceFile, CanRunSelectSourceBladedFileCommand);
                ConvertBladedFileCommand = new DelegateCommand(ConvertBladedFiles, CanRunConvertBladedFolderCommand);
                SelectAllBladedFilesCommand = new DelegateCommand(SelectAllBladedFiles, CanRunSelectAllBladedFilesCommand);
                SelectNoneBladedFilesCommand = new DelegateCommand(SelectNoneBladedFiles, CanRunSelectNoneBladedFilesCommand);

                ProjectFolderPath = projectFolderPath;
                // An empty path fails File.Exists, so the setter takes its reset branch: the info
                // is cleared and BladedFileSelected becomes false.
                BladedProjectFile = "";
                // LoadMemberEnd2Enabled is still false here, so the setter leaves it alone, which
                // gives End1 on and End2 off.
                LoadMemberEnd1Enabled = true;
                BladedFileSelected = false;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod() , e);
                Console.WriteLine(e.ToString());
            }
        }

        #region Command: SelectSourceBladedFile
        public ICommand SelectSourceBladedFileCommand { get; private set; }

        /// <summary>
        /// Always enabled, so a file can be chosen at any time.
        /// </summary>
        public bool CanRunSelectSourceBladedFileCommand()
        {
            return true;
        }

        private bool PropertyBladedFileSelected;

        public bool BladedFileSelected
        {
            get
            {
                return PropertyBladedFileSelected; 

            }
            set
            {
                PropertyBladedFileSelected = value;
                OnPropertyChanged(() => BladedFileSelected);
            }
        }

        /// <summary>
        /// BladedProjectFile is assigned only when the dialog returns OK. That assignment starts
        /// the project read and the result-file scan. Cancelling leaves all state as it was.
        /// </summary>
        public void SelectSourceFile()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "Project file (.prj)|*.prj;*.$pj|Sesam in-file (*.in)|*.in",
                FilterIndex = 1

            };

            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                BladedProjectFile = dialog.FileName;
            }
        }
        #endregion

        #region Command: SelectAllBladedFiles
        public ICommand SelectAllBladedFilesCommand { get; private set; }

        /// <summary>
        /// Enabled only when the scan found at least one result file.
        /// </summary>
        public bool CanRunSelectAllBladedFilesCommand()
        {
            if (ListOfBladedFilesToBeConverted.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only items whose status is exactly "OK" are selected, and all others are deselected, so
        /// files that failed the checks cannot be picked in bulk. The status text has to match the
        /// literal set in FindBladedLoadFilesToConvert.
        /// </summary>
        public void SelectAllBladedFiles()
        {
            foreach (var bladedLoadFileListItem in ListOfBladedFilesToBeConverted)
            {
                if (bladedLoadFileListItem.FileStatus == "OK")
                {
                    bladedLoadFileListItem.IsSelected = true;
                }
                else
                {
                    bladedLoadFileListItem.IsSelected = false;
                }
            }
            // The items are changed in place, so the notification for the whole collection asks
            // bound views to refresh.
            OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
        }
        #endregion

        #region Command: SelectNoneBladedFiles
        public ICommand SelectNoneBladedFilesCommand { get; private set; }

        public bool CanRunSelectNoneBladedFilesCommand()
        {
            if (ListOfBladedFilesToBeConverted.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears every selection, whatever the item's status.
        /// </summary>
        public void SelectNoneBladedFiles()
        {
            foreach (var bladedLoadFileListItem in ListOfBladedFilesToBeConverted)
            {
                bladedLoadFileListItem.IsSelected = false;
            }
            OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
        }
        #endregion

        #region Command: ConvertBladedFiles
        public ICommand ConvertBladedFileCommand { get; private set; }

        /// <summary>
        /// Needs an existing project folder and an existing project file. It is then enabled in
        /// all-beams mode when one-node mode is off. In one-node mode it needs exactly one member
        /// end and a member number. For example, ConvertOneNode true, End1 true, End2 false and
        /// member 3 gives true. When both modes are on, only the one-node rule applies.
        /// </summary>
        public bool CanRunConvertBladedFolderCommand()
        {
            if (Directory.Exists(ProjectFolderPath) && File.Exists(BladedProjectFile))
            {
                if ((ConvertAllBeams) && !(ConvertOneNode))
                {
                    return true;
                }
                if ((ConvertOneNode) && (LoadMemberEnd1Enabled != LoadMemberEnd2Enabled))
                {
                   if (LoadMemberToConvert != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Bladed file convert options:  LoadMembers; LoadMemberEnd1Enabled; LoadMemberEnd2Enabled;ConvertOneNode and ConvertAllBeams
        private int? PropertyLoadMemberToConvert;

        /// <summary>
        /// When a project is loaded, the value is clamped into 1.._numberOfBeams. With 10 beams, 15
        /// becomes 10, 0 becomes 1, and null stays null. The node numbers and coordinates of both
        /// ends are then looked up. When no project is loaded, the value is replaced by null. All
        /// five change notifications are raised together at the end.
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
                    if (value > _numberOfBeams && value != null)
                    {
                        PropertyLoadMemberToConvert = _numberOfBeams;
                    }
                    else if (value < 1 && value != null)
                    { 
                        PropertyLoadMemberToConvert = 1; 
                    }
                    else
                    {
                        PropertyLoadMemberToConvert = value;
                    }
                
                
                // The info backing fields are written directly, and their notifications come after
                // the branch.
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
        /// Turns a 1-based member number into a list index: member 1 reads _listOfBeams[0].
        /// Convert.ToInt32 turns a null int? into 0, which would give index -1, so the callers
        /// check for null first.
        /// </summary>
        public Beam GetBeam(int? beamNumber)
        {
            int beamNumberInt = Convert.ToInt32(beamNumber);
            var beam = _listOfBeams[beamNumberInt - 1];
            return beam;
        }

        /// <summary>
        /// Formats the start node as "X, Y, Z" in the invariant culture, so the decimal separator
        /// is always '.', for example "1.5, 0, 12". A null member gives null.
        /// </summary>
        private string GetCoordinatesEnd1(int? beamNumber)
        {
            if (beamNumber == null)
                return null;
            var coordinate = GetBeam(beamNumber).StartNode;
            return String.Format("{0}, {1}, {2}", coordinate.X.ToString(CultureInfo.InvariantCulture),
                coordinate.Y.ToString(CultureInfo.InvariantCulture), coordinate.Z.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Start node number as an invariant-culture string, or null when no member is set.
        /// </summary>
        private string GetNodeNumberEnd1(int? beamNumber)
        {
            if (beamNumber == null)
                return null;
            return GetBeam(beamNumber).StartNodeNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same format as GetCoordinatesEnd1, but for the end node.
        /// </summary>
        private string GetCoordinatesEnd2(int? beamNumber)
        {
            if (beamNumber == null)
                return null;
            var coordinate = GetBeam(beamNumber).EndNode;
            return String.Format("{0}, {1}, {2}", coordinate.X.ToString(CultureInfo.InvariantCulture),
                            coordinate.Y.ToString(CultureInfo.InvariantCulture), coordinate.Z.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// End node number, or null when no member is set.
        /// </summary>
        private string GetNodeNumberEnd2(int? beamNumber)
        {
            if (beamNumber == null)
                return null;
            return GetBeam(beamNumber).EndNodeNumber.ToString(CultureInfo.InvariantCulture);
        }

        private bool PropertyLoadMemberEnd1Enabled;
        /// <summary>
        /// End1 and End2 are kept opposite. Setting one to v sets the other to !v when they would
        /// otherwise be equal.
        /// </summary>
        public bool LoadMemberEnd1Enabled
        {
            get
            {
                return PropertyLoadMemberEnd1Enabled;
            }
            set
            {
                // The backing field is assigned before the check, so the nested call into
                // LoadMemberEnd2Enabled sees the new value and does not call back again. The
                // recursion therefore stops after one step.
                PropertyLoadMemberEnd1Enabled = value;
                if (LoadMemberEnd2Enabled == value)
                {
                    LoadMemberEnd2Enabled = !value;
                }
                OnPropertyChanged(() => LoadMemberEnd1Enabled);
            }
        }


       

        private bool PropertyLoadMemberEnd2Enabled;
        public bool LoadMemberEnd2Enabled
        {
            get
            {
                return PropertyLoadMemberEnd2Enabled;
            }
            set
            {
                // Mirror of the End1 setter. The early assignment again stops the mutual
                // recursion.
                PropertyLoadMemberEnd2Enabled = value;
                if (LoadMemberEnd1Enabled == value)
                {
                    LoadMemberEnd1Enabled = !value;
                }
                OnPropertyChanged(() => LoadMemberEnd2Enabled);
            }
        }


        private bool PropertyConvertOneNode;

        /// <summary>
        /// Independent of ConvertAllBeams. Both may be true, and then each selected file goes
        /// through both conversions.
        /// </summary>
        public bool ConvertOneNode
        {
            get
            {
                return PropertyConvertOneNode;
            }
            set
            {
                PropertyConvertOneNode = value;
                OnPropertyChanged(() => ConvertOneNode);
            }
        }

        private bool PropertyConvertAllBeams;

        public bool ConvertAllBeams
        {
            get
            {
                return PropertyConvertAllBeams;
            }
            set
            {
                PropertyConvertAllBeams = value;
                OnPropertyChanged(() => ConvertAllBeams);
            }
        }
        #endregion

        #region properties SourceFileName, ActualStatus, ListOfBladedFilesToBeConverted, ProjectFolderPath, InfoNodeNumberEnd1,InfoCoordinateEnd1,InfoNodeNumberEnd2 and InfoCoordinateEnd2
        private List<string> PropertySourceBladedFileInfo;

        /// <summary>
        /// Summary lines about the loaded project. BladedProjectFile's reset branch clears the list
        /// in place, which does not go through this setter.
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

        private string PropertyActualStatus;

        /// <summary>
        /// The setter stores the message with an "HH:mm:ss:ms" prefix. Milliseconds are not padded,
        /// so 09:05:03.042 gives "09:05:03:42 | msg". The stamped line is pushed to the front of
        /// ActualStatusList, and the message without the stamp goes to the log.
        /// </summary>
        public string ActualStatus
        {
            get
            {
                return PropertyActualStatus;
            }
            set
            {
                string statuslistproperty = String.Format("{0:00}:{1:00}:{2:00}:{3} | {4}",
                    System.DateTime.Now.Hour,
                    System.DateTime.Now.Minute,
                    System.DateTime.Now.Second,
                    System.DateTime.Now.Millisecond, value);
                PropertyActualStatus = statuslistproperty;
                // This does not replace the list. The ActualStatusList setter inserts this single
                // item at the front of the existing collection.
                ActualStatusList =
                    new ObservableCollection<string>(){statuslistproperty};
                Log.Info(value);
                OnPropertyChanged(() => ActualStatus);
            }
        }

        private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();
        /// <summary>
        /// The setter keeps the same collection instance and inserts each incoming item at index 0,
        /// so the newest entry is shown first. Several items passed at once end up reversed: [a, b]
        /// becomes b, a, then the older entries.
        /// </summary>
        public ObservableCollection<string> ActualStatusList
        { 
            get
            {
                return PropertyActualStatusList;
            }
            set
            {
                var newList = PropertyActualStatusList;
                foreach (var stringInList in value)
                {
                    newList.Insert(0, stringInList);
                }
                PropertyActualStatusList = newList;
                OnPropertyChanged(() => ActualStatusList);
            }
        }

        private string _prpoertyBladedProjectFile;

        /// <summary>
        /// For an existing file, the path is stored and saved as the last used file in the
        /// settings. The project is then read and the result files are scanned. Both steps read the
        /// path through this property's getter, so it must be stored first. BladedFileSelected is
        /// set to true even if the read failed, because GetProjectFileParameters swallows its
        /// exceptions. A missing path clears the info and marks nothing selected.
        /// </summary>
        public string BladedProjectFile
        {
            set
            {
                
                if (File.Exists(value))
                {
                    _prpoertyBladedProjectFile = value;
                    SesamWindGUI.Properties.Settings.Default.LastUsedBladedSourceFile = value;
                    SesamWindGUI.Properties.Settings.Default.Save();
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
            get
            {
                return _prpoertyBladedProjectFile;
            }
        }

        private ObservableCollection<BladedLoadFileListItem> PropertyListOfBladedFilesToBeConverted;

        /// <summary>
        /// The getter creates the collection on first use. The setter copies the items into the
        /// existing collection instead of replacing it, so views bound to it keep the same
        /// instance. A null value would throw in the foreach.
        /// </summary>
        public ObservableCollection<BladedLoadFileListItem> ListOfBladedFilesToBeConverted
        {
            get
            {
                if (PropertyListOfBladedFilesToBeConverted == null)
                {
                    PropertyListOfBladedFilesToBeConverted = new ObservableCollection<BladedLoadFileListItem>();
                }
                return PropertyListOfBladedFilesToBeConverted;
            }
            set
            {
                if (PropertyListOfBladedFilesToBeConverted == null)
                {
                    PropertyListOfBladedFilesToBeConverted = new ObservableCollection<BladedLoadFileListItem>();
                }
                PropertyListOfBladedFilesToBeConverted.Clear();
                foreach (var bladedLoadFileListItem in value)
                {
                    PropertyListOfBladedFilesToBeConverted.Add(bladedLoadFileListItem);
                }
                OnPropertyChanged(() => ListOfBladedFilesToBeConverted);
            }
        }

        private string PropertyProjectFolderPath;

        /// <summary>
        /// A path that is not an existing directory is stored as an empty string. That keeps the
        /// convert command disabled. The notification is raised in every case.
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
        /// The four info values are normally written through their backing fields by
        /// LoadMemberToConvert. Their setters are only for direct assignment.
        /// </summary>
        private string PropertyInfoNodeNumberEnd1;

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

        private string PropertyInfoCoordinateEnd1;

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

        private string PropertyInfoNodeNumberEnd2;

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

        private string PropertyInfoCoordinateEnd2;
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


        private List<StructureWithResultsBeamMaterial> PropertyMaterials;
        /// <summary>
        /// Material list taken from the project file. It is passed to both the GeniE script
        /// conversion and the XML/SIN conversion.
        /// </summary>
        public List<StructureWithResultsBeamMaterial> Materials
        {
            get { return PropertyMaterials; }
            set
            {
                PropertyMaterials = value;
                OnPropertyChanged(() => Materials);
            }
        }
       
        #endregion

        #region General file handling and functionality
        /// <summary>
        /// Clears _listOfBeams, then lets GetListOfBeams fill it and return the materials and
        /// nodes. A successful read with more than one member builds a summary of node, member and
        /// material counts. A single member gives the "multi-body" message instead. When the read
        /// fails, only a status is set and SourceBladedFileInfo is left unchanged. Exceptions are
        /// logged and swallowed, and then _numberOfBeams is not updated.
        /// </summary>
        private void GetProjectFileParameters()
        {
            try
            {
                var channelHeaders = new List<string>();
                _listOfBeams.Clear();
                List<string[]> bladedMaterials;
                List<double[]> nodes;


                // GetListOfBeams adds to the list object passed in, so the beams are in
                // _listOfBeams afterwards. The return value says whether the read succeeded.
                if (ConvertToGeniEjs.GetListOfBeams(BladedProjectFile, channelHeaders, _listOfBeams, out bladedMaterials, out nodes))
                {
                    Materials = bladedMaterials
                            .Select(bladedMaterial => BladedProjectFileToStructureWithResults.GetMaterialIntoStructureWithResultsBeamMaterial(bladedMaterial)).ToList();
                    var sourceBladedFileInfo = new List<string>();
                    // Example: a project with 1 beam gets the "Can not convert single-member"
                    // status. Its beam still stays in the list, and _numberOfBeams becomes 1.
                    if (_listOfBeams.Count > 1)
                    {
                        ActualStatus = string.Format("Project File: {0} OK!", BladedProjectFile);
                        Log.Info(ActualStatus);
                        if (nodes != null)
                        {
                            sourceBladedFileInfo.Add(string.Format("Number of Nodes: {0}", nodes.Count.ToString(CultureInfo.InvariantCulture)));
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
                // Runs after both the success and the failure branch, so the clamp range for
                // LoadMemberToConvert matches _listOfBeams.
                _numberOfBeams = _listOfBeams.Count;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                Console.WriteLine(e);
            }

        }

        /// <summary>
        /// The GeniE script is written first and its result message is only logged. A failure there
        /// does not stop the result-file conversions that follow.
        /// </summary>
        public void ConvertBladedFiles()
        {
            Log.Info(ConvertProjectFileToGeniE(BladedProjectFile, ProjectFolderPath));
            ConvertFilesInListToSin();
        }

        /// <summary>
        /// Returns a status message. Both outcomes name the same BladedToGenie.js path in the
        /// project folder.
        /// </summary>
        private string ConvertProjectFileToGeniE(string bladedProjectFile, string projectFolderPath)
        {
            if (ConvertToGeniEjs.ConvertFile(bladedProjectFile, Materials, outJsFileName(projectFolderPath)))
            {
                return "Converted Successfully to file: " + outJsFileName(projectFolderPath);
            }
            return "Failure could not generate: " + outJsFileName(projectFolderPath);
        }

        /// <summary>
        /// Item i is converted only when it is selected in the list and bladedFiles[i].CanConvert()
        /// agrees. If both mode flags are set, both conversions run for the same file.
        /// </summary>
        private void ConvertFilesInListToSin()
        {
            for (int i = 0; i < ListOfBladedFilesToBeConverted.Count; i++)
            {
                if (ListOfBladedFilesToBeConverted[i].IsSelected && bladedFiles[i].CanConvert())
                {
                    if (ConvertOneNode)
                    {
                        ConvertOneNodeToWindOfThisBladeFileNumberInList(i);
                    }
                    if (ConvertAllBeams)
                    {
                        ConvertAllBeamResultsToXml(i);
                    }
                }
            }
        }

       

        /// <summary>
        /// Converts the loads at the node chosen by ConvertLoadMemberToNode. The output is a .wind
        /// file in the project folder, named by GenereateOutFileName from the result file's path
        /// relative to the project file's directory. A wait cursor is shown during the conversion,
        /// and the outcome is reported through ActualStatus.
        /// </summary>
        public void ConvertOneNodeToWindOfThisBladeFileNumberInList(int bladeFileNumberInList)
        {
         
            Cursor.Current = Cursors.WaitCursor;
            if (bladedFiles[bladeFileNumberInList].ConvertLoads(ConvertLoadMemberToNode(),
                Path.Combine(ProjectFolderPath,
                    GenereateOutFileName(bladedFiles[bladeFileNumberInList].BladedResultFile,
                        System.IO.Path.GetDirectoryName(BladedProjectFile))), BladedProjectFile, true))
            {
                ActualStatus = "Converted " + bladedFiles[bladeFileNumberInList].BladedResultFile;
            }
            else
            {
                ActualStatus = "Error converting " + bladedFiles[bladeFileNumberInList].BladedResultFile;
            }
 


            Log.Info(ActualStatus);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The .xml name built here only serves to derive the SIN output path, for example
        /// "run_1dlc.xml" becomes "run_1dlc_R1.SIN". An existing SIN file is deleted first, and the
        /// file is skipped if that fails. The project, materials and result file go to
        /// ConvertToXml, whose result Converter.Convert writes to the SIN path.
        /// </summary>
        public void ConvertAllBeamResultsToXml(int bladeFileNumberInList)
        {
            
            Cursor.Current = Cursors.WaitCursor;

            var generatedXmlFile = Path.Combine(ProjectFolderPath,
                GenereateXmlFileName(bladedFiles[bladeFileNumberInList].BladedResultFile,
                    System.IO.Path.GetDirectoryName(BladedProjectFile)));

            if (DeleteSinFileIfExists(generatedXmlFile.Replace(".xml" , "_R1.SIN")))
            {
                if (Converter.Convert(
                    BladedProjectFileToStructureWithResults.ConvertToXml(BladedProjectFile, Materials,
                        bladedFiles[bladeFileNumberInList].BladedResultFile), generatedXmlFile.Replace(".xml", "_R1.SIN")))
                {
                    ActualStatus = "Converted " + bladedFiles[bladeFileNumberInList].BladedResultFile + " to: " + generatedXmlFile.Replace(".xml", "_R1.SIN");
                }
                else
                {
                    ActualStatus = "Error converting " + bladedFiles[bladeFileNumberInList].BladedResultFile;
                }
            }
            else
            {
                ActualStatus = "Problem deleting " + generatedXmlFile + ". Skipping this file...";
            }

            Log.Info(ActualStatus);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Returns true when the file was not there or is gone after File.Delete. Returns false
        /// when it still exists afterwards or when any exception occurs, which is logged.
        /// </summary>
        public bool DeleteSinFileIfExists(string sinFileName)
        {
            try
            {
                if (!File.Exists(sinFileName))
                    return true;
                File.Delete(sinFileName);
                if (File.Exists(sinFileName))
                {
                    return false;
                }
                ActualStatus = "File " + sinFileName + " deleted.";
                return true;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return false;
            }
        }

        

        #endregion

        #region Source file operations
        /// <summary>
        /// Rebuilds bladedFiles and the displayed list from every "*.$25" file under the project
        /// file's directory, including subfolders. A file that passes both the length check and the
        /// beam-count check against the project is selected with status "OK". Any other file is
        /// deselected and shown in red. Both kinds are added to bladedFiles, which keeps the
        /// indexes aligned.
        /// </summary>
        public void FindBladedLoadFilesToConvert()
        {

            try
            {
                bladedFiles.Clear();
                var folderName = System.IO.Path.GetDirectoryName(BladedProjectFile);
                if (folderName != null)
                {
                    var newListItemsLoadFiles = new ObservableCollection<BladedLoadFileListItem>();
                    // A three-character extension pattern in Directory.GetFiles also matches
                    // longer extensions that begin with it. The EndsWith check below therefore
                    // keeps only names that really end in "25".
                    string[] bladedLoadFiles = Directory.GetFiles(folderName, "*.$25", SearchOption.AllDirectories);
                    foreach (var bladedFile in bladedLoadFiles)
                    {
                        if (bladedFile.EndsWith("25"))
                        {
                            BladedFile bla = new BladedFile(bladedFile);
                            if (bla.CheckIfResultFileHasCorrectLength(bla.HeaderFile, bladedFile) && bla.CheckIfProjectFileContainsCorrectAmountOfBeams(BladedProjectFile,bla.HeaderFile))
                            {
                                bladedFiles.Add(bla);
                                newListItemsLoadFiles.Add
                                (
                                    new BladedLoadFileListItem
                                    {
                                        FileName = bladedFile,
                                        IsSelected = true,
                                        FileStatus = "OK",
                                        FileStatusTextColor = "BLACK"
                                    }
                                );
                            }
                            else
                            {
                                // Added even though the checks failed, so index i still matches
                                // list item i. The status text is also used when only the beam
                                // count differs.
                                bladedFiles.Add(bla);
                                newListItemsLoadFiles.Add
                                (
                                    new BladedLoadFileListItem
                                    {
                                        FileName = bladedFile,
                                        IsSelected = false,
                                        FileStatus = "Does not have correct length.",
                                        FileStatusTextColor = "RED"
                                    }
                                );
                            }
                        }
                       
                    }
                    // Goes through the setter, which copies the new items into the existing bound
                    // collection.
                    ListOfBladedFilesToBeConverted = newListItemsLoadFiles;
                }
            }

            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Removes the base directory from the full path, turns '\' into '-' and spaces into '_',
        /// trims leading '-', swaps the extension for ".wind", and adds the member and end in
        /// front. Example: base C:\proj, file C:\proj\run 1\dlc.$25, member 3, End1 gives
        /// "Member3End1-run_1-dlc.wind". On an exception it returns null.
        /// </summary>
        public string GenereateOutFileName(string fullFileName, string baseDir)
        {
            try
            {
                fullFileName = System.IO.Path.GetFullPath(fullFileName);
                baseDir = System.IO.Path.GetFullPath(baseDir);
                var bladedExtention = System.IO.Path.GetExtension(fullFileName);
                var onlyFolderName = fullFileName.Replace(baseDir, "");
                string end = LoadMemberEnd1Enabled ? "End1" : "End2";

                return System.IO.Path.Combine("Member" + LoadMemberToConvert + end + "-" + onlyFolderName.Replace("\\", "-").Replace(" ", "_").TrimStart(new char[]{'-'}).Replace(bladedExtention, ".wind" )); 
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                Console.WriteLine(e);
            }
            return null;
        }

        /// <summary>
        /// Removes the base directory and the extension, drops '\' characters without replacing
        /// them, turns spaces into '_', removes all dots, trims leading '-' and '_', and appends
        /// ".xml". Example: "\run 1\dlc.$25" under the base gives "run_1dlc.xml". On an exception
        /// it returns null.
        /// </summary>
        public string GenereateXmlFileName(string fullFileName, string baseDir)
        {
            try
            {
                fullFileName = System.IO.Path.GetFullPath(fullFileName);
                baseDir = System.IO.Path.GetFullPath(baseDir);
                var bladedExtention = System.IO.Path.GetExtension(fullFileName);
                var onlyFolderName = fullFileName.Replace(baseDir, "");
                var onlyFolderNameNoExtension = onlyFolderName.Replace(bladedExtention, "");
                onlyFolderNameNoExtension =
                    onlyFolderNameNoExtension.Replace("\\", "").Replace(" ", "_").Replace(".", "").TrimStart(new char[] { '-' });
                onlyFolderNameNoExtension = onlyFolderNameNoExtension.TrimStart(new char[] {'_'});
                onlyFolderNameNoExtension = onlyFolderNameNoExtension + ".xml";
                return onlyFolderNameNoExtension;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                Console.WriteLine(e);
            }
            return null;
        }
        

        #endregion

        #region  General function to converter subject we need for multiple file conversion

        /// <summary>
        /// Each member has two nodes: End1 is 2n-1 and End2 is 2n. Member 3 gives node 5 or 6. A
        /// null member counts as 0, giving -1 for End1.
        /// </summary>
        public int ConvertLoadMemberToNode()
        {
            if (LoadMemberEnd2Enabled)
            {
                return Convert.ToInt32(LoadMemberToConvert)*2;
            }
            return Convert.ToInt32(LoadMemberToConvert) * 2 - 1;
        }
        #endregion

        #endregion

        /// <summary>
        /// The GeniE script always has the fixed name BladedToGenie.js inside the project folder.
        /// </summary>
        private static string outJsFileName(string projectPath)
        {
            return Path.Combine(projectPath, "BladedToGenie.js");
        }
    }

    /// <summary>
    /// One row of the result-file list. Each setter raises PropertyChanged with its own property
    /// name as a string literal.
    /// </summary>
    public class BladedLoadFileListItem : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        # pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        private void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot make the call fail.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// A new item starts selected, with name "None", an empty status and black text.
        /// FindBladedLoadFilesToConvert overwrites all four values.
        /// </summary>
        private bool _isSelectedField = true;

        public bool IsSelected
        {
            get
            {
                return _isSelectedField; 

            }
            set
            {
                _isSelectedField = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        private string _fileNameField = "None";

        public string FileName
        {
            get
            {
                return _fileNameField; 

            }
            set
            {
                _fileNameField = value;
                RaisePropertyChanged("FileName");
            }
        }

        private string _fileStatusField = "";

        /// <summary>
        /// "OK" is the one value SelectAllBladedFiles treats as selectable.
        /// </summary>
        public string FileStatus
        {
            get
            {
                return _fileStatusField; 

            }
            set
            {
                _fileStatusField = value;
                RaisePropertyChanged("FileStatus");
            }
        }

        private string _fileStatusColor = "BLACK";

        /// <summary>
        /// The colour is a colour name given as a string, "BLACK" or "RED" as set during the scan.
        /// </summary>
        public string FileStatusTextColor
        {
            get
            {
                return _fileStatusColor; 

            }
            set
            {
                _fileStatusColor = value;
                RaisePropertyChanged("FileStatusTextColor");
            }
        }
    }
}
