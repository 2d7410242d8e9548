/*
 * Code-behind for the About dialog; at construction it fills the version text from the executing
 * assembly's version number.
 */
using System.Reflection;
using System.Windows;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            VersionNumber.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version;

        }
    }
}
