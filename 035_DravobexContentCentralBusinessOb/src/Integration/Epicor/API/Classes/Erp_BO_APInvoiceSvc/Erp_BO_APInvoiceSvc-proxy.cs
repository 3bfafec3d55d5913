namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System = global::System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvHedMscTaxRow {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        public int? MscNum { get; set; }

        public System.Guid? APInvMscSysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }

        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }

        public int? ECAcquisitionSeq { get; set; }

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

        public bool? SummaryOnly { get; set; }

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

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public int? MovementNum { get; set; }

        public string ChangedBy { get; set; }

        public System.DateTimeOffset? ChangedOn { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        public bool? CurrencySwitch { get; set; }

        public string DescCollectionType { get; set; }

        public int? InvoiceLine { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        public double? DocScrDedTaxAmt { get; set; }

        public double? DocScrFixedAmount { get; set; }

        public double? DocScrReportableAmt { get; set; }

        public double? DocScrTaxableAmt { get; set; }

        public double? DocScrTaxAmt { get; set; }

        public double? Rpt1ScrDedTaxAmt { get; set; }

        public double? Rpt1ScrFixedAmount { get; set; }

        public double? Rpt1ScrReportableAmt { get; set; }

        public double? Rpt1ScrTaxableAmt { get; set; }

        public double? Rpt1ScrTaxAmt { get; set; }

        public double? Rpt2ScrDedTaxAmt { get; set; }

        public double? Rpt2ScrFixedAmount { get; set; }

        public double? Rpt2ScrReportableAmt { get; set; }

        public double? Rpt2ScrTaxableAmt { get; set; }

        public double? Rpt2ScrTaxAmt { get; set; }

        public double? Rpt3ScrDedTaxAmt { get; set; }

        public double? Rpt3ScrFixedAmount { get; set; }

        public double? Rpt3ScrReportableAmt { get; set; }

        public double? Rpt3ScrTaxableAmt { get; set; }

        public double? Rpt3ScrTaxAmt { get; set; }

        public double? ScrDedTaxAmt { get; set; }

        public double? ScrFixedAmount { get; set; }

        public double? ScrReportableAmt { get; set; }

        public double? ScrTaxableAmt { get; set; }

        public double? ScrTaxAmt { get; set; }

        public bool? DisableManual { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        public string InvoiceNumDescription { get; set; }

        public string RateCodeDescription { get; set; }

        public string TaxCodeDescription { get; set; }

        public string VendorNumAddress1 { get; set; }

        public string VendorNumName { get; set; }

        public string VendorNumTermsCode { get; set; }

        public string VendorNumVendorID { get; set; }

        public string VendorNumAddress2 { get; set; }

        public string VendorNumDefaultFOB { get; set; }

        public string VendorNumCity { get; set; }

        public string VendorNumCurrencyCode { get; set; }

        public string VendorNumState { get; set; }

        public string VendorNumAddress3 { get; set; }

        public string VendorNumCountry { get; set; }

        public string VendorNumZIP { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvHedMscTaxRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvHedMscTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

    /// <summary>
    /// Wrapper object for returning a DataSet.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvSchedRow {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvSchedRow> Value { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvSchedRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvSchedRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

    /// <summary>
    /// Auto Generated
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvSchedRow {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        public int? PaySeq { get; set; }

        public int? PayDays { get; set; }

        public System.DateTimeOffset? PayDueDate { get; set; }

        public double? DocPayAmount { get; set; }

        public double? PayAmount { get; set; }

        public double? Rpt1PayAmount { get; set; }

        public double? Rpt2PayAmount { get; set; }

        public double? Rpt3PayAmount { get; set; }

        public double? PayPercent { get; set; }

        public string CreatedBy { get; set; }

        public System.DateTimeOffset? CreatedOn { get; set; }

        public string ChangedBy { get; set; }

        public System.DateTimeOffset? ChangedOn { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public string GlbCompany { get; set; }

        public int? GlbVendorNum { get; set; }

        public string GlbInvoiceNum { get; set; }

        public int? GlbPaySeq { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        public double? ScrPayAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        public double? DocScrPayAmount { get; set; }

        public double? Rpt1ScrPayAmount { get; set; }

        public double? Rpt2ScrPayAmount { get; set; }

        public double? Rpt3ScrPayAmount { get; set; }

        public bool? CurrencySwitch { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvSchedRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvSchedRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

    /// <summary>
    /// Wrapper object for returning a DataSet.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvTaxRow {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvTaxRow> Value { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvTaxRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
