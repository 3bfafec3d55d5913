namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_ContractType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Supplier_Contract_DataType supplier_Contract_DataField;
        
        /// <remarks/>
        public Supplier_Contract_DataType Supplier_Contract_Data {
            get {
                return this.supplier_Contract_DataField;
            }
            set {
                this.supplier_Contract_DataField = value;
                this.RaisePropertyChanged("Supplier_Contract_Data");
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
