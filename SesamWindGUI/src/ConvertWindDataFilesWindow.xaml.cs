/*
 * Shows the wind data file conversion window, bound to a view model that is built from a message
 * box service and the project folder path. Its settings are saved when the window closes.
 * InverseBooleanConverter negates a Boolean so XAML can bind one flag to its opposite.
 */
using GALDALOR.BRIX.Explorer.MessageBox;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;
using SesamWindGUI.Properties;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for ConvertWindDataFilesWindow.xaml
    /// </summary>
    public partial class ConvertWindDataFilesWindow : Window
    {
        private readonly ConvertWindDataFilesWindowViewModel _viewModel;

        public ConvertWindDataFilesWindow(string ProjectFolderPath)
        {
            InitializeComponent();

            _viewModel = new ConvertWindDataFilesWindowViewModel(new GALDALOR.BRIX.Explorer.MessageBox.MessageBox(), ProjectFolderPath);

            DataContext = _viewModel;
        }
        /// <summary>
        /// Persists ConverterSettings on every close, whether or not a conversion ran, so settings
        /// changed in the window carry over to the next session.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ConverterSettings.Default.Save();
        }
    }

    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InverseBooleanConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a Boolean; both
            // directions negate, so true displays as false and false writes back as true.
            return !(Boolean)value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return !(Boolean)value;
        }
    }
}
