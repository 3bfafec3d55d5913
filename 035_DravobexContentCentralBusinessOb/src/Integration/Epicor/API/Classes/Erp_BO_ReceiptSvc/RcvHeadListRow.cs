namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadListRow {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceiptDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> ReceiptDate { get; set; }

        [Newtonsoft.Json.JsonProperty("EntryPerson", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EntryPerson { get; set; }

        [Newtonsoft.Json.JsonProperty("SaveForInvoicing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> SaveForInvoicing { get; set; }

        [Newtonsoft.Json.JsonProperty("Invoiced", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Invoiced { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceiptComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReceiptComment { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceivePerson", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReceivePerson { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode { get; set; }

        [Newtonsoft.Json.JsonProperty("EntryDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> EntryDate { get; set; }

        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }

        [Newtonsoft.Json.JsonProperty("PONum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> PONum { get; set; }

        [Newtonsoft.Json.JsonProperty("LCReference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCReference { get; set; }

        [Newtonsoft.Json.JsonProperty("LCComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCComment { get; set; }

        [Newtonsoft.Json.JsonProperty("LandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> LandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("LegalNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("LCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> LCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("ICLinked", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> ICLinked { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbVendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> GlbVendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbPurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbPurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbPackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbPackSlip { get; set; }

        [Newtonsoft.Json.JsonProperty("ContainerID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> ContainerID { get; set; }

        [Newtonsoft.Json.JsonProperty("Weight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> Weight { get; set; }

        [Newtonsoft.Json.JsonProperty("LCDisburseMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCDisburseMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoReceipt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AutoReceipt { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoTranType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AutoTranType { get; set; }

        [Newtonsoft.Json.JsonProperty("POType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string POType { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoTranID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> AutoTranID { get; set; }

        [Newtonsoft.Json.JsonProperty("WeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("UpliftPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> UpliftPercent { get; set; }

        [Newtonsoft.Json.JsonProperty("SpecDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> SpecDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> AppliedLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> LCDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> LCIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ApplyToLC", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> ApplyToLC { get; set; }

        [Newtonsoft.Json.JsonProperty("Received", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Received { get; set; }

        [Newtonsoft.Json.JsonProperty("ArrivedDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> ArrivedDate { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedRcptLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> AppliedRcptLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCUpliftIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> LCUpliftIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedLCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> AppliedLCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("TranDocTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranDocTypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ImportNum { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportedFrom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> ImportedFrom { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportedFromDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ImportedFromDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("GrossWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> GrossWeight { get; set; }

        [Newtonsoft.Json.JsonProperty("GrossWeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrossWeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("AddrList", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddrList { get; set; }

        [Newtonsoft.Json.JsonProperty("LegalNumberMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumberMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("DispLandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DispLandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("OrigLandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> OrigLandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("POTypeDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string POTypeDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("AllowLCUpdate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AllowLCUpdate { get; set; }

        [Newtonsoft.Json.JsonProperty("AllowUplift", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AllowUplift { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlRecs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> UpdateDtlRecs { get; set; }

        [Newtonsoft.Json.JsonProperty("EshReceived", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EshReceived { get; set; }

        [Newtonsoft.Json.JsonProperty("PartialReceipt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> PartialReceipt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlRcptDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> UpdateDtlRcptDate { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlArvdDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> UpdateDtlArvdDate { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointState { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointPrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> PurPointPrimPCon { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress1 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCity { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCountry { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress3 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress2 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointZip { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointName { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCodeWebDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCodeWebDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumTermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumTermsCode { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCountry { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress1 { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumZIP", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumZIP { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumName { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumDefaultFOB", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumDefaultFOB { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress2 { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumState { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress3 { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCity { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumVendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumVendorID { get; set; }

        [Newtonsoft.Json.JsonProperty("VrPONumShipToConName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VrPONumShipToConName { get; set; }

        [Newtonsoft.Json.JsonProperty("VrPONumShipName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VrPONumShipName { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
}
