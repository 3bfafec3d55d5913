
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PORelTGLCRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("RelatedToFile", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RelatedToFile { get; set; }

        [Newtonsoft.Json.JsonProperty("Key1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key1 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key2 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key3 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key4 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key5", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key5 { get; set; }

        [Newtonsoft.Json.JsonProperty("Key6", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Key6 { get; set; }

        public int? TGLCTranNum { get; set; }

        public string GLAcctContext { get; set; }

        public string BookID { get; set; }

        public string COACode { get; set; }

        public string GLAccount { get; set; }

        public bool? UserCanModify { get; set; }

        public string SegValue1 { get; set; }

        public string SegValue2 { get; set; }

        public string SegValue3 { get; set; }

        public string SegValue4 { get; set; }

        public string SegValue5 { get; set; }

        public string SegValue6 { get; set; }

        public string SegValue7 { get; set; }

        public string SegValue8 { get; set; }

        public string SegValue9 { get; set; }

        public string SegValue10 { get; set; }

        public string SegValue11 { get; set; }

        public string SegValue12 { get; set; }

        public string SegValue13 { get; set; }

        public string SegValue14 { get; set; }

        public string SegValue15 { get; set; }

        public string SegValue16 { get; set; }

        public string SegValue17 { get; set; }

        public string SegValue18 { get; set; }

        public string SegValue19 { get; set; }

        public string SegValue20 { get; set; }

        public string SysGLControlType { get; set; }

        public string SysGLControlCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtCompanyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompanyID { get; set; }

        [Newtonsoft.Json.JsonProperty("IsExternalCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsExternalCompany { get; set; }

        public int? FiscalYear { get; set; }

        public string JournalCode { get; set; }

        public int? JournalNum { get; set; }

        public int? JournalLine { get; set; }

        public System.DateTimeOffset? TranDate { get; set; }

        public string TranSource { get; set; }

        public int? LaborHedSeq { get; set; }

        public int? LaborDtlSeq { get; set; }

        public System.DateTimeOffset? SysDate { get; set; }

        public int? SysTime { get; set; }

        public int? TranNum { get; set; }

        public int? ARInvoiceNum { get; set; }

        public double? TransAmt { get; set; }

        public int? InvoiceLine { get; set; }

        public int? SeqNum { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        public string APInvoiceNum { get; set; }

        public System.DateTimeOffset? CreateDate { get; set; }

        public string FiscalYearSuffix { get; set; }

        public string FiscalCalendarID { get; set; }

        public double? CreditAmount { get; set; }

        public double? DebitAmount { get; set; }

        public double? BookCreditAmount { get; set; }

        public double? BookDebitAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        public string RecordType { get; set; }

        public long? CorrAccUID { get; set; }

        public string ABTUID { get; set; }

        public int? RuleUID { get; set; }

        public int? Statistical { get; set; }

        public string StatUOMCode { get; set; }

        public double? DebitStatAmt { get; set; }

        public double? CreditStatAmt { get; set; }

        public bool? IsModifiedByUser { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public int? MovementNum { get; set; }

        public string MovementType { get; set; }

        public int? POLine { get; set; }

        public int? PONum { get; set; }

        public int? PORelNum { get; set; }

        public bool? ReqRef { get; set; }

        public bool? AcctOverride { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        public string COADescription { get; set; }

        public string GLAccountAccountDesc { get; set; }

        public string GLAccountGLAcctDisp { get; set; }

        public string GLAccountGLShortAcct { get; set; }

        public string GLBookDescription { get; set; }

        public string GLBookCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static PORelTGLCRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PORelTGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
