namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDtlAttchRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDtlAttchRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvDtlAttchRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public int? PackLine { get; set; }
        
        public int? DrawingSeq { get; set; }
        
        public int? XFileRefNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public System.Guid? ForeignSysRowID { get; set; }
        
        public string DrawDesc { get; set; }
        
        public string FileName { get; set; }
        
        public string PDMDocID { get; set; }
        
        public string DocTypeID { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
}
