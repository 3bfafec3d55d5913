namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(APInvDtlRow.APInvDtlRowMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class APInvDtlRow : System.MarshalByRefObject
    {
        public static System.Collections.Generic.HashSet<string> GetPropertyNamesWithKnownIncorrectGeneratedDataTypes()
        {
            return new System.Collections.Generic.HashSet<string>{
                "AdjustmentValue",
                "AdvancePayAmt",
                "AdvGainLoss",
                "AllocationAmount",
                "AssetBalOurQty",
                "DEAAmt",
                "DevDec1",
                "DevDec2",
                "DevDec3",
                "DevDec4",
                "Distributed",
                "DocAdjustmentValue",
                "DocAdvancePayAmt",
                "DocAdvPayAppld",
                "DocAdvPayAppliedAmt",
                "DocAllocationAmount",
                "DocAssetInvoiceBal",
                "DocDistributed",
                "DocDspLineTotal",
                "DocExpense",
                "DocExtCost",
                "DocGLLineTotal",
                "DocInAdvancePayAmt",
                "DocInExtCost",
                "DocInLineDiscAmt",
                "DocInTaxAmt",
                "DocInTotalMiscChrg",
                "DocInUnitCost",
                "DocLineDiscAmt",
                "DocLineExpenses",
                "DocLineSubtotal",
                "DocLineTotal",
                "DocNonDeducTaxExpense",
                "DocOrgExtCost",
                "DocPEDetAmt",
                "DocRecognized",
                "DocRemaining",
                "DocScrInvoiceBal",
                "DocScrTotalDedTax",
                "DocScrTotalSATax",
                "DocScrTotalTax",
                "DocScrUnitCost",
                "DocScrWithholdAmt",
                "DocTotalDedTax",
                "DocTotalMiscChrg",
                "DocTotalSATax",
                "DocTotalTax",
                "DocTotDistribAmt",
                "DocUnitCost",
                "DocUnrecognized",
                "DocVariance",
                "DspAllocationAmount",
                "DspLineTotal",
                "Expense",
                "ExtCost",
                "GLLineTotal",
                "InAdvancePayAmt",
                "InExtCost",
                "InLineDiscAmt",
                "InTaxAmt",
                "InTotalMiscChrg",
                "InUnitCost",
                "LineDiscAmt",
                "LineExpenses",
                "LineSubtotal",
                "LineTotal",
                "NonDeducTaxExpense",
                "OrgExtCost",
                "OurQty",
                "PartNumSellingFactor",
                "PEDetAmt",
                "PODocUnitCost",
                "POReceivedQty",
                "PORelOurQty",
                "PORelQty",
                "POUnitCost",
                "RcptOurQty",
                "RcptVendorQty",
                "Recognized",
                "Remaining",
                "Rpt1AdjustmentValue",
                "Rpt1AdvancePayAmt",
                "Rpt1AdvGainLoss",
                "Rpt1AllocationAmount",
                "Rpt1Distributed",
                "Rpt1DspLineTotal",
                "Rpt1Expense",
                "Rpt1ExtCost",
                "Rpt1GLLineTotal",
                "Rpt1InAdvancePayAmt",
                "Rpt1InExtCost",
                "Rpt1InLineDiscAmt",
                "Rpt1InTaxAmt",
                "Rpt1InTotalMiscChrg",
                "Rpt1InUnitCost",
                "Rpt1LineDiscAmt",
                "Rpt1LineExpenses",
                "Rpt1LineSubTotal",
                "Rpt1LineTotal",
                "Rpt1NonDeducTaxExpense",
                "Rpt1OrgExtCost",
                "Rpt1PEDetAmt",
                "Rpt1POUnitCost",
                "Rpt1Recognized",
                "Rpt1Remaining",
                "Rpt1ScrExtCost",
                "Rpt1ScrInvoiceBal",
                "Rpt1ScrLineDiscAmt",
                "Rpt1ScrTotalDedTax",
                "Rpt1ScrTotalMiscChrg",
                "Rpt1ScrTotalSATax",
                "Rpt1ScrTotalTax",
                "Rpt1ScrUnitCost",
                "Rpt1ScrWithholdAmt",
                "Rpt1TotalDedTax",
                "Rpt1TotalMiscChrg",
                "Rpt1TotalSATax",
                "Rpt1TotalTax",
                "Rpt1TotDistribAmt",
                "Rpt1UnitCost",
                "Rpt1Unrecognized",
                "Rpt1Variance",
                "Rpt2AdjustmentValue",
                "Rpt2AdvancePayAmt",
                "Rpt2AdvGainLoss",
                "Rpt2AllocationAmount",
                "Rpt2Distributed",
                "Rpt2DspLineTotal",
                "Rpt2Expense",
                "Rpt2ExtCost",
                "Rpt2GLLineTotal",
                "Rpt2InAdvancePayAmt",
                "Rpt2InExtCost",
                "Rpt2InLineDiscAmt",
                "Rpt2InTaxAmt",
                "Rpt2InTotalMiscChrg",
                "Rpt2InUnitCost",
                "Rpt2LineDiscAmt",
                "Rpt2LineExpenses",
                "Rpt2LineSubtotal",
                "Rpt2LineTotal",
                "Rpt2NonDeducTaxExpense",
                "Rpt2OrgExtCost",
                "Rpt2PEDetAmt",
                "Rpt2POUnitCost",
                "Rpt2Recognized",
                "Rpt2Remaining",
                "Rpt2ScrExtCost",
                "Rpt2ScrInvoiceBal",
                "Rpt2ScrLineDiscAmt",
                "Rpt2ScrTotalDedTax",
                "Rpt2ScrTotalMiscChrg",
                "Rpt2ScrTotalSATax",
                "Rpt2ScrTotalTax",
                "Rpt2ScrUnitCost",
                "Rpt2ScrWithholdAmt",
                "Rpt2TotalDedTax",
                "Rpt2TotalMiscChrg",
                "Rpt2TotalSATax",
                "Rpt2TotalTax",
                "Rpt2TotDistribAmt",
                "Rpt2UnitCost",
                "Rpt2Unrecognized",
                "Rpt2Variance",
                "Rpt3AdjustmentValue",
                "Rpt3AdvancePayAmt",
                "Rpt3AdvGainLoss",
                "Rpt3AllocationAmount",
                "Rpt3Distributed",
                "Rpt3DspLineTotal",
                "Rpt3Expense",
                "Rpt3ExtCost",
                "Rpt3GLLineTotal",
                "Rpt3InAdvancePayAmt",
                "Rpt3InExtCost",
                "Rpt3InLineDiscAmt",
                "Rpt3InTaxAmt",
                "Rpt3InTotalMiscChrg",
                "Rpt3InUnitCost",
                "Rpt3LineDiscAmt",
                "Rpt3LineExpenses",
                "Rpt3LineSubtotal",
                "Rpt3LineTotal",
                "Rpt3NonDeducTaxExpense",
                "Rpt3OrgExtCost",
                "Rpt3PEDetAmt",
                "Rpt3POUnitCost",
                "Rpt3Recognized",
                "Rpt3Remaining",
                "Rpt3ScrExtCost",
                "Rpt3ScrInvoiceBal",
                "Rpt3ScrLineDiscAmt",
                "Rpt3ScrTotalDedTax",
                "Rpt3ScrTotalMiscChrg",
                "Rpt3ScrTotalSATax",
                "Rpt3ScrTotalTax",
                "Rpt3ScrUnitCost",
                "Rpt3ScrWithholdAmt",
                "Rpt3TotalDedTax",
                "Rpt3TotalMiscChrg",
                "Rpt3TotalSATax",
                "Rpt3TotalTax",
                "Rpt3TotDistribAmt",
                "Rpt3UnitCost",
                "Rpt3Unrecognized",
                "Rpt3Variance",
                "ScrDocExtCost",
                "ScrDocLineDiscAmt",
                "ScrDocTotalMiscChrg",
                "ScrExtCost",
                "ScrInvoiceBal",
                "ScrLineDiscAmt",
                "ScrOurQty",
                "ScrTotalDedTax",
                "ScrTotalMiscChrg",
                "ScrTotalSATax",
                "ScrTotalTax",
                "ScrUnitCost",
                "ScrVendorQty",
                "ScrWithholdAmt",
                "SysRevID",
                "TotalDedTax",
                "TotalMiscChrg",
                "TotalSATax",
                "TotalTax",
                "TotDistribAmt",
                "UnitCost",
                "Unrecognized",
                "Variance",
                "VendorQty",
            };
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Company", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("VendorNum", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("InvoiceNum", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }

        public System.Nullable<int> InvoiceLine { get; set; }

        public string LineType { get; set; }

        public System.Nullable<double> UnitCost { get; set; }

        public System.Nullable<double> DocUnitCost { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PartNum", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PartNum { get; set; }

        public System.Nullable<int> PONum { get; set; }

        public System.Nullable<int> POLine { get; set; }

        public System.Nullable<int> PORelNum { get; set; }

        public string Description { get; set; }

        public string JobNum { get; set; }

        public System.Nullable<int> AssemblySeq { get; set; }

        public string JobSeqType { get; set; }

        public System.Nullable<int> JobSeq { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PurPoint", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }

        public string PackSlip { get; set; }

        public System.Nullable<int> PackLine { get; set; }

        public System.Nullable<double> VendorQty { get; set; }

        public string PUM { get; set; }

        public System.Nullable<double> OurQty { get; set; }

        public string IUM { get; set; }

        public string CostPerCode { get; set; }

        public string VenPartNum { get; set; }

        public System.Nullable<double> ExtCost { get; set; }

        public System.Nullable<double> DocExtCost { get; set; }

        public System.Nullable<double> TotalMiscChrg { get; set; }

        public System.Nullable<double> DocTotalMiscChrg { get; set; }

        public string LineComment { get; set; }

        public System.Nullable<System.DateTimeOffset> MatchDate { get; set; }

        public System.Nullable<int> MatchFiscalYear { get; set; }

        public System.Nullable<int> MatchFiscalPeriod { get; set; }

        public string TaxExempt { get; set; }

        public string TaxCatID { get; set; }

        public System.Nullable<double> AdvancePayAmt { get; set; }

        public System.Nullable<double> DocAdvancePayAmt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PurchCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchCode { get; set; }

        public System.Nullable<double> LineDiscAmt { get; set; }

        public System.Nullable<double> DocLineDiscAmt { get; set; }

        public string GlbCompany { get; set; }

        public System.Nullable<int> GlbVendorNum { get; set; }

        public string GlbInvoiceNum { get; set; }

        public System.Nullable<int> GlbInvoiceLine { get; set; }

        public System.Nullable<double> AdvGainLoss { get; set; }

        public System.Nullable<bool> MultiCompany { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("RevChargeMethod", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevChargeMethod { get; set; }

        public System.Nullable<bool> OverrideReverseCharge { get; set; }

        public System.Nullable<bool> RevChargeApplied { get; set; }

        public System.Nullable<double> Rpt1AdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt2AdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt3AdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt1ExtCost { get; set; }

        public System.Nullable<double> Rpt2ExtCost { get; set; }

        public System.Nullable<double> Rpt3ExtCost { get; set; }

        public System.Nullable<double> Rpt1LineDiscAmt { get; set; }

        public System.Nullable<double> Rpt2LineDiscAmt { get; set; }

        public System.Nullable<double> Rpt3LineDiscAmt { get; set; }

        public System.Nullable<double> Rpt1TotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt2TotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt3TotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt1UnitCost { get; set; }

        public System.Nullable<double> Rpt2UnitCost { get; set; }

        public System.Nullable<double> Rpt3UnitCost { get; set; }

        public System.Nullable<double> DocAdvPayAppld { get; set; }

        public System.Nullable<double> Rpt1AdvGainLoss { get; set; }

        public System.Nullable<double> Rpt2AdvGainLoss { get; set; }

        public System.Nullable<double> Rpt3AdvGainLoss { get; set; }

        public string MatchFiscalYearSuffix { get; set; }

        public string MatchFiscalCalendarID { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxRegionCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCode { get; set; }

        public System.Nullable<int> ContainerID { get; set; }

        public System.Nullable<int> DropShipPackLine { get; set; }

        public string DropShipPackSlip { get; set; }

        public System.Nullable<bool> CorrectionDtl { get; set; }

        public System.Nullable<bool> TaxConnectCalc { get; set; }

        public string AssetNum { get; set; }

        public System.Nullable<int> AdditionNum { get; set; }

        public System.Nullable<int> InvoiceLineRef { get; set; }

        public string IncomeTaxCode { get; set; }

        public System.Nullable<double> DocAssetInvoiceBal { get; set; }

        public System.Nullable<double> AssetBalOurQty { get; set; }

        public string AssetQtyIUM { get; set; }

        public System.Nullable<int> DMRNum { get; set; }

        public System.Nullable<int> DMRActionNum { get; set; }

        public System.Nullable<bool> CreatedFromExpense { get; set; }

        public System.Nullable<double> InUnitCost { get; set; }

        public System.Nullable<double> DocInUnitCost { get; set; }

        public System.Nullable<double> Rpt1InUnitCost { get; set; }

        public System.Nullable<double> Rpt2InUnitCost { get; set; }

        public System.Nullable<double> Rpt3InUnitCost { get; set; }

        public System.Nullable<double> InExtCost { get; set; }

        public System.Nullable<double> DocInExtCost { get; set; }

        public System.Nullable<double> Rpt1InExtCost { get; set; }

        public System.Nullable<double> Rpt2InExtCost { get; set; }

        public System.Nullable<double> Rpt3InExtCost { get; set; }

        public System.Nullable<double> InTotalMiscChrg { get; set; }

        public System.Nullable<double> DocInTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt1InTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt2InTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt3InTotalMiscChrg { get; set; }

        public System.Nullable<double> InAdvancePayAmt { get; set; }

        public System.Nullable<double> DocInAdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt1InAdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt2InAdvancePayAmt { get; set; }

        public System.Nullable<double> Rpt3InAdvancePayAmt { get; set; }

        public System.Nullable<double> InLineDiscAmt { get; set; }

        public System.Nullable<double> DocInLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt1InLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt2InLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt3InLineDiscAmt { get; set; }

        public System.Nullable<bool> NoTaxRecal { get; set; }

        public System.Nullable<int> DevInt1 { get; set; }

        public System.Nullable<int> DevInt2 { get; set; }

        public System.Nullable<double> DevDec1 { get; set; }

        public System.Nullable<double> DevDec2 { get; set; }

        public System.Nullable<double> DevDec3 { get; set; }

        public System.Nullable<double> DevDec4 { get; set; }

        public System.Nullable<bool> DevLog1 { get; set; }

        public System.Nullable<bool> DevLog2 { get; set; }

        public string DevChar1 { get; set; }

        public string DevChar2 { get; set; }

        public System.Nullable<System.DateTimeOffset> DevDate1 { get; set; }

        public System.Nullable<System.DateTimeOffset> DevDate2 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SysRevID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SysRowID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }

        public System.Nullable<double> ScrWithholdAmt { get; set; }

        public System.Nullable<double> DocScrWithholdAmt { get; set; }

        public System.Nullable<double> Rpt1ScrWithholdAmt { get; set; }

        public System.Nullable<double> Rpt2ScrWithholdAmt { get; set; }

        public System.Nullable<double> Rpt3ScrWithholdAmt { get; set; }

        public string InvoiceRef { get; set; }

        public System.Nullable<int> APTranNo { get; set; }

        public System.Nullable<double> DocAdvPayAppliedAmt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Code1099ID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Code1099ID { get; set; }

        public string Gen1099Code { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("FormTypeID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormTypeID { get; set; }

        public System.Nullable<bool> DEIsServices { get; set; }

        public System.Nullable<bool> DEIsSecurityFinancialDerivative { get; set; }

        public string DEInternationalSecuritiesID { get; set; }

        public System.Nullable<bool> DEIsInvestment { get; set; }

        public string DEPayStatCode { get; set; }

        public System.Nullable<bool> DeferredExp { get; set; }

        public string DEACode { get; set; }

        public System.Nullable<double> DEAAmt { get; set; }

        public System.Nullable<System.DateTimeOffset> DEAStartDate { get; set; }

        public System.Nullable<System.DateTimeOffset> DEAEndDate { get; set; }

        public string DEDenomination { get; set; }

        public string ExternalPONum { get; set; }

        public string ChangedBy { get; set; }

        public System.Nullable<System.DateTimeOffset> ChangeDate { get; set; }

        public string MYImportNum { get; set; }

        public System.Nullable<bool> FinalInvoice { get; set; }

        public string CommodityCode { get; set; }

        public System.Nullable<double> TotalTax { get; set; }

        public System.Nullable<double> DocTotalTax { get; set; }

        public System.Nullable<double> Rpt1TotalTax { get; set; }

        public System.Nullable<double> Rpt2TotalTax { get; set; }

        public System.Nullable<double> Rpt3TotalTax { get; set; }

        public System.Nullable<double> TotalSATax { get; set; }

        public System.Nullable<double> DocTotalSATax { get; set; }

        public System.Nullable<double> Rpt1TotalSATax { get; set; }

        public System.Nullable<double> Rpt2TotalSATax { get; set; }

        public System.Nullable<double> Rpt3TotalSATax { get; set; }

        public System.Nullable<double> TotalDedTax { get; set; }

        public System.Nullable<double> DocTotalDedTax { get; set; }

        public System.Nullable<double> Rpt1TotalDedTax { get; set; }

        public System.Nullable<double> Rpt2TotalDedTax { get; set; }

        public System.Nullable<double> Rpt3TotalDedTax { get; set; }

        public System.Nullable<int> PBInvNum { get; set; }

        public System.Nullable<double> AdjustmentValue { get; set; }

        public string DEACodeDesc { get; set; }

        public System.Nullable<bool> DEAScheduled { get; set; }

        public System.Nullable<bool> DebitMemo { get; set; }

        public System.Nullable<double> Distributed { get; set; }

        public System.Nullable<double> DocAdjustmentValue { get; set; }

        public System.Nullable<double> DocAllocationAmount { get; set; }

        public System.Nullable<double> DocDistributed { get; set; }

        public System.Nullable<double> DocDspLineTotal { get; set; }

        public System.Nullable<double> DocExpense { get; set; }

        public System.Nullable<double> DocGLLineTotal { get; set; }

        public System.Nullable<double> DocInTaxAmt { get; set; }

        public System.Nullable<double> DocLineSubtotal { get; set; }

        public System.Nullable<double> DocLineTotal { get; set; }

        public System.Nullable<double> DocOrgExtCost { get; set; }

        public System.Nullable<double> DocPEDetAmt { get; set; }

        public System.Nullable<double> DocRecognized { get; set; }

        public System.Nullable<double> DocRemaining { get; set; }

        public System.Nullable<double> DocScrInvoiceBal { get; set; }

        public System.Nullable<double> DocScrTotalDedTax { get; set; }

        public System.Nullable<double> DocScrTotalSATax { get; set; }

        public System.Nullable<double> DocScrTotalTax { get; set; }

        public System.Nullable<double> DocScrUnitCost { get; set; }

        public System.Nullable<double> DocTotDistribAmt { get; set; }

        public System.Nullable<double> DocUnrecognized { get; set; }

        public System.Nullable<double> DocVariance { get; set; }

        public System.Nullable<bool> DropShipment { get; set; }

        public System.Nullable<double> DspAllocationAmount { get; set; }

        public System.Nullable<double> DspLineTotal { get; set; }

        public System.Nullable<bool> EnableDiscountAmt { get; set; }

        public System.Nullable<bool> EnableIntrastat { get; set; }

        public System.Nullable<bool> EnablePurchaseCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("EnableRevCharge", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EnableRevCharge { get; set; }

        public System.Nullable<bool> EnableScrWithholdAmt { get; set; }

        public System.Nullable<bool> EnableShipmentID { get; set; }

        public System.Nullable<bool> EnableSubCData { get; set; }

        public System.Nullable<bool> EnableSupplierXRef { get; set; }

        public System.Nullable<double> Expense { get; set; }

        public System.Nullable<double> GLLineTotal { get; set; }

        public string GridVenPartNum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("GroupID", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }

        public System.Nullable<bool> InPrice { get; set; }

        public System.Nullable<double> InTaxAmt { get; set; }

        public System.Nullable<bool> IsAdvance { get; set; }

        public System.Nullable<bool> JPTaxAdjustment { get; set; }

        public System.Nullable<double> LineSubtotal { get; set; }

        public System.Nullable<double> LineTotal { get; set; }

        public string LineTypeDescription { get; set; }

        public System.Nullable<double> OrgExtCost { get; set; }

        public System.Nullable<double> PEDetAmt { get; set; }

        public string POCostPerCode { get; set; }

        public System.Nullable<double> PODocUnitCost { get; set; }

        public string POLineDesc { get; set; }

        public string POPartNum { get; set; }

        public string POPUM { get; set; }

        public System.Nullable<double> POReceivedQty { get; set; }

        public string PORelIUM { get; set; }

        public System.Nullable<double> PORelOurQty { get; set; }

        public System.Nullable<double> PORelQty { get; set; }

        public System.Nullable<bool> Posted { get; set; }

        public System.Nullable<double> POUnitCost { get; set; }

        public string POVenPartNum { get; set; }

        public string POWarn { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Print1099", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> Print1099 { get; set; }

        public string RcptDestination { get; set; }

        public string RcptIUM { get; set; }

        public System.Nullable<double> RcptOurQty { get; set; }

        public string RcptPartDescription { get; set; }

        public string RcptPartNum { get; set; }

        public string RcptPUM { get; set; }

        public System.Nullable<System.DateTimeOffset> RcptReceiptDate { get; set; }

        public System.Nullable<double> RcptVendorQty { get; set; }

        public string RcptVenPartNum { get; set; }

        public System.Nullable<double> Recognized { get; set; }

        public System.Nullable<double> Remaining { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("RevChargeMethodDesc", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevChargeMethodDesc { get; set; }

        public System.Nullable<double> Rpt1AdjustmentValue { get; set; }

        public System.Nullable<double> Rpt1AllocationAmount { get; set; }

        public System.Nullable<double> Rpt1Distributed { get; set; }

        public System.Nullable<double> Rpt1DspLineTotal { get; set; }

        public System.Nullable<double> Rpt1Expense { get; set; }

        public System.Nullable<double> Rpt1GLLineTotal { get; set; }

        public System.Nullable<double> Rpt1InTaxAmt { get; set; }

        public System.Nullable<double> Rpt1LineSubTotal { get; set; }

        public System.Nullable<double> Rpt1LineTotal { get; set; }

        public System.Nullable<double> Rpt1OrgExtCost { get; set; }

        public System.Nullable<double> Rpt1PEDetAmt { get; set; }

        public System.Nullable<double> Rpt1POUnitCost { get; set; }

        public System.Nullable<double> Rpt1Recognized { get; set; }

        public System.Nullable<double> Rpt1Remaining { get; set; }

        public System.Nullable<double> Rpt1ScrExtCost { get; set; }

        public System.Nullable<double> Rpt1ScrInvoiceBal { get; set; }

        public System.Nullable<double> Rpt1ScrLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt1ScrTotalDedTax { get; set; }

        public System.Nullable<double> Rpt1ScrTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt1ScrTotalSATax { get; set; }

        public System.Nullable<double> Rpt1ScrTotalTax { get; set; }

        public System.Nullable<double> Rpt1ScrUnitCost { get; set; }

        public System.Nullable<double> Rpt1TotDistribAmt { get; set; }

        public System.Nullable<double> Rpt1Unrecognized { get; set; }

        public System.Nullable<double> Rpt1Variance { get; set; }

        public System.Nullable<double> Rpt2AdjustmentValue { get; set; }

        public System.Nullable<double> Rpt2AllocationAmount { get; set; }

        public System.Nullable<double> Rpt2Distributed { get; set; }

        public System.Nullable<double> Rpt2DspLineTotal { get; set; }

        public System.Nullable<double> Rpt2Expense { get; set; }

        public System.Nullable<double> Rpt2GLLineTotal { get; set; }

        public System.Nullable<double> Rpt2InTaxAmt { get; set; }

        public System.Nullable<double> Rpt2LineSubtotal { get; set; }

        public System.Nullable<double> Rpt2LineTotal { get; set; }

        public System.Nullable<double> Rpt2OrgExtCost { get; set; }

        public System.Nullable<double> Rpt2PEDetAmt { get; set; }

        public System.Nullable<double> Rpt2POUnitCost { get; set; }

        public System.Nullable<double> Rpt2Recognized { get; set; }

        public System.Nullable<double> Rpt2Remaining { get; set; }

        public System.Nullable<double> Rpt2ScrExtCost { get; set; }

        public System.Nullable<double> Rpt2ScrInvoiceBal { get; set; }

        public System.Nullable<double> Rpt2ScrLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt2ScrTotalDedTax { get; set; }

        public System.Nullable<double> Rpt2ScrTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt2ScrTotalSATax { get; set; }

        public System.Nullable<double> Rpt2ScrTotalTax { get; set; }

        public System.Nullable<double> Rpt2ScrUnitCost { get; set; }

        public System.Nullable<double> Rpt2TotDistribAmt { get; set; }

        public System.Nullable<double> Rpt2Unrecognized { get; set; }

        public System.Nullable<double> Rpt2Variance { get; set; }

        public System.Nullable<double> Rpt3AdjustmentValue { get; set; }

        public System.Nullable<double> Rpt3AllocationAmount { get; set; }

        public System.Nullable<double> Rpt3Distributed { get; set; }

        public System.Nullable<double> Rpt3DspLineTotal { get; set; }

        public System.Nullable<double> Rpt3Expense { get; set; }

        public System.Nullable<double> Rpt3GLLineTotal { get; set; }

        public System.Nullable<double> Rpt3InTaxAmt { get; set; }

        public System.Nullable<double> Rpt3LineSubtotal { get; set; }

        public System.Nullable<double> Rpt3LineTotal { get; set; }

        public System.Nullable<double> Rpt3OrgExtCost { get; set; }

        public System.Nullable<double> Rpt3PEDetAmt { get; set; }

        public System.Nullable<double> Rpt3POUnitCost { get; set; }

        public System.Nullable<double> Rpt3Recognized { get; set; }

        public System.Nullable<double> Rpt3Remaining { get; set; }

        public System.Nullable<double> Rpt3ScrExtCost { get; set; }

        public System.Nullable<double> Rpt3ScrInvoiceBal { get; set; }

        public System.Nullable<double> Rpt3ScrLineDiscAmt { get; set; }

        public System.Nullable<double> Rpt3ScrTotalDedTax { get; set; }

        public System.Nullable<double> Rpt3ScrTotalMiscChrg { get; set; }

        public System.Nullable<double> Rpt3ScrTotalSATax { get; set; }

        public System.Nullable<double> Rpt3ScrTotalTax { get; set; }

        public System.Nullable<double> Rpt3ScrUnitCost { get; set; }

        public System.Nullable<double> Rpt3TotDistribAmt { get; set; }

        public System.Nullable<double> Rpt3Unrecognized { get; set; }

        public System.Nullable<double> Rpt3Variance { get; set; }

        public System.Nullable<double> ScrDocExtCost { get; set; }

        public System.Nullable<double> ScrDocLineDiscAmt { get; set; }

        public System.Nullable<double> ScrDocTotalMiscChrg { get; set; }

        public System.Nullable<double> ScrExtCost { get; set; }

        public System.Nullable<double> ScrInvoiceBal { get; set; }

        public string ScrInvoiceRef { get; set; }

        public System.Nullable<double> ScrLineDiscAmt { get; set; }

        public string ScrLineType { get; set; }

        public System.Nullable<double> ScrOurQty { get; set; }

        public System.Nullable<double> ScrTotalDedTax { get; set; }

        public System.Nullable<double> ScrTotalMiscChrg { get; set; }

        public System.Nullable<double> ScrTotalSATax { get; set; }

        public System.Nullable<double> ScrTotalTax { get; set; }

        public System.Nullable<double> ScrUnitCost { get; set; }

        public System.Nullable<double> ScrVendorQty { get; set; }

        public System.Nullable<double> TotDistribAmt { get; set; }

        public System.Nullable<double> Unrecognized { get; set; }

        public System.Nullable<bool> UsePurchaseCode { get; set; }

        public System.Nullable<double> Variance { get; set; }

        public System.Nullable<double> AllocationAmount { get; set; }

        public string AllocationDesc { get; set; }

        public string AllocationID { get; set; }

        public System.Nullable<bool> AllowGLDistAdd { get; set; }

        public System.Nullable<bool> AllowGLDistAllocation { get; set; }

        public System.Nullable<bool> AllowGLDistDelete { get; set; }

        public System.Nullable<bool> AllowJobMiscAdd { get; set; }

        public System.Nullable<bool> AllowJobMiscDelete { get; set; }

        public System.Nullable<bool> AllowJobMiscUpdate { get; set; }

        public string BaseCurrencyID { get; set; }

        public string BaseCurrSymbol { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CurrencyCode", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        public string CurrencyID { get; set; }

        public System.Nullable<bool> CurrencySwitch { get; set; }

        public string CurrSymbol { get; set; }

        public System.Nullable<bool> EnableIntrastatDsp { get; set; }

        public System.Nullable<double> LineExpenses { get; set; }

        public System.Nullable<double> Rpt1LineExpenses { get; set; }

        public System.Nullable<double> Rpt2LineExpenses { get; set; }

        public System.Nullable<double> Rpt3LineExpenses { get; set; }

        public System.Nullable<double> DocLineExpenses { get; set; }

        public System.Nullable<double> NonDeducTaxExpense { get; set; }

        public System.Nullable<double> Rpt1NonDeducTaxExpense { get; set; }

        public System.Nullable<double> Rpt2NonDeducTaxExpense { get; set; }

        public System.Nullable<double> Rpt3NonDeducTaxExpense { get; set; }

        public System.Nullable<double> DocNonDeducTaxExpense { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("BitFlag", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }

        public string AssemblySeqDescription { get; set; }

        public string AssetNumAssetDescription { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Code1099Description", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Code1099Description { get; set; }

        public string CommodityCodeDescription { get; set; }

        public string ContainerIDContainerDescription { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("FormTypeDescription", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormTypeDescription { get; set; }

        public string GLPurchPurchDesc { get; set; }

        public string IncomeTaxDescription { get; set; }

        public string InvoiceNumDescription { get; set; }

        public string JobNumPartDescription { get; set; }

        public System.Nullable<bool> PartNumTrackSerialNum { get; set; }

        public System.Nullable<bool> PartNumTrackLots { get; set; }

        public string PartNumPricePerCode { get; set; }

        public string PartNumIUM { get; set; }

        public System.Nullable<double> PartNumSellingFactor { get; set; }

        public System.Nullable<bool> PartNumTrackDimension { get; set; }

        public string PartNumPartDescription { get; set; }

        public string PartNumSalesUM { get; set; }

        public string POLineLineDesc { get; set; }

        public string POLineVenPartNum { get; set; }

        public string POLinePartNum { get; set; }

        public string TaxCatIDDescription { get; set; }

        public string VendorNumName { get; set; }

        public string VendorNumAddress2 { get; set; }

        public string VendorNumCountry { get; set; }

        public string VendorNumCity { get; set; }

        public string VendorNumDefaultFOB { get; set; }

        public string VendorNumCurrencyCode { get; set; }

        public string VendorNumState { get; set; }

        public string VendorNumTermsCode { get; set; }

        public string VendorNumVendorID { get; set; }

        public string VendorNumAddress3 { get; set; }

        public string VendorNumZIP { get; set; }

        public string VendorNumAddress1 { get; set; }

        public string VendorPPName { get; set; }

        public string VrPONumShipToConName { get; set; }

        public string VrPONumShipName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("RowMod", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static APInvDtlRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvDtlRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

        [System.ComponentModel.DisplayName("AP Invoice Detail")]
        [ServiceOperationMetadataAttribute(IsLineItem=true)]
        private sealed class APInvDtlRowMetadata
        {
            [ServiceOperationPropertyMetadataAttribute(IsHidden=true)]
            public string Company { get; set; }

            [ServiceOperationPropertyMetadataAttribute(IsHidden=true)]
            public System.Nullable<int> VendorNum { get; set; }

            [ServiceOperationPropertyMetadataAttribute(IsHidden=true)]
            public string InvoiceNum { get; set; }

            [ServiceOperationPropertyMetadataAttribute(IsHidden=true)]
            public System.Nullable<int> InvoiceLine { get; set; }

            [ServiceOperationPropertyMetadataAttribute(IsRequired=true)]
            public string Description { get; set; }

            [ServiceOperationPropertyMetadataAttribute(IsRequired=true)]
            public System.Nullable<double> ScrDocExtCost { get; set; }
        }
    }
}
