#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
    #region APInvExpRow

    [System.ComponentModel.DataAnnotations.MetadataType(typeof(APInvExpRow.APInvExpRowMetadata))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvExpRow : System.MarshalByRefObject
    {
        /// <summary>Get a list of known incorrectly generated data types in the API definition for this class.</summary>
        /// <returns>A HashSet of property names which are known to be of an incorrect datatype.</returns>
        public static System.Collections.Generic.HashSet<string> GetPropertyNamesWithKnownIncorrectGeneratedDataTypes()
        {
            return new System.Collections.Generic.HashSet<string>(){"ExpAmt", "Rpt1ExpAmt", "Rpt2ExpAmt", "Rpt3ExpAmt", "DocExpAmt", "SysRevID", "DocScrExpAmt", "Rpt1ScrExpAmt", "Rpt2ScrExpAmt", "Rpt3ScrExpAmt", "ScrExpAmt"};
        }

        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? InvExpSeq { get; set; }
        
        public double? ExpAmt { get; set; }
        
        public string RefType { get; set; }
        
        public string RefCode { get; set; }
        
        public string RefCodeDesc { get; set; }
        
        public string GlbCompany { get; set; }
        
        public int? GlbVendorNum { get; set; }
        
        public string GlbInvoiceNum { get; set; }
        
        public int? GlbInvoiceLine { get; set; }
        
        public int? GlbInvExpSeq { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ExtCompanyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompanyID { get; set; }
        
        public string ExtRefType { get; set; }
        
        public string ExtRefCode { get; set; }
        
        public bool? MultiCompany { get; set; }
        
        public double? Rpt1ExpAmt { get; set; }
        
        public double? Rpt2ExpAmt { get; set; }
        
        public double? Rpt3ExpAmt { get; set; }
        
        public double? DocExpAmt { get; set; }
        
        /// <example>null</example>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        /// <example>00000000-0000-0000-0000-000000000000</example>
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public bool? NonDedTax { get; set; }
        
        public string NonDedTaxRelatedToSchema { get; set; }
        
        public string NonDedTaxRelatedToTable { get; set; }
        
        /// <example>00000000-0000-0000-0000-000000000000</example>
        public System.Guid? NonDedTaxRelatedToSysRowID { get; set; }
        
        public bool? AllowUpdate { get; set; }
        
        public string BookID { get; set; }
        
        public string COACode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public bool? DebitMemo { get; set; }
        
        public double? DocScrExpAmt { get; set; }
        
        public bool? EnableExtRefCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("EnableMultiCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableMultiCompany { get; set; }
        
        public bool? EnableRefCode { get; set; }
        
        public string ExpDispGLAcct { get; set; }
        
        public string ExpGlbDispGLAcct { get; set; }
        
        public string ExtCOACode { get; set; }
        
        public string ExtGLAccount { get; set; }
        
        public string ExtGLAccountDesc { get; set; }
        
        public string ExtRefAcctChart { get; set; }
        
        public string ExtRefAcctDept { get; set; }
        
        public string ExtRefAcctDiv { get; set; }
        
        public string ExtRefCodeList { get; set; }
        
        public string ExtRefCodeStatus { get; set; }
        
        public string ExtRefDisplayAccount { get; set; }
        
        public string GLAccount { get; set; }
        
        public string GLAccountDesc { get; set; }
        
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
        
        public bool? Posted { get; set; }
        
        public string RefCodeList { get; set; }
        
        public string RefCodeStatus { get; set; }
        
        public double? Rpt1ScrExpAmt { get; set; }
        
        public double? Rpt2ScrExpAmt { get; set; }
        
        public double? Rpt3ScrExpAmt { get; set; }
        
        public double? ScrExpAmt { get; set; }
        
        /// <summary>Optimistic Lock. Helps maintain data integrity by checking for simultaneous updates. When a client requests to update a value, this field is checked against the current data in the database to ensure the information has not changed since the client requested the data.</summary>
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string ExtRefCodeRefCodeDesc { get; set; }
        
        public string InvoiceNumDescription { get; set; }
        
        public string VendorNumAddress3 { get; set; }
        
        public string VendorNumTermsCode { get; set; }
        
        public string VendorNumAddress1 { get; set; }
        
        public string VendorNumState { get; set; }
        
        public string VendorNumVendorID { get; set; }
        
        public string VendorNumAddress2 { get; set; }
        
        public string VendorNumCurrencyCode { get; set; }
        
        public string VendorNumName { get; set; }
        
        public string VendorNumCountry { get; set; }
        
        public string VendorNumDefaultFOB { get; set; }
        
        public string VendorNumCity { get; set; }
        
        public string VendorNumZIP { get; set; }
        
        /// <example>U</example>
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        /// <example>null</example>
        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ShortChar01", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShortChar01 { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvExpRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvExpRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

        [System.ComponentModel.DisplayName("APInvExp")]
        [ServiceOperationMetadata(IsLineItem = true)]
        private sealed class APInvExpRowMetadata
        {
            [ServiceOperationPropertyMetadata(IsHidden = true)]
            public string Company { get; set; }

            [ServiceOperationPropertyMetadata(IsHidden = true)]
            public int? InvExpSeq { get; set; }
        }
    }

    #endregion
    
    #region APInvExpTGLCRow

    [System.ComponentModel.DataAnnotations.MetadataType(typeof(APInvExpTGLCRow.APInvExpTGLCRowMetadata))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvExpTGLCRow : System.MarshalByRefObject
    {
        /// <summary>Get a list of known incorrectly generated data types in the API definition for this class.</summary>
        /// <returns>A HashSet of property names which are known to be of an incorrect datatype.</returns>
        public static System.Collections.Generic.HashSet<string> GetPropertyNamesWithKnownIncorrectGeneratedDataTypes()
        {
            return new System.Collections.Generic.HashSet<string>(){"TransAmt", "CreditAmount", "DebitAmount", "BookCreditAmount", "BookDebitAmount", "CorrAccUID", "DebitStatAmt", "CreditStatAmt", "SysRevID"};
        }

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
        
        /// <example>2022-11-14T16:51:44.393Z</example>
        public System.DateTimeOffset? TranDate { get; set; }
        
        public string TranSource { get; set; }
        
        public int? LaborHedSeq { get; set; }
        
        public int? LaborDtlSeq { get; set; }
        
        /// <example>2022-11-14T16:51:44.393Z</example>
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
        
        /// <example>2022-11-14T16:51:44.393Z</example>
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
        
        /// <example>null</example>
        public long? CorrAccUID { get; set; }
        
        public string ABTUID { get; set; }
        
        /// <example>null</example>
        public int? RuleUID { get; set; }
        
        /// <example>null</example>
        public int? Statistical { get; set; }
        
        public string StatUOMCode { get; set; }
        
        public double? DebitStatAmt { get; set; }
        
        public double? CreditStatAmt { get; set; }
        
        /// <example>null</example>
        public bool? IsModifiedByUser { get; set; }
        
        /// <example>null</example>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        /// <example>00000000-0000-0000-0000-000000000000</example>
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public int? MovementNum { get; set; }
        
        public string MovementType { get; set; }
        
        public int? InvExpSeq { get; set; }
        
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
        
        /// <summary>Optimistic Lock. Helps maintain data integrity by checking for simultaneous updates. When a client requests to update a value, this field is checked against the current data in the database to ensure the information has not changed since the client requested the data.</summary>
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        /// <summary>Chart Of Account</summary>
        public string COADescription { get; set; }
        
        public string GLAccountGLShortAcct { get; set; }
        
        /// <summary>GLAccount</summary>
        public string GLAccountAccountDesc { get; set; }
        
        public string GLAccountGLAcctDisp { get; set; }
        
        public string GLBookCurrencyCode { get; set; }
        
        /// <summary>GLBook</summary>
        public string GLBookDescription { get; set; }
        
        /// <example>R</example>
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvExpTGLCRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvExpTGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

        [System.ComponentModel.DisplayName("AP Invoice Detail")]
        [ServiceOperationMetadata(IsLineItem = true)]
        private sealed class APInvExpTGLCRowMetadata
        {
            [ServiceOperationPropertyMetadata(IsHidden = true)]
            public string Company { get; set; }
        }
    }

    #endregion

    #region ODataSetResponseOfListOfAPInvHedRow

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPInvHedRow
    {
        /// <summary>JSON-LD metadata url</summary>
        /// <example>Metadata</example>
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APInvHedRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPInvHedRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvHedRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    #endregion
    
    #region ODataSetResponseOfListOfAPIHAPInvExpRow

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPIHAPInvExpRow
    {
        /// <summary>JSON-LD metadata url</summary>
        /// <example>Metadata</example>
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APIHAPInvExpRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPIHAPInvExpRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPIHAPInvExpRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    #endregion
    
    #region APIHAPInvExpRow

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APIHAPInvExpRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
        
        public int? InvoiceLine { get; set; }
        
        public int? InvExpSeq { get; set; }
        
        public double? ExpAmt { get; set; }
        
        public string RefType { get; set; }
        
        public string RefCode { get; set; }
        
        public string RefCodeDesc { get; set; }
        
        public double? Rpt1ExpAmt { get; set; }
        
        public double? Rpt2ExpAmt { get; set; }
        
        public double? Rpt3ExpAmt { get; set; }
        
        public double? DocExpAmt { get; set; }
        
        /// <example>null</example>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        /// <example>00000000-0000-0000-0000-000000000000</example>
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public bool? NonDedTax { get; set; }
        
        public string NonDedTaxRelatedToSchema { get; set; }
        
        public string NonDedTaxRelatedToTable { get; set; }
        
        /// <example>null</example>
        public System.Guid? NonDedTaxRelatedToSysRowID { get; set; }
        
        public string RefDisplayAccount { get; set; }
        
        public double? ScrExpAmt { get; set; }
        
        public bool? DebitMemo { get; set; }
        
        public bool? EnableRefCode { get; set; }
        
        public string RefCodeList { get; set; }
        
        public bool? Posted { get; set; }
        
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
        
        public string RefCodeStatus { get; set; }
        
        public string DispGLAcct { get; set; }
        
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public double? DocScrExpAmt { get; set; }
        
        public double? Rpt1ScrExpAmt { get; set; }
        
        public double? Rpt2ScrExpAmt { get; set; }
        
        public double? Rpt3ScrExpAmt { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public string GLAccount { get; set; }
        
        /// <summary>Optimistic Lock. Helps maintain data integrity by checking for simultaneous updates. When a client requests to update a value, this field is checked against the current data in the database to ensure the information has not changed since the client requested the data.</summary>
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        /// <example>U</example>
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        /// <example>null</example>
        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ShortChar01", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShortChar01 { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APIHAPInvExpRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APIHAPInvExpRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    #endregion

    #region ODataSetResponseOfListOfAPIHAPInvMscRow

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfAPIHAPInvMscRow
    {
        /// <summary>JSON-LD metadata url</summary>
        /// <example>Metadata</example>
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<APIHAPInvMscRow> Value { get; set; }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfAPIHAPInvMscRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPIHAPInvMscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

    #endregion
}

#pragma warning restore  1591
#pragma warning restore  114
#pragma warning restore  108
