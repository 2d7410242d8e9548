/*
 * Builds a Windows-style relative path from a file or directory to a target. It walks up the
 * source folder one level at a time, adding "..\" per step, until that folder is a prefix of the
 * target, then appends the rest of the target. Relative inputs are first joined to the current
 * directory, and paths are compared lowercased.
 */
using System;
using System.IO;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    public static class PathHelper
    {
        public static string GetRelativePath(string absPathFromFile, string absPathTo)
        {
            string pathFrom, pathTo;
            // An existing directory is the starting folder itself; anything else is treated as a
            // file, and its containing folder is used.
            bool irr = Directory.Exists(absPathFromFile);
            if (!Path.IsPathRooted(absPathFromFile)) pathFrom = Environment.CurrentDirectory + @"\" + absPathFromFile;
            else pathFrom = absPathFromFile;

            if (!Path.IsPathRooted(absPathTo))
            {
                pathTo = Environment.CurrentDirectory + @"\" + absPathTo;
            }
            else pathTo = absPathTo;
            string relativePath = "";

            string absFromFileFolder = irr ? pathFrom : Path.GetDirectoryName(pathFrom);
            string absPathToTrimmed = pathTo.ToLower().TrimEnd('\\');
            string absPathFromFileFolder = absFromFileFolder.ToLower();

            //check pat roots. if not the same we can't do the job;
            string rootOfpathTo = Path.GetPathRoot(absPathToTrimmed);
            string rootOfpathFrom = Path.GetPathRoot(pathFrom.ToLower());

            // Different roots, such as c: and d:, allow no relative route, so the absolute target
            // is returned.
            if (rootOfpathTo != rootOfpathFrom)
            {
                return pathTo; //there is no relative path;
            }
            else
            {
                string parentDirPath = absPathFromFileFolder;
                // The prefix must end at a separator, so "c:\ab" does not count as lying under "c:\a".
                while (!(absPathToTrimmed.StartsWith(parentDirPath) && (absPathToTrimmed.Length == parentDirPath.Length || parentDirPath.EndsWith(@"\") || absPathToTrimmed[parentDirPath.Length] == '\\')) && parentDirPath != "")
                {
                    parentDirPath = GetParentDirectoryPath(parentDirPath);
                    relativePath += @"..\";
                }

                if (parentDirPath == "") return pathTo; //there is no relatif path;

                if (pathTo.Length >= (parentDirPath.Length + 1))
                {
                    // Example: from c:\a\f.txt to c:\a\b, the folder c:\a is already a prefix, so
                    // Substring(5) yields "b". A root folder such as c:\ already ends in its
                    // separator, so only its length is skipped.
                    if (absPathFromFileFolder == rootOfpathFrom)
                    {
                        relativePath += pathTo.Substring(parentDirPath.Length);
                    }
                    else
                    {
                        relativePath += pathTo.Substring(parentDirPath.Length + 1);
                    }
                }
            }

            if (relativePath.Length == 0) relativePath = ".";

            return relativePath;
        }

        public static string GetParentDirectoryPath(string dirPath)
        {
            int i = dirPath.LastIndexOf('\\');

            // Example: c:\a\b gives c:\a, and c:\a gives c: without its separator. No backslash,
            // or one only at index 0, gives empty, which ends the walk in GetRelativePath.
            string parent = i > 0 ? dirPath.Substring(0, i) : "";

            return parent;
        }
    }
}
