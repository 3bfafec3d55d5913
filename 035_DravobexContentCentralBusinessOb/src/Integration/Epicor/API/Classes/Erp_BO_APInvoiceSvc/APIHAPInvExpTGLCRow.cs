namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class APIHAPInvExpTGLCRow 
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
    
        [Newtonsoft.Json.JsonProperty("TGLCTranNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> TGLCTranNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLAcctContext", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLAcctContext { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BookID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BookID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("COACode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string COACode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLAccount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLAccount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("UserCanModify", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> UserCanModify { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue1 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue2 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue3 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue4 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue5", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue5 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue6", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue6 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue7", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue7 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue8", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue8 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue9", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue9 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue10", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue10 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue11", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue11 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue12", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue12 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue13", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue13 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue14", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue14 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue15", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue15 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue16", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue16 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue17", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue17 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue18", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue18 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue19", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue19 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SegValue20", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SegValue20 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysGLControlType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SysGLControlType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysGLControlCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SysGLControlCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ExtCompanyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompanyID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IsExternalCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> IsExternalCompany { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> FiscalYear { get; set; }
    
        [Newtonsoft.Json.JsonProperty("JournalCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string JournalCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("JournalNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> JournalNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("JournalLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> JournalLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> TranDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranSource", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranSource { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LaborHedSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> LaborHedSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LaborDtlSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> LaborDtlSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> SysDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> SysTime { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> TranNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ARInvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> ARInvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TransAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> TransAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> InvoiceLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SeqNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> SeqNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("APInvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string APInvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CreateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> CreateDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalYearSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FiscalYearSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalCalendarID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FiscalCalendarID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CreditAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> CreditAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DebitAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DebitAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BookCreditAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> BookCreditAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BookDebitAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> BookDebitAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RecordType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RecordType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CorrAccUID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> CorrAccUID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ABTUID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ABTUID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RuleUID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> RuleUID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Statistical", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> Statistical { get; set; }
    
        [Newtonsoft.Json.JsonProperty("StatUOMCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StatUOMCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DebitStatAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DebitStatAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CreditStatAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> CreditStatAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IsModifiedByUser", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> IsModifiedByUser { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MovementNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> MovementNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MovementType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MovementType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvExpSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> InvExpSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("COADescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string COADescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLAccountAccountDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLAccountAccountDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLAccountGLAcctDisp", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLAccountGLAcctDisp { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLAccountGLShortAcct", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLAccountGLShortAcct { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLBookDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLBookDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLBookCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLBookCurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APIHAPInvExpTGLCRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APIHAPInvExpTGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
