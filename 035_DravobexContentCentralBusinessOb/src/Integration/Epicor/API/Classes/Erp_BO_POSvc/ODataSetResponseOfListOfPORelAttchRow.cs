namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc {
    using Newtonsoft.Json;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfPORelAttchRow
    {
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<PORelAttchRow> Value { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfPORelAttchRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfPORelAttchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
