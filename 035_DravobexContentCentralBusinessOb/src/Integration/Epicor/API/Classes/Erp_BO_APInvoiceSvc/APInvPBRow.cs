using System;
using EpicorRestAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{/// <summary> 
	/// This class is to store an AP Invoice project billing row
	/// </summary> 
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class APInvPBRow{
	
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
		/// RoleCd object
		/// </summary>
		public string RoleCd { get; set; } 
	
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
		/// HoursChg object
		/// </summary>
		public double? HoursChg { get; set; } 
	
		/// <summary> 
		/// MtlChg object
		/// </summary>
		public double? MtlChg { get; set; } 
	
		/// <summary> 
		/// DocMtlChg object
		/// </summary>
		public double? DocMtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt1MtlChg object
		/// </summary>
		public double? Rpt1MtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt2MtlChg object
		/// </summary>
		public double? Rpt2MtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt3MtlChg object
		/// </summary>
		public double? Rpt3MtlChg { get; set; } 
	
		/// <summary> 
		/// InvDtlValue object
		/// </summary>
		public double? InvDtlValue { get; set; } 
	
		/// <summary> 
		/// DocInvDtlValue object
		/// </summary>
		public double? DocInvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt1InvDtlValue object
		/// </summary>
		public double? Rpt1InvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt2InvDtlValue object
		/// </summary>
		public double? Rpt2InvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt3InvDtlValue object
		/// </summary>
		public double? Rpt3InvDtlValue { get; set; } 
	
		/// <summary> 
		/// PBInvNum object
		/// </summary>
		public int? PBInvNum { get; set; } 
	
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
		/// ScrMtlChg object
		/// </summary>
		public double? ScrMtlChg { get; set; } 
	
		/// <summary> 
		/// CurrencyCode object
		/// </summary>
		[JsonProperty("CurrencyCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; } 
	
		/// <summary> 
		/// ScrDocMtlChg object
		/// </summary>
		public double? ScrDocMtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrMtlChg object
		/// </summary>
		public double? Rpt1ScrMtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrMtlChg object
		/// </summary>
		public double? Rpt2ScrMtlChg { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrMtlChg object
		/// </summary>
		public double? Rpt3ScrMtlChg { get; set; } 
	
		/// <summary> 
		/// ScrInvDtlValue object
		/// </summary>
		public double? ScrInvDtlValue { get; set; } 
	
		/// <summary> 
		/// ScrDocInvDtlValue object
		/// </summary>
		public double? ScrDocInvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt1ScrInvDtlValue object
		/// </summary>
		public double? Rpt1ScrInvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt2ScrInvDtlValue object
		/// </summary>
		public double? Rpt2ScrInvDtlValue { get; set; } 
	
		/// <summary> 
		/// Rpt3ScrInvDtlValue object
		/// </summary>
		public double? Rpt3ScrInvDtlValue { get; set; } 
	
		/// <summary> 
		/// CurrencySwitch object
		/// </summary>
		public bool? CurrencySwitch { get; set; } 
	
		/// <summary> 
		/// DebitMemo object
		/// </summary>
		public bool? DebitMemo { get; set; } 
	
		/// <summary> 
		/// GroupID object
		/// </summary>
		[JsonProperty("GroupID", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string GroupID { get; set; } 
	
		/// <summary> 
		/// BitFlag object
		/// </summary>
		[JsonProperty("BitFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? BitFlag { get; set; } 
	
		/// <summary> 
		/// RoleCdRoleDescription object
		/// </summary>
		public string RoleCdRoleDescription { get; set; } 
	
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
		public static APInvPBRow FromJson(string data) {
			return JsonConvert.DeserializeObject<APInvPBRow>(data, new JsonSerializerSettings());
		}
	}
}
