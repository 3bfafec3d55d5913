namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Get_Purchase_Orders_ResponseType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Response_ResultsType response_ResultsField;
        
        private Purchase_Order_OutboundType[] response_DataField;
        
        /// <remarks/>
        public Response_ResultsType Response_Results {
            get {
                return this.response_ResultsField;
            }
            set {
                this.response_ResultsField = value;
                this.RaisePropertyChanged("Response_Results");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute()]
        [System.Xml.Serialization.XmlArrayItemAttribute("Purchase_Order", IsNullable=false)]
        public Purchase_Order_OutboundType[] Response_Data {
            get {
                return this.response_DataField;
            }
            set {
                this.response_DataField = value;
                this.RaisePropertyChanged("Response_Data");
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
