/*
 * Shows a window whose version label reads "Version: " followed by the executing assembly's
 * version.
 */
using System.Reflection;
using System.Windows;
using GALDALOR.BRIX.Explorer.Services;

namespace SesamWindGUI.View
{
    public partial class UsageWindow : Window
    {
        public UsageWindow()
        {
            InitializeComponent();
            VersionNumber.Text = @"Version: " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
