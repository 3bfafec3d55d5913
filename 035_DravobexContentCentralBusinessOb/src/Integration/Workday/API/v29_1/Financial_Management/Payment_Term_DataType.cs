namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Payment_Term_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string payment_Terms_NameField;
        
        /// <remarks/>
        public string Payment_Terms_Name {
            get {
                return this.payment_Terms_NameField;
            }
            set {
                this.payment_Terms_NameField = value;
                this.RaisePropertyChanged("Payment_Terms_Name");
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
