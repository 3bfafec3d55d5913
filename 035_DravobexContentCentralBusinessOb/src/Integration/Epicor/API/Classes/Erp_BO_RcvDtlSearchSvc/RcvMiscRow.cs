namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvMiscRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? MiscSeq { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("MiscCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }
        
        public bool? ExcludeFromLC { get; set; }
        
        public bool? IncTransValue { get; set; }
        
        public string LCDisburseMethod { get; set; }
        
        public double? ActualAmt { get; set; }
        
        public double? DocActualAmt { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? LockRate { get; set; }
        
        public string CommentText { get; set; }
        
        public double? Rpt1ActualAmt { get; set; }
        
        public double? Rpt2ActualAmt { get; set; }
        
        public double? Rpt3ActualAmt { get; set; }
        
        public System.DateTimeOffset? ApplyDate { get; set; }
        
        public string RateGrpCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("InvoiceNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? MscNum { get; set; }
        
        public double? Percentage { get; set; }
        
        public string Type { get; set; }
        
        public int? APInvVendorNum { get; set; }
        
        public int? PackLine { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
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
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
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

        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
}
