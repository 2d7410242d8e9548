/*
 * Builds and finds the file names passed between analysis steps, and does the file housekeeping
 * around them. A name is put together from a structure prefix (the text before the first "_T",
 * plus "_"), a stage suffix ("withWave_" or "withWave_new_"), a stub letter and a FEM number; for
 * example, "Jacket_T1.FEM" leads to "Jacket_withWave_new_L1.FEM". The lookup methods try the
 * merged "withWave_new_" name first, fall back to "withWave_", and return the bare name or an
 * empty string. Most copy, delete and attribute helpers log failures and return, but GetLc,
 * DeleteFileIfExists and the journal-template copy rethrow them as ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using GALDALOR.Sesam.Wind.ExecutionModel;
using Logger;
using ResourceHelper;

namespace GALDALOR.Sesam.Wind.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// One logger shared by the class; every helper writes its debug trace and its errors here.
        /// </summary>
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Marks the end of the base name in a structure file; GetStructureFilePrefix cuts at its
        /// first occurrence.
        /// </summary>
        private const string TextAfterPrefixForStructureFiles = "_T";
        /// <summary>
        /// GetSestraFilePrefix cuts here, so "Jacket_withWave_L1.FEM" gives "Jacket_withWave_".
        /// </summary>
        private const string TextAfterPrefixForWajacFiles = "_L";

        /// <summary>
        /// Suffix placed after the structure prefix for files that carry wave loads only; the
        /// lookups use it as the fallback name.
        /// </summary>
        public const string SuffixForStructureWithWaveLoadsfile = "withWave_";
        public const string SuffixForWindAndWaveLoadsFile = "_new_";
        /// <summary>
        /// Equal to SuffixForStructureWithWaveLoadsfile followed by SuffixForWindAndWaveLoadsFile;
        /// the lookups try names with this suffix first.
        /// </summary>
        public const string SuffixForWindAndWaveLoadsFileBothSuffixes = "withWave_new_";

        /// <summary>
        /// GetFrameworkFilePrefix cuts at this marker, and GetFrameworkOutputFilePrefix cuts at the
        /// next one.
        /// </summary>
        private const string TextAfterPrefixForSestraOutputFiles = "_R";
        private const string TextAfterPrefixForFrameworkOutputFiles = "_F";

        /// <summary>
        /// Serialises CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists, so within one
        /// process the existence check and the write act as a single step.
        /// </summary>
        private static object _thisLock = new object();

        /// <summary>
        /// Deletes each file in path that matches the pattern (for example "*.SIN") and returns a
        /// status text, such as "Deleted 3 file(s)" for three matches. It stops at the first file
        /// that cannot be deleted and returns that error text, leaving the remaining files. A null
        /// or missing path gives "Deleted 0 file(s)".
        /// </summary>
        public static string DeleteAllFilesOfCertainType(string path, string fileSuffix)
        {
            var result = GetListOfFilesWithCertainFileType(path, fileSuffix);
            foreach (string file in result)
            {
                try
                {
                    // The list holds bare names, so the folder is joined back on here.
                    File.Delete(Path.Combine(path, file));
                }
                catch (Exception ex)
                {
                    // The count message is never reached once a delete fails, so a caller can tell
                    // success from failure only by the text.
                    return string.Format("Could not delete file: {0}", ex);
                }
            }
            return string.Format("Deleted {0} file(s)", result.Count);
        }

        /// <summary>
        /// True when the working directory holds any file matching "*_F*.SIN"; a missing or
        /// unreadable directory counts as no file.
        /// </summary>
        public static bool FrameworkResultFileExits(SesamWindLoadcase loadcase)
        {
            return (GetFrameworkOutPutFileSin(loadcase.WorkingDirectory) != String.Empty);
        }

        /// <summary>
        /// Probes the first "*_F*.SIN" file in the working directory. If there is none, the name is
        /// empty and Path.Combine yields the directory path itself, which is then probed instead.
        /// </summary>
        public static bool IsFileLocked(SesamWindLoadcase loadcase)
        {
            var fileName = GetFrameworkOutPutFileSin(loadcase.WorkingDirectory);
            var completeFileName = Path.Combine(loadcase.WorkingDirectory, fileName);
            return IsFileLocked(completeFileName);
        }

        /// <summary>
        /// Reports whether the file can be opened for exclusive reading. Any failure to open counts
        /// as locked, so a missing file or a bad path also returns true. The probe stream is closed
        /// straight away.
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            FileStream stream = null;
            try
            {
                //Try opening file 
                FileInfo file = new FileInfo(fileName);
                // FileShare.None makes the open fail while any other handle is open on the file.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (Exception)
            {
                return true; //File is locked
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false; //File is not locked
        }

        /// <summary>
        /// Returns the full path of the merged "withWave_new_S1.FEM" file if it exists, otherwise
        /// of the wave-only "withWave_S1.FEM" file, otherwise null. For the prefix "Jacket_",
        /// Jacket_withWave_new_S1.FEM is checked first. Only FEM number 1 is looked for.
        /// </summary>
        public static string GetSestraFileNameIfFileExist(string workingDirectory, string getStructureFilePrefix)
        {
            if (File.Exists(Path.Combine(workingDirectory, getStructureFilePrefix + SuffixForWindAndWaveLoadsFileBothSuffixes + "S1.FEM")))
            {
                return Path.Combine(workingDirectory, getStructureFilePrefix + SuffixForWindAndWaveLoadsFileBothSuffixes + "S1.FEM");
            }

            if (File.Exists(Path.Combine(workingDirectory, getStructureFilePrefix + SuffixForStructureWithWaveLoadsfile + "S1.FEM")))
            {
                return Path.Combine(workingDirectory, getStructureFilePrefix + SuffixForStructureWithWaveLoadsfile + "S1.FEM");
            }

            return null;
        }

        /// <summary>
        /// Writes the embedded Framework journal template into the project folder under
        /// lc.FrameworkJournalFile, but only when no file of that name exists, so an existing
        /// journal is never overwritten. Any failure is logged and rethrown as ArgumentException
        /// carrying the full exception text.
        /// </summary>
        public static void CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(SesamWindLoadcase lc)
        {
            lock (_thisLock)
            {
                try
                {
                    var path = Path.Combine(lc.ProjectDirectory, lc.FrameworkJournalFile);
                    Log.DebugFormat("{0} | Copy to: {1}", MethodBase.GetCurrentMethod(), path);

                    if (!File.Exists(path))
                    {
                        using (StreamWriter outfile = new StreamWriter(path))
                        {
                            outfile.Write(GetFrameworkJnlTemplateFileStream().ReadToEnd());
                            outfile.Flush();
                            outfile.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                    throw new ArgumentException(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Deletes the files in workingDirectory whose name starts with the prefix and ends with
        /// "R1.SIN" or "R21.SIN".
        /// </summary>
        public static void DeleteFrameworkInputFiles(string workingDirectory, string structureFilePrefix)
        {
            FindFilesToDelete(workingDirectory, structureFilePrefix, "R1.SIN", "R21.SIN");
        }

        /// <summary>
        /// Deletes the files in workingDirectory whose name starts with the prefix and ends with
        /// "L1.FEM" or "S1.FEM"; for the prefix "Jacket_" this includes Jacket_withWave_new_L1.FEM.
        /// </summary>
        public static void DeleteSestraInputFiles(string workingDirectory, string structureFilePrefix)
        {
            FindFilesToDelete(workingDirectory, structureFilePrefix, "L1.FEM", "S1.FEM");
        }

        /// <summary>
        /// Scans the directory once and deletes each file that matches both the prefix and one of
        /// the two suffixes. A missing directory is logged at info level. Any other error,
        /// including one rethrown by DeleteFileIfExists, is logged and ends the scan without being
        /// thrown.
        /// </summary>
        private static void FindFilesToDelete(string workingDirectory, string structureFilePrefix,
                                      string suffix1, string suffix2)
        {
            try
            {
                foreach (var file in Directory.GetFiles(workingDirectory))
                {
                    var fileName = Path.GetFileName(file);

                    // The prefix is tested on the bare name; the suffix can be tested on the full
                    // path because both end the same way.
                    if (fileName != null && fileName.StartsWith(structureFilePrefix))
                    {
                        if (file.EndsWith(suffix1) || file.EndsWith(suffix2))
                        {
                            DeleteFileIfExists(file);
                        }
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                Log.InfoFormat("Tried to delete {0} but directory {1} was not found.", structureFilePrefix, workingDirectory);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Deletes one file and logs it. Unauthorized access is only logged. Any other exception
        /// except FileNotFoundException is logged and rethrown as ArgumentException carrying the
        /// full exception text.
        /// </summary>
        public static void DeleteFileIfExists(string file)
        {
            try
            {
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
            catch (Exception ex)
            {
                Log.ErrorFormat("{0}", ex);
                throw new ArgumentException(ex.ToString());
            }
        }

        /// <summary>
        /// Copies the load case's structure file into its working directory under the same name and
        /// returns that bare name, or "" on failure. If StructureFilePath is empty because the
        /// project directory or relative path is missing, the copy fails and "" is returned.
        /// </summary>
        public static string CopyStructureFileToWaveWindCombinationFolder(SesamWindLoadcase lc)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                var originFileWithPath = lc.StructureFilePath;
                var destinationFileWithoutPath = Path.GetFileName(originFileWithPath);

                string windWaveFolder = lc.WorkingDirectory;

                string destinationFileWithPath = Path.Combine(windWaveFolder, destinationFileWithoutPath);

                return CopyAndSetNormalAttributes(windWaveFolder, destinationFileWithPath, originFileWithPath, destinationFileWithoutPath);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return "";
            }
        }

        /// <summary>
        /// Creates the destination folder if needed, then clears the read-only flag on an existing
        /// target and deletes it before copying, because deleting or overwriting a read-only file
        /// fails. Returns destinationFileWithoutPath on success, or "" on any error, which is
        /// logged.
        /// </summary>
        public static string CopyAndSetNormalAttributes(string destinationDirectory, string destinationFileWithPath, string originFileWithPath, string destinationFileWithoutPath)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                if (!Directory.Exists(destinationDirectory))
                {
                    Directory.CreateDirectory(destinationDirectory);
                }

                if (File.Exists(destinationFileWithPath))
                {
                    SetFileAttributeToNormal(destinationFileWithPath);
                    File.Delete(destinationFileWithPath);
                }

                File.Copy(originFileWithPath, destinationFileWithPath, true);
                return destinationFileWithoutPath;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return "";
            }
        }

        /// <summary>
        /// If the file exists and has the read-only bit, all of its attributes are replaced by
        /// Normal, so other bits such as Hidden are cleared too. Errors are logged and never
        /// thrown.
        /// </summary>
        public static void SetFileAttributeToNormal(string file)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                if (File.Exists(file))
                {
                    var FileisReadOnly = (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;

                    if (FileisReadOnly)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Replaces all attributes of an existing file with ReadOnly alone, so bits such as Archive
        /// or Hidden are dropped. A missing file is skipped, and errors are only logged.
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
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Turns a task's untyped context into a validated SesamWindLoadcase. A null context or the
        /// wrong type fails the cast check, and a failed Validate is treated the same way. Both
        /// cases raise an ArgumentException that the outer handler catches, logs a second time and
        /// rethrows as a new ArgumentException whose message is the full text of the first.
        /// </summary>
        public static SesamWindLoadcase GetLc(object context)
        {
            try
            {
                var lc = context as SesamWindLoadcase;

                if (lc == null)
                {
                    var message = string.Format("Task requires a SesamWindLoadcase instance in order to run");
                    Log.ErrorFormat("{0}", message);
                    throw new ArgumentException(message);
                }

                if (!lc.Validate())
                {
                    var message = string.Format("Invalid wind load case");
                    Log.ErrorFormat("{0}", message);
                    throw new ArgumentException(message);
                }

                return lc;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ArgumentException(ex.ToString());
            }
        }

        /// <summary>
        /// Name of the wave-load output load file, built without any disk check: "Jacket_T1.FEM"
        /// with number 1 gives "Jacket_withWave_L1.FEM".
        /// </summary>
        public static string GetWajacOutputL(string femFileName, int femFileNumber)
        {
            return (GetStructureFilePrefix(femFileName) + SuffixForStructureWithWaveLoadsfile + "L" + femFileNumber + ".FEM");
        }

        /// <summary>
        /// Works like GetWajacOutputL but with stub "S", giving "Jacket_withWave_S1.FEM".
        /// </summary>
        public static string GetWajacOutputS(string femFileName, int femFileNumber)
        {
            return (GetStructureFilePrefix(femFileName) + SuffixForStructureWithWaveLoadsfile + "S" + femFileNumber + ".FEM");
        }

        /// <summary>
        /// Merged wind-and-wave names: "Jacket_T1.FEM" with number 2 gives
        /// "Jacket_withWave_new_L2.FEM" here, and "Jacket_withWave_new_S2.FEM" from
        /// GetMergeOutputS.
        /// </summary>
        public static string GetMergeOutputL(string femFileName, int femFileNumber)
        {
            return (GetStructureFilePrefix(femFileName) + SuffixForWindAndWaveLoadsFileBothSuffixes + "L" + femFileNumber + ".FEM");
        }

        public static string GetMergeOutputS(string femFileName, int femFileNumber)
        {
            return (GetStructureFilePrefix(femFileName) + SuffixForWindAndWaveLoadsFileBothSuffixes + "S" + femFileNumber + ".FEM");
        }

        /// <summary>
        /// Picks the "L" FEM file that Sestra reads. It tries
        /// "&lt;prefix&gt;withWave_new_L&lt;n&gt;.FEM" in the working directory, then
        /// "&lt;prefix&gt;withWave_L&lt;n&gt;.FEM", and returns the bare name of the first one that
        /// exists, or an empty string. The prefix comes only from the file-name part of
        /// structureFilePath.
        /// </summary>
        public static string GetSestraInputFile(string structureFilePath, int femFileNumber, string workingDirectory)
        {
            Log.Debug("Start Setting GetSestraInputFile:");
            var sestraInputFile = FileHelper.GetFemFileWithNewSuffix(structureFilePath, femFileNumber,
                                                                     SuffixForWindAndWaveLoadsFileBothSuffixes);
            var sestraInputFileWithPath = Path.Combine(workingDirectory, sestraInputFile);

            Log.DebugFormat("Try finding: {0}: ", sestraInputFileWithPath);
            if (File.Exists(sestraInputFileWithPath))
            {
                Log.DebugFormat("Returning: {0}", sestraInputFile);
                return sestraInputFile;
            }
            else
            {
                // The merged file is missing, so the wave-only name is tried next.
                sestraInputFile = FileHelper.GetFemFileWithNewSuffix(structureFilePath, femFileNumber,
                                                                     SuffixForStructureWithWaveLoadsfile);
                sestraInputFileWithPath = Path.Combine(workingDirectory, sestraInputFile);

                Log.DebugFormat("Try finding: {0}: ", sestraInputFileWithPath);
                if (File.Exists(sestraInputFileWithPath))
                {
                    Log.DebugFormat("Returning: {0}", sestraInputFile);
                    return sestraInputFile;
                }

                Log.DebugFormat("Returning SestraInputFile: {0}", string.Empty);
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same two-step search for the Sestra result: first
        /// "&lt;prefix&gt;withWave_new_R&lt;n&gt;.SIN", then
        /// "&lt;prefix&gt;withWave_R&lt;n&gt;.SIN". Here the prefix is passed in ready-made, so
        /// "Jacket_" with 1 tries Jacket_withWave_new_R1.SIN first. Returns the bare name or an
        /// empty string.
        /// </summary>
        public static string GetFrameworkInputFile(string prefix, int femFileNumber, string workingDirectory)
        {
            Log.DebugFormat("Start Setting GetFrameworkInputFile prefix: {0}, FEM#: {1}, directory: {2}", prefix,
                            femFileNumber, workingDirectory);

            //Option 1:
            //Check if file with _new_ after prefix exist (adaptive meshing)
            var frameworkInputFile = FileHelper.GetSinResultFileWithNewSuffix(prefix, femFileNumber,
                                                                              SuffixForWindAndWaveLoadsFileBothSuffixes);

            Log.DebugFormat("Try finding: {0}: ", frameworkInputFile);
            var frameworkInputFileWithPath = Path.Combine(workingDirectory, frameworkInputFile);

            if (File.Exists(frameworkInputFileWithPath))
            {
                Log.DebugFormat("Returning: {0}", frameworkInputFile);
                return frameworkInputFile;
            }

            //Option 2:
            //Check if file with _withWave_ after prefix exist (non-adaptive meshing)
            frameworkInputFile = FileHelper.GetSinResultFileWithNewSuffix(prefix, femFileNumber,
                                                     SuffixForStructureWithWaveLoadsfile);

            Log.DebugFormat("Try finding: {0}: ", frameworkInputFile);
            frameworkInputFileWithPath = Path.Combine(workingDirectory, frameworkInputFile);

            if (File.Exists(frameworkInputFileWithPath))
            {
                Log.DebugFormat("Returning: {0}", frameworkInputFile);
                return frameworkInputFile;
            }

            Log.DebugFormat("Returning: {0}", string.Empty);
            return string.Empty;
        }

        /// <summary>
        /// Builds the merged Framework result name without checking the disk: "Jacket_" with 1
        /// gives "Jacket_withWave_new_F1.SIN".
        /// </summary>
        public static string GetSinFileName(string prefix, int femFileNumber)
        {
            return GetSinFrameworkResultFileWithNewSuffix(prefix, femFileNumber,
                                                          SuffixForWindAndWaveLoadsFileBothSuffixes);
        }

        /// <summary>
        /// Returns the bare name of the first "*_F*.SIN" file the directory listing yields,
        /// whatever its prefix or number; with several matches, the choice depends on listing
        /// order. A missing directory or any other error gives an empty string.
        /// </summary>
        public static string GetFrameworkOutPutFileSin(string workingDirectory)
        {
            Log.Debug("Start Setting GetFrameworkOutPutFileSin:");
            try
            {
                var files = Directory.GetFiles(workingDirectory, "*_F*.SIN");

                foreach (string file in files)
                {
                    var fileWithoutPath = Path.GetFileName(file);
                    return fileWithoutPath;
                }
            }
            catch 
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same two-step search as GetFrameworkInputFile, but for the Framework ".SIF"
        /// result: first "&lt;prefix&gt;withWave_new_F&lt;n&gt;.SIF", then
        /// "&lt;prefix&gt;withWave_F&lt;n&gt;.SIF". Returns the bare name or an empty string.
        /// </summary>
        public static string GetFrameworkOutPutFileSif(string prefix, int femFileNumber, string workingDirectory)
        {
            Log.Debug("Start Setting GetFrameworkOutPutFileSin:");

            //Option 1:
            //Check if file with _new_ after prefix exist (adaptive meshing)
            var frameworkInputFile = GetSifFrameworkResultFileWithNewSuffix(prefix, femFileNumber,
                                                                            SuffixForWindAndWaveLoadsFileBothSuffixes);

            Log.DebugFormat("Try finding: {0}: ", frameworkInputFile);
            var frameworkInputFileWithPath = Path.Combine(workingDirectory, frameworkInputFile);

            if (File.Exists(frameworkInputFileWithPath))
            {
                Log.DebugFormat("Returning: {0}", frameworkInputFile);
                return frameworkInputFile;
            }

            //Option 2:
            //Check if file with _withWave_ after prefix exist (non-adaptive meshing)
            frameworkInputFile = GetSifFrameworkResultFileWithNewSuffix(prefix, femFileNumber,
                                                     SuffixForStructureWithWaveLoadsfile);

            Log.DebugFormat("Try finding: {0}: ", frameworkInputFile);
            frameworkInputFileWithPath = Path.Combine(workingDirectory, frameworkInputFile);

            if (File.Exists(frameworkInputFileWithPath))
            {
                Log.DebugFormat("Returning: {0}", frameworkInputFile);
                return frameworkInputFile;
            }

            Log.DebugFormat("Returning: {0}", string.Empty);
            return string.Empty;
        }


        /// <summary>
        /// Builds "&lt;prefix&gt;&lt;suffix&gt;R&lt;n&gt;.SIN". The three private builders differ
        /// only in their stub letter and extension.
        /// </summary>
        private static string GetSinResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;

            return SinFileName(prefix, femFileNumber, "R");
        }

        private static string GetSinFrameworkResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;

            return SinFileName(prefix, femFileNumber, "F");
        }

        private static string GetSifFrameworkResultFileWithNewSuffix(string prefix, int femFileNumber, string newSuffix)
        {
            prefix = prefix + newSuffix;

            return SifFileName(prefix, femFileNumber, "F");
        }

        /// <summary>
        /// The prefix is taken from the file name alone, then the suffix and stub "L" are added:
        /// "dir/Jacket_T1.FEM" with 3 and "withWave_" gives "Jacket_withWave_L3.FEM". If the name
        /// has no "_T", the prefix is empty and the result starts with the suffix.
        /// </summary>
        public static string GetFemFileWithNewSuffix(string structureFilePath, int femFileNumber, string newSuffix)
        {
            string prefix = GetStructureFilePrefix((Path.GetFileName(structureFilePath))) + newSuffix;
            return FemFileName(prefix, femFileNumber, "L");
        }

        /// <summary>
        /// Joins the parts with no separator, so ("A_", 1, "F") gives "A_F1.SIN"; the prefix must
        /// already end in "_" or in a suffix. SifFileName and FemFileName follow the same pattern.
        /// </summary>
        public static string SinFileName(string prefix, int number, string stub)
        {
            var inputFileName = new StringBuilder(prefix);
            inputFileName.Append(stub);
            inputFileName.Append(number);
            inputFileName.Append(".SIN");

            return inputFileName.ToString();
        }

        public static string SifFileName(string prefix, int number, string stub)
        {
            var inputFileName = new StringBuilder(prefix);
            inputFileName.Append(stub);
            inputFileName.Append(number);
            inputFileName.Append(".SIF");

            return inputFileName.ToString();
        }

        public static string FemFileName(string prefix, int number, string stub)
        {
            var inputFileName = new StringBuilder(prefix);
            inputFileName.Append(stub);
            inputFileName.Append(number);
            inputFileName.Append(".FEM");

            return inputFileName.ToString();
        }

        /// <summary>
        /// Returns the text before the first "_T", plus "_". "Jacket_T1.FEM" gives "Jacket_", and
        /// "My_Tower_T1.FEM" gives "My_" because the first occurrence wins. A name without "_T"
        /// gives "". The match is case-sensitive, and the name must not be null.
        /// </summary>
        public static string GetStructureFilePrefix(string completeFileName)
        {
            Log.DebugFormat("{0} completeFileName: {1}", MethodBase.GetCurrentMethod(), completeFileName);

            if (completeFileName.IndexOf(TextAfterPrefixForStructureFiles) < 0)
                return "";

            string prefix = completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForStructureFiles)) + "_";

            Log.DebugFormat("{0} result: {1}", MethodBase.GetCurrentMethod(), prefix);
            return prefix;
        }

        /// <summary>
        /// Applies the same rule with "_L"; a name without it gives "".
        /// </summary>
        public static string GetSestraFilePrefix(string completeFileName)
        {
            Log.DebugFormat("{0} completeFileName: {1}", MethodBase.GetCurrentMethod(), completeFileName);

            if (completeFileName.IndexOf(TextAfterPrefixForWajacFiles) < 0)
                return "";

            string prefix = completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForWajacFiles)) + "_";

            Log.DebugFormat("{0} result: {1}", MethodBase.GetCurrentMethod(), prefix);
            return prefix;
        }

        /// <summary>
        /// Applies the same rule with "_R": "Jacket_withWave_new_R1.SIN" gives
        /// "Jacket_withWave_new_".
        /// </summary>
        public static string GetFrameworkFilePrefix(string completeFileName)
        {
            Log.DebugFormat("{0} completeFileName: {1}", MethodBase.GetCurrentMethod(), completeFileName);

            if (completeFileName.IndexOf(TextAfterPrefixForSestraOutputFiles) < 0)
                return "";

            var prefix = completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForSestraOutputFiles)) + "_";

            Log.DebugFormat("Returning: {0}", prefix);
            return prefix;
        }

        /// <summary>
        /// Applies the same rule with "_F", for Framework output names.
        /// </summary>
        public static string GetFrameworkOutputFilePrefix(string completeFileName)
        {
            Log.DebugFormat("{0} completeFileName: {1}", MethodBase.GetCurrentMethod(), completeFileName);

            if (completeFileName.IndexOf(TextAfterPrefixForFrameworkOutputFiles) < 0)
                return "";

            var prefix = completeFileName.Remove(completeFileName.IndexOf(TextAfterPrefixForFrameworkOutputFiles)) + "_";

            Log.DebugFormat("Returning: {0}", prefix);
            return prefix;
        }

        /// <summary>
        /// Works like GetListOfFilesWithCertainFileType, but an empty result is replaced by a
        /// single placeholder entry, such as "&lt;Folder contains no *.SIN files&gt;" for "*.SIN".
        /// Callers therefore always get at least one entry and cannot treat the count as the number
        /// of files.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileTypeOrCommentIfNoSuchileExists(string path, string fileTypePattern)
        {
            Log.DebugFormat("{0} path: {1}, filePattern: {2}", MethodBase.GetCurrentMethod(), path, fileTypePattern);

            var result = GetListOfFilesWithCertainFileType(path, fileTypePattern);

            if (result.Count == 0)
            {
                result.Add(WriteThatNoSuchFilesExistsInTheGivenFolder(fileTypePattern));
            }

            Log.DebugFormat("{0} # of Files: {1}", MethodBase.GetCurrentMethod(), result.Count);
            return result;
        }

        /// <summary>
        /// Returns the bare names of the files in path that match the pattern. A null or missing
        /// path, or a null pattern, gives an empty list rather than an exception.
        /// </summary>
        public static List<string> GetListOfFilesWithCertainFileType(string path, string fileTypePattern)
        {
            Log.DebugFormat("{0} path: {1}, filePattern: {2}", MethodBase.GetCurrentMethod(), path, fileTypePattern);

            var result = new List<string>();

            if (path != null && Directory.Exists(path))
            {
                var directoryInfo = new DirectoryInfo(path);

                if (fileTypePattern != null)
                {
                    var fileInfos = directoryInfo.GetFiles(fileTypePattern);

                    foreach (var fileInfo in fileInfos)
                    {
                        result.Add(fileInfo.Name);
                    }
                }
            }

            Log.DebugFormat("{0} # of Files: {1}", MethodBase.GetCurrentMethod(), result.Count);
            return result;
        }

        public static string WriteThatNoSuchFilesExistsInTheGivenFolder(string fileTypePattern)
        {
            return string.Format("<Folder contains no {0} files>", fileTypePattern);
        }

        /// <summary>
        /// Reads a whole text file. The name is tried as given first, either absolute or relative
        /// to the process's current directory, and then under projectFolderPath. An empty name, a
        /// file found in neither place, or a read error all give "".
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

            string result = "";

            try
            {
                using (var sr = new StreamReader(fileName))
                {
                    result = sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }

            return result;
        }

        /// <summary>
        /// Opens the Framework journal template embedded in this assembly under its manifest
        /// resource name; CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists reads the
        /// returned reader to the end.
        /// </summary>
        public static StreamReader GetFrameworkJnlTemplateFileStream()
        {
            const string fileName = "GALDALOR.Sesam.Wind.ExecutionModel.Resources.FrameworkInputTemplate.JNL";
            return ReadResource.GetStream(Assembly.GetExecutingAssembly(), fileName);
        }

        /// <summary>
        /// Deletes the first "*_F*.SIN" file found in the folder projectFolderPath/uniqueId. Any
        /// failure is logged and not thrown.
        /// </summary>
        public static void DeleteFrameworkFile(string projectFolderPath, string uniqueId)
        {
            try
            {
                var fileName = GetFrameworkOutPutFileSin(projectFolderPath + Path.DirectorySeparatorChar + uniqueId);
                File.Delete(Path.Combine(projectFolderPath + Path.DirectorySeparatorChar + uniqueId, fileName));
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }
    }
}
