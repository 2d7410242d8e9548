using System.Collections.Specialized;
using System.IO;

namespace FolderHelper
{
    /// <summary>
    /// Files in folders.
    /// </summary>
    public static class FilesInFolders
    {
        /// <summary>
        /// Removes the not existing files from list.
        /// </summary>
        /// <returns>The not existing files from list.</returns>
        /// <param name="paths">Paths.</param>
        public static StringCollection RemoveNotExistingFilesFromList(StringCollection paths)
        {
            // A new collection is always returned, so callers get an empty list rather than null
            // when the input is null.
            StringCollection retval = new StringCollection();
            if (paths == null)
            {
                return retval;
            }
            foreach (string path in paths)
            {
                // Only paths that are files now are kept; directories and empty or null entries
                // fail File.Exists and are dropped.
                if (File.Exists(path))
                {
                    retval.Add(path);
                }
            }
            return retval;
        }
    }
}
