namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Purchase_Order_OutboundType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Purchase_OrderObjectType purchase_Order_ReferenceField;
        
        private Purchase_Order_Outbound_DataType[] purchase_Order_DataField;
        
        /// <remarks/>
        public Purchase_OrderObjectType Purchase_Order_Reference {
            get {
                return this.purchase_Order_ReferenceField;
            }
            set {
                this.purchase_Order_ReferenceField = value;
                this.RaisePropertyChanged("Purchase_Order_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Purchase_Order_Data")]
        public Purchase_Order_Outbound_DataType[] Purchase_Order_Data {
            get {
                return this.purchase_Order_DataField;
            }
            set {
                this.purchase_Order_DataField = value;
                this.RaisePropertyChanged("Purchase_Order_Data");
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
