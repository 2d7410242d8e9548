/*
 * Progress dialog for file management: the view model starts its background work as soon as it is
 * constructed, before the window content loads. Completion closes the dialog with a true result.
 * Cancel requests a stop and closes at once with false, without waiting for the worker.
 */
using System.Collections.Generic;
using System.Windows;
using GALDALOR.Sesam.Cloud.Core.Azure;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for FileManagementWindow.xaml
    /// </summary>
    public partial class FileManagementWindow
    {
        public FileManagementWindow(IEnumerable<ProjectFile> projectFiles, BlobHelper helper)
        {
            var manager = new FileManagement.FileManagementViewModel(projectFiles, helper);
            manager.WorkCompleted += ManagementWorkCompleted;
            DataContext = manager;
            InitializeComponent();
        }

        private void ManagementWorkCompleted(object sender, System.EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            ((FileManagement.FileManagementViewModel)DataContext).Cancel();
            DialogResult = false;
            Close();
        }
    }

}
