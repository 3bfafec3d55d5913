
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PODetailAttchRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        public int? PONUM { get; set; }

        public int? POLine { get; set; }

        public int? DrawingSeq { get; set; }

        public int? XFileRefNum { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public System.Guid? ForeignSysRowID { get; set; }

        public string DrawDesc { get; set; }

        public string FileName { get; set; }

        public string PDMDocID { get; set; }

        public string DocTypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static PODetailAttchRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PODetailAttchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
