namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System;
    using System.Collections.Generic;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APIHAPInvMscRow
    {
        [JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? MscNum { get; set; }
        
        [JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MiscCode { get; set; }
        
        public string Description { get; set; }
        
        public double? MiscAmt { get; set; }
        
        public double? DocMiscAmt { get; set; }
        
        public int? PONum { get; set; }
        
        public int? POLine { get; set; }
        
        public int? SeqNum { get; set; }
        
        public string TaxCatID { get; set; }
        
        public string GlbCompany { get; set; }
        
        public int? GlbVendorNum { get; set; }
        
        public string GlbInvoiceNum { get; set; }
        
        public int? GlbInvoiceLine { get; set; }
        
        public int? GlbMscNum { get; set; }
        
        public double? Rpt1MiscAmt { get; set; }
        
        public double? Rpt2MiscAmt { get; set; }
        
        public double? Rpt3MiscAmt { get; set; }
        
        public int? InvExpSeq { get; set; }
        
        public bool? LCFlag { get; set; }
        
        public int? ContainerID { get; set; }
        
        [JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public double? Percentage { get; set; }
        
        public string Type { get; set; }
        
        public string IncomeTaxCode { get; set; }
        
        public int? LCVendorNum { get; set; }
        
        public string LCDisburseMethod { get; set; }
        
        public double? InMiscAmt { get; set; }
        
        public double? DocInMiscAmt { get; set; }
        
        public double? Rpt1InMiscAmt { get; set; }
        
        public double? Rpt2InMiscAmt { get; set; }
        
        public double? Rpt3InMiscAmt { get; set; }
        
        public int? DevInt1 { get; set; }
        
        public int? DevInt2 { get; set; }
        
        public double? DevDec1 { get; set; }
        
        public double? DevDec2 { get; set; }
        
        public double? DevDec3 { get; set; }
        
        public double? DevDec4 { get; set; }
        
        public bool? DevLog1 { get; set; }
        
        public bool? DevLog2 { get; set; }
        
        public string DevChar1 { get; set; }
        
        public string DevChar2 { get; set; }
        
        public System.DateTimeOffset? DevDate1 { get; set; }
        
        public System.DateTimeOffset? DevDate2 { get; set; }
        
        [JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public bool? CorrectionDtl { get; set; }
        
        public bool? NoTaxRecalc { get; set; }
        
        [JsonProperty("Code1099ID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Code1099ID { get; set; }
        
        [JsonProperty("FormTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FormTypeID { get; set; }
        
        public string Gen1099Code { get; set; }
        
        public double? AllocBasis { get; set; }
        
        public string BaseCurrSymbol { get; set; }
        
        [JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public string CurrSymbol { get; set; }
        
        public bool? DebitMemo { get; set; }
        
        public double? DocAllocAmt { get; set; }
        
        public double? DocScrTotalDedTax { get; set; }
        
        public double? DocScrTotalSATax { get; set; }
        
        public double? DocScrTotalTax { get; set; }
        
        public double? DocUnallocAmt { get; set; }
        
        [JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GroupID { get; set; }
        
        public bool? InPrice { get; set; }
        
        public bool? LCEnabled { get; set; }
        
        public bool? Posted { get; set; }
        
        public string RecordSource { get; set; }
        
        public double? Rpt1AllocAmt { get; set; }
        
        public double? Rpt1ScrMiscAmt { get; set; }
        
        public double? Rpt1ScrTotalDedTax { get; set; }
        
        public double? Rpt1ScrTotalSATax { get; set; }
        
        public double? Rpt1ScrTotalTax { get; set; }
        
        public double? Rpt1UnallocAmt { get; set; }
        
        public double? Rpt2AllocAmt { get; set; }
        
        public double? Rpt2ScrMiscAmt { get; set; }
        
        public double? Rpt2ScrTotalDedTax { get; set; }
        
        public double? Rpt2ScrTotalSATax { get; set; }
        
        public double? Rpt2ScrTotalTax { get; set; }
        
        public double? Rpt2UnallocAmt { get; set; }
        
        public double? Rpt3AllocAmt { get; set; }
        
        public double? Rpt3ScrMiscAmt { get; set; }
        
        public double? Rpt3ScrTotalDedTax { get; set; }
        
        public double? Rpt3ScrTotalSATax { get; set; }
        
        public double? Rpt3ScrTotalTax { get; set; }
        
        public double? Rpt3UnallocAmt { get; set; }
        
        public double? ScrDocMiscAmt { get; set; }
        
        public double? ScrMiscAmt { get; set; }
        
        public double? ScrTotalDedTax { get; set; }
        
        public double? ScrTotalSATax { get; set; }
        
        public double? ScrTotalTax { get; set; }
        
        public double? UnallocAmt { get; set; }
        
        public double? AllocAmt { get; set; }
        
        [JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        [JsonProperty("Code1099Description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Code1099Description { get; set; }
        
        [JsonProperty("FormTypeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FormTypeDescription { get; set; }
        
        public string MiscCodeDescription { get; set; }
        
        public string MiscCodeLCDisburseMethod { get; set; }
        
        public double? MiscCodeLCAmount { get; set; }
        
        public string MiscCodeLCCurrencyCode { get; set; }
        
        [JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APIHAPInvMscRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APIHAPInvMscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPIHAPLnTaxRow
    {
        [JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APIHAPLnTaxRow> Value { get; set; }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPIHAPLnTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPIHAPLnTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APIHAPLnTaxRow
    {
        [JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        [JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        
        public double? TaxableAmt { get; set; }
        
        public double? DocTaxableAmt { get; set; }
        
        public double? Percent { get; set; }
        
        public double? TaxAmt { get; set; }
        
        public double? DocTaxAmt { get; set; }
        
        public double? ReportableAmt { get; set; }
        
        public double? DocReportableAmt { get; set; }
        
        public bool? Manual { get; set; }
        
        public double? SysCalcTaxableAmt { get; set; }
        
        public double? SysCalcDocTaxableAmt { get; set; }
        
        public double? SysCalcReportableAmt { get; set; }
        
        public double? SysCalcDocReportableAmt { get; set; }
        
        public int? ECAcquisitionSeq { get; set; }
        
        public string GlbCompany { get; set; }
        
        public int? GlbVendorNum { get; set; }
        
        public string GlbInvoiceNum { get; set; }
        
        public string GlbTaxCode { get; set; }
        
        public int? GlbECAcquisitionSeq { get; set; }
        
        public bool? ReverseCharge { get; set; }
        
        public double? Rpt1ReportableAmt { get; set; }
        
        public double? Rpt2ReportableAmt { get; set; }
        
        public double? Rpt3ReportableAmt { get; set; }
        
        public double? Rpt1TaxableAmt { get; set; }
        
        public double? Rpt2TaxableAmt { get; set; }
        
        public double? Rpt3TaxableAmt { get; set; }
        
        public double? Rpt1TaxAmt { get; set; }
        
        public double? Rpt2TaxAmt { get; set; }
        
        public double? Rpt3TaxAmt { get; set; }
        
        public double? Rpt1SysCalcTaxableAmt { get; set; }
        
        public double? Rpt1SysCalcReportableAmt { get; set; }
        
        public double? Rpt2SysCalcTaxableAmt { get; set; }
        
        public double? Rpt2SysCalcReportableAmt { get; set; }
        
        public double? Rpt3SysCalcTaxableAmt { get; set; }
        
        public double? Rpt3SysCalcReportableAmt { get; set; }
        
        [JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RateCode { get; set; }
        
        public int? CollectionType { get; set; }
        
        public int? Timing { get; set; }
        
        public int? ExemptType { get; set; }
        
        public double? ExemptPercent { get; set; }
        
        public string ResolutionNum { get; set; }
        
        public System.DateTimeOffset? ResolutionDate { get; set; }
        
        public System.DateTimeOffset? TaxRateDate { get; set; }
        
        public double? DefTaxableAmt { get; set; }
        
        public double? DocDefTaxableAmt { get; set; }
        
        public double? Rpt1DefTaxableAmt { get; set; }
        
        public double? Rpt2DefTaxableAmt { get; set; }
        
        public double? Rpt3DefTaxableAmt { get; set; }
        
        public double? DefTaxAmt { get; set; }
        
        public double? DocDefTaxAmt { get; set; }
        
        public double? Rpt1DefTaxAmt { get; set; }
        
        public double? Rpt2DefTaxAmt { get; set; }
        
        public double? Rpt3DefTaxAmt { get; set; }
        
        public bool? ManAdd { get; set; }
        
        public double? DedTaxAmt { get; set; }
        
        public double? DocDedTaxAmt { get; set; }
        
        public double? Rpt1DedTaxAmt { get; set; }
        
        public double? Rpt2DedTaxAmt { get; set; }
        
        public double? Rpt3DedTaxAmt { get; set; }
        
        public double? FixedAmount { get; set; }
        
        public double? DocFixedAmount { get; set; }
        
        public double? Rpt1FixedAmount { get; set; }
        
        public double? Rpt2FixedAmount { get; set; }
        
        public double? Rpt3FixedAmount { get; set; }
        
        public string GlbRateCode { get; set; }
        
        public string TextCode { get; set; }
        
        public double? TaxAmtVar { get; set; }
        
        public double? DocTaxAmtVar { get; set; }
        
        public double? Rpt1TaxAmtVar { get; set; }
        
        public double? Rpt2TaxAmtVar { get; set; }
        
        public double? Rpt3TaxAmtVar { get; set; }
        
        public System.DateTimeOffset? DefTaxDate { get; set; }
        
        public bool? TaxFuture { get; set; }
        
        public bool? STPProcessed { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? DevInt1 { get; set; }
        
        public int? DevInt2 { get; set; }
        
        public double? DevDec1 { get; set; }
        
        public double? DevDec2 { get; set; }
        
        public double? DevDec3 { get; set; }
        
        public double? DevDec4 { get; set; }
        
        public bool? DevLog1 { get; set; }
        
        public bool? DevLog2 { get; set; }
        
        public string DevChar1 { get; set; }
        
        public string DevChar2 { get; set; }
        
        public System.DateTimeOffset? DevDate1 { get; set; }
        
        public System.DateTimeOffset? DevDate2 { get; set; }
        
        [JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public int? MovementNum { get; set; }
        
        public string ChangedBy { get; set; }
        
        public System.DateTimeOffset? ChangedOn { get; set; }
        
        [JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public bool? DisableManual { get; set; }
        
        public double? DocScrDedTaxAmt { get; set; }
        
        public double? DocScrReportableAmt { get; set; }
        
        public double? DocScrTaxableAmt { get; set; }
        
        public double? DocScrTaxAmt { get; set; }
        
        public double? DocScrTaxAmtVar { get; set; }
        
        [JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GroupID { get; set; }
        
        public double? Rpt1ScrDedTaxAmt { get; set; }
        
        public double? Rpt1ScrReportableAmt { get; set; }
        
        public double? Rpt1ScrTaxableAmt { get; set; }
        
        public double? Rpt1ScrTaxAmt { get; set; }
        
        public double? Rpt1ScrTaxAmtVar { get; set; }
        
        public double? Rpt2ScrDedTaxAmt { get; set; }
        
        public double? Rpt2ScrReportableAmt { get; set; }
        
        public double? Rpt2ScrTaxableAmt { get; set; }
        
        public double? Rpt2ScrTaxAmt { get; set; }
        
        public double? Rpt2ScrTaxAmtVar { get; set; }
        
        public double? Rpt3ScrDedTaxAmt { get; set; }
        
        public double? Rpt3ScrReportableAmt { get; set; }
        
        public double? Rpt3ScrTaxableAmt { get; set; }
        
        public double? Rpt3ScrTaxAmt { get; set; }
        
        public double? Rpt3ScrTaxAmtVar { get; set; }
        
        public double? ScrDedTaxAmt { get; set; }
        
        public double? ScrReportableAmt { get; set; }
        
        public double? ScrTaxableAmt { get; set; }
        
        public double? ScrTaxAmt { get; set; }
        
        public double? ScrTaxAmtVar { get; set; }
        
        [JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string InvoiceNumDescription { get; set; }
        
        public string RateCodeDescription { get; set; }
        
        public string TaxCodeDescription { get; set; }
        
        public string VendorNumAddress1 { get; set; }
        
        public string VendorNumTermsCode { get; set; }
        
        public string VendorNumAddress2 { get; set; }
        
        public string VendorNumVendorID { get; set; }
        
        public string VendorNumZIP { get; set; }
        
        public string VendorNumAddress3 { get; set; }
        
        public string VendorNumCity { get; set; }
        
        public string VendorNumCountry { get; set; }
        
        public string VendorNumCurrencyCode { get; set; }
        
        public string VendorNumDefaultFOB { get; set; }
        
        public string VendorNumName { get; set; }
        
        public string VendorNumState { get; set; }
        
        [JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APIHAPLnTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APIHAPLnTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvDtlRow
    {
        [JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvDtlRow> Value { get; set; }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvDtlRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvDtlRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvHedMscTaxRow
    {
        [JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvHedMscTaxRow> Value { get; set; }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvHedMscTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvHedMscTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
