namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_Invoice_Request_CriteriaType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime invoice_Date_On_or_AfterField;
        
        private bool invoice_Date_On_or_AfterFieldSpecified;
        
        private System.DateTime invoice_Date_On_or_BeforeField;
        
        private bool invoice_Date_On_or_BeforeFieldSpecified;
        
        private Document_StatusObjectType[] invoice_Status_ReferenceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=0)]
        public System.DateTime Invoice_Date_On_or_After {
            get {
                return this.invoice_Date_On_or_AfterField;
            }
            set {
                this.invoice_Date_On_or_AfterField = value;
                this.RaisePropertyChanged("Invoice_Date_On_or_After");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Invoice_Date_On_or_AfterSpecified {
            get {
                return this.invoice_Date_On_or_AfterFieldSpecified;
            }
            set {
                this.invoice_Date_On_or_AfterFieldSpecified = value;
                this.RaisePropertyChanged("Invoice_Date_On_or_AfterSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=1)]
        public System.DateTime Invoice_Date_On_or_Before {
            get {
                return this.invoice_Date_On_or_BeforeField;
            }
            set {
                this.invoice_Date_On_or_BeforeField = value;
                this.RaisePropertyChanged("Invoice_Date_On_or_Before");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Invoice_Date_On_or_BeforeSpecified {
            get {
                return this.invoice_Date_On_or_BeforeFieldSpecified;
            }
            set {
                this.invoice_Date_On_or_BeforeFieldSpecified = value;
                this.RaisePropertyChanged("Invoice_Date_On_or_BeforeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Invoice_Status_Reference", Order=2)]
        public Document_StatusObjectType[] Invoice_Status_Reference {
            get {
                return this.invoice_Status_ReferenceField;
            }
            set {
                this.invoice_Status_ReferenceField = value;
                this.RaisePropertyChanged("Invoice_Status_Reference");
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
