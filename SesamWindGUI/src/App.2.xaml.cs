/*
 * Starts the application in one of two modes chosen by argument count: up to two arguments open
 * the windowed interface, and three or more run a setup file without a window and exit with a
 * status code. A license check runs first and ends the process with code 1 if it returns false or
 * throws. In batch mode the setup XML is loaded into a MainWindowViewModel, all four processing
 * stages run, background processing is terminated, and an optional summary report is written.
 * WindAnalysisJob.TerminateProcessing is also called on application exit. Every TextBox selects
 * its text on focus through a class handler registered at startup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SesamWindGUI.View;
using GALDALOR.Sesam.Wind.ExecutionModel;
using RainFlowAnalysis;
using System.Threading;
using System.Runtime.InteropServices;
using log4net;
using Logger;
using System.Reflection;
using System.Globalization;
using SesamWindGUI.ViewModel;
using System.IO;
using System.Windows.Controls;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Logger keyed to App: GetCurrentMethod inside a static initializer returns the type
        /// initializer, whose DeclaringType is App.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Win32 call; passing -1 attaches to the parent process's console, so Console output from
        /// batch mode reaches the terminal that launched the program.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processId);

        private void App_Startup(object sender, StartupEventArgs e)
        {

            
            Log.Info("New Start --------------------------------------------------------------------------------------");
            
            try
            {
                string errorMessage;
                // A false result here ends the process with code 1 before any argument handling;
                // the message box appears only in GUI mode.
                if (!Analyzer.HasAnalysis(out errorMessage))
                {
                    string message = string.Format("No valid license for Fatigue Manager. Contact support@vendor.example \n\n\n Error Message: \n {0}", errorMessage);

                    Log.InfoFormat(message);
                    Console.WriteLine(message);
                    if (IsGuiMode(e.Args.Length))
                        MessageBox.Show(message);
                    Environment.Exit(1);
                }
            }
            catch (Exception)
            {
                // Any exception from the license check lands here, not only a missing service, and
                // also exits with code 1.
                Log.ErrorFormat("Could not find license service. Contact support@vendor.example");
                Console.WriteLine("Could not find license service. Contact support@vendor.example");
                if (IsGuiMode(e.Args.Length))
                    MessageBox.Show("Could not find license service. Contact support@vendor.example");
                Environment.Exit(1);
             }
            try
            {
                // Three or more arguments select batch mode.
                if (!IsGuiMode(e.Args.Length))
                {
                    AttachConsole(-1);
                    // Stays 1 unless the setup file loads and the run finishes; the lambda below
                    // writes it through the closure.
                    int exitCode = 1;

                    // More than five arguments only print usage, so the run below takes three to
                    // five arguments; the fourth, the report file name, is optional.
                    if (e.Args.Length > 5)
                    {
                        Console.WriteLine("\nPlease input:");
                        Console.WriteLine("SesamWindGUI.exe \"workspace path\" <Number of parallel Tasks> <1 for RunOnlySelected> <ResultFileName>");
                      
                    }
                    else
                    {
                        
                        // With arguments C:\ws\setup.xml 4 1 report.txt: directory C:\ws, file
                        // setup.xml, four parallel tasks, only selected items run, and the report
                        // goes to ProjectFolderPath\report.txt.
                        Action action = () =>
                        {
                            string arg = e.Args[0];

                            Log.InfoFormat("Starting without GUI: {0}", arg);

                            string directory;
                            string xmlFile=arg;
                            // A bare file name without a separator is resolved against the current
                            // working directory.
                            if (arg.Contains(System.IO.Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                            {
                                directory = Path.GetDirectoryName(arg);
                                xmlFile = Path.GetFileName(arg);
                            }

                            else
                            {
                                directory = Directory.GetCurrentDirectory();
                            }

                        
                            MainWindowViewModel _viewModel = new MainWindowViewModel(directory, xmlFile, true);
                            _viewModel.IsDosMode = true;
                           
                            // A false return logs an error and leaves exitCode at 1.
                            if (_viewModel.DeserializeSetupFile(Path.Combine(directory, xmlFile)))
                            {
                        
                                bool runOnlySelected = false;
                                _viewModel.NumberOfParallelTasks =1;
                                if (e.Args.Length > 1)
                                {
                                    // Convert.ToInt32 throws on non-numeric text; the exception
                                    // surfaces from task.Wait wrapped in an AggregateException and
                                    // reaches the outer catch, which exits with code 1.
                                    int aliveTasks = Convert.ToInt32(e.Args[1]);
                                    _viewModel.NumberOfParallelTasks = aliveTasks;
                                }

                                // Only the exact string 1 turns on RunOnlySelected; any other
                                // value runs everything.
                                if (e.Args.Length > 2 && e.Args[2] == "1")
                                    runOnlySelected = true;

                                // These flags are set after the setup file is read, so they
                                // replace any values it loaded.
                                _viewModel.ShallRunWajac = true;
                                _viewModel.ShallRunMerger = true;
                                _viewModel.ShallRunSestra = true;
                                _viewModel.ShallRunFramework = true;

                                _viewModel.RunAll(runOnlySelected);
                                // The one-second pause and TerminateProcessing(true) run after
                                // RunAll returns and before the report, so background processing
                                // is stopped before results are summarised.
                                Thread.Sleep(1000);
                                WindAnalysisJob.TerminateProcessing(true);
                                if (e.Args.Length  > 3)
                                {
                                    string summaryReportFileName = e.Args[3];
                                    // Worst-results-per-node and boundary-value options are
                                    // switched off before SummaryOfResults, so every batch report
                                    // is built with the same settings.
                                    _viewModel.ShallShowWorstResultsForEachNode = false;
                                    _viewModel.UseBoundaryValue = false;
                                    _viewModel.SummaryOfResults();
                                    string outFileName = Path.Combine(_viewModel.ProjectFolderPath, summaryReportFileName);
                                    _viewModel.SaveReportToFile(outFileName);
                                }
                                exitCode = 0;
                            }
                            else
                            {
                                Log.ErrorFormat("Read setup xml file wrong");
                            }
                        };
                        // The action runs on a thread-pool task while this startup thread blocks
                        // in Wait, so Environment.Exit below runs only after the work ends.
                        var task = new Task(action);
                        task.Start();
                        task.Wait();
                        Console.WriteLine("Terminating...");
                    }

                    // Batch mode always ends the process here, so no window is ever shown.
                    Environment.Exit(exitCode);
                }
                
                else
                {
                    // Created for every GUI start, but shown only for /HELP or the default case.
                    UsageWindow usageWindow = new UsageWindow();

                    // Case-insensitive substring test, so any first argument containing /help
                    // shows usage instead of the main window.
                    if (e.Args.Length > 0 && e.Args[0].ToUpper().Contains("/HELP"))
                    {
                        usageWindow.Show();
                        return;
                    }
                    Log.InfoFormat("Starting with GUI");
                    switch (e.Args.Length)
                    {
                        case 0:
                            {
                                MainWindow mainWindow = new MainWindow();
                                mainWindow.Show();
                            } break;
                        case 1:
                            // The test is on the last three letters, without a dot. A path ending
                            // in XML is split into folder and file name; anything else goes
                            // unchanged to the one-argument constructor.
                            if (e.Args[0].ToUpper().EndsWith("XML"))
                            {
                                string projectPath = Path.GetDirectoryName(e.Args[0]);
                                string xmlFile = Path.GetFileName(e.Args[0]);
                                MainWindow mainWindow = new MainWindow(projectPath, xmlFile);
                                mainWindow.Show();
                            }
                            else
                            {
                                MainWindow mainWindow = new MainWindow(e.Args[0]);
                                mainWindow.Show();
                            }
                            break;
                        case 2:
                            {
                                MainWindow mainWindow;
                                bool shallRemoveOldFile = false;
                                string xmlFile;
                                // Either argument may carry the flag. For example, /NEW proj gives
                                // xmlFile proj, which resolves to proj.xml in the current
                                // directory; that file is deleted if present, then opened with the
                                // third constructor argument true.
                                if ((e.Args[0] + e.Args[1]).ToUpper().Contains("/NEW") | (e.Args[0] + e.Args[1]).ToUpper().Contains("/OLD"))
                                {
                                    
                                    // Flags are matched whole and case-insensitively. If /new or
                                    // /old only appears inside a longer argument, the first
                                    // argument is taken as the file.
                                    if (e.Args[0].ToUpper() == "/new".ToUpper()) { shallRemoveOldFile = true; xmlFile = e.Args[1]; }
                                    else if (e.Args[1].ToUpper() == "/new".ToUpper()) { shallRemoveOldFile = true; xmlFile = e.Args[0]; }
                                   
                                    else if (e.Args[0].ToUpper() == "/old".ToUpper()) {  xmlFile = e.Args[1]; }
                                    else if (e.Args[1].ToUpper() == "/old".ToUpper()) {  xmlFile = e.Args[0]; }
                                    else { xmlFile = e.Args[0]; }

                                    string directory;
                                    string xmlFileName = xmlFile;
                                    if (xmlFile.Contains(System.IO.Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                                    {
                                        directory = Path.GetDirectoryName(xmlFile);
                                        xmlFileName = Path.GetFileName(xmlFile);
                                    }

                                    else
                                    {
                                        directory = Directory.GetCurrentDirectory();
                                        xmlFileName = xmlFile;
                                    }
                                    // The .xml extension is added when missing; the check ignores
                                    // case.
                                    if (!xmlFileName.ToUpper().EndsWith(".XML"))
                                        xmlFileName = xmlFileName + ".xml";
                                    if (shallRemoveOldFile)
                                    {
                                        if (System.IO.File.Exists(System.IO.Path.Combine(directory, xmlFileName)))
                                        {
                                            System.IO.File.Delete(System.IO.Path.Combine(directory, xmlFileName));
                                        }
                                        mainWindow = new MainWindow(directory, xmlFileName, true);
                                    }
                                    else
                                    {
                                        mainWindow = new MainWindow(directory, xmlFileName);
                                    }
                                    
                                }
                                else
                                {
                                    // Without a flag, both arguments pass unchanged to the
                                    // two-argument constructor.
                                    mainWindow = new MainWindow(e.Args[0], e.Args[1]);
                                }
                                mainWindow.Show();
                                break;
                        }
                        default:
                            usageWindow.Show();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("----> Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                // In GUI mode the process survives the exception only if some window is already
                // visible; otherwise it exits with code 1.
                if (!IsGuiMode(e.Args.Length) || !Windows.Cast<Window>().Any(w => w.IsVisible))
                    Environment.Exit(1);
            }
        }

        /// <summary>
        /// The parameter is the argument count: 0 to 2 means GUI and 3 or more means batch.
        /// App_Startup uses it both for the mode switch and for error handling.
        /// </summary>
        public static bool IsGuiMode(int e)
        {
            return e <= 2;
        }
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Stops background processing when the application shuts down.
            WindAnalysisJob.TerminateProcessing(true);
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            // The class handler covers every TextBox in the application. Registering it before
            // base.OnStartup, which raises Startup, makes it active before any Startup handler
            // creates windows.
            EventManager.RegisterClassHandler(typeof(TextBox),
                TextBox.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));

            base.OnStartup(e);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Selecting all text on focus means typed input replaces the existing text.
                textBox.SelectAll();
            }
        }
    }
}
