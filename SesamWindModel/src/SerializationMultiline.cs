/**
 * SesamWindConfig class Serialization of the config file built from serializing the xsd file: ../xsd\SesamWindExtensionSetUp.xsd
 **/
using System.Xml.Serialization;  

namespace SesamWindModel {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SesamWindExtensionSetUpWaveWindCombination : System.ComponentModel.INotifyPropertyChanged {

        private double progressField;

        private string jobStatus;

        private bool selectedField;

        private string uniqueIdField;

        private double mainWaveDirectionField;

        private double waveHeightField;

        private double zeroCrossingPeriodField;

        private double gammaField;

        private string windInputFileField;

        private string resultInputFileField;

        private double windDirectionField;

        private double waveSeedField;

        private double windSpeedField;

        private double offsetTimeField;

        private double fatigueStopTimeField;

        private double numberofOccurrencesField;

        /// <summary>
        /// Progress of the wave
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double Progress
        {
            get
            {
                return this.progressField;
            }
            set
            {
                if ((value != this.progressField))
                {
                    this.progressField = value;
                    this.RaisePropertyChanged("Progress");
                }
            }
        }

        /// <summary>
        /// The current status of the job that is calculating the result for the wave. 
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string JobStatus
        {
            get
            {
                return this.jobStatus;
            }
            set
            {
                if ((value == this.jobStatus))
                {
                    return;
                }
                this.jobStatus = value;
                this.RaisePropertyChanged("JobStatus");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
                this.RaisePropertyChanged("Selected");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UniqueId {
            get {
                return this.uniqueIdField;
            }
            set {
                this.uniqueIdField = value;
                this.RaisePropertyChanged("UniqueId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double MainWaveDirection {
            get {
                return this.mainWaveDirectionField;
            }
            set {
                this.mainWaveDirectionField = value;
                this.RaisePropertyChanged("MainWaveDirection");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WaveHeight {
            get {
                return this.waveHeightField;
            }
            set {
                this.waveHeightField = value;
                this.RaisePropertyChanged("WaveHeight");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double ZeroCrossingPeriod {
            get {
                return this.zeroCrossingPeriodField;
            }
            set {
                this.zeroCrossingPeriodField = value;
                this.RaisePropertyChanged("ZeroCrossingPeriod");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Gamma {
            get {
                return this.gammaField;
            }
            set {
                this.gammaField = value;
                this.RaisePropertyChanged("Gamma");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string WindInputFile {
            get {
                return this.windInputFileField;
            }
            set {
                this.windInputFileField = value;
                this.RaisePropertyChanged("WindInputFile");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ResultInputFile {
            get {
                return this.resultInputFileField;
            }
            set {
                this.resultInputFileField = value;
                this.RaisePropertyChanged("ResultInputFile");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WindDirection {
            get {
                return this.windDirectionField;
            }
            set {
                this.windDirectionField = value;
                this.RaisePropertyChanged("WindDirection");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WaveSeed {
            get {
                return this.waveSeedField;
            }
            set {
                this.waveSeedField = value;
                this.RaisePropertyChanged("WaveSeed");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WindSpeed {
            get {
                return this.windSpeedField;
            }
            set {
                this.windSpeedField = value;
                this.RaisePropertyChanged("WindSpeed");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double OffsetTime {
            get {
                return this.offsetTimeField;
            }
            set {
                this.offsetTimeField = value;
                this.RaisePropertyChanged("OffsetTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double FatigueStopTime {
            get {
                return this.fatigueStopTimeField;
            }
            set {
                this.fatigueStopTimeField = value;
                this.RaisePropertyChanged("FatigueStopTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double NumberofOccurrences {
            get {
                return this.numberofOccurrencesField;
            }
            set {
                this.numberofOccurrencesField = value;
                this.RaisePropertyChanged("NumberofOccurrences");
            }
        }

        private string nameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }

        private string seaStateDescriptionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SeaStateDescription {
            get {
                return this.seaStateDescriptionField;
            }
            set {
                this.seaStateDescriptionField = value;
                this.RaisePropertyChanged("SeaStateDescription");
            }
        }

        private double yawErrorField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double YawError {
            get {
                return this.yawErrorField;
            }
            set {
                this.yawErrorField = value;
                this.RaisePropertyChanged("YawError");
            }
        }

        private double waterDepthDifferenceField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WaterDepthDifference {
            get {
                return this.waterDepthDifferenceField;
            }
            set {
                this.waterDepthDifferenceField = value;
                this.RaisePropertyChanged("WaterDepthDifference");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SesamWindExtensionSetUp : System.ComponentModel.INotifyPropertyChanged {
        
        private SesamWindExtensionSetUpProjectSettings projectSettingsField;
        
        private SesamWindExtensionSetUpWaveWindCombination[] waveWindCombinationField;

        /// <summary>
        /// Save the project settings of the SesamWindExtensionSetUp
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SesamWindExtensionSetUpProjectSettings ProjectSettings {
            get {
                return this.projectSettingsField;
            }
            set {
                this.projectSettingsField = value;
                this.RaisePropertyChanged("ProjectSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("WaveWindCombination", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SesamWindExtensionSetUpWaveWindCombination[] WaveWindCombination {
            get {
                return this.waveWindCombinationField;
            }
            set {
                this.waveWindCombinationField = value;
                this.RaisePropertyChanged("WaveWindCombination");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SesamWindExtensionSetUpProjectSettings : System.ComponentModel.INotifyPropertyChanged {
        
        private string structureFileField;
        
        private int loadCaseNumberField;
        
        private bool shallDoStressStiffeningField;
        
        private int stressStiffeningLoadCaseNumberField;
        
        private bool doDynamicAnalysisField;
        
        private bool doDynamicAnalysisModalSuperpositionField;
        
        private int numberOfEigenvaluesUsedForModalSuperPositionField;
        
        private bool includeSelfWeightField;
        
        private double gravityField;
        
        private double belowMudField;
        
        private double depthField;
        
        private double seastatsSimulationLengthField;
        
        private double smallestWavePeriodField;
        
        private double timeStepField;
        
        private bool useWindForceNodeNumberAndNotCoordinatesField;
        
        private int windForceNodeField;
        
        private string windForceNodeCoordinatesField;
        
        private double timeIncrementField;
        
        private double accumulationTimeField;
        
        private bool runSpliceField;

        private string probabilityModeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string StructureFile {
            get {
                return this.structureFileField;
            }
            set {
                this.structureFileField = value;
                this.RaisePropertyChanged("StructureFile");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int LoadCaseNumber {
            get {
                return this.loadCaseNumberField;
            }
            set {
                this.loadCaseNumberField = value;
                this.RaisePropertyChanged("LoadCaseNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ShallDoStressStiffening {
            get {
                return this.shallDoStressStiffeningField;
            }
            set {
                this.shallDoStressStiffeningField = value;
                this.RaisePropertyChanged("ShallDoStressStiffening");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int StressStiffeningLoadCaseNumber {
            get {
                return this.stressStiffeningLoadCaseNumberField;
            }
            set {
                this.stressStiffeningLoadCaseNumberField = value;
                this.RaisePropertyChanged("StressStiffeningLoadCaseNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool DoDynamicAnalysis {
            get {
                return this.doDynamicAnalysisField;
            }
            set {
                this.doDynamicAnalysisField = value;
                this.RaisePropertyChanged("DoDynamicAnalysis");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool DoDynamicAnalysisModalSuperposition {
            get {
                return this.doDynamicAnalysisModalSuperpositionField;
            }
            set {
                this.doDynamicAnalysisModalSuperpositionField = value;
                this.RaisePropertyChanged("DoDynamicAnalysisModalSuperposition");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int NumberOfEigenvaluesUsedForModalSuperPosition {
            get {
                return this.numberOfEigenvaluesUsedForModalSuperPositionField;
            }
            set {
                this.numberOfEigenvaluesUsedForModalSuperPositionField = value;
                this.RaisePropertyChanged("NumberOfEigenvaluesUsedForModalSuperPosition");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IncludeSelfWeight {
            get {
                return this.includeSelfWeightField;
            }
            set {
                this.includeSelfWeightField = value;
                this.RaisePropertyChanged("IncludeSelfWeight");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Gravity {
            get {
                return this.gravityField;
            }
            set {
                this.gravityField = value;
                this.RaisePropertyChanged("Gravity");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double BelowMud {
            get {
                return this.belowMudField;
            }
            set {
                this.belowMudField = value;
                this.RaisePropertyChanged("BelowMud");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Depth {
            get {
                return this.depthField;
            }
            set {
                this.depthField = value;
                this.RaisePropertyChanged("Depth");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double SeastatsSimulationLength {
            get {
                return this.seastatsSimulationLengthField;
            }
            set {
                this.seastatsSimulationLengthField = value;
                this.RaisePropertyChanged("SeastatsSimulationLength");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double SmallestWavePeriod {
            get {
                return this.smallestWavePeriodField;
            }
            set {
                this.smallestWavePeriodField = value;
                this.RaisePropertyChanged("SmallestWavePeriod");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double TimeStep {
            get {
                return this.timeStepField;
            }
            set {
                this.timeStepField = value;
                this.RaisePropertyChanged("TimeStep");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool UseWindForceNodeNumberAndNotCoordinates {
            get {
                return this.useWindForceNodeNumberAndNotCoordinatesField;
            }
            set {
                this.useWindForceNodeNumberAndNotCoordinatesField = value;
                this.RaisePropertyChanged("UseWindForceNodeNumberAndNotCoordinates");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int WindForceNode {
            get {
                return this.windForceNodeField;
            }
            set {
                this.windForceNodeField = value;
                this.RaisePropertyChanged("WindForceNode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string WindForceNodeCoordinates {
            get {
                return this.windForceNodeCoordinatesField;
            }
            set {
                this.windForceNodeCoordinatesField = value;
                this.RaisePropertyChanged("WindForceNodeCoordinates");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double TimeIncrement {
            get {
                return this.timeIncrementField;
            }
            set {
                this.timeIncrementField = value;
                this.RaisePropertyChanged("TimeIncrement");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double AccumulationTime {
            get {
                return this.accumulationTimeField;
            }
            set {
                this.accumulationTimeField = value;
                this.RaisePropertyChanged("AccumulationTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool RunSplice {
            get {
                return this.runSpliceField;
            }
            set {
                this.runSpliceField = value;
                this.RaisePropertyChanged("RunSplice");
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProbabilityMode {
            get {
                return this.probabilityModeField;
            }
            set {
                this.probabilityModeField = value;
                this.RaisePropertyChanged("ProbabilityMode");
            }
        }

        private string projectNameAnnotationField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectNameAnnotation {
            get {
                return this.projectNameAnnotationField;
            }
            set {
                this.projectNameAnnotationField = value;
                this.RaisePropertyChanged("ProjectNameAnnotation");
            }
        }

        private string projectPositionAnnotationField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectPositionAnnotation {
            get {
                return this.projectPositionAnnotationField;
            }
            set {
                this.projectPositionAnnotationField = value;
                this.RaisePropertyChanged("ProjectPositionAnnotation");
            }
        }

        private string projectAdditionalAnnotationField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectAdditionalAnnotation {
            get {
                return this.projectAdditionalAnnotationField;
            }
            set {
                this.projectAdditionalAnnotationField = value;
                this.RaisePropertyChanged("ProjectAdditionalAnnotation");
            }
        }

        private bool eMailNotificationField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool EMailNotification {
            get {
                return this.eMailNotificationField;
            }
            set {
                this.eMailNotificationField = value;
                this.RaisePropertyChanged("EMailNotification");
            }
        }

        private string eMailAddressField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EMailAddress {
            get {
                return this.eMailAddressField;
            }
            set {
                this.eMailAddressField = value;
                this.RaisePropertyChanged("EMailAddress");
            }
        }

        private bool sumProbabilitiesForSelectedOnlyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool SumProbabilitiesForSelectedOnly {
            get {
                return this.sumProbabilitiesForSelectedOnlyField;
            }
            set {
                this.sumProbabilitiesForSelectedOnlyField = value;
                this.RaisePropertyChanged("SumProbabilitiesForSelectedOnly");
            }
        }

        private int numberOfAdditionalSeaStateFilesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int NumberOfAdditionalSeaStateFiles {
            get {
                return this.numberOfAdditionalSeaStateFilesField;
            }
            set {
                this.numberOfAdditionalSeaStateFilesField = value;
                this.RaisePropertyChanged("NumberOfAdditionalSeaStateFiles");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
