/*
 * Backs a window that converts one Sesam FEM file into a Bladed project file. The source file
 * comes from an open-file dialog or from the last-used path in application settings, and it is
 * kept only while it exists on disk. ConvertBladedFiles writes a .prj file with the FEM file's
 * base name into ProjectFolderPath, running ConvertAll.ConvertFromFemToBladed on a thread-pool
 * task, and IsConverting disables both commands meanwhile. Progress and errors go to a timestamped
 * status list with the newest entry on top, and each message is also logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using FEMToBladed;
using log4net;
using Logger;

using DelegateCommand     = GALDALOR.BRIX.Explorer.DelegateCommand;
using MessageBox          = System.Windows.MessageBox;
using NotifyPropertyChangedBase = GALDALOR.BRIX.Explorer.NotifyPropertyChangedBase;

namespace SesamWindGUI.ViewModel
{
  public class ConvertSesamToBladedWindowViewModel : NotifyPropertyChangedBase
  {
    private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private bool _propertyIsConverting;
    public bool IsConverting
    {
      get { return _propertyIsConverting; }
      set
      {
        if (_propertyIsConverting == value)
        {
          return;
        }

        _propertyIsConverting = value;

        // Conversion is finished update 'ConvertBladedFile' button.
        OnPropertyChanged(() => IsConverting);
        OnPropertyChanged(() => ConvertBladedFileCommand);
        // Raising changes for both commands and both path properties lets bindings re-read them
        // when a run starts or ends.
        OnPropertyChanged(() => SelectSourceBladedFileCommand);
        OnPropertyChanged(() => ProjectFolderPath);
        OnPropertyChanged(() => SesamFEMFile);
      }
    }

    private bool PropertyBladedFileSelected;
    private List<string> PropertyInputFileInfo;
    private string PropertyActualStatus;

    private string _prpoertySesamFemFile;
    private string PropertyProjectFolderPath;

    private ObservableCollection<string> PropertyActualStatusList = new ObservableCollection<string>();

    public ConvertSesamToBladedWindowViewModel(string projectFolderPath)
    {
      try
      {
        Log.Info(MethodBase.GetCurrentMethod());

        // The commands are created before the paths are assigned, so they exist even if a later
        // assignment throws into the catch below.
        SelectSourceBladedFileCommand = new DelegateCommand(SelectSourceFile, CanRunSelectSourceBladedFileCommand);
        ConvertBladedFileCommand = new DelegateCommand(ConvertBladedFiles, CanRunConvertBladedFolderCommand);

        ProjectFolderPath = projectFolderPath;
        // The saved path goes through the setter, so a file deleted since it was saved leaves
        // SesamFEMFile empty and the convert command unavailable.
        SesamFEMFile = Properties.Settings.Default.LastUsedSesamToBladedFileFile;
      }
      catch (Exception ex)
      {
        Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
        Console.WriteLine(ex.ToString());
      }
    }

    public ICommand SelectSourceBladedFileCommand { get; private set; }

    public bool CanRunSelectSourceBladedFileCommand()
    {
      if (IsConverting)
      {
        return false;
      }
      return true;
    }

    public bool BladedFileSelected
    {
      get { return PropertyBladedFileSelected; }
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


    public void SelectSourceFile()
    {
      // The filter lists only .fem files whose name contains a T; cancelling the dialog leaves
      // SesamFEMFile unchanged.
      OpenFileDialog openSourceFileDialog = new OpenFileDialog()
      {
        Filter = "Sesam FEM file (.fem)|*T*.fem;",
        FilterIndex = 1
      };

      if (openSourceFileDialog.ShowDialog() == DialogResult.OK)
      {
        SesamFEMFile = openSourceFileDialog.FileName;
      }
    }

    // Executes Convert-Bladed-file
    public ICommand ConvertBladedFileCommand { get; private set; }

    // Checks if project folder exist
    public bool CanRunConvertBladedFolderCommand()
    {
      // An invalid ProjectFolderPath is stored as an empty string, for which Directory.Exists is
      // false, so the command stays disabled until a real folder is set.
      if (!Directory.Exists(ProjectFolderPath))
      {
        return false;
      }

      if (IsConverting)
      {
        return false;
      }

      return File.Exists(SesamFEMFile);
    }


    public async void ConvertBladedFiles()
    {
      // A FEM file named ModelT1.fem with project folder P gives P\ModelT1.prj; the path is built
      // before the flag is set.
      string bladedFile = Path.Combine(ProjectFolderPath, Path.ChangeExtension(Path.GetFileName(SesamFEMFile), "prj"));
      ActualStatus = string.Format("Converting : {0}", SesamFEMFile);

      IsConverting = true;

      try
      {
        // The conversion runs on a thread-pool task, and a converter exception is rethrown by the
        // await into the catch below.
        await Task.Run(() =>
                       {
                         ConvertAll.ConvertFromFemToBladed(SesamFEMFile, bladedFile);
                       });

        IsConverting = false;

        ActualStatus = string.Format("Converted to: {0}", bladedFile);
      }
      catch (Exception ex)
      {
        Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
        IsConverting = false;
        ActualStatus = string.Format("Conversion failed: {0}", ex.Message);
      }
      finally
      {
        // Clears the flag whatever happens in the try and catch blocks.
        IsConverting = false;
      }
    }

    public List<string> InputFileInfo
    {
      get { return PropertyInputFileInfo; }
      set
      {
        PropertyInputFileInfo = value;

        OnPropertyChanged(() => InputFileInfo);
      }
    }
    public string ActualStatus
    {
      get { return PropertyActualStatus; }
      set
      {
        DateTime date = DateTime.Now;
        // The format is the same as in the BHawC window: "14:02:09:45 | message", with
        // milliseconds not zero-padded.
        string statusWithTime = string.Format("{0:00}:{1:00}:{2:00}:{3} | {4}", date.Hour, date.Minute, date.Second, date.Millisecond, value);
        PropertyActualStatus = statusWithTime;
        ActualStatusList = new ObservableCollection<string>() { statusWithTime };

        // If windows is not showing we still write to log file.
        Log.Info(value);

        OnPropertyChanged(() => ActualStatus);
      }
    }

    public ObservableCollection<string> ActualStatusList
    {
      get { return PropertyActualStatusList; }
      set
      {
        ObservableCollection<string> oldStatusList = PropertyActualStatusList;

        foreach (string newStatus in value)
        {
          // Each entry is inserted at index 0 of the existing collection, so the newest entry is
          // on top and the bound instance never changes.
          oldStatusList.Insert(0, newStatus);
        }

        PropertyActualStatusList = oldStatusList;

        OnPropertyChanged(() => ActualStatusList);
      }
    }

    public string SesamFEMFile
    {
      get { return _prpoertySesamFemFile; }
      set
      {
        // Only an existing file is stored and saved; anything else becomes an empty string,
        // empties InputFileInfo in place when it is set, and clears BladedFileSelected.
        if (File.Exists(value))
        {
          // Only save if it is a valid path
          _prpoertySesamFemFile = value;
          Properties.Settings.Default.LastUsedSesamToBladedFileFile = value;
          Properties.Settings.Default.Save();

          BladedFileSelected = true;
        }
        else
        {
          if (InputFileInfo != null)
          {
            InputFileInfo.Clear();
          }
          _prpoertySesamFemFile = string.Empty;
          BladedFileSelected = false;
        }

        OnPropertyChanged(() => SesamFEMFile);
      }
    }

    public string ProjectFolderPath
    {
      get { return PropertyProjectFolderPath; }
      set
      {
        // A folder that does not exist is stored as an empty string, which
        // CanRunConvertBladedFolderCommand rejects.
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
  }
}
