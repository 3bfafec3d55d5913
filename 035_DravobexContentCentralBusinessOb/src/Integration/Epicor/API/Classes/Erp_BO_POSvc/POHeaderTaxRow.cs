namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc {
    using System = global::System;
    
    
    /// <summary>
    /// Purchase Order Header Tax
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class POHeaderTaxRow {
        
        [Newtonsoft.Json.JsonProperty("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        /// <summary>
        /// Purch Order Num
        /// </summary>
        public int? PONum { get; set; }
        /// <summary>
        /// Tax Code
        /// </summary>
        [Newtonsoft.Json.JsonProperty("TaxCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        /// <summary>
        /// Tax Rate Code
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RateCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
        /// <summary>
        /// Acquisition Sequence Number for EC
        /// </summary>
        public int? ECAcquisitionSeq { get; set; }
        /// <summary>
        /// PORel Line Reportable Amount
        /// </summary>
        public double? ReportableAmt { get; set; }
        /// <summary>
        /// PORel Line Reportable Amount in Document Currency
        /// </summary>
        public double? DocReportableAmt { get; set; }
        /// <summary>
        /// Taxable Amount
        /// </summary>
        public double? TaxableAmt { get; set; }
        /// <summary>
        /// Taxable Amount in Document Currency
        /// </summary>
        public double? DocTaxableAmt { get; set; }
        /// <summary>
        /// Tax Percent
        /// </summary>
        public double? Percent { get; set; }
        /// <summary>
        /// Tax Amount
        /// </summary>
        public double? TaxAmt { get; set; }
        /// <summary>
        /// Tax Amount in Document Currency
        /// </summary>
        public double? DocTaxAmt { get; set; }
        /// <summary>
        /// Manual
        /// </summary>
        public bool? Manual { get; set; }
        /// <summary>
        /// The ID of the person that click the save button.
        /// </summary>
        public string ChangedBy { get; set; }
        /// <summary>
        /// Date of the last change
        /// </summary>
        public System.DateTimeOffset? ChangeDate { get; set; }
        /// <summary>
        /// Time of the last change
        /// </summary>
        public int? ChangeTime { get; set; }
        /// <summary>
        /// Reverse Charge (Used for EC Tax)
        /// </summary>
        public bool? ReverseCharge { get; set; }
        /// <summary>
        /// PORel Line Reportable Amount in Reporting Currency
        /// </summary>
        public double? Rpt1ReportableAmt { get; set; }
        /// <summary>
        /// PORel Line Reportable Amount in Reporting Currency
        /// </summary>
        public double? Rpt2ReportableAmt { get; set; }
        /// <summary>
        /// PORel Line Reportable Amount in Reporting Currency
        /// </summary>
        public double? Rpt3ReportableAmt { get; set; }
        /// <summary>
        /// Taxable Amount in Reporting Currency
        /// </summary>
        public double? Rpt1TaxableAmt { get; set; }
        /// <summary>
        /// Taxable Amount in Reporting Currency
        /// </summary>
        public double? Rpt2TaxableAmt { get; set; }
        /// <summary>
        /// Taxable Amount in Reporting Currency
        /// </summary>
        public double? Rpt3TaxableAmt { get; set; }
        /// <summary>
        /// Tax Amount in Reporting Currency
        /// </summary>
        public double? Rpt1TaxAmt { get; set; }
        /// <summary>
        /// Tax Amount in Reporting Currency
        /// </summary>
        public double? Rpt2TaxAmt { get; set; }
        /// <summary>
        /// Tax Amount in Reporting Currency
        /// </summary>
        public double? Rpt3TaxAmt { get; set; }
        /// <summary>
        /// Collection Type
        /// </summary>
        public int? CollectionType { get; set; }
        /// <summary>
        /// Timing
        /// </summary>
        public int? Timing { get; set; }
        /// <summary>
        /// Exempt Type
        /// </summary>
        public int? ExemptType { get; set; }
        /// <summary>
        /// 1 - 100
        /// </summary>
        public double? ExemptPercent { get; set; }
        /// <summary>
        /// Resolution Number
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string ResolutionNum { get; set; }
        /// <summary>
        /// Date of limit date
        /// </summary>
        public System.DateTimeOffset? ResolutionDate { get; set; }
        /// <summary>
        /// Tax Rate Date
        /// </summary>
        public System.DateTimeOffset? TaxRateDate { get; set; }
        /// <summary>
        /// Deferred Taxable Amount
        /// </summary>
        public double? DefTaxableAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Doc Currency
        /// </summary>
        public double? DocDefTaxableAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Report Currency
        /// </summary>
        public double? Rpt1DefTaxableAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Report Currency
        /// </summary>
        public double? Rpt2DefTaxableAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Report Currency
        /// </summary>
        public double? Rpt3DefTaxableAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Doc Currency
        /// </summary>
        public double? DefTaxAmt { get; set; }
        /// <summary>
        /// Deferred Taxable Amount in Doc Currency
        /// </summary>
        public double? DocDefTaxAmt { get; set; }
        /// <summary>
        /// Deferred Tax Amount in Report Currency
        /// </summary>
        public double? Rpt1DefTaxAmt { get; set; }
        /// <summary>
        /// Deferred Tax Amount in Report Currency
        /// </summary>
        public double? Rpt2DefTaxAmt { get; set; }
        /// <summary>
        /// Deferred Tax Amount in Report Currency
        /// </summary>
        public double? Rpt3DefTaxAmt { get; set; }
        /// <summary>
        /// Manually added
        /// </summary>
        public bool? ManAdd { get; set; }
        /// <summary>
        /// Deducted Tax Amount for this code
        /// </summary>
        public double? DedTaxAmt { get; set; }
        /// <summary>
        /// Deducted Tax Amount for this code in Doc Currency
        /// </summary>
        public double? DocDedTaxAmt { get; set; }
        /// <summary>
        /// Deducted Tax Amount for this code in Rpt Currency
        /// </summary>
        public double? Rpt1DedTaxAmt { get; set; }
        /// <summary>
        /// Deducted Tax Amount for this code in Rpt Currency
        /// </summary>
        public double? Rpt2DedTaxAmt { get; set; }
        /// <summary>
        /// Deducted Tax Amount for this code in Rpt Currency
        /// </summary>
        public double? Rpt3DedTaxAmt { get; set; }
        /// <summary>
        /// Fixed Amount
        /// </summary>
        public double? FixedAmount { get; set; }
        /// <summary>
        /// Fixed Amount in Document Currency
        /// </summary>
        public double? DocFixedAmount { get; set; }
        /// <summary>
        /// Fixed Amount Rpt1
        /// </summary>
        public double? Rpt1FixedAmount { get; set; }
        /// <summary>
        /// Fixed Amount Rpt2
        /// </summary>
        public double? Rpt2FixedAmount { get; set; }
        /// <summary>
        /// Fixed Amount Rpt3
        /// </summary>
        public double? Rpt3FixedAmount { get; set; }
        /// <summary>
        /// Field from JPart that is bound by the array and column position determines the original value to put in the array.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string TextCode { get; set; }
        /// <summary>
        /// Total Tax Amount Variance.  Used when manual tax adjustments are required as a result of rounding fractions of pennies to the integer amount for manual taxes.
        /// </summary>
        public double? TaxAmtVar { get; set; }
        /// <summary>
        /// Total Doc Tax Amount Variance.  Used when manual tax adjustments are required as a result of rounding fractions of pennies to the integer amount for manual taxes.
        /// </summary>
        public double? DocTaxAmtVar { get; set; }
        /// <summary>
        /// Total Rpt1 Tax Amount Variance
        /// </summary>
        public double? Rpt1TaxAmtVar { get; set; }
        /// <summary>
        /// Total Rpt2 Tax Amount Variance
        /// </summary>
        public double? Rpt2TaxAmtVar { get; set; }
        /// <summary>
        /// Total Rpt3 Tax Amount Variance
        /// </summary>
        public double? Rpt3TaxAmtVar { get; set; }
        /// <summary>
        /// Prevents any changes to tax lines
        /// </summary>
        public bool? SummaryOnly { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        public string BaseCurrSymbol { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        /// <summary>
        /// Kinetic currency switch (for mulit-curr)
        /// </summary>
        public bool? CurrencySwitch { get; set; }
        public string CurrSymbol { get; set; }
        public string DescCollectionType { get; set; }
        /// <summary>
        /// Enable for SuperG Rate
        /// </summary>
        public bool? EnableSuperGRate { get; set; }
        public double? Rpt1ScrDedTaxAmt { get; set; }
        public double? Rpt1ScrFixedAmount { get; set; }
        public double? ScrDedTaxAmt { get; set; }
        public double? ScrDocDedTaxAmt { get; set; }
        public double? ScrDocFixedAmount { get; set; }
        public double? ScrDocReportableAmt { get; set; }
        
        /// <summary>
        /// Super Regime PORel Line Reportable Amount in Report Currency
        /// </summary>
        public double? Rpt1ScrReportableAmt { get; set; }
        public double? Rpt1ScrTaxableAmt { get; set; }
        public double? Rpt1ScrTaxAmt { get; set; }
        public double? Rpt1ScrTaxAmtVar { get; set; }
        public double? Rpt2ScrDedTaxAmt { get; set; }
        public double? Rpt2ScrFixedAmount { get; set; }
        public double? Rpt2ScrReportableAmt { get; set; }
        public double? Rpt2ScrTaxableAmt { get; set; }
        public double? Rpt2ScrTaxAmt { get; set; }
        public double? Rpt2ScrTaxAmtVar { get; set; }
        public double? Rpt3ScrDedTaxAmt { get; set; }
        public double? Rpt3ScrFixedAmount { get; set; }
        public double? Rpt3ScrReportableAmt { get; set; }
        public double? Rpt3ScrTaxableAmt { get; set; }
        public double? Rpt3ScrTaxAmt { get; set; }
        public double? Rpt3ScrTaxAmtVar { get; set; }
        public double? ScrDocTaxableAmt { get; set; }
        public double? ScrDocTaxAmt { get; set; }
        public double? ScrDocTaxAmtVar { get; set; }
        public double? ScrFixedAmount { get; set; }
        public double? ScrReportableAmt { get; set; }
        public double? ScrTaxableAmt { get; set; }
        public double? ScrTaxAmt { get; set; }
        public double? ScrTaxAmtVar { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        public string RateCodeDescription { get; set; }
        public string TaxCodeDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        /// <summary>
        /// Parses an instance of <see cref="Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc.POHeaderTaxRow" /> from a 
        /// JSON string.
        /// </summary>
        /// <param name="data">The JSON string to parse.</param>
        /// <returns>An instance of <see cref="Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc.POHeaderTaxRow" />.</returns>
        public static POHeaderTaxRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<POHeaderTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
