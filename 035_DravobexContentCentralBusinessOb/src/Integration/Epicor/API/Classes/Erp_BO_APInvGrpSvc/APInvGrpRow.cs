namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvGrpSvc {
    using System = global::System;

    /// <summary>
    /// APInvGrp
    /// </summary>
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(APInvGrpRow.APInvGrpRowMetadata))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvGrpRow {

        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        public string CreatedBy { get; set; }

        public int? FiscalYear { get; set; }

        public int? FiscalPeriod { get; set; }

        public string ActiveUserID { get; set; }

        public string PostErrorLog { get; set; }

        public bool? PostInProcess { get; set; }

        public System.DateTimeOffset? ApplyDate { get; set; }

        public string FiscalYearSuffix { get; set; }

        public string FiscalCalendarID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        public bool? IsBOE { get; set; }

        public double? BaseTotal { get; set; }

        public string DispPostErrorLog { get; set; }

        public bool? GenLegalNumsEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static APInvGrpRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvGrpRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

        [System.ComponentModel.DisplayName("AP Invoice Groups")]
        private sealed class APInvGrpRowMetadata {

        }
    }
}
