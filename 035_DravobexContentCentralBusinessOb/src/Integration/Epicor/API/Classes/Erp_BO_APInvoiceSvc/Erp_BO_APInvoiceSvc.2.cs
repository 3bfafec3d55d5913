    #pragma warning disable 1591

    namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
    {
        using System = global::System;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfSupplierXRefRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<SupplierXRefRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfSupplierXRefRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfSupplierXRefRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class SupplierXRefRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            public string MfgID { get; set; }
        
            public string MfgName { get; set; }
        
            public int? MfgNum { get; set; }
        
            public string MfgPartNum { get; set; }
        
            [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string PartNum { get; set; }
        
            public bool? POReference { get; set; }
        
            public bool? Receipt { get; set; }
        
            public int? VendNum { get; set; }
        
            public string VendPartNum { get; set; }
        
            public bool? Invoice { get; set; }
        
            public int? RcvXRefNum { get; set; }
        
            public bool? Inspected { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static SupplierXRefRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<SupplierXRefRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfTaxConnectStatusRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<TaxConnectStatusRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfTaxConnectStatusRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfTaxConnectStatusRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class TaxConnectStatusRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            public bool? ETCOffline { get; set; }
        
            public string ErrorMessage { get; set; }
        
            public bool? TCStatus { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static TaxConnectStatusRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<TaxConnectStatusRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class ODataSetResponseOfListOfAPInvHedListRow 
        {
            [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string OdataMetadata { get; set; }
        
            [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Collections.Generic.ICollection<APInvHedListRow> Value { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static ODataSetResponseOfListOfAPInvHedListRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfAPInvHedListRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
        public class APInvHedListRow 
        {
            [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Company { get; set; }
        
            public bool? OpenPayable { get; set; }
        
            [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public int? VendorNum { get; set; }
        
            [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string InvoiceNum { get; set; }
        
            public bool? DebitMemo { get; set; }
        
            public System.DateTimeOffset? InvoiceDate { get; set; }
        
            public double? TaxAmt { get; set; }
        
            public System.DateTimeOffset? DueDate { get; set; }
        
            [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string GroupID { get; set; }
        
            public bool? Posted { get; set; }
        
            public int? FiscalYear { get; set; }
        
            public int? FiscalPeriod { get; set; }
        
            public string InvoiceRef { get; set; }
        
            public double? InvoiceAmt { get; set; }
        
            public double? DocInvoiceAmt { get; set; }
        
            public bool? InvoiceHeld { get; set; }
        
            [Newtonsoft.Json.JsonProperty("PayHold", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public bool? PayHold { get; set; }
        
            public string Description { get; set; }
        
            [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string CurrencyCode { get; set; }
        
            public string LegalNumber { get; set; }
        
            [Newtonsoft.Json.JsonProperty("CPay", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public bool? CPay { get; set; }
        
            public double? CPayInvoiceBal { get; set; }
        
            public double? CPayDocInvoiceBal { get; set; }
        
            public System.DateTimeOffset? ApplyDate { get; set; }
        
            public string FiscalYearSuffix { get; set; }
        
            public string FiscalCalendarID { get; set; }
        
            public bool? CorrectionInv { get; set; }
        
            public bool? PrePayment { get; set; }
        
            public string APLOCID { get; set; }
        
            public string TranDocTypeID { get; set; }
        
            [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public System.Guid? SysRowID { get; set; }
        
            public int? TWDeclareYear { get; set; }
        
            public int? TWDeclarePeriod { get; set; }
        
            public string InvoiceType { get; set; }
        
            public string PLInvoiceReference { get; set; }
        
            public double? ScrInvoiceVendorAmt { get; set; }
        
            public double? ScrDocInvoiceVendorAmt { get; set; }
        
            public double? ScrInvoiceAmt { get; set; }
        
            public double? ScrDocInvoiceAmt { get; set; }
        
            public double? ScrInvoiceBal { get; set; }
        
            public double? ScrDocInvoiceBal { get; set; }
        
            public double? ScrUnpostedBal { get; set; }
        
            public double? ScrDocUnpostedBal { get; set; }
        
            public double? InvoiceVariance { get; set; }
        
            public double? DocInvoiceVariance { get; set; }
        
            public bool? CPayOpenPayable { get; set; }
        
            public string VendorNumName { get; set; }
        
            public string VendorNumVendorID { get; set; }
        
            public string TranDocTypeDescription { get; set; }
        
            public double? Rpt1ScrInvoiceAmt { get; set; }
        
            public double? Rpt2ScrInvoiceAmt { get; set; }
        
            public double? Rpt3ScrInvoiceAmt { get; set; }
        
            public double? Rpt1InvoiceVariance { get; set; }
        
            public double? Rpt2InvoiceVariance { get; set; }
        
            public double? Rpt3InvoiceVariance { get; set; }
        
            public double? Rpt1ScrInvoiceVendorAmt { get; set; }
        
            public double? Rpt2ScrInvoiceVendorAmt { get; set; }
        
            public double? Rpt3ScrInvoiceVendorAmt { get; set; }
        
            [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string RowMod { get; set; }
        
            public string ToJson() 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
            }
        
            public static APInvHedListRow FromJson(string data)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvHedListRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
            }
        }
    }

    #pragma warning restore 1591
