namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SupplierXRefRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        public string MfgID { get; set; }
    
        public string MfgName { get; set; }
    
        public int? MfgNum { get; set; }
    
        public string MfgPartNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        public bool? POReference { get; set; }
    
        public bool? Receipt { get; set; }
    
        public int? VendNum { get; set; }
    
        public string VendPartNum { get; set; }
    
        public bool? Invoice { get; set; }
    
        public int? RcvXRefNum { get; set; }
    
        public bool? Inspected { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
}
