using Newtonsoft.Json;
using System;





namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public  class APInvTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Manual", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Manual { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysCalcTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SysCalcTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysCalcDocTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SysCalcDocTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysCalcReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SysCalcReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysCalcDocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SysCalcDocReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ECAcquisitionSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ECAcquisitionSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GlbCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbCompany { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GlbVendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GlbVendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GlbInvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbInvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GlbTaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbTaxCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GlbECAcquisitionSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GlbECAcquisitionSeq { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("Rpt1SysCalcTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1SysCalcTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1SysCalcReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1SysCalcReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2SysCalcTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2SysCalcTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2SysCalcReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2SysCalcReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3SysCalcTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3SysCalcTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3SysCalcReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3SysCalcReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("GlbRateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbRateCode { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("DefTaxDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? DefTaxDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxFuture", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TaxFuture { get; set; }
    
        [Newtonsoft.Json.JsonProperty("STPProcessed", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? STPProcessed { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SummaryOnly", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SummaryOnly { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevInt1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DevInt1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevInt2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DevInt2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDec1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DevDec1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDec2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DevDec2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDec3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DevDec3 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDec4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DevDec4 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevLog1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DevLog1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevLog2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DevLog2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevChar1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DevChar1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevChar2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DevChar2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDate1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? DevDate1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DevDate2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? DevDate2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MovementNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MovementNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ChangedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChangedBy { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ChangeDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ChangeDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencySwitch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySwitch { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrSymbol { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DebitMemo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DebitMemo { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DescCollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DescCollectionType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EnableSuperGRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableSuperGRate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Posted", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Posted { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RateType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrFixedAmount { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrFixedAmount { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrFixedAmount { get; set; }
    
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
    
        [Newtonsoft.Json.JsonProperty("ScrDocDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDocFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDocTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDocTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrDocTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrFixedAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrReportableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxableAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmtVar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BaseCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BaseCurrSymbol { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNumDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNumDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCodeDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCodeDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumZIP", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumZIP { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumState { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumTermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumTermsCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumDefaultFOB", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumDefaultFOB { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress3 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumVendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumVendorID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCountry { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCity { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNumAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static APInvTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

}
