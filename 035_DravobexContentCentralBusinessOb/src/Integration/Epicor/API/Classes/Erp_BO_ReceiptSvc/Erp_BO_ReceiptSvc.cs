namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
    using Newtonsoft = global::Newtonsoft;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvMiscRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? MiscSeq { get; set; }
        
        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }
        
        public bool? ExcludeFromLC { get; set; }
        
        public bool? IncTransValue { get; set; }
        
        public string LCDisburseMethod { get; set; }
        
        public double? ActualAmt { get; set; }
        
        public double? DocActualAmt { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? LockRate { get; set; }
        
        public string CommentText { get; set; }
        
        public double? Rpt1ActualAmt { get; set; }
        
        public double? Rpt2ActualAmt { get; set; }
        
        public double? Rpt3ActualAmt { get; set; }
        
        public System.DateTimeOffset? ApplyDate { get; set; }
        
        public string RateGrpCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? MscNum { get; set; }
        
        public double? Percentage { get; set; }
        
        public string Type { get; set; }
        
        public int? APInvVendorNum { get; set; }
        
        public int? PackLine { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public string TaxCatID { get; set; }
        
        public bool? Taxable { get; set; }
        
        public bool? NoTaxRecalc { get; set; }
        
        public double? InActualAmt { get; set; }
        
        public double? DocInActualAmt { get; set; }
        
        public double? Rpt1InActualAmt { get; set; }
        
        public double? Rpt2InActualAmt { get; set; }
        
        public double? Rpt3InActualAmt { get; set; }
        
        public double? ExchangeRate { get; set; }
        
        public string RateLabel { get; set; }
        
        public double? TotDedTaxAmt { get; set; }
        
        public double? TotSATaxAmt { get; set; }
        
        public double? TotTaxAmt { get; set; }
        
        public bool? AllowLCUpdate { get; set; }
        
        public string BaseCurrSymbol { get; set; }
        
        public double? ScrActualAmt { get; set; }
        
        public double? Rpt1ScrActualAmt { get; set; }
        
        public double? Rpt2ScrActualAmt { get; set; }
        
        public double? Rpt3ScrActualAmt { get; set; }
        
        public double? DocScrActualAmt { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string APInvVendorName { get; set; }
        
        public string APInvVendorVendorID { get; set; }
        
        public string CurrencyCurrSymbol { get; set; }
        
        public string CurrencyCurrencyID { get; set; }
        
        public string CurrencyDocumentDesc { get; set; }
        
        public string CurrencyCurrDesc { get; set; }
        
        public string CurrencyCurrName { get; set; }
        
        public string PurMiscLCDisburseMethod { get; set; }
        
        public string PurMiscLCCurrencyCode { get; set; }
        
        public string PurMiscDescription { get; set; }
        
        public double? PurMiscLCAmount { get; set; }
        
        public string RateGrpDescription { get; set; }
        
        public System.DateTimeOffset? RcvHeadReceiptDate { get; set; }
        
        public bool? RcvHeadInPrice { get; set; }
        
        public string TaxCatIDDescription { get; set; }
        
        public string VendorName { get; set; }
        
        public string VendorVendorID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadAttchRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadAttchRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadAttchRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? DrawingSeq { get; set; }
        
        public int? XFileRefNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public System.Guid? ForeignSysRowID { get; set; }
        
        public string DrawDesc { get; set; }
        
        public string FileName { get; set; }
        
        public string PDMDocID { get; set; }
        
        public string DocTypeID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDtlTaxRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDtlTaxRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvDtlTaxRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? PackLine { get; set; }
        
        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
        
        public int? ECAcquisitionSeq { get; set; }
        
        public double? ReportableAmt { get; set; }
        
        public double? DocReportableAmt { get; set; }
        
        public double? TaxableAmt { get; set; }
        
        public double? DocTaxableAmt { get; set; }
        
        public double? Percent { get; set; }
        
        public double? TaxAmt { get; set; }
        
        public double? DocTaxAmt { get; set; }
        
        public bool? Manual { get; set; }
        
        public string CreatedBy { get; set; }
        
        public System.DateTimeOffset? CreatedOn { get; set; }
        
        public string ChangedBy { get; set; }
        
        public System.DateTimeOffset? ChangedOn { get; set; }
        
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
        
        public string TextCode { get; set; }
        
        public double? TaxAmtVar { get; set; }
        
        public double? DocTaxAmtVar { get; set; }
        
        public double? Rpt1TaxAmtVar { get; set; }
        
        public double? Rpt2TaxAmtVar { get; set; }
        
        public double? Rpt3TaxAmtVar { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public double? DocScrDedTaxAmt { get; set; }
        
        public double? DocScrReportableAmt { get; set; }
        
        public double? DocScrTaxableAmt { get; set; }
        
        public double? DocScrTaxAmt { get; set; }
        
        public double? DocScrTaxAmtVar { get; set; }
        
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
        
        public double? DocScrFixedAmount { get; set; }
        
        public double? ScrFixedAmount { get; set; }
        
        public double? Rpt1ScrFixedAmount { get; set; }
        
        public double? Rpt2ScrFixedAmount { get; set; }
        
        public double? Rpt3ScrFixedAmount { get; set; }
        
        public string DescCollectionType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string RateCodeDescription { get; set; }
        
        public int? RcvDtlPONum { get; set; }
        
        public string TaxCodeDescription { get; set; }
        
        public string VendorCurrencyCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDutyRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDutyRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvDutyRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? PackLine { get; set; }
        
        public int? DutySeq { get; set; }
        
        public string TariffCode { get; set; }
        
        public double? DutyAmt { get; set; }
        
        public string CommentText { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public double? InDutyAmt { get; set; }
        
        public bool? AllowLCUpdate { get; set; }
        
        public double? ScrDutyAmt { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string TariffDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDtlAttchRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDtlAttchRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvDtlAttchRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? PackLine { get; set; }
        
        public int? DrawingSeq { get; set; }
        
        public int? XFileRefNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public System.Guid? ForeignSysRowID { get; set; }
        
        public string DrawDesc { get; set; }
        
        public string FileName { get; set; }
        
        public string PDMDocID { get; set; }
        
        public string DocTypeID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvMiscTaxRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvMiscTaxRow> Value { get; set; }
    }
}
