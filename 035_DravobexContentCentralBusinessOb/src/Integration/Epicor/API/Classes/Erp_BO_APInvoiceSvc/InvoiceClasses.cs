namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System;
    using System.Collections.Generic;
    



    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class EntityGLCRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("RelatedToFile", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RelatedToFile { get; set; }

        [Newtonsoft.Json.JsonProperty("Key1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key1 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key2 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key3 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key4 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key5", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key5 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key6", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key6 { get; set; }

        [Newtonsoft.Json.JsonProperty("GLControlType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlType { get; set; }

        [Newtonsoft.Json.JsonProperty("GLControlCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlCode { get; set; }

        [Newtonsoft.Json.JsonProperty("BusinessEntity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BusinessEntity { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtCompanyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompanyID { get; set; }

        [Newtonsoft.Json.JsonProperty("IsExternalCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsExternalCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("GlobalEntityGLC", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalEntityGLC { get; set; }

        [Newtonsoft.Json.JsonProperty("GlobalLock", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalLock { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("BankAcctID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankAcctID { get; set; }

        [Newtonsoft.Json.JsonProperty("BankFeeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankFeeID { get; set; }

        [Newtonsoft.Json.JsonProperty("CallCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CallCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ChargeCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChargeCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ClassCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ClassID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassID { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContractCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CustNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CustNum { get; set; }

        [Newtonsoft.Json.JsonProperty("DeductionID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeductionID { get; set; }

        [Newtonsoft.Json.JsonProperty("EmpID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmpID { get; set; }

        [Newtonsoft.Json.JsonProperty("ExpenseCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtSystemID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtSystemID { get; set; }

        [Newtonsoft.Json.JsonProperty("FromPlant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FromPlant { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupCode { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        [Newtonsoft.Json.JsonProperty("HeadNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? HeadNum { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        [Newtonsoft.Json.JsonProperty("JCDept", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string JCDept { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }

        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("PayTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayTypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("PerConName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PerConName { get; set; }

        [Newtonsoft.Json.JsonProperty("PIStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PIStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }

        [Newtonsoft.Json.JsonProperty("ProdCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProdCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ProjectID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectID { get; set; }

        [Newtonsoft.Json.JsonProperty("PurchCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchCode { get; set; }

        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ReasonCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ReasonType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonType { get; set; }

        [Newtonsoft.Json.JsonProperty("SalesCatID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SalesCatID { get; set; }

        [Newtonsoft.Json.JsonProperty("Shift", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Shift { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxTblID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxTblID { get; set; }

        [Newtonsoft.Json.JsonProperty("ToPlant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ToPlant { get; set; }

        [Newtonsoft.Json.JsonProperty("TransferMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TransferMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("TypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("WarehouseCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WarehouseCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ExpenseTypeCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseTypeCode { get; set; }

        [Newtonsoft.Json.JsonProperty("IsFiltered", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsFiltered { get; set; }

        [Newtonsoft.Json.JsonProperty("OprTypeCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OprTypeCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CashDeskID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CashDeskID { get; set; }

        [Newtonsoft.Json.JsonProperty("TIN", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TIN { get; set; }

        [Newtonsoft.Json.JsonProperty("ReclassCodeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReclassCodeID { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("GLCntrlDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLCntrlDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("GLCntrlTypeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLCntrlTypeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static EntityGLCRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<EntityGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
     }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfPEAPInvTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<PEAPInvTaxRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfPEAPInvTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfPEAPInvTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
     }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PEAPInvTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }

        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ECAcquisitionSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ECAcquisitionSeq { get; set; }

        [Newtonsoft.Json.JsonProperty("LineNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LineNum { get; set; }

        [Newtonsoft.Json.JsonProperty("ResolutionNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ResolutionNum { get; set; }

        [Newtonsoft.Json.JsonProperty("TextCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ManAdd", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManAdd { get; set; }

        [Newtonsoft.Json.JsonProperty("Manual", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Manual { get; set; }

        [Newtonsoft.Json.JsonProperty("Percent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Percent { get; set; }

        [Newtonsoft.Json.JsonProperty("ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("CollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CollectionType { get; set; }

        [Newtonsoft.Json.JsonProperty("Timing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Timing { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? TaxRateDate { get; set; }

        [Newtonsoft.Json.JsonProperty("ResolutionDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ResolutionDate { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PEAPInvTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PEAPInvTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
     }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvHedAttchRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvHedAttchRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvHedAttchRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvHedAttchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
     }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvHedAttchRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        [Newtonsoft.Json.JsonProperty("DrawingSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DrawingSeq { get; set; }

        [Newtonsoft.Json.JsonProperty("XFileRefNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? XFileRefNum { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("ForeignSysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ForeignSysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("DrawDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DrawDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("FileName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FileName { get; set; }

        [Newtonsoft.Json.JsonProperty("PDMDocID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PDMDocID { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocTypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvHedAttchRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvHedAttchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
     }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPIHAPInvExpTGLCRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APIHAPInvExpTGLCRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPIHAPInvExpTGLCRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPIHAPInvExpTGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
    
     }
    
}
