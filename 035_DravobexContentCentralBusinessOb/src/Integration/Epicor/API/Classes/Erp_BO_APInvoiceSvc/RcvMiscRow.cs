namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class RcvMiscRow 
    {
    
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MiscSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> MiscSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ExcludeFromLC", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> ExcludeFromLC { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IncTransValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> IncTransValue { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LCDisburseMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCDisburseMethod { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> ActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LockRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> LockRate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CommentText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CommentText { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt1ActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt2ActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt3ActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ApplyDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> ApplyDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateGrpCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateGrpCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> InvoiceLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MscNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> MscNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Percentage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Percentage { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type { get; set; }
    
        [Newtonsoft.Json.JsonProperty("APInvVendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> APInvVendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PackLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> PackLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxCatID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCatID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Taxable", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Taxable { get; set; }
    
        [Newtonsoft.Json.JsonProperty("NoTaxRecalc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> NoTaxRecalc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> InActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocInActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocInActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1InActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt1InActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2InActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt2InActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3InActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt3InActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ExchangeRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> ExchangeRate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RateLabel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateLabel { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TotDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> TotDedTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TotSATaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> TotSATaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TotTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> TotTaxAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AllowLCUpdate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AllowLCUpdate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BaseCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BaseCurrSymbol { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ScrActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> ScrActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1ScrActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt1ScrActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2ScrActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt2ScrActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3ScrActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt3ScrActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocScrActualAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocScrActualAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("APInvVendorName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string APInvVendorName { get; set; }

        [Newtonsoft.Json.JsonProperty("APInvVendorVendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string APInvVendorVendorID { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCurrSymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCurrencyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCurrencyID { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyDocumentDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyDocumentDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCurrDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCurrDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCurrName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCurrName { get; set; }

        [Newtonsoft.Json.JsonProperty("PurMiscLCDisburseMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurMiscLCDisburseMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("PurMiscLCCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurMiscLCCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("PurMiscDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurMiscDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("PurMiscLCAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> PurMiscLCAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("RateGrpDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateGrpDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("RcvHeadReceiptDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> RcvHeadReceiptDate { get; set; }

        [Newtonsoft.Json.JsonProperty("RcvHeadInPrice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RcvHeadInPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCatIDDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCatIDDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorName { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorVendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorVendorID { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

    
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static RcvMiscRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<RcvMiscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
