namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Get_Supplier_Invoices_RequestType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private object itemField;
        
        private Response_FilterType response_FilterField;
        
        private Supplier_Invoice_Response_GroupType response_GroupField;
        
        private string versionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Request_References", typeof(Supplier_Invoice_Request_ReferencesType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Request_Criteria", typeof(Supplier_Invoice_Request_CriteriaType), Order=0)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                this.RaisePropertyChanged("Item");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Response_FilterType Response_Filter {
            get {
                return this.response_FilterField;
            }
            set {
                this.response_FilterField = value;
                this.RaisePropertyChanged("Response_Filter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Supplier_Invoice_Response_GroupType Response_Group {
            get {
                return this.response_GroupField;
            }
            set {
                this.response_GroupField = value;
                this.RaisePropertyChanged("Response_Group");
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
