namespace SesamWindDamageResults {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/SesamWindDamageResults.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/SesamWindDamageResults.xsd", IsNullable=false)]
    public class SesamWindDamageResults : object, System.ComponentModel.INotifyPropertyChanged {
        
        private SesamWindDamageResultsBeam[] beamField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Beam")]
        public SesamWindDamageResultsBeam[] Beam {
            get {
                return this.beamField;
            }
            set {
                this.beamField = value;
                this.RaisePropertyChanged("Beam");
            }
        }
        
        private SesamWindDamageResultsMessages[] messagesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Messages")]
        public SesamWindDamageResultsMessages[] Messages {
            get {
                return this.messagesField;
            }
            set {
                this.messagesField = value;
                this.RaisePropertyChanged("Messages");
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
