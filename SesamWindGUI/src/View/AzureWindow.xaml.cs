/*
 * Hosts a dialog that builds an AzureWindowViewModel from the cloud client, workspace, credentials
 * and required-file list, and binds it as the data context. A checkbox click in the file list
 * takes the row's ProjectFile from the checkbox Tag and, depending on the checked state, sends it
 * to the view model's add or remove method for the cloud or the workspace. The run button calls
 * the view model's cloud command and closes with a true dialog result only when the view model
 * asks for that. A copy command puts the selected list item's text on the clipboard.
 */
using System.Collections.Specialized;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using log4net.Config;
using Logger;
using GALDALOR.Sesam.Wind.CloudClient;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View
{
    public partial class AzureWindow : Window
    {
        public AzureWindowViewModel AzureViewModel;

        public AzureWindow(SesamWindCloudClient cloudClient, string workspace, string login, SecureString password, StringCollection requiredFiles)
        {
            InitializeComponent();
            // The view model takes the required files before the login and password, so the order
            // differs from this constructor's parameters.
            AzureViewModel = new AzureWindowViewModel(cloudClient, workspace, requiredFiles, login, password);
            DataContext = AzureViewModel;
        }

        private void CloudCheckboxClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var file = checkbox.Tag as ProjectFile;
            // IsChecked is a nullable bool, so an indeterminate (null) state counts as unchecked
            // and leads to the remove call.
            if (checkbox.IsChecked == true)
                (DataContext as AzureWindowViewModel).AddToCloud(file);
            else
                (DataContext as AzureWindowViewModel).RemoveFromCloud(file);
        }

        private void WorkspaceCheckboxClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var file = checkbox.Tag as ProjectFile;
            if (checkbox.IsChecked == true)
                (DataContext as AzureWindowViewModel).AddToWorkspace(file);
            else
                (DataContext as AzureWindowViewModel).RemoveFromWorkspace(file);
        }

        private void CloseWindowAndReturnResult(object sender, RoutedEventArgs e)
        {
            AzureViewModel.RunProcessInCloudCommand();
            // When CloseWindowOnExecute is false, the window stays open and no dialog result is
            // set.
            if (AzureViewModel.CloseWindowOnExecute)
            {
                DialogResult = true;
                Close();
            }
        }

        private void CtrlCCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy is always enabled; the executed handler does nothing when no item is selected.
            e.CanExecute = true;
        }

        private void CtrlCCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ListBox lb = (sender as ListBox);
            object selectedItem = lb.SelectedItem;
            if (selectedItem != null)
            {
                // The clipboard gets the item's ToString text, so the item type decides what is
                // copied.
                Clipboard.SetText(selectedItem.ToString());
            }
        }
    }
}
