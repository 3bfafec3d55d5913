namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class LegalNumGenOptsRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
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
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
}
