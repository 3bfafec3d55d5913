namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc
{
    using Newtonsoft.Json;
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvMiscTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MiscSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MiscSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ECAcquisitionSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ECAcquisitionSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Percent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Percent { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Manual", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Manual { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CreatedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreatedBy { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CreatedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreatedOn { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ChangedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChangedBy { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ChangedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ChangedOn { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ReverseCharge", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ReverseCharge { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CollectionType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Timing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Timing { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ExemptType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExemptType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ExemptPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ExemptPercent { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ResolutionNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ResolutionNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ResolutionDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ResolutionDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxRateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? TaxRateDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocDefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDefTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DefTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DefTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DefTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocDefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDefTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DefTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DefTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DefTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ManAdd", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManAdd { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1FixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2FixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3FixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TextCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencySwitch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySwitch { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DescCollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DescCollectionType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCodeDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RcvMiscCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RcvMiscCurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCodeDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfLegalNumGenOptsRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<LegalNumGenOptsRow> Value { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class LegalNumGenOptsRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LegalNumberID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumberID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TransYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TransYear { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TransYearSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TransYearSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DspTransYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DspTransYear { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ShowDspTransYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ShowDspTransYear { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Prefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Prefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PrefixList", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrefixList { get; set; }
    
        [Newtonsoft.Json.JsonProperty("NumberSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NumberSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EnablePrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnablePrefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EnableSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("NumberOption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NumberOption { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocumentDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? DocumentDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GenerationType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GenerationType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TransPeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TransPeriod { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PeriodPrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PeriodPrefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ShowTransPeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ShowTransPeriod { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LegalNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranDocTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranDocTypeID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranDocTypeID2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranDocTypeID2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GenerationOption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GenerationOption { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfPendingRcvDtlRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<PendingRcvDtlRow> Value { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class PendingRcvDtlRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PONum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PONum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("POLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? POLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PORel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PORel { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LineDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LineDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("OurQuantity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OurQuantity { get; set; }
    
        [Newtonsoft.Json.JsonProperty("UOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UOM { get; set; }
    
        [Newtonsoft.Json.JsonProperty("JobNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string JobNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfSelectedSerialNumbersRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SelectedSerialNumbersRow> Value { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SelectedSerialNumbersRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SerialNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Scrapped", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Scrapped { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrappedReasonCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ScrappedReasonCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Voided", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Voided { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Reference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Reference { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ReasonCodeType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonCodeType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ReasonCodeDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonCodeDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNPrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNPrefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNBaseNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNBaseNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SourceRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SourceRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TransType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TransType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PassedInspection", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PassedInspection { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Deselected", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Deselected { get; set; }
    
        [Newtonsoft.Json.JsonProperty("KitWhseList", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string KitWhseList { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RawSerialNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RawSerialNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("KBLbrAction", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? KBLbrAction { get; set; }
    
        [Newtonsoft.Json.JsonProperty("KBLbrActionDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string KBLbrActionDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PreventDeselect", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PreventDeselect { get; set; }
    
        [Newtonsoft.Json.JsonProperty("XRefPartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string XRefPartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("XRefPartType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string XRefPartType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PreDeselected", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PreDeselected { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PoLinkValues", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PoLinkValues { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNMask", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNMask { get; set; }
    
        [Newtonsoft.Json.JsonProperty("NotSavedToDB", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NotSavedToDB { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfSNFormatRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SNFormatRow> Value { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SNFormatRow 
    {
        [Newtonsoft.Json.JsonProperty("CheckBox05", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CheckBox05 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("NumberOfDigits", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfDigits { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNMask", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNMask { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNBaseDataType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNBaseDataType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNFormat1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNFormat1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LeadingZeroes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LeadingZeroes { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNPrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNPrefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNMaskSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNMaskSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNMaskPrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNMaskPrefix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SNLastUsedSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SNLastUsedSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("HasSerialNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HasSerialNumbers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartPricePerCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartPricePerCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartTrackLots", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartTrackLots { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartTrackSerialNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartTrackSerialNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartTrackDimension", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartTrackDimension { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartSalesUM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartSalesUM { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartIUM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartIUM { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartSellingFactor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PartSellingFactor { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartPartDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartPartDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialMaskMaskType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SerialMaskMaskType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialMaskMask", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SerialMaskMask { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialMaskExample", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SerialMaskExample { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialMaskDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SerialMaskDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CheckBox04", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CheckBox04 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Number01", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Number01 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfSupplierXRefRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SupplierXRefRow> Value { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SupplierXRefRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MfgID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MfgName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MfgNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MfgNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MfgPartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgPartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("POReference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? POReference { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Receipt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Receipt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendPartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendPartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Invoice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Invoice { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RcvXRefNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RcvXRefNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Inspected", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Inspected { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadListRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadListRow> Value { get; set; }
    
    }

}
