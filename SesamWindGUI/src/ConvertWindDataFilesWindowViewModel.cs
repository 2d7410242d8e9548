/*
 * Backs a window that converts wind data files: it holds a source folder, a project folder and the
 * column, factor, flag and separator settings, lists the source folder's *.dat files, and on the
 * Convert command passes all of it to WindDataFile.ConvertToWindDataFile. Most settings are read
 * from and written to ConverterSettings.Default directly, so the view model keeps no copy of them,
 * and each setter raises a change notification for its own property. Picking a source folder, by
 * dialog or setter, refreshes the file list and count. Status messages are time-stamped, logged
 * and put at the top of a growing list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using GALDALOR.BRIX.Explorer;
using SesamWindGUI.ViewModel;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace SesamWindGUI
{
    public class ConvertWindDataFilesWindowViewModel : NotifyPropertyChangedBase
    {
        private static readonly log4net.ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IMessageBox MessageBoxService;
        /// <summary>
        /// Refreshed by UpdateSourceFolderList whenever an existing, different source folder is
        /// set, and once in the constructor.
        /// </summary>
        private List<string> PropertyWindDateFilesInSourceFolder;
        private string PropertyActualStatus;
        /// <summary>
        /// Shared by ActualStatus and ActualStatusList; it is created once here and then only
        /// grows, because the ActualStatusList setter inserts into this instance instead of
        /// replacing it.
        /// </summary>
        private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();
        private string PropertyProjectFolderPath;
        private int PropertyNumberOfFilesToConvert;

        public ConvertWindDataFilesWindowViewModel(IMessageBox messageBoxService, string projectFolderPath)
        {
            Log.Info(MethodBase.GetCurrentMethod());

            MessageBoxService = messageBoxService;
            // Goes through the property setter, so a folder that does not exist is stored as an
            // empty string, and CanRunConvertCommand then reports false.
            ProjectFolderPath = projectFolderPath;

            // UpdateSourceFolderList below overwrites this with the count for the source folder
            // kept in the settings.
            numberOfFilesToConvert = 0;

            // Each command gets a can-execute delegate; Convert is only enabled while both folders
            // exist on disk.
            SelectSourceFolderCommand = new DelegateCommand(SelectSourceFolder, CanRunSelectSourceFolderCommand);
            ConvertCommand = new DelegateCommand(Convert, CanRunConvertCommand);
      
            // The source folder comes from ConverterSettings.Default, so the list reflects the
            // folder chosen in an earlier session of the window without any user action.
            UpdateSourceFolderList();
        }

        public ICommand SelectSourceFolderCommand { get; private set; }

        public bool CanRunSelectSourceFolderCommand()
        {
            return true;
        }

        private void SelectSourceFolder()
        {
            var fbd = new FolderBrowserDialog();
            // The dialog starts in the previous folder only if that folder still exists; otherwise
            // it opens at its default location.
            if (SourceFolderPath != null && Directory.Exists(SourceFolderPath))
            {
                fbd.SelectedPath = SourceFolderPath;
            }
            DialogResult result = fbd.ShowDialog();

            // Cancelling leaves the source folder unchanged; on OK the setter checks the path and
            // refreshes the file list when it differs from the stored one.
            if (result == DialogResult.OK)
            {
                SourceFolderPath = fbd.SelectedPath;
            }
        }

        /// <summary>
        /// Reads *.dat entries for the current source folder and updates both the list and its
        /// count, which the view can bind to.
        /// </summary>
        public void UpdateSourceFolderList()
        {
            List<string> fileNames = FileHelper.FileHelper.GetListOfFilesWithCertainFileTypeOrCommentIfNoSuchileExists(SourceFolderPath, "*.dat");
            WindDateFilesInSourceFolder = fileNames;
            // The count is taken from the returned list as is, so it equals the number of entries
            // shown.
            numberOfFilesToConvert = fileNames.Count;
        }

        public ICommand ConvertCommand { get; private set; }

        /// <summary>
        /// Directory.Exists is false for null or an empty string, so a folder rejected by either
        /// setter blocks conversion.
        /// </summary>
        public bool CanRunConvertCommand()
        {
            return Directory.Exists(SourceFolderPath) && Directory.Exists(ProjectFolderPath);
        }

        /// <summary>
        /// Runs the conversion synchronously on the calling thread, so the "Finished converting."
        /// status is set only after ConvertToWindDataFile returns.
        /// </summary>
        private void Convert()
        {
            // GetSeperators always returns a single character, so index 0 is the whole separator
            // set; each *Checked flag is negated here just as in the call below.
            Log.InfoFormat("Calling ConvertToWindDataFile({0}, {1}, {2}, {3}, {4}, {5}, FX: {6}, {7}, {8}, FY: {9}, {10}, {11}, FZ: {12}, {13}, {14}, MX: {15}, {16}, {17}, MY: {18}, {19}, {20}, MZ: {21}, {22}, {23}, '{24}')", SourceFolderPath, ProjectFolderPath, "*.dat", timeColumn, windDirectionColumn, windForceColumn, !fxChecked, fxFactor, fxColumn, !fyChecked, fyFactor, fyColumn, !fzChecked, fzFactor, fzColumn, !mxChecked, mxFactor, mxColumn, !myChecked, myFactor, myColumn, !mzChecked, mzFactor, mzColumn, GetSeperators()[0]);
            ActualStatus = string.Format("Calling ConvertToWindDataFile({0}, {1}, {2}, {3}, {4}, {5}, FX: {6}, {7}, {8}, FY: {9}, {10}, {11}, FZ: {12}, {13}, {14}, MX: {15}, {16}, {17}, MY: {18}, {19}, {20}, MZ: {21}, {22}, {23}, '{24}')", SourceFolderPath, ProjectFolderPath, "*.dat", timeColumn, windDirectionColumn, windForceColumn, !fxChecked, fxFactor, fxColumn, !fyChecked, fyFactor, fyColumn, !fzChecked, fzFactor, fzColumn, !mxChecked, mxFactor, mxColumn, !myChecked, myFactor, myColumn, !mzChecked, mzFactor, mzColumn, GetSeperators()[0]);
            // The *Checked properties read the *NotFixed settings, and their negations are what
            // ConvertToWindDataFile receives for each force and moment component.
            WindDataFile.WindDataFile.ConvertToWindDataFile(SourceFolderPath, ProjectFolderPath, "*.dat", OnlyTakeEverytNthTimestep, timeColumn, windDirectionColumn, windForceColumn, !fxChecked, fxFactor, fxColumn, !fyChecked, fyFactor, fyColumn, !fzChecked, fzFactor, fzColumn, !mxChecked, mxFactor, mxColumn, !myChecked, myFactor, myColumn, !mzChecked, mzFactor, mzColumn, GetSeperators());
            Log.Info("Finished converting.");
            ActualStatus = "Finished converting.";
        }

        public List<string> WindDateFilesInSourceFolder
        {
            get { return PropertyWindDateFilesInSourceFolder; }
            set
            {
                PropertyWindDateFilesInSourceFolder = value;
                OnPropertyChanged(() => WindDateFilesInSourceFolder);
            }
        }

        /// <summary>
        /// Every status set also becomes the newest list entry and a log line.
        /// </summary>
        public string ActualStatus
        {
            get { return PropertyActualStatus; }

            set
            {
                // Hours, minutes and seconds are padded to two digits but milliseconds are not;
                // 9:05:07 with 42 ms gives "09:05:07:42".
                string timeStamp = string.Format("{0:00}:{1:00}:{2:00}:{3}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                string valueWithTimeStamp = timeStamp + " | " + value;

                PropertyActualStatus = valueWithTimeStamp;
                // Passing a one-element collection makes the ActualStatusList setter prepend just
                // this message to the existing list.
                ActualStatusList = new ObservableCollection<string>() { valueWithTimeStamp };

                // The log receives the bare message without the time stamp, since log4net adds its
                // own.
                Log.Info(value);
                OnPropertyChanged(() => ActualStatus);
            }
        }

        /// <summary>
        /// The setter does not replace the list: it inserts every item of the given collection at
        /// index 0 of the current one and raises the change notification.
        /// </summary>
        public ObservableCollection<string> ActualStatusList
        {
            get { return PropertyActualStatusList; }
            set
            {
                ObservableCollection<string> list = PropertyActualStatusList;
                // Inserting each item at index 0 reverses the order of a multi-item collection;
                // for {a, b} the list begins b, a.
                foreach (string s in value) {list.Insert(0, s); }
                PropertyActualStatusList = list;
                OnPropertyChanged(() => ActualStatusList);
            }
        }
  
        /// <summary>
        /// Stored only in ConverterSettings.Default; this class keeps no field for it.
        /// </summary>
        public string SourceFolderPath
        {
            get { return Properties.ConverterSettings.Default.SourceFolderPath; }
            set
            {
                // An existing path that equals the stored one does nothing more, so the file list
                // is rebuilt only when the folder really changes.
                if (Directory.Exists(value))
                {
                    if (Properties.ConverterSettings.Default.SourceFolderPath != value)
                    {
                        Properties.ConverterSettings.Default.SourceFolderPath = value;
                        UpdateSourceFolderList();
                    }
                }
                else
                {
                    // A missing path, including null, clears the setting but does not rebuild the
                    // file list; the notification below still fires.
                    Properties.ConverterSettings.Default.SourceFolderPath = String.Empty;
                }
                OnPropertyChanged(() => SourceFolderPath);
            }
        }

        /// <summary>
        /// Follows the same existence check as SourceFolderPath, but keeps its value in a field and
        /// triggers no file listing.
        /// </summary>
        public string ProjectFolderPath
        {
            get { return PropertyProjectFolderPath; }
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
                    PropertyProjectFolderPath = String.Empty;
                }
                OnPropertyChanged(() => ProjectFolderPath);
            }
        }

        public int numberOfFilesToConvert
        {
            get { return PropertyNumberOfFilesToConvert; }
            set
            {
                PropertyNumberOfFilesToConvert = value;
                OnPropertyChanged(() => numberOfFilesToConvert);
            }
        }

        /// <summary>
        /// The time, wind direction and wind force column setters replace a negative index with 0,
        /// e.g. -3 becomes 0; the force and moment column setters store any value.
        /// </summary>
        public int timeColumn
        {
            get { return Properties.ConverterSettings.Default.TimeColumn; }
            set
            {
                if (value >= 0)
                {
                    Properties.ConverterSettings.Default.TimeColumn = value;
                }
                else
                {
                    Properties.ConverterSettings.Default.TimeColumn = 0;
                }
                OnPropertyChanged(() => timeColumn);
            }
        }

        /// <summary>
        /// Values below 1 are stored as 1, so 0 or -4 becomes 1 while 5 stays 5; this value is
        /// passed unchanged to ConvertToWindDataFile.
        /// </summary>
        public int OnlyTakeEverytNthTimestep
        {
            get { return Properties.ConverterSettings.Default.OnlyTakeEverytNthTimestep; }
            set
            {
                Properties.ConverterSettings.Default.OnlyTakeEverytNthTimestep = value >= 1 ? value : 1;
                OnPropertyChanged(() => OnlyTakeEverytNthTimestep);
            }
        }

        public int windDirectionColumn
        {
            get { return Properties.ConverterSettings.Default.WindDirectionColumn; }
            set
            {
                if (value >= 0)
                {
                    Properties.ConverterSettings.Default.WindDirectionColumn = value;
                }
                else
                {
                    Properties.ConverterSettings.Default.WindDirectionColumn = 0;
                }
                OnPropertyChanged(() => windDirectionColumn);
            }
        }

        /// <summary>
        /// Like timeColumn, a negative value is stored as 0.
        /// </summary>
        public int windForceColumn
        {
            get { return Properties.ConverterSettings.Default.WindForceColumn; }
            set
            {
                if (value >= 0)
                {
                    Properties.ConverterSettings.Default.WindForceColumn = value;
                    Properties.ConverterSettings.Default.WindForceColumn = value;
                }
                else
                {
                    Properties.ConverterSettings.Default.WindForceColumn = 0;
                }
                OnPropertyChanged(() => windForceColumn);
            }
        }

        /// <summary>
        /// No range check here or in the other force and moment column setters; negative values
        /// reach ConvertToWindDataFile as given.
        /// </summary>
        public int fxColumn
        {
            get { return Properties.ConverterSettings.Default.FxColumn; }
            set
            {
                Properties.ConverterSettings.Default.FxColumn = value;
                OnPropertyChanged(() => fxColumn);
            }
        }

        public int fyColumn
        {
            get { return Properties.ConverterSettings.Default.FyColumn; }
            set
            {
                Properties.ConverterSettings.Default.FyColumn = value;
                OnPropertyChanged(() => fyColumn);
            }
        }

        public int fzColumn
        {
            get { return Properties.ConverterSettings.Default.FzColumn; }
            set
            {
                Properties.ConverterSettings.Default.FzColumn = value;
                OnPropertyChanged(() => fzColumn);
            }
        }

        /// <summary>
        /// Each factor is stored and passed on unchanged; this class does no scaling.
        /// </summary>
        public double fxFactor
        {
            get { return Properties.ConverterSettings.Default.FxFactor; }
            set
            {
                Properties.ConverterSettings.Default.FxFactor = value;
                OnPropertyChanged(() => fxFactor);
            }
        }

        public double fyFactor
        {
            get { return Properties.ConverterSettings.Default.FyFactor; }
            set
            {
                Properties.ConverterSettings.Default.FyFactor = value;
                OnPropertyChanged(() => fyFactor);
            }
        }

        public double fzFactor
        {
            get { return Properties.ConverterSettings.Default.FzFactor; }
            set
            {
                Properties.ConverterSettings.Default.FzFactor = value;
                OnPropertyChanged(() => fzFactor);
            }
        }

        public int mxColumn
        {
            get { return Properties.ConverterSettings.Default.MxColumn; }
            set
            {
                Properties.ConverterSettings.Default.MxColumn = value;
                OnPropertyChanged(() => mxColumn);
            }
        }

        public int myColumn
        {
            get { return Properties.ConverterSettings.Default.MyColumn; }
            set
            {
                Properties.ConverterSettings.Default.MyColumn = value;
                OnPropertyChanged(() => myColumn);
            }
        }

        public int mzColumn
        {
            get { return Properties.ConverterSettings.Default.MzColumn; }
            set
            {
                Properties.ConverterSettings.Default.MzColumn = value;
                OnPropertyChanged(() => mzColumn);
            }
        }

        public double mxFactor
        {
            get { return Properties.ConverterSettings.Default.MxFactor; }
            set
            {
                Properties.ConverterSettings.Default.MxFactor = value;
                OnPropertyChanged(() => mxFactor);
            }
        }

        public double myFactor
        {
            get { return Properties.ConverterSettings.Default.MyFactor; }
            set
            {
                Properties.ConverterSettings.Default.MyFactor = value;
                OnPropertyChanged(() => myFactor);
            }
        }

        public double mzFactor
        {
            get { return Properties.ConverterSettings.Default.MzFactor; }
            set
            {
                Properties.ConverterSettings.Default.MzFactor = value;
                OnPropertyChanged(() => mzFactor);
            }
        }

        /// <summary>
        /// Bound to the FxNotFixed setting; Convert sends !fxChecked, so a checked box is passed as
        /// false. The other five *Checked properties work the same way for their components.
        /// </summary>
        public bool fxChecked
        {
            get { return Properties.ConverterSettings.Default.FxNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.FxNotFixed = value;
                OnPropertyChanged(() => fxChecked);
            }
        }

        public bool fyChecked
        {
            get { return Properties.ConverterSettings.Default.FyNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.FyNotFixed = value;
                OnPropertyChanged(() => fyChecked);
            }
        }

        public bool fzChecked
        {
            get { return Properties.ConverterSettings.Default.FzNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.FzNotFixed = value;
                OnPropertyChanged(() => fzChecked);
            }
        }

        public bool mxChecked
        {
            get { return Properties.ConverterSettings.Default.MxNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.MxNotFixed = value;
                OnPropertyChanged(() => mxChecked);
            }
        }

        public bool myChecked
        {
            get { return Properties.ConverterSettings.Default.MyNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.MyNotFixed = value;
                OnPropertyChanged(() => myChecked);
            }
        }

        public bool mzChecked
        {
            get { return Properties.ConverterSettings.Default.MzNotFixed; }
            set
            {
                Properties.ConverterSettings.Default.MzNotFixed = value;
                OnPropertyChanged(() => mzChecked);
            }
        }

        /// <summary>
        /// The space and comma flags are stored separately, so both or neither may be set;
        /// GetSeperators decides which one wins.
        /// </summary>
        public bool spaceSeperatedChecked
        {
            get { return Properties.ConverterSettings.Default.SpaceSeperatedChecked; }
            set
            {
                Properties.ConverterSettings.Default.SpaceSeperatedChecked = value;
                OnPropertyChanged(() => spaceSeperatedChecked);
            }
        }

        public bool commaSeperatedChecked
        {
            get { return Properties.ConverterSettings.Default.CommaSeperatedChecked; }
            set
            {
                Properties.ConverterSettings.Default.CommaSeperatedChecked = value;
                OnPropertyChanged(() => commaSeperatedChecked);
            }
        }

        /// <summary>
        /// Space wins when it is checked, even if comma is also checked; in every other case,
        /// including when neither is checked, the result is a comma.
        /// </summary>
        public char[] GetSeperators()
        {
            char[] seperators;
            if (spaceSeperatedChecked)
            {
                seperators = new[] { ' ' };
            }
            else
            {
                seperators = new[] { ',' };
            }
            return seperators;
        }
    }
} // namespace
