/*
 * Dialog that collects a workspace name and a parent location; on OK it returns their combination
 * in WorkspaceName with DialogResult true. Each text change re-runs validation, which writes its
 * verdict into two labels. IsOkEnabled then reads those labels, so the label text is the shared
 * state that decides whether OK is enabled. Name changes also revalidate the location, because the
 * location check tests for an existing setup file named after the workspace. Window_Loaded seeds
 * the location from the saved ProjectRoot setting, and that itself triggers validation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Forms;
using SesamWindGUI.ViewModel;
using System.Reflection;
using log4net;
using Logger;

namespace SesamWindGUI.View
{
    /// <summary>
    /// Interaction logic for NewWorkspace.xaml
    /// </summary>
    public partial class NewWorkspace : Window
    {
        public static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string PropertyWorkspaceName;

        public string WorkspaceName
        {
            get { return PropertyWorkspaceName; }
            // Trailing separators are removed, so C:\ws\ is stored as C:\ws.
            set { PropertyWorkspaceName = value.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// Raw name text, without the location.
        /// </summary>
        public string FileName
        {
            get { return textBox1.Text; }
        }

        public NewWorkspace()
        {
            this.InitializeComponent();

            // Seeds the name label so OK stays disabled until a name is typed.
            if (string.IsNullOrEmpty(textBox1.Text))
            {
                IllegalCharactersInFileName.Content = "Please enter Workspace name.";
            }

            // The preview handler sees Escape before child controls do and treats it as Cancel.
            PreviewKeyDown += new System.Windows.Input.KeyEventHandler(HandleEsc);
        }

        private void HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                btnCancel_Click(sender, e);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // For example, location D:\ws and name proj give D:\ws\proj.
            WorkspaceName = System.IO.Path.Combine(textBox2.Text, textBox1.Text);
            DialogResult = true;
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                // Before OK, WorkspaceName holds the ProjectRoot setting loaded in Window_Loaded;
                // it pre-selects the browser only if that folder exists.
                if (WorkspaceName != null)
                {
                    if (FileHelper.DirectoryExists(WorkspaceName))
                    {
                        dialog.SelectedPath = WorkspaceName;
                    }
                }


                DialogResult result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Setting the text raises textBox2_TextChanged, which revalidates.
                    textBox2.Text = dialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Checks run in order: forbidden character, backslash, empty. Only the first match
                // is shown, and an empty label means the name is valid.
                if (InputStringContainsIllegalCharacters(textBox1.Text).Length > 0)
                {
                    IllegalCharactersInFileName.Content = "Sorry, no [" + InputStringContainsIllegalCharacters(textBox1.Text) + "] allowed.";
                }
                else if (textBox1.Text.Contains(@"\"))
                {
                    IllegalCharactersInFileName.Content = @"Sorry, no [\] allowed in file name.";
                }
                else if (string.IsNullOrEmpty(textBox1.Text))
                {
                    IllegalCharactersInFileName.Content = "Please enter Workspace name.";
                }
                else
                {
                    IllegalCharactersInFileName.Content = "";
                }
                // The location is revalidated because its existing-file test depends on the name.
                CheckTextBox2Input();
                btnOK.IsEnabled = IsOkEnabled();
            }
            catch(Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
            
        }
        
        private void textBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CheckTextBox2Input();
                btnOK.IsEnabled = IsOkEnabled();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
            
        }
        /// <summary>
        /// OK is enabled when the name label is empty and the location label is empty or only warns
        /// that the workspace exists; the caller then asks whether to overwrite or open it.
        /// </summary>
        private bool IsOkEnabled()
        {
            // This prefix must match the text written in CheckTextBox2Input; if either changes
            // alone, an existing workspace disables OK.
            var pathMessage = IllegalCharactersInPathName.Content.ToString();
            return IllegalCharactersInFileName.Content.ToString().Length == 0 &&
                   (pathMessage.Length == 0 || pathMessage.StartsWith("Warning: File exists:"));
        }

        private void CheckTextBox2Input()
        {
            try
            {
                // When the text has two or fewer characters and no forbidden character, the label
                // keeps whatever message it held before.
                if (InputStringContainsIllegalCharacters(textBox2.Text).Length > 0)
                {
                    IllegalCharactersInPathName.Content = "Sorry, no [" + InputStringContainsIllegalCharacters(textBox2.Text) + "] allowed.";
                }
                else if (textBox2.Text.Length > 2)//dont check up to 2 characters, then we will allow textbox2.text == "", "E", "E:" etc..
                {
                    // Tests location\name\name.xml; for example, D:\ws and proj give
                    // D:\ws\proj\proj.xml. An existing file yields a warning that still allows OK.
                    if (FileHelper.FileExists((System.IO.Path.Combine(textBox2.Text, textBox1.Text, (textBox1.Text + ".xml")))))
                    {
                        IllegalCharactersInPathName.Content = "Warning: File exists:" + (System.IO.Path.Combine(textBox2.Text, textBox1.Text, (textBox1.Text + ".xml")));
                    }
                    else if (!FileHelper.DirectoryExists(textBox2.Text))
                    {
                        // A missing location leaves a message that disables OK.
                        IllegalCharactersInPathName.Content = "Location does not exist.";
                    }
                    else
                    {
                        IllegalCharactersInPathName.Content = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                // Path.Combine throws on path characters not caught above; putting the exception
                // text in the label disables OK.
                IllegalCharactersInPathName.Content = ex.Message;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Goes through the setter, so trailing separators are trimmed before the value reaches
            // the location box.
            WorkspaceName = SesamWindGUI.Properties.Settings.Default.ProjectRoot;
            textBox1.Focus();
            // Raises textBox2_TextChanged and so validates the initial location.
            textBox2.Text = WorkspaceName;
        }

        /// <summary>
        /// Returns the first forbidden character in list order, with a space reported as the word
        /// space; empty means none. For example, a b#c gives space, because space is tested first.
        /// Backslash and colon are not listed, so paths like C:\ws pass.
        /// </summary>
        private string InputStringContainsIllegalCharacters(string inputString)
        {
            try
            {
                if (inputString.Contains(@" ")) return "space";
                if (inputString.Contains(@"#")) return "#";
                if (inputString.Contains(@"<")) return "<";
                if (inputString.Contains(@"$")) return "$";
                if (inputString.Contains(@"+")) return "+";
                if (inputString.Contains(@"%")) return "%";
                if (inputString.Contains(@">")) return ">";
                if (inputString.Contains(@"!")) return "!";
                if (inputString.Contains(@"`")) return "`";
                if (inputString.Contains(@"&")) return "&";
                if (inputString.Contains(@"*")) return "*";
                if (inputString.Contains(@"‘")) return "‘";
                if (inputString.Contains(@"|")) return "|";
                if (inputString.Contains(@"{")) return "{";
                if (inputString.Contains(@"?")) return "?";
                if (inputString.Contains(@"“")) return "“";
                if (inputString.Contains(@"=")) return "=";
                if (inputString.Contains(@"}")) return "}";
                if (inputString.Contains(@"/")) return "/";
                if (inputString.Contains(@"@")) return "@";


                return "";
            }
            catch (Exception ex)
            {
                // Any exception, such as null input, is logged and reported as no forbidden
                // character.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return "";
            }
            
        }

    }
}
