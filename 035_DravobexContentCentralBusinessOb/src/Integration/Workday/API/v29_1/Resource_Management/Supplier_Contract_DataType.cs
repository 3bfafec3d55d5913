namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_Contract_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string supplier_Contract_IDField;
        
        private string contract_NameField;
        
        private string supplier_Reference_NumberField;
        
        private string contract_Document_LinkField;
        
        private System.DateTime contract_Start_DateField;
        
        private bool contract_Start_DateFieldSpecified;
        
        private System.DateTime contract_Signed_DateField;
        
        private bool contract_Signed_DateFieldSpecified;
        
        private System.DateTime contract_End_DateField;
        
        private bool contract_End_DateFieldSpecified;
        
        private decimal total_Contract_AmountField;
        
        private bool total_Contract_AmountFieldSpecified;
        
        private decimal original_Contract_AmountField;
        
        private bool original_Contract_AmountFieldSpecified;
        
        private string contract_OverviewField;
        
        private bool locked_in_WorkdayField;
        
        private bool locked_in_WorkdayFieldSpecified;
        
        private Supplier_CatalogObjectType[] catalog_ReferenceField;
        
        private decimal catalog_Discount_PercentField;
        
        private bool catalog_Discount_PercentFieldSpecified;
        
        private string supplier_Invoice_Reference_NumberField;
        
        private string billTo_Contact_DetailField;
        
        private string shipTo_Contact_DetailField;
        
        private bool on_HoldField;
        
        private bool on_HoldFieldSpecified;
        
        private decimal percent_to_RetainField;
        
        private bool percent_to_RetainFieldSpecified;
        
        private System.DateTime estimated_Retention_Release_DateField;
        
        private bool estimated_Retention_Release_DateFieldSpecified;
        
        private bool xMLNAME_3rd_Party_RetentionField;
        
        private bool xMLNAME_3rd_Party_RetentionFieldSpecified;
        
        private string retention_MemoField;
        
        private bool submitField;
        
        private bool submitFieldSpecified;
        
        /// <remarks/>
        public string Supplier_Contract_ID {
            get {
                return this.supplier_Contract_IDField;
            }
            set {
                this.supplier_Contract_IDField = value;
                this.RaisePropertyChanged("Supplier_Contract_ID");
            }
        }
        
        /// <remarks/>
        public string Contract_Name {
            get {
                return this.contract_NameField;
            }
            set {
                this.contract_NameField = value;
                this.RaisePropertyChanged("Contract_Name");
            }
        }
        
        /// <remarks/>
        public string Supplier_Reference_Number {
            get {
                return this.supplier_Reference_NumberField;
            }
            set {
                this.supplier_Reference_NumberField = value;
                this.RaisePropertyChanged("Supplier_Reference_Number");
            }
        }
        
        /// <remarks/>
        public string Contract_Document_Link {
            get {
                return this.contract_Document_LinkField;
            }
            set {
                this.contract_Document_LinkField = value;
                this.RaisePropertyChanged("Contract_Document_Link");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Contract_Start_Date {
            get {
                return this.contract_Start_DateField;
            }
            set {
                this.contract_Start_DateField = value;
                this.RaisePropertyChanged("Contract_Start_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Contract_Start_DateSpecified {
            get {
                return this.contract_Start_DateFieldSpecified;
            }
            set {
                this.contract_Start_DateFieldSpecified = value;
                this.RaisePropertyChanged("Contract_Start_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Contract_Signed_Date {
            get {
                return this.contract_Signed_DateField;
            }
            set {
                this.contract_Signed_DateField = value;
                this.RaisePropertyChanged("Contract_Signed_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Contract_Signed_DateSpecified {
            get {
                return this.contract_Signed_DateFieldSpecified;
            }
            set {
                this.contract_Signed_DateFieldSpecified = value;
                this.RaisePropertyChanged("Contract_Signed_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Contract_End_Date {
            get {
                return this.contract_End_DateField;
            }
            set {
                this.contract_End_DateField = value;
                this.RaisePropertyChanged("Contract_End_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Contract_End_DateSpecified {
            get {
                return this.contract_End_DateFieldSpecified;
            }
            set {
                this.contract_End_DateFieldSpecified = value;
                this.RaisePropertyChanged("Contract_End_DateSpecified");
            }
        }
        
        /// <remarks/>
        public decimal Total_Contract_Amount {
            get {
                return this.total_Contract_AmountField;
            }
            set {
                this.total_Contract_AmountField = value;
                this.RaisePropertyChanged("Total_Contract_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_Contract_AmountSpecified {
            get {
                return this.total_Contract_AmountFieldSpecified;
            }
            set {
                this.total_Contract_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Total_Contract_AmountSpecified");
            }
        }
        
        /// <remarks/>
        public decimal Original_Contract_Amount {
            get {
                return this.original_Contract_AmountField;
            }
            set {
                this.original_Contract_AmountField = value;
                this.RaisePropertyChanged("Original_Contract_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Original_Contract_AmountSpecified {
            get {
                return this.original_Contract_AmountFieldSpecified;
            }
            set {
                this.original_Contract_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Original_Contract_AmountSpecified");
            }
        }
        
        /// <remarks/>
        public string Contract_Overview {
            get {
                return this.contract_OverviewField;
            }
            set {
                this.contract_OverviewField = value;
                this.RaisePropertyChanged("Contract_Overview");
            }
        }
        
        /// <remarks/>
        public bool Locked_in_Workday {
            get {
                return this.locked_in_WorkdayField;
            }
            set {
                this.locked_in_WorkdayField = value;
                this.RaisePropertyChanged("Locked_in_Workday");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Locked_in_WorkdaySpecified {
            get {
                return this.locked_in_WorkdayFieldSpecified;
            }
            set {
                this.locked_in_WorkdayFieldSpecified = value;
                this.RaisePropertyChanged("Locked_in_WorkdaySpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Catalog_Reference")]
        public Supplier_CatalogObjectType[] Catalog_Reference {
            get {
                return this.catalog_ReferenceField;
            }
            set {
                this.catalog_ReferenceField = value;
                this.RaisePropertyChanged("Catalog_Reference");
            }
        }
        
        /// <remarks/>
        public decimal Catalog_Discount_Percent {
            get {
                return this.catalog_Discount_PercentField;
            }
            set {
                this.catalog_Discount_PercentField = value;
                this.RaisePropertyChanged("Catalog_Discount_Percent");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Catalog_Discount_PercentSpecified {
            get {
                return this.catalog_Discount_PercentFieldSpecified;
            }
            set {
                this.catalog_Discount_PercentFieldSpecified = value;
                this.RaisePropertyChanged("Catalog_Discount_PercentSpecified");
            }
        }
        
        /// <remarks/>
        public string Supplier_Invoice_Reference_Number {
            get {
                return this.supplier_Invoice_Reference_NumberField;
            }
            set {
                this.supplier_Invoice_Reference_NumberField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Reference_Number");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Bill-To_Contact_Detail")]
        public string BillTo_Contact_Detail {
            get {
                return this.billTo_Contact_DetailField;
            }
            set {
                this.billTo_Contact_DetailField = value;
                this.RaisePropertyChanged("BillTo_Contact_Detail");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Ship-To_Contact_Detail")]
        public string ShipTo_Contact_Detail {
            get {
                return this.shipTo_Contact_DetailField;
            }
            set {
                this.shipTo_Contact_DetailField = value;
                this.RaisePropertyChanged("ShipTo_Contact_Detail");
            }
        }
        
        /// <remarks/>
        public bool On_Hold {
            get {
                return this.on_HoldField;
            }
            set {
                this.on_HoldField = value;
                this.RaisePropertyChanged("On_Hold");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool On_HoldSpecified {
            get {
                return this.on_HoldFieldSpecified;
            }
            set {
                this.on_HoldFieldSpecified = value;
                this.RaisePropertyChanged("On_HoldSpecified");
            }
        }
        
        /// <remarks/>
        public decimal Percent_to_Retain {
            get {
                return this.percent_to_RetainField;
            }
            set {
                this.percent_to_RetainField = value;
                this.RaisePropertyChanged("Percent_to_Retain");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percent_to_RetainSpecified {
            get {
                return this.percent_to_RetainFieldSpecified;
            }
            set {
                this.percent_to_RetainFieldSpecified = value;
                this.RaisePropertyChanged("Percent_to_RetainSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Estimated_Retention_Release_Date {
            get {
                return this.estimated_Retention_Release_DateField;
            }
            set {
                this.estimated_Retention_Release_DateField = value;
                this.RaisePropertyChanged("Estimated_Retention_Release_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Estimated_Retention_Release_DateSpecified {
            get {
                return this.estimated_Retention_Release_DateFieldSpecified;
            }
            set {
                this.estimated_Retention_Release_DateFieldSpecified = value;
                this.RaisePropertyChanged("Estimated_Retention_Release_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("3rd_Party_Retention")]
        public bool XMLNAME_3rd_Party_Retention {
            get {
                return this.xMLNAME_3rd_Party_RetentionField;
            }
            set {
                this.xMLNAME_3rd_Party_RetentionField = value;
                this.RaisePropertyChanged("XMLNAME_3rd_Party_Retention");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool XMLNAME_3rd_Party_RetentionSpecified {
            get {
                return this.xMLNAME_3rd_Party_RetentionFieldSpecified;
            }
            set {
                this.xMLNAME_3rd_Party_RetentionFieldSpecified = value;
                this.RaisePropertyChanged("XMLNAME_3rd_Party_RetentionSpecified");
            }
        }
        
        /// <remarks/>
        public string Retention_Memo {
            get {
                return this.retention_MemoField;
            }
            set {
                this.retention_MemoField = value;
                this.RaisePropertyChanged("Retention_Memo");
            }
        }
        
        /// <remarks/>
        public bool Submit {
            get {
                return this.submitField;
            }
            set {
                this.submitField = value;
                this.RaisePropertyChanged("Submit");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubmitSpecified {
            get {
                return this.submitFieldSpecified;
            }
            set {
                this.submitFieldSpecified = value;
                this.RaisePropertyChanged("SubmitSpecified");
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
