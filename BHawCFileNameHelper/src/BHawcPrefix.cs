/*
 * Copies one file into a fixed subfolder of a project directory, creating that subfolder first if
 * it is absent.
 */
using System;
using System.IO;

namespace BHawCFileNameHelper
{

    /// <summary>
    /// Constants for the BHawC Project Folder
    /// </summary>
    public static class BHawcPrefix
    {
        public const string BhawcFilesFolder = "_SuperElementFiles";

        public static void CopyToBHawCFolder(string projectDirectory, string siemensFile)
        {
            try
            {
                if (!Directory.Exists(System.IO.Path.Combine(projectDirectory, BhawcFilesFolder)))
                {
                    Directory.CreateDirectory(System.IO.Path.Combine(projectDirectory, BhawcFilesFolder));
                }
                // A null file still gets the folder created but skips the copy; a same-named file
                // already there is overwritten.
                if (siemensFile != null)
                {
                    File.Copy(siemensFile, System.IO.Path.Combine(projectDirectory, BhawcFilesFolder, Path.GetFileName(siemensFile)), true);
                }
            }
            catch (Exception e)
            {
                // Any failure, including folder creation, is rethrown as ApplicationException
                // carrying the original exception's full text.
                throw new ApplicationException(string.Format("Error in SuperElement converter: {0}", e));
            }
        }

    }
}
