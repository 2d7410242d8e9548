/*
 * Dialog that lets the user mark each project file to be added to or removed from the cloud and
 * the workspace. Checkbox clicks pass the row's file to the matching add or remove method on the
 * view model. The run button asks the view model to run the job, and the dialog closes with a true
 * result only if the view model says so. Ctrl+C copies the text of the selected list entry.
 */
using System.Collections.Specialized;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALDALOR.Sesam.Wind.CloudClient;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for AzureWindow.xaml
    /// </summary>
    public partial class AzureWindow
    {
        public AzureWindowViewModel AzureViewModel;
        public AzureWindow(SesamWindCloudClient cloudClient, string workspace, string login, SecureString password, 
            StringCollection requiredFiles)
        {
            InitializeComponent();
            AzureViewModel = new AzureWindowViewModel(cloudClient, workspace, requiredFiles, login, password);
            DataContext = AzureViewModel;
        }
        private void CloudCheckboxClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // Each checkbox's Tag carries the ProjectFile of its row, so one handler serves every
            // row.
            var projectFile = checkbox.Tag as ProjectFile;

            // IsChecked is nullable; an indeterminate (null) state counts as unchecked and leads
            // to removal.
            if (checkbox.IsChecked == true)
            {
                ((AzureWindowViewModel) DataContext).AddToCloud(projectFile);
            }
            else
            {
                ((AzureWindowViewModel) DataContext).RemoveFromCloud(projectFile);
            }
        }
        private void WorkspaceCheckboxClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var projectFile = checkbox.Tag as ProjectFile;

            if (checkbox.IsChecked == true)
            {
                ((AzureWindowViewModel)DataContext).AddToWorkspace(projectFile);
            }
            else
            {
                ((AzureWindowViewModel)DataContext).RemoveFromWorkspace(projectFile);
            }
        }
        private void CloseWindowAndReturnResult(object sender, RoutedEventArgs e)
        {
            AzureViewModel.RunProcessInCloudCommand();
            // When the flag is false, the dialog stays open and no result is set.
            if (AzureViewModel.CloseWindowOnExecute)
            {
                DialogResult = true;
                Close();
            }
        }
        private void CtrlCCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CtrlCCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command is expected on a ListBox; the clipboard gets the selected item's
            // ToString text.
            var lb = (ListBox)sender;
            var s = lb.SelectedItem;
            if (s != null)
                Clipboard.SetText(s.ToString());
        }                
    }

}
