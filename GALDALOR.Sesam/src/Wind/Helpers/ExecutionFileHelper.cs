/*
 * Static helpers for the files in a load case's project folder and working folder. They find
 * framework result and input files, either by scanning the folder (SIN, CSV) or by building names
 * with suffix variants and checking that they exist (SIN, SIF). They also delete input files
 * chosen by prefix and ending, copy or modify structure files and clear the read-only flag, write
 * the framework journal from an embedded template, and generate T11 files. Most methods catch
 * exceptions, log them and return "" or false. DeleteFileIfExists, GetLc and the journal copy
 * rethrow them as ArgumentException. The only shared state is the lock object used by the journal
 * copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GALDALOR.Sesam.Wind.ExecutionModel;
using log4net;
using Logger;
using ModifyInputFiles;
using ResourceHelper;
using StringHelper;

namespace GALDALOR.Sesam.Wind.Helpers
{
    public static class ExecutionFileHelper
    {
        public const string SuffixForStructureWithWaveLoadsfile = "withWave_";
        /// <summary>
        /// In the lookup methods, names built with this longer suffix are tried before names built
        /// with SuffixForStructureWithWaveLoadsfile.
        /// </summary>
        public const string SuffixForWindAndWaveLoadsFileBothSuffixes = "withWave_new_";
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Makes the exists-check and the write of the journal file one step, so parallel callers
        /// cannot both see the file as missing and write it at the same time.
        /// </summary>
        private static object _thisLock = new object();

        /// <summary>
        /// Each entry in fileSuffixes is passed to DirectoryInfo.GetFiles as a search pattern, e.g.
        /// "*.SIN", not as a plain suffix. A null path or a missing folder returns without doing
        /// anything. The first exception stops all further deletes and is logged at debug level
        /// through its InnerException only.
        /// </summary>
        public static void DeleteAllFilesOfCertainTypes(string path, IEnumerable<string> fileSuffixes)
        {
            try
            {
                if (path == null || !Directory.Exists(path))
                    return; //Nothing to delete within the given directory

                var directoryInfo = new DirectoryInfo(path);
                foreach (string suffix in fileSuffixes)
                {
                    foreach (FileInfo fileToBeDeleted in directoryInfo.GetFiles(suffix))
                    {
                        File.Delete(fileToBeDeleted.FullName);
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugFormat("Exception in {0} => {1}", MethodBase.GetCurrentMethod(), e.InnerException);
            }
        }

        /// <summary>
        /// True only when GetFrameworkOutPutFileSin finds a file matching *_F*.SIN. A folder that
        /// cannot be read also gives "", so it reports false.
        /// </summary>
        public static bool FrameworkResultFileExits(SesamWindLoadcase loadcase)
        {
            string outFile = GetFrameworkOutPutFileSin(loadcase.WorkingDirectory);
            return outFile != string.Empty;
        }

        /// <summary>
        /// If no SIN file is found, sinFile is "" and Path.Combine yields the folder itself.
        /// Opening a folder as a file throws, so in that case the result is true.
        /// </summary>
        public static bool IsFileLocked(SesamWindLoadcase loadcase)
        {
            string sinFile = GetFrameworkOutPutFileSin(loadcase.WorkingDirectory);
            return IsFileLocked(Path.Combine(loadcase.WorkingDirectory, sinFile));
        }

        /// <summary>
        /// Probes by opening the file for reading with FileShare.None. Any exception counts as
        /// locked, including a missing file or a bad path. The finally block closes the probe
        /// stream, so the check itself does not hold the file open.
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            FileStream stream = null;
            try
            {
                var file = new FileInfo(fileName);
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                return false;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Returns the first line containing "*** ERROR", in any case, because each line is
        /// upper-cased first. Returns null when no line matches. If the file cannot be read, it
        /// returns the exception text, so a non-null result means either an error line or a read
        /// failure.
        /// </summary>
        public static string LisFileContainsErrorText(SesamWindLoadcase loadcase, string lisFile)
        {
            try
            {
                return File.ReadLines(Path.Combine(loadcase.WorkingDirectory, lisFile)).FirstOrDefault(line => line.ToUpperInvariant().Contains("*** ERROR"));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Never overwrites a journal that already exists in the project folder. The template is
        /// written only when the file is missing.
        /// </summary>
        public static void CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(SesamWindLoadcase lc)
        {
            lock (_thisLock)
            {
                try
                {
                    string frameworkJnlFile = Path.Combine(lc.ProjectDirectory, lc.FrameworkJournalFile);
                    Log.DebugFormat("{0} | Copy to: {1}", MethodBase.GetCurrentMethod(), frameworkJnlFile);
                    if (!File.Exists(frameworkJnlFile))
                    {
                        using (var outputFile = new StreamWriter(frameworkJnlFile))
                        {
                            outputFile.Write(GetFrameworkJnlTemplateFileStream().ReadToEnd());
                            outputFile.Flush();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a missing project folder or a missing resource, is
                    // logged and then rethrown as ArgumentException carrying the full exception
                    // text.
                    Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), e);
                    throw new ArgumentException(e.ToString());
                }
            }
        }

        /// <summary>
        /// Deletes the files in workingDirectory whose names start with structureFilePrefix and end
        /// with "R1.SIN" or "R21.SIN". Both checks are case-sensitive.
        /// </summary>
        public static void DeleteFrameworkInputFiles(string workingDirectory, string structureFilePrefix)
        {
            FindFilesToDelete(workingDirectory, structureFilePrefix, "R1.SIN", "R21.SIN");
        }

        /// <summary>
        /// Same as DeleteFrameworkInputFiles, but for names ending with "L1.FEM" or "S1.FEM".
        /// </summary>
        public static void DeleteSestraInputFiles(string workingDirectory, string structureFilePrefix)
        {
            FindFilesToDelete(workingDirectory, structureFilePrefix, "L1.FEM", "S1.FEM");
        }

        private static void FindFilesToDelete(string workingDirectory, string structureFilePrefix, string suffix1, string suffix2)
        {
            try
            {
                // The prefix is tested on the bare file name and the endings on the full path,
                // which ends in the same characters.
                string[] filePaths = Directory.GetFiles(workingDirectory);

                foreach (string file in filePaths)
                {
                    string fileName = Path.GetFileName(file);
                    if (fileName != null && fileName.StartsWith(structureFilePrefix) &&
                        (file.EndsWith(suffix1) || file.EndsWith(suffix2)))
                        DeleteFileIfExists(file);
                }
            }
            catch (DirectoryNotFoundException)
            {
                // A missing working folder is normal here and is only logged at info level.
                Log.InfoFormat("Tried to delete {0} but directory {1} was not found.", structureFilePrefix, workingDirectory);
            }
            catch (Exception e)
            {
                // This also catches the ArgumentException that DeleteFileIfExists throws. So one
                // failed delete stops the loop, and the remaining matching files are kept.
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// File.GetAttributes throws FileNotFoundException for a missing file, which is logged, so
        /// a missing file is not an error. A read-only file makes File.Delete throw
        /// UnauthorizedAccessException, which is logged, and the file stays in place.
        /// </summary>
        public static void DeleteFileIfExists(string file)
        {
            try
            {
                FileAttributes attrs = File.GetAttributes(file);
                if (attrs.HasFlag(FileAttributes.Directory))
                {
                    Log.InfoFormat("Failed to delete file {0}. Is Directory not a file!", file);
                    return;
                }

                Log.InfoFormat("Deleting file {0}.", file);
                File.Delete(file);
            }
            catch (FileNotFoundException)
            {
                Log.InfoFormat("Failed to delete file {0}. File not found!", file);
            }
            catch (UnauthorizedAccessException)
            {
                Log.ErrorFormat("Failed to delete file {0}. Unauthorized access!", file);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", e);
                // Any error other than the two above is wrapped as ArgumentException for the
                // caller.
                throw new ArgumentException(e.ToString());
            }
        }

        /// <summary>
        /// Copies the structure file into the working folder under its own file name. Returns that
        /// bare name, or "" when the copy fails in this method or in CopyAndSetNormalAttributes.
        /// </summary>
        public static string CopyStructureFileToWaveWindCombinationFolder(SesamWindLoadcase lc)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string originFileWithoutFolder = Path.GetFileName(lc.StructureFilePath);
                string destinationFileWithFolder = Path.Combine(lc.WorkingDirectory, originFileWithoutFolder);
                return CopyAndSetNormalAttributes(lc.WorkingDirectory, destinationFileWithFolder, lc.StructureFilePath, originFileWithoutFolder);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return "";
            }
        }

        /// <summary>
        /// Unlike CopyStructureFileToWaveWindCombinationFolder, no plain copy is made.
        /// ModelFile.AddBnbcdAndBndofCards writes the destination from the source file, using the
        /// wind-force node id and gravity. The destination folder must already exist, since nothing
        /// here creates it.
        /// </summary>
        public static string CopyStructureFileToWaveWindCombinationFolderAndModifyforBHawC(SesamWindLoadcase lc, double gravity)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string originFileWithoutFolder = Path.GetFileName(lc.StructureFilePath);
                string destinationFileWithFolder = Path.Combine(lc.WorkingDirectory, originFileWithoutFolder);
                ModelFile.AddBnbcdAndBndofCards(lc.StructureFilePath, lc.WindMergeData.IdOfNodeWhereWindForcesShallBeApplied, gravity, destinationFileWithFolder);
                // The written file may have taken the source's read-only flag. Clearing it lets
                // later steps overwrite or delete the file.
                SetFileAttributeToNormal(destinationFileWithFolder);
                return originFileWithoutFolder;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return "";
            }
        }

        /// <summary>
        /// Derives the T11 name from the model file by replacing "T1.FEM" with "T11.FEM" anywhere
        /// in the path. It passes 1 as the count, which is the only difference from
        /// CreateBHawCsT11File.
        /// </summary>
        public static void CreateBHawCsT11ForCalmSeaGravityLoadCaseFile(SesamWindLoadcase lc, string modelFile)
        {
            var coords = GetCoordinatesFromString(lc.Model.ProjectSettings.WindForceNodeCoordinates);
            SuperElementFile.GenerateIt.NewFile(modelFile.Replace("T1.FEM","T11.FEM"), 1, coords.Item1, coords.Item2, coords.Item3, 0, 0, -1);
        }

        public static void CreateBHawCsT11File(SesamWindLoadcase lc, string modelFile)
        {
            var coords = GetCoordinatesFromString(lc.Model.ProjectSettings.WindForceNodeCoordinates);
            // The count is SeastatsSimulationLength / TimeStep, truncated to int, plus one for the
            // starting point. For example, 600 / 0.5 = 1200 gives 1201.
            SuperElementFile.GenerateIt.NewFile(modelFile.Replace("T1.FEM", "T11.FEM"), (int)(lc.Model.ProjectSettings.SeastatsSimulationLength / lc.Model.ProjectSettings.TimeStep)+1, coords.Item1, coords.Item2, coords.Item3, 0, 0, -1);
        }

        /// <summary>
        /// Parses "x,y,z" with invariant culture, e.g. "1.5,-2,30" gives (1.5, -2, 30). Null or
        /// empty text, any count of parts other than three, or any part that fails to parse gives
        /// (0, 0, 0). Text with comma decimals, such as "1,5,2,3", splits into four parts and so
        /// also gives zeros.
        /// </summary>
        public static Tuple<double, double, double> GetCoordinatesFromString(string windForceNodeCoordinates)
        {
            if (string.IsNullOrEmpty(windForceNodeCoordinates))
                return new Tuple<double, double, double>(0.0, 0.0, 0.0);

            var values = windForceNodeCoordinates.Split(',');
            if (values.Length != 3)
                return new Tuple<double, double, double>(0.0, 0.0, 0.0);

            try
            {
                return new Tuple<double, double, double>(Convert.ToDouble(values[0], CultureInfo.InvariantCulture),
                    Convert.ToDouble(values[1], CultureInfo.InvariantCulture),
                    Convert.ToDouble(values[2], CultureInfo.InvariantCulture));
            }
            catch (Exception) // Do not care
            {
                return new Tuple<double, double, double>(0.0, 0.0, 0.0);
            }
        }

        public static string CopyAndSetNormalAttributes(string destinationDirectory, string destinationFileWithPath, string originFileWithPath, string destinationFileWithoutPath)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                // The destination folder is created on demand, so callers may pass a folder that
                // does not exist yet.
                if (!Directory.Exists(destinationDirectory))
                    Directory.CreateDirectory(destinationDirectory);

                // An existing read-only target would make File.Copy throw even with overwrite set,
                // so the target is first made writable and deleted.
                if (File.Exists(destinationFileWithPath))
                {
                    SetFileAttributeToNormal(destinationFileWithPath);
                    File.Delete(destinationFileWithPath);
                }
                File.Copy(originFileWithPath, destinationFileWithPath, true);
                // File.Copy carries over the source's attributes, so a read-only source would give
                // a read-only copy. The flag is cleared again here.
                SetFileAttributeToNormal(destinationFileWithPath);
                // Returns the destinationFileWithoutPath argument unchanged on success, and "" on
                // any failure.
                return destinationFileWithoutPath;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return "";
            }
        }

        /// <summary>
        /// Acts only when ReadOnly is set. It then replaces all attributes with Normal, so flags
        /// such as Hidden are cleared too. Errors are logged and not thrown.
        /// </summary>
        public static void SetFileAttributeToNormal(string file)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                if (File.Exists(file))
                {
                    if ((File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        File.SetAttributes(file, FileAttributes.Normal);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// SetAttributes replaces the whole attribute set, so any other flags the file had are
        /// removed.
        /// </summary>
        public static void SetFileAttributeToReadOnly(string file)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                if (File.Exists(file))
                {
                    File.SetAttributes(file, FileAttributes.ReadOnly);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Extension method used to turn a task's untyped context into a validated load case. The
        /// context must be a SesamWindLoadcase and must pass Validate(). Otherwise the caller gets
        /// an ArgumentException.
        /// </summary>
        public static SesamWindLoadcase GetLc(this object context)
        {
            try
            {
                //task can only run on SesamWindLoadcase
                SesamWindLoadcase loadcase = context as SesamWindLoadcase;
                if (loadcase == null)
                {
                    string message = string.Format("Task requires a SesamWindLoadcase instance in order to run");
                    Log.ErrorFormat("{0}", message);
                    throw new ArgumentException(message);
                }

                //validate load case before running...
                if (!loadcase.Validate())
                {
                    string message = string.Format("Invalid wind load case");
                    Log.ErrorFormat("{0}", message);
                    throw new ArgumentException(message);
                }
                return loadcase;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
                // The check failures above are caught here as well, logged a second time and
                // wrapped again. So the caller's exception message is the full text of the inner
                // ArgumentException.
                throw new ArgumentException(e.ToString());
            }
        }

        /// <summary>
        /// Builds an "R"-type SIN name from prefix + "withWave_new_" and checks whether it exists
        /// in workingDirectory. If not, it tries prefix + "withWave_". Returns the bare name that
        /// was found, or "" when neither exists.
        /// </summary>
        public static string GetFrameworkInputFile(string prefix, int femFileNumber, string workingDirectory)
        {
            Log.DebugFormat("Start Setting GetFrameworkInputFile prefix: {0}, FEM#: {1}, directory: {2}", prefix, femFileNumber, workingDirectory);

            string sinWithNewSuffixForBothWindAndWaveAndSestra = GetSinResultFileWithNewSuffix(prefix, femFileNumber, SuffixForWindAndWaveLoadsFileBothSuffixes);
            Log.DebugFormat("Try finding: {0}: ", sinWithNewSuffixForBothWindAndWaveAndSestra);
            if (File.Exists(Path.Combine(workingDirectory, sinWithNewSuffixForBothWindAndWaveAndSestra)))
            {
                Log.DebugFormat("Returning: {0}", sinWithNewSuffixForBothWindAndWaveAndSestra);
                return sinWithNewSuffixForBothWindAndWaveAndSestra;
            }

            string sinWithNewSuffixForWaveAndWindWithSestra = GetSinResultFileWithNewSuffix(prefix, femFileNumber, SuffixForStructureWithWaveLoadsfile);
            Log.DebugFormat("Try finding: {0}: ", sinWithNewSuffixForWaveAndWindWithSestra);
            if (File.Exists(Path.Combine(workingDirectory, sinWithNewSuffixForWaveAndWindWithSestra)))
            {
                Log.DebugFormat("Returning: {0}", sinWithNewSuffixForWaveAndWindWithSestra);
                return sinWithNewSuffixForWaveAndWindWithSestra;
            }

            Log.DebugFormat("Returning: {0}", string.Empty);
            return string.Empty;
        }

        /// <summary>
        /// Builds the "F"-type SIN name with the "withWave_new_" suffix only. It does not check
        /// whether the file exists, unlike the lookup methods.
        /// </summary>
        public static string GetSinFileName(string prefix, int femFileNumber)
        {
            return GetSinFrameworkResultFileWithNewSuffix(prefix, femFileNumber, SuffixForWindAndWaveLoadsFileBothSuffixes);
        }
        
        /// <summary>
        /// Returns the name of the first *_F*.SIN file in the order that Directory.GetFiles gives.
        /// Returns "" when there is no match or the folder cannot be read, for example when it is
        /// missing.
        /// </summary>
        public static string GetFrameworkOutPutFileSin(string workingDirectory)
        {
            Log.Debug("Start Setting GetFrameworkOutPutFileSin:");
            try
            {
                string[] files = Directory.GetFiles(workingDirectory, "*_F*.SIN");
                foreach (var file in files)
                    return Path.GetFileName(file);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same approach as GetFrameworkOutPutFileSin: returns the first file matching *.CSV, or ""
        /// when there is none or the folder cannot be read.
        /// </summary>
        public static string GetFrameworkOutPutFileCsv(string workingDirectory)
        {
            Log.Debug("Start Setting GetFrameworkOutPutFileCsv:");
            try
            {
                string[] files = Directory.GetFiles(workingDirectory, "*.CSV");
                foreach (var file in files)
                    return Path.GetFileName(file);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same two-step lookup as GetFrameworkInputFile, but for "F"-type SIF names. The
        /// "withWave_new_" variant comes first, then "withWave_", then "".
        /// </summary>
        public static string GetFrameworkOutPutFileSif(string prefix, int femFileNumber, string workingDirectory)
        {
            Log.Debug("Start Setting GetFrameworkOutPutFileSin:");
            
            string sifWithNewSuffixForBothWindAndWave = GetSifFrameworkResultFileWithNewSuffix(prefix, femFileNumber, SuffixForWindAndWaveLoadsFileBothSuffixes);
            Log.DebugFormat("Try finding: {0}: ", sifWithNewSuffixForBothWindAndWave);
            if (File.Exists(Path.Combine(workingDirectory, sifWithNewSuffixForBothWindAndWave)))
            {
                Log.DebugFormat("Returning: {0}", sifWithNewSuffixForBothWindAndWave);
                return sifWithNewSuffixForBothWindAndWave;
            }

            string sifWithNewSuffixForWaveAndWind = GetSifFrameworkResultFileWithNewSuffix(prefix, femFileNumber, SuffixForStructureWithWaveLoadsfile);
            Log.DebugFormat("Try finding: {0}: ", sifWithNewSuffixForWaveAndWind);
            if (File.Exists(Path.Combine(workingDirectory, sifWithNewSuffixForWaveAndWind)))
            {
                Log.DebugFormat("Returning: {0}", sifWithNewSuffixForWaveAndWind);
                return sifWithNewSuffixForWaveAndWind;
            }

            Log.DebugFormat("Returning: {0}", string.Empty);
            return string.Empty;
        }
        
        /// <summary>
        /// The suffix is added to the prefix before the name is built, so it comes before the part
        /// that SinFileName adds.
        /// </summary>
        private static string GetSinResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;
            return global::FileHelper.FileHelper.SinFileName(prefix, femFileNumber, "R");
        }

        private static string GetSinFrameworkResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;
            return global::FileHelper.FileHelper.SinFileName(prefix, femFileNumber, "F");
        }

        private static string GetSifFrameworkResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;
            return global::FileHelper.FileHelper.SifFileName(prefix, femFileNumber, "F");
        }

        /// <summary>
        /// Example: "JacketT1.FEM" with postFix "T" and extension ".FEM". The extension must match
        /// exactly, including case. The last "T" is at index 6 and ".FEM" at 8, so the text between
        /// them is "1". If Parse.IsDigitsOnly accepts it, the result is "Jacket_". Any failed check
        /// returns "".
        /// </summary>
        private static string StructureFilePrefix(string completeFileName, string postFix, string extension)
        {
            if (string.IsNullOrEmpty(completeFileName))
            {
                return "";
            }

            if (Path.GetExtension(completeFileName) != extension)
            {
                return "";
            }

            int lastIndex = completeFileName.LastIndexOf(postFix, StringComparison.InvariantCulture);
            if (lastIndex < 0)
            {
                return "";
            }

            int byteIndex = completeFileName.LastIndexOf(extension, StringComparison.InvariantCulture);

            int startIndex = lastIndex + postFix.Length;
            int length = byteIndex - lastIndex - postFix.Length;

            if (!Parse.IsDigitsOnly(completeFileName.Substring(startIndex, length)))
            {
                return "";
            }

            return completeFileName.Remove(lastIndex) + "_";
        }

        /// <summary>
        /// When nothing matches, the list gets one placeholder line saying the folder has no such
        /// files, so the result is never empty. Callers can only tell a real file from the
        /// placeholder by its text.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileTypeOrCommentIfNoSuchileExists(string path, string fileTypePattern)
        {
            Log.DebugFormat("{0} path: {1}, filePattern: {2}", MethodBase.GetCurrentMethod(), path, fileTypePattern);
            List<string> listOfFilesExistingInTheGivenFolder = GetListOfFilesWithCertainFileType(path, fileTypePattern);
            if (listOfFilesExistingInTheGivenFolder.Count == 0)
                listOfFilesExistingInTheGivenFolder.Add(WriteThatNoSuchFilesExistsInTheGivenFolder(fileTypePattern));
            Log.DebugFormat("{0} # of Files: {1}", MethodBase.GetCurrentMethod(), listOfFilesExistingInTheGivenFolder.Count);
            return listOfFilesExistingInTheGivenFolder;
        }

        /// <summary>
        /// Returns bare file names, not full paths. A null path, a null pattern or a missing folder
        /// gives an empty list. Exceptions from GetFiles, such as an invalid pattern, are not
        /// caught here.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileType(string path, string fileTypePattern)
        {
            Log.DebugFormat("{0} path: {1}, filePattern: {2}", MethodBase.GetCurrentMethod(), path, fileTypePattern);
            List<string> listOfFilesExistingInTheGivenFolder = new List<string>();
            if (path != null && Directory.Exists(path))
            {
                var directoryInfo = new DirectoryInfo(path);
                if (fileTypePattern != null)
                {
                    var filesInDirectory = directoryInfo.GetFiles(fileTypePattern);
                    listOfFilesExistingInTheGivenFolder.AddRange(filesInDirectory.Select(fileInDirectory => fileInDirectory.Name));
                }
            }
            Log.DebugFormat("{0} # of Files: {1}", MethodBase.GetCurrentMethod(), listOfFilesExistingInTheGivenFolder.Count);
            return listOfFilesExistingInTheGivenFolder;
        }

        public static string WriteThatNoSuchFilesExistsInTheGivenFolder(string fileTypePattern)
        {
            return string.Format("<Folder contains no {0} files>", fileTypePattern);
        }

        /// <summary>
        /// First tries fileName as given, which may be absolute or relative to the current folder,
        /// and then tries it joined to projectFolderPath. Returns "" for an empty name, for a file
        /// found in neither place, or when reading fails.
        /// </summary>
        public static string GetFileContents(string fileName, string projectFolderPath)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }

            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(projectFolderPath, fileName);
            }

            if (!File.Exists(fileName))
            {
                return "";
            }

            string contents = "";
            try
            {
                using (var sr = new StreamReader(fileName))
                {
                    contents = sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
            return contents;
        }

        /// <summary>
        /// The resource is looked up by its manifest name, which includes the namespace and folder
        /// path. Moving or renaming the template changes that name.
        /// </summary>
        public static StreamReader GetFrameworkJnlTemplateFileStream()
        {
            return ReadResource.GetStream(Assembly.GetExecutingAssembly(), "GALDALOR.Sesam.Wind.ExecutionModel.Resources.FrameworkInputTemplate.JNL");
        }

        public static void DeleteFrameworkFile(string projectFolderPath, string uniqueId)
        {
            try
            {
                // If no *_F*.SIN file is found, sinFile is "" and the delete targets the folder
                // path. The exception this raises is logged like any other failure.
                var projectFolder = projectFolderPath + Path.DirectorySeparatorChar + uniqueId;
                string sinFile = GetFrameworkOutPutFileSin(projectFolder);
                File.Delete(Path.Combine(projectFolder, sinFile));
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Copies prefix + "S1.FEM" to the matching S11.FEM name, overwriting an existing copy. The
        /// rename replaces "S1.FEM" anywhere in the full path. A missing source is only logged.
        /// </summary>
        public static void CopyS1FileToS11(string loadFilePrefix, string workingDirectory)
        {
            try
            {
                var oldName = Path.Combine(workingDirectory, loadFilePrefix + "S1.FEM");
                var newName = oldName.Replace("S1.FEM", "S11.FEM");
                File.Copy(oldName, newName, true);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), e);
            }
        }
    }
}
