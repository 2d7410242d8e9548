/*
 * Derives the names of related FEM files from a structure file name and manages files and folders
 * inside a project folder. Structure names carry a number after the first "_T" (e.g.
 * "3408_T8.FEM"), and load-case names carry a number after the first "_L". These parts are cut out
 * and recombined with a new suffix, a stub and ".FEM". The methods also list files by pattern,
 * report free disk space, and delete GUID-named subfolders that no wave/wind combination refers
 * to. A "lockfile.lock" in the project folder holds the owning process ID; ClaimProject writes it,
 * ReleaseProject deletes it, and both compare its first line with the current process ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using GALDALOR.BRIX.Explorer.Core.Utils;
using log4net;
using SesamWindModel;
using Logger;

namespace SesamWindGUI.ViewModel
{
    public static class FileHelper
    {
        private static readonly string TextAfterPrefixForWindAndWaveFiles = string.Concat(SuffixForWindAndWaveLoadsFile, "L");
        private static readonly string TextAfterPrefixForFrameworkFiles = string.Concat(SuffixForWindAndWaveLoadsFile, "");

        /// <summary>
        /// Used by the lock-file methods; the other methods log through MainWindowViewModel.Log
        /// instead.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Marks the start of the structure number; only its first occurrence in a name is used.
        /// </summary>
        private const string TextAfterPrefixForStructureFiles = "_T";
        /// <summary>
        /// Marks the start of the load-case part; only its first occurrence in a name is used.
        /// </summary>
        public const string TextAfterPrefixForWajacFiles = "_L";
        
        private const string SuffixForWindAndWaveLoadsFile = "_new_";
        private const string SuffixForFrameworkFiles = "_new_R";
        /// <summary>
        /// Resolves to "withWave_new_", which GetCombinationFileName inserts after the structure
        /// prefix.
        /// </summary>
        public const string SuffixForWindAndWaveLoadsFileBothSuffixes = "withWave" + SuffixForWindAndWaveLoadsFile;
        public const string SuffixForStructureWithWaveLoadsfile = "withWave_";

        /// <summary>
        /// Holds a wildcard, so it serves as the pattern argument for
        /// GetListOfFilesWithCertainFileType rather than as a literal ending.
        /// </summary>
        public const string WindDataFileSuffix = "*.wind";

        public static string GetCombinationFileName(string structureFile)
        {
            // For "C:\p\3408_T8.FEM" this yields "3408_withWave_new_L8.FEM": prefix "3408_", the
            // suffix, stub "L", number 8. The folder part is dropped.
            return GetFemFileWithNewSuffix(structureFile, GetStructureFileNumber(structureFile),
                                           SuffixForWindAndWaveLoadsFileBothSuffixes);
        }

       
        public static string GetWaveFileName(string structureFile)
        {
            // Null or empty input is returned unchanged instead of producing a name such as
            // "withWave_L1.FEM".
            if (!String.IsNullOrEmpty(structureFile))
            {
                return GetFemFileWithNewSuffix(structureFile, GetStructureFileNumber(structureFile),
                                               SuffixForStructureWithWaveLoadsfile);
            }
            return structureFile;
        }


        /// <summary>
        /// Only the file name of the path is kept. If it has no "_T", the prefix is empty and the
        /// result starts directly with newSuffix.
        /// </summary>
        public static string GetFemFileWithNewSuffix(string structureFilePath, int femFileNumber, string newSuffix)
        {
            //Remove "_T" and number
            string structureFilePrefix =
                GetStructureFilePrefix(System.IO.Path.GetFileName(structureFilePath)) + newSuffix;
            // The stub is always "L", so every derived name has the load-case form read by
            // GetWajacFilePrefix and GetWajacFileSuffix.
            return FemFileName(structureFilePrefix, femFileNumber, "L");
        }

        /// <summary>
        /// <see cref="GetFemFileWithNewSuffix"/>
        /// </summary>
        public static string FemFileName(string prefix, int number, string stub)
        {
            // Concatenates prefix, stub, number and ".FEM" with no separators, e.g.
            // ("3408_withWave_", 8, "L") gives "3408_withWave_L8.FEM".
            var file = new System.Text.StringBuilder(prefix);
            file.Append(stub);
            file.Append(number);
            file.Append(".FEM");
            return file.ToString();
        }

        public static string GetCorrespondingS_File(string lFile)
        {
            //Translate the 3408_T8_L1.FEM to the corresponding file, 3408_T8_S1.FEM
            string expectedWajacFile = GetWajacFilePrefix(string.Empty, lFile) + "_S" + GetWajacFileSuffix(string.Empty, lFile);
           
            // When "_L" is present, "_S" replaces it and the lengths match. When it is absent,
            // both parts are empty and the candidate is just "_S". The length check then normally
            // fails, giving "".
            if (lFile.Length != expectedWajacFile.Length)
            {
                return "";
            }
            return expectedWajacFile;
        }

        public static string GetStructureFilePrefix(string completeFileName)
        {
            // A null name or one with no "_T" gives "". Otherwise the text before the first "_T"
            // gets a trailing underscore, so "3408_T8.FEM" gives "3408_".
            if (completeFileName != null && completeFileName.IndexOf(TextAfterPrefixForStructureFiles) >= 0)
            {
                return completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForStructureFiles)) + "_";
            }
            return "";
        }

        /// <summary>
        /// Copy the file, but in case the targetFullPath exists in advance, it should ask for owerwrite.
        /// Creates local folder structure.
        /// </summary>
        /// <param name="sourceFullPath"></param>
        /// <param name="targetFullPath"></param>
        public static void ReplaceTargetFileWithSourceFile(string sourceFullPath, string targetFullPath)
        {
            // A null or empty source or target is skipped silently.
            if (string.IsNullOrEmpty(sourceFullPath) || string.IsNullOrEmpty(targetFullPath))
            {
                return;
            }
            MainWindowViewModel.Log.DebugFormat("{0} Source:{1} Target:{2}", MethodInfo.GetCurrentMethod(),
                                                sourceFullPath.ToUpperInvariant(), targetFullPath.ToUpperInvariant());
            try
            {
                // Paths are compared in upper case, so names that differ only in letter case count
                // as the same file and nothing is copied.
                if (sourceFullPath.ToUpperInvariant() != targetFullPath.ToUpperInvariant())
                {
                    // If the user cancels, the target is not deleted. File.Copy without overwrite
                    // then throws, which is logged below, and the existing target is kept.
                    if (File.Exists(targetFullPath) &&
                        MessageBox.Show("The file " + targetFullPath + " already exists. Overwrite?", "File exists",
                                        MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        File.Delete(targetFullPath);
                    }
                    // The parent folder is created before copying because File.Copy does not
                    // create missing directories.
                    var targetDir = Directory.GetParent(targetFullPath);

                    //Create the target directory if it doesn't exist yet.
                    if (!Directory.Exists(targetDir.ToString()))
                    {
                        Directory.CreateDirectory(targetDir.ToString());
                    }
                    File.Copy(sourceFullPath, targetFullPath);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a declined overwrite, ends here. The caller gets no
                // result to tell whether the copy happened.
                MainWindowViewModel.Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
            }
        }

        public static int GetStructureFileNumber(string completeFileName)
        {
            if (completeFileName != null)
            {
                completeFileName = Path.GetFileName(completeFileName);
                // Only the file name is searched, so "_T" or dots in folder names do not affect
                // the result.
                var indexForStartOfNumber = completeFileName.IndexOf(TextAfterPrefixForStructureFiles);
                var indexForEndOfNumber = completeFileName.IndexOf(".");
                // Falls back to 1 when "_T" or "." is missing, when the first dot comes before
                // "_T", or when nothing lies between them, as in "3408_T.FEM".
                if (indexForStartOfNumber >= 0 && indexForEndOfNumber >= 0 &&
                    indexForEndOfNumber > indexForStartOfNumber + TextAfterPrefixForStructureFiles.Length)
                {
                    // The number is the text between the first "_T" and the first ".", e.g.
                    // "3408_T8.FEM" gives 8. A non-numeric span such as "x_Tab.FEM" falls back to 1.
                    int number;
                    if (int.TryParse(
                        completeFileName.Substring(indexForStartOfNumber + TextAfterPrefixForStructureFiles.Length,
                                                   indexForEndOfNumber - indexForStartOfNumber -
                                                   TextAfterPrefixForStructureFiles.Length), out number))
                        return number;
                }
            }
            return 1; //Blade file is called .wind and should be set to 1.
        }

        /// <summary>
        /// Converts "test_L16.FEM" to "test". "path" is prepended to the result if the given file name contains the loadcase "_L" string. 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="completeFileName"></param>
        /// <returns></returns>
        public static string GetWajacFilePrefix(string path, string completeFileName)
        {
            // A null name throws here, since IndexOf is called on it. A name without "_L" returns
            // "" and ignores path.
            if (completeFileName.IndexOf(TextAfterPrefixForWajacFiles) >= 0)
            {
                return path + completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForWajacFiles));
            }
            return "";
        }

        public static string GetWajacFileSuffix(string path, string completeFileName)
        {
            if (completeFileName.IndexOf(TextAfterPrefixForWajacFiles) >= 0)
            {
                // Returns path plus everything after the first "_L", so "test_L16.FEM" with an
                // empty path gives "16.FEM", extension included.
                return path + completeFileName.Substring(completeFileName.IndexOf(TextAfterPrefixForWajacFiles) + TextAfterPrefixForWajacFiles.Length);
            }
            return "";
        }

        /// <summary>
        /// The returned list is never empty. With no matches it holds one placeholder such as
        /// "&lt;Folder contains no *.wind files&gt;", which callers must not treat as a file name.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileTypeOrCommentIfNoSuchileExists(string path, string fileTypePattern)
        {
            var listOfWindFiles = GetListOfFilesWithCertainFileType(path, fileTypePattern);
            if (listOfWindFiles.Count == 0)
            {
                listOfWindFiles.Add(WriteThatNoSuchFilesExistsInTheGivenFolder(fileTypePattern));
            }
            return listOfWindFiles;
        }
        /// <summary>
        /// Returns bare file names, not full paths. A null or missing folder or a null pattern
        /// gives an empty list rather than an exception.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileType(string path, string fileTypePattern)
        {
            var listOfFiles = new List<string>();
            if (path != null && Directory.Exists(path))
            {
                var destinationDirectory = new DirectoryInfo(path);
                if (fileTypePattern != null)
                {
                    var filesInDirectory = destinationDirectory.GetFiles(fileTypePattern);
                    foreach (var fileInDirectory in filesInDirectory)
                    {
                        listOfFiles.Add(fileInDirectory.Name);
                    }
                }
            }
            return listOfFiles;
        }

        public static string WriteThatNoSuchFilesExistsInTheGivenFolder(string fileTypePattern)
        {
            return String.Format("<Folder contains no {0} files>", fileTypePattern);
        }

        /// <summary>
        /// Whole gigabytes, truncated by integer division: 5.9 GB of free space returns 5, and less
        /// than 1 GB returns 0.
        /// </summary>
        public static long GetAvailableSpaceOnDisk(string projectFolderPath)
        {
            if (projectFolderPath != null)
            {
                try
                {
                    var selectedRoot = Path.GetPathRoot(projectFolderPath);
                    var driveInfo = new DriveInfo(selectedRoot);
                    var diskSpaceConvertedToGB = driveInfo.AvailableFreeSpace / 1024 / 1024 / 1024;
                    return diskSpaceConvertedToGB;
                }
                catch (Exception)
                {
                    // A root that DriveInfo cannot open, such as a network share, also returns 0,
                    // the same value as a nearly full disk.
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns folder names only, not full paths. These are matched against the UniqueId values
        /// in DeleteUnunsedWaveWindFolders.
        /// </summary>
        public static string[] GetGuidDirectories(string projectFolderPath)
        {
            try
            {
                var guidDirectoryList = new List<string>();
                var completeTopDirectoryPathList = Directory.GetDirectories(projectFolderPath);
                foreach (var completeTopDirectoryPath in completeTopDirectoryPathList)
                {
                    string directoryName = new DirectoryInfo(completeTopDirectoryPath).Name;
                    if (IsGuid.IsMatch(directoryName))
                    {
                        guidDirectoryList.Add(directoryName);
                    }
                }
                return guidDirectoryList.ToArray();
            }
            catch (Exception ex)
            {
                MainWindowViewModel.Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                // A missing or null project folder is logged and gives an empty array, so the
                // cleanup deletes nothing.
                return new string[0];
            }
        }

        /// <summary>
        /// The braces are optional and checked separately, so a name with only an opening or only a
        /// closing brace also matches.
        /// </summary>
        private static readonly Regex IsGuid =
            new Regex(
                @"^(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12}(\}){0,1}$",
            RegexOptions.Compiled);
        
        /// <summary>
        /// Deletes only the top-level files and then removes the folder non-recursively. Subfolders
        /// or read-only files make the deletion fail. The failure is logged, and files already
        /// deleted stay deleted.
        /// </summary>
        private static void TryToDeleteFolder(string projectFolder, string guidFolder)
        {
            try
            {
                var currentGuidDirectory = new DirectoryInfo(projectFolder + Path.DirectorySeparatorChar + guidFolder);
                foreach (var file in currentGuidDirectory.GetFiles())
                {
                    file.Delete();
                }
                Directory.Delete(currentGuidDirectory.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to delete folder {0}/{1}", projectFolder, guidFolder);
                MainWindowViewModel.Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Unlike the private overload, this removes a whole tree depth-first and lets every
        /// exception reach the caller.
        /// </summary>
        public static void TryToDeleteFolder(string directory)
        {
            var filesInDirectory = Directory.GetFiles(directory);
            var subDirectories = Directory.GetDirectories(directory);
            foreach (var file in filesInDirectory)
            {
                File.SetAttributes(file, FileAttributes.Normal);  // Files marked as hidden or readonly need to change attribute
                File.Delete(file);
            }

            foreach (var dir in subDirectories)
            {
                TryToDeleteFolder(dir); //RecusionRecusionRecusion
            }
            // By this point all files and subfolders are gone, so a non-recursive delete is
            // enough.
            Directory.Delete(directory, false);
        }

        /// <summary>
        /// Returns false only for a null array. Otherwise it returns true even when some folder
        /// deletions failed.
        /// </summary>
        public static bool DeleteUnunsedWaveWindFolders(
            SesamWindExtensionSetUpWaveWindCombination[] waveWindCombinations, string projectFolderPath)
        {
            if (waveWindCombinations == null)
            {
                return false;
            }

            string[] fromGuidDirectory = FileHelper.GetGuidDirectories(projectFolderPath);
            IEnumerable<string> fromWaveWindCombinations =
                waveWindCombinations.Select(comb => comb.UniqueId);

            // Except compares names case-sensitively. A folder whose name differs from a UniqueId
            // only in letter case counts as unused and is deleted.
            string[] guidFoldersUnusedOnDisk = fromGuidDirectory.Except(fromWaveWindCombinations).ToArray();

            foreach (var guidFolder in guidFoldersUnusedOnDisk)
            {
                // The two-argument call resolves to the private overload, so a failure on one
                // folder is logged and the loop goes on.
                TryToDeleteFolder(projectFolderPath, guidFolder);
            }
            return true;
        }
        /// <summary>
        /// GetFiles throws for a missing or invalid folder. Access denied still means the folder is
        /// there, so it counts as existing.
        /// </summary>
        public static bool DirectoryExists(string dirName)
        {
            try
            {
                DirectoryInfo dummyCheck = new DirectoryInfo(dirName);
                dummyCheck.GetFiles();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Existence is tested by opening the file for reading. A file that is unreadable or held
        /// exclusively by another process reports false.
        /// </summary>
        public static bool FileExists(string fullFileName)
        {
            try
            {
                new StreamReader(fullFileName).Close();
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
            {
                return false;
            }
            if (!DirectoryExists(selectedFolder))
            {
                return false;
            }
            // Short-circuit order matters: the user is asked only when the normal claim fails, and
            // the lock is forced only if the user agrees.
            return TakeAccessControlOfCurrentProjectFolder(selectedFolder) || 
                (AskUserToClaimProject(isDosMode) && ForceTakeAccessControlOfCurrentProjectFolder(selectedFolder));
        }

        public static bool AskUserToClaimProject(bool isDosMode)
        {
            // In DOS mode no dialog can be shown, so claiming is always approved.
            if (isDosMode == false)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(
                    "This project is locked for writing by another instance of Fatigue Manager. Do you want to override to save your changes?",
                    "Warning",
                    System.Windows.MessageBoxButton.YesNo);
                return System.Windows.MessageBoxResult.Yes == result;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Project folder must be checked for lock file prior to calling this
        /// </summary>
        /// <param name="projectFolder"></param>
        /// <returns></returns>
        public static bool ForceTakeAccessControlOfCurrentProjectFolder(string projectFolder)
        {
            try
            {
                // Overwrites any existing lock file with this process ID, taking ownership away
                // from the other instance.
                StreamWriter outfile = new StreamWriter(Path.Combine(projectFolder, "lockfile.lock"), false);
                outfile.WriteLine(System.Diagnostics.Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                outfile.Close();
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                return false;
            }
        }
        public static bool TakeAccessControlOfCurrentProjectFolder(string projectFolder)
        {
            try
            {
                string processId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string lockFile = Path.Combine(projectFolder, "lockfile.lock");
                // An existing lock is never rewritten here. The claim succeeds only if its first
                // line is already this process ID.
                if (FileExists(lockFile))
                {
                    return LockFileIsOwnedByCurrentSession(lockFile, processId);
                }

                //Make sure to write as less time as possible to the file.
                StreamWriter outfile = new StreamWriter(lockFile);
                outfile.WriteLine(processId);
                outfile.Close();
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                return false;
            }
        }

        public static bool LockFileIsOwnedByCurrentSession(string lockFile, string processId)
        {
            try
            {
                var linesInLockFile = File.ReadAllLines(lockFile);
                // An empty or unreadable lock file makes this throw and count as not owned.
                return linesInLockFile[0] == processId;
            }
            catch (Exception)
            {
                return false;
            }
            
        }

        private static void MakeSureFileIsNotWriteProtected(string file)
        {
            try
            {
                // Clearing the read-only attribute lets ReleaseProject delete the lock file
                // afterwards. A failure here is only logged.
                File.SetAttributes(file, FileAttributes.Normal);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
            }
        }
        public static bool ReleaseProject(string projectFolder)
        {
            try
            {
                var lockFile = Path.Combine(projectFolder, "lockfile.lock");
                if (!FileExists(lockFile))
                {
                    // Thrown on purpose so a missing lock file goes to the info-level branch below
                    // instead of the error log.
                    throw new FileNotFoundException();
                }
                MakeSureFileIsNotWriteProtected(lockFile);
                string[] linesInLockFile = File.ReadAllLines(lockFile);
                // A lock held by another process is left in place and gives false.
                if (linesInLockFile[0] == System.Diagnostics.Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture))
                {
                    File.Delete(lockFile);
                    return true;
                }
                return false;
            }
            catch ( FileNotFoundException )
            {
                Log.InfoFormat("Could delete lockfile from {0}. File not found.", projectFolder);
                return false;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                return false;
            }
        }

        /// <summary>
        /// Builds the path with each folder name as stored on disk, found by searching the parent
        /// for that name. The root, e.g. "c:\", keeps the case it was given, so "c:\data\proj"
        /// becomes "c:\Data\Proj".
        /// </summary>
        private static string GetProperDirectoryCapitalization(DirectoryInfo dirInfo)
        {
            DirectoryInfo parentDirInfo = dirInfo.Parent;
            if (null == parentDirInfo)
            {
                return dirInfo.Name;
            }
            // If a folder is missing, the [0] index throws. GetProperFilePathCapitalization
            // catches this and returns its input.
            return Path.Combine(GetProperDirectoryCapitalization(parentDirInfo),
                                parentDirInfo.GetDirectories(dirInfo.Name)[0].Name);
        }

        public static string GetProperFilePathCapitalization(string filename)
        {
            try
            {
                // UNC paths are returned as given without touching the share.
                if (filename.StartsWith(@"\\"))
                    return filename;
                FileInfo fileInfo = new FileInfo(filename);
                DirectoryInfo dirInfo = fileInfo.Directory;
                return Path.Combine(GetProperDirectoryCapitalization(dirInfo),
                                    dirInfo.GetFiles(fileInfo.Name)[0].Name);
            }
            catch (Exception)
            {
                // Any failure, such as a missing file, returns the input unchanged, so the result
                // is always usable as a path string.
                return filename;
            }
        }

     
    }
}
