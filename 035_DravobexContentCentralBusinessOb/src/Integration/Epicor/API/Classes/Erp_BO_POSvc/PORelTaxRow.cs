namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc {
    using Newtonsoft.Json;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PORelTaxRow
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        public int? PONum { get; set; }
        
        public int? POLine { get; set; }
        
        public int? PORelNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RateCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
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
        
        public string ChangedBy { get; set; }
        
        public System.DateTimeOffset? ChangeDate { get; set; }
        
        public int? ChangeTime { get; set; }
        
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
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public bool? CurrencySwitch { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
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
        
        public double? Rpt1ScrFixedAmount { get; set; }
        
        public double? Rpt2ScrFixedAmount { get; set; }
        
        public double? Rpt3ScrFixedAmount { get; set; }
        
        public double? ScrFixedAmount { get; set; }
        
        public string DescCollectionType { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string RateCodeDescription { get; set; }
        
        public string TaxCodeDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PORelTaxRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PORelTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
