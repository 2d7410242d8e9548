/*
 * Looks up the default installed application for a given name through the shared
 * AppVersionServiceLocator searcher and returns its executable path or version string, or reports
 * whether one is found. Each method catches any exception, logs it with the current method, and
 * returns a fallback instead of throwing: an empty string, "0.0.0", or false.
 */
using System;
using GALDALOR.ApplicationVersionManager.Core;

namespace AVMHelper
{
    public static class GetInstalledVersions
    {
        private static readonly log4net.ILog Log = Logger.LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static string FrameworkVersionNumber()
        {
            // Uses the fixed name "Framework", so it falls back to "0.0.0" just as
            // GetVersionNumber does.
            return GetVersionNumber("Framework");
        }

        public static string GetExe(string application)
        {
            try
            {
                var appSearcher = GALDALOR.ApplicationVersionManager.Core.AppVersionServiceLocator.Default.AppVersionSearcher;
                // If no default application is found and the searcher returns null, reading
                // ExeFilePath throws, and the catch turns that into "".
                return appSearcher.GetDefaultApplication(application).ExeFilePath;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", System.Reflection.MethodBase.GetCurrentMethod(), e);
                return "";
            }
        }

        public static string GetVersionNumber(string applicationName)
        {
            try
            {
                var appSearcher = AppVersionServiceLocator.Default.AppVersionSearcher;
                var installedApp = appSearcher.GetDefaultApplication(applicationName);
                // A null result here ends up in the catch the same way, giving "0.0.0".
                return installedApp.VersionNumber;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), e);
                return "0.0.0";
            }
        }

        public static bool ApplicationIsListedInAvm(string application)
        {
            try
            {
                // A null result and a failed search both give false, so callers can tell them
                // apart only from the log.
                return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application) != null;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Problem searching for application {0} in AVM.", application);
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), e);
                return false;
            }
        }
    }
}
