namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadListRow 
    {
    
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public System.DateTimeOffset? ReceiptDate { get; set; }
        
        public string EntryPerson { get; set; }
        
        public bool? SaveForInvoicing { get; set; }
        
        public bool? Invoiced { get; set; }
        
        public string ReceiptComment { get; set; }
        
        public string ReceivePerson { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ShipViaCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode { get; set; }
        
        public System.DateTimeOffset? EntryDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }
        
        public int? PONum { get; set; }
        
        public string LCReference { get; set; }
        
        public string LCComment { get; set; }
        
        public double? LandedCost { get; set; }
        
        public string LegalNumber { get; set; }
        
        public double? LCVariance { get; set; }
        
        public bool? ICLinked { get; set; }
        
        public string GlbCompany { get; set; }
        
        public int? GlbVendorNum { get; set; }
        
        public string GlbPurPoint { get; set; }
        
        public string GlbPackSlip { get; set; }
        
        public int? ContainerID { get; set; }
        
        public double? Weight { get; set; }
        
        public string LCDisburseMethod { get; set; }
        
        public bool? AutoReceipt { get; set; }
        
        public string AutoTranType { get; set; }
        
        public string POType { get; set; }
        
        public int? AutoTranID { get; set; }
        
        public string WeightUOM { get; set; }
        
        public double? UpliftPercent { get; set; }
        
        public double? SpecDutyAmt { get; set; }
        
        public double? AppliedLCAmt { get; set; }
        
        public double? LCDutyAmt { get; set; }
        
        public double? LCIndCost { get; set; }
        
        public bool? ApplyToLC { get; set; }
        
        public bool? Received { get; set; }
        
        public System.DateTimeOffset? ArrivedDate { get; set; }
        
        public double? AppliedRcptLCAmt { get; set; }
        
        public double? LCUpliftIndCost { get; set; }
        
        public double? AppliedLCVariance { get; set; }
        
        public string TranDocTypeID { get; set; }
        
        public string ImportNum { get; set; }
        
        public int? ImportedFrom { get; set; }
        
        public string ImportedFromDesc { get; set; }
        
        public double? GrossWeight { get; set; }
        
        public string GrossWeightUOM { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public string AddrList { get; set; }
        
        public string LegalNumberMessage { get; set; }
        
        public double? DispLandedCost { get; set; }
        
        public double? OrigLandedCost { get; set; }
        
        public string POTypeDesc { get; set; }
        
        public bool? AllowLCUpdate { get; set; }
        
        public bool? AllowUplift { get; set; }
        
        public bool? UpdateDtlRecs { get; set; }
        
        public bool? EshReceived { get; set; }
        
        public bool? PartialReceipt { get; set; }
        
        public string LCMessage { get; set; }
        
        public bool? UpdateDtlRcptDate { get; set; }
        
        public bool? UpdateDtlArvdDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointState { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointPrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PurPointPrimPCon { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress1 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCity { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCountry { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress3 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress2 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointZip { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointName { get; set; }
        
        public string ShipViaCodeDescription { get; set; }
        
        public string ShipViaCodeWebDesc { get; set; }
        
        public string VendorNumTermsCode { get; set; }
        
        public string VendorNumCountry { get; set; }
        
        public string VendorNumAddress1 { get; set; }
        
        public string VendorNumZIP { get; set; }
        
        public string VendorNumCurrencyCode { get; set; }
        
        public string VendorNumName { get; set; }
        
        public string VendorNumDefaultFOB { get; set; }
        
        public string VendorNumAddress2 { get; set; }
        
        public string VendorNumState { get; set; }
        
        public string VendorNumAddress3 { get; set; }
        
        public string VendorNumCity { get; set; }
        
        public string VendorNumVendorID { get; set; }
        
        public string VrPONumShipToConName { get; set; }
        
        public string VrPONumShipName { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }

}
