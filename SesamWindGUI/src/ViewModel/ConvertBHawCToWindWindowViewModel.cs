/*
 * Backs a window that turns BHawC result files into wind files. A chosen source folder is scanned
 * for .dat files, each file is paired with a .sel file of the same path, and each file gets a list
 * item with a status text and a selection flag. The selected items are then converted one at a
 * time on thread-pool tasks, and each result is written into ProjectFolderPath under the name from
 * BHawCToWind.Converter.GenerateWindFileName. IsConvertingToWind disables every command while a
 * run is active, and two counters drive a progress bar. Each status message is timestamped and
 * pushed onto the top of a shared status list, and the source folder and six user-defined channel
 * numbers are saved in application settings on every change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using log4net;
using Logger;

using DelegateCommand     = GALDALOR.BRIX.Explorer.DelegateCommand;
using MessageBox          = System.Windows.MessageBox;
using NotifyPropertyChangedBase = GALDALOR.BRIX.Explorer.NotifyPropertyChangedBase;

namespace SesamWindGUI.ViewModel
{
  public class ConvertBHawCToWindWindowViewModel : NotifyPropertyChangedBase
  {
    private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private bool _propertyIsConvertingToWind;

    /// <summary>
    /// Set true for the whole of a ConvertBHawCFile run; every can-run method of this class returns
    /// false while it is set.
    /// </summary>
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

        // Conversion is finished update 'ConvertBHawCFile' button.
        OnPropertyChanged(() => IsConvertingToWind);
        OnPropertyChanged(() => ConvertBHawCFileCommand);
      }
    }

    private bool _propertyBHawCFileSelected;
    private string PropertyActualStatus;
    private bool PropertyManualChannelInput;
    private string _prpoertyBHawCFolder;

    /// <summary>
    /// Full paths of the top-level .dat files found by the last scan; replaced on each call to
    /// FindBHawCFilesInfolder.
    /// </summary>
    private List<string> BHawCFiles = new List<string>();

    /// <summary>
    /// Created lazily by the ListOfBHawCToBeConverted getter and then kept; the setter refills this
    /// same instance instead of replacing it.
    /// </summary>
    private ObservableCollection<BHawCFileListItem> PropertyListOfBHawCFilesToBeConverted;

    private string PropertyProjectFolderPath;

    private int PropertyNumberOfWindFilesConverted;
    private int PropertyNumberOfWindFilesToConvert;
    /// <summary>
    /// Never reassigned to a new instance, because the ActualStatusList setter inserts into this
    /// one, so views bound to it keep seeing new entries.
    /// </summary>
    private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();
    private List<StructureWithResults.StructureWithResultsBeamMaterial> PropertyMaterials;

    public ConvertBHawCToWindWindowViewModel(string projectFolderPath)
    {
      IsConvertingToWind = false;

      // Progress starts at 0 of 1, so the bar has a non-zero maximum before any run.
      ResetProgressBars(1);

      try
      {
        Log.Info(MethodBase.GetCurrentMethod());

        // The commands are created before the paths are assigned, so they exist even if a later
        // step throws into the catch below.
        SelectSourceFolderCommand = new DelegateCommand(SelectSourceFolder, CanRunSelectSourceFolderCommand);
        ConvertBHawCFileCommand = new DelegateCommand(ConvertBHawCFile, CanRunConvertBHawCFileCommand);

        SelectAllBHawCFilesCommand = new DelegateCommand(SelectAllBHawCFiles, CanRunSelectAllBHawCFilesCommand);
        SelectNoneBHawCFilesCommand = new DelegateCommand(DeselectAllBladedFiles, CanRunSelectNoneBladedFilesCommand);

        ProjectFolderPath = projectFolderPath;

        // Assigning the saved folder runs the setter, which scans it only if it still exists;
        // ManualChannelInput is still false here, so channels are read from the .sel files.
        BHawCFolder = Properties.Settings.Default.LastUsedBHawCSourceFolder;
      }
      catch (Exception ex)
      {
        // Failures are only logged and printed, and construction still completes.
        Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
        Console.WriteLine(ex.ToString());
      }
    }

    public ICommand SelectSourceFolderCommand { get; private set; }

    public bool CanRunSelectSourceFolderCommand()
    {
      return !IsConvertingToWind;
    }

    public bool BHawCFileSelected
    {
      get { return _propertyBHawCFileSelected; }
      set
      {
        if (_propertyBHawCFileSelected == value)
        {
          return;
        }

        _propertyBHawCFileSelected = value;
        OnPropertyChanged(() => BHawCFileSelected);
      }
    }

    public void SelectSourceFolder()
    {
      FolderBrowserDialog openSourceFolderDialog = new FolderBrowserDialog();

      // The dialog opens on the current folder only when that folder still exists; on cancel
      // BHawCFolder is left unchanged, otherwise assigning it saves the choice and rescans.
      if (BHawCFolder != null && Directory.Exists(BHawCFolder))
      {
        openSourceFolderDialog.SelectedPath = BHawCFolder;
      }

      if (openSourceFolderDialog.ShowDialog() == DialogResult.OK)
      {
        BHawCFolder = openSourceFolderDialog.SelectedPath;
      }
    }

    public ICommand SelectAllBHawCFilesCommand { get; private set; }

    public bool CanRunSelectAllBHawCFilesCommand()
    {
      return !IsConvertingToWind;
    }

    public void SelectAllBHawCFiles()
    {
      foreach (BHawCFileListItem bhawcFile in ListOfBHawCToBeConverted)
      {
        // Only items whose status begins with "OK" are selected; the others, such as a .dat
        // without a .sel file, are explicitly set false, which also clears any earlier tick on
        // them.
        bhawcFile.IsSelected = bhawcFile.FileStatus != null && bhawcFile.FileStatus.StartsWith("OK");
      }

      // A change is raised for the whole list so bindings re-read the items after their flags were
      // set.
      OnPropertyChanged(() => ListOfBHawCToBeConverted);
    }
    
    public ICommand SelectNoneBHawCFilesCommand { get; private set; }

    public bool CanRunSelectNoneBladedFilesCommand()
    {
      return !IsConvertingToWind;
    }

    public void DeselectAllBladedFiles()
    {
      foreach (BHawCFileListItem bhawcFile in ListOfBHawCToBeConverted)
      {
        bhawcFile.IsSelected = false;
      }

      OnPropertyChanged(() => ListOfBHawCToBeConverted);
    }

    public string ActualStatus
    {
      get { return PropertyActualStatus; }
      set
      {
        DateTime timeNow = DateTime.Now;
        // At 09:05:03.007 this gives "09:05:03:7 | text"; milliseconds are not zero-padded.
        string statusWithTime = string.Format("{0:00}:{1:00}:{2:00}:{3} | {4}", timeNow.Hour, timeNow.Minute, timeNow.Second, timeNow.Millisecond, value);
        PropertyActualStatus = statusWithTime;
        // This does not replace the list: the ActualStatusList setter inserts this one entry at
        // the top of the existing collection.
        ActualStatusList = new ObservableCollection<string>() { statusWithTime };

        // If windows is not showing we still write to log file.
        Log.Info(value);

        OnPropertyChanged(() => ActualStatus);
      }
    }

    public bool ManualChannelInput
    {
      get { return PropertyManualChannelInput; }
      set 
      {
        if (PropertyManualChannelInput == value)
        {
          return;
        }

        PropertyManualChannelInput = value;
        // The folder is rescanned because each item's status text and default selection depend on
        // this flag; the rescan runs before the change is raised.
        FindBHawCFilesInfolder();
        
        OnPropertyChanged(() => ManualChannelInput);
      }
    }

    public ObservableCollection<string> ActualStatusList
    {
      get { return PropertyActualStatusList; }
      set 
      {
        ObservableCollection<string> oldStatusList = PropertyActualStatusList;

        // Each entry of the assigned collection is inserted at index 0 of the existing one, so the
        // newest entry is on top and a multi-entry value ends up reversed: [a, b] added onto [x]
        // gives [b, a, x].
        foreach (string newStatus in value)
        {
          oldStatusList.Insert(0, newStatus);
        }
        
        PropertyActualStatusList = oldStatusList;

        OnPropertyChanged(() => ActualStatusList); 
      }
    }

    public string BHawCFolder
    {
      get { return _prpoertyBHawCFolder; }
      set
      {
        // Directory.Exists is false for null or empty strings, so such values leave the folder
        // empty; the list from the previous scan is not cleared in that case.
        if (Directory.Exists(value))
        {
          // Only save if it is a valid path
          _prpoertyBHawCFolder = value;
          Properties.Settings.Default.LastUsedBHawCSourceFolder = value;
          Properties.Settings.Default.Save();

          // The scan reads BHawCFolder, so the field must already hold the new path when the scan
          // runs.
          FindBHawCFilesInfolder();
          BHawCFileSelected = true;
        }
        else
        {
          _prpoertyBHawCFolder = string.Empty;
        }

        OnPropertyChanged(() => BHawCFolder);
      }
    }

    public int UserDefinedFx
    {
      // Backed directly by application settings with no field, and read again from settings by
      // ConvertBHawCFile at conversion time.
      get { return Properties.Settings.Default.UserDefinedFx; }
      set 
      {
        if (Properties.Settings.Default.UserDefinedFx == value)
        {
          return;
        }

        // The equality test runs before clamping: with 0 stored, assigning -3 passes the test,
        // stores 0, saves and raises a change, so the view shows 0 again.
        Properties.Settings.Default.UserDefinedFx = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedFx);
      }
    }

    public int UserDefinedFy
    {
      // Second value of the user-defined channel tuple; it is clamped and saved the same way as
      // UserDefinedFx.
      get { return Properties.Settings.Default.UserDefinedFy; }
      set 
      { 
        if (Properties.Settings.Default.UserDefinedFy == value)
        {
          return;
        }

        Properties.Settings.Default.UserDefinedFy = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedFy);
      }
    }

    public int UserDefinedFz
    {
      // Third value of the user-defined channel tuple; negative input is stored as 0 and saved at
      // once.
      get { return Properties.Settings.Default.UserDefinedFz; }
      set 
      {
        if (Properties.Settings.Default.UserDefinedFz == value)
        {
          return;
        }

        Properties.Settings.Default.UserDefinedFz = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedFz);
      }
    }

    public int UserDefinedMx
    {
      // Fourth value of the user-defined channel tuple; it follows the same clamp-and-save rule.
      get { return Properties.Settings.Default.UserDefinedMx; }
      set 
      {
        if (Properties.Settings.Default.UserDefinedMx == value)
        {
          return;
        }

        Properties.Settings.Default.UserDefinedMx = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedMx);
      }
    }

    public int UserDefinedMy
    {
      // Fifth value of the user-defined channel tuple; it follows the same clamp-and-save rule.
      get { return Properties.Settings.Default.UserDefinedMy; }
      set        
      {
        if (Properties.Settings.Default.UserDefinedMy == value)
        {
          return;
        }

        Properties.Settings.Default.UserDefinedMy = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedMy);
      }
    }

    public int UserDefinedMz
    {
      // Sixth value of the user-defined channel tuple; it follows the same clamp-and-save rule.
      get { return Properties.Settings.Default.UserDefinedMz; }
      set 
      {
        if (Properties.Settings.Default.UserDefinedMz == value)
        {
          return;
        }

        Properties.Settings.Default.UserDefinedMz = value <= 0 ? 0 : value;
        Properties.Settings.Default.Save();

        OnPropertyChanged(() => UserDefinedMz);
      }
    }

    public ObservableCollection<BHawCFileListItem> ListOfBHawCToBeConverted
    {
      get
      {
        // The collection is created on first read, so the select and can-run methods never see
        // null.
        if (PropertyListOfBHawCFilesToBeConverted != null)
        {
          return PropertyListOfBHawCFilesToBeConverted;
        }

        PropertyListOfBHawCFilesToBeConverted = new ObservableCollection<BHawCFileListItem>();

        return PropertyListOfBHawCFilesToBeConverted;
      }
      set
      {
        if (PropertyListOfBHawCFilesToBeConverted == null)
        {
          PropertyListOfBHawCFilesToBeConverted = new ObservableCollection<BHawCFileListItem>();
        }

        // Items are copied into the existing collection rather than swapping instances, so views
        // bound to it stay attached; a null value throws in the foreach.
        PropertyListOfBHawCFilesToBeConverted.Clear();

        foreach (BHawCFileListItem bladedFile in value)
        {
          PropertyListOfBHawCFilesToBeConverted.Add(bladedFile);  
        }
        
        OnPropertyChanged(() => ListOfBHawCToBeConverted);
      }
    }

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
          // A folder that does not exist is stored as an empty string, and ConvertBHawCFile
          // combines output names with whatever is stored here.
          PropertyProjectFolderPath = string.Empty;
        }

        OnPropertyChanged(() => ProjectFolderPath);
      }
    }

    public int NumberOfWindFilesConverted
    {
      // Incremented once per processed file, whether the conversion succeeded or failed, so after
      // a run it equals NumberOfWindFilesToConvert.
      get { return PropertyNumberOfWindFilesConverted; }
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
      get { return PropertyNumberOfWindFilesToConvert; }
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

    public List<StructureWithResults.StructureWithResultsBeamMaterial> Materials
    {
      get { return PropertyMaterials; }
      set
      {
        PropertyMaterials = value;
        OnPropertyChanged(() => Materials);
      }
    }

    // Executes Convert-BHawC-file
    public ICommand ConvertBHawCFileCommand { get; private set; }

    // Checks if one or more bhawc files are selected
    public bool CanRunConvertBHawCFileCommand()
    {
      // A running conversion disables the command regardless of the current selection.
      if (IsConvertingToWind)
      {
        return false;
      }

      return ListOfBHawCToBeConverted.Where(x => x.IsSelected).ToList().Count > 0;
    }

    public async void ConvertBHawCFile()
    {
      // The flag is set first, so every command reports it cannot run while files are being
      // converted.
      IsConvertingToWind = true;

      // The selected names are copied up front, so changes to the list or its selection during the
      // run do not change which files are processed.
      List<string> bhawcFiles       = ListOfBHawCToBeConverted.Where(x => x.IsSelected).Select(x => x.FileName).ToList();
      string actualStatus = string.Format("Converting {0} file(s) -----------------------------------------", bhawcFiles.Count);
      ActualStatus = actualStatus;

      // For example, 3 selected files give a bar at 0 of 3 that rises by one after each file to 3
      // of 3.
      ResetProgressBars(bhawcFiles.Count);

      foreach (string bhawcFile in bhawcFiles)
      {
        try
        {
          // Files are converted one after another, each one awaited; ManualChannelInput and the
          // six channel numbers are read again on each iteration, in the order Fx, Fy, Fz, Mx, My,
          // Mz.
          string status = await ConvertAsync(bhawcFile, 
                                             Path.Combine(ProjectFolderPath, BHawCToWind.Converter.GenerateWindFileName(bhawcFile)), 
                                             ManualChannelInput, 
                                             new Tuple<int, int, int, int, int, int>(Properties.Settings.Default.UserDefinedFx, 
                                                                                     Properties.Settings.Default.UserDefinedFy, 
                                                                                     Properties.Settings.Default.UserDefinedFz, 
                                                                                     Properties.Settings.Default.UserDefinedMx,
                                                                                     Properties.Settings.Default.UserDefinedMy,
                                                                                     Properties.Settings.Default.UserDefinedMz));

          // ConvertAsync reports converter failures as returned text instead of throwing, so this
          // line also shows error messages.
          ActualStatus = status;

          NumberOfWindFilesConverted += 1;
        }
        catch (Exception ex)
        {
          // This catch covers failures while the arguments are built, such as GenerateWindFileName
          // or Path.Combine throwing; the file still counts as processed and the loop moves on to
          // the next one.
          ActualStatus = string.Format("Could not convert {0} | Exception: {1}", bhawcFile, ex); 
          NumberOfWindFilesConverted += 1;
        }
      }

      // Clearing the flag after the loop makes the commands usable again.
      IsConvertingToWind = false;
    }

    /// <summary>
    /// Runs the converter on a thread-pool task so the caller's thread is not blocked; the tuple
    /// overload is used only when userDefinedChannels is true, otherwise the two-argument overload
    /// runs and the tuple is ignored, and the converter's returned string becomes the status text.
    /// </summary>
    public static async Task<string> ConvertAsync(string bhawcFile, string windFile, bool userDefinedChannels, Tuple<int, int, int, int, int, int> userDefinedChannelsList)
    {
      try
      {
        if (userDefinedChannels)
        {
          return await Task.Run(() => BHawCToWind.Converter.Convert(bhawcFile, windFile, userDefinedChannelsList));
        }
        else
        {
          return await Task.Run(() => BHawCToWind.Converter.Convert(bhawcFile, windFile));
        }
      }
      catch (Exception ex)
      {
        // Any exception, including one raised inside the task and rethrown by the await, is turned
        // into a status string instead of propagating.
        return string.Format("Could not convert {0} | Exception: {1}", bhawcFile, ex);
      }
    } 

    public void ResetProgressBars(int maxValue)
    {
      // Callers pass the number of files about to be processed, or 1 at construction; the count is
      // then reset to 0.
      NumberOfWindFilesToConvert = maxValue;
      NumberOfWindFilesConverted = 0;
    }

    public void FindBHawCFilesInfolder()
    {
      // Rebuilds the list from BHawCFolder: each top-level .dat file gets one item, whose status
      // and initial selection depend on whether a .sel file with the same path exists and on
      // ManualChannelInput.
      try
      {
        // Clear previously found bhawc files
        BHawCFiles.Clear();

        ObservableCollection<BHawCFileListItem> bhawcFiles = new ObservableCollection<BHawCFileListItem>();
        // If BHawCFolder is empty, GetFiles throws; the catch below only logs the error, and the
        // displayed list keeps its previous items.
        BHawCFiles = Directory.GetFiles(BHawCFolder, "*.dat", SearchOption.TopDirectoryOnly).ToList();
        List<string> selFiles      = Directory.GetFiles(BHawCFolder, "*.sel", SearchOption.TopDirectoryOnly).ToList();

        foreach (string bhawcFile in BHawCFiles)
        {
          // Found corresponding sel file to bhawc file. 
          if (selFiles.Contains(bhawcFile.Replace(".dat", ".sel")))
          {
            // If manual input is OK then we must not look for Fx, Fy etc. in the sel file
            if (ManualChannelInput)
            {
              // With manual channels the .sel file is not read at all, and the item is marked
              // ready and selected.
              bhawcFiles.Add(new BHawCFileListItem() { FileName = bhawcFile, FileStatus = "OK with user defined channels.", IsSelected = true });
              continue;
            }

            // Got both DAT and SEL, map DAT-file with Wind.
            Tuple<int, int, int, int, int, int> channels = BHawCToWind.Converter.GetChannels(bhawcFile.Replace(".dat", ".sel"));

            // Tuple equality compares values, so a result of six zeros counts as no channels
            // found, the same as null; such items are listed but not selected.
            if (channels == null || Equals(channels, new Tuple<int, int, int, int, int, int>(0, 0, 0, 0, 0, 0)))
            {
              bhawcFiles.Add(new BHawCFileListItem() { FileName = bhawcFile, FileStatus = "Cannot find Fx, Fy, Fz, Mx, My and Mz channels in .sel file", IsSelected = false });
            }
            else
            {
              // Channels (1, 2, 3, 4, 5, 6) give the status "OK Channels: Fx: 1, Fy: 2, Fz: 3, Mx:
              // 4, My: 5, Mz: 6"; the leading "OK" is what lets SelectAllBHawCFiles pick the item.
              bhawcFiles.Add(new BHawCFileListItem() { FileName   = bhawcFile
                                                     , FileStatus = string.Format("OK Channels: Fx: {0}, Fy: {1}, Fz: {2}, Mx: {3}, My: {4}, Mz: {5}",
                                                                                   channels.Item1,
                                                                                   channels.Item2,
                                                                                   channels.Item3,
                                                                                   channels.Item4,
                                                                                   channels.Item5,
                                                                                   channels.Item6) 
                                                     , IsSelected = true });
            }
          }
          // Do not have corresponding sel file
          else
          {
            // If manual input is OK then corresponding sel file is not needed
            if (ManualChannelInput)
            {
              // Without a .sel file the item is usable only because the user-defined channels
              // replace the ones that file would supply.
              bhawcFiles.Add(new BHawCFileListItem() { FileName = bhawcFile, FileStatus = "OK, no corresponding .sel file, but using user defined channels.", IsSelected = true });
              continue;
            }

            // Without a .sel file and without manual channels, the item is shown unselected, and
            // its status does not start with "OK", so SelectAllBHawCFiles skips it.
            bhawcFiles.Add(new BHawCFileListItem() { FileName = bhawcFile, FileStatus = "No corresponding .sel file", IsSelected = false });
          }
        }

        // The setter copies these items into the bound collection rather than swapping instances.
        ListOfBHawCToBeConverted = bhawcFiles;
      }
      catch (Exception ex)
      {
        Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
        Console.WriteLine(ex);
      }
    }
  }
}
