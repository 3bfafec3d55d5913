using EpicorRestAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{/// <summary> 
	/// OData response holding a list of AP Invoice project billing rows
	/// </summary> 
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
	public class ODataSetResponseOfListOfAPInvPBRow{
	
		/// <summary> 
		/// odata.metadata object
		/// </summary>
		[JsonProperty("odata.metadata", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OdataMetadata { get; set; } 
	
		/// <summary> 
		/// value object
		/// </summary>
		[JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.ICollection<APInvPBRow> Value { get; set; } 
	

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
		public static ODataSetResponseOfListOfAPInvPBRow FromJson(string data) {
			return JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvPBRow>(data, new JsonSerializerSettings());
		}
	}
}
