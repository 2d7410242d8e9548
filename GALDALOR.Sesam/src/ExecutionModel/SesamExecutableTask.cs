/*
 * Runs an external program as one task step. It finds the executable through the application
 * version service unless SkipApplicationFind is set, starts it hidden with the context's arguments
 * and working directory, and polls it once a second until it exits. On each poll it checks the
 * scope for suspend or abort and from time to time asks ReadProgress for a fraction to report.
 * When the program ends, the exit code is compared with ExpectedReturnCode: a match sets progress
 * to 1.0 and any other code throws. A lookup failure marks the scope failed and an abort marks it
 * cancelled, and in both cases the exception is then rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GALDALOR.ApplicationVersionManager.Core;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.Commons.ExecutionModel;
using log4net;
using Logger;
using System.Reflection;

namespace GALDALOR.Sesam.ExecutionModel
{
    /// <summary>
    /// C must derive from SesamWindExecutableContext, which supplies the arguments, working
    /// directory and version-service config path read below.
    /// </summary>
    public class SesamExecutableTask<C> : ExecutableTaskBase<C> where C : SesamWindExecutableContext
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public SesamExecutableTask()
        {
            SkipApplicationFind = false;
        }
        /// <summary>
        /// Skip AVM searching and run dennoted executable (DefaultExecutableName). 
        /// Default Value= false (AVM searching is performed)
        /// </summary>
        public bool SkipApplicationFind { get; set; }

        /// <summary>
        /// The name of the application to invoke. For instance "Framework"
        /// </summary>
        public String Application { get; set; }

        /// <summary>
        /// Attempt to locate the default version installed on the node, i.e., the
        /// path to latest version is unknown. Set to Null for AVM to locate default version:
        /// </summary>
        public String RequiredVersion { get; set; }

        /// <summary>
        /// Platform to use, for 64 bits depends on how the executable is compiled."x86" or "x64"
        /// </summary>
        public String Platform { get; set; }

        /// <summary>
        /// The expected return code from successfully(!) running the external application.
        /// </summary>
        public int ExpectedReturnCode { get; set; }


        /// <summary>
        /// The executable obtained from Avm: i.e., Framework.exe
        /// </summary>
        public String DefaultExecutableName { get; set; }
        
        /// <summary>
        /// Subclasses may override this to locate the program another way. When the config path is
        /// given and the file exists, a service is built from that XML file. Otherwise the shared
        /// default locator is used, so a missing or mistyped path falls back to the default without
        /// notice.
        /// </summary>
        protected virtual String FindExecutable(String applicationName, 
                                                String requiredVersion,
                                                string platform,
                                                String defaultExeName,
                                                String appVersionServiceLocatorConfigPath)
        {   
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            Console.WriteLine("Find Executeable {0}, {1}, {2}, {3}",applicationName, requiredVersion, defaultExeName, appVersionServiceLocatorConfigPath);

            AppVersionService appVersionService;
            if (appVersionServiceLocatorConfigPath != null && File.Exists(appVersionServiceLocatorConfigPath))
            {
                appVersionService = new AppVersionService(new XmlDataContext(appVersionServiceLocatorConfigPath));
            }
            else
            {
                appVersionService = AppVersionServiceLocator.Default;
            }
            AppVersionSearcher appVersionSearcher = appVersionService.AppVersionSearcher;
            return GetExecutablePathFromAvm(applicationName, requiredVersion, platform, defaultExeName, appVersionSearcher);
        }

        /// <summary>
        /// Calls the searcher until a call returns without an ApplicationException. With
        /// NumberOfRetries 2, i takes the values 2, 1, 0 and -1, so up to four calls are made with
        /// no pause between them, and the fourth failure throws InvalidOperationException. Any
        /// other exception type leaves at once. A null result is returned as is, and the caller
        /// handles it.
        /// </summary>
        private static String GetExecutablePathFromAvm(String applicationName, String requiredVersion, string platform, String defaultExeName, AppVersionSearcher appVersionSearcher)
        {
            String executablePath = null;
            const int NumberOfRetries = 2;
            for (int i = NumberOfRetries; ; i--)
            {
                try
                {
                    executablePath = appVersionSearcher.GetExecutablePath(applicationName, requiredVersion, platform, defaultExeName);
                    break;
                }
                catch (ApplicationException)
                {
                    if (i < 0)
                    {
                        throw new InvalidOperationException("timeout.");
                    }
                }
            }
            return executablePath;
        }

        protected override void ExecuteTask(IScope scope, C context)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            Console.WriteLine("{0}", MethodBase.GetCurrentMethod());

            // Scope and context are checked first because every later step writes status to the
            // scope and reads paths from the context.
            if (scope == null)
            {
                Log.ErrorFormat("{0}: {1}", MethodBase.GetCurrentMethod(), "Scope not specified.");
                throw new NullReferenceException("Scope not specified.");
            }

            if (context == null)
            {
                Log.ErrorFormat("{0}: {1}", MethodBase.GetCurrentMethod(), "Context not specified.");
                throw new NullReferenceException("Context not specified.");
            }

            // A null Application stops the task before any lookup or process start.
            if (Application == null)
            {
                Log.ErrorFormat("{0}: {1}", MethodBase.GetCurrentMethod(), "Scope not specified.");
                throw new ApplicationException("Scope not specified.");
            }

            // Find location of application

            String executableName;
            if (!SkipApplicationFind)
            {
                try
                {
                    // Lookup errors, a null result and the ApplicationException thrown for it all
                    // reach the catch below, which marks the scope failed before rethrowing.
                    executableName = FindExecutable(Application, RequiredVersion, Platform, DefaultExecutableName, context.AppVersionServiceLocatorConfigPath);
                    if (executableName == null)
                    {
                        String errMessage = String.Format("Executable for {0} not found", Application);
                        Log.ErrorFormat("{0}: {1}", MethodBase.GetCurrentMethod(), errMessage);
                        throw new ApplicationException(errMessage);
                    }

                    // If the located file is named after Application rather than
                    // DefaultExecutableName, the file name is swapped (compared without case)
                    // and the folder is kept as it is. For example, with Application "Splice"
                    // and DefaultExecutableName "gensod", "...\Splice.exe" becomes "...\gensod".
                    if (!String.IsNullOrEmpty(DefaultExecutableName) && !executableName.EndsWith(DefaultExecutableName) && executableName.ToUpperInvariant().EndsWith((Application + ".exe").ToUpperInvariant()))
                    {
                        executableName = Path.Combine(Path.GetDirectoryName(executableName), DefaultExecutableName);
                    }
                }
                catch (Exception ex)
                {
                    scope.State = TaskProgressEventType.HasFailed;
                    scope.Status = ex.Message;
                    scope.Update();
                    throw;
                }
            }
            else
            {
                // With the lookup skipped, DefaultExecutableName is passed to Process.Start as
                // given, so it must be a path or a name that Process.Start can resolve.
                executableName = (DefaultExecutableName);
            }


            // Status is published before the start, so the scope already names the file even if
            // starting it throws.
            scope.Status = String.Format("Starting process {0}.", executableName);
            Log.DebugFormat(scope.Status);
            Console.WriteLine(scope.Status);
            scope.Update();

            // Prepare to start the application
            ProcessStartInfo processStartInfo = new ProcessStartInfo(executableName, context.Arguments)
            {
                WorkingDirectory = context.WorkingDirectory,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            //Start the program
            Process process = Process.Start(processStartInfo);

            // Counts completed one-second polls and sets how often progress is read.
            int watch = 0;

            // Wait for the program to complete, poll every second for Stop or Abort
            while (!process.HasExited)
            {
                try
                {
                    ((IControlEventCoordination)scope).CheckIfSuspendOrAbort();
                }
                catch (Exception)
                {
                    // An abort or suspend signal arrives as an exception. The process is killed
                    // through ProcessUtilities.KillRecursively, the scope is marked cancelled, and
                    // the exception is rethrown to end the task.
                    ProcessUtilities.KillRecursively(process);
                    scope.State = TaskProgressEventType.HasBeenCancelled;
                    scope.Status = "Application task was aborted by the client";
                    scope.Update();
                    throw;
                }
                Thread.Sleep(1000);
                watch++;
                // Progress is read on each of the first nine polls and then on every fifth: watch
                // values 1 to 9, then 10, 15, 20 and so on. Only values above zero are pushed, so
                // the base ReadProgress, which returns 0.0, never changes the scope's progress.
                if (watch % 5 == 0 || watch < 10)
                {
                    double progress = ReadProgress(context.WorkingDirectory, context.Arguments);
                    if (progress > 0)
                    {
                        scope.Progress = progress;
                        scope.Update();
                    }
                }
            }

            // Check the result
            if (process.ExitCode == ExpectedReturnCode)
            {
                scope.Progress = 1.0;
                scope.Status = "Program finished";
                scope.Update();
            }
            else
            {
                // For example, with 0 expected, an exit code of 1 lands here. Status is set and
                // the scope updated first, then ApplicationException names the executable and the
                // code. The scope state itself is not changed here.
                String errMessage = String.Format("{0} terminated with exit code {1}.", executableName, process.ExitCode);
                scope.Status = errMessage;
                scope.Update();
                Log.ErrorFormat("{0}: {1}", MethodBase.GetCurrentMethod(), errMessage);
                throw new ApplicationException(errMessage);
            }
        }

        /// <summary>
        /// Hook for subclasses to report a fraction of work done, given the working directory and
        /// arguments. Results of zero or below are ignored by the poll loop.
        /// </summary>
        protected virtual double ReadProgress(string workingDirectory, string arguments)
        {
            return 0.0;
        }
    }
}
