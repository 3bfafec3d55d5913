namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string supplier_IDField;
        
        private string supplier_Reference_IDField;
        
        private string supplier_NameField;
        
        private bool worktag_OnlyField;
        
        private bool worktag_OnlyFieldSpecified;
        
        private bool submitField;
        
        private bool submitFieldSpecified;
        
        private Tax_Authority_Form_TypeObjectType tax_Authority_Form_Type_ReferenceField;
        
        private bool iRS_1099_SupplierField;
        
        private bool iRS_1099_SupplierFieldSpecified;
        
        private bool report_1099_with_ParentField;
        
        private bool report_1099_with_ParentFieldSpecified;
        
        private System.DateTime tax_Document_DateField;
        
        private bool tax_Document_DateFieldSpecified;
        
        private bool fATCAField;
        
        private bool fATCAFieldSpecified;
        
        private System.DateTime certificate_of_Insurance_DateField;
        
        private bool certificate_of_Insurance_DateFieldSpecified;
        
        private string customer_Account_NumberField;
        
        private string dUNS_NumberField;
        
        private bool invoice_Any_SupplierField;
        
        private bool invoice_Any_SupplierFieldSpecified;
        
        private bool enable_Global_Location_NumberField;
        
        private bool enable_Global_Location_NumberFieldSpecified;
        
        private bool disable_Change_OrderField;
        
        private bool disable_Change_OrderFieldSpecified;
        
        private bool acknowledgement_ExpectedField;
        
        private bool acknowledgement_ExpectedFieldSpecified;
        
        private bool enable_ASNField;
        
        private bool enable_ASNFieldSpecified;
        
        private decimal aSN_Due_In_DaysField;
        
        private bool aSN_Due_In_DaysFieldSpecified;
        
        private bool do_not_pay_during_Bank_Account_updatesField;
        
        private bool do_not_pay_during_Bank_Account_updatesFieldSpecified;
        
        private bool always_Separate_PaymentsField;
        
        private bool always_Separate_PaymentsFieldSpecified;
        
        private bool do_Not_Reimburse_Contingent_Worker_Expense_ReportsField;
        
        private bool do_Not_Reimburse_Contingent_Worker_Expense_ReportsFieldSpecified;
        
        /// <remarks/>
        public string Supplier_ID {
            get {
                return this.supplier_IDField;
            }
            set {
                this.supplier_IDField = value;
                this.RaisePropertyChanged("Supplier_ID");
            }
        }
        
        /// <remarks/>
        public string Supplier_Reference_ID {
            get {
                return this.supplier_Reference_IDField;
            }
            set {
                this.supplier_Reference_IDField = value;
                this.RaisePropertyChanged("Supplier_Reference_ID");
            }
        }
        
        /// <remarks/>
        public string Supplier_Name {
            get {
                return this.supplier_NameField;
            }
            set {
                this.supplier_NameField = value;
                this.RaisePropertyChanged("Supplier_Name");
            }
        }
        
        /// <remarks/>
        public bool Worktag_Only {
            get {
                return this.worktag_OnlyField;
            }
            set {
                this.worktag_OnlyField = value;
                this.RaisePropertyChanged("Worktag_Only");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Worktag_OnlySpecified {
            get {
                return this.worktag_OnlyFieldSpecified;
            }
            set {
                this.worktag_OnlyFieldSpecified = value;
                this.RaisePropertyChanged("Worktag_OnlySpecified");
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
        
        /// <remarks/>
        public Tax_Authority_Form_TypeObjectType Tax_Authority_Form_Type_Reference {
            get {
                return this.tax_Authority_Form_Type_ReferenceField;
            }
            set {
                this.tax_Authority_Form_Type_ReferenceField = value;
                this.RaisePropertyChanged("Tax_Authority_Form_Type_Reference");
            }
        }
        
        /// <remarks/>
        public bool IRS_1099_Supplier {
            get {
                return this.iRS_1099_SupplierField;
            }
            set {
                this.iRS_1099_SupplierField = value;
                this.RaisePropertyChanged("IRS_1099_Supplier");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IRS_1099_SupplierSpecified {
            get {
                return this.iRS_1099_SupplierFieldSpecified;
            }
            set {
                this.iRS_1099_SupplierFieldSpecified = value;
                this.RaisePropertyChanged("IRS_1099_SupplierSpecified");
            }
        }
        
        /// <remarks/>
        public bool Report_1099_with_Parent {
            get {
                return this.report_1099_with_ParentField;
            }
            set {
                this.report_1099_with_ParentField = value;
                this.RaisePropertyChanged("Report_1099_with_Parent");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Report_1099_with_ParentSpecified {
            get {
                return this.report_1099_with_ParentFieldSpecified;
            }
            set {
                this.report_1099_with_ParentFieldSpecified = value;
                this.RaisePropertyChanged("Report_1099_with_ParentSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Tax_Document_Date {
            get {
                return this.tax_Document_DateField;
            }
            set {
                this.tax_Document_DateField = value;
                this.RaisePropertyChanged("Tax_Document_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Tax_Document_DateSpecified {
            get {
                return this.tax_Document_DateFieldSpecified;
            }
            set {
                this.tax_Document_DateFieldSpecified = value;
                this.RaisePropertyChanged("Tax_Document_DateSpecified");
            }
        }
        
        /// <remarks/>
        public bool FATCA {
            get {
                return this.fATCAField;
            }
            set {
                this.fATCAField = value;
                this.RaisePropertyChanged("FATCA");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FATCASpecified {
            get {
                return this.fATCAFieldSpecified;
            }
            set {
                this.fATCAFieldSpecified = value;
                this.RaisePropertyChanged("FATCASpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Certificate_of_Insurance_Date {
            get {
                return this.certificate_of_Insurance_DateField;
            }
            set {
                this.certificate_of_Insurance_DateField = value;
                this.RaisePropertyChanged("Certificate_of_Insurance_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Certificate_of_Insurance_DateSpecified {
            get {
                return this.certificate_of_Insurance_DateFieldSpecified;
            }
            set {
                this.certificate_of_Insurance_DateFieldSpecified = value;
                this.RaisePropertyChanged("Certificate_of_Insurance_DateSpecified");
            }
        }
        
        /// <remarks/>
        public string Customer_Account_Number {
            get {
                return this.customer_Account_NumberField;
            }
            set {
                this.customer_Account_NumberField = value;
                this.RaisePropertyChanged("Customer_Account_Number");
            }
        }
        
        /// <remarks/>
        public string DUNS_Number {
            get {
                return this.dUNS_NumberField;
            }
            set {
                this.dUNS_NumberField = value;
                this.RaisePropertyChanged("DUNS_Number");
            }
        }
        
        /// <remarks/>
        public bool Invoice_Any_Supplier {
            get {
                return this.invoice_Any_SupplierField;
            }
            set {
                this.invoice_Any_SupplierField = value;
                this.RaisePropertyChanged("Invoice_Any_Supplier");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Invoice_Any_SupplierSpecified {
            get {
                return this.invoice_Any_SupplierFieldSpecified;
            }
            set {
                this.invoice_Any_SupplierFieldSpecified = value;
                this.RaisePropertyChanged("Invoice_Any_SupplierSpecified");
            }
        }
        
        /// <remarks/>
        public bool Enable_Global_Location_Number {
            get {
                return this.enable_Global_Location_NumberField;
            }
            set {
                this.enable_Global_Location_NumberField = value;
                this.RaisePropertyChanged("Enable_Global_Location_Number");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Enable_Global_Location_NumberSpecified {
            get {
                return this.enable_Global_Location_NumberFieldSpecified;
            }
            set {
                this.enable_Global_Location_NumberFieldSpecified = value;
                this.RaisePropertyChanged("Enable_Global_Location_NumberSpecified");
            }
        }
        
        /// <remarks/>
        public bool Disable_Change_Order {
            get {
                return this.disable_Change_OrderField;
            }
            set {
                this.disable_Change_OrderField = value;
                this.RaisePropertyChanged("Disable_Change_Order");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Disable_Change_OrderSpecified {
            get {
                return this.disable_Change_OrderFieldSpecified;
            }
            set {
                this.disable_Change_OrderFieldSpecified = value;
                this.RaisePropertyChanged("Disable_Change_OrderSpecified");
            }
        }
        
        /// <remarks/>
        public bool Acknowledgement_Expected {
            get {
                return this.acknowledgement_ExpectedField;
            }
            set {
                this.acknowledgement_ExpectedField = value;
                this.RaisePropertyChanged("Acknowledgement_Expected");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Acknowledgement_ExpectedSpecified {
            get {
                return this.acknowledgement_ExpectedFieldSpecified;
            }
            set {
                this.acknowledgement_ExpectedFieldSpecified = value;
                this.RaisePropertyChanged("Acknowledgement_ExpectedSpecified");
            }
        }
        
        /// <remarks/>
        public bool Enable_ASN {
            get {
                return this.enable_ASNField;
            }
            set {
                this.enable_ASNField = value;
                this.RaisePropertyChanged("Enable_ASN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Enable_ASNSpecified {
            get {
                return this.enable_ASNFieldSpecified;
            }
            set {
                this.enable_ASNFieldSpecified = value;
                this.RaisePropertyChanged("Enable_ASNSpecified");
            }
        }
        
        /// <remarks/>
        public decimal ASN_Due_In_Days {
            get {
                return this.aSN_Due_In_DaysField;
            }
            set {
                this.aSN_Due_In_DaysField = value;
                this.RaisePropertyChanged("ASN_Due_In_Days");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ASN_Due_In_DaysSpecified {
            get {
                return this.aSN_Due_In_DaysFieldSpecified;
            }
            set {
                this.aSN_Due_In_DaysFieldSpecified = value;
                this.RaisePropertyChanged("ASN_Due_In_DaysSpecified");
            }
        }
        
        /// <remarks/>
        public bool Do_not_pay_during_Bank_Account_updates {
            get {
                return this.do_not_pay_during_Bank_Account_updatesField;
            }
            set {
                this.do_not_pay_during_Bank_Account_updatesField = value;
                this.RaisePropertyChanged("Do_not_pay_during_Bank_Account_updates");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Do_not_pay_during_Bank_Account_updatesSpecified {
            get {
                return this.do_not_pay_during_Bank_Account_updatesFieldSpecified;
            }
            set {
                this.do_not_pay_during_Bank_Account_updatesFieldSpecified = value;
                this.RaisePropertyChanged("Do_not_pay_during_Bank_Account_updatesSpecified");
            }
        }
        
        /// <remarks/>
        public bool Always_Separate_Payments {
            get {
                return this.always_Separate_PaymentsField;
            }
            set {
                this.always_Separate_PaymentsField = value;
                this.RaisePropertyChanged("Always_Separate_Payments");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Always_Separate_PaymentsSpecified {
            get {
                return this.always_Separate_PaymentsFieldSpecified;
            }
            set {
                this.always_Separate_PaymentsFieldSpecified = value;
                this.RaisePropertyChanged("Always_Separate_PaymentsSpecified");
            }
        }
        
        /// <remarks/>
        public bool Do_Not_Reimburse_Contingent_Worker_Expense_Reports {
            get {
                return this.do_Not_Reimburse_Contingent_Worker_Expense_ReportsField;
            }
            set {
                this.do_Not_Reimburse_Contingent_Worker_Expense_ReportsField = value;
                this.RaisePropertyChanged("Do_Not_Reimburse_Contingent_Worker_Expense_Reports");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Do_Not_Reimburse_Contingent_Worker_Expense_ReportsSpecified {
            get {
                return this.do_Not_Reimburse_Contingent_Worker_Expense_ReportsFieldSpecified;
            }
            set {
                this.do_Not_Reimburse_Contingent_Worker_Expense_ReportsFieldSpecified = value;
                this.RaisePropertyChanged("Do_Not_Reimburse_Contingent_Worker_Expense_ReportsSpecified");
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
