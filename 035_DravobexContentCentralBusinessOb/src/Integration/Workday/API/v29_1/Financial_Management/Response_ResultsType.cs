namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Response_ResultsType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal total_ResultsField;
        
        private bool total_ResultsFieldSpecified;
        
        private decimal total_PagesField;
        
        private bool total_PagesFieldSpecified;
        
        private decimal page_ResultsField;
        
        private bool page_ResultsFieldSpecified;
        
        private decimal pageField;
        
        private bool pageFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal Total_Results {
            get {
                return this.total_ResultsField;
            }
            set {
                this.total_ResultsField = value;
                this.RaisePropertyChanged("Total_Results");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_ResultsSpecified {
            get {
                return this.total_ResultsFieldSpecified;
            }
            set {
                this.total_ResultsFieldSpecified = value;
                this.RaisePropertyChanged("Total_ResultsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public decimal Total_Pages {
            get {
                return this.total_PagesField;
            }
            set {
                this.total_PagesField = value;
                this.RaisePropertyChanged("Total_Pages");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_PagesSpecified {
            get {
                return this.total_PagesFieldSpecified;
            }
            set {
                this.total_PagesFieldSpecified = value;
                this.RaisePropertyChanged("Total_PagesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public decimal Page_Results {
            get {
                return this.page_ResultsField;
            }
            set {
                this.page_ResultsField = value;
                this.RaisePropertyChanged("Page_Results");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Page_ResultsSpecified {
            get {
                return this.page_ResultsFieldSpecified;
            }
            set {
                this.page_ResultsFieldSpecified = value;
                this.RaisePropertyChanged("Page_ResultsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal Page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
                this.RaisePropertyChanged("Page");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageSpecified {
            get {
                return this.pageFieldSpecified;
            }
            set {
                this.pageFieldSpecified = value;
                this.RaisePropertyChanged("PageSpecified");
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
