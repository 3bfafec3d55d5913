using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc
{
    #region Classes

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadRow> Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceiptDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ReceiptDate { get; set; }

        [Newtonsoft.Json.JsonProperty("EntryPerson", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EntryPerson { get; set; }

        [Newtonsoft.Json.JsonProperty("SaveForInvoicing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SaveForInvoicing { get; set; }

        [Newtonsoft.Json.JsonProperty("Invoiced", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Invoiced { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceiptComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReceiptComment { get; set; }

        [Newtonsoft.Json.JsonProperty("ReceivePerson", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReceivePerson { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode { get; set; }

        [Newtonsoft.Json.JsonProperty("EntryDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? EntryDate { get; set; }

        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }

        [Newtonsoft.Json.JsonProperty("PONum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PONum { get; set; }

        [Newtonsoft.Json.JsonProperty("LCReference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCReference { get; set; }

        [Newtonsoft.Json.JsonProperty("LCComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCComment { get; set; }

        [Newtonsoft.Json.JsonProperty("LandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("LegalNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("LCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("ICLinked", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ICLinked { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbVendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GlbVendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbPurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbPurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbPackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbPackSlip { get; set; }

        [Newtonsoft.Json.JsonProperty("ContainerID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ContainerID { get; set; }

        [Newtonsoft.Json.JsonProperty("Weight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Weight { get; set; }

        [Newtonsoft.Json.JsonProperty("LCDisburseMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCDisburseMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoReceipt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoReceipt { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoTranType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AutoTranType { get; set; }

        [Newtonsoft.Json.JsonProperty("POType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string POType { get; set; }

        [Newtonsoft.Json.JsonProperty("AutoTranID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AutoTranID { get; set; }

        [Newtonsoft.Json.JsonProperty("WeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("UpliftPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? UpliftPercent { get; set; }

        [Newtonsoft.Json.JsonProperty("SpecDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SpecDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AppliedLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LCDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LCIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ApplyToLC", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ApplyToLC { get; set; }

        [Newtonsoft.Json.JsonProperty("Received", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Received { get; set; }

        [Newtonsoft.Json.JsonProperty("ArrivedDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ArrivedDate { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedRcptLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AppliedRcptLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("LCUpliftIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LCUpliftIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("AppliedLCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AppliedLCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("TranDocTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TranDocTypeID { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ImportNum { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportedFrom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ImportedFrom { get; set; }

        [Newtonsoft.Json.JsonProperty("ImportedFromDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ImportedFromDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("GrossWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? GrossWeight { get; set; }

        [Newtonsoft.Json.JsonProperty("GrossWeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrossWeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChangedBy { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangeDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ChangeDate { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRegionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCode { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? TaxPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? TaxRateDate { get; set; }

        [Newtonsoft.Json.JsonProperty("InPrice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("HdrTaxNoUpdt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HdrTaxNoUpdt { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRateGrpCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRateGrpCode { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxesCalculated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TaxesCalculated { get; set; }

        [Newtonsoft.Json.JsonProperty("InAppliedLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InAppliedLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("InAppliedLCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InAppliedLCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("InAppliedRcptLCAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InAppliedRcptLCAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("InLandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InLandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("InLCDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InLCDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("InLCIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InLCIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("InLCUpliftIndCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InLCUpliftIndCost { get; set; }

        [Newtonsoft.Json.JsonProperty("InLCVariance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InLCVariance { get; set; }

        [Newtonsoft.Json.JsonProperty("InSpecDutyAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InSpecDutyAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("AllowLCUpdate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowLCUpdate { get; set; }

        [Newtonsoft.Json.JsonProperty("AllowUplift", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowUplift { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("DispLandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DispLandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("EshReceived", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EshReceived { get; set; }

        [Newtonsoft.Json.JsonProperty("IntQueID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? IntQueID { get; set; }

        [Newtonsoft.Json.JsonProperty("LCMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LCMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("LegalNumberMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalNumberMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("OrigLandedCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OrigLandedCost { get; set; }

        [Newtonsoft.Json.JsonProperty("PartialReceipt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartialReceipt { get; set; }

        [Newtonsoft.Json.JsonProperty("POLine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? POLine { get; set; }

        [Newtonsoft.Json.JsonProperty("PORel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PORel { get; set; }

        [Newtonsoft.Json.JsonProperty("POTypeDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string POTypeDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotDutiesAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotDutiesAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotGrossWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotGrossWeight { get; set; }

        [Newtonsoft.Json.JsonProperty("TotGrossWeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TotGrossWeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("TotIndirectCostsAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotIndirectCostsAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotLinesAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotLinesAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotSATaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotSATaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TotWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotWeight { get; set; }

        [Newtonsoft.Json.JsonProperty("TotWeightUOM", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TotWeightUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("TotWHTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotWHTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlArvdDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateDtlArvdDate { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlRcptDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateDtlRcptDate { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateDtlRecs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateDtlRecs { get; set; }

        [Newtonsoft.Json.JsonProperty("AddrList", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddrList { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointName { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCountry { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointState { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress3 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress1 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointPrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PurPointPrimPCon { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress2 { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCity { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPointZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointZip { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCodeWebDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCodeWebDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipViaCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRegionCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumState { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumTermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumTermsCode { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumVendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumVendorID { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress2 { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCity { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumDefaultFOB", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumDefaultFOB { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumName { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumZIP", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumZIP { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumCountry { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress3 { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNumAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumAddress1 { get; set; }

        [Newtonsoft.Json.JsonProperty("VrPONumShipToConName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VrPONumShipToConName { get; set; }

        [Newtonsoft.Json.JsonProperty("VrPONumShipName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VrPONumShipName { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadTaxRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadTaxRow> Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadTaxRow
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("PackSlip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PackSlip { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }

        [Newtonsoft.Json.JsonProperty("RateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }

        [Newtonsoft.Json.JsonProperty("ECAcquisitionSeq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ECAcquisitionSeq { get; set; }

        [Newtonsoft.Json.JsonProperty("ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Percent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Percent { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Manual", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Manual { get; set; }

        [Newtonsoft.Json.JsonProperty("CreatedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreatedBy { get; set; }

        [Newtonsoft.Json.JsonProperty("CreatedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreatedOn { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangedBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChangedBy { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ChangedOn { get; set; }

        [Newtonsoft.Json.JsonProperty("ReverseCharge", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ReverseCharge { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("CollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CollectionType { get; set; }

        [Newtonsoft.Json.JsonProperty("Timing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Timing { get; set; }

        [Newtonsoft.Json.JsonProperty("ExemptType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExemptType { get; set; }

        [Newtonsoft.Json.JsonProperty("ExemptPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ExemptPercent { get; set; }

        [Newtonsoft.Json.JsonProperty("ResolutionNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ResolutionNum { get; set; }

        [Newtonsoft.Json.JsonProperty("ResolutionDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ResolutionDate { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxRateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? TaxRateDate { get; set; }

        [Newtonsoft.Json.JsonProperty("DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocDefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3DefTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DefTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocDefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3DefTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DefTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ManAdd", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManAdd { get; set; }

        [Newtonsoft.Json.JsonProperty("DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1DedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2DedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3DedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3DedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("DocFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1FixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2FixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3FixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3FixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("TextCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextCode { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("SummaryOnly", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SummaryOnly { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("BaseCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BaseCurrSymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencySwitch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySwitch { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrSymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("DescCollectionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DescCollectionType { get; set; }

        [Newtonsoft.Json.JsonProperty("EnableSuperGRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableSuperGRate { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocDedTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocDedTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrFixedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrFixedAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrReportableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrReportableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrTaxableAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxableAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrTaxAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrTaxAmtVar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrTaxAmtVar { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("RateCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDtlRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDtlRow> Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvMiscRow
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvMiscRow> Value { get; set; }
    }
    #endregion
}
