namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Application_Instance_Related_Exceptions_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Exception_DataType[] exception_DataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Exception_Data")]
        public Exception_DataType[] Exception_Data {
            get {
                return this.exception_DataField;
            }
            set {
                this.exception_DataField = value;
                this.RaisePropertyChanged("Exception_Data");
            }
        }
        
        // Lets the wrappers walk Exceptions_Response_Data as groups of Exception_Data entries; a
        // GetEnumerator method without IEnumerable keeps XmlSerializer reading this as a plain type
        // (a jagged Exception_DataType[][] cannot be serialized).
        public System.Collections.Generic.IEnumerator<Exception_DataType> GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<Exception_DataType>)(this.Exception_Data ?? new Exception_DataType[0])).GetEnumerator();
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
