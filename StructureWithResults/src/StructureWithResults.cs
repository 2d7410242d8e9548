/**
 * StructureWithResults: a beam model (nodes, beams with pipe section, material and local z axis) with the
 * section forces of each time step, and its environment. Classes in the style generated from StructureWithResults.xsd
 **/
namespace StructureWithResults {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class StructureWithResults : System.ComponentModel.INotifyPropertyChanged {
        
        private StructureWithResultsNode[] nodeField;
        
        private StructureWithResultsBeam[] beamField;
        
        private StructureWithResultsResults resultsField;
        
        private StructureWithResultsEnvironment environmentField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Node", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsNode[] Node {
            get {
                return this.nodeField;
            }
            set {
                this.nodeField = value;
                this.RaisePropertyChanged("Node");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Beam", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsBeam[] Beam {
            get {
                return this.beamField;
            }
            set {
                this.beamField = value;
                this.RaisePropertyChanged("Beam");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsResults Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
                this.RaisePropertyChanged("Results");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsEnvironment Environment {
            get {
                return this.environmentField;
            }
            set {
                this.environmentField = value;
                this.RaisePropertyChanged("Environment");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsNode : System.ComponentModel.INotifyPropertyChanged {
        
        private int nodeNumberField;
        
        private double xField;
        
        private double yField;
        
        private double zField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int NodeNumber {
            get {
                return this.nodeNumberField;
            }
            set {
                this.nodeNumberField = value;
                this.RaisePropertyChanged("NodeNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
                this.RaisePropertyChanged("X");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
                this.RaisePropertyChanged("Y");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Z {
            get {
                return this.zField;
            }
            set {
                this.zField = value;
                this.RaisePropertyChanged("Z");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsBeam : System.ComponentModel.INotifyPropertyChanged {
        
        private int beamNumberField;
        
        private int startNodeField;
        
        private int endNodeField;
        
        private StructureWithResultsBeamDirectionalCosine directionalCosineField;
        
        private StructureWithResultsBeamPipe pipeField;
        
        private StructureWithResultsBeamMaterial materialField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int BeamNumber {
            get {
                return this.beamNumberField;
            }
            set {
                this.beamNumberField = value;
                this.RaisePropertyChanged("BeamNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int StartNode {
            get {
                return this.startNodeField;
            }
            set {
                this.startNodeField = value;
                this.RaisePropertyChanged("StartNode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EndNode {
            get {
                return this.endNodeField;
            }
            set {
                this.endNodeField = value;
                this.RaisePropertyChanged("EndNode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsBeamDirectionalCosine DirectionalCosine {
            get {
                return this.directionalCosineField;
            }
            set {
                this.directionalCosineField = value;
                this.RaisePropertyChanged("DirectionalCosine");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsBeamPipe Pipe {
            get {
                return this.pipeField;
            }
            set {
                this.pipeField = value;
                this.RaisePropertyChanged("Pipe");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsBeamMaterial Material {
            get {
                return this.materialField;
            }
            set {
                this.materialField = value;
                this.RaisePropertyChanged("Material");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsBeamDirectionalCosine : System.ComponentModel.INotifyPropertyChanged {
        
        private double xField;
        
        private double yField;
        
        private double zField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
                this.RaisePropertyChanged("X");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
                this.RaisePropertyChanged("Y");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Z {
            get {
                return this.zField;
            }
            set {
                this.zField = value;
                this.RaisePropertyChanged("Z");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsBeamPipe : System.ComponentModel.INotifyPropertyChanged {
        
        private double outerDiameterField;
        
        private double innerDiameterField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double OuterDiameter {
            get {
                return this.outerDiameterField;
            }
            set {
                this.outerDiameterField = value;
                this.RaisePropertyChanged("OuterDiameter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double InnerDiameter {
            get {
                return this.innerDiameterField;
            }
            set {
                this.innerDiameterField = value;
                this.RaisePropertyChanged("InnerDiameter");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsBeamMaterial : System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private double densityField;
        
        private double youngField;
        
        private double poissonsRatioField;
        
        private double yieldField;
        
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Density {
            get {
                return this.densityField;
            }
            set {
                this.densityField = value;
                this.RaisePropertyChanged("Density");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Young {
            get {
                return this.youngField;
            }
            set {
                this.youngField = value;
                this.RaisePropertyChanged("Young");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double PoissonsRatio {
            get {
                return this.poissonsRatioField;
            }
            set {
                this.poissonsRatioField = value;
                this.RaisePropertyChanged("PoissonsRatio");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Yield {
            get {
                return this.yieldField;
            }
            set {
                this.yieldField = value;
                this.RaisePropertyChanged("Yield");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsResults : System.ComponentModel.INotifyPropertyChanged {
        
        private StructureWithResultsResultsTimeSteps[] timeStepsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TimeSteps", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsResultsTimeSteps[] TimeSteps {
            get {
                return this.timeStepsField;
            }
            set {
                this.timeStepsField = value;
                this.RaisePropertyChanged("TimeSteps");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsResultsTimeSteps : System.ComponentModel.INotifyPropertyChanged {
        
        private int timeStepNumberField;
        
        private double timeField;
        
        private StructureWithResultsResultsTimeStepsBeam[] beamField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int TimeStepNumber {
            get {
                return this.timeStepNumberField;
            }
            set {
                this.timeStepNumberField = value;
                this.RaisePropertyChanged("TimeStepNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
                this.RaisePropertyChanged("Time");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Beam", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public StructureWithResultsResultsTimeStepsBeam[] Beam {
            get {
                return this.beamField;
            }
            set {
                this.beamField = value;
                this.RaisePropertyChanged("Beam");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsResultsTimeStepsBeam : System.ComponentModel.INotifyPropertyChanged {
        
        private int beamNumberField;
        
        private ResultType startResultField;
        
        private ResultType endResultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int BeamNumber {
            get {
                return this.beamNumberField;
            }
            set {
                this.beamNumberField = value;
                this.RaisePropertyChanged("BeamNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ResultType StartResult {
            get {
                return this.startResultField;
            }
            set {
                this.startResultField = value;
                this.RaisePropertyChanged("StartResult");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ResultType EndResult {
            get {
                return this.endResultField;
            }
            set {
                this.endResultField = value;
                this.RaisePropertyChanged("EndResult");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ResultType : System.ComponentModel.INotifyPropertyChanged {
        
        private double fxField;
        
        private double fyField;
        
        private double fzField;
        
        private double mxField;
        
        private double myField;
        
        private double mzField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Fx {
            get {
                return this.fxField;
            }
            set {
                this.fxField = value;
                this.RaisePropertyChanged("Fx");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Fy {
            get {
                return this.fyField;
            }
            set {
                this.fyField = value;
                this.RaisePropertyChanged("Fy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Fz {
            get {
                return this.fzField;
            }
            set {
                this.fzField = value;
                this.RaisePropertyChanged("Fz");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Mx {
            get {
                return this.mxField;
            }
            set {
                this.mxField = value;
                this.RaisePropertyChanged("Mx");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double My {
            get {
                return this.myField;
            }
            set {
                this.myField = value;
                this.RaisePropertyChanged("My");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Mz {
            get {
                return this.mzField;
            }
            set {
                this.mzField = value;
                this.RaisePropertyChanged("Mz");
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
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StructureWithResultsEnvironment : System.ComponentModel.INotifyPropertyChanged {
        
        private double waterDepthField;
        
        private double mudlinieZPositonField;
        
        private double rHOField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double WaterDepth {
            get {
                return this.waterDepthField;
            }
            set {
                this.waterDepthField = value;
                this.RaisePropertyChanged("WaterDepth");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double MudlinieZPositon {
            get {
                return this.mudlinieZPositonField;
            }
            set {
                this.mudlinieZPositonField = value;
                this.RaisePropertyChanged("MudlinieZPositon");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double RHO {
            get {
                return this.rHOField;
            }
            set {
                this.rHOField = value;
                this.RaisePropertyChanged("RHO");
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
