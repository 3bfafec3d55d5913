namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Purchase_Order_Response_GroupType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool include_ReferenceField;
        
        private bool include_ReferenceFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Include_Reference {
            get {
                return this.include_ReferenceField;
            }
            set {
                this.include_ReferenceField = value;
                this.RaisePropertyChanged("Include_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Include_ReferenceSpecified {
            get {
                return this.include_ReferenceFieldSpecified;
            }
            set {
                this.include_ReferenceFieldSpecified = value;
                this.RaisePropertyChanged("Include_ReferenceSpecified");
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
