namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class SNFormatRow 
    {
        public bool? CheckBox05 { get; set; }

        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }

        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }

        public int? NumberOfDigits { get; set; }
    
        public string SNMask { get; set; }
    
        public string SNBaseDataType { get; set; }
    
        public string SNFormat1 { get; set; }
    
        public bool? LeadingZeroes { get; set; }
    
        public string SNPrefix { get; set; }
    
        public string SNMaskSuffix { get; set; }
    
        public string SNMaskPrefix { get; set; }
    
        public string SNLastUsedSeq { get; set; }
    
        public bool? HasSerialNumbers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
    
        public string PartPricePerCode { get; set; }
    
        public bool? PartTrackLots { get; set; }
    
        public bool? PartTrackSerialNum { get; set; }
    
        public bool? PartTrackDimension { get; set; }
    
        public string PartSalesUM { get; set; }
    
        public string PartIUM { get; set; }
    
        public double? PartSellingFactor { get; set; }
    
        public string PartPartDescription { get; set; }
    
        public int? SerialMaskMaskType { get; set; }
    
        public string SerialMaskMask { get; set; }
    
        public string SerialMaskExample { get; set; }
    
        public string SerialMaskDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
        public bool? CheckBox04 { get; set; }
    
        public double? Number01 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID { get; set; }
    
    }
}
