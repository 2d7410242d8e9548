/*
 * Modal progress dialog that starts the file work by creating its view model, closes with true
 * when the work completes, and on cancel requests cancellation and closes with false at once.
 */
using System.Collections.Generic;
using System.Windows;
using GALDALOR.Sesam.Cloud.Core.Azure;
using SesamWindGUI.View.FileManagement;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View
{
    public partial class FileManagementWindow : Window
    {
        public FileManagementWindow(IEnumerable<ProjectFile> projectFiles, BlobHelper helper)
        {
            var dataContext = new FileManagementViewModel(projectFiles, helper);
            // The worker is already running at this point; subscribing right away on the UI thread
            // still catches the completion.
            dataContext.WorkCompleted += ManagementWorkCompleted;
            DataContext = dataContext;
            InitializeComponent();
        }

        private void ManagementWorkCompleted(object sender, System.EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            var viewmodel = DataContext as FileManagementViewModel;
            viewmodel.Cancel();
            // The window closes without waiting, so the worker can keep going until it finishes
            // the current file.
            DialogResult = false;
            Close();
        }
    }
}
