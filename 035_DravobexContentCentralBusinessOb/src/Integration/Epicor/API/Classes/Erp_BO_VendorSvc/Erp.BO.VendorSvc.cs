namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_VendorSvc {
    
    
    /// <summary>
    /// OData response data for a result set of type VendorRow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfVendorRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<VendorRow> Value {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfVendorRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfVendorRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    /// <summary>
    /// OData response data for a result set of type EntityGLCRow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfEntityGLCRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<EntityGLCRow> Value {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfEntityGLCRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfEntityGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class EntityGLCRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RelatedToFile", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RelatedToFile {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key1", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key1 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key2", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key2 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key3", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key3 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key4", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key4 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key5", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key5 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key6", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key6 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GLControlType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlType {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GLControlCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BusinessEntity", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BusinessEntity {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExtCompanyID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompanyID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("IsExternalCompany", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsExternalCompany {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GlobalEntityGLC", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalEntityGLC {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GlobalLock", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalLock {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BankAcctID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankAcctID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BankFeeID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankFeeID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CallCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CallCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ChargeCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChargeCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ClassCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ClassID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ContractCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContractCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CustNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CustNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("DeductionID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeductionID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("EmpID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmpID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExpenseCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExtSystemID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtSystemID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("FromPlant", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FromPlant {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GroupCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GroupID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("HeadNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? HeadNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("InvoiceNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("JCDept", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string JCDept {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("MiscCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PartNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PayTypeID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayTypeID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PerConName", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PerConName {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PIStatus", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PIStatus {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Plant", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ProdCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProdCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ProjectID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurchCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RateCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ReasonCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ReasonType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonType {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SalesCatID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SalesCatID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Shift", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Shift {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxTblID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxTblID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ToPlant", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ToPlant {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TransferMethod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TransferMethod {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TypeID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TypeID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("WarehouseCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WarehouseCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExpenseTypeCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseTypeCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("IsFiltered", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsFiltered {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("OprTypeCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OprTypeCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CashDeskID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CashDeskID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TIN", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TIN {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ReclassCodeID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReclassCodeID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GLCntrlDescription", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLCntrlDescription {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GLCntrlTypeDescription", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLCntrlTypeDescription {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static EntityGLCRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<EntityGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    /// <summary>
    /// OData response data for a result set of type TaxExemptRow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfTaxExemptRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<TaxExemptRow> Value {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfTaxExemptRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfTaxExemptRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class TaxExemptRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RelatedToFile", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RelatedToFile {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key1", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key1 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Key2", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key2 {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RateCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("EffectiveFrom", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? EffectiveFrom {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("EffectiveTo", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? EffectiveTo {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExemptType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExemptType {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ExemptPercent", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ExemptPercent {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TextCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextCode {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ResolutionNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ResolutionNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ResolutionDate", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ResolutionDate {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CustNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CustNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PartNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SalesTaxDescription", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SalesTaxDescription {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SalesTRCDescription", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SalesTRCDescription {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxTextDescription", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxTextDescription {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static TaxExemptRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<TaxExemptRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    /// <summary>
    /// OData response data for a result set of type PEVendWhldHistRow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfPEVendWhldHistRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<PEVendWhldHistRow> Value {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfPEVendWhldHistRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfPEVendWhldHistRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PEVendWhldHistRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RecordSeq", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RecordSeq {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CreateDate", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreateDate {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("UserID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UserID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("IdentityDocType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IdentityDocType {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("GoodContributor", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GoodContributor {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("WithholdingAgent", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? WithholdingAgent {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CollectionAgent", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CollectionAgent {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("NotFound", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NotFound {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("NoAddress", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoAddress {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PEVendWhldHistRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PEVendWhldHistRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    /// <summary>
    /// OData response data for a result set of type VendRestrictionRow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfVendRestrictionRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<VendRestrictionRow> Value {
            get;
            set;
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfVendRestrictionRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfVendRestrictionRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
