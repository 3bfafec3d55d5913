using System;
using EpicorRestAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{/// <summary> 
	/// This class is to store an AP Invoice job row
	/// </summary> 
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class APInvJobRow{
	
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
		/// JobNum object
		/// </summary>
		public string JobNum { get; set; } 
	
		/// <summary> 
		/// AssemblySeq object
		/// </summary>
		public int? AssemblySeq { get; set; } 
	
		/// <summary> 
		/// MtlSeq object
		/// </summary>
		public int? MtlSeq { get; set; } 
	
		/// <summary> 
		/// ExtCost object
		/// </summary>
		public double? ExtCost { get; set; } 
	
		/// <summary> 
		/// Rpt1ExtCost object
		/// </summary>
		public double? Rpt1ExtCost { get; set; } 
	
		/// <summary> 
		/// Rpt2ExtCost object
		/// </summary>
		public double? Rpt2ExtCost { get; set; } 
	
		/// <summary> 
		/// Rpt3ExtCost object
		/// </summary>
		public double? Rpt3ExtCost { get; set; } 
	
		/// <summary> 
		/// DocExtCost object
		/// </summary>
		public double? DocExtCost { get; set; } 
	
		/// <summary> 
		/// ProjectID object
		/// </summary>
		[JsonProperty("ProjectID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ProjectID { get; set; } 
	
		/// <summary> 
		/// PhaseID object
		/// </summary>
		public string PhaseID { get; set; } 
	
		/// <summary> 
		/// MiscCode object
		/// </summary>
		[JsonProperty("MiscCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string MiscCode { get; set; } 
	
		/// <summary> 
		/// ProjProcessed object
		/// </summary>
		public bool? ProjProcessed { get; set; } 
	
		/// <summary> 
		/// AsOfDate object
		/// </summary>
		public DateTimeOffset? AsOfDate { get; set; } 
	
		/// <summary> 
		/// AsOfSeq object
		/// </summary>
		public int? AsOfSeq { get; set; } 
	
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
		/// EmpID object
		/// </summary>
		[JsonProperty("EmpID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string EmpID { get; set; } 
	
		/// <summary> 
		/// EmpExpenseNum object
		/// </summary>
		public int? EmpExpenseNum { get; set; } 
	
		/// <summary> 
		/// PartTranSysRowID object
		/// </summary>
		public Guid? PartTranSysRowID { get; set; } 
	
		/// <summary> 
		/// AddedJobMtlSeq object
		/// </summary>
		public int? AddedJobMtlSeq { get; set; } 
	
		/// <summary> 
		/// CallLine object
		/// </summary>
		public int? CallLine { get; set; } 
	
		/// <summary> 
		/// CallNum object
		/// </summary>
		public int? CallNum { get; set; } 
	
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
		/// DocScrExtCost object
		/// </summary>
		public double? DocScrExtCost { get; set; } 
	
		/// <summary> 
		/// EnableMaterialComplete object
		/// </summary>
		public bool? EnableMaterialComplete { get; set; } 
	
		/// <summary> 
		/// GroupID object
		/// </summary>
		[JsonProperty("GroupID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string GroupID { get; set; } 
	
		/// <summary> 
		/// JobMtlDescription object
		/// </summary>
		public string JobMtlDescription { get; set; } 
	
		/// <summary> 
		/// JobMtlMiscCodeDesc object
		/// </summary>
		public string JobMtlMiscCodeDesc { get; set; } 
	
		/// <summary> 
		/// JobMtlPartNum object
		/// </summary>
		public string JobMtlPartNum { get; set; } 
	
		/// <summary> 
		/// JobMtlTotalCost object
		/// </summary>
		public double? JobMtlTotalCost { get; set; } 
	
		/// <summary> 
		/// JobMtlUnitCost object
		/// </summary>
		public double? JobMtlUnitCost { get; set; } 
	
		/// <summary> 
		/// JobType object
		/// </summary>
		public string JobType { get; set; } 
	
		/// <summary> 
		/// MaterialComplete object
		/// </summary>
		public bool? MaterialComplete { get; set; } 
	
		/// <summary> 
		/// MtlQuestion object
		/// </summary>
		public string MtlQuestion { get; set; } 
	
		/// <summary> 
		/// PhaseDescription object
		/// </summary>
		public string PhaseDescription { get; set; } 
	
		/// <summary> 
		/// Posted object
		/// </summary>
		public bool? Posted { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrExtCost object
		/// </summary>
		public double? Rpt1ScrExtCost { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrExtCost object
		/// </summary>
		public double? Rpt2ScrExtCost { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrExtCost object
		/// </summary>
		public double? Rpt3ScrExtCost { get; set; } 
	
		/// <summary> 
		/// ScrExtCost object
		/// </summary>
		public double? ScrExtCost { get; set; } 
	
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
		/// JobNumPartDescription object
		/// </summary>
		public string JobNumPartDescription { get; set; } 
	
		/// <summary> 
		/// VendorNumName object
		/// </summary>
		public string VendorNumName { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress1 object
		/// </summary>
		public string VendorNumAddress1 { get; set; } 
	
		/// <summary> 
		/// VendorNumVendorID object
		/// </summary>
		public string VendorNumVendorID { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress2 object
		/// </summary>
		public string VendorNumAddress2 { get; set; } 
	
		/// <summary> 
		/// VendorNumZIP object
		/// </summary>
		public string VendorNumZIP { get; set; } 
	
		/// <summary> 
		/// VendorNumTermsCode object
		/// </summary>
		public string VendorNumTermsCode { get; set; } 
	
		/// <summary> 
		/// VendorNumCurrencyCode object
		/// </summary>
		public string VendorNumCurrencyCode { get; set; } 
	
		/// <summary> 
		/// VendorNumCity object
		/// </summary>
		public string VendorNumCity { get; set; } 
	
		/// <summary> 
		/// VendorNumAddress3 object
		/// </summary>
		public string VendorNumAddress3 { get; set; } 
	
		/// <summary> 
		/// VendorNumDefaultFOB object
		/// </summary>
		public string VendorNumDefaultFOB { get; set; } 
	
		/// <summary> 
		/// VendorNumCountry object
		/// </summary>
		public string VendorNumCountry { get; set; } 
	
		/// <summary> 
		/// VendorNumState object
		/// </summary>
		public string VendorNumState { get; set; } 
	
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
		public static APInvJobRow FromJson(string data) {
			return JsonConvert.DeserializeObject<APInvJobRow>(data, new JsonSerializerSettings());
		}
	}
}
