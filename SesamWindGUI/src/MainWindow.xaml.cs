/*
 * Code-behind for the main WPF window. Each constructor builds a MainWindowViewModel, either empty
 * or from a project folder and file, makes it the DataContext, and restores the saved window
 * bounds. The event handlers pass tab switches, grid edits, keyboard shortcuts and selection
 * buttons to that view model, which holds the wave/wind combination collection. On closing, the
 * setup file is saved when the view model allows it, the window bounds go back to user settings,
 * the cloud client is closed and the application shuts down.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALDALOR.Sesam.Wind.CloudClient;
using FileHelper;
using log4net;
using SesamWindGUI.Properties;
using SesamWindGUI.ViewModel;
using SesamWindModel;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using ListBox = System.Windows.Controls.ListBox;
using DataGrid = System.Windows.Controls.DataGrid;
using System.Windows.Threading;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WindowPositionHelper;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// One logger for the class, keyed by the declaring type, so every message carries the
        /// MainWindow type name.
        /// </summary>
        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each constructor assigns this before DataContext, and every handler below dereferences
        /// it without a null check.
        /// </summary>
        public MainWindowViewModel ViewModel;

        public MainWindow()
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            InitializeComponent();
            Console.WriteLine(Screen.AllScreens.ToList());

            // Without a path argument the view model starts with no project loaded, and DOS mode
            // is off.
            ViewModel = new MainWindowViewModel {IsDosMode = false};

            DataContext = ViewModel;
            // Called after InitializeComponent, so the bounds set here replace any size given in
            // the XAML.
            GetWindowSizeAndPosition();
        }

        public MainWindow(string projectFolder)
        {
            // InitializeComponent is also inside the try, so any exception, from the view model or
            // from loading the window, falls back to an empty view model and the catch still sets
            // DataContext.
            try
            {
                Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
                InitializeComponent();
                Console.WriteLine(Screen.AllScreens.ToList());
                
                // The match is case-insensitive, so an argument ending in "xml" is taken as a file
                // path. For "C:\proj\Setup.xml" the folder is "C:\proj" and the file is
                // "Setup.xml". Any other argument is passed on as the folder alone.
                if (projectFolder.ToUpper().EndsWith("XML"))
                {
                    ViewModel = new MainWindowViewModel(Path.GetDirectoryName(projectFolder), Path.GetFileName(projectFolder), false);

                    Log.InfoFormat("Launched SesamWind with with folder {0} and filename {1}", Path.GetDirectoryName(projectFolder), Path.GetFileName(projectFolder));
                }
                else
                {
                    ViewModel = new MainWindowViewModel(projectFolder, false);

                    Log.InfoFormat("Launched SesamWind with with folder {0} and default filename SesamWindModel.xml", projectFolder);
                }

                DataContext = ViewModel;
                GetWindowSizeAndPosition();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                // The fallback matches the parameterless constructor, so the window still opens
                // when the given folder or file cannot be loaded.
                ViewModel = new MainWindowViewModel {IsDosMode = false};

                DataContext = ViewModel;
                GetWindowSizeAndPosition();
            }
        }

        public MainWindow(string projectFolder, string projectFile)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            InitializeComponent();
            Console.WriteLine(Screen.AllScreens.ToList());
            ViewModel = new MainWindowViewModel(projectFolder, projectFile, false);

            Log.InfoFormat("Launched SesamWind with with folder {0} and filename {1}", projectFolder, projectFile);

            DataContext = ViewModel;
            GetWindowSizeAndPosition();
        }

        public MainWindow(String projectFolder, string projectFile, bool newWorkspace)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            InitializeComponent();
            Console.WriteLine(Screen.AllScreens.ToList());
            // The newWorkspace flag reaches the view model as doNotSaveSetup, while the
            // create-and-test flag is always false here.
            ViewModel = new MainWindowViewModel(projectFolder, projectFile, isCreateAndTestOfNewWorkspace: false, doNotSaveSetup: newWorkspace);

            Log.InfoFormat("Launched SesamWind with with folder {0} and filename {1}", projectFolder, projectFile);

            DataContext = ViewModel;
            GetWindowSizeAndPosition();
        }

        /// <summary>
        /// Clamps the saved position and size against the primary screen through the
        /// TopLeftHeightWidth helpers. The Top and Left helpers take the screen and window sizes in
        /// different argument orders, so keep each call's order as it is.
        /// </summary>
        void GetWindowSizeAndPosition()
        {
            Top = TopLeftHeightWidth.SnapMainWindowTopValueInsideWindow(Properties.Settings.Default.MainWindowPositionTop, Properties.Settings.Default.MainWindowSizeHeight, SystemParameters.PrimaryScreenHeight);
            Left = TopLeftHeightWidth.SnapMainWindowLeftValueInsideWindow(Properties.Settings.Default.MainWindowPositionLeft, SystemParameters.PrimaryScreenWidth, Properties.Settings.Default.MainWindowSizeWidth);
            Height = TopLeftHeightWidth.GetMainWindowHeightValue(Properties.Settings.Default.MainWindowSizeHeight, SystemParameters.PrimaryScreenHeight);
            Width = TopLeftHeightWidth.GetMainWindowWidthValue(Properties.Settings.Default.MainWindowSizeWidth, SystemParameters.PrimaryScreenWidth);

            // Maximize is applied after the normal bounds are set, so restoring the window goes
            // back to the saved normal size and position.
            if (Properties.Settings.Default.MainWindowSizeMaximized)
            {
                WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Runs the save and persistence steps in a fixed order: the setup file, then the bounds,
        /// then closing the cloud client, then writing settings to disk, then shutting down.
        /// </summary>
        void WindowClosing(object sender, CancelEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            if (ViewModel.CanRunSaveSetUpFileCommand())
            {
                ViewModel.SaveSetUpFile();
            }

            // While maximized, Top, Left, Height and Width describe the maximized window.
            // RestoreBounds is saved instead, so the next launch gets the normal bounds and then
            // maximizes again through the flag.
            if (WindowState == WindowState.Maximized)
            {
                Properties.Settings.Default.MainWindowPositionTop = RestoreBounds.Top;
                Properties.Settings.Default.MainWindowPositionLeft = RestoreBounds.Left;
                Properties.Settings.Default.MainWindowSizeHeight = RestoreBounds.Height;
                Properties.Settings.Default.MainWindowSizeWidth = RestoreBounds.Width;
                Properties.Settings.Default.MainWindowSizeMaximized = true;
            }
            else
            {
                Properties.Settings.Default.MainWindowPositionTop = Top;
                Properties.Settings.Default.MainWindowPositionLeft = Left;
                Properties.Settings.Default.MainWindowSizeHeight = Height;
                Properties.Settings.Default.MainWindowSizeWidth = Width;
                Properties.Settings.Default.MainWindowSizeMaximized = false;
            }

            ViewModel.CloseCloudClient();

            // Settings are written only once, after every bounds field above has been set.
            Settings.Default.Save();
            // Shutdown ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Clicking the status line hides the list of installed applications.
        /// </summary>
        void Remove_StatusLine(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            ViewModel.ShowSesamApplicationsInstalled = Visibility.Collapsed;
        }

        /// <summary>
        /// Each validation-error handler only sets its view-model flag to true, and none of the
        /// handlers here reset it.
        /// </summary>
        void WindForceNode_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.WindForceNodeError = true;
        }

        void TimeIncrement_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.TimeIncrementError = true;
        }

        void Depth_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.DepthError = true;
        }

        void SeastateSimlength_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.SeastateSimlengthError = true;
        }

        void SmallestWavePeriod_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.SmallestWavePeriodError = true;
        }

        void TimeStep_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.TimeStepError = true;
        }

        /// <summary>
        /// Selection changed event for tab control. Update model from data grid if necessary.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // Leaving the combinations grid tab pushes any grid edits into the model, and entering
            // it refreshes its buttons. The "as TabItem" cast yields null for other item types,
            // which Equals treats as no match.
            if ((e.RemovedItems != null) && (e.RemovedItems.Count == 1) && Equals(e.RemovedItems[0] as TabItem, tabWaveWindCombinationsGrid))
            {
                ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid();
            }

            if ((e.AddedItems != null) && (e.AddedItems.Count == 1) && Equals(e.AddedItems[0] as TabItem, tabWaveWindCombinationsGrid))
            {
                ViewModel.UpdateButtonsOnWaveWindCombinationTab();
            }
        }

        void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // Only an exact Ctrl+V counts, so Ctrl+Shift+V does not. Marking the event handled
            // stops the DataGrid from also running its own paste.
            if ((e.Key == Key.V) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                ViewModel.PasteFromClipboardToWaveWindCombinationGrid();
                e.Handled = true;
            }
        }

        void MainWindow_OnKeyDown(object sender, KeyEventArgs e)
        {

            // Exact Control only, so these shortcuts do not fire with Shift or Alt held. Each one
            // first checks the view model's matching CanRun method, the same gate its command
            // uses.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.N:
                        if (ViewModel.CanRunCreateNewProjectCommand())
                        {
                            ViewModel.CreateNewProject();
                        }
                        break;
                    case Key.O:
                        if (ViewModel.CanRunOpenProjectFolderCommand())
                        {
                            ViewModel.OpenProjectFile();
                        }
                        break;
                    case Key.S:
                        if (ViewModel.CanRunSaveSetUpFileCommand())
                        {
                            ViewModel.SaveSetUpFile();
                        }
                        break;
                    case Key.Z:
                        if (ViewModel.CanRunUndoDeleteWaveWindCombinationsCommand())
                        {
                            ViewModel.UndoDeleteWaveWindCombinations();
                        }
                        break;

                    // Ctrl+1, Ctrl+2 and Ctrl+3 select tab indices 0, 1 and 2. They use the
                    // top-row digit keys, not the numeric keypad.
                    case Key.D1:
                        if (TabControl1.SelectedIndex != 0)
                        {
                            TabControl1.SelectedIndex = 0;
                        }
                        break;
                    case Key.D2:
                        if (TabControl1.SelectedIndex != 1)
                        {
                            TabControl1.SelectedIndex = 1;
                        }
                        break;

                    case Key.D3:
                        if (TabControl1.SelectedIndex != 2)
                        {
                            TabControl1.SelectedIndex = 2;
                        }
                        break;
                    default:
                        break;
                }
            }
            
            // A separate check because its modifier set differs. Ctrl+Shift+Alt+R with the left
            // mouse button held toggles developer mode and reports the new state in the status
            // line.
            if (Keyboard.Modifiers == (ModifierKeys.Shift | ModifierKeys.Control | ModifierKeys.Alt) && e.Key == Key.R && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (ViewModel.DeveloperModeEnabled == Visibility.Collapsed)
                {
                    ViewModel.DeveloperModeEnabled = Visibility.Visible;
                    ViewModel.ActualStatus = "Developer mode enabled.";
                }
                else
                {
                    ViewModel.DeveloperModeEnabled = Visibility.Collapsed;
                    ViewModel.ActualStatus = "Developer mode disabled";
                }
            }
        }

        /// <summary>
        /// Short cut to past from clipboard and import to data grid on paste.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DataGrid_Paste(object sender, RoutedEventArgs args)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            ViewModel.PasteFromClipboardToWaveWindCombinationGrid();
        }

        /// <summary>
        /// Reaction of edit end event of data grid.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // RowEditEnding fires before the row's values are committed. Queuing the model update
            // at Background priority lets the commit finish first, so the model reads the edited
            // values.
            Dispatcher.BeginInvoke((Action)
                                   (() => ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid()),
                                   DispatcherPriority.Background);
        }

        /// <summary>
        /// Re-entrancy guard: CommitEdit on the row raises CellEditEnding again, and without this
        /// flag the handler would recurse.
        /// </summary>
        private bool isManualEditCommit;

        /// <summary>
        /// Commits the whole row whenever a cell edit ends, so a single cell change ends the row
        /// edit. That raises RowEditEnding, which then updates the model.
        /// </summary>
        private void DgWaveWindCombinations_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (!isManualEditCommit)
            {
                isManualEditCommit = true;
                var grid = (DataGrid)sender;
                grid.CommitEdit(DataGridEditingUnit.Row, true);
                isManualEditCommit = false;
            }
        }

        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // A single added item that is not a combination gets a new combination created, added
            // to the grid and selected.
            if (e.AddedItems.Count == 1)
            {
                if (!(e.AddedItems[0] is SesamWindExtensionSetUpWaveWindCombination))
                {
                    var waveWindCombination = MainWindowViewModel.GetNewWaveWindCombination();
                    ViewModel.AddNewRowToDataGrid(waveWindCombination);
                    ViewModel.SelectedWaveWindCombination = waveWindCombination;
                }
            }
            else
            {
                // With zero or several added items, the selected combination becomes a fresh one
                // that is not added to the grid.
                var waveWindCombination = MainWindowViewModel.GetNewWaveWindCombination();
                ViewModel.SelectedWaveWindCombination = waveWindCombination;
            }
        }

        private void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedRows();
        }

        private void DeleteSelectedRows()
        {
            // The rows are gathered first because removing them from WaveWindCombinations while
            // looping over SelectedItems would change the selection being enumerated.
            var rowsToDelete = new List<SesamWindExtensionSetUpWaveWindCombination>();

            foreach (SesamWindExtensionSetUpWaveWindCombination waveWindCombination in dgWaveWindCombinations.SelectedItems)
            {
                // Delete result folder
                ViewModel.DeleteWaveWindCombinationFolder(waveWindCombination.UniqueId);
                // The result folder for each row is deleted before any row leaves the collection.
                rowsToDelete.Add(waveWindCombination);
            }

            foreach (var waveWindCombination in rowsToDelete)
            {
                ViewModel.WaveWindCombinations.Remove(waveWindCombination);
            }
            // The model is synced once, after all removals. The status text points to the Ctrl+Z
            // handler, which calls UndoDeleteWaveWindCombinations.
            ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid();

            ViewModel.ActualStatus = string.Format("Deleted {0} wave/wind combinations. Use Ctrl-Z to undo delete.", rowsToDelete.Count);
        }

        void btnSelectSelected_Click(object sender, RoutedEventArgs e)
        {
            // Sets the combination's own Selected flag on each highlighted grid row. This flag is
            // separate from the grid's row highlight.
            foreach (Object item in dgWaveWindCombinations.SelectedItems)
            {
                var waveWindCombination = (SesamWindExtensionSetUpWaveWindCombination) item;
                waveWindCombination.Selected = true;
            }
        }

        void btnUnselectSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (Object item in dgWaveWindCombinations.SelectedItems)
            {
                var waveWindCombination = (SesamWindExtensionSetUpWaveWindCombination) item;
                waveWindCombination.Selected = false;
            }
        }

        void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsSelected(true);
        }

        void btnSelectAllWithResults_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsWithResultsSelected(true);
        }

        void btnSelectNext10UnselectedWithoutResults_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetNext10UnselectedWithoutResultsToSelected();
        }

        /// <summary>
        /// Same view-model call as the "with results" button, with false instead of true.
        /// </summary>
        void btnSelectAllWithoutResults_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsWithResultsSelected(false);
        }

        void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsSelected(false);
        }
        /// <summary>
        /// These two menu handlers pass true and false to the same wind-file selection call.
        /// </summary>
        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsWithWindFileSelected(true);
        }

        void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsWithWindFileSelected(false);
        }
      

        private void recentWorkspace_Click(object sender, RoutedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            // OriginalSource is used rather than sender, so the handler acts on the submenu item
            // that was actually clicked. Any source that is not a MenuItem is ignored.
            var menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            // The current setup is saved before switching, even when the target file then turns
            // out not to exist.
            ViewModel.SaveSetUpFile();
            var path = menuItem.Header as string;
            // A header with no directory separator is taken as a name inside the current project
            // folder, for example "Run2.xml" becomes ProjectFolderPath\Run2.xml.
            if (!path.Contains(Path.DirectorySeparatorChar))
                path = Path.Combine(ViewModel.ProjectFolderPath, path);
            // A missing file is skipped silently, and the current project stays open.
            if(File.Exists(path))
                ViewModel.OpenProject(path);
        }

        private void CtrlCCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies the selected list entry's ToString text, and does nothing when no entry is
            // selected.
            object targetListBox = ((ListBox)sender).SelectedItem;
            if (targetListBox != null)
                Clipboard.SetText(targetListBox.ToString());
        }

        private void CtrlCCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The copy command is always enabled, and the Executed handler handles the case with
            // no selection.
            e.CanExecute = true;
        }

        /// <summary>
        /// The finalizer releases the project folder through FileHelper only when the garbage
        /// collector runs it, so the release time is not deterministic.
        /// </summary>
        ~MainWindow()
        {
            FileHelper.FileHelper.ReleaseProject(ViewModel.ProjectFolderPath);
        }
    }
}
