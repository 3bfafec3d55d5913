
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class POMiscRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        public int? PONum { get; set; }

        public int? POLine { get; set; }

        public int? SeqNum { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }

        public string Description { get; set; }

        public double? MiscAmt { get; set; }

        public double? DocMiscAmt { get; set; }

        public bool? Taxable { get; set; }

        public double? InvoicedAmt { get; set; }

        public double? DocInvoicedAmt { get; set; }

        public int? OrderNum { get; set; }

        public int? OrderLine { get; set; }

        public int? OrderSeqNum { get; set; }

        public bool? Linked { get; set; }

        public string ExtCompany { get; set; }

        public double? Rpt1InvoicedAmt { get; set; }

        public double? Rpt2InvoicedAmt { get; set; }

        public double? Rpt3InvoicedAmt { get; set; }

        public double? Rpt1MiscAmt { get; set; }

        public double? Rpt2MiscAmt { get; set; }

        public double? Rpt3MiscAmt { get; set; }

        public double? Percentage { get; set; }

        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public double? InMiscAmt { get; set; }

        public double? DocInMiscAmt { get; set; }

        public double? Rpt1InMiscAmt { get; set; }

        public double? Rpt2InMiscAmt { get; set; }

        public double? Rpt3InMiscAmt { get; set; }

        public double? InInvoiceAmt { get; set; }

        public double? DocInInvoiceAmt { get; set; }

        public double? Rpt1InInvoiceAmt { get; set; }

        public double? Rpt2InInvoiceAmt { get; set; }

        public double? Rpt3InInvoiceAmt { get; set; }

        public bool? NoTaxRecalc { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        public bool? CurrencySwitch { get; set; }

        public string CurrencySymbol { get; set; }

        public string DocCurrencySymbol { get; set; }

        public bool? POHeaderApprove { get; set; }

        public double? Rpt1ScrMiscAmt { get; set; }

        public double? Rpt2ScrMiscAmt { get; set; }

        public double? Rpt3ScrMiscAmt { get; set; }

        public double? ScrDocMiscAmt { get; set; }

        public double? ScrMiscAmt { get; set; }

        public string TaxIDDescription { get; set; }

        public double? DocTotalDedTax { get; set; }

        public double? DocTotalSATax { get; set; }

        public double? DocTotalTax { get; set; }

        public double? Rpt1TotalDedTax { get; set; }

        public double? Rpt1TotalSATax { get; set; }

        public double? Rpt1TotalTax { get; set; }

        public double? Rpt2TotalDedTax { get; set; }

        public double? Rpt2TotalSATax { get; set; }

        public double? Rpt2TotalTax { get; set; }

        public double? Rpt3TotalDedTax { get; set; }

        public double? Rpt3TotalSATax { get; set; }

        public double? Rpt3TotalTax { get; set; }

        public double? TotalDedTax { get; set; }

        public double? TotalSATax { get; set; }

        public double? TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        public string MiscCodeLCCurrencyCode { get; set; }

        public double? MiscCodeLCAmount { get; set; }

        public string MiscCodeDescription { get; set; }

        public string MiscCodeLCDisburseMethod { get; set; }

        public string MiscCodeTaxCatID { get; set; }

        public bool? PONumInPrice { get; set; }

        public string PONumShipName { get; set; }

        public string PONumShipToConName { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static POMiscRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<POMiscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
