using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {

        public About()
        {
            // Must run first, because VersionNumber stays null until the XAML is loaded.
            InitializeComponent();

            // Set version number
            VersionNumber.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
