/*
 * Builds the output folder path for one load case inside the project folder.
 */
using System.IO;
using System.Windows;
using log4net;
using Logger;
using SesamWindModel;

namespace FileHelper
{
    public class CombinationFolder
    {
        /// <summary>
        /// Example: project "C:\P", name "Wind" and id "abc" give "C:\P\Wind-abc", while an empty
        /// name gives "C:\P\abc".
        /// </summary>
        public static string GenerateFolderNameFromLoadcaseNameAndGuid(string projectFolderPath, string loadcaseName, string uid)
        {
            // When Name is not known use UniqueId instead
            return string.IsNullOrEmpty(loadcaseName)
                       ? Path.Combine(projectFolderPath, uid)
                       : Path.Combine(projectFolderPath, string.Format("{0}-{1}", loadcaseName, uid));
        }
    }
}
