namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SelectedSerialNumbersRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        public string SerialNumber { get; set; }
    
        public bool? Scrapped { get; set; }
    
        public string ScrappedReasonCode { get; set; }
    
        public bool? Voided { get; set; }
    
        public string Reference { get; set; }
    
        public string ReasonCodeType { get; set; }
    
        public string ReasonCodeDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }
    
        public string SNPrefix { get; set; }
    
        public string SNBaseNumber { get; set; }
    
        public System.Guid? SourceRowID { get; set; }
    
        public string TransType { get; set; }
    
        public bool? PassedInspection { get; set; }
    
        public bool? Deselected { get; set; }
    
        public string KitWhseList { get; set; }
    
        public string RawSerialNum { get; set; }
    
        public int? KBLbrAction { get; set; }
    
        public string KBLbrActionDesc { get; set; }
    
        public bool? PreventDeselect { get; set; }
    
        public string XRefPartNum { get; set; }
    
        public string XRefPartType { get; set; }
    
        public bool? PreDeselected { get; set; }
    
        public string PoLinkValues { get; set; }
    
        public string SNMask { get; set; }
    
        public bool? NotSavedToDB { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    }
}
