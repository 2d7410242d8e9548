/*
 * Hosts the main window. Each constructor builds a MainWindowViewModel for an optional project
 * folder and file, makes it the data context and restores the saved window geometry from Settings.
 * Event handlers pass keyboard shortcuts, tab switches, validation errors and wave/wind
 * combination grid edits, pastes, selections and deletions on to that view model. On close it
 * saves the setup file when allowed, stores window bounds, closes the cloud client, saves settings
 * and shuts the application down. The finalizer releases the project folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using log4net.Appender;
using SesamWindGUI.Properties;
using SesamWindGUI.ViewModel;
using SesamWindModel;
using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The same instance is assigned to DataContext, so XAML bindings and the handlers below
        /// share one view model state.
        /// </summary>
        public MainWindowViewModel ViewModel;
        /// <summary>
        /// Guards DgWaveWindCombinations_OnCellEditEnding against re-entry: committing the row from
        /// inside a cell edit ending raises that event again, and this flag makes the nested call
        /// return without committing.
        /// </summary>
        private bool isManualEditCommit;
        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public MainWindow()
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            InitializeComponent();

            var screens = System.Windows.Forms.Screen.AllScreens.ToList();
            // The screen list is only written to the console; nothing below uses it.
            Console.WriteLine(screens);

            // No project folder is given here, so the view model starts empty, with IsDosMode off
            // through the initializer.
            ViewModel = new MainWindowViewModel() { IsDosMode = false };
            DataContext = ViewModel;

            // Must come after ViewModel is assigned, because the size and position helpers are
            // view model methods.
            GetWindowSizeAndPosition();
        }

        public MainWindow(string projectFolder)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            InitializeComponent();

            var screens = System.Windows.Forms.Screen.AllScreens.ToList();
            Console.WriteLine(screens);

            ViewModel = new MainWindowViewModel(projectFolder, false);

            Log.InfoFormat("Launched SesamWind with with folder {0} and default filename SesamWindModel.xml", projectFolder);

            DataContext = ViewModel;

            GetWindowSizeAndPosition();
        }

        public MainWindow(string projectFolder, string projectFile)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            InitializeComponent();

            var screens = System.Windows.Forms.Screen.AllScreens.ToList();
            Console.WriteLine(screens);

            ViewModel = new MainWindowViewModel(projectFolder, projectFile, false);

            Log.InfoFormat("Launched SesamWind with with folder {0} and filename {1}", projectFolder, projectFile);

            DataContext = ViewModel;

            GetWindowSizeAndPosition();
        }

        public MainWindow(string projectFolder, string projectFile, bool newWorkspace)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            InitializeComponent();

            var screens = System.Windows.Forms.Screen.AllScreens.ToList();
            Console.WriteLine(screens);

            // Same as the two-argument overload, but newWorkspace is also passed to the view
            // model.
            ViewModel = new MainWindowViewModel(projectFolder, projectFile, false, newWorkspace);

            Log.InfoFormat("Launched SesamWind with with folder {0} and filename {1}", projectFolder, projectFile);

            DataContext = ViewModel;

            GetWindowSizeAndPosition();
        }

        /// <summary>
        /// Each saved value goes through a view model helper together with the primary screen's
        /// size. Top and Left also get the saved height and width, so the helper can take the
        /// window's extent into account. Maximized is applied last, after the normal bounds are
        /// set, so un-maximizing falls back to those bounds.
        /// </summary>
        private void GetWindowSizeAndPosition()
        {
            Top = ViewModel.SnapMainWindowTopValueInsideWindow(Settings.Default.MainWindowPositionTop, SystemParameters.PrimaryScreenHeight, Settings.Default.MainWindowSizeHeight);
            Left = ViewModel.SnapMainWindowLeftValueInsideWindow(Settings.Default.MainWindowPositionLeft, SystemParameters.PrimaryScreenWidth, Settings.Default.MainWindowSizeWidth);
            Height = ViewModel.GetMainWindowHeightValue(Settings.Default.MainWindowSizeHeight, SystemParameters.PrimaryScreenHeight);
            Width = ViewModel.GetMainWindowWidthValue(Settings.Default.MainWindowSizeWidth, SystemParameters.PrimaryScreenWidth);

            if (Settings.Default.MainWindowSizeMaximized == true)
                WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Order matters: the setup file and the window bounds are written before
        /// Settings.Default.Save, and Shutdown comes last, so everything is stored before the
        /// application exits.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            //Save settings when we close the application
            if (ViewModel.CanRunSaveSetUpFileCommand())
            {
                ViewModel.SaveSetUpFile();
            }

            // Store size and position of main window
            if (WindowState == WindowState.Maximized)
            {
                // While maximized, Top, Left, Height and Width describe the full-screen window, so
                // RestoreBounds is stored instead. The next launch sets these normal bounds and
                // then maximizes again in GetWindowSizeAndPosition.
                Settings.Default.MainWindowPositionTop = RestoreBounds.Top;
                Settings.Default.MainWindowPositionLeft = RestoreBounds.Left;
                Settings.Default.MainWindowSizeHeight = RestoreBounds.Height;
                Settings.Default.MainWindowSizeWidth = RestoreBounds.Width;
                Settings.Default.MainWindowSizeMaximized = true;
            }
            else
            {
                Settings.Default.MainWindowPositionTop = Top;
                Settings.Default.MainWindowPositionLeft = Left;
                Settings.Default.MainWindowSizeHeight = Height;
                Settings.Default.MainWindowSizeWidth = Width;
                Settings.Default.MainWindowSizeMaximized = false;
            }

            ViewModel.CloseCloudClient();

            Settings.Default.Save();
            // Shutdown ends the whole application, including any other windows still open.
            Application.Current.Shutdown();
        }

        private void Remove_StatusLine(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Hides the line listing installed Sesam applications by collapsing its bound
            // visibility.
            ViewModel.ShowSesamApplicationsInstalled = Visibility.Collapsed;
        }

        /// <summary>
        /// Each *_Error handler sets its view model flag when binding validation on the matching
        /// input raises an error; none of the handlers in this class clears a flag.
        /// </summary>
        private void WindForceNode_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.WindForceNodeError = true;
        }

        private void TimeIncrement_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.TimeIncrementError = true;
        }

        private void Depth_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.DepthError = true;
        }

        private void SeastateSimlength_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.SeastateSimlengthError = true;
        }

        private void SmallestWavePeriod_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.SmallestWavePeriodError = true;
        }

        private void TimeStep_Error(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.TimeStepError = true;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // Only single-item changes are handled; the left tab is checked before the entered
            // tab, so grid edits reach the model before the next tab uses it.
            if (e.RemovedItems != null && e.RemovedItems.Count == 1)
            {
                // Uses "as" rather than a cast: SelectionChanged raised by a grid or list inside a
                // tab bubbles up here, its items are not TabItems, so they become null and match
                // neither tab.
                TabItem removedItem = e.RemovedItems[0] as TabItem;

                if (removedItem == tabWaveWindCombinationsGrid)
                {
                    // Leaving the combinations tab copies the grid's rows back into the model.
                    ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid();
                }
            }
            if (e.AddedItems != null && e.AddedItems.Count == 1)
            {
                TabItem addedItem = e.AddedItems[0] as TabItem;

                if (addedItem == tabWaveWindCombinationsGrid)
                {
                    // Entering the combinations tab refreshes the state of its buttons.
                    ViewModel.UpdateButtonsOnWaveWindCombinationTab();
                }
            }
        }

        private void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // The modifiers must be exactly Control, so Ctrl+Shift+V is not caught here.
            if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                ViewModel.PasteFromClipboardToWaveWindCombinationGrid();
                // Marks the key as handled so the grid does not also process the paste.
                e.Handled = true;
            }
        }

        private void MainWindow_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Requires exactly Control. Each shortcut runs only if its CanRun check allows it,
            // which mirrors the matching command's availability.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.N:  // ctrl-n
                        {
                            if (ViewModel.CanRunCreateNewProjectCommand())
                            {
                                ViewModel.CreateNewProject();
                            }
                            break;
                        }
                    case Key.O: // ctrl-o
                        {
                            if (ViewModel.CanRunOpenProjectFolderCommand())
                            {
                                // Ctrl+O is gated by CanRunOpenProjectFolderCommand but calls
                                // OpenProjectFile.
                                ViewModel.OpenProjectFile();
                            }
                            break;
                        }
                    case Key.S: // ctrl-s
                        {
                            if (ViewModel.CanRunSaveSetUpFileCommand())
                            {
                                ViewModel.SaveSetUpFile();
                            }
                            break;
                        }
                    case Key.Z: // ctrl-z
                        {
                            if (ViewModel.CanRunUndoDeleteWaveWindCombinationsCommand())
                            {
                                ViewModel.UndoDeleteWaveWindCombinations();
                            }
                            break;
                        }
                }
            }

            // A hidden toggle: Ctrl+Alt+Shift+R with the left mouse button held switches developer
            // mode on or off and reports the change in the status line.
            if (Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.R && Mouse.LeftButton == MouseButtonState.Pressed)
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

        private void DataGrid_Paste(object sender, RoutedEventArgs args)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // Reached through the routed paste command, for example from a menu; it uses the same
            // view model method as the Ctrl+V path above.
            ViewModel.PasteFromClipboardToWaveWindCombinationGrid();
        }

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            // At RowEditEnding the row's values are not yet committed to the bound item. Queuing
            // the update at Background priority lets the commit finish first, so the model copy
            // sees the edited values.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void DgWaveWindCombinations_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Commits the whole row whenever a cell edit ends, so each cell change reaches
            // RowEditEnding and the model. CommitEdit raises CellEditEnding again; the flag is
            // already true then, so the nested call does nothing.
            if (!isManualEditCommit)
            {
                isManualEditCommit = true;
                DataGrid grid = (DataGrid)sender;
                grid.CommitEdit(DataGridEditingUnit.Row, true);
                isManualEditCommit = false;
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            if (e.AddedItems.Count == 1)
            {
                // A single selected item that is not a combination is the grid's new-item
                // placeholder row: an empty combination is added and selected in its place.
                if (!(e.AddedItems[0] is SesamWindExtensionSetUpWaveWindCombination))
                {
                    var newRow = MainWindowViewModel.GetNewEmptyWaveWindCombination();
                    ViewModel.AddNewRowToDataGrid(newRow);
                    ViewModel.SelectedWaveWindCombination = newRow;
                }
            }
            else
            {
                // Zero or several added items, for example Ctrl+A over five rows, select a fresh
                // combination from GetNewWaveWindCombination instead of any grid row.
                var newWaveWindCombination = MainWindowViewModel.GetNewWaveWindCombination();
                ViewModel.SelectedWaveWindCombination = newWaveWindCombination;
            }
        }

        private void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedRows();
        }

        private void DeleteSelectedRows()
        {
            // Works in two passes: removing rows from WaveWindCombinations while looping over
            // SelectedItems would change the selection being enumerated.
            var rowsToDelete = new List<SesamWindExtensionSetUpWaveWindCombination>();

            foreach (SesamWindExtensionSetUpWaveWindCombination comb in dgWaveWindCombinations.SelectedItems)
            {
                // Each combination's folder is deleted by UniqueId before its row is removed from
                // the collection.
                ViewModel.DeleteWaveWindCombinationFolder(comb.UniqueId);
                rowsToDelete.Add(comb);
            }

            foreach (SesamWindExtensionSetUpWaveWindCombination row in rowsToDelete)
            {
                ViewModel.WaveWindCombinations.Remove(row);
            }

            // Writes the reduced grid to the model. The status line points to Ctrl+Z, which
            // MainWindow_OnKeyDown sends to UndoDeleteWaveWindCombinations.
            ViewModel.UpdateModelWithWaveWindCombinationPartFromGrid();
            ViewModel.ActualStatus = string.Format("Deleted {0} wave/wind combinations. Use Ctrl-Z to undo delete.", rowsToDelete.Count);
        }

        private void btnSelectSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (SesamWindExtensionSetUpWaveWindCombination comb in dgWaveWindCombinations.SelectedItems)
            {
                // Sets each combination's own Selected property for the highlighted grid rows;
                // this differs from the grid's row selection itself.
                comb.Selected = true;
            }
        }

        private void btnUnselectSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (SesamWindExtensionSetUpWaveWindCombination comb in dgWaveWindCombinations.SelectedItems)
            {
                comb.Selected = false;
            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsSelected(true);
        }

        private void btnSelectAllWithResults_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsWithResultsSelected(true);
        }

        private void btnSelectNext10UnselectedWithoutResults_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetNext10UnselectedWithoutResultsToSelected();
        }

        private void btnSelectAllWithoutResults_Click(object sender, RoutedEventArgs e)
        {
            // Passes false to the "with results" helper; the view model decides what false
            // selects.
            ViewModel.SetAllWaveWindCombinationsWithResultsSelected(false);
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetAllWaveWindCombinationsSelected(false);
        }

        private void recentWorkspace_Click(object sender, RoutedEventArgs e)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null) return;

            // save previous settings before opening others
            ViewModel.SaveSetUpFile();

            // The menu item's header text is used as the workspace file name. The current setup is
            // saved before it is read, so the open project is stored even if no other project
            // opens.
            var fileName = menuItem.Header as string;

            // Headers without the platform path-list separator are combined with
            // ProjectFolderPath; Path.Combine returns the header unchanged if it is already
            // rooted.
            if (!fileName.Contains(System.IO.Path.PathSeparator))
            {
                fileName = System.IO.Path.Combine(ViewModel.ProjectFolderPath, fileName);
            }

            // A file that is not there is skipped silently; no error is shown.
            if (System.IO.File.Exists(fileName))
            {
                ViewModel.OpenProject(fileName);
            }
        }

        private void CtrlCCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The cast requires this command to be bound on a ListBox; with no selection nothing
            // is copied, otherwise the item's ToString text is copied.
            ListBox listBox = (ListBox)sender;
            object selectedItem = listBox.SelectedItem;
            if (selectedItem == null) return;
            Clipboard.SetText(selectedItem.ToString());
        }

        private void CtrlCCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // We can always copy, since we just copy the string value in the function above.
            e.CanExecute = true;
        }

        ~MainWindow()
        {
            // Runs on the finalizer thread whenever the garbage collector collects the window, not
            // at close, to release the project folder held through FileHelper.
            SesamWindGUI.ViewModel.FileHelper.ReleaseProject(ViewModel.ProjectFolderPath);
        }
    }
}
