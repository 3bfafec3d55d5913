namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Purchase_Order_Request_CriteriaType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime purchase_Order_Date_On_or_AfterField;
        
        private bool purchase_Order_Date_On_or_AfterFieldSpecified;
        
        private System.DateTime purchase_Order_Date_On_or_BeforeField;
        
        private bool purchase_Order_Date_On_or_BeforeFieldSpecified;
        
        private string purchase_Order_NumberField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=0)]
        public System.DateTime Purchase_Order_Date_On_or_After {
            get {
                return this.purchase_Order_Date_On_or_AfterField;
            }
            set {
                this.purchase_Order_Date_On_or_AfterField = value;
                this.RaisePropertyChanged("Purchase_Order_Date_On_or_After");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Purchase_Order_Date_On_or_AfterSpecified {
            get {
                return this.purchase_Order_Date_On_or_AfterFieldSpecified;
            }
            set {
                this.purchase_Order_Date_On_or_AfterFieldSpecified = value;
                this.RaisePropertyChanged("Purchase_Order_Date_On_or_AfterSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=1)]
        public System.DateTime Purchase_Order_Date_On_or_Before {
            get {
                return this.purchase_Order_Date_On_or_BeforeField;
            }
            set {
                this.purchase_Order_Date_On_or_BeforeField = value;
                this.RaisePropertyChanged("Purchase_Order_Date_On_or_Before");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Purchase_Order_Date_On_or_BeforeSpecified {
            get {
                return this.purchase_Order_Date_On_or_BeforeFieldSpecified;
            }
            set {
                this.purchase_Order_Date_On_or_BeforeFieldSpecified = value;
                this.RaisePropertyChanged("Purchase_Order_Date_On_or_BeforeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Purchase_Order_Number {
            get {
                return this.purchase_Order_NumberField;
            }
            set {
                this.purchase_Order_NumberField = value;
                this.RaisePropertyChanged("Purchase_Order_Number");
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
