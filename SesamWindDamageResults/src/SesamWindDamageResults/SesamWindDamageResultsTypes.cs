namespace SesamWindDamageResults {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsBeam : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string elementNameField;
        
        private SesamWindDamageResultsBeamJoint[] jointField;
        
        /// <remarks/>
        public string ElementName {
            get {
                return this.elementNameField;
            }
            set {
                this.elementNameField = value;
                this.RaisePropertyChanged("ElementName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Joint")]
        public SesamWindDamageResultsBeamJoint[] Joint {
            get {
                return this.jointField;
            }
            set {
                this.jointField = value;
                this.RaisePropertyChanged("Joint");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsBeamJoint : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string jointNameField;
        
        private SesamWindDamageResultsBeamJointPosition[] positionField;
        
        /// <remarks/>
        public string JointName {
            get {
                return this.jointNameField;
            }
            set {
                this.jointNameField = value;
                this.RaisePropertyChanged("JointName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Position")]
        public SesamWindDamageResultsBeamJointPosition[] Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
                this.RaisePropertyChanged("Position");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsBeamJointPosition : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int positionNrField;
        
        private string sideDescriptionField;
        
        private SesamWindDamageResultsBeamJointPositionHotspot[] hotspotField;
        
        /// <remarks/>
        public int PositionNr {
            get {
                return this.positionNrField;
            }
            set {
                this.positionNrField = value;
                this.RaisePropertyChanged("PositionNr");
            }
        }
        
        /// <remarks/>
        public string SideDescription {
            get {
                return this.sideDescriptionField;
            }
            set {
                this.sideDescriptionField = value;
                this.RaisePropertyChanged("SideDescription");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Hotspot")]
        public SesamWindDamageResultsBeamJointPositionHotspot[] Hotspot {
            get {
                return this.hotspotField;
            }
            set {
                this.hotspotField = value;
                this.RaisePropertyChanged("Hotspot");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsBeamJointPositionHotspot : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int hotSpotField;
        
        private double damageSumField;
        
        private SesamWindDamageResultsBeamJointPositionHotspotDamageData[] damageDataField;
        
        /// <remarks/>
        public int HotSpot {
            get {
                return this.hotSpotField;
            }
            set {
                this.hotSpotField = value;
                this.RaisePropertyChanged("HotSpot");
            }
        }
        
        /// <remarks/>
        public double DamageSum {
            get {
                return this.damageSumField;
            }
            set {
                this.damageSumField = value;
                this.RaisePropertyChanged("DamageSum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DamageData")]
        public SesamWindDamageResultsBeamJointPositionHotspotDamageData[] DamageData {
            get {
                return this.damageDataField;
            }
            set {
                this.damageDataField = value;
                this.RaisePropertyChanged("DamageData");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsBeamJointPositionHotspotDamageData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string loadCaseNameField;
        
        private double waveDirectionField;
        
        private double windDirectionField;
        
        private double waveHeightField;
        
        private double windSpeedField;
        
        private double wavePeriodField;
        
        private double damageField;
        
        /// <remarks/>
        public string LoadCaseName {
            get {
                return this.loadCaseNameField;
            }
            set {
                this.loadCaseNameField = value;
                this.RaisePropertyChanged("LoadCaseName");
            }
        }
        
        /// <remarks/>
        public double WaveDirection {
            get {
                return this.waveDirectionField;
            }
            set {
                this.waveDirectionField = value;
                this.RaisePropertyChanged("WaveDirection");
            }
        }
        
        /// <remarks/>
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
        public double WavePeriod {
            get {
                return this.wavePeriodField;
            }
            set {
                this.wavePeriodField = value;
                this.RaisePropertyChanged("WavePeriod");
            }
        }
        
        /// <remarks/>
        public double Damage {
            get {
                return this.damageField;
            }
            set {
                this.damageField = value;
                this.RaisePropertyChanged("Damage");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    public class SesamWindDamageResultsMessages : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string kindField;
        
        private string textField;
        
        /// <remarks/>
        public string Kind {
            get {
                return this.kindField;
            }
            set {
                this.kindField = value;
                this.RaisePropertyChanged("Kind");
            }
        }
        
        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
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
