    #pragma warning disable 1591

    namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_TermsSvc
    {
        using System = global::System;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        [System.ComponentModel.DataAnnotations.MetadataTypeAttribute(typeof(TermsRow.TermsRowMetadata))]
        public class TermsRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            [Newtonsoft.Json.JsonProperty("TermsCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string TermsCode { get; set; }
        
            public bool? SysDefault { get; set; }
        
            public string TermsType { get; set; }
        
            public string Description { get; set; }
        
            public int? NumberOfPayments { get; set; }
        
            public int? NumberOfDays { get; set; }
        
            public int? MinimumDays { get; set; }
        
            public int? DueOnDay { get; set; }
        
            public int? NumberOfMonths { get; set; }
        
            public string DiscountType { get; set; }
        
            public bool? PartPayment { get; set; }
        
            public bool? ReqLOC { get; set; }
        
            public bool? GlobalTerms { get; set; }
        
            [Newtonsoft.Json.JsonProperty("GlobalLock", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public bool? GlobalLock { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public long? SysRevID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            public bool? COIFRSCalculation { get; set; }
        
            public int? COIFRSNumberOfPeriods { get; set; }
        
            public bool? SystemDefault { get; set; }
        
            public int? MonthlyDueDay { get; set; }
        
            public int? MonthlyOffset { get; set; }
        
            public int? NonMonthlyDueDay { get; set; }
        
            public bool? IsDefault { get; set; }
        
            public string MtlLangId { get; set; }
        
            public string MtlLangDesc { get; set; }
        
            public string MtlDescription { get; set; }
        
            [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public int? BitFlag { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static TermsRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<TermsRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }

            [System.ComponentModel.DisplayName("Terms")]
            private sealed class TermsRowMetadata 
            {
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfTermsRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<TermsRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfTermsRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfTermsRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfLangDescRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<LangDescRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfLangDescRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfLangDescRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class LangDescRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            public string TableName { get; set; }
        
            [Newtonsoft.Json.JsonProperty("LangNameID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string LangNameID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("Key1", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Key1 { get; set; }
        
            [Newtonsoft.Json.JsonProperty("Key2", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Key2 { get; set; }
        
            [Newtonsoft.Json.JsonProperty("Key3", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Key3 { get; set; }
        
            public string Description { get; set; }
        
            public bool? GlobalLangDesc { get; set; }
        
            [Newtonsoft.Json.JsonProperty("GlobalLock", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public bool? GlobalLock { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public long? SysRevID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public int? BitFlag { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static LangDescRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<LangDescRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfTermsDtlRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<TermsDtlRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfTermsDtlRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfTermsDtlRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class TermsDtlRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            [Newtonsoft.Json.JsonProperty("TermsCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string TermsCode { get; set; }
        
            public int? TermsSeq { get; set; }
        
            public int? DueOnDay { get; set; }
        
            public double? DiscountPercent { get; set; }
        
            public double? NumberOfMonths { get; set; }
        
            public double? NumberOfDays { get; set; }
        
            public int? MinimumDays { get; set; }
        
            public bool? GlobalTermsDtl { get; set; }
        
            [Newtonsoft.Json.JsonProperty("GlobalLock", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public bool? GlobalLock { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public long? SysRevID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public int? BitFlag { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static TermsDtlRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<TermsDtlRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfTermsSchedRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<TermsSchedRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfTermsSchedRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfTermsSchedRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
    }

    #pragma warning restore 1591
