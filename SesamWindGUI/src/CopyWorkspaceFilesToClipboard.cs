/*
 * Builds the list of workspace file paths for a project that are to be copied to the clipboard.
 * ListOfNecessaryFiles fills one StringCollection by calling three adders in turn: setup and model
 * files, then soil files, then the wind and result input files of the wave-wind combinations. Each
 * adder adds nothing when the workspace folder is missing or the model is null. An exception in
 * any step is logged and not rethrown, and the paths gathered so far are still passed through
 * RemoveNotExistingFilesFromList before being returned.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using FatigueHelper;
using FileHelper;
using FolderHelper;
using log4net;
using Logger;
using SesamWindModel;

namespace SesamWindGUI
{
    /// <summary>
    ///     Copy Workspace File To Clipboad
    /// </summary>
    public static class CopyWorkspaceFilesToClipboard
    {
        /// <summary>
        ///     List the necessary files in the workspace folder
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="projectFile"></param>
        /// <param name="model"></param>
        /// <param name="copyAllFiles"></param>
        /// <returns>StringCollection</returns>
        public static StringCollection ListOfNecessaryFiles(string workspaceFolder, string projectFile,
            SesamWindExtensionSetUp model, bool copyAllFiles = false)
        {
            // The collection is created outside the try block, so a failure part-way through still
            // returns the paths collected up to that point.
            StringCollection paths = new StringCollection();

            try
            {
                // Only the wind step checks for duplicates, comparing case-insensitively against
                // everything already in the list, including the setup and soil paths added here
                // first.
                AddPathsToSetupAndModelFiles(workspaceFolder, projectFile, model, ref paths);
                AddPathsToSoilRelatedFiles(workspaceFolder, model, ref paths);
                AddPathsToWindFiles(workspaceFolder, model, ref paths, copyAllFiles);

                Log.InfoFormat("Copied {0} files to clipboard.", paths.Count);
            }
            catch (Exception exception)
            {
                Log.ErrorFormat("Copying files to clioboard failed! Exception: {0}", exception);
            }

            // Wind and result paths reach this call without any existence check of their own.
            return FilesInFolders.RemoveNotExistingFilesFromList(paths);
        }

        /// <summary>
        ///     Copy the model file to the cliboard
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="projectFile"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        public static void AddPathsToSetupAndModelFiles(string workspaceFolder, string projectFile,
            SesamWindExtensionSetUp model, ref StringCollection paths)
        {
            // The project file is still checked when ProjectSettings is null; only the structure
            // file needs ProjectSettings and a non-null StructureFile.
            if (Directory.Exists(workspaceFolder) && model != null)
            {
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, projectFile));
                if (model.ProjectSettings != null && model.ProjectSettings.StructureFile != null)
                {
                    AddIfFileExists(ref paths, Path.Combine(workspaceFolder, model.ProjectSettings.StructureFile));
                }
                // Each fixed file name is checked on disk separately, so absent files are skipped
                // and the rest are still added.
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "WAJAC.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "Framework_const.jnl"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_DYNAMICTIMEINTEGRATION.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_DYNAMICMODALSUPERPOSITION.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_PILE.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_RETRACKING.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_STATIC.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_BHAWC.INP"));
            }
        }

        /// <summary>
        ///     Copy Soil Moldel
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        public static void AddPathsToSoilRelatedFiles(string workspaceFolder, SesamWindExtensionSetUp model,
            ref StringCollection paths)
        {
            // Soil files are collected only when ProjectSettings is present and RunSplice is true.
            if (Directory.Exists(workspaceFolder) && model != null && model.ProjectSettings != null &&
                model.ProjectSettings.RunSplice)
            {
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "gensod.inp"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "splice.inp"));
                // The FEM file name comes from FemFileName, built from the structure file prefix
                // with the arguments 21 and "T".
                AddIfFileExists(ref paths,
                    Path.Combine(workspaceFolder,
                        FileHelper.FileHelper.FemFileName(
                            FileHelper.FileHelper.GetStructureFilePrefix(model.ProjectSettings.StructureFile), 21, "T")));
            }
        }

        /// <summary>
        ///     Add the file of Wind file to ClipBoard
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        /// <param name="copyAllFiles"></param>
        public static void AddPathsToWindFiles(string workspaceFolder, SesamWindExtensionSetUp model,
            ref StringCollection paths, bool copyAllFiles)
        {
            if (!Directory.Exists(workspaceFolder) || model == null || model.WaveWindCombination == null)
            {
                return;
            }
            // Null combinations are skipped, and unselected ones are included only when
            // copyAllFiles is true.
            foreach (SesamWindExtensionSetUpWaveWindCombination combination in model.WaveWindCombination.Where(
                combination => combination != null && (combination.Selected || copyAllFiles)))
            {
                // Null or empty file names are ignored, and a path already in the list in any
                // letter case is not added again, so two combinations sharing one wind file give a
                // single entry.
                if (!string.IsNullOrEmpty(combination.WindInputFile) && DoesNotContainThisPath(paths, Path.Combine(
                        workspaceFolder, combination.WindInputFile)))
                {
                    paths.Add(Path.Combine(workspaceFolder, combination.WindInputFile));
                }
                if (!string.IsNullOrEmpty(combination.ResultInputFile) && DoesNotContainThisPath(paths, Path.Combine(
                        workspaceFolder, combination.ResultInputFile)))
                {
                    paths.Add(Path.Combine(workspaceFolder, combination.ResultInputFile));
                }
            }
        }

        /// <summary>
        ///     collection is not path
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool DoesNotContainThisPath(StringCollection paths, string path)
        {
            // Scans the whole collection with an invariant-culture, case-insensitive comparison;
            // an empty collection returns true. For example, "C:\W\Wind.bts" counts as already
            // present when "c:\w\WIND.BTS" is in the list.
            foreach (string item in paths)
            {
                if (string.Equals(item, path, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     The file is exsist
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="file"></param>
        public static void AddIfFileExists(ref StringCollection paths, string file)
        {
            // The collection passed by ref is never reassigned; the caller's existing collection
            // is the one modified.
            if (File.Exists(file))
            {
                paths.Add(file);
            }
        }

        /// <summary>
        ///     Log
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
