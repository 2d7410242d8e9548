/*
 * Builds a solver input file from a text template. CreateInputFile maps a type string to one Write
 * method. Each Write method fetches its template, replaces fixed placeholder tokens with file
 * prefixes and formatted numbers, and passes the text to WriteContentToFileInWorkspaceFolder. A
 * template is read from a file of the same name in ProjectDirectory when one exists, otherwise
 * from a resource embedded in this assembly. The output path joins WaveWindCombinationDirectory
 * and InputFileName, so both must be set before any Write call. The static helpers format numbers
 * under a temporary en-US culture and restore a project folder's template copy from the embedded
 * resource.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using log4net;
using Logger;
using ResourceHelper;

namespace SestraInputCreator
{
    public class InputFile
    {
        /// <summary>
        /// One logger for the class, named after the declaring type, shared by the instance and
        /// static members.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each backing field holds either a full path ending in exactly one directory separator or
        /// an empty string. Its value is never left as the raw text that was assigned.
        /// </summary>
        private string _propertyProjectDirectory;
        private string _propertyWaveWindCombinationDirectory;

        public string ProjectDirectory
        {
            get => _propertyProjectDirectory;
            // An existing directory is normalized: trailing spaces and backslashes are trimmed,
            // the path is made absolute and one separator is added. For example, "C:\proj\ "
            // becomes "C:\proj\". A missing directory or null stores "", and Path.Combine then
            // resolves template lookups against the current working directory.
            set
            {
                if (Directory.Exists(value))
                {
                    _propertyProjectDirectory = Path.GetFullPath(value.TrimEnd(' ', '\\')) + Path.DirectorySeparatorChar;
                }
                else
                {
                    _propertyProjectDirectory = "";
                }
            }
        }

        public string WaveWindCombinationDirectory
        {
            get => _propertyWaveWindCombinationDirectory;
            // Uses the same normalization as ProjectDirectory. The trailing separator matters here
            // because output paths are built by plain string concatenation with InputFileName.
            // Without it, "C:\out" and "run.inp" would join into "C:\outrun.inp".
            set
            {
                if (Directory.Exists(value))
                {
                    _propertyWaveWindCombinationDirectory = Path.GetFullPath(value.TrimEnd(' ', '\\')) + Path.DirectorySeparatorChar;
                }
                else
                {
                    _propertyWaveWindCombinationDirectory = "";
                }
            }
        }

        /// <summary>
        /// The name is not checked. It is appended directly to WaveWindCombinationDirectory, so any
        /// relative folders in it land under that directory.
        /// </summary>
        public string InputFileName { get; set; }

        /// <summary>
        /// Assigning through the properties applies their normalization, so a directory that does
        /// not exist yet when the object is built stays "" even if it is created later.
        /// </summary>
        public InputFile(string projectDirectory, string waveWindCombinationDirectory, string inputFileName)
        {
            ProjectDirectory = projectDirectory;
            WaveWindCombinationDirectory = waveWindCombinationDirectory;
            InputFileName = inputFileName;
        }

        #region Functions
        /// <summary>
        /// Concatenates without Path.Combine, relying on the separator that the property setter
        /// adds. When the directory is "", the result resolves against the current working
        /// directory.
        /// </summary>
        public string GetFileWithFullPath()
        {
            return Path.GetFullPath(WaveWindCombinationDirectory + InputFileName);
        }

        /// <summary>
        /// A static lock, so one lock serializes template copies across all instances and threads,
        /// not just within one object.
        /// </summary>
        private static object _thisLock = new object();

        /// <summary>
        /// Returns true even when the type is unknown; a writer that fails to write logs and passes
        /// the error on, and false is returned. Time integration takes priority over modal
        /// superposition when both flags are set.
        /// </summary>
        public bool CreateInputFile(string modelFilePrefix, string waveLoadsOutputFilePrefix, string type, bool doDynamicAnalysis, double timeStep, bool doDynamicAnalysisModalSuperposition, int numberOfEigenvalues)
        {
            try
            {
                Log.DebugFormat("Starting: {0} InPrefix: {1}, OutPrefix: {2}",
                    MethodBase.GetCurrentMethod(), modelFilePrefix, waveLoadsOutputFilePrefix);

                // Matching is exact and case-sensitive. timeStep and the modal superposition flag
                // are read only for "SingleSuperElement", and numberOfEigenvalues only for that
                // type and "BHawCEigenvalue".
                switch (type)
                {
                    case "SingleSuperElement":
                        if (doDynamicAnalysis)
                        {
                            WriteInputFileDynamicTimeIntegration(modelFilePrefix, waveLoadsOutputFilePrefix, timeStep);
                        }
                        else if (doDynamicAnalysisModalSuperposition)
                        {
                            WriteInputFileDynamicModelSuperposition(modelFilePrefix, waveLoadsOutputFilePrefix, numberOfEigenvalues);
                        }
                        else
                        {
                            WriteInputFileForSingleSuperelementWithTemplate(modelFilePrefix, waveLoadsOutputFilePrefix, false);
                        }
                        break;
                    case "SingleSuperElementWithStressStiffening":
                        WriteInputFileForSingleSuperelementWithTemplate(modelFilePrefix, waveLoadsOutputFilePrefix, true);
                        break;
                    case "Pile":
                        WriteInputFilePilesoilReduction(modelFilePrefix, waveLoadsOutputFilePrefix);
                        break;
                    case "Retracking":
                        WriteInputFilePilesoilRetracking(modelFilePrefix, waveLoadsOutputFilePrefix);
                        break;
                    case "BHawC":
                        WriteInputFileBHawCSuperElement(modelFilePrefix, waveLoadsOutputFilePrefix);
                        break;
                    case "BHawCEigenvalue":
                        WriteInputFileBHawCEigenvalue(modelFilePrefix, waveLoadsOutputFilePrefix, numberOfEigenvalues);
                        break;
                }

                // Logs only the file name, not the resolved path under
                // WaveWindCombinationDirectory.
                Log.InfoFormat("{0} Created file: {1}", MethodBase.GetCurrentMethod(), InputFileName);

                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
            }
            return false;
        }

        /// <summary>
        /// Copies the template text to folder/inputFileName only when no file is there yet, so an
        /// existing, possibly edited copy is kept. Any failure is logged and rethrown as an
        /// ArgumentException whose message is the full text of the original exception.
        /// </summary>
        public static void CopyTemplateSestracInpToFolder(StreamReader templatefile, string folder, string inputFileName)
        {
            try
            {
                // The existence check and the write happen under one lock, so two threads cannot
                // both find the file missing and both write it.
                lock (_thisLock)
                {
                    var destFileWithFullPath = Path.Combine(folder, inputFileName);
                    // Returning here leaves the reader unread.
                    if (File.Exists(destFileWithFullPath)) return;

                    Log.DebugFormat("{0} | Copy to: {1}", MethodBase.GetCurrentMethod(), destFileWithFullPath);
                    var template = templatefile.ReadToEnd();
                    using (var sw = new StreamWriter(destFileWithFullPath, false))
                    {
                        sw.Write(template);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ArgumentException(ex.ToString());
            }
        }

        /// <summary>
        /// Fills in only the model and load prefix tokens. If the template comes back empty,
        /// nothing is written and no exception is raised.
        /// </summary>
        public void WriteInputFilePilesoilRetracking(string modelFilePrefix, string loadsFilePrefix)
        {
            try
            {
                // Returns "" rather than throwing when neither a project-folder file nor a
                // resource can be read.
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_RETRACKING.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix);

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        /// <summary>
        /// Always overwrites the target. Write errors are logged and passed on.
        /// </summary>
        public void WriteContentToFileInWorkspaceFolder(string content)
        {
            try
            {
                // The false argument opens the file for overwrite rather than append.
                using (var sw = new StreamWriter(WaveWindCombinationDirectory + InputFileName, false))
                {
                    sw.Write(content);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        public void WriteInputFilePilesoilReduction(string modelFilePrefix, string loadsFilePrefix)
        {
            try
            {
                // Same token replacement as the retracking writer, but with a different template
                // name.
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_PILE.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix);

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        public void WriteInputFileBHawCSuperElement(string modelFilePrefix, string loadsFilePrefix)
        {
            try
            {
                // Same two prefix tokens again, taken from the template for the "BHawC" type.
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_BHAWC.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix);

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        /// <summary>
        /// Like the superelement writer, but also fills the eigenvalue count token.
        /// </summary>
        public void WriteInputFileBHawCEigenvalue(string modelFilePrefix, string loadsFilePrefix, int numberOfEigenvalues)
        {
            try
            {
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_BHAWCEIGENVALUE.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix)
                        .Replace("#EIG#", DoubleToStringFiveLong(numberOfEigenvalues));

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        /// <summary>
        /// Same token set as the eigenvalue writer. It also blanks any "#STF#" token, so this mode
        /// never gets the stress-stiffening value.
        /// </summary>
        public void WriteInputFileDynamicModelSuperposition(string modelFilePrefix, string loadsFilePrefix, int numberOfEigenvalues)
        {
            try
            {
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_DYNAMICMODALSUPERPOSITION.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    // "#STF#" is cleared first. Order does not matter because none of the
                    // replacement texts contain another token.
                    templateFileContent = templateFileContent.Replace("#STF#", "")
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix)
                        .Replace("#EIG#", DoubleToStringFiveLong(numberOfEigenvalues));

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        /// <summary>
        /// Fills the prefixes, blanks "#STF#" and writes half of timeStep into the ten-character
        /// "#.......H#" token.
        /// </summary>
        public void WriteInputFileDynamicTimeIntegration(string modelFilePrefix, string loadsFilePrefix, double timeStep)
        {
            try
            {
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_DYNAMICTIMEINTEGRATION.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent.Replace("#STF#", "")
                        .Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix)
                        .Replace("#.......H#", DoubleToString(timeStep / 2));

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }


        /// <summary>
        /// The same "SESTRA_STATIC.INP" template serves both static types. Only the replacement for
        /// "#STF#" differs.
        /// </summary>
        public void WriteInputFileForSingleSuperelementWithTemplate(string modelFilePrefix, string loadsFilePrefix, bool stressStiffeningEnabled)
        {
            try
            {
                var templateFileContent = GetTemplateFileContentFromEitherProjectFolderOrResourceDll("SESTRA_STATIC.INP");
                if (!string.IsNullOrEmpty(templateFileContent))
                {
                    templateFileContent = templateFileContent.Replace("#....................................................PREFIX#", modelFilePrefix)
                        .Replace("#................................................LOADPREFIX#", loadsFilePrefix);

                    // With stiffening enabled the token becomes "2."; otherwise it is removed.
                    templateFileContent = stressStiffeningEnabled ? templateFileContent.Replace("#STF#", "2.") : templateFileContent.Replace("#STF#", "");

                    WriteContentToFileInWorkspaceFolder(templateFileContent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        /// <summary>
        /// Prefers a file of the given name in ProjectDirectory over the embedded resource
        /// "SestraInputCreator.Resources." plus that name. Any error is logged and "" is returned,
        /// which the Write methods treat as nothing to write.
        /// </summary>
        public string GetTemplateFileContentFromEitherProjectFolderOrResourceDll(string templateInputfile)
        {
            var templateFileContent = "";
            try
            {
                // A file in the project folder takes priority, so a copy placed there by
                // SetInputFileToDefault or edited by hand overrides the embedded template.
                if (File.Exists(Path.Combine(ProjectDirectory, templateInputfile)))
                {
                    var sr = new StreamReader(Path.Combine(ProjectDirectory, templateInputfile));
                    templateFileContent = sr.ReadToEnd();
                    sr.Close();
                }
                else
                {
                    templateFileContent = GetSestraInpTemplateFileStream("SestraInputCreator.Resources." + templateInputfile).ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
            }

            return templateFileContent;
        }

        /// <summary>
        /// Rounds to a whole number with no fractional digits and pads on the left to at least five
        /// characters. Longer results are not truncated.
        /// </summary>
        public static string DoubleToStringFiveLong(double d)
        {
            var ci = new System.Globalization.CultureInfo(
                System.Threading.Thread.CurrentThread.CurrentCulture.ToString());

            // The thread culture is switched to en-US only around the Format call, so the output
            // does not depend on the user's culture settings. The previous culture is restored
            // afterwards.
            System.Threading.Thread.CurrentThread.CurrentCulture =
                new System.Globalization.CultureInfo("en-US", false);
            var s = string.Format("{0:###0.}", d).PadLeft(5);
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            return s;
        }

        /// <summary>
        /// Always gives four decimal places with at least one integer digit, padded on the left to
        /// ten characters. For example, 12.5 becomes "   12.5000".
        /// </summary>
        public static string DoubleToString(double d)
        {
            var ci = new System.Globalization.CultureInfo(
                System.Threading.Thread.CurrentThread.CurrentCulture.ToString());

            System.Threading.Thread.CurrentThread.CurrentCulture =
                new System.Globalization.CultureInfo("en-US", false);
            var s = string.Format("{0:####0.0000}", d).PadLeft(10);
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            return s;
        }

        /// <summary>
        /// Resource names need the "SestraInputCreator.Resources." prefix that the callers add. Any
        /// failure is logged and rethrown as an ArgumentException.
        /// </summary>
        public static StreamReader GetSestraInpTemplateFileStream(string resourceFilename)
        {
            try
            {
                return ReadResource.GetStream(Assembly.GetExecutingAssembly(), resourceFilename);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ArgumentException(ex.ToString());
            }
        }

        /// <summary>
        /// Replaces folder/sestraFile with a fresh copy of the embedded template. Returns false
        /// instead of throwing on any failure, such as a missing resource or folder.
        /// </summary>
        public static bool SetInputFileToDefault(string projectFolderPath, string sestraFile)
        {
            try
            {
                // Deleting first is required, because CopyTemplateSestracInpToFolder skips any
                // target that already exists. File.Delete does not fail when only the file is
                // missing.
                File.Delete(Path.Combine(projectFolderPath, sestraFile));
                var templateFileContent = GetSestraInpTemplateFileStream("SestraInputCreator.Resources." + sestraFile);
                CopyTemplateSestracInpToFolder(templateFileContent, projectFolderPath, sestraFile);
                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }

        #endregion
    }
}
