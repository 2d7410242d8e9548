/*
 * Hosts the converter window: the constructor builds a view model from the project folder path and
 * binds it as the data context, and closing the window saves the converter settings.
 */
using System.ComponentModel;
using System.Windows;
using SesamWindGUI.Properties;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for ConvertBladedFilesWindow.xaml
    /// </summary>
    public partial class ConvertBladedFilesWindow
    {
        private readonly ConvertBladedFileWindowViewModel _viewModel;
        public ConvertBladedFilesWindow(string ProjectFolderPath)
        {
            InitializeComponent();
            _viewModel = new ConvertBladedFileWindowViewModel(ProjectFolderPath);
            DataContext = _viewModel;

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saving here persists setting edits made while the window was open.
            ConverterSettings.Default.Save();
        }
    }
}
