/*
 * Dialog that collects a new workspace name and a parent folder, checks both as the user types,
 * and returns the combined path in WorkspaceName. Each text change writes a message into one of
 * two labels. The OK button is enabled only from those label texts, so the labels also hold the
 * validation state. The folder picker starts from WorkspaceName, which Window_Loaded fills from
 * the ProjectRoot setting; OK stores the folder combined with the name, and Cancel or Escape
 * closes with false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FileHelper;
using log4net;
using Logger;
using SesamWindGUI.Properties;

namespace SesamWindGUI.View
{
    public partial class NewWorkspace
    {
        public static readonly ILog Log = LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string PropertyWorkspaceName;
        
        public string WorkspaceName
        {
            get { return PropertyWorkspaceName; }
            // Example: "C:\Projects\" is stored as "C:\Projects". Assigning null throws, because
            // TrimEnd is called on the value.
            set { PropertyWorkspaceName = value.TrimEnd(Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// This is the raw name box text, not validated here.
        /// </summary>
        public string FileName => textBox1.Text;

        public NewWorkspace()
        {
            InitializeComponent();
            // Starting with the prompt text keeps IsOkEnabled false until a name is typed.
            if (string.IsNullOrEmpty(textBox1.Text))
                IllegalCharactersInFileName.Content = "Please enter Workspace name.";
            // PreviewKeyDown tunnels, so Escape is caught even when a child control has focus.
            PreviewKeyDown += HandleEsc;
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
            // Example: folder "C:\Projects" and name "Wind1" give "C:\Projects\Wind1", which then
            // passes through the trimming setter.
            WorkspaceName = Path.Combine(textBox2.Text, textBox1.Text);
            DialogResult = true;
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new FolderBrowserDialog();

                if (WorkspaceName != null && FileHelper.FileHelper.DirectoryExists(WorkspaceName))
                {
                    dlg.SelectedPath = WorkspaceName;
                }
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Setting the text raises textBox2_TextChanged, which checks the new folder
                    // again.
                    textBox2.Text = dlg.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only the first matching problem is shown, in this order: illegal character, then
                // backslash, then empty name.
                if (InputStringContainsIllegalCharacters(textBox1.Text).Length > 0)
                {
                    IllegalCharactersInFileName.Content = @"Sorry, no [" +
                                                                InputStringContainsIllegalCharacters(textBox1.Text) +
                                                                @"] allowed.";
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
                // The folder check is run again because its file-exists test also depends on the
                // name.
                CheckTextBox2Input();
                btnOK.IsEnabled = IsOkEnabled();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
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
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// OK is enabled when the name label is empty and the location label is empty or only warns
        /// that the workspace exists; the caller then asks whether to overwrite or open it.
        /// </summary>
        private bool IsOkEnabled()
        {
            var pathMessage = IllegalCharactersInPathName.Content.ToString();
            // Because this compares label text, the "Warning: File exists:" prefix must stay the
            // same as the text set in CheckTextBox2Input.
            return IllegalCharactersInFileName.Content.ToString().Length == 0 &&
                   (pathMessage.Length == 0 || pathMessage.StartsWith("Warning: File exists:"));
        }

        private void CheckTextBox2Input()
        {
            try
            {
                if (InputStringContainsIllegalCharacters(textBox2.Text).Length > 0)
                {
                    IllegalCharactersInPathName.Content = @"Sorry, no [" +
                                                                InputStringContainsIllegalCharacters(textBox2.Text) +
                                                                @"] allowed.";
                }
                else if (textBox2.Text.Length > 2)
                {
                    // Looks for <folder>\<name>\<name>.xml; for example, "C:\P" and "W1" check
                    // "C:\P\W1\W1.xml".
                    if (FileHelper.FileHelper.FileExists(Path.Combine(textBox2.Text, textBox1.Text, textBox1.Text + ".xml")))
                    {
                        IllegalCharactersInPathName.Content = @"Warning: File exists:" +
                                                              Path.Combine(textBox2.Text, textBox1.Text, textBox1.Text + ".xml");
                    }
                    else if (!FileHelper.FileHelper.DirectoryExists(textBox2.Text))
                    {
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
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
                // The exception text becomes the label, which disables OK because it is neither
                // empty nor the warning.
                IllegalCharactersInPathName.Content = ex.Message;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Goes through the setter, so trailing separators are trimmed before the folder box
            // and the picker use it.
            WorkspaceName = Settings.Default.ProjectRoot;

            textBox1.Focus();
            // Setting the text raises textBox2_TextChanged, so the starting folder is checked
            // right away.
            textBox2.Text = WorkspaceName;
        }

        /// <summary>
        /// Returns the first listed character that is found, in the order checked, or "space" for a
        /// space, or an empty string when none is found. For example, "My Ws" gives "Sorry, no
        /// [space] allowed." Only the opening curly quotes ‘ and “ are in the list, and a backslash
        /// is checked separately for the name.
        /// </summary>
        private string InputStringContainsIllegalCharacters(string inputString)
        {
            try
            {
                if (inputString.Contains(" "))
                {
                    return "space";
                }
                if(inputString.Contains("#"))
                {
                    return "#";
                }

                if (inputString.Contains("<"))
                {
                    return "<";
                }

                if (inputString.Contains("$"))
                {
                    return "$";
                }

                if (inputString.Contains("+"))
                {
                    return "+";
                }

                if (inputString.Contains("%"))
                {
                    return "%";
                }

                if (inputString.Contains(">"))
                {
                    return ">";
                }

                if (inputString.Contains("!"))
                {
                    return "!";
                }

                if (inputString.Contains("`"))
                {
                    return "`";
                }

                if (inputString.Contains("&"))
                {
                    return "&";
                }

                if (inputString.Contains("*"))
                {
                    return "*";
                }

                if (inputString.Contains("‘"))
                {
                    return "‘";
                }

                if (inputString.Contains("|"))
                {
                    return "|";
                }

                if (inputString.Contains("{"))
                {
                    return "{";
                }

                if (inputString.Contains("?"))
                {
                    return "?";
                }

                if (inputString.Contains("“"))
                {
                    return "“";
                }

                if (inputString.Contains("="))
                {
                    return "=";
                }

                if (inputString.Contains("}"))
                {
                    return "}";
                }

                if (inputString.Contains("/"))
                {
                    return "/";
                }

                if (inputString.Contains("@"))
                {
                    return "@";
                }
                return "";
            }
            catch (Exception ex)
            {
                // On an exception, for example null input, the method returns an empty string, so
                // the text is treated as having no illegal characters.
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return "";
            }
        }
    }
}
