/*
 * Opens a named embedded resource of a given assembly as a StreamReader, logging and rethrowing
 * any failure.
 */
#region Imports

using System.IO;
using System.Reflection;
using log4net;
using Logger;

#endregion

namespace ResourceHelper
{
    public static class ReadResource
    {
        #region Members

        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Error Logging Member

        public static StreamReader GetStream(Assembly assembly, string resourceFile)
        {
            try
            {
                Stream resourceStream = assembly.GetManifestResourceStream(resourceFile);
                 // A missing resource returns null rather than throwing, so callers must check the
                 // result.
                 return resourceStream != null ? new StreamReader(resourceStream) : null;

            }
            catch
            {
                var message = string.Format("Template File could not be found as embeded resource.");
                Log.Error(message);
                // Bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        
    }
}
