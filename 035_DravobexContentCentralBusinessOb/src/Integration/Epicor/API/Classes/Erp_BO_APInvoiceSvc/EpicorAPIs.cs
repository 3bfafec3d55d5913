using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;



namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class ODataSetResponseOfListOfGlbAPIETGLCRow 
	{
		[Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OdataMetadata { get; set; }
		[Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.ICollection<GlbAPIETGLCRow> Value { get; set; }

		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static ODataSetResponseOfListOfGlbAPIETGLCRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfGlbAPIETGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class GlbAPIETGLCRow 
	{
		[Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Company { get; set; }
		[Newtonsoft.Json.JsonProperty("RelatedToFile", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RelatedToFile { get; set; }
		[Newtonsoft.Json.JsonProperty("Key1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Key1 { get; set; }
		[Newtonsoft.Json.JsonProperty("Key2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Key2 { get; set; }
		[Newtonsoft.Json.JsonProperty("Key3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Key3 { get; set; }
		[Newtonsoft.Json.JsonProperty("Key4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Key4 { get; set; }
		[Newtonsoft.Json.JsonProperty("Key5", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Key5 { get; set; }
		[Newtonsoft.Json.JsonProperty("Key6", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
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
		[Newtonsoft.Json.JsonProperty("ExtCompanyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ExtCompanyID { get; set; }
		[Newtonsoft.Json.JsonProperty("IsExternalCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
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
		[Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? VendorNum { get; set; }
		public string APInvoiceNum { get; set; }
		public System.DateTimeOffset? CreateDate { get; set; }
		public string FiscalYearSuffix { get; set; }
		public string FiscalCalendarID { get; set; }
		public double? CreditAmount { get; set; }
		public double? DebitAmount { get; set; }
		public double? BookCreditAmount { get; set; }
		public double? BookDebitAmount { get; set; }
		[Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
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
		[Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public long? SysRevID { get; set; }
		[Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Guid? SysRowID { get; set; }
		public int? MovementNum { get; set; }
		public string MovementType { get; set; }
		public int? InvExpSeq { get; set; }
		[Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string InvoiceNum { get; set; }
		[Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string GroupID { get; set; }
		[Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? BitFlag { get; set; }
		public string COADescription { get; set; }
		public string GLAccountGLShortAcct { get; set; }
		public string GLAccountGLAcctDisp { get; set; }
		public string GLAccountAccountDesc { get; set; }
		public string GLBookDescription { get; set; }
		[Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RowMod { get; set; }


		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static GlbAPIETGLCRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<GlbAPIETGLCRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class ODataSetResponseOfListOfAPInvLnMscTaxRow 
	{
		[Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OdataMetadata { get; set; }
		[Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.ICollection<APInvLnMscTaxRow> Value { get; set; }

		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static ODataSetResponseOfListOfAPInvLnMscTaxRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvLnMscTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class APInvLnMscTaxRow 
	{
		[Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Company { get; set; }
		[Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? VendorNum { get; set; }
		[Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string InvoiceNum { get; set; }
		public int? InvoiceLine { get; set; }
		public int? MscNum { get; set; }
		public System.Guid? APInvMscSysRowID { get; set; }
		[Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string TaxCode { get; set; }
		[Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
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
		[Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public long? SysRevID { get; set; }
		[Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Guid? SysRowID { get; set; }
		public int? MovementNum { get; set; }
		[Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string MiscCode { get; set; }
		public string ChangedBy { get; set; }
		public System.DateTimeOffset? ChangedOn { get; set; }
		[Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; }
		[Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string GroupID { get; set; }
		public double? ScrDedTaxAmt { get; set; }
		public double? ScrReportableAmt { get; set; }
		public double? ScrTaxableAmt { get; set; }
		public double? ScrTaxAmt { get; set; }
		public double? DocScrDedTaxAmt { get; set; }
		public double? DocScrReportableAmt { get; set; }
		public double? DocScrTaxableAmt { get; set; }
		public double? DocScrTaxAmt { get; set; }
		public double? Rpt1ScrDedTaxAmt { get; set; }
		public double? Rpt1ScrReportableAmt { get; set; }
		public double? Rpt1ScrTaxableAmt { get; set; }
		public double? Rpt1ScrTaxAmt { get; set; }
		public double? Rpt2ScrDedTaxAmt { get; set; }
		public double? Rpt2ScrReportableAmt { get; set; }
		public double? Rpt2ScrTaxableAmt { get; set; }
		public double? Rpt2ScrTaxAmt { get; set; }
		public double? Rpt3ScrDedTaxAmt { get; set; }
		public double? Rpt3ScrReportableAmt { get; set; }
		public double? Rpt3ScrTaxableAmt { get; set; }
		public double? Rpt3ScrTaxAmt { get; set; }
		public double? ScrFixedAmount { get; set; }
		public double? DocScrFixedAmount { get; set; }
		public double? Rpt1ScrFixedAmount { get; set; }
		public double? Rpt2ScrFixedAmount { get; set; }
		public double? Rpt3ScrFixedAmount { get; set; }
		public string DescCollectionType { get; set; }
		public bool? CurrencySwitch { get; set; }
		public bool? DisableManual { get; set; }
		[Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? BitFlag { get; set; }
		public string InvoiceNumDescription { get; set; }
		public string RateCodeDescription { get; set; }
		public string TaxCodeDescription { get; set; }
		public string VendorNumAddress2 { get; set; }
		public string VendorNumCurrencyCode { get; set; }
		public string VendorNumZIP { get; set; }
		public string VendorNumAddress3 { get; set; }
		public string VendorNumVendorID { get; set; }
		public string VendorNumCountry { get; set; }
		public string VendorNumState { get; set; }
		public string VendorNumName { get; set; }
		public string VendorNumCity { get; set; }
		public string VendorNumTermsCode { get; set; }
		public string VendorNumAddress1 { get; set; }
		public string VendorNumDefaultFOB { get; set; }
		[Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RowMod { get; set; }


		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static APInvLnMscTaxRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvLnMscTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class ODataSetResponseOfListOfLegalNumGenOptsRow 
	{
		[Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OdataMetadata { get; set; }
		[Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.ICollection<LegalNumGenOptsRow> Value { get; set; }

		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static ODataSetResponseOfListOfLegalNumGenOptsRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfLegalNumGenOptsRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class LegalNumGenOptsRow 
	{
		[Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Company { get; set; }
		public string LegalNumberID { get; set; }
		public int? TransYear { get; set; }
		public string TransYearSuffix { get; set; }
		public string DspTransYear { get; set; }
		public bool? ShowDspTransYear { get; set; }
		public string Prefix { get; set; }
		public string PrefixList { get; set; }
		public string NumberSuffix { get; set; }
		public bool? EnablePrefix { get; set; }
		public bool? EnableSuffix { get; set; }
		public string NumberOption { get; set; }
		public System.DateTimeOffset? DocumentDate { get; set; }
		public string GenerationType { get; set; }
		public string Description { get; set; }
		public int? TransPeriod { get; set; }
		public string PeriodPrefix { get; set; }
		public bool? ShowTransPeriod { get; set; }
		public string LegalNumber { get; set; }
		public string TranDocTypeID { get; set; }
		public string TranDocTypeID2 { get; set; }
		public string GenerationOption { get; set; }
		[Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Guid? SysRowID { get; set; }
		[Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RowMod { get; set; }


		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static LegalNumGenOptsRow FromJson(string data)
		{
    		return Newtonsoft.Json.JsonConvert.DeserializeObject<LegalNumGenOptsRow>(data, new Newtonsoft.Json.JsonSerializerSettings()); 
		}
	}

}
