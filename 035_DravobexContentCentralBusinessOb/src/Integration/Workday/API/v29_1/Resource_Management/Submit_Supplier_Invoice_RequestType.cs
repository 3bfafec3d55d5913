namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Submit_Supplier_Invoice_RequestType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Supplier_Invoice_DataType supplier_Invoice_DataField;
        
        private bool add_OnlyField;
        
        private bool add_OnlyFieldSpecified;
        
        private string versionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Supplier_Invoice_DataType Supplier_Invoice_Data {
            get {
                return this.supplier_Invoice_DataField;
            }
            set {
                this.supplier_Invoice_DataField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool Add_Only {
            get {
                return this.add_OnlyField;
            }
            set {
                this.add_OnlyField = value;
                this.RaisePropertyChanged("Add_Only");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Add_OnlySpecified {
            get {
                return this.add_OnlyFieldSpecified;
            }
            set {
                this.add_OnlyFieldSpecified = value;
                this.RaisePropertyChanged("Add_OnlySpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("version");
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
