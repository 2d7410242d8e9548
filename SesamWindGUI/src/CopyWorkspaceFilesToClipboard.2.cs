using log4net;
using SesamWindModel;
using SesamWindGUI.ViewModel;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;

namespace SesamWindGUI
{
    /// <summary>
    /// For copying necessary files from workspace.
    /// These functions correspond to the file upload functionality implemeneted in AzureWindowViewModel,
    /// and will be used if upload to cloud fails.
    /// </summary>
    public static class CopyWorkspaceFilesToClipboard
    {
        private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Copy list of necessary files from workspace
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="projectFile"></param>
        /// <param name="model"></param>
        /// <param name="copyAllFiles"></param>
        /// <returns></returns>
        public static StringCollection ListOfNecessaryFiles(string workspaceFolder, string projectFile,
            SesamWindExtensionSetUp model, bool copyAllFiles = false)
        {
            // The collection is filled in a fixed order: setup and model files, then soil files,
            // then wind files; each step skips itself when the workspace folder is missing or the
            // model is null, so the result can be empty.
            var fol = new StringCollection();
            AddPathsToSetupAndModelFiles(workspaceFolder, projectFile, model, ref fol);
            AddPathsToSoilRelatedFiles(workspaceFolder, model, ref fol);
            AddPathsToWindFiles(workspaceFolder, model, ref fol, copyAllFiles);
            // The count is logged only; the collection itself is not put on the clipboard here.
            Log.InfoFormat("Copied {0} files to clipboard.", fol.Count);
            return fol;
        }

        /// <summary>
        /// Add paths to setup & model files
        ///</summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="projectFile"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        public static void AddPathsToSetupAndModelFiles(string workspaceFolder, string projectFile, SesamWindExtensionSetUp model, ref StringCollection paths)
        {
            if (Directory.Exists(workspaceFolder) && model != null)
            {
                // The project file is resolved relative to the workspace, so it must be a name
                // relative to that folder, not an absolute path elsewhere.
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, projectFile));
                if (model.ProjectSettings != null && model.ProjectSettings.StructureFile != null)
                    AddIfFileExists(ref paths, Path.Combine(workspaceFolder, model.ProjectSettings.StructureFile));
                // These fixed input names are added only when present, so a missing one is skipped
                // silently rather than failing the run.
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "WAJAC.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "Framework_const.jnl"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_DYNAMICTIMEINTEGRATION.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_DYNAMICMODALSUPERPOSITION.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_PILE.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_RETRACKING.INP"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "SESTRA_STATIC.INP"));
            }
        }

        /// <summary>
        /// Add paths to soil related files
        ///</summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        public static void AddPathsToSoilRelatedFiles(string workspaceFolder, SesamWindExtensionSetUp model, ref StringCollection paths)
        {
            // Soil files are gathered only when RunSplice is set; otherwise this step adds
            // nothing.
            if (Directory.Exists(workspaceFolder) && model != null && model.ProjectSettings != null && model.ProjectSettings.RunSplice)
            {
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "gensod.inp"));
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, "splice.inp"));
                // The structure file name is passed through without a null check here, unlike in
                // the setup step.
                AddIfFileExists(ref paths, Path.Combine(workspaceFolder, FileHelper.FemFileName(FileHelper.GetStructureFilePrefix(model.ProjectSettings.StructureFile), FileHelper.DefaultIDList.SESAMMODEL, "T")));
            }
        }

        /// <summary>
        /// Add paths to wind files
        /// </summary>
        /// <param name="workspaceFolder"></param>
        /// <param name="model"></param>
        /// <param name="paths"></param>
        /// <param name="copyAllFiles"></param>
        public static void AddPathsToWindFiles(string workspaceFolder, SesamWindExtensionSetUp model, ref StringCollection paths, bool copyAllFiles)
        {
            if (Directory.Exists(workspaceFolder) && model != null && model.WaveWindCombination != null)
            {
                foreach (var wwc in model.WaveWindCombination)
                {
                    if (wwc != null)
                    {
                        // With copyAllFiles every non-null combination contributes its files, not
                        // only the selected ones.
                        if (wwc.Selected || copyAllFiles)
                        {
                            // Wind and result files can be shared between combinations, so
                            // duplicates are filtered; existence on disk is not checked, unlike in
                            // AddIfFileExists.
                            if (!String.IsNullOrEmpty(wwc.WindInputFile) && !paths.Contains(Path.Combine(workspaceFolder, wwc.WindInputFile)))
                            {
                                paths.Add(Path.Combine(workspaceFolder, wwc.WindInputFile));
                            }
                            if (!String.IsNullOrEmpty(wwc.ResultInputFile) && !paths.Contains(Path.Combine(workspaceFolder, wwc.ResultInputFile)))
                            {
                                paths.Add(Path.Combine(workspaceFolder, wwc.ResultInputFile));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add file path to list if it exists.
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="file"></param>
        public static void AddIfFileExists(ref StringCollection paths, string file)
        {
            // No duplicate check is made here; a path already in the collection is added again.
            if (File.Exists(file))
                paths.Add(file);
        }
    }
}
