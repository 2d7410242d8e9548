namespace SesamWindGUI.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double MainWindowPositionTop {
            get {
                return ((double)(this["MainWindowPositionTop"]));
            }
            set {
                this["MainWindowPositionTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double MainWindowPositionLeft {
            get {
                return ((double)(this["MainWindowPositionLeft"]));
            }
            set {
                this["MainWindowPositionLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        public double MainWindowSizeHeight {
            get {
                return ((double)(this["MainWindowSizeHeight"]));
            }
            set {
                this["MainWindowSizeHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1200")]
        public double MainWindowSizeWidth {
            get {
                return ((double)(this["MainWindowSizeWidth"]));
            }
            set {
                this["MainWindowSizeWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MainWindowSizeMaximized {
            get {
                return ((bool)(this["MainWindowSizeMaximized"]));
            }
            set {
                this["MainWindowSizeMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoLaunchLastProject {
            get {
                return ((bool)(this["AutoLaunchLastProject"]));
            }
            set {
                this["AutoLaunchLastProject"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DeleteIntermediateFiles {
            get {
                return ((bool)(this["DeleteIntermediateFiles"]));
            }
            set {
                this["DeleteIntermediateFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LastUsedShallShowWorstResultsForEachNode {
            get {
                return ((bool)(this["LastUsedShallShowWorstResultsForEachNode"]));
            }
            set {
                this["LastUsedShallShowWorstResultsForEachNode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LastUsedUseBoundaryValue {
            get {
                return ((bool)(this["LastUsedUseBoundaryValue"]));
            }
            set {
                this["LastUsedUseBoundaryValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double LastUsedLowestResultBoundaryValue {
            get {
                return ((double)(this["LastUsedLowestResultBoundaryValue"]));
            }
            set {
                this["LastUsedLowestResultBoundaryValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MainWindowPlaySounds {
            get {
                return ((bool)(this["MainWindowPlaySounds"]));
            }
            set {
                this["MainWindowPlaySounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShallRunWajac {
            get {
                return ((bool)(this["ShallRunWajac"]));
            }
            set {
                this["ShallRunWajac"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShallRunMerger {
            get {
                return ((bool)(this["ShallRunMerger"]));
            }
            set {
                this["ShallRunMerger"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShallRunSestra {
            get {
                return ((bool)(this["ShallRunSestra"]));
            }
            set {
                this["ShallRunSestra"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShallRunFramework {
            get {
                return ((bool)(this["ShallRunFramework"]));
            }
            set {
                this["ShallRunFramework"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int LastusedNumberOfParallelTasks {
            get {
                return ((int)(this["LastusedNumberOfParallelTasks"]));
            }
            set {
                this["LastusedNumberOfParallelTasks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection LastUsedProjects {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["LastUsedProjects"]));
            }
            set {
                this["LastUsedProjects"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProjectRoot {
            get {
                return ((string)(this["ProjectRoot"]));
            }
            set {
                this["ProjectRoot"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastSelectedProjectFolder {
            get {
                return ((string)(this["LastSelectedProjectFolder"]));
            }
            set {
                this["LastSelectedProjectFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastSelectedProjectFile {
            get {
                return ((string)(this["LastSelectedProjectFile"]));
            }
            set {
                this["LastSelectedProjectFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedWindFileFolder {
            get {
                return ((string)(this["LastUsedWindFileFolder"]));
            }
            set {
                this["LastUsedWindFileFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedCloudUsername {
            get {
                return ((string)(this["LastUsedCloudUsername"]));
            }
            set {
                this["LastUsedCloudUsername"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PileSoilFolderLocation {
            get {
                return ((string)(this["PileSoilFolderLocation"]));
            }
            set {
                this["PileSoilFolderLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("notepad.exe")]
        public string TextEditor {
            get {
                return ((string)(this["TextEditor"]));
            }
            set {
                this["TextEditor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("explorer.exe")]
        public string FileExplorer {
            get {
                return ((string)(this["FileExplorer"]));
            }
            set {
                this["FileExplorer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedBladedSourceFile {
            get {
                return ((string)(this["LastUsedBladedSourceFile"]));
            }
            set {
                this["LastUsedBladedSourceFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedSesamToBladedFileFile {
            get {
                return ((string)(this["LastUsedSesamToBladedFileFile"]));
            }
            set {
                this["LastUsedSesamToBladedFileFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedBHawCSourceFolder {
            get {
                return ((string)(this["LastUsedBHawCSourceFolder"]));
            }
            set {
                this["LastUsedBHawCSourceFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedFx {
            get {
                return ((int)(this["UserDefinedFx"]));
            }
            set {
                this["UserDefinedFx"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedFy {
            get {
                return ((int)(this["UserDefinedFy"]));
            }
            set {
                this["UserDefinedFy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedFz {
            get {
                return ((int)(this["UserDefinedFz"]));
            }
            set {
                this["UserDefinedFz"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedMx {
            get {
                return ((int)(this["UserDefinedMx"]));
            }
            set {
                this["UserDefinedMx"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedMy {
            get {
                return ((int)(this["UserDefinedMy"]));
            }
            set {
                this["UserDefinedMy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserDefinedMz {
            get {
                return ((int)(this["UserDefinedMz"]));
            }
            set {
                this["UserDefinedMz"] = value;
            }
        }
    }
}
