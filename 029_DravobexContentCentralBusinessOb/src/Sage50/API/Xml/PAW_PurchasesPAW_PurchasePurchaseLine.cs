#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml {
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Sage50ApiTest", "1.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PAW_PurchasesPAW_PurchasePurchaseLine {
        
        private string quantityField;
        
        private PAW_PurchasesPAW_PurchasePurchaseLineItem_ID item_IDField;
        
        private string item_GUIDField;
        
        private string descriptionField;
        
        private PAW_PurchasesPAW_PurchasePurchaseLineGL_Account gL_AccountField;
        
        private string gL_Account_GUIDField;
        
        private string unit_PriceField;
        
        private string weightField;
        
        private string uPC_SKUField;
        
        private string amountField;
        
        private PAW_PurchasesPAW_PurchasePurchaseLineJob_ID job_IDField;
        
        private PAW_PurchasesPAW_PurchasePurchaseLineUM_ID uM_IDField;
        
        private string uM_Stocking_UnitsField;
        
        private string stocking_QuantityField;
        
        private string stocking_Unit_PriceField;
        
        private string job_GUIDField;
        
        private string pO_DistNumberField;
        
        private string applyToInvoiceNumberField;
        
        private string applyToInvoiceDistNumberField;
        
        private string invoiceCMDistributionField;
        
        private string used_For_Reimbursable_ExpenseField;
        
        private string appliedToPOField;
        
        private string pO_NumberField;
        
        private string row_TypeField;
        
        private PAW_PurchasesPAW_PurchasePurchaseLineSerial_Number serial_NumberField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PAW_PurchasesPAW_PurchasePurchaseLineItem_ID Item_ID {
            get {
                return this.item_IDField;
            }
            set {
                this.item_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Item_GUID {
            get {
                return this.item_GUIDField;
            }
            set {
                this.item_GUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public PAW_PurchasesPAW_PurchasePurchaseLineGL_Account GL_Account {
            get {
                return this.gL_AccountField;
            }
            set {
                this.gL_AccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string GL_Account_GUID {
            get {
                return this.gL_Account_GUIDField;
            }
            set {
                this.gL_Account_GUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Unit_Price {
            get {
                return this.unit_PriceField;
            }
            set {
                this.unit_PriceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string UPC_SKU {
            get {
                return this.uPC_SKUField;
            }
            set {
                this.uPC_SKUField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public PAW_PurchasesPAW_PurchasePurchaseLineJob_ID Job_ID {
            get {
                return this.job_IDField;
            }
            set {
                this.job_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public PAW_PurchasesPAW_PurchasePurchaseLineUM_ID UM_ID {
            get {
                return this.uM_IDField;
            }
            set {
                this.uM_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string UM_Stocking_Units {
            get {
                return this.uM_Stocking_UnitsField;
            }
            set {
                this.uM_Stocking_UnitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string Stocking_Quantity {
            get {
                return this.stocking_QuantityField;
            }
            set {
                this.stocking_QuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string Stocking_Unit_Price {
            get {
                return this.stocking_Unit_PriceField;
            }
            set {
                this.stocking_Unit_PriceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string Job_GUID {
            get {
                return this.job_GUIDField;
            }
            set {
                this.job_GUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string PO_DistNumber {
            get {
                return this.pO_DistNumberField;
            }
            set {
                this.pO_DistNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string ApplyToInvoiceNumber {
            get {
                return this.applyToInvoiceNumberField;
            }
            set {
                this.applyToInvoiceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string ApplyToInvoiceDistNumber {
            get {
                return this.applyToInvoiceDistNumberField;
            }
            set {
                this.applyToInvoiceDistNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string InvoiceCMDistribution {
            get {
                return this.invoiceCMDistributionField;
            }
            set {
                this.invoiceCMDistributionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string Used_For_Reimbursable_Expense {
            get {
                return this.used_For_Reimbursable_ExpenseField;
            }
            set {
                this.used_For_Reimbursable_ExpenseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string AppliedToPO {
            get {
                return this.appliedToPOField;
            }
            set {
                this.appliedToPOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string PO_Number {
            get {
                return this.pO_NumberField;
            }
            set {
                this.pO_NumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string Row_Type {
            get {
                return this.row_TypeField;
            }
            set {
                this.row_TypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public PAW_PurchasesPAW_PurchasePurchaseLineSerial_Number Serial_Number {
            get {
                return this.serial_NumberField;
            }
            set {
                this.serial_NumberField = value;
            }
        }
    }
}

#pragma warning restore 1591
