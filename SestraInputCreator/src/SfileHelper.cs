/*
 * Edits or deletes the file named prefix plus "S1.FEM" in a working directory, and each method
 * logs any failure and rethrows it as an ApplicationException carrying the original exception's
 * text.
 */
using System;
using System.IO;
using System.Reflection;

namespace SestraInputCreator
{
    public static class SfileHelper
    {
        private static readonly log4net.ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void ModifySfileForDynamicAnalyses(string loadFilePrefix, string workingdirectory)
        {
            try
            {
                var path = Path.Combine(workingdirectory, loadFilePrefix + "S1.FEM");
                string str;
                using (var reader = new StreamReader(path))
                {
                    str = reader.ReadToEnd();
                    // Replaces the character at index 17 with a space, so "ABCDEFGHIJKLMNOPQRS"
                    // becomes "ABCDEFGHIJKLMNOPQ S"; text shorter than 18 characters throws and
                    // reaches the catch.
                    str = str.Substring(0, 17) + " " + str.Substring(18);
                }

                File.Delete(path);
                using (var writer = new StreamWriter(path, false))
                {
                    writer.Write(str);
                    writer.Flush();
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                // Only the text survives, so callers lose the original exception type.
                throw new ApplicationException(e.ToString());
            }
        }
        public static void DeleteSFile(string loadFilePrefix, string workingdirectory)
        {
            try
            {
                // File.Delete raises no error when the file is already absent, so repeated calls
                // succeed.
                File.Delete(Path.Combine(workingdirectory, loadFilePrefix + "S1.FEM"));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ApplicationException(ex.ToString());
            }
        }
    }
}
