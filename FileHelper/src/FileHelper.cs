using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using FolderHelper;
using log4net;
using Logger;
using SesamWindModel;
using StringHelper;

namespace FileHelper
{
    public static class FileHelper
    {
        private const string TextAfterPrefixForStructureFiles = "_T";
        private const string TextAfterPrefixForWajacFiles = "_L";
        private const string SuffixForWindAndWaveLoadsFileBothSuffixes = "withWave_new_";
        public const string SuffixForStructureWithWaveLoadsfile = "withWave_";
        private const string TextAfterPrefixForSestraOutputFiles = "_R";
        private const string TextAfterPrefixForFrameworkOutputFiles = "_F";

        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the first line of a multi-line string
        /// </summary>
        /// <param name="text">Muli-line string</param>
        /// <returns>First line of string</returns>
        public static string GetFirstLineOfString(string text)
        {
            try
            {
                // Splitting on '\n' and dropping '\r' handles both Windows and Unix line endings;
                // a null text throws and yields "".
                return text.Split('\n')[0].Replace("\r", "");
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string GenerateFolderNameFromLoadcaseNameAndGuid(string projectFolderPath, SesamWindExtensionSetUpWaveWindCombination loadcase)
        {
            // When Name is not known use UniqueId instead
            string outputFolderName =
                string.IsNullOrEmpty(loadcase.Name)
                    ? Path.Combine(projectFolderPath, loadcase.UniqueId)
                    : Path.Combine(projectFolderPath, string.Format("{0}-{1}", loadcase.Name, loadcase.UniqueId));
            return outputFolderName;
        }

        public static string GenerateFolderNameForLoadcaseOrTakeExistingIfExists(string projectFolderPath, SesamWindExtensionSetUpWaveWindCombination combination)
        {
            // A folder already holding the "Name-UniqueId" text (or only the UniqueId) is reused,
            // so a renamed load case keeps its existing results folder.
            string res =
                FolderHelper.FindFolder.ThatContainsThisText(projectFolderPath, combination.Name + "-" + combination.UniqueId, combination.UniqueId);
            if(string.IsNullOrEmpty(res))
                res = GenerateFolderNameFromLoadcaseNameAndGuid(projectFolderPath, combination);
            return res;
        }

        /// <summary>
        /// Finds the file name for the validation file that corresponds to the structure file
        /// </summary>
        /// <param name="femFileName"></param>
        /// <param name="femFileNumber"></param>
        /// <returns></returns>
        public static string GetWajacOutputL(string femFileName, int femFileNumber)
        {
            return GetStructureFilePrefix(femFileName) + SuffixForStructureWithWaveLoadsfile + "L" + femFileNumber + ".FEM";
        }

        public static string GetWajacOutputS(string femFileName, int femFileNumber)
        {
            return GetStructureFilePrefix(femFileName) + SuffixForStructureWithWaveLoadsfile + "S" + femFileNumber + ".FEM";
        }

        public static string GetMergeOutputL(string femFileName, int femFileNumber)
        {
            return GetStructureFilePrefix(femFileName) + SuffixForWindAndWaveLoadsFileBothSuffixes + "L" + femFileNumber + ".FEM";
        }

        public static string GetMergeOutputS(string femFileName, int femFileNumber)
        {
            return GetStructureFilePrefix(femFileName) + SuffixForWindAndWaveLoadsFileBothSuffixes + "S" + femFileNumber + ".FEM";
        }

        public static string GetCombinationFileName(string structureFile)
        {
            return GetFemFileWithNewSuffix(structureFile, GetStructureFileNumber(structureFile),
                SuffixForWindAndWaveLoadsFileBothSuffixes);
        }

        public static string GetWaveFileName(string structureFile)
        {
            if (string.IsNullOrEmpty(structureFile))
                return structureFile;
            return GetFemFileWithNewSuffix(structureFile, GetStructureFileNumber(structureFile), SuffixForStructureWithWaveLoadsfile);
        }

        public static string GetSestraFileNameIfFileExist(string workingDirectory, string getStructureFilePrefix)
        {
            // Looks for the merged "withWave_new_" file first, then the wave-only one, both with
            // stub "S" and number 1; null when neither exists.
            if (File.Exists(Path.Combine(workingDirectory, getStructureFilePrefix + "withWave_new_S1.FEM")))
                return Path.Combine(workingDirectory, getStructureFilePrefix + "withWave_new_S1.FEM");
            if (File.Exists(Path.Combine(workingDirectory, getStructureFilePrefix + "withWave_S1.FEM")))
                return Path.Combine(workingDirectory, getStructureFilePrefix + "withWave_S1.FEM");
            return null;

        }

        public static string GetSestraInputFile(string structureFilePath, int femFileNumber, string workingDirectory)
        {
            Log.Debug("Start Setting GetSestraInputFile:");
            // The merged wind-and-wave file is preferred over the wave-only file; on a miss for
            // both an empty string is returned, not null.
            string sestraFileName = GetFemFileWithNewSuffix(structureFilePath, femFileNumber, SuffixForWindAndWaveLoadsFileBothSuffixes);
            string file = Path.Combine(workingDirectory, sestraFileName);
            Log.DebugFormat("Try finding: {0}: ", file);
            if (File.Exists(file))
            {
                Log.DebugFormat("Returning: {0}", sestraFileName);
                return sestraFileName;
            }
            sestraFileName = GetFemFileWithNewSuffix(structureFilePath, femFileNumber, SuffixForStructureWithWaveLoadsfile);
            file = Path.Combine(workingDirectory, sestraFileName);
            Log.DebugFormat("Try finding: {0}: ", file);
            if (File.Exists(file))
            {
                Log.DebugFormat("Returning: {0}", sestraFileName);
                return sestraFileName;
            }

            Log.DebugFormat("Returning SestraInputFile: {0}", string.Empty);
            return string.Empty;
            
        }

        public static string GetFemFileWithNewSuffix(string structureFilePath, int femFileNumber, string newSuffix)
        {
            // Only the file name is used, so the result has no folder; the stub is always "L",
            // giving names like "jacket_withWave_new_L1.FEM".
            return FemFileName(GetStructureFilePrefix(Path.GetFileName(structureFilePath)) + newSuffix,
                femFileNumber, "L");
        }

        public static string FemFileName(string prefix, int number, string stub)
        {
            StringBuilder sb = new StringBuilder(prefix);
            sb.Append(stub);
            sb.Append(number);
            sb.Append(".FEM");
            return sb.ToString();
        }


        public static string SinFileName(string prefix, int number, string stub)
        {
            StringBuilder sb = new StringBuilder(prefix);
            sb.Append(stub);
            sb.Append(number);
            sb.Append(".SIN");
            return sb.ToString();
        }

        public static string SifFileName(string prefix, int number, string stub)
        {
            StringBuilder sb = new StringBuilder(prefix);
            sb.Append(stub);
            sb.Append(number);
            sb.Append(".SIF");
            return sb.ToString();
        }


        /// <summary>
        /// Returns the part of the file name that is the same for all files in the same case (Windload, Waveload or Wave and Wind)
        /// </summary>
        public static string GetStructureFilePrefix(string completeFileName)
        {
            string postFix = TextAfterPrefixForStructureFiles;
            string extension = ".FEM";
            return StructureFilePrefix(completeFileName, postFix, extension);
        }

        private static string StructureFilePrefix(string completeFileName, string postFix, string extension)
        {
            if (string.IsNullOrEmpty(completeFileName))
                return "";
            if (Path.GetExtension(completeFileName) != extension)
                return "";
            // The prefix is the text before the last "_T"; the digits between it and the extension
            // must form the file number, e.g. "jacket_T2.FEM" gives "jacket_".
            int indexOfPostfix = completeFileName.LastIndexOf(postFix, StringComparison.InvariantCulture);
            if (indexOfPostfix < 0)
                return "";
            // The last occurrence of the extension marks where the number ends; the comparison
            // with Path.GetExtension above is case-sensitive, so ".fem" yields "".
            int indexOfUnderscore = completeFileName.LastIndexOf(extension, StringComparison.InvariantCulture);
            int startIndex = indexOfPostfix + postFix.Length;
            int length = indexOfUnderscore - indexOfPostfix - postFix.Length;
            // A name such as "a_Tx.FEM" or "a_T.FEM" (empty number) is rejected here and returns
            // "".
            if (!StringHelper.Parse.IsDigitsOnly(completeFileName.Substring(startIndex, length)))
                return "";

            // The postfix is cut off and a single underscore put back, so callers append a suffix
            // directly, e.g. "jacket_" + "withWave_" + "L2.FEM".
            return completeFileName.Remove(indexOfPostfix) + "_";
        }

        /// <summary>
        /// Returns the part of the file name that is the same for all files in the same case (Windload, Waveload or Wave and Wind)
        /// from a Sestra file name (contains _L and not _T)
        /// </summary>
        public static string GetSestraFilePrefix(string completeFileName)
        {
            string postFix = TextAfterPrefixForWajacFiles;
            string extension = ".FEM";
            return StructureFilePrefix(completeFileName, postFix, extension);
        }

        /// <summary>
        /// Returns the part of the file name that is the same for all files in the same case (Windload, Waveload or Wave and Wind)
        /// </summary>
        public static string GetFrameworkFilePrefix(string completeFileName)
        {
            string postFix = TextAfterPrefixForSestraOutputFiles;
            string extension = ".SIN";
            return StructureFilePrefix(completeFileName, postFix, extension);
        }
        /// <summary>
        /// Returns the part of the file name that is the same for all files in the same case (Windload, Waveload or Wave and Wind)
        /// </summary>
        public static string GetFrameworkOutputFilePrefix(string completeFileName)
        {
            string postFix = TextAfterPrefixForFrameworkOutputFiles;
            string extension = ".SIN";
            return StructureFilePrefix(completeFileName, postFix, extension);
        }

        /// <summary>
        /// Returns the part of the file name that is the same for all files in the same case (Windload, Waveload or Wave and Wind)
        /// </summary>
        public static string GetFrameworkSifOutputFilePrefix(string completeFileName)
        {
            string postFix = TextAfterPrefixForFrameworkOutputFiles;
            string extension = ".SIF";
            return StructureFilePrefix(completeFileName, postFix, extension);
        }


        /// <summary>
        /// Replaces file, given by targetFullPath, with file given by sourceFullPath
        /// </summary>
        /// <param name="targetFullPath">File to be replaced</param>
        /// <param name="sourceFullPath">File with new content</param>
        public static void ReplaceTargetFileWithSourceFile(string sourceFullPath, string targetFullPath)
        {
            if (string.IsNullOrEmpty(sourceFullPath) || string.IsNullOrEmpty(targetFullPath))
                return;
            Log.DebugFormat("{0} Source:{1} Target:{2}", MethodInfo.GetCurrentMethod(), sourceFullPath.ToUpperInvariant(), targetFullPath.ToUpperInvariant());
            try
            {
                // Paths are compared case-insensitively, so copying a file onto itself is skipped
                // rather than deleting the source.
                if (sourceFullPath.ToUpperInvariant() == targetFullPath.ToUpperInvariant())
                    return;
                // If the user cancels, the target is left in place and File.Copy below throws; the
                // exception is only logged, so nothing is overwritten.
                if (File.Exists(targetFullPath) &&
                    MessageBox.Show("The file " + targetFullPath + " already exists. Overwrite?", "File exists",
                                    MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    File.Delete(targetFullPath);
                }

                DirectoryInfo parentDir = Directory.GetParent(targetFullPath);
                if (!Directory.Exists(parentDir.ToString()))
                {
                    Directory.CreateDirectory(parentDir.ToString());
                }
                File.Copy(sourceFullPath, targetFullPath);
                
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Extracts the integer from end of file name, e.g. structureT2.FEM = 2
        /// </summary>
        /// <param name="completeFileName">Name of file to extract integer from</param>
        /// <returns>Integer extracted from file name, 1 of none found</returns>
        public static int GetStructureFileNumber(string completeFileName)
        {
            if (completeFileName == null)
                return 1;
            int tIndex = completeFileName.LastIndexOf(TextAfterPrefixForStructureFiles, StringComparison.Ordinal);
            int dotIndex = completeFileName.LastIndexOf(".", StringComparison.Ordinal);
            // The number is everything between the last "_T" and the last dot, e.g.
            // "structure_T12.FEM" gives 12; a non-numeric part falls back to file number 1.
            int number;
            if (tIndex >= 0 && dotIndex >= 0 && dotIndex>(tIndex + TextAfterPrefixForStructureFiles.Length) &&
                int.TryParse(completeFileName.Substring(tIndex + TextAfterPrefixForStructureFiles.Length, dotIndex - tIndex - TextAfterPrefixForStructureFiles.Length), out number))
                return number;
            // Null, no "_T", or nothing between "_T" and the dot all fall back to file number 1.
            return 1;
        }

        /// <summary>
        /// Returns part of the filename that is the same in all cases, given the path and the complete file name.
        /// </summary>
        /// <param name="path">Workingdir of the user's case</param>
        /// <param name="completeFileName">Filename</param>
        /// <returns>Name of file with path of workingdir of the user's case</returns>
        public static string GetWajacFilePrefix(string path, string completeFileName)
        {
            if (completeFileName.IndexOf(TextAfterPrefixForWajacFiles) >= 0)
                return path + completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForWajacFiles));
            return "";
        }

        public static string GetWajacFileSuffix(string path, string completeFileName)
        {
            if (completeFileName.IndexOf(TextAfterPrefixForWajacFiles) >= 0)
                return path + completeFileName.Substring(completeFileName.IndexOf(TextAfterPrefixForWajacFiles) + TextAfterPrefixForWajacFiles.Length);
            return "";
        }

        public static List<string> GetListOfFilesWithCertainFileTypeOrCommentIfNoSuchileExists(string path, string fileTypePattern)
        {
            List<string> fileNames = GetListOfFilesWithCertainFileType(path, fileTypePattern);

            // When nothing matches, the list holds one placeholder message instead of being empty,
            // so callers must not treat it as a file name.
            if (fileNames.Count == 0)
                fileNames.Add(WriteThatNoSuchFilesExistsInTheGivenFolder(fileTypePattern));

            return fileNames;
        }

        public static List<string> GetListOfFilesWithCertainFileType(string path, string fileTypePattern)
        {
            List<string> fileNames = new List<string>();
            if (path == null || !Directory.Exists(path))
                return fileNames;

            DirectoryInfo d = new DirectoryInfo(path);
            if (fileTypePattern == null)
                return fileNames;
            var files = d.GetFiles(fileTypePattern);
            fileNames.AddRange(from fileInDirectory in files
                               select fileInDirectory.Name);
            return fileNames;
        }

        public static string WriteThatNoSuchFilesExistsInTheGivenFolder(string fileTypePattern)
        {
            return string.Format("<Folder contains no {0} files>",fileTypePattern);
        }

        public static long GetAvailableSpaceOnDisk(string projectFolderPath)
        {
            if (projectFolderPath == null)
                return 0;
            long availableFreeSpace = 0;
            try
            {
                DriveInfo d = new DriveInfo(Path.GetPathRoot(projectFolderPath));
                // Integer division truncates to whole gigabytes, so 1.9 GB free reports 1; any
                // failure also reports 0.
                availableFreeSpace = d.AvailableFreeSpace / 1024 / 1024 / 1024;

            }
            catch (Exception)
            {
                return 0;
            }
            return availableFreeSpace;
        }

        private static readonly Regex IsGuid = new Regex(
            "^(\\{){0,1}[0-9a-fA-F]{8}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{12}(\\}){0,1}$",
            RegexOptions.Compiled);

        public static string[] GetGuidDirectories(string projectFolderPath)
        {
            string[] guidDirectories;
            try
            {
                var res = new List<string>();
                string[] dirNames = Directory.GetDirectories(projectFolderPath);
                foreach (string dirName in dirNames)
                {
                    string guidFolder = new DirectoryInfo(dirName).Name;
                    // Only folders named exactly as a GUID, with or without braces, are listed, so
                    // load-case folders named "Name-Guid" are never returned.
                    if (IsGuid.IsMatch(guidFolder))
                        res.Add(guidFolder);
                }
                guidDirectories = res.ToArray();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                guidDirectories = new string[] { };
            }
            return guidDirectories;
        }

        /// <summary>
        /// Attempts to delete sub-folder, containing files and folders.
        /// If required files are missing, the folder is not deleted
        /// </summary>
        /// <param name="projectFolder">The folder containing the subfolder</param>
        /// <param name="guidFolder">The name of the subfolder</param>
        private static void TryToDeleteFolder(string projectFolder, string guidFolder)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(projectFolder + Path.DirectorySeparatorChar + guidFolder);
                foreach (var fileInfo in dirInfo.GetFiles())
                    fileInfo.Delete();
                // Only top-level files are removed first; Directory.Delete is non-recursive, so a
                // folder with subfolders fails and is only logged.
                Directory.Delete(dirInfo.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to delete folder {0}/{1}", projectFolder, guidFolder);
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
            }
        }

        public static void TryToDeleteFolder(string directory)
        {
            string[] files = Directory.GetFiles(directory);
            string[] dirs = Directory.GetDirectories(directory);

            foreach (string file in files)
            {
                // Clearing read-only attributes first lets File.Delete succeed on protected files.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                TryToDeleteFolder(dir);
            }

            // Runs after files and subfolders are gone, so the non-recursive delete finds the
            // folder empty; exceptions propagate to the caller.
            Directory.Delete(directory, false);
        }
        /// <summary>
        /// Deletes folders in projectFolderPath that are not defined by current model file
        ///WaveWindCombinations is the defined Wind and Wave analysis from the SesamWind model file
        /// </summary>
        public static bool DeleteUnunsedWaveWindFolders(SesamWindExtensionSetUpWaveWindCombination[] waveWindCombinations, string projectFolderPath)
        {
            if (waveWindCombinations == null)
                return false;
            string[] allGuidDirs = GetGuidDirectories(projectFolderPath);
            IEnumerable<string> combinationsGuids = from comb in waveWindCombinations select comb.UniqueId;
            // GUID folders whose name matches no UniqueId in the model are removed; comparison is
            // ordinal and case-sensitive.
            IEnumerable<string> guidDirsForDeletion = allGuidDirs.Except(combinationsGuids);
            foreach (string guidFolder in guidDirsForDeletion)
            {
                TryToDeleteFolder(projectFolderPath, guidFolder);
            }
            return true;
        }


        /// <summary>
        /// Returns true of directory exists.
        /// If UnauthorizedAccessException is thrown directory is assumed to exist 
        /// (since this will throw when no access is granted, everything else than convert to boolean)
        /// </summary>
        /// <param name="dirName">Complete path to directory</param>
        /// <returns>True if directory exists</returns>
        public static bool DirectoryExists(string dirName)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirName);
                // Listing files forces an access check; a missing or invalid path throws and gives
                // false.
                dirInfo.GetFiles(); // In order to catch exceptions
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // An access-denied folder is reported as existing.
                return true;    // since this will throw when no access is granted, everything else than convert to boolean
            }
            catch
            {
                return false;
            }

        }

        public static bool FileExists(string fullFileName)
        {
            try
            {
                // Existence here means the file can be opened for reading; a locked or unreadable
                // file counts as missing.
                StreamReader dirInfo = new StreamReader(fullFileName);
                dirInfo.Close(); // In order to catch exceptions
                return true;
            }
            catch
            {
                return false;
            }
        }


        public static bool ClaimProject(string selectedFolder, bool isDosMode)
        {
            if (string.IsNullOrEmpty(selectedFolder))
                return false;
            if (!DirectoryExists(selectedFolder))
                return false;
            // The lock is taken silently when free or already ours; only a lock held by another
            // process asks the user, and in DOS mode it is always forced.
            if (TakeAccessControlOfCurrentProjectFolder(selectedFolder))
                return true;
            if (AskUserToClaimProject(isDosMode))
                return ForceTakeAccessControlOfCurrentProjectFolder(selectedFolder);
            return false;
        }

        public static bool AskUserToClaimProject(bool isDosMode)
        {
            if (isDosMode)
                return true;  // Disable when in dos mode
            MessageBoxResult res = MessageBox.Show("This project is locked for writing by another instance of Fatigue Manager. Do you want to take control?",
                "Warning", MessageBoxButton.YesNo);
            return MessageBoxResult.Yes == res;
        }

        public static bool ForceTakeAccessControlOfCurrentProjectFolder(string projectFolder)
        {
            try
            {
                // Overwrites the lock file with this process id, taking the project from any other
                // instance.
                var streamWriter = new StreamWriter(Path.Combine(projectFolder, "lockfile.lock"), false);
                streamWriter.WriteLine(Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));
                streamWriter.Close();
                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Checks if the current session has access control of given project. Returns true for access ok, false otherwise
        /// </summary>
        public static bool TakeAccessControlOfCurrentProjectFolder(string projectFolder)
        {
            try
            {
                string processId = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
                string lockFile = Path.Combine(projectFolder, "lockfile.lock");
                // An existing lock only grants access when its first line is this process id;
                // otherwise false without touching the file.
                if (FileExists(lockFile))
                    return LockFileIsOwnedByCurrentSession(lockFile, processId);
                var streamWriter = new StreamWriter(lockFile);
                streamWriter.WriteLine(processId);
                streamWriter.Close();
                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        public static bool LockFileIsOwnedByCurrentSession(string lockFile, string processId)
        {
            try
            {
                // A lock file that is empty or unreadable counts as not owned.
                return File.ReadAllLines(lockFile)[0] == processId;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removed lock file if it exists
        /// </summary>
        /// <param name="projectFolder"></param>
        /// <returns></returns>
        public static bool ReleaseProject(string projectFolder)
        {
            try
            {
                if (projectFolder == null)
                    return false;
                string lockfileFullPath = Path.Combine(projectFolder, "lockfile.lock");
                if (!FileExists(lockfileFullPath))
                    throw new FileNotFoundException();
                MakeSureFileIsNotWriteProtected(lockfileFullPath);
                // The lock is deleted only when this process wrote it, so one instance never
                // releases another's claim.
                if (File.ReadAllLines(lockfileFullPath)[0] !=
                    Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture))
                    return false;
                File.Delete(lockfileFullPath);
                return true;
            }
            catch (FileNotFoundException)
            {
                Log.InfoFormat("Could delete lockfile from {0}. File not found.", projectFolder);
                return false;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        private static void MakeSureFileIsNotWriteProtected(string file)
        {
            try
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
            }

        }

        /// <summary>
        /// Change the case of an inputted file path to the actual capitalization
        /// in the file system.
        /// </summary>
        /// <param name="dirInfo">A file path</param>
        /// <returns>Input path and file name with the actual capitalization
        /// of each directory and file</returns>
        private static string GetProperDirectoryCapitalization(DirectoryInfo dirInfo)
        {
            DirectoryInfo parentDirInfo = dirInfo.Parent;
            if (null == parentDirInfo)
                return dirInfo.Name;
            // Each level is looked up in its parent to get the stored casing; a missing folder
            // throws and the caller returns the input unchanged.
            return Path.Combine(GetProperDirectoryCapitalization(parentDirInfo),
                                parentDirInfo.GetDirectories(dirInfo.Name)[0].Name);
        }


        /// <summary>
        /// Change the case of an inputted file path to the actual capitalization
        /// in the file system.
        /// </summary>
        /// <param name="fileName">A file path</param>
        /// <returns>Input path and file name with the actual capitalization
        /// of each directory and file</returns>
        public static string GetProperFilePathCapitalization(string filename)
        {
            try
            {
                // no file system, move on
                if (filename.StartsWith(@"\\"))
                {
                    return filename;
                }
                FileInfo fileInfo = new FileInfo(filename);
                DirectoryInfo dirInfo = fileInfo.Directory;
                return Path.Combine(GetProperDirectoryCapitalization(dirInfo),
                                    dirInfo.GetFiles(fileInfo.Name)[0].Name);
            }
            catch (Exception)
            {
                return filename;
            }
        }


    }
}
