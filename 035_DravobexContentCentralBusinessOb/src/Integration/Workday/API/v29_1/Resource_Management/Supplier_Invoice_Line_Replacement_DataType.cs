namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc")]
    public class Supplier_Invoice_Line_Replacement_DataType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string supplier_Invoice_Line_IDField;
        
        private string line_OrderField;
        
        private string item_DescriptionField;
        
        private Purchase_Order_LineObjectType purchase_Order_Line_ReferenceField;
        
        private Supplier_Contract_LineObjectType supplier_Contract_Line_ReferenceField;
        
        private Spend_CategoryObjectType spend_Category_ReferenceField;
        
        private bool trackable_ItemField;
        
        private bool trackable_ItemFieldSpecified;
        
        private Tax_ApplicabilityObjectType tax_Applicability_ReferenceField;
        
        private Tax_CodeObjectType tax_Code_ReferenceField;
        
        private decimal quantityField;
        
        private bool quantityFieldSpecified;
        
        private decimal unit_CostField;
        
        private bool unit_CostFieldSpecified;
        
        private decimal extended_AmountField;
        
        private bool extended_AmountFieldSpecified;
        
        private decimal retention_AmountField;
        
        private bool retention_AmountFieldSpecified;
        
        private decimal payment_AmountField;
        
        private bool payment_AmountFieldSpecified;
        
        private System.DateTime budget_DateField;
        
        private bool budget_DateFieldSpecified;
        
        private bool prepaidField;
        
        private bool prepaidFieldSpecified;
        
        private Supplier_ContractObjectType supplier_Contract_ReferenceField;
        
        private string memoField;
        
        private Accounting_WorktagObjectType[] worktags_ReferenceField;
        
        private bool billableField;
        
        private bool billableFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Supplier_Invoice_Line_ID {
            get {
                return this.supplier_Invoice_Line_IDField;
            }
            set {
                this.supplier_Invoice_Line_IDField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Line_ID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Line_Order {
            get {
                return this.line_OrderField;
            }
            set {
                this.line_OrderField = value;
                this.RaisePropertyChanged("Line_Order");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Item_Description {
            get {
                return this.item_DescriptionField;
            }
            set {
                this.item_DescriptionField = value;
                this.RaisePropertyChanged("Item_Description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public Purchase_Order_LineObjectType Purchase_Order_Line_Reference {
            get {
                return this.purchase_Order_Line_ReferenceField;
            }
            set {
                this.purchase_Order_Line_ReferenceField = value;
                this.RaisePropertyChanged("Purchase_Order_Line_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Supplier_Contract_LineObjectType Supplier_Contract_Line_Reference {
            get {
                return this.supplier_Contract_Line_ReferenceField;
            }
            set {
                this.supplier_Contract_Line_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Contract_Line_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public Spend_CategoryObjectType Spend_Category_Reference {
            get {
                return this.spend_Category_ReferenceField;
            }
            set {
                this.spend_Category_ReferenceField = value;
                this.RaisePropertyChanged("Spend_Category_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool Trackable_Item {
            get {
                return this.trackable_ItemField;
            }
            set {
                this.trackable_ItemField = value;
                this.RaisePropertyChanged("Trackable_Item");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Trackable_ItemSpecified {
            get {
                return this.trackable_ItemFieldSpecified;
            }
            set {
                this.trackable_ItemFieldSpecified = value;
                this.RaisePropertyChanged("Trackable_ItemSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public Tax_ApplicabilityObjectType Tax_Applicability_Reference {
            get {
                return this.tax_Applicability_ReferenceField;
            }
            set {
                this.tax_Applicability_ReferenceField = value;
                this.RaisePropertyChanged("Tax_Applicability_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public Tax_CodeObjectType Tax_Code_Reference {
            get {
                return this.tax_Code_ReferenceField;
            }
            set {
                this.tax_Code_ReferenceField = value;
                this.RaisePropertyChanged("Tax_Code_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
                this.RaisePropertyChanged("Quantity");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
                this.RaisePropertyChanged("QuantitySpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public decimal Unit_Cost {
            get {
                return this.unit_CostField;
            }
            set {
                this.unit_CostField = value;
                this.RaisePropertyChanged("Unit_Cost");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Unit_CostSpecified {
            get {
                return this.unit_CostFieldSpecified;
            }
            set {
                this.unit_CostFieldSpecified = value;
                this.RaisePropertyChanged("Unit_CostSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public decimal Extended_Amount {
            get {
                return this.extended_AmountField;
            }
            set {
                this.extended_AmountField = value;
                this.RaisePropertyChanged("Extended_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Extended_AmountSpecified {
            get {
                return this.extended_AmountFieldSpecified;
            }
            set {
                this.extended_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Extended_AmountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public decimal Retention_Amount {
            get {
                return this.retention_AmountField;
            }
            set {
                this.retention_AmountField = value;
                this.RaisePropertyChanged("Retention_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Retention_AmountSpecified {
            get {
                return this.retention_AmountFieldSpecified;
            }
            set {
                this.retention_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Retention_AmountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public decimal Payment_Amount {
            get {
                return this.payment_AmountField;
            }
            set {
                this.payment_AmountField = value;
                this.RaisePropertyChanged("Payment_Amount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Payment_AmountSpecified {
            get {
                return this.payment_AmountFieldSpecified;
            }
            set {
                this.payment_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Payment_AmountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=14)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public Supplier_ContractObjectType Supplier_Contract_Reference {
            get {
                return this.supplier_Contract_ReferenceField;
            }
            set {
                this.supplier_Contract_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Contract_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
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
        [System.Xml.Serialization.XmlElementAttribute("Worktags_Reference", Order=18)]
        public Accounting_WorktagObjectType[] Worktags_Reference {
            get {
                return this.worktags_ReferenceField;
            }
            set {
                this.worktags_ReferenceField = value;
                this.RaisePropertyChanged("Worktags_Reference");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public bool Billable {
            get {
                return this.billableField;
            }
            set {
                this.billableField = value;
                this.RaisePropertyChanged("Billable");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BillableSpecified {
            get {
                return this.billableFieldSpecified;
            }
            set {
                this.billableFieldSpecified = value;
                this.RaisePropertyChanged("BillableSpecified");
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
