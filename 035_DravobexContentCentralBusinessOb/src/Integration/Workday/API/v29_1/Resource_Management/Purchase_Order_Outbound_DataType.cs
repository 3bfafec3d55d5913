namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    // Read from Workday responses with only the elements the code reads listed, so without Order:
    // the elements are read in any order and the unlisted ones are skipped.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Purchase_Order_Outbound_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string purchase_Order_IDField;
        
        private bool locked_in_WorkdayField;
        
        private bool locked_in_WorkdayFieldSpecified;
        
        private string document_NumberField;
        
        private CompanyObjectType company_ReferenceField;
        
        private CurrencyObjectType currency_ReferenceField;
        
        private Resource_ProviderObjectType supplier_ReferenceField;
        
        private bool acknowledgement_ExpectedField;
        
        private bool acknowledgement_ExpectedFieldSpecified;
        
        private Payment_TermsObjectType payment_Terms_ReferenceField;
        
        private decimal tax_AmountField;
        
        private bool tax_AmountFieldSpecified;
        
        private decimal freight_AmountField;
        
        private bool freight_AmountFieldSpecified;
        
        private decimal other_ChargesField;
        
        private bool other_ChargesFieldSpecified;
        
        private string shipping_InstructionField;
        
        private System.DateTime due_DateField;
        
        private bool due_DateFieldSpecified;
        
        private string bill_To_Contact_DetailField;
        
        private string ship_To_Contact_DetailField;
        
        private string ship_To_Global_Location_NumberField;
        
        private string ship_To_Location_IdentifierField;
        
        private string memoField;
        
        private string internal_MemoField;
        
        private bool prepaidField;
        
        private bool prepaidFieldSpecified;
        
        private System.DateTime expected_Release_DateField;
        
        private bool expected_Release_DateFieldSpecified;
        
        private bool use_Prepaid_Posting_Rules_for_Receipt_AccrualsField;
        
        private bool use_Prepaid_Posting_Rules_for_Receipt_AccrualsFieldSpecified;
        
        private decimal percent_to_RetainField;
        
        private bool percent_to_RetainFieldSpecified;
        
        private System.DateTime estimated_Retention_Release_DateField;
        
        private bool estimated_Retention_Release_DateFieldSpecified;
        
        private bool xMLNAME_3rd_Party_RetentionField;
        
        private bool xMLNAME_3rd_Party_RetentionFieldSpecified;
        
        private string retention_MemoField;
        
        /// <remarks/>
        public string Purchase_Order_ID {
            get {
                return this.purchase_Order_IDField;
            }
            set {
                this.purchase_Order_IDField = value;
                this.RaisePropertyChanged("Purchase_Order_ID");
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
        public string Document_Number {
            get {
                return this.document_NumberField;
            }
            set {
                this.document_NumberField = value;
                this.RaisePropertyChanged("Document_Number");
            }
        }
        
        /// <remarks/>
        public CompanyObjectType Company_Reference {
            get {
                return this.company_ReferenceField;
            }
            set {
                this.company_ReferenceField = value;
                this.RaisePropertyChanged("Company_Reference");
            }
        }
        
        /// <remarks/>
        public CurrencyObjectType Currency_Reference {
            get {
                return this.currency_ReferenceField;
            }
            set {
                this.currency_ReferenceField = value;
                this.RaisePropertyChanged("Currency_Reference");
            }
        }
        
        /// <remarks/>
        public Resource_ProviderObjectType Supplier_Reference {
            get {
                return this.supplier_ReferenceField;
            }
            set {
                this.supplier_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Reference");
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
        public Payment_TermsObjectType Payment_Terms_Reference {
            get {
                return this.payment_Terms_ReferenceField;
            }
            set {
                this.payment_Terms_ReferenceField = value;
                this.RaisePropertyChanged("Payment_Terms_Reference");
            }
        }
        
        /// <remarks/>
        public decimal Tax_Amount {
            get {
                return this.tax_AmountField;
            }
            set {
                this.tax_AmountField = value;
                this.RaisePropertyChanged("Tax_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Tax_AmountSpecified {
            get {
                return this.tax_AmountFieldSpecified;
            }
            set {
                this.tax_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Tax_AmountSpecified");
            }
        }
        
        /// <remarks/>
        public decimal Freight_Amount {
            get {
                return this.freight_AmountField;
            }
            set {
                this.freight_AmountField = value;
                this.RaisePropertyChanged("Freight_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Freight_AmountSpecified {
            get {
                return this.freight_AmountFieldSpecified;
            }
            set {
                this.freight_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Freight_AmountSpecified");
            }
        }
        
        /// <remarks/>
        public decimal Other_Charges {
            get {
                return this.other_ChargesField;
            }
            set {
                this.other_ChargesField = value;
                this.RaisePropertyChanged("Other_Charges");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Other_ChargesSpecified {
            get {
                return this.other_ChargesFieldSpecified;
            }
            set {
                this.other_ChargesFieldSpecified = value;
                this.RaisePropertyChanged("Other_ChargesSpecified");
            }
        }
        
        /// <remarks/>
        public string Shipping_Instruction {
            get {
                return this.shipping_InstructionField;
            }
            set {
                this.shipping_InstructionField = value;
                this.RaisePropertyChanged("Shipping_Instruction");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Due_Date {
            get {
                return this.due_DateField;
            }
            set {
                this.due_DateField = value;
                this.RaisePropertyChanged("Due_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Due_DateSpecified {
            get {
                return this.due_DateFieldSpecified;
            }
            set {
                this.due_DateFieldSpecified = value;
                this.RaisePropertyChanged("Due_DateSpecified");
            }
        }
        
        /// <remarks/>
        public string Bill_To_Contact_Detail {
            get {
                return this.bill_To_Contact_DetailField;
            }
            set {
                this.bill_To_Contact_DetailField = value;
                this.RaisePropertyChanged("Bill_To_Contact_Detail");
            }
        }
        
        /// <remarks/>
        public string Ship_To_Contact_Detail {
            get {
                return this.ship_To_Contact_DetailField;
            }
            set {
                this.ship_To_Contact_DetailField = value;
                this.RaisePropertyChanged("Ship_To_Contact_Detail");
            }
        }
        
        /// <remarks/>
        public string Ship_To_Global_Location_Number {
            get {
                return this.ship_To_Global_Location_NumberField;
            }
            set {
                this.ship_To_Global_Location_NumberField = value;
                this.RaisePropertyChanged("Ship_To_Global_Location_Number");
            }
        }
        
        /// <remarks/>
        public string Ship_To_Location_Identifier {
            get {
                return this.ship_To_Location_IdentifierField;
            }
            set {
                this.ship_To_Location_IdentifierField = value;
                this.RaisePropertyChanged("Ship_To_Location_Identifier");
            }
        }
        
        /// <remarks/>
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
                this.RaisePropertyChanged("Memo");
            }
        }
        
        /// <remarks/>
        public string Internal_Memo {
            get {
                return this.internal_MemoField;
            }
            set {
                this.internal_MemoField = value;
                this.RaisePropertyChanged("Internal_Memo");
            }
        }
        
        /// <remarks/>
        public bool Prepaid {
            get {
                return this.prepaidField;
            }
            set {
                this.prepaidField = value;
                this.RaisePropertyChanged("Prepaid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrepaidSpecified {
            get {
                return this.prepaidFieldSpecified;
            }
            set {
                this.prepaidFieldSpecified = value;
                this.RaisePropertyChanged("PrepaidSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Expected_Release_Date {
            get {
                return this.expected_Release_DateField;
            }
            set {
                this.expected_Release_DateField = value;
                this.RaisePropertyChanged("Expected_Release_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Expected_Release_DateSpecified {
            get {
                return this.expected_Release_DateFieldSpecified;
            }
            set {
                this.expected_Release_DateFieldSpecified = value;
                this.RaisePropertyChanged("Expected_Release_DateSpecified");
            }
        }
        
        /// <remarks/>
        public bool Use_Prepaid_Posting_Rules_for_Receipt_Accruals {
            get {
                return this.use_Prepaid_Posting_Rules_for_Receipt_AccrualsField;
            }
            set {
                this.use_Prepaid_Posting_Rules_for_Receipt_AccrualsField = value;
                this.RaisePropertyChanged("Use_Prepaid_Posting_Rules_for_Receipt_Accruals");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Use_Prepaid_Posting_Rules_for_Receipt_AccrualsSpecified {
            get {
                return this.use_Prepaid_Posting_Rules_for_Receipt_AccrualsFieldSpecified;
            }
            set {
                this.use_Prepaid_Posting_Rules_for_Receipt_AccrualsFieldSpecified = value;
                this.RaisePropertyChanged("Use_Prepaid_Posting_Rules_for_Receipt_AccrualsSpecified");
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
