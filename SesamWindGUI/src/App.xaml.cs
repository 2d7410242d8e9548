using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CmdArguments;
using GALDALOR.Sesam.Wind.ExecutionModel;
using Logger;
using RainFlowAnalysis;
using SesamWindGUI.View;
using SesamWindModel;

namespace SesamWindGUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(
                       System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processId);

        private void App_Startup(object sender, StartupEventArgs e)
        {
            Log.Info("New Start --------------------------------------------------------------------------------------");
            try
            {
                if (!Analyzer.HasAnalysis(out var errMessage))
                {
                    var messageText =
                        $"No valid license for Fatigue Manager. Contact support@vendor.example \n\n\n Error Message: \n {errMessage}";
                    Log.Info(messageText);
                    Console.WriteLine(messageText);
                    if (CmdArguments.Parse.IsGuiMode(e.Args))
                    {
                        Task.Run(() => MessageBox.Show(messageText));
                    }

                    Thread.Sleep(60000);
                    Environment.Exit(1);
                }
            }
            catch (Exception ex)
            {
                var messageText = $"Could not find license service. Contact support@vendor.example Exception: {ex}";
                Log.Error(messageText);
                Console.WriteLine(messageText);
                if (CmdArguments.Parse.IsGuiMode(e.Args))
                {
                    Task.Run(() => MessageBox.Show(messageText));
                }

                Thread.Sleep(60000);
                Environment.Exit(1);
            }

            try
            {
                if (!CmdArguments.Parse.IsGuiMode(e.Args))
                {
                    //It is just ridiculous that i have to do this...
                    AttachConsole(-1);
                    var exitCode = 1;

                    if (e.Args.Length > 5)
                    {
                        var usageWindow = new UsageWindow();
                        Console.WriteLine("\nPlease input:");
                        Console.WriteLine("SesamWindGUI.exe \"workspace path\" <Number of parallel Tasks> " +
                                          "<1 for RunOnlySelected> <ResultFileName>");
                        usageWindow.ShowDialog();
                    }
                    else
                    {
                        //The next lines are just nuts!!! I'm desperate to get console output without creating a new console!???!

                        var thread = new Task( () =>
                        {
                            string workspaceFile = CmdArguments.Parse.GetWorkspaceFile(e.Args);

                            Log.InfoFormat("Starting without GUI: {0}", workspaceFile);
                            string dosPath = workspaceFile;
                            var projectFolderPath = string.Empty;
                            if (dosPath.Contains(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                            {
                                projectFolderPath = Path.GetDirectoryName(workspaceFile);

                                workspaceFile = Path.GetFileName(workspaceFile);

                            }
                            else
                            {
                                projectFolderPath = Directory.GetCurrentDirectory();
                            }

                            var viewModel = new ViewModel.MainWindowViewModel(projectFolderPath, workspaceFile, true)
                            {
                                IsDosMode = true // Avoid that the show message windows hangs when t runs in dos mode
                            };

                            var messageString = string.Empty;
                            var dosProjectPath = Path.Combine(projectFolderPath, workspaceFile);

                            if (ModelFileAccess.DeserializeSetupFile(dosProjectPath, ref viewModel.Model, ref messageString))
                            {
                                viewModel.NumberOfParallelTasks = CmdArguments.Parse.HowManyInParallel(e.Args);

                                if (CmdArguments.Parse.ShallRunBHawC(e.Args))
                                {
                                    RunBHawCAnalysis(viewModel, CmdArguments.Parse.ShallAnalyseOnlySelected(e.Args));
                                }
                                else
                                {
                                    RunFatigueAnalysis(e, viewModel);
                                    ProduceResultReport(e, viewModel);
                                }
                                exitCode = 0;
                            }
                            else
                            {
                                Log.Error(messageString);
                            }
                        });
                        thread.Start();
                        thread.Wait();
                        Console.WriteLine("Terminating...");
                    }

                    Environment.Exit(exitCode);
                }
                else if (CmdArguments.Parse.ShallShowHelpText(e.Args))
                {
                    var usageWindow = new UsageWindow();
                    usageWindow.Show();
                }
                else
                {
                    Log.InfoFormat("Starting with GUI");

                    switch (e.Args.Length)
                    {
                        case 0:
                            var mainWindow = new MainWindow();
                            mainWindow.Show();
                            break;
                        case 1:
                            var mainWindow2 = new MainWindow(e.Args[0]);
                            mainWindow2.Show();
                            break;
                        case 2:
                            if (CmdArguments.Parse.ShallStartExistingWorkspaceInGuiMode(e.Args))
                            {
                                var projectPath = CmdArguments.Parse.GetWorkspaceFile(e.Args);
                                var dosPath = projectPath;
                                if (dosPath.Contains(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                                {
                                    var mainWindow3 = new MainWindow(projectPath);
                                    mainWindow3.Show();
                                }
                                else
                                {
                                    var mainWindow3 = new MainWindow(Directory.GetCurrentDirectory(), projectPath, false);
                                    mainWindow3.Show();
                                }
                            }
                            else if (CmdArguments.Parse.ShallStartNewWorkspaceInGuiMode(e.Args))
                            {
                                var dosFolder = Path.GetDirectoryName(CmdArguments.Parse.GetWorkspaceFile(e.Args));
                                var dosFile = Path.GetFileName(CmdArguments.Parse.GetWorkspaceFile(e.Args));
                                if ((dosFile != null) && (dosFolder != null) && File.Exists(Path.Combine(dosFolder,dosFile)))
                                {
                                    File.Delete(Path.Combine(dosFolder, dosFile));
                                }

                                var mainWindow4 = new MainWindow(dosFolder, dosFile, true);
                                mainWindow4.Show();
                            }
                            else
                            {
                                var usageWindow = new UsageWindow();
                                usageWindow.Show();
                            }

                            break;
                        default:
                            var usageWindow2 = new UsageWindow();
                            usageWindow2.Show();
                            break;
                    }
                }

                
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("----> Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                if (!CmdArguments.Parse.IsGuiMode(e.Args) || !Windows.Cast<Window>().Any(w => w.IsVisible))
                {
                    Environment.Exit(1);
                }
            }
        }

        private void RunBHawCAnalysis(ViewModel.MainWindowViewModel viewModel, bool selectedOnly)
        {
            try
            {
                Console.WriteLine("Converting to SuperElement...");
                viewModel.RunAllBHawCJobsParallell(selectedOnly);
                Thread.Sleep(1000);
                BHawCJob.TerminateProcessing(true);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("----> Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void RunFatigueAnalysis(StartupEventArgs e, ViewModel.MainWindowViewModel viewModel)
        {
            try
            {
                Console.WriteLine("Run Fatigue Analysis...");

                viewModel.ShallRunWajac = true;
                viewModel.ShallRunMerger = true;
                viewModel.ShallRunSestra = true;
                viewModel.ShallRunFramework = true;

                viewModel.RunAll(CmdArguments.Parse.ShallAnalyseOnlySelected(e.Args));

                Thread.Sleep(1000);
                WindAnalysisJob.TerminateProcessing(true);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("----> Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        private static void ProduceResultReport(StartupEventArgs e, ViewModel.MainWindowViewModel viewModel)
        {
            try
            {
                if (!CmdArguments.Parse.ShallProduceFatigueReport(e.Args)) return;

                Console.WriteLine("Produce Result Report...");
                viewModel.ShallShowWorstResultsForEachNode = false;
                viewModel.UseBoundaryValue = false;
                viewModel.SummaryOfResults();

                var resultFileName = Path.Combine(viewModel.ProjectFolderPath,
                    CmdArguments.Parse.GetReportFileName(e.Args));

                viewModel.SaveReportToFile(resultFileName);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("----> Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            WindAnalysisJob.TerminateProcessing(true); // try to kill and lc client
        }

        protected override void OnStartup(StartupEventArgs e)
        {           
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));
            base.OnStartup(e);
        }

        /// <summary>
        /// Selects all text in TextBox on it's focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            
            if (sender is TextBox tb)
                tb.SelectAll();
        }
    }
}
