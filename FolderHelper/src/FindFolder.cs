using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;

namespace FolderHelper
{
    /// <summary>
    /// Find folders that contain specific string.
    /// </summary>
    public static class FindFolder
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Find folder whose path contains this "text" starting from parent folder.
        /// </summary>
        /// <param name="parentFolder">Parent folder.</param>
        /// <param name="text">Text.</param>
        /// <param name="alternativeText">Alternative text.</param>
        public static string ThatContainsThisText(string parentFolder, string text, string alternativeText)
        {
            try
            {
                // An empty search text would match every subfolder through Contains, so it yields
                // an empty result instead.
                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }

                // Contains is case-sensitive and tests the whole path, so text found in the parent
                // part of the path matches the first subfolder.
                string found = Directory.GetDirectories(parentFolder).FirstOrDefault(dir => dir.Contains(text));

                if (!string.IsNullOrEmpty(found))
                {
                    return found;
                }

                // The alternative is tried only when the main text finds nothing.
                if(string.IsNullOrEmpty(alternativeText))
                {
                    return string.Empty;
                }

                found = Directory.GetDirectories(parentFolder).FirstOrDefault(dir => dir.Contains(alternativeText));
                if (!string.IsNullOrEmpty(found))
                {
                    return found;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing parent folder, is logged and ends in an empty
                // string.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the deleted directory.
        /// </summary>
        /// <returns>The deleted directory name.</returns>
        /// <param name="directory">Directory.</param>
        public static string GetDeletedDirectoryName(string directory)
        {
            try
            {
                // For example, "C:\sync\Photos" gives "C:\sync\_deleted_Photos" in the same
                // parent.
                return Path.Combine(Directory.GetParent(directory).ToString(), string.Format("{0}{1}", "_deleted_", Path.GetFileName(directory)));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }

            // Null here, unlike the empty string from the search, marks a failure that was logged.
            return null;
        }

        /// <summary>
        /// Find folder whose path contains this "text" starting from parent folder, with no alternative text.
        /// </summary>
        /// <param name="parentFolder">Parent folder.</param>
        /// <param name="text">Text.</param>
        public static string ThatContainsThisText(string parentFolder, string text)
        {
            return ThatContainsThisText(parentFolder, text, string.Empty);
        }
    }
}
