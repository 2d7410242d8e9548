using System.Windows;
using System.Windows.Controls;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI
{
    /// <summary>
    ///     ConvertBladedFilesWindow.xaml의 상호 작용 논리
    /// </summary>
    public partial class ConvertBladedFilesWindow : Window
    {
        /// <summary>
        ///     Injecting the view model into the ConvertBladedFilesWindow 
        /// </summary>
        private readonly ConvertBladedFileWindowViewModel _viewModel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConvertBladedFilesWindow" /> class.
        /// </summary>
        public ConvertBladedFilesWindow(string ProjectFolderPath)
        {
            // The view model is created after InitializeComponent and then set as DataContext, so
            // the XAML bindings resolve against it.
            InitializeComponent();

            _viewModel = new ConvertBladedFileWindowViewModel(ProjectFolderPath);
            
            DataContext = _viewModel; 
        }

        /// <summary>
        ///     Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This saves the shared ConverterSettings.Default instance. All three converter
            // windows save the same object, so the last save wins.
            Properties.ConverterSettings.Default.Save();
        }
    }
}
