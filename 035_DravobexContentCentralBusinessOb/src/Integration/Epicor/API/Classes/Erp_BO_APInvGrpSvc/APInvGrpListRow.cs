namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvGrpSvc {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvGrpListRow {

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

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static APInvGrpListRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvGrpListRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
