namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_Invoice_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string supplier_Invoice_IDField;
        
        private bool submitField;
        
        private bool submitFieldSpecified;
        
        private bool locked_in_WorkdayField;
        
        private bool locked_in_WorkdayFieldSpecified;
        
        private CompanyObjectType company_ReferenceField;
        
        private CurrencyObjectType currency_ReferenceField;
        
        private object itemField;
        
        private object item1Field;
        
        private Tax_OptionObjectType tax_Option_ReferenceField;
        
        private System.DateTime invoice_DateField;
        
        private System.DateTime due_Date_OverrideField;
        
        private bool due_Date_OverrideFieldSpecified;
        
        private System.DateTime accounting_Date_OverrideField;
        
        private bool accounting_Date_OverrideFieldSpecified;
        
        private System.DateTime budget_DateField;
        
        private bool budget_DateFieldSpecified;
        
        private bool on_HoldField;
        
        private bool on_HoldFieldSpecified;
        
        private decimal control_Amount_TotalField;
        
        private bool control_Amount_TotalFieldSpecified;
        
        private decimal tax_AmountField;
        
        private bool tax_AmountFieldSpecified;
        
        private decimal withholding_Tax_AmountField;
        
        private bool withholding_Tax_AmountFieldSpecified;
        
        private decimal freight_AmountField;
        
        private bool freight_AmountFieldSpecified;
        
        private decimal other_ChargesField;
        
        private bool other_ChargesFieldSpecified;
        
        private bool supplier_Document_ReceivedField;
        
        private bool supplier_Document_ReceivedFieldSpecified;
        
        private string supplier_Reference_NumberField;
        
        private string external_PO_NumberField;
        
        private Supplier_Contract_BaseObjectType supplier_Contract_ReferenceField;
        
        private string document_LinkField;
        
        private string memoField;
        
        private Payment_TermsObjectType payment_Terms_ReferenceField;
        
        private bool prepaidField;
        
        private bool prepaidFieldSpecified;
        
        private Prepaid_Amortization_TypeObjectType prepayment_Release_Type_ReferenceField;
        
        private decimal number_of_InstallmentsField;
        
        private bool number_of_InstallmentsFieldSpecified;
        
        private bool use_Invoice_DateField;
        
        private bool use_Invoice_DateFieldSpecified;
        
        private System.DateTime from_DateField;
        
        private bool from_DateFieldSpecified;
        
        private decimal gross_Invoice_AmountField;
        
        private bool gross_Invoice_AmountFieldSpecified;
        
        private decimal total_Amount_RetainedField;
        
        private bool total_Amount_RetainedFieldSpecified;
        
        private decimal total_Amount_ReleasedField;
        
        private bool total_Amount_ReleasedFieldSpecified;
        
        private string retention_MemoField;
        
        private decimal currency_Rate_Manual_OverrideField;
        
        private bool currency_Rate_Manual_OverrideFieldSpecified;
        
        private decimal document_Currency_Conversion_RateField;
        
        private bool document_Currency_Conversion_RateFieldSpecified;
        
        private bool rate_OverrideField;
        
        private bool rate_OverrideFieldSpecified;
        
        private decimal currency_Rate_Lookup_OverrideField;
        
        private bool currency_Rate_Lookup_OverrideFieldSpecified;
        
        private decimal manual_Override_PercentField;
        
        private bool manual_Override_PercentFieldSpecified;
        
        private decimal default_Currency_RateField;
        
        private bool default_Currency_RateFieldSpecified;
        
        private Supplier_Invoice_Line_Replacement_DataType[] invoice_Line_Replacement_DataField;
        
        private Financials_Attachment_DataType[] attachment_DataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Supplier_Invoice_ID {
            get {
                return this.supplier_Invoice_IDField;
            }
            set {
                this.supplier_Invoice_IDField = value;
                this.RaisePropertyChanged("Supplier_Invoice_ID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute("Supplier_Reference", typeof(SupplierObjectType), Order=5)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                this.RaisePropertyChanged("Item");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Supplier_Connection_Reference", typeof(Supplier_ConnectionObjectType), Order=6)]
        [System.Xml.Serialization.XmlElementAttribute("Use_Default_Supplier_Connection", typeof(bool), Order=6)]
        public object Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
                this.RaisePropertyChanged("Item1");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public Tax_OptionObjectType Tax_Option_Reference {
            get {
                return this.tax_Option_ReferenceField;
            }
            set {
                this.tax_Option_ReferenceField = value;
                this.RaisePropertyChanged("Tax_Option_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=8)]
        public System.DateTime Invoice_Date {
            get {
                return this.invoice_DateField;
            }
            set {
                this.invoice_DateField = value;
                this.RaisePropertyChanged("Invoice_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=9)]
        public System.DateTime Due_Date_Override {
            get {
                return this.due_Date_OverrideField;
            }
            set {
                this.due_Date_OverrideField = value;
                this.RaisePropertyChanged("Due_Date_Override");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Due_Date_OverrideSpecified {
            get {
                return this.due_Date_OverrideFieldSpecified;
            }
            set {
                this.due_Date_OverrideFieldSpecified = value;
                this.RaisePropertyChanged("Due_Date_OverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=10)]
        public System.DateTime Accounting_Date_Override {
            get {
                return this.accounting_Date_OverrideField;
            }
            set {
                this.accounting_Date_OverrideField = value;
                this.RaisePropertyChanged("Accounting_Date_Override");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Accounting_Date_OverrideSpecified {
            get {
                return this.accounting_Date_OverrideFieldSpecified;
            }
            set {
                this.accounting_Date_OverrideFieldSpecified = value;
                this.RaisePropertyChanged("Accounting_Date_OverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=11)]
        public System.DateTime Budget_Date {
            get {
                return this.budget_DateField;
            }
            set {
                this.budget_DateField = value;
                this.RaisePropertyChanged("Budget_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Budget_DateSpecified {
            get {
                return this.budget_DateFieldSpecified;
            }
            set {
                this.budget_DateFieldSpecified = value;
                this.RaisePropertyChanged("Budget_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public decimal Control_Amount_Total {
            get {
                return this.control_Amount_TotalField;
            }
            set {
                this.control_Amount_TotalField = value;
                this.RaisePropertyChanged("Control_Amount_Total");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Control_Amount_TotalSpecified {
            get {
                return this.control_Amount_TotalFieldSpecified;
            }
            set {
                this.control_Amount_TotalFieldSpecified = value;
                this.RaisePropertyChanged("Control_Amount_TotalSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public decimal Withholding_Tax_Amount {
            get {
                return this.withholding_Tax_AmountField;
            }
            set {
                this.withholding_Tax_AmountField = value;
                this.RaisePropertyChanged("Withholding_Tax_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Withholding_Tax_AmountSpecified {
            get {
                return this.withholding_Tax_AmountFieldSpecified;
            }
            set {
                this.withholding_Tax_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Withholding_Tax_AmountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool Supplier_Document_Received {
            get {
                return this.supplier_Document_ReceivedField;
            }
            set {
                this.supplier_Document_ReceivedField = value;
                this.RaisePropertyChanged("Supplier_Document_Received");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Supplier_Document_ReceivedSpecified {
            get {
                return this.supplier_Document_ReceivedFieldSpecified;
            }
            set {
                this.supplier_Document_ReceivedFieldSpecified = value;
                this.RaisePropertyChanged("Supplier_Document_ReceivedSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string External_PO_Number {
            get {
                return this.external_PO_NumberField;
            }
            set {
                this.external_PO_NumberField = value;
                this.RaisePropertyChanged("External_PO_Number");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public Supplier_Contract_BaseObjectType Supplier_Contract_Reference {
            get {
                return this.supplier_Contract_ReferenceField;
            }
            set {
                this.supplier_Contract_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Contract_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string Document_Link {
            get {
                return this.document_LinkField;
            }
            set {
                this.document_LinkField = value;
                this.RaisePropertyChanged("Document_Link");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public Prepaid_Amortization_TypeObjectType Prepayment_Release_Type_Reference {
            get {
                return this.prepayment_Release_Type_ReferenceField;
            }
            set {
                this.prepayment_Release_Type_ReferenceField = value;
                this.RaisePropertyChanged("Prepayment_Release_Type_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public decimal Number_of_Installments {
            get {
                return this.number_of_InstallmentsField;
            }
            set {
                this.number_of_InstallmentsField = value;
                this.RaisePropertyChanged("Number_of_Installments");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Number_of_InstallmentsSpecified {
            get {
                return this.number_of_InstallmentsFieldSpecified;
            }
            set {
                this.number_of_InstallmentsFieldSpecified = value;
                this.RaisePropertyChanged("Number_of_InstallmentsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public bool Use_Invoice_Date {
            get {
                return this.use_Invoice_DateField;
            }
            set {
                this.use_Invoice_DateField = value;
                this.RaisePropertyChanged("Use_Invoice_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Use_Invoice_DateSpecified {
            get {
                return this.use_Invoice_DateFieldSpecified;
            }
            set {
                this.use_Invoice_DateFieldSpecified = value;
                this.RaisePropertyChanged("Use_Invoice_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=29)]
        public System.DateTime From_Date {
            get {
                return this.from_DateField;
            }
            set {
                this.from_DateField = value;
                this.RaisePropertyChanged("From_Date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool From_DateSpecified {
            get {
                return this.from_DateFieldSpecified;
            }
            set {
                this.from_DateFieldSpecified = value;
                this.RaisePropertyChanged("From_DateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public decimal Gross_Invoice_Amount {
            get {
                return this.gross_Invoice_AmountField;
            }
            set {
                this.gross_Invoice_AmountField = value;
                this.RaisePropertyChanged("Gross_Invoice_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Gross_Invoice_AmountSpecified {
            get {
                return this.gross_Invoice_AmountFieldSpecified;
            }
            set {
                this.gross_Invoice_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Gross_Invoice_AmountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public decimal Total_Amount_Retained {
            get {
                return this.total_Amount_RetainedField;
            }
            set {
                this.total_Amount_RetainedField = value;
                this.RaisePropertyChanged("Total_Amount_Retained");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_Amount_RetainedSpecified {
            get {
                return this.total_Amount_RetainedFieldSpecified;
            }
            set {
                this.total_Amount_RetainedFieldSpecified = value;
                this.RaisePropertyChanged("Total_Amount_RetainedSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public decimal Total_Amount_Released {
            get {
                return this.total_Amount_ReleasedField;
            }
            set {
                this.total_Amount_ReleasedField = value;
                this.RaisePropertyChanged("Total_Amount_Released");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_Amount_ReleasedSpecified {
            get {
                return this.total_Amount_ReleasedFieldSpecified;
            }
            set {
                this.total_Amount_ReleasedFieldSpecified = value;
                this.RaisePropertyChanged("Total_Amount_ReleasedSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public decimal Currency_Rate_Manual_Override {
            get {
                return this.currency_Rate_Manual_OverrideField;
            }
            set {
                this.currency_Rate_Manual_OverrideField = value;
                this.RaisePropertyChanged("Currency_Rate_Manual_Override");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Currency_Rate_Manual_OverrideSpecified {
            get {
                return this.currency_Rate_Manual_OverrideFieldSpecified;
            }
            set {
                this.currency_Rate_Manual_OverrideFieldSpecified = value;
                this.RaisePropertyChanged("Currency_Rate_Manual_OverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public decimal Document_Currency_Conversion_Rate {
            get {
                return this.document_Currency_Conversion_RateField;
            }
            set {
                this.document_Currency_Conversion_RateField = value;
                this.RaisePropertyChanged("Document_Currency_Conversion_Rate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Document_Currency_Conversion_RateSpecified {
            get {
                return this.document_Currency_Conversion_RateFieldSpecified;
            }
            set {
                this.document_Currency_Conversion_RateFieldSpecified = value;
                this.RaisePropertyChanged("Document_Currency_Conversion_RateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public bool Rate_Override {
            get {
                return this.rate_OverrideField;
            }
            set {
                this.rate_OverrideField = value;
                this.RaisePropertyChanged("Rate_Override");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Rate_OverrideSpecified {
            get {
                return this.rate_OverrideFieldSpecified;
            }
            set {
                this.rate_OverrideFieldSpecified = value;
                this.RaisePropertyChanged("Rate_OverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public decimal Currency_Rate_Lookup_Override {
            get {
                return this.currency_Rate_Lookup_OverrideField;
            }
            set {
                this.currency_Rate_Lookup_OverrideField = value;
                this.RaisePropertyChanged("Currency_Rate_Lookup_Override");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Currency_Rate_Lookup_OverrideSpecified {
            get {
                return this.currency_Rate_Lookup_OverrideFieldSpecified;
            }
            set {
                this.currency_Rate_Lookup_OverrideFieldSpecified = value;
                this.RaisePropertyChanged("Currency_Rate_Lookup_OverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public decimal Manual_Override_Percent {
            get {
                return this.manual_Override_PercentField;
            }
            set {
                this.manual_Override_PercentField = value;
                this.RaisePropertyChanged("Manual_Override_Percent");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Manual_Override_PercentSpecified {
            get {
                return this.manual_Override_PercentFieldSpecified;
            }
            set {
                this.manual_Override_PercentFieldSpecified = value;
                this.RaisePropertyChanged("Manual_Override_PercentSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public decimal Default_Currency_Rate {
            get {
                return this.default_Currency_RateField;
            }
            set {
                this.default_Currency_RateField = value;
                this.RaisePropertyChanged("Default_Currency_Rate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Default_Currency_RateSpecified {
            get {
                return this.default_Currency_RateFieldSpecified;
            }
            set {
                this.default_Currency_RateFieldSpecified = value;
                this.RaisePropertyChanged("Default_Currency_RateSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Invoice_Line_Replacement_Data", Order=40)]
        public Supplier_Invoice_Line_Replacement_DataType[] Invoice_Line_Replacement_Data {
            get {
                return this.invoice_Line_Replacement_DataField;
            }
            set {
                this.invoice_Line_Replacement_DataField = value;
                this.RaisePropertyChanged("Invoice_Line_Replacement_Data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Attachment_Data", Order=41)]
        public Financials_Attachment_DataType[] Attachment_Data {
            get {
                return this.attachment_DataField;
            }
            set {
                this.attachment_DataField = value;
                this.RaisePropertyChanged("Attachment_Data");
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
