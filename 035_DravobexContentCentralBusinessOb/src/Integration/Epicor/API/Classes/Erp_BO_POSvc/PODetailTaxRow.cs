namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PODetailTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        public System.Nullable<int> PONum { get; set; }
        
        public System.Nullable<int> POLine { get; set; }
        
        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
        
        public System.Nullable<int> ECAcquisitionSeq { get; set; }
        
        public System.Nullable<double> ReportableAmt { get; set; }
        
        public System.Nullable<double> DocReportableAmt { get; set; }
        
        public System.Nullable<double> TaxableAmt { get; set; }
        
        public System.Nullable<double> DocTaxableAmt { get; set; }
        
        public System.Nullable<double> Percent { get; set; }
        
        public System.Nullable<double> TaxAmt { get; set; }
        
        public System.Nullable<double> DocTaxAmt { get; set; }
        
        public System.Nullable<bool> Manual { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string CreatedBy { get; set; }
        
        public System.Nullable<System.DateTimeOffset> CreatedOn { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string ChangedBy { get; set; }
        
        public System.Nullable<System.DateTimeOffset> ChangedOn { get; set; }
        
        public System.Nullable<bool> ReverseCharge { get; set; }
        
        public System.Nullable<double> Rpt1ReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt2ReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt3ReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt1TaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt2TaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt3TaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt1TaxAmt { get; set; }
        
        public System.Nullable<double> Rpt2TaxAmt { get; set; }
        
        public System.Nullable<double> Rpt3TaxAmt { get; set; }
        
        public System.Nullable<int> CollectionType { get; set; }
        
        public System.Nullable<int> Timing { get; set; }
        
        public System.Nullable<int> ExemptType { get; set; }
        
        public System.Nullable<double> ExemptPercent { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string ResolutionNum { get; set; }
        
        public System.Nullable<System.DateTimeOffset> ResolutionDate { get; set; }
        
        public System.Nullable<System.DateTimeOffset> TaxRateDate { get; set; }
        
        public System.Nullable<double> DefTaxableAmt { get; set; }
        
        public System.Nullable<double> DocDefTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt1DefTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt2DefTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt3DefTaxableAmt { get; set; }
        
        public System.Nullable<double> DefTaxAmt { get; set; }
        
        public System.Nullable<double> DocDefTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt1DefTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt2DefTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt3DefTaxAmt { get; set; }
        
        public System.Nullable<bool> ManAdd { get; set; }
        
        public System.Nullable<double> DedTaxAmt { get; set; }
        
        public System.Nullable<double> DocDedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt1DedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt2DedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt3DedTaxAmt { get; set; }
        
        public System.Nullable<double> FixedAmount { get; set; }
        
        public System.Nullable<double> DocFixedAmount { get; set; }
        
        public System.Nullable<double> Rpt1FixedAmount { get; set; }
        
        public System.Nullable<double> Rpt2FixedAmount { get; set; }
        
        public System.Nullable<double> Rpt3FixedAmount { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string TextCode { get; set; }
        
        public System.Nullable<double> TaxAmtVar { get; set; }
        
        public System.Nullable<double> DocTaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt1TaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt2TaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt3TaxAmtVar { get; set; }
        
        /// <summary>
        /// For Concurrency. Every time this row is modified, this value is modified.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public System.Nullable<bool> CurrencySwitch { get; set; }
        
        public System.Nullable<double> DocScrDedTaxAmt { get; set; }
        
        public System.Nullable<double> DocScrReportableAmt { get; set; }
        
        public System.Nullable<double> DocScrTaxableAmt { get; set; }
        
        public System.Nullable<double> DocScrTaxAmt { get; set; }
        
        public System.Nullable<double> DocScrTaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt1ScrDedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt1ScrReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt1ScrTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt1ScrTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt1ScrTaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt2ScrDedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt2ScrReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt2ScrTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt2ScrTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt2ScrTaxAmtVar { get; set; }
        
        public System.Nullable<double> Rpt3ScrDedTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt3ScrReportableAmt { get; set; }
        
        public System.Nullable<double> Rpt3ScrTaxableAmt { get; set; }
        
        public System.Nullable<double> Rpt3ScrTaxAmt { get; set; }
        
        public System.Nullable<double> Rpt3ScrTaxAmtVar { get; set; }
        
        public System.Nullable<double> ScrDedTaxAmt { get; set; }
        
        public System.Nullable<double> ScrReportableAmt { get; set; }
        
        public System.Nullable<double> ScrTaxableAmt { get; set; }
        
        public System.Nullable<double> ScrTaxAmt { get; set; }
        
        public System.Nullable<double> ScrTaxAmtVar { get; set; }
        
        public System.Nullable<double> DocScrFixedAmount { get; set; }
        
        public System.Nullable<double> Rpt1ScrFixedAmount { get; set; }
        
        public System.Nullable<double> Rpt2ScrFixedAmount { get; set; }
        
        public System.Nullable<double> Rpt3ScrFixedAmount { get; set; }
        
        public System.Nullable<double> ScrFixedAmount { get; set; }
        
        /// <summary>
        /// Description of CollectionType
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string DescCollectionType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
        
        /// <summary>
        /// Rate Code Description
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string RateCodeDescription { get; set; }
        
        /// <summary>
        /// Tax Code Description
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string TaxCodeDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        public static PODetailTaxRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PODetailTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
