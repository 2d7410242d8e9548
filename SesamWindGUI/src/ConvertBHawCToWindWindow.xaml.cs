using System.Windows;
using System.Windows.Controls;
using GALDALOR.Sesam.Wind.CloudData;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI
{
    /// <summary>
    ///     ConvertBHawCToWindWindow.xaml의 상호 작용 논리
    /// </summary>
    public partial class ConvertBHawCToWindWindow : Window
    {
        /// <summary>
        ///     Injecting the view model into the ConvertBHawCToWindWindow
        /// </summary>
        private readonly ConvertBHawCToWindWindowViewModel _viewModel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConvertBHawCToWindWindow" /> class.
        /// </summary>
        public ConvertBHawCToWindWindow(string ProjectFolderPath)
        {
            // The view model is created after InitializeComponent and then set as DataContext, so
            // the XAML bindings resolve against it.
            InitializeComponent();

            _viewModel = new ConvertBHawCToWindWindowViewModel(ProjectFolderPath);
            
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
