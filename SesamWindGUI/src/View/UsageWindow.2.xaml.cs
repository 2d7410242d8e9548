/*
 * Usage window; after loading its XAML components, the constructor shows the executing assembly's
 * version in the VersionNumber text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for UsageWindow.xaml
    /// </summary>
    public partial class UsageWindow : Window
    {
        public UsageWindow()
        {
            this.InitializeComponent();
            this.VersionNumber.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version;
        }

    }
}
