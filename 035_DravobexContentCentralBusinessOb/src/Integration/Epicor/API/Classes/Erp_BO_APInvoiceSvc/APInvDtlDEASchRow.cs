namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class APInvDtlDEASchRow 
    {
    
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> InvoiceLine { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AmortSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> AmortSeq { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalCalendarID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FiscalCalendarID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> FiscalYear { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalYearSuffix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FiscalYearSuffix { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FiscalPeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> FiscalPeriod { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AmortDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> AmortDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AmortPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> AmortPercent { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> AmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1AmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt1AmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2AmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt2AmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3AmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt3AmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocAmortAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocAmortAmount { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Hold", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Hold { get; set; }
    
        [Newtonsoft.Json.JsonProperty("HoldReasonCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HoldReasonCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("HoldText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HoldText { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Posted", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Posted { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PostedDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> PostedDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TranDocTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranDocTypeID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LegalNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DspAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DspAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DocDspAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DocDspAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt1DspAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt1DspAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt2DspAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt2DspAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rpt3DspAmortAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Rpt3DspAmortAmt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvDtlDEASchRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvDtlDEASchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
