namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_Invoice_Request_ReferencesType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Supplier_InvoiceObjectType[] supplier_Invoice_ReferenceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Supplier_Invoice_Reference", Order=0)]
        public Supplier_InvoiceObjectType[] Supplier_Invoice_Reference {
            get {
                return this.supplier_Invoice_ReferenceField;
            }
            set {
                this.supplier_Invoice_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Reference");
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
