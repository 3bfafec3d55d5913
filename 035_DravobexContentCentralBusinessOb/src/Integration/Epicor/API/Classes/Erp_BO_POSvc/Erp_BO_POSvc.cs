namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PODetailRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("OpenLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OpenLine { get; set; }

        [Newtonsoft.Json.JsonProperty("VoidLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? VoidLine { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PONUM { get; set; }

        [Newtonsoft.Json.JsonProperty("POLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? POLine { get; set; }

        [Newtonsoft.Json.JsonProperty("LineDesc", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LineDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("IUM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IUM { get; set; }

        [Newtonsoft.Json.JsonProperty("UnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? UnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("DocUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OrderQty { get; set; }

        [Newtonsoft.Json.JsonProperty("XOrderQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? XOrderQty { get; set; }

        [Newtonsoft.Json.JsonProperty("Taxable", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Taxable { get; set; }

        [Newtonsoft.Json.JsonProperty("PUM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PUM { get; set; }

        [Newtonsoft.Json.JsonProperty("CostPerCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CostPerCode { get; set; }

        [Newtonsoft.Json.JsonProperty("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("VenPartNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VenPartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("CommentText", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CommentText { get; set; }

        [Newtonsoft.Json.JsonProperty("ClassID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassID { get; set; }

        [Newtonsoft.Json.JsonProperty("RevisionNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevisionNum { get; set; }

        [Newtonsoft.Json.JsonProperty("RcvInspectionReq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RcvInspectionReq { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        [Newtonsoft.Json.JsonProperty("AdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("DocAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Confirmed", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Confirmed { get; set; }

        [Newtonsoft.Json.JsonProperty("DateChgReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DateChgReq { get; set; }

        [Newtonsoft.Json.JsonProperty("QtyChgReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? QtyChgReq { get; set; }

        [Newtonsoft.Json.JsonProperty("PartNumChgReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNumChgReq { get; set; }

        [Newtonsoft.Json.JsonProperty("RevisionNumChgReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevisionNumChgReq { get; set; }

        [Newtonsoft.Json.JsonProperty("ConfirmDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ConfirmDate { get; set; }

        [Newtonsoft.Json.JsonProperty("ConfirmVia", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConfirmVia { get; set; }

        [Newtonsoft.Json.JsonProperty("PrcChgReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PrcChgReq { get; set; }

        [Newtonsoft.Json.JsonProperty("PurchCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchCode { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderNum { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderLine { get; set; }

        [Newtonsoft.Json.JsonProperty("Linked", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Linked { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtCompany", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("GlbCompany", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractActive", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ContractActive { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ContractQty { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractDocUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ContractDocUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1AdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1AdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2AdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2AdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3AdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3AdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1UnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1UnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2UnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2UnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3UnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3UnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractQtyUOM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContractQtyUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("BaseQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BaseQty { get; set; }

        [Newtonsoft.Json.JsonProperty("BaseUOM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BaseUOM { get; set; }

        [Newtonsoft.Json.JsonProperty("BTOOrderNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BTOOrderNum { get; set; }

        [Newtonsoft.Json.JsonProperty("BTOOrderLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BTOOrderLine { get; set; }

        [Newtonsoft.Json.JsonProperty("VendorPartOpts", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorPartOpts { get; set; }

        [Newtonsoft.Json.JsonProperty("MfgPartOpts", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgPartOpts { get; set; }

        [Newtonsoft.Json.JsonProperty("SubPartOpts", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubPartOpts { get; set; }

        [Newtonsoft.Json.JsonProperty("MfgNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MfgNum { get; set; }

        [Newtonsoft.Json.JsonProperty("MfgPartNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgPartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("SubPartNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubPartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("SubPartType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubPartType { get; set; }

        [Newtonsoft.Json.JsonProperty("ConfigUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ConfigUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ConfigBaseUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ConfigBaseUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ConvOverRide", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConvOverRide { get; set; }

        [Newtonsoft.Json.JsonProperty("BasePartNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BasePartNum { get; set; }

        [Newtonsoft.Json.JsonProperty("BaseRevisionNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BaseRevisionNum { get; set; }

        [Newtonsoft.Json.JsonProperty("Direction", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Direction { get; set; }

        [Newtonsoft.Json.JsonProperty("Per", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Per { get; set; }

        [Newtonsoft.Json.JsonProperty("MaintainPricingUnits", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MaintainPricingUnits { get; set; }

        [Newtonsoft.Json.JsonProperty("OverrideConversion", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverrideConversion { get; set; }

        [Newtonsoft.Json.JsonProperty("RowsManualFactor", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RowsManualFactor { get; set; }

        [Newtonsoft.Json.JsonProperty("KeepRowsManualFactorTmp", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? KeepRowsManualFactorTmp { get; set; }

        [Newtonsoft.Json.JsonProperty("ShipToSupplierDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ShipToSupplierDate { get; set; }

        [Newtonsoft.Json.JsonProperty("Factor", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Factor { get; set; }

        [Newtonsoft.Json.JsonProperty("PricingQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PricingQty { get; set; }

        [Newtonsoft.Json.JsonProperty("PricingUnitPrice", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PricingUnitPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("UOM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UOM { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("GroupSeq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GroupSeq { get; set; }

        [Newtonsoft.Json.JsonProperty("DocPricingUnitPrice", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocPricingUnitPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("OverridePriceList", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverridePriceList { get; set; }

        [Newtonsoft.Json.JsonProperty("QtyOption", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string QtyOption { get; set; }

        [Newtonsoft.Json.JsonProperty("OrigComment", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OrigComment { get; set; }

        [Newtonsoft.Json.JsonProperty("SmartString", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SmartString { get; set; }

        [Newtonsoft.Json.JsonProperty("SmartStringProcessed", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SmartStringProcessed { get; set; }

        [Newtonsoft.Json.JsonProperty("DueDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? DueDate { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractID", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContractID { get; set; }

        [Newtonsoft.Json.JsonProperty("LinkToContract", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LinkToContract { get; set; }

        [Newtonsoft.Json.JsonProperty("SelCurrPricingUnitPrice", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SelCurrPricingUnitPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangedBy", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChangedBy { get; set; }

        [Newtonsoft.Json.JsonProperty("ChangeDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ChangeDate { get; set; }

        [Newtonsoft.Json.JsonProperty("PCLinkRemoved", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PCLinkRemoved { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCatID", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCatID { get; set; }

        [Newtonsoft.Json.JsonProperty("NoTaxRecalc", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoTaxRecalc { get; set; }

        [Newtonsoft.Json.JsonProperty("InUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("InAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InAdvancePayBal", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InAdvancePayBal { get; set; }

        [Newtonsoft.Json.JsonProperty("InContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InContractUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InContractUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("DocExtCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocExtCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ExtCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ExtCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ExtCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ExtCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ExtCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ExtCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ExtCost { get; set; }

        [Newtonsoft.Json.JsonProperty("DocMiscCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocMiscCost { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MiscCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1MiscCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1MiscCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2MiscCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2MiscCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3MiscCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3MiscCost { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("CommodityCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CommodityCode { get; set; }

        [Newtonsoft.Json.JsonProperty("AllowPORecon", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowPORecon { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcOurQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcOurQty { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcPartPUM", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcPartPUM { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcPurchasingFactor", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcPurchasingFactor { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcPurchasingFactorDirection", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcPurchasingFactorDirection { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcTotalCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcTotalCost { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcTranType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcTranType { get; set; }

        [Newtonsoft.Json.JsonProperty("Configured", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Configured { get; set; }

        [Newtonsoft.Json.JsonProperty("ConsolidatedPO", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConsolidatedPO { get; set; }

        [Newtonsoft.Json.JsonProperty("ContractOrder", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ContractOrder { get; set; }

        [Newtonsoft.Json.JsonProperty("CostPerCodeContract", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CostPerCodeContract { get; set; }

        [Newtonsoft.Json.JsonProperty("CPFactor", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CPFactor { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencySwitch", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySwitch { get; set; }

        [Newtonsoft.Json.JsonProperty("DelPoSug", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DelPoSug { get; set; }

        [Newtonsoft.Json.JsonProperty("DisablePartRevBtn", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisablePartRevBtn { get; set; }

        [Newtonsoft.Json.JsonProperty("DispAcctDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DispAcctDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("DispExpAccount", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DispExpAccount { get; set; }

        [Newtonsoft.Json.JsonProperty("DisplaySymbol", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DisplaySymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("DocDisplaySymbol", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocDisplaySymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("DocScrUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocScrUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("EnableRcvInspectionReq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableRcvInspectionReq { get; set; }

        [Newtonsoft.Json.JsonProperty("ExpChart", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpChart { get; set; }

        [Newtonsoft.Json.JsonProperty("ExpDivision", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpDivision { get; set; }

        [Newtonsoft.Json.JsonProperty("ExpGLDept", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpGLDept { get; set; }

        [Newtonsoft.Json.JsonProperty("FromPOSugChg", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FromPOSugChg { get; set; }

        [Newtonsoft.Json.JsonProperty("LinkedSOConfig", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LinkedSOConfig { get; set; }

        [Newtonsoft.Json.JsonProperty("MultiRel", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MultiRel { get; set; }

        [Newtonsoft.Json.JsonProperty("NonMasterPart", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NonMasterPart { get; set; }

        [Newtonsoft.Json.JsonProperty("OpCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OpCode { get; set; }

        [Newtonsoft.Json.JsonProperty("PartQtyBearing", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartQtyBearing { get; set; }

        [Newtonsoft.Json.JsonProperty("POHeaderApprove", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? POHeaderApprove { get; set; }

        [Newtonsoft.Json.JsonProperty("PORelOneOpenRelease", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PORelOneOpenRelease { get; set; }

        [Newtonsoft.Json.JsonProperty("PriceBrkBTNSensitive", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PriceBrkBTNSensitive { get; set; }

        [Newtonsoft.Json.JsonProperty("RefCodeDesc", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RefCodeDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("RefCodeStatus", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RefCodeStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("ReferenceCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReferenceCode { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1CalcTotalCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1CalcTotalCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2CalcTotalCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2CalcTotalCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3CalcTotalCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3CalcTotalCost { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrUnitCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrUnitCost { get; set; }

        [Newtonsoft.Json.JsonProperty("SetCheveron", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SetCheveron { get; set; }

        [Newtonsoft.Json.JsonProperty("SubAvail", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SubAvail { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateRelRecords", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateRelRecords { get; set; }

        [Newtonsoft.Json.JsonProperty("UpdateRelTaxable", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateRelTaxable { get; set; }

        [Newtonsoft.Json.JsonProperty("VendPurPoint", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendPurPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("AskRefCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AskRefCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcAssemblySeq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CalcAssemblySeq { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcDocTotalCost", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcDocTotalCost { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcDueDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? CalcDueDate { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcJobNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcJobNum { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcJobSeq", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CalcJobSeq { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcJobSeqType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcJobSeqType { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcLeadTime", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CalcLeadTime { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMangCustID", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcMangCustID { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMangCustName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcMangCustName { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMangCustNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CalcMangCustNum { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMfg", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcMfg { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMfgPart", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalcMfgPart { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcMinOrderQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcMinOrderQty { get; set; }

        [Newtonsoft.Json.JsonProperty("CalcVendQty", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CalcVendQty { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("ClassDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClassDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("CommodityCodeDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CommodityCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("GlPurchPurchDesc", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlPurchPurchDesc { get; set; }

        [Newtonsoft.Json.JsonProperty("MfgNumMfgID", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgNumMfgID { get; set; }

        [Newtonsoft.Json.JsonProperty("MfgNumName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MfgNumName { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUMCurrencyCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PONUMCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUMOrderDate", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? PONUMOrderDate { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUMInPrice", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PONUMInPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUMShipName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PONUMShipName { get; set; }

        [Newtonsoft.Json.JsonProperty("PONUMShipToConName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PONUMShipToConName { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxCatIDDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCatIDDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("Character01", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Character01 { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PODetailRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PODetailRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfPOHeadMiscRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<POHeadMiscRow> Value { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfPOHeadMiscRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfPOHeadMiscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class POHeadMiscRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("PONum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PONum { get; set; }

        [Newtonsoft.Json.JsonProperty("POLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? POLine { get; set; }

        [Newtonsoft.Json.JsonProperty("SeqNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SeqNum { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCode { get; set; }

        [Newtonsoft.Json.JsonProperty("Description", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Taxable", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Taxable { get; set; }

        [Newtonsoft.Json.JsonProperty("InvoicedAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InvoicedAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInvoicedAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInvoicedAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderNum { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderLine", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderLine { get; set; }

        [Newtonsoft.Json.JsonProperty("OrderSeqNum", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderSeqNum { get; set; }

        [Newtonsoft.Json.JsonProperty("Linked", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Linked { get; set; }

        [Newtonsoft.Json.JsonProperty("ExtCompany", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExtCompany { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InvoicedAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InvoicedAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InvoicedAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InvoicedAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InvoicedAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InvoicedAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1MiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1MiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2MiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2MiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3MiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3MiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Percentage", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Percentage { get; set; }

        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("InMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("InInvoiceAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InInvoiceAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("DocInInvoiceAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocInInvoiceAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1InInvoiceAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1InInvoiceAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2InInvoiceAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2InInvoiceAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3InInvoiceAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3InInvoiceAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("NoTaxRecalc", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoTaxRecalc { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencySwitch", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySwitch { get; set; }

        [Newtonsoft.Json.JsonProperty("CurrencySymbol", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencySymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("DocCurrencySymbol", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocCurrencySymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("POHeaderApprove", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? POHeaderApprove { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1ScrMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1ScrMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2ScrMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2ScrMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3ScrMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3ScrMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrDocMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrDocMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("ScrMiscAmt", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScrMiscAmt { get; set; }

        [Newtonsoft.Json.JsonProperty("TaxIDDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxIDDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("DocTotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DocTotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt1TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt1TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt2TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt2TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("Rpt3TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Rpt3TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalDedTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalDedTax { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalSATax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalSATax { get; set; }

        [Newtonsoft.Json.JsonProperty("TotalTax", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalTax { get; set; }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCodeTaxCatID", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCodeTaxCatID { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCodeLCAmount", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MiscCodeLCAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCodeLCCurrencyCode", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCodeLCCurrencyCode { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCodeLCDisburseMethod", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCodeLCDisburseMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("MiscCodeDescription", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscCodeDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("PONumInPrice", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PONumInPrice { get; set; }

        [Newtonsoft.Json.JsonProperty("PONumShipToConName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PONumShipToConName { get; set; }

        [Newtonsoft.Json.JsonProperty("PONumShipName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PONumShipName { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static POHeadMiscRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<POHeadMiscRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataSetResponseOfListOfPOHeaderMiscTaxRow 
    {
        [Newtonsoft.Json.JsonProperty("odata.metadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<POHeaderMiscTaxRow> Value { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ODataSetResponseOfListOfPOHeaderMiscTaxRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ODataSetResponseOfListOfPOHeaderMiscTaxRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

}
