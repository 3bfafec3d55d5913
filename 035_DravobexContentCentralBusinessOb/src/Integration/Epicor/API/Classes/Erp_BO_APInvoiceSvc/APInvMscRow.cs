using System;
using EpicorRestAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{/// <summary> 
	/// This class is to store an AP Invoice misc charge row
	/// </summary> 
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class APInvMscRow{
	
		/// <summary> 
		/// Company object
		/// </summary>
		[JsonProperty("Company", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Company { get; set; } 
	
		/// <summary> 
		/// VendorNum object
		/// </summary>
		[JsonProperty("VendorNum", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? VendorNum { get; set; } 
	
		/// <summary> 
		/// InvoiceNum object
		/// </summary>
		[JsonProperty("InvoiceNum", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string InvoiceNum { get; set; } 
	
		/// <summary> 
		/// InvoiceLine object
		/// </summary>
		public int? InvoiceLine { get; set; } 
	
		/// <summary> 
		/// MscNum object
		/// </summary>
		public int? MscNum { get; set; } 
	
		/// <summary> 
		/// MiscCode object
		/// </summary>
		[JsonProperty("MiscCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string MiscCode { get; set; } 
	
		/// <summary> 
		/// Description object
		/// </summary>
		public string Description { get; set; } 
	
		/// <summary> 
		/// MiscAmt object
		/// </summary>
		public double? MiscAmt { get; set; } 
	
		/// <summary> 
		/// DocMiscAmt object
		/// </summary>
		public double? DocMiscAmt { get; set; } 
	
		/// <summary> 
		/// PONum object
		/// </summary>
		public int? PONum { get; set; } 
	
		/// <summary> 
		/// POLine object
		/// </summary>
		public int? POLine { get; set; } 
	
		/// <summary> 
		/// SeqNum object
		/// </summary>
		public int? SeqNum { get; set; } 
	
		/// <summary> 
		/// TaxCatID object
		/// </summary>
		public string TaxCatID { get; set; } 
	
		/// <summary> 
		/// GlbCompany object
		/// </summary>
		public string GlbCompany { get; set; } 
	
		/// <summary> 
		/// GlbVendorNum object
		/// </summary>
		public int? GlbVendorNum { get; set; } 
	
		/// <summary> 
		/// GlbInvoiceNum object
		/// </summary>
		public string GlbInvoiceNum { get; set; } 
	
		/// <summary> 
		/// GlbInvoiceLine object
		/// </summary>
		public int? GlbInvoiceLine { get; set; } 
	
		/// <summary> 
		/// GlbMscNum object
		/// </summary>
		public int? GlbMscNum { get; set; } 
	
		/// <summary> 
		/// Rpt1MiscAmt object
		/// </summary>
		public double? Rpt1MiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt2MiscAmt object
		/// </summary>
		public double? Rpt2MiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt3MiscAmt object
		/// </summary>
		public double? Rpt3MiscAmt { get; set; } 
	
		/// <summary> 
		/// InvExpSeq object
		/// </summary>
		public int? InvExpSeq { get; set; } 
	
		/// <summary> 
		/// LCFlag object
		/// </summary>
		public bool? LCFlag { get; set; } 
	
		/// <summary> 
		/// ContainerID object
		/// </summary>
		public int? ContainerID { get; set; } 
	
		/// <summary> 
		/// PurPoint object
		/// </summary>
		[JsonProperty("PurPoint", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string PurPoint { get; set; } 
	
		/// <summary> 
		/// PackSlip object
		/// </summary>
		public string PackSlip { get; set; } 
	
		/// <summary> 
		/// Percentage object
		/// </summary>
		public double? Percentage { get; set; } 
	
		/// <summary> 
		/// Type object
		/// </summary>
		public string Type { get; set; } 
	
		/// <summary> 
		/// IncomeTaxCode object
		/// </summary>
		public string IncomeTaxCode { get; set; } 
	
		/// <summary> 
		/// LCVendorNum object
		/// </summary>
		public int? LCVendorNum { get; set; } 
	
		/// <summary> 
		/// LCDisburseMethod object
		/// </summary>
		public string LCDisburseMethod { get; set; } 
	
		/// <summary> 
		/// InMiscAmt object
		/// </summary>
		public double? InMiscAmt { get; set; } 
	
		/// <summary> 
		/// DocInMiscAmt object
		/// </summary>
		public double? DocInMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt1InMiscAmt object
		/// </summary>
		public double? Rpt1InMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt2InMiscAmt object
		/// </summary>
		public double? Rpt2InMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt3InMiscAmt object
		/// </summary>
		public double? Rpt3InMiscAmt { get; set; } 
	
		/// <summary> 
		/// DevInt1 object
		/// </summary>
		public int? DevInt1 { get; set; } 
	
		/// <summary> 
		/// DevInt2 object
		/// </summary>
		public int? DevInt2 { get; set; } 
	
		/// <summary> 
		/// DevDec1 object
		/// </summary>
		public double? DevDec1 { get; set; } 
	
		/// <summary> 
		/// DevDec2 object
		/// </summary>
		public double? DevDec2 { get; set; } 
	
		/// <summary> 
		/// DevDec3 object
		/// </summary>
		public double? DevDec3 { get; set; } 
	
		/// <summary> 
		/// DevDec4 object
		/// </summary>
		public double? DevDec4 { get; set; } 
	
		/// <summary> 
		/// DevLog1 object
		/// </summary>
		public bool? DevLog1 { get; set; } 
	
		/// <summary> 
		/// DevLog2 object
		/// </summary>
		public bool? DevLog2 { get; set; } 
	
		/// <summary> 
		/// DevChar1 object
		/// </summary>
		public string DevChar1 { get; set; } 
	
		/// <summary> 
		/// DevChar2 object
		/// </summary>
		public string DevChar2 { get; set; } 
	
		/// <summary> 
		/// DevDate1 object
		/// </summary>
		public DateTimeOffset? DevDate1 { get; set; } 
	
		/// <summary> 
		/// DevDate2 object
		/// </summary>
		public DateTimeOffset? DevDate2 { get; set; } 
	
		/// <summary> 
		/// SysRevID object
		/// </summary>
		[JsonProperty("SysRevID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public long? SysRevID { get; set; } 
	
		/// <summary> 
		/// SysRowID object
		/// </summary>
		[JsonProperty("SysRowID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Guid? SysRowID { get; set; } 
	
		/// <summary> 
		/// CorrectionDtl object
		/// </summary>
		public bool? CorrectionDtl { get; set; } 
	
		/// <summary> 
		/// NoTaxRecalc object
		/// </summary>
		public bool? NoTaxRecalc { get; set; } 
	
		/// <summary> 
		/// Code1099ID object
		/// </summary>
		[JsonProperty("Code1099ID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Code1099ID { get; set; } 
	
		/// <summary> 
		/// FormTypeID object
		/// </summary>
		[JsonProperty("FormTypeID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string FormTypeID { get; set; } 
	
		/// <summary> 
		/// Gen1099Code object
		/// </summary>
		public string Gen1099Code { get; set; } 
	
		/// <summary> 
		/// CurrencyCode object
		/// </summary>
		[JsonProperty("CurrencyCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; } 
	
		/// <summary> 
		/// CurrencySwitch object
		/// </summary>
		public bool? CurrencySwitch { get; set; } 
	
		/// <summary> 
		/// CurrSymbol object
		/// </summary>
		public string CurrSymbol { get; set; } 
	
		/// <summary> 
		/// DebitMemo object
		/// </summary>
		public bool? DebitMemo { get; set; } 
	
		/// <summary> 
		/// DocScrTotalDedTax object
		/// </summary>
		public double? DocScrTotalDedTax { get; set; } 
	
		/// <summary> 
		/// DocScrTotalSATax object
		/// </summary>
		public double? DocScrTotalSATax { get; set; } 
	
		/// <summary> 
		/// DocScrTotalTax object
		/// </summary>
		public double? DocScrTotalTax { get; set; } 
	
		/// <summary> 
		/// GroupID object
		/// </summary>
		[JsonProperty("GroupID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string GroupID { get; set; } 
	
		/// <summary> 
		/// InPrice object
		/// </summary>
		public bool? InPrice { get; set; } 
	
		/// <summary> 
		/// LCEnabled object
		/// </summary>
		public bool? LCEnabled { get; set; } 
	
		/// <summary> 
		/// Posted object
		/// </summary>
		public bool? Posted { get; set; } 
	
		/// <summary> 
		/// RecordSource object
		/// </summary>
		public string RecordSource { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrMiscAmt object
		/// </summary>
		public double? Rpt1ScrMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrTotalDedTax object
		/// </summary>
		public double? Rpt1ScrTotalDedTax { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrTotalSATax object
		/// </summary>
		public double? Rpt1ScrTotalSATax { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrTotalTax object
		/// </summary>
		public double? Rpt1ScrTotalTax { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrMiscAmt object
		/// </summary>
		public double? Rpt2ScrMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrTotalDedTax object
		/// </summary>
		public double? Rpt2ScrTotalDedTax { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrTotalSATax object
		/// </summary>
		public double? Rpt2ScrTotalSATax { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrTotalTax object
		/// </summary>
		public double? Rpt2ScrTotalTax { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrMiscAmt object
		/// </summary>
		public double? Rpt3ScrMiscAmt { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrTotalDedTax object
		/// </summary>
		public double? Rpt3ScrTotalDedTax { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrTotalSATax object
		/// </summary>
		public double? Rpt3ScrTotalSATax { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrTotalTax object
		/// </summary>
		public double? Rpt3ScrTotalTax { get; set; } 
	
		/// <summary> 
		/// ScrDocMiscAmt object
		/// </summary>
		public double? ScrDocMiscAmt { get; set; } 
	
		/// <summary> 
		/// ScrMiscAmt object
		/// </summary>
		public double? ScrMiscAmt { get; set; } 
	
		/// <summary> 
		/// ScrTotalDedTax object
		/// </summary>
		public double? ScrTotalDedTax { get; set; } 
	
		/// <summary> 
		/// ScrTotalSATax object
		/// </summary>
		public double? ScrTotalSATax { get; set; } 
	
		/// <summary> 
		/// ScrTotalTax object
		/// </summary>
		public double? ScrTotalTax { get; set; } 
	
		/// <summary> 
		/// Selected object
		/// </summary>
		public bool? Selected { get; set; } 
	
		/// <summary> 
		/// BaseCurrSymbol object
		/// </summary>
		public string BaseCurrSymbol { get; set; } 
	
		/// <summary> 
		/// BitFlag object
		/// </summary>
		[JsonProperty("BitFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? BitFlag { get; set; } 
	
		/// <summary> 
		/// InvoiceNumDescription object
		/// </summary>
		public string InvoiceNumDescription { get; set; } 
	
		/// <summary> 
		/// MiscCodeLCCurrencyCode object
		/// </summary>
		public string MiscCodeLCCurrencyCode { get; set; } 
	
		/// <summary> 
		/// MiscCodeLCDisburseMethod object
		/// </summary>
		public string MiscCodeLCDisburseMethod { get; set; } 
	
		/// <summary> 
		/// MiscCodeDescription object
		/// </summary>
		public string MiscCodeDescription { get; set; } 
	
		/// <summary> 
		/// MiscCodeLCAmount object
		/// </summary>
		public double? MiscCodeLCAmount { get; set; } 
	
		/// <summary> 
		/// POLineVenPartNum object
		/// </summary>
		public string POLineVenPartNum { get; set; } 
	
		/// <summary> 
		/// POLineLineDesc object
		/// </summary>
		public string POLineLineDesc { get; set; } 
	
		/// <summary> 
		/// POLinePartNum object
		/// </summary>
		public string POLinePartNum { get; set; } 
	
		/// <summary> 
		/// TaxCatIDDescription object
		/// </summary>
		public string TaxCatIDDescription { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress3 object
		/// </summary>
		public string VendorNumAddress3 { get; set; } 
	
		/// <summary> 
		/// VendorNumState object
		/// </summary>
		public string VendorNumState { get; set; } 
	
		/// <summary> 
		/// VendorNumZIP object
		/// </summary>
		public string VendorNumZIP { get; set; } 
	
		/// <summary> 
		/// VendorNumDefaultFOB object
		/// </summary>
		public string VendorNumDefaultFOB { get; set; } 
	
		/// <summary> 
		/// VendorNumCurrencyCode object
		/// </summary>
		public string VendorNumCurrencyCode { get; set; } 
	
		/// <summary> 
		/// VendorNumTermsCode object
		/// </summary>
		public string VendorNumTermsCode { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress2 object
		/// </summary>
		public string VendorNumAddress2 { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress1 object
		/// </summary>
		public string VendorNumAddress1 { get; set; } 
	
		/// <summary> 
		/// VendorNumCity object
		/// </summary>
		public string VendorNumCity { get; set; } 
	
		/// <summary> 
		/// VendorNumName object
		/// </summary>
		public string VendorNumName { get; set; } 
	
		/// <summary> 
		/// VendorNumVendorID object
		/// </summary>
		public string VendorNumVendorID { get; set; } 
	
		/// <summary> 
		/// VendorNumCountry object
		/// </summary>
		public string VendorNumCountry { get; set; } 
	
		/// <summary> 
		/// RowMod object
		/// </summary>
		[JsonProperty("RowMod", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RowMod { get; set; } 
	

		/// <summary>
		/// Serialize this instance to a json string
		/// </summary>
		/// <returns>The serialized string</returns>
		public string ToJson() {
			return JsonConvert.SerializeObject(this, new JsonSerializerSettings());}
		
		/// <summary>
		/// Deserialize a json string into the given type/instance
		/// </summary>
		/// <param name="data"></param>
		public static APInvMscRow FromJson(string data) {
			return JsonConvert.DeserializeObject<APInvMscRow>(data, new JsonSerializerSettings());
		}
	}
}
