#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        public System.DateTimeOffset? ReceiptDate { get; set; }
        
        public string EntryPerson { get; set; }
        
        public bool? SaveForInvoicing { get; set; }
        
        public bool? Invoiced { get; set; }
        
        public string ReceiptComment { get; set; }
        
        public string ReceivePerson { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("ShipViaCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode { get; set; }
        
        public System.DateTimeOffset? EntryDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Plant", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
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
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public string ChangedBy { get; set; }
        
        public System.DateTimeOffset? ChangeDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxRegionCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCode { get; set; }
        
        public System.DateTimeOffset? TaxPoint { get; set; }
        
        public System.DateTimeOffset? TaxRateDate { get; set; }
        
        public bool? InPrice { get; set; }
        
        public bool? HdrTaxNoUpdt { get; set; }
        
        public string TaxRateGrpCode { get; set; }
        
        public bool? TaxesCalculated { get; set; }
        
        public double? InAppliedLCAmt { get; set; }
        
        public double? InAppliedLCVariance { get; set; }
        
        public double? InAppliedRcptLCAmt { get; set; }
        
        public double? InLandedCost { get; set; }
        
        public double? InLCDutyAmt { get; set; }
        
        public double? InLCIndCost { get; set; }
        
        public double? InLCUpliftIndCost { get; set; }
        
        public double? InLCVariance { get; set; }
        
        public double? InSpecDutyAmt { get; set; }
        
        public bool? AllowLCUpdate { get; set; }
        
        public bool? AllowUplift { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public double? DispLandedCost { get; set; }
        
        public bool? EshReceived { get; set; }
        
        public int? IntQueID { get; set; }
        
        public string LCMessage { get; set; }
        
        public string LegalNumberMessage { get; set; }
        
        public double? OrigLandedCost { get; set; }
        
        public bool? PartialReceipt { get; set; }
        
        public int? POLine { get; set; }
        
        public int? PORel { get; set; }
        
        public string POTypeDesc { get; set; }
        
        public string ShipViaDesc { get; set; }
        
        public double? TotalAmt { get; set; }
        
        public double? TotDedTaxAmt { get; set; }
        
        public double? TotDutiesAmt { get; set; }
        
        public double? TotGrossWeight { get; set; }
        
        public string TotGrossWeightUOM { get; set; }
        
        public double? TotIndirectCostsAmt { get; set; }
        
        public double? TotLinesAmt { get; set; }
        
        public double? TotSATaxAmt { get; set; }
        
        public double? TotTaxAmt { get; set; }
        
        public double? TotWeight { get; set; }
        
        public string TotWeightUOM { get; set; }
        
        public double? TotWHTaxAmt { get; set; }
        
        public bool? UpdateDtlArvdDate { get; set; }
        
        public bool? UpdateDtlRcptDate { get; set; }
        
        public bool? UpdateDtlRecs { get; set; }
        
        public string AddrList { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointName", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointName { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointCountry", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCountry { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointState", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointState { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress3", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress3 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress1", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress1 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointPrimPCon", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PurPointPrimPCon { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointAddress2", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress2 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointCity", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCity { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPointZip", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointZip { get; set; }
        
        public string ShipViaCodeWebDesc { get; set; }
        
        public string ShipViaCodeDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxRegionCodeDescription", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCodeDescription { get; set; }
        
        public string VendorNumState { get; set; }
        
        public string VendorNumTermsCode { get; set; }
        
        public string VendorNumVendorID { get; set; }
        
        public string VendorNumAddress2 { get; set; }
        
        public string VendorNumCity { get; set; }
        
        public string VendorNumDefaultFOB { get; set; }
        
        public string VendorNumCurrencyCode { get; set; }
        
        public string VendorNumName { get; set; }
        
        public string VendorNumZIP { get; set; }
        
        public string VendorNumCountry { get; set; }
        
        public string VendorNumAddress3 { get; set; }
        
        public string VendorNumAddress1 { get; set; }
        
        public string VrPONumShipToConName { get; set; }
        
        public string VrPONumShipName { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvHeadTaxRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvHeadTaxRow> Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RcvHeadTaxRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        public string PackSlip { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("TaxCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RateCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RateCode { get; set; }
        
        public int? ECAcquisitionSeq { get; set; }
        
        public double? ReportableAmt { get; set; }
        
        public double? DocReportableAmt { get; set; }
        
        public double? TaxableAmt { get; set; }
        
        public double? DocTaxableAmt { get; set; }
        
        public double? Percent { get; set; }
        
        public double? TaxAmt { get; set; }
        
        public double? DocTaxAmt { get; set; }
        
        public bool? Manual { get; set; }
        
        public string CreatedBy { get; set; }
        
        public System.DateTimeOffset? CreatedOn { get; set; }
        
        public string ChangedBy { get; set; }
        
        public System.DateTimeOffset? ChangedOn { get; set; }
        
        public bool? ReverseCharge { get; set; }
        
        public double? Rpt1ReportableAmt { get; set; }
        
        public double? Rpt2ReportableAmt { get; set; }
        
        public double? Rpt3ReportableAmt { get; set; }
        
        public double? Rpt1TaxableAmt { get; set; }
        
        public double? Rpt2TaxableAmt { get; set; }
        
        public double? Rpt3TaxableAmt { get; set; }
        
        public double? Rpt1TaxAmt { get; set; }
        
        public double? Rpt2TaxAmt { get; set; }
        
        public double? Rpt3TaxAmt { get; set; }
        
        public int? CollectionType { get; set; }
        
        public int? Timing { get; set; }
        
        public int? ExemptType { get; set; }
        
        public double? ExemptPercent { get; set; }
        
        public string ResolutionNum { get; set; }
        
        public System.DateTimeOffset? ResolutionDate { get; set; }
        
        public System.DateTimeOffset? TaxRateDate { get; set; }
        
        public double? DefTaxableAmt { get; set; }
        
        public double? DocDefTaxableAmt { get; set; }
        
        public double? Rpt1DefTaxableAmt { get; set; }
        
        public double? Rpt2DefTaxableAmt { get; set; }
        
        public double? Rpt3DefTaxableAmt { get; set; }
        
        public double? DefTaxAmt { get; set; }
        
        public double? DocDefTaxAmt { get; set; }
        
        public double? Rpt1DefTaxAmt { get; set; }
        
        public double? Rpt2DefTaxAmt { get; set; }
        
        public double? Rpt3DefTaxAmt { get; set; }
        
        public bool? ManAdd { get; set; }
        
        public double? DedTaxAmt { get; set; }
        
        public double? DocDedTaxAmt { get; set; }
        
        public double? Rpt1DedTaxAmt { get; set; }
        
        public double? Rpt2DedTaxAmt { get; set; }
        
        public double? Rpt3DedTaxAmt { get; set; }
        
        public double? FixedAmount { get; set; }
        
        public double? DocFixedAmount { get; set; }
        
        public double? Rpt1FixedAmount { get; set; }
        
        public double? Rpt2FixedAmount { get; set; }
        
        public double? Rpt3FixedAmount { get; set; }
        
        public string TextCode { get; set; }
        
        public double? TaxAmtVar { get; set; }
        
        public double? DocTaxAmtVar { get; set; }
        
        public double? Rpt1TaxAmtVar { get; set; }
        
        public double? Rpt2TaxAmtVar { get; set; }
        
        public double? Rpt3TaxAmtVar { get; set; }
        
        public bool? SummaryOnly { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        
        public string BaseCurrSymbol { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
        
        public bool? CurrencySwitch { get; set; }
        
        public string CurrSymbol { get; set; }
        
        public string DescCollectionType { get; set; }
        
        public bool? EnableSuperGRate { get; set; }
        
        public double? Rpt1ScrDedTaxAmt { get; set; }
        
        public double? Rpt1ScrFixedAmount { get; set; }
        
        public double? Rpt1ScrReportableAmt { get; set; }
        
        public double? Rpt1ScrTaxableAmt { get; set; }
        
        public double? Rpt1ScrTaxAmt { get; set; }
        
        public double? Rpt1ScrTaxAmtVar { get; set; }
        
        public double? Rpt2ScrDedTaxAmt { get; set; }
        
        public double? Rpt2ScrFixedAmount { get; set; }
        
        public double? Rpt2ScrReportableAmt { get; set; }
        
        public double? Rpt2ScrTaxableAmt { get; set; }
        
        public double? Rpt2ScrTaxAmt { get; set; }
        
        public double? Rpt2ScrTaxAmtVar { get; set; }
        
        public double? Rpt3ScrDedTaxAmt { get; set; }
        
        public double? Rpt3ScrFixedAmount { get; set; }
        
        public double? Rpt3ScrReportableAmt { get; set; }
        
        public double? Rpt3ScrTaxableAmt { get; set; }
        
        public double? Rpt3ScrTaxAmt { get; set; }
        
        public double? Rpt3ScrTaxAmtVar { get; set; }
        
        public double? ScrDedTaxAmt { get; set; }
        
        public double? ScrDocDedTaxAmt { get; set; }
        
        public double? ScrDocFixedAmount { get; set; }
        
        public double? ScrDocReportableAmt { get; set; }
        
        public double? ScrDocTaxableAmt { get; set; }
        
        public double? ScrDocTaxAmt { get; set; }
        
        public double? ScrDocTaxAmtVar { get; set; }
        
        public double? ScrFixedAmount { get; set; }
        
        public double? ScrReportableAmt { get; set; }
        
        public double? ScrTaxableAmt { get; set; }
        
        public double? ScrTaxAmt { get; set; }
        
        public double? ScrTaxAmtVar { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag { get; set; }
        
        public string RateCodeDescription { get; set; }
        
        public string TaxCodeDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    }
}


namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvDtlRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvDtlRow> Value { get; set; }
    }
}


namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ODataSetResponseOfListOfRcvMiscRow {
        
        [Newtonsoft.Json.JsonPropertyAttribute("odata.metadata", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OdataMetadata { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RcvMiscRow> Value { get; set; }
    }
}

#pragma warning restore 1591
