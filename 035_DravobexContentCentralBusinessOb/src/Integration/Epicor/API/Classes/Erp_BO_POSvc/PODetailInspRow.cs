namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// PODetail inspection orders level records..
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PODetailInspRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        public System.Nullable<int> PONUM { get; set; }
        
        public System.Nullable<int> POLine { get; set; }
        
        public System.Nullable<int> PlanSeq { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string InspPlanPartNum { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string InspPlanRevNum { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string SpecID { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string SpecRevNum { get; set; }
        
        /// <summary>
        /// For Concurrency. Every time this row is modified, this value is modified.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
        
        /// <summary>
        /// Specification Header Description.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string SpecHedDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
        
        /// <summary>
        /// This is the description for the selected inspection plan.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(300)]
        public string InspPlanDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        public static PODetailInspRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PODetailInspRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
