#pragma warning disable // Disable all warnings

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc
{
	using System = global::System;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
	[System.ComponentModel.DataAnnotations.MetadataType(typeof(RcvDtlRow.RcvDtlRowMetadata))]
	public class RcvDtlRow
	{
		
		[Newtonsoft.Json.JsonPropertyAttribute("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Company { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? VendorNum { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPoint { get; set; }
		
		public string PackSlip { get; set; }
		
		public int? PackLine { get; set; }
		
		public bool? Invoiced { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string InvoiceNum { get; set; }
		
		public int? InvoiceLine { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PartNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PartNum { get; set; }
		
		public string WareHouseCode { get; set; }
		
		public string BinNum { get; set; }
		
		public double? OurQty { get; set; }
		
		public string IUM { get; set; }
		
		public double? OurUnitCost { get; set; }
		
		public string JobNum { get; set; }
		
		public int? AssemblySeq { get; set; }
		
		public string JobSeqType { get; set; }
		
		public int? JobSeq { get; set; }
		
		public int? PONum { get; set; }
		
		public int? POLine { get; set; }
		
		public int? PORelNum { get; set; }
		
		public string TranReference { get; set; }
		
		public string PartDescription { get; set; }
		
		public string RevisionNum { get; set; }
		
		public double? VendorQty { get; set; }
		
		public double? VendorUnitCost { get; set; }
		
		public string ReceiptType { get; set; }
		
		public string ReceivedTo { get; set; }
		
		public bool? ReceivedComplete { get; set; }
		
		public bool? IssuedComplete { get; set; }
		
		public string PUM { get; set; }
		
		public string VenPartNum { get; set; }
		
		public string CostPerCode { get; set; }
		
		public string LotNum { get; set; }
		
		public int? NumLabels { get; set; }
		
		public string DimCode { get; set; }
		
		public string DUM { get; set; }
		
		public double? DimConvFactor { get; set; }
		
		public bool? InspectionReq { get; set; }
		
		public bool? InspectionPending { get; set; }
		
		public string InspectorID { get; set; }
		
		public string InspectedBy { get; set; }
		
		public System.DateTimeOffset? InspectedDate { get; set; }
		
		public int? InspectedTime { get; set; }
		
		public double? PassedQty { get; set; }
		
		public double? FailedQty { get; set; }
		
		public System.DateTimeOffset? ReceiptDate { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("ReasonCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string ReasonCode { get; set; }
		
		public double? TotCostVariance { get; set; }
		
		public double? Weight { get; set; }
		
		public string WeightUOM { get; set; }
		
		public bool? NonConformnce { get; set; }
		
		public double? MtlBurRate { get; set; }
		
		public double? OurMtlBurUnitCost { get; set; }
		
		public string RefType { get; set; }
		
		public string RefCode { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurchCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurchCode { get; set; }
		
		public bool? LCFlag { get; set; }
		
		public string GlbCompany { get; set; }
		
		public int? GlbVendorNum { get; set; }
		
		public string GlbPurPoint { get; set; }
		
		public string GlbPackSlip { get; set; }
		
		public int? GlbPackLine { get; set; }
		
		public double? DocUnitCost { get; set; }
		
		public int? ContainerID { get; set; }
		
		public double? Volume { get; set; }
		
		public double? Rpt1UnitCost { get; set; }
		
		public double? Rpt2UnitCost { get; set; }
		
		public double? Rpt3UnitCost { get; set; }
		
		public int? OrderNum { get; set; }
		
		public int? OrderLine { get; set; }
		
		public int? OrderRelNum { get; set; }
		
		public int? OrigCountryNum { get; set; }
		
		public double? UpliftPercent { get; set; }
		
		public double? LCDutyAmt { get; set; }
		
		public double? LCIndCost { get; set; }
		
		public double? POTransValue { get; set; }
		
		public double? ExtTransValue { get; set; }
		
		public bool? Received { get; set; }
		
		public string CommodityCode { get; set; }
		
		public string POType { get; set; }
		
		public bool? AutoReceipt { get; set; }
		
		public string VolumeUOM { get; set; }
		
		public System.DateTimeOffset? ArrivedDate { get; set; }
		
		public double? LCSpecLineDutyAmt { get; set; }
		
		public double? AppliedRcptLCAmt { get; set; }
		
		public double? LCUpliftIndCost { get; set; }
		
		public double? LCAmt { get; set; }
		
		public double? AppliedLCVariance { get; set; }
		
		public double? LCMtlBurUnitCost { get; set; }
		
		public double? DocVendorUnitCost { get; set; }
		
		public double? Rpt1VendorUnitCost { get; set; }
		
		public double? Rpt2VendorUnitCost { get; set; }
		
		public double? Rpt3VendorUnitCost { get; set; }
		
		public bool? NotCompliant { get; set; }
		
		public string ComplianceMsg { get; set; }
		
		public int? MangCustNum { get; set; }
		
		public string LegalNumber { get; set; }
		
		public int? ICPackNum { get; set; }
		
		public string ShipRcv { get; set; }
		
		public string ImportNum { get; set; }
		
		public int? ImportedFrom { get; set; }
		
		public string ImportedFromDesc { get; set; }
		
		public double? GrossWeight { get; set; }
		
		public string GrossWeightUOM { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public long? SysRevID { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.Guid? SysRowID { get; set; }
		
		public string QtyOption { get; set; }
		
		public bool? ConvOverride { get; set; }
		
		public string ContractID { get; set; }
		
		public int? SMITransNum { get; set; }
		
		public string PCID { get; set; }
		
		public string ChangedBy { get; set; }
		
		public System.DateTimeOffset? ChangeDate { get; set; }
		
		public bool? Delivered { get; set; }
		
		public string DeliveredComments { get; set; }
		
		public double? InOurCost { get; set; }
		
		public double? DocInUnitCost { get; set; }
		
		public double? Rpt1InUnitCost { get; set; }
		
		public double? Rpt2InUnitCost { get; set; }
		
		public double? Rpt3InUnitCost { get; set; }
		
		public double? InVendorUnitCost { get; set; }
		
		public double? DocInVendorUnitCost { get; set; }
		
		public double? Rpt1InVendorUnitCost { get; set; }
		
		public double? Rpt2InVendorUnitCost { get; set; }
		
		public double? Rpt3InVendorUnitCost { get; set; }
		
		public double? SupplierUnInvcReceiptQty { get; set; }
		
		public double? OurUnInvcReceiptQty { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("TaxRegionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string TaxRegionCode { get; set; }
		
		public string TaxCatID { get; set; }
		
		public bool? Taxable { get; set; }
		
		public string TaxExempt { get; set; }
		
		public bool? NoTaxRecalc { get; set; }
		
		public double? InAppliedLCVariance { get; set; }
		
		public double? InAppliedRcptLCAmt { get; set; }
		
		public double? InLCAmt { get; set; }
		
		public double? InLCDutyAmt { get; set; }
		
		public double? InLCIndCost { get; set; }
		
		public double? InLCMtlBurUnitCost { get; set; }
		
		public double? InLCSpecLineDutyAmt { get; set; }
		
		public double? InLCUpliftIndCost { get; set; }
		
		public double? InPOTransValue { get; set; }
		
		public bool? ProjProcessed { get; set; }
		
		public double? ExtNonRecoverableCost { get; set; }
		
		public bool? AllowLCUpdate { get; set; }
		
		public string AsmPartDescription { get; set; }
		
		public bool? ConsolidatedPO { get; set; }
		
		public double? ContainerExtCost { get; set; }
		
		public double? ContainerLCAmt { get; set; }
		
		public bool? ContractOrder { get; set; }
		
		public int? CostPerFactor { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; }
		
		public bool? DisableInspection { get; set; }
		
		public string DisplayUMField { get; set; }
		
		public double? DocScrUnitCost { get; set; }
		
		public double? DocScrVendorUnitCost { get; set; }
		
		public bool? DropShipment { get; set; }
		
		public System.DateTimeOffset? DueDate { get; set; }
		
		public bool? EnableBin { get; set; }
		
		public bool? EnableDim { get; set; }
		
		public bool? EnableLot { get; set; }
		
		public bool? EnableSN { get; set; }
		
		public bool? EnableSupplierXRef { get; set; }
		
		public bool? EnableTransValue { get; set; }
		
		public bool? EnableUplift { get; set; }
		
		public bool? EnableWhse { get; set; }
		
		public double? ExtCost { get; set; }
		
		public double? InputOurQty { get; set; }
		
		public bool? InspectionFlag { get; set; }
		
		public double? IntQueID { get; set; }
		
		public string JobIUM { get; set; }
		
		public string JobPartNum { get; set; }
		
		public double? JobRequiredQty { get; set; }
		
		public string LegalNumberMessage { get; set; }
		
		public string MangCustID { get; set; }
		
		public string MangCustName { get; set; }
		
		public bool? ManualLC { get; set; }
		
		public bool? MassReceipt { get; set; }
		
		public string OnTime { get; set; }
		
		public bool? OpenRelease { get; set; }
		
		public double? OrderQty { get; set; }
		
		public double? OurRemQty { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Plant { get; set; }
		
		public string POComment { get; set; }
		
		public System.DateTimeOffset? PODueDate { get; set; }
		
		public double? POFactor { get; set; }
		
		public string POFactorDirection { get; set; }
		
		public bool? POHold { get; set; }
		
		public string POIUM { get; set; }
		
		public string POPUM { get; set; }
		
		public double? PORelArrivedQty { get; set; }
		
		public string PORelStatus { get; set; }
		
		public double? RcvdSMIQty { get; set; }
		
		public double? ReceivedQty { get; set; }
		
		public double? RemainingSMIQty { get; set; }
		
		public double? Rpt1ScrUnitCost { get; set; }
		
		public double? Rpt1ScrVendorUnitCost { get; set; }
		
		public double? Rpt2ScrUnitCost { get; set; }
		
		public double? Rpt2ScrVendorUnitCost { get; set; }
		
		public double? Rpt3ScrUnitCost { get; set; }
		
		public double? Rpt3ScrVendorUnitCost { get; set; }
		
		public double? ScrOurUnitCost { get; set; }
		
		public double? ScrVendorUnitCost { get; set; }
		
		public int? SearchPONum { get; set; }
		
		public bool? Selected { get; set; }
		
		public bool? SetToLocation { get; set; }
		
		public bool? SMIComplete { get; set; }
		
		public bool? SNStusChanged { get; set; }
		
		public int? TagMtlSeq { get; set; }
		
		public int? TagOprSeq { get; set; }
		
		public double? ThisTranQty { get; set; }
		
		public string ThisTranUOM { get; set; }
		
		public double? TotalAmt { get; set; }
		
		public double? TotDedTaxAmt { get; set; }
		
		public double? TotDutiesAmt { get; set; }
		
		public double? TotLineAmt { get; set; }
		
		public double? TotSATaxAmt { get; set; }
		
		public double? TotTaxAmt { get; set; }
		
		public double? TotWHTaxAmt { get; set; }
		
		public string TranType { get; set; }
		
		public bool? UsePurchaseCode { get; set; }
		
		public string VendorCurrSymbol { get; set; }
		
		public double? VenRemQty { get; set; }
		
		public bool? AllowUpdSuppPrice { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? BitFlag { get; set; }
		
		public string AssemblySeqDescription { get; set; }
		
		public string BinNumDescription { get; set; }
		
		public string CommodityDescription { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("CountryNumDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string CountryNumDescription { get; set; }
		
		public string DimCodeDimCodeDescription { get; set; }
		
		public string InspectorIDName { get; set; }
		
		public string InvoiceNumDescription { get; set; }
		
		public string JobNumPartDescription { get; set; }
		
		public bool? PackSlipInPrice { get; set; }
		
		public string PartNumPartDescription { get; set; }
		
		public string PartNumIUM { get; set; }
		
		public bool? PartNumTrackSerialNum { get; set; }
		
		public bool? PartNumTrackDimension { get; set; }
		
		public bool? PartNumTrackLots { get; set; }
		
		public string PartNumPricePerCode { get; set; }
		
		public double? PartNumSellingFactor { get; set; }
		
		public string PartNumSalesUM { get; set; }
		
		public string POLineVenPartNum { get; set; }
		
		public string POLineLineDesc { get; set; }
		
		public string POLinePartNum { get; set; }
		
		public string PONumShipToConName { get; set; }
		
		public string PONumShipName { get; set; }
		
		public string PurchCodePurchDesc { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointZip { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointState { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointCity { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointPrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? PurPointPrimPCon { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointAddress2 { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointAddress3 { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointAddress1 { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointCountry { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("PurPointName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PurPointName { get; set; }
		
		public string TaxCatIDDescription { get; set; }
		
		public string VendorNumCurrencyCode { get; set; }
		
		public string VendorNumDefaultFOB { get; set; }
		
		public string VendorNumAddress1 { get; set; }
		
		public string VendorNumTermsCode { get; set; }
		
		public string VendorNumState { get; set; }
		
		public string VendorNumCountry { get; set; }
		
		public string VendorNumZIP { get; set; }
		
		public string VendorNumName { get; set; }
		
		public string VendorNumVendorID { get; set; }
		
		public string VendorNumAddress3 { get; set; }
		
		public string VendorNumAddress2 { get; set; }
		
		public string VendorNumCity { get; set; }
		
		public string WareHouseCodeDescription { get; set; }
		
		[Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string RowMod { get; set; }
		
		[System.ComponentModel.DisplayName("Receipt")]
		[ServiceOperationMetadata(IsLineItem = true)]
		private sealed class RcvDtlRowMetadata
		{
		}
	}
}

#pragma warning restore // Restore all warnings
