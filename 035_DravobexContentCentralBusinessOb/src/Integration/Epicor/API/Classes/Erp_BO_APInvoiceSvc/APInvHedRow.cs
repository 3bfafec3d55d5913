using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
    /// <summary>
    /// APInvHedRow object
    /// Auto generated - do not modify
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class APInvHedRow : System.MarshalByRefObject
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
    
        public System.Nullable<bool> OpenPayable { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> VendorNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("InvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceNum { get; set; }
    
        public System.Nullable<bool> DebitMemo { get; set; }
    
        public System.Nullable<System.DateTimeOffset> InvoiceDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCode { get; set; }
    
        public System.Nullable<double> TaxAmt { get; set; }
    
        public System.Nullable<double> DocTaxAmt { get; set; }
    
        public System.Nullable<System.DateTimeOffset> DiscountDate { get; set; }
    
        public System.Nullable<double> DiscountAmt { get; set; }
    
        public System.Nullable<double> DocDiscountAmt { get; set; }
    
        public System.Nullable<System.DateTimeOffset> DueDate { get; set; }
    
        public string PayDates { get; set; }
    
        public string PayAmounts { get; set; }
    
        public string DocPayAmounts { get; set; }
    
        public System.Nullable<bool> GLPosted { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GroupID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupID { get; set; }
    
        public System.Nullable<bool> Posted { get; set; }
    
        public System.Nullable<int> FiscalYear { get; set; }
    
        public System.Nullable<int> FiscalPeriod { get; set; }
    
        public System.Nullable<bool> StartUp { get; set; }
    
        public string InvoiceRef { get; set; }
    
        public string EntryPerson { get; set; }
    
        public string InvoiceComment { get; set; }
    
        public System.Nullable<double> InvoiceAmt { get; set; }
    
        public System.Nullable<double> DocInvoiceAmt { get; set; }
    
        public System.Nullable<double> DocInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> InvoiceBal { get; set; }
    
        public System.Nullable<double> DocInvoiceBal { get; set; }
    
        public System.Nullable<double> UnpostedBal { get; set; }
    
        public System.Nullable<double> DocUnpostedBal { get; set; }
    
        public System.Nullable<bool> InvoiceHeld { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PayHold", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> PayHold { get; set; }
    
        public string Description { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }
    
        public System.Nullable<double> ExchangeRate { get; set; }
    
        public System.Nullable<bool> LockRate { get; set; }
    
        public System.Nullable<int> REFPONum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxRegionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCode { get; set; }
    
        public System.Nullable<int> JournalNum { get; set; }
    
        public string JournalCode { get; set; }
    
        public System.Nullable<bool> UpdateTax { get; set; }
    
        public System.Nullable<double> InvoiceVendorAmt { get; set; }
    
        public string LegalNumber { get; set; }
    
        public string ExternalID { get; set; }
    
        public System.Nullable<bool> FixedAmt { get; set; }
    
        public string XRefInvoiceNum { get; set; }
    
        public string GlbCompany { get; set; }
    
        public System.Nullable<int> GlbVendorNum { get; set; }
    
        public string GlbInvoiceNum { get; set; }
    
        public System.Nullable<double> DepGainLoss { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CPay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> CPay { get; set; }
    
        public System.Nullable<bool> CPayLinked { get; set; }
    
        public string CPayLegalNumber { get; set; }
    
        public System.Nullable<int> CPayCheckNum { get; set; }
    
        public System.Nullable<System.DateTimeOffset> CPayCheckDate { get; set; }
    
        public System.Nullable<double> CPayInvoiceBal { get; set; }
    
        public System.Nullable<double> CPayDocInvoiceBal { get; set; }
    
        public System.Nullable<double> Rounding { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLControlType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlType { get; set; }
    
        public System.Nullable<double> DocRounding { get; set; }
    
        [Newtonsoft.Json.JsonProperty("GLControlCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GLControlCode { get; set; }
    
        public System.Nullable<double> Rpt1DiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt2DiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt3DiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt1InvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt2InvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt3InvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt1InvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt2InvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt3InvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt1InvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> Rpt2InvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> Rpt3InvoiceVendorAmt { get; set; }
    
        public string Rpt1PayAmounts { get; set; }
    
        public string Rpt2PayAmounts { get; set; }
    
        public string Rpt3PayAmounts { get; set; }
    
        public System.Nullable<double> Rpt1Rounding { get; set; }
    
        public System.Nullable<double> Rpt2Rounding { get; set; }
    
        public System.Nullable<double> Rpt3Rounding { get; set; }
    
        public System.Nullable<double> Rpt1TaxAmt { get; set; }
    
        public System.Nullable<double> Rpt2TaxAmt { get; set; }
    
        public System.Nullable<double> Rpt3TaxAmt { get; set; }
    
        public System.Nullable<double> Rpt1UnpostedBal { get; set; }
    
        public System.Nullable<double> Rpt2UnpostedBal { get; set; }
    
        public System.Nullable<double> Rpt3UnpostedBal { get; set; }
    
        public string RateGrpCode { get; set; }
    
        public System.Nullable<double> Rpt1CPayInvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt2CPayInvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt3CPayInvoiceBal { get; set; }
    
        public System.Nullable<bool> AllowOverrideLI { get; set; }
    
        public System.Nullable<bool> MatchedFromLI { get; set; }
    
        public System.Nullable<System.DateTimeOffset> ApplyDate { get; set; }
    
        public string FiscalYearSuffix { get; set; }
    
        public string FiscalCalendarID { get; set; }
    
        public System.Nullable<System.DateTimeOffset> TaxPoint { get; set; }
    
        public System.Nullable<System.DateTimeOffset> TaxRateDate { get; set; }
    
        public System.Nullable<bool> ReadyToCalc { get; set; }
    
        public System.Nullable<bool> RecalcBeforePost { get; set; }
    
        public System.Nullable<bool> GetDfltTaxIds { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PMUID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> PMUID { get; set; }
    
        public string PayDiscDays { get; set; }
    
        public string PayDiscPer { get; set; }
    
        public System.Nullable<double> WithholdAmt { get; set; }
    
        public System.Nullable<double> DocWithholdAmt { get; set; }
    
        public System.Nullable<double> Rpt1WithholdAmt { get; set; }
    
        public System.Nullable<double> Rpt2WithholdAmt { get; set; }
    
        public System.Nullable<double> Rpt3WithholdAmt { get; set; }
    
        public System.Nullable<bool> PayDiscPartPay { get; set; }
    
        public string PIPayment { get; set; }
    
        public System.Nullable<bool> CorrectionInv { get; set; }
    
        public string TaxRateGrpCode { get; set; }
    
        public System.Nullable<bool> LockTaxRate { get; set; }
    
        public string SEBankRef { get; set; }
    
        public string SEPayCode { get; set; }
    
        public string GUIFormatCode { get; set; }
    
        public string GUITaxTypeCode { get; set; }
    
        public string GUIDeductCode { get; set; }
    
        public string TaxDestination { get; set; }
    
        public System.Nullable<bool> PrePayment { get; set; }
    
        public string APLOCID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }
    
        public System.Nullable<double> GUIImportTaxBasis { get; set; }
    
        public System.Nullable<double> DocGUIImportTaxBasis { get; set; }
    
        public System.Nullable<double> Rpt1GUIImportTaxBasis { get; set; }
    
        public System.Nullable<double> Rpt2GUIImportTaxBasis { get; set; }
    
        public System.Nullable<double> Rpt3GUIImportTaxBasis { get; set; }
    
        public System.Nullable<bool> OvrDefTaxDate { get; set; }
    
        public System.Nullable<bool> Linked { get; set; }
    
        public string ClaimRef { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EmpID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmpID { get; set; }
    
        public System.Nullable<bool> InBankFile { get; set; }
    
        public System.Nullable<System.DateTimeOffset> CNConfirmDate { get; set; }
    
        public string BankID { get; set; }
    
        public string SelfLegalNumber { get; set; }
    
        public string SelfTranDocTypeID { get; set; }
    
        public System.Nullable<bool> MainSite { get; set; }
    
        public string CardCode { get; set; }
    
        public string SiteCode { get; set; }
    
        public string BankGiroAcctNbr { get; set; }
    
        public string BranchID { get; set; }
    
        public string SupAgentName { get; set; }
    
        public string SupAgentTaxRegNo { get; set; }
    
        public string NonDeductCode { get; set; }
    
        public string AssetTypeCode { get; set; }
    
        public System.Nullable<bool> Cash { get; set; }
    
        public System.Nullable<bool> CreditCard { get; set; }
    
        public System.Nullable<bool> Normal { get; set; }
    
        public string CardID { get; set; }
    
        public string CardHolderTaxID { get; set; }
    
        public string CardMemberName { get; set; }
    
        public System.Nullable<bool> Excluded { get; set; }
    
        public System.Nullable<bool> Deferred { get; set; }
    
        public System.Nullable<double> NonDeductAmt { get; set; }
    
        public System.Nullable<double> NonDeductDocAmt { get; set; }
    
        public System.Nullable<double> NonDeductRpt1Amt { get; set; }
    
        public System.Nullable<double> NonDeductRpt2Amt { get; set; }
    
        public System.Nullable<double> NonDeductRpt3Amt { get; set; }
    
        public System.Nullable<double> NonDeductVATAmt { get; set; }
    
        public System.Nullable<double> NonDeductVATDocAmt { get; set; }
    
        public System.Nullable<double> NonDeductVATRpt1Amt { get; set; }
    
        public System.Nullable<double> NonDeductVATRpt2Amt { get; set; }
    
        public System.Nullable<double> NonDeductVATRpt3Amt { get; set; }
    
        public string ImportNum { get; set; }
    
        public string ImportedFrom { get; set; }
    
        public System.Nullable<System.DateTimeOffset> ImportedDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AdvTaxInv", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AdvTaxInv { get; set; }
    
        public System.Nullable<bool> InPrice { get; set; }
    
        public string TranDocTypeID { get; set; }
    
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
    
        public string PaymentNumber { get; set; }
    
        public string CycleCode { get; set; }
    
        public System.Nullable<int> Duration { get; set; }
    
        public System.Nullable<System.DateTimeOffset> EndDate { get; set; }
    
        public System.Nullable<double> MaxValueAmt { get; set; }
    
        public System.Nullable<double> DocMaxValueAmt { get; set; }
    
        public System.Nullable<double> Rpt1MaxValueAmt { get; set; }
    
        public System.Nullable<double> Rpt2MaxValueAmt { get; set; }
    
        public System.Nullable<double> Rpt3MaxValueAmt { get; set; }
    
        public System.Nullable<bool> HoldInvoice { get; set; }
    
        public System.Nullable<bool> CopyLatestInvoice { get; set; }
    
        public System.Nullable<bool> OverrideEndDate { get; set; }
    
        public System.Nullable<bool> CycleInactive { get; set; }
    
        public System.Nullable<bool> RecurSource { get; set; }
    
        public System.Nullable<int> InstanceNum { get; set; }
    
        public System.Nullable<double> RecurBalance { get; set; }
    
        public System.Nullable<double> DocRecurBalance { get; set; }
    
        public System.Nullable<double> Rpt1RecurBalance { get; set; }
    
        public System.Nullable<double> Rpt2RecurBalance { get; set; }
    
        public System.Nullable<double> Rpt3RecurBalance { get; set; }
    
        public System.Nullable<System.DateTimeOffset> LastDate { get; set; }
    
        public System.Nullable<bool> IsRecurring { get; set; }
    
        public string InvoiceNumList { get; set; }
    
        public System.Nullable<bool> IsMaxValue { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
    
        public string CHISRCodeLine { get; set; }
    
        public string DMReason { get; set; }
    
        public System.Nullable<bool> UrgentPayment { get; set; }
    
        public string AGDocPageNum { get; set; }
    
        public string AGCAICAEMark { get; set; }
    
        public string AGCAICAENum { get; set; }
    
        public System.Nullable<System.DateTimeOffset> AGCAICAEExpirationDate { get; set; }
    
        public System.Nullable<bool> AGAvTaxCreditFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AGUseGoodDefaultMark", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AGUseGoodDefaultMark { get; set; }
    
        public string AGCustomsClearanceNum { get; set; }
    
        public string AGCustomsCode { get; set; }
    
        public string AGDestinationCode { get; set; }
    
        [Newtonsoft.Json.JsonProperty("HeadNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> HeadNum { get; set; }
    
        public string TranType { get; set; }
    
        public string TaxSvcID { get; set; }
    
        public System.Nullable<int> TWDeclareYear { get; set; }
    
        public System.Nullable<int> TWDeclarePeriod { get; set; }
    
        public string APChkGrpID { get; set; }
    
        public string InvoiceType { get; set; }
    
        public string PEComputationalCost { get; set; }
    
        public string ReferencedByBOE { get; set; }
    
        public string PEDUARefNum { get; set; }
    
        public string CustomsNumber { get; set; }
    
        public System.Nullable<System.DateTimeOffset> ReceivedDate { get; set; }
    
        public System.Nullable<int> CustOverride { get; set; }
    
        public string PrePaymentNum { get; set; }
    
        public System.Nullable<double> PrePaymentAmt { get; set; }
    
        public System.Nullable<double> DocPrePaymentAmt { get; set; }
    
        public System.Nullable<double> Rpt1PrePaymentAmt { get; set; }
    
        public System.Nullable<double> Rpt2PrePaymentAmt { get; set; }
    
        public System.Nullable<double> Rpt3PrePaymentAmt { get; set; }
    
        public System.Nullable<int> PEAPPayNum { get; set; }
    
        public System.Nullable<double> PEDetTaxAmt { get; set; }
    
        public string PEDetTaxCurrencyCode { get; set; }
    
        public System.Nullable<double> PESUNATDepAmt { get; set; }
    
        public System.Nullable<System.DateTimeOffset> PESUNATDepDate { get; set; }
    
        public string PESUNATDepNum { get; set; }
    
        public string PESUNATNum { get; set; }
    
        public System.Nullable<double> DocPEDetTaxAmt { get; set; }
    
        public System.Nullable<double> DocPESUNATDepAmt { get; set; }
    
        public string MXFiscalFolio { get; set; }
    
        public System.Nullable<bool> PEBOEIsMultiGen { get; set; }
    
        public string MXSerie { get; set; }
    
        public string MXFolio { get; set; }
    
        public string ChangedBy { get; set; }
    
        public System.Nullable<System.DateTimeOffset> ChangeDate { get; set; }
    
        public System.Nullable<int> PrePayHeadNum { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MXRetentionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MXRetentionCode { get; set; }
    
        public string PERefDocID { get; set; }
    
        public string PEReasonCode { get; set; }
    
        public string PEReasonDesc { get; set; }
    
        public string MYImportNum { get; set; }
    
        public string TWGUIRegNumSeller { get; set; }
    
        public string TWGUIRegNumBuyer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("MXTARCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MXTARCode { get; set; }
    
        public System.Nullable<bool> GRNIClearing { get; set; }
    
        public System.Nullable<int> PEFiscalCreditOperStatus { get; set; }
    
        public string PEInternatTaxAgr { get; set; }
    
        public string PERentType { get; set; }
    
        public string PEPurchaseType { get; set; }
    
        public string THRefInvoiceNum { get; set; }
    
        public System.Nullable<int> THRefVendorNum { get; set; }
    
        public System.Nullable<System.DateTimeOffset> JPSummarizationDate { get; set; }
    
        public System.Nullable<System.DateTimeOffset> JPBillingDate { get; set; }
    
        public string JPBillingNumber { get; set; }
    
        public System.Nullable<bool> SelfInvoice { get; set; }
    
        public System.Nullable<bool> Printed { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
    
        public string PLInvoiceReference { get; set; }
    
        public string INPortCode { get; set; }
    
        public System.Nullable<bool> AllowChgAfterPrint { get; set; }
    
        public System.Nullable<bool> AllowMultInvcReceipts { get; set; }
    
        public string BankName { get; set; }
    
        public string BaseCurrencyID { get; set; }
    
        public string BaseCurrSymbol { get; set; }
    
        public string BillAddressList { get; set; }
    
        public System.Nullable<bool> CanChangeTaxLiab { get; set; }
    
        public System.Nullable<bool> COIFRSCalculation { get; set; }
    
        public System.Nullable<bool> COIFRSEnabled { get; set; }
    
        public System.Nullable<double> COIFRSFinancialCharge { get; set; }
    
        public System.Nullable<double> COIFRSInterestRate { get; set; }
    
        public System.Nullable<int> COIFRSNumberOfPeriods { get; set; }
    
        public System.Nullable<double> COIFRSPresentValue { get; set; }
    
        public System.Nullable<bool> CPayIMReceived { get; set; }
    
        public System.Nullable<bool> CPayOpenPayable { get; set; }
    
        public System.Nullable<double> CumulativeBalance { get; set; }
    
        public System.Nullable<bool> CurrencySwitch { get; set; }
    
        public System.Nullable<int> CurrInstanceNum { get; set; }
    
        public string CurrSymbol { get; set; }
    
        public System.Nullable<bool> DisableAplDate { get; set; }
    
        public System.Nullable<double> DocCOIFRSFinancialCharge { get; set; }
    
        public System.Nullable<double> DocCOIFRSPresentValue { get; set; }
    
        public System.Nullable<double> DocCumulativeBalance { get; set; }
    
        public System.Nullable<double> DocInvoiceVariance { get; set; }
    
        public System.Nullable<double> DocMiscChrgNonDeducTax { get; set; }
    
        public System.Nullable<double> DocMiscChrgVariance { get; set; }
    
        public System.Nullable<double> DocScrHdrExpTotal { get; set; }
    
        public System.Nullable<double> DocSourceRecurBalance { get; set; }
    
        public System.Nullable<bool> DocumentPrinted { get; set; }
    
        public System.Nullable<double> DspGuiImportTaxBasis { get; set; }
    
        public System.Nullable<bool> EnableAssignLegNum { get; set; }
    
        public System.Nullable<bool> EnableCPay { get; set; }
    
        public System.Nullable<bool> EnableDueDate { get; set; }
    
        public System.Nullable<bool> EnableExchangeRate { get; set; }
    
        public System.Nullable<bool> EnableLockRate { get; set; }
    
        public System.Nullable<bool> EnableTaxExRate { get; set; }
    
        public System.Nullable<bool> EnableTaxLock { get; set; }
    
        public System.Nullable<bool> EnableTranDocType { get; set; }
    
        public System.Nullable<bool> EnableVoidLegNum { get; set; }
    
        public string ExchangeRateDate { get; set; }
    
        public System.Nullable<bool> GuiTaxBasisFlag { get; set; }
    
        public System.Nullable<bool> HasLegNumCnfg { get; set; }
    
        public string IBANCode { get; set; }
    
        public string InvoiceTypeDesc { get; set; }
    
        public System.Nullable<double> InvoiceVariance { get; set; }
    
        public System.Nullable<bool> IsLatestRecurrence { get; set; }
    
        public System.Nullable<bool> IsLcked { get; set; }
    
        public System.Nullable<bool> IsOnlyMiscRecords { get; set; }
    
        public System.Nullable<bool> LACTaxCalcEnabled { get; set; }
    
        public System.Nullable<int> LatestInvoice { get; set; }
    
        public string LatestInvString { get; set; }
    
        public string LegalNumberMessage { get; set; }
    
        public System.Nullable<bool> LineOrMscChrgExists { get; set; }
    
        public string LockStatus { get; set; }
    
        public System.Nullable<double> MiscChrgNonDeducTax { get; set; }
    
        public System.Nullable<double> MiscChrgVariance { get; set; }
    
        public System.Nullable<System.DateTimeOffset> NextInvoiceDate { get; set; }
    
        public System.Nullable<bool> NoChangeRecur { get; set; }
    
        public string PayMethod { get; set; }
    
        public System.Nullable<bool> PEIsNRInvc { get; set; }
    
        public System.Nullable<bool> PostInvtyWipCos { get; set; }
    
        public string RecalcAmts { get; set; }
    
        public System.Nullable<bool> Recurring { get; set; }
    
        public string RecurringState { get; set; }
    
        public System.Nullable<bool> ReturnFlag { get; set; }
    
        public System.Nullable<double> Rpt1COIFRSFinancialCharge { get; set; }
    
        public System.Nullable<double> Rpt1COIFRSPresentValue { get; set; }
    
        public System.Nullable<double> Rpt1CumulativeBalance { get; set; }
    
        public System.Nullable<double> Rpt1InvoiceVariance { get; set; }
    
        public System.Nullable<double> Rpt1MiscChrgNonDeducTax { get; set; }
    
        public System.Nullable<double> Rpt1MiscChrgVariance { get; set; }
    
        public System.Nullable<double> Rpt1ScrDiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrHdrExpTotal { get; set; }
    
        public System.Nullable<double> Rpt1ScrHdrMiscChrgTotal { get; set; }
    
        public System.Nullable<double> Rpt1ScrInvLineTotal { get; set; }
    
        public System.Nullable<double> Rpt1ScrInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrInvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt1ScrInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrLACTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrRounding { get; set; }
    
        public System.Nullable<double> Rpt1ScrTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotBOEWithholding { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotDedTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotReportableAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotSelfAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotTaxableAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrTotWithholdingAmt { get; set; }
    
        public System.Nullable<double> Rpt1ScrUnpostedBal { get; set; }
    
        public System.Nullable<double> Rpt1SourceRecurBalance { get; set; }
    
        public System.Nullable<double> Rpt2COIFRSFinancialCharge { get; set; }
    
        public System.Nullable<double> Rpt2COIFRSPresentValue { get; set; }
    
        public System.Nullable<double> Rpt2CumulativeBalance { get; set; }
    
        public System.Nullable<double> Rpt2InvoiceVariance { get; set; }
    
        public System.Nullable<double> Rpt2MiscChrgNonDeducTax { get; set; }
    
        public System.Nullable<double> Rpt2MiscChrgVariance { get; set; }
    
        public System.Nullable<double> Rpt2ScrDiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrHdrExpTotal { get; set; }
    
        public System.Nullable<double> Rpt2ScrHdrMiscChrgTotal { get; set; }
    
        public System.Nullable<double> Rpt2ScrInvLineTotal { get; set; }
    
        public System.Nullable<double> Rpt2ScrInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrInvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt2ScrInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrLACTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrRounding { get; set; }
    
        public System.Nullable<double> Rpt2ScrTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotBOEWithholding { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotDedTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotReportableAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotSelfAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotTaxableAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrTotWithholdingAmt { get; set; }
    
        public System.Nullable<double> Rpt2ScrUnpostedBal { get; set; }
    
        public System.Nullable<double> Rpt2SourceRecurBalance { get; set; }
    
        public System.Nullable<double> Rpt3COIFRSFinancialCharge { get; set; }
    
        public System.Nullable<double> Rpt3COIFRSPresentValue { get; set; }
    
        public System.Nullable<double> Rpt3CumulativeBalance { get; set; }
    
        public System.Nullable<double> Rpt3InvoiceVariance { get; set; }
    
        public System.Nullable<double> Rpt3MiscChrgNonDeducTax { get; set; }
    
        public System.Nullable<double> Rpt3MiscChrgVariance { get; set; }
    
        public System.Nullable<double> Rpt3ScrDiscountAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrHdrExpTotal { get; set; }
    
        public System.Nullable<double> Rpt3ScrHdrMiscChrgTotal { get; set; }
    
        public System.Nullable<double> Rpt3ScrInvLineTotal { get; set; }
    
        public System.Nullable<double> Rpt3ScrInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrInvoiceBal { get; set; }
    
        public System.Nullable<double> Rpt3ScrInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrLACTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrRounding { get; set; }
    
        public System.Nullable<double> Rpt3ScrTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotBOEWithholding { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotDedTaxAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotInvoiceAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotReportableAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotSelfAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotTaxableAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrTotWithholdingAmt { get; set; }
    
        public System.Nullable<double> Rpt3ScrUnpostedBal { get; set; }
    
        public System.Nullable<double> Rpt3SourceRecurBalance { get; set; }
    
        public System.Nullable<double> RptScrTotWithholdingAmt { get; set; }
    
        public System.Nullable<int> RvnJrnUID { get; set; }
    
        public System.Nullable<double> ScrDiscountAmt { get; set; }
    
        public System.Nullable<double> ScrDocDiscountAmt { get; set; }
    
        public System.Nullable<double> ScrDocHdrMiscChrgTotal { get; set; }
    
        public System.Nullable<double> ScrDocInvLineTotal { get; set; }
    
        public System.Nullable<double> ScrDocInvoiceAmt { get; set; }
    
        public System.Nullable<double> ScrDocInvoiceBal { get; set; }
    
        public System.Nullable<double> ScrDocInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> ScrDocRounding { get; set; }
    
        public System.Nullable<double> ScrDocTaxAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotBOEWithholding { get; set; }
    
        public System.Nullable<double> ScrDocTotDedTaxAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotInvoiceAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotReportableAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotSelfAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotTaxableAmt { get; set; }
    
        public System.Nullable<double> ScrDocTotWithholdingAmt { get; set; }
    
        public System.Nullable<double> ScrDocUnpostedBal { get; set; }
    
        public System.Nullable<double> ScrHdrExpTotal { get; set; }
    
        public System.Nullable<double> ScrHdrMiscChrgTotal { get; set; }
    
        public System.Nullable<double> ScrInvLineTotal { get; set; }
    
        public System.Nullable<double> ScrInvoiceAmt { get; set; }
    
        public System.Nullable<double> ScrInvoiceBal { get; set; }
    
        public string ScrInvoiceRef { get; set; }
    
        public System.Nullable<double> ScrInvoiceVendorAmt { get; set; }
    
        public System.Nullable<double> ScrLACDocTaxAmt { get; set; }
    
        public System.Nullable<double> ScrLACTaxAmt { get; set; }
    
        public System.Nullable<double> ScrRounding { get; set; }
    
        public System.Nullable<double> ScrTaxAmt { get; set; }
    
        public System.Nullable<double> ScrTotBOEWithholding { get; set; }
    
        public System.Nullable<double> ScrTotDedTaxAmt { get; set; }
    
        public System.Nullable<double> ScrTotInvoiceAmt { get; set; }
    
        public System.Nullable<double> ScrTotReportableAmt { get; set; }
    
        public System.Nullable<double> ScrTotSelfAmt { get; set; }
    
        public System.Nullable<double> ScrTotTaxableAmt { get; set; }
    
        public System.Nullable<double> ScrTotWithholdingAmt { get; set; }
    
        public System.Nullable<double> ScrUnpostedBal { get; set; }
    
        public System.Nullable<bool> SkipRecurring { get; set; }
    
        public string SourceInvoiceNum { get; set; }
    
        public System.Nullable<System.DateTimeOffset> SourceLastDate { get; set; }
    
        public System.Nullable<double> SourceRecurBalance { get; set; }
    
        public string SwiftCode { get; set; }
    
        public string SystemTranType { get; set; }
    
        public System.Nullable<double> TaxExchangeRate { get; set; }
    
        public System.Nullable<bool> TaxLinesExist { get; set; }
    
        public System.Nullable<bool> TaxRateLinesExist { get; set; }
    
        public System.Nullable<int> TotalInstanceNum { get; set; }
    
        public string TranDocTypeDescription { get; set; }
    
        public System.Nullable<System.DateTimeOffset> TransApplyDate { get; set; }
    
        public System.Nullable<bool> UseTaxRate { get; set; }
    
        public System.Nullable<bool> VendorInactive { get; set; }
    
        public System.Nullable<bool> VendorPayHold { get; set; }
    
        public System.Nullable<System.DateTimeOffset> VNDateReceived { get; set; }
    
        public string VNInvoiceType { get; set; }
    
        public string XRateLabel { get; set; }
    
        public System.Nullable<bool> ApplyAPPrePayAuto { get; set; }
    
        public System.Nullable<bool> PLVendorAutoInvoiceNum { get; set; }
    
        public string PEFiscalCreditOperStatusDsp { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
    
        public string AGCustomsDescription { get; set; }
    
        public string AGDestinationDescription { get; set; }
    
        public System.Nullable<bool> APInvRecurringCycleInactive { get; set; }
    
        public string APInvRecurringCycleDescription { get; set; }
    
        public string APLOCIDDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrSymbol { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrencyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrencyID { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrDesc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("CurrencyCodeDocumentDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeDocumentDesc { get; set; }
    
        public string GLCntrlDescription { get; set; }
    
        public string GLCntrlTypeDescription { get; set; }
    
        public string JournalCodeJrnlDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PayMethodType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> PayMethodType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PayMethodSummarizePerCustomer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> PayMethodSummarizePerCustomer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PayMethodName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayMethodName { get; set; }
    
        public string RateGrpCodeDescription { get; set; }
    
        public string TaxRateGrpDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TaxRegionCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCodeDescription { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TermsCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCodeDescription { get; set; }
    
        public string TermsCodeTermsType { get; set; }
    
        public string THRefVendorNumName { get; set; }
    
        public string THRefVendorNumVendorID { get; set; }
    
        public System.Nullable<int> VendBankPMUID { get; set; }
    
        public string VendBankCardCode { get; set; }
    
        public string VendBankBankAcctNumber { get; set; }
    
        public string VendBankIBANCode { get; set; }
    
        public string VendBankBankGiroAcctNbr { get; set; }
    
        public string VendBankSwiftNum { get; set; }
    
        public string VendBankLocalBIC { get; set; }
    
        public string VendBankBankName { get; set; }
    
        public string VendorNumCurrencyCode { get; set; }
    
        public string VendorNumZIP { get; set; }
    
        public string VendorNumAddress2 { get; set; }
    
        public string VendorNumAddress3 { get; set; }
    
        public string VendorNumCity { get; set; }
    
        public string VendorNumAddress1 { get; set; }
    
        public string VendorNumCountry { get; set; }
    
        public string VendorNumVendorID { get; set; }
    
        public string VendorNumTermsCode { get; set; }
    
        public string VendorNumDefaultFOB { get; set; }
    
        public string VendorNumState { get; set; }
    
        public string VendorNumName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
    
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static APInvHedRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<APInvHedRow>(data);
        }
    }
}
