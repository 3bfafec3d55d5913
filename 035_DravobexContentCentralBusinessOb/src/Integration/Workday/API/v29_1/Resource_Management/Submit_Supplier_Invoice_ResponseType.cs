namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Submit_Supplier_Invoice_ResponseType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Supplier_InvoiceObjectType supplier_Invoice_ReferenceField;
        
        private Application_Instance_Related_Exceptions_DataType[] exceptions_Response_DataField;
        
        /// <remarks/>
        public Supplier_InvoiceObjectType Supplier_Invoice_Reference {
            get {
                return this.supplier_Invoice_ReferenceField;
            }
            set {
                this.supplier_Invoice_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Exceptions_Response_Data")]
        public Application_Instance_Related_Exceptions_DataType[] Exceptions_Response_Data {
            get {
                return this.exceptions_Response_DataField;
            }
            set {
                this.exceptions_Response_DataField = value;
                this.RaisePropertyChanged("Exceptions_Response_Data");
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
