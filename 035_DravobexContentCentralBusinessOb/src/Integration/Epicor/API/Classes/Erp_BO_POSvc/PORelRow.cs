namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class PORelRow 
    {
        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        
        public System.Nullable<bool> OpenRelease { get; set; }
        
        public System.Nullable<bool> VoidRelease { get; set; }
        
        public System.Nullable<int> PONum { get; set; }
        
        public System.Nullable<int> POLine { get; set; }
        
        public System.Nullable<int> PORelNum { get; set; }
        
        public System.Nullable<System.DateTimeOffset> DueDate { get; set; }
        
        public System.Nullable<double> XRelQty { get; set; }
        
        public System.Nullable<double> PurchasingFactor { get; set; }
        
        public System.Nullable<double> RelQty { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(20)]
        public string JobNum { get; set; }
        
        public System.Nullable<int> AssemblySeq { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(1)]
        public string JobSeqType { get; set; }
        
        public System.Nullable<int> JobSeq { get; set; }
        
        [Newtonsoft.Json.JsonProperty("WarehouseCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WarehouseCode { get; set; }
        
        public System.Nullable<double> ReceivedQty { get; set; }
        
        public System.Nullable<bool> ExpOverride { get; set; }
        
        public System.Nullable<int> ReqNum { get; set; }
        
        public System.Nullable<int> ReqLine { get; set; }
        
        [Newtonsoft.Json.JsonProperty("Plant", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Plant { get; set; }
        
        public System.Nullable<System.DateTimeOffset> PromiseDt { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ProjectID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectID { get; set; }
        
        public System.Nullable<bool> Confirmed { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string ConfirmVia { get; set; }
        
        public System.Nullable<System.DateTimeOffset> ReqChgDate { get; set; }
        
        public System.Nullable<double> ReqChgQty { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(1)]
        public string LockRel { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string RefDisplayAccount { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string RefType { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string RefCode { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string RefCodeDesc { get; set; }
        
        public System.Nullable<int> OrderNum { get; set; }
        
        public System.Nullable<int> OrderLine { get; set; }
        
        public System.Nullable<int> OrderRelNum { get; set; }
        
        public System.Nullable<bool> Linked { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string ExtCompany { get; set; }
        
        public System.Nullable<double> ShippedQty { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(20)]
        public string TranType { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string GlbCompany { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string GlbPlant { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string GlbWarehouse { get; set; }
        
        public System.Nullable<bool> GlbCreateJobMtl { get; set; }
        
        public System.Nullable<System.DateTimeOffset> ShippedDate { get; set; }
        
        public System.Nullable<int> ContainerID { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(1)]
        public string PurchasingFactorDirection { get; set; }
        
        public System.Nullable<System.DateTimeOffset> PreviousDueDate { get; set; }
        
        public System.Nullable<double> BaseQty { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string BaseUOM { get; set; }
        
        public System.Nullable<int> BTOOrderNum { get; set; }
        
        public System.Nullable<int> BTOOrderLine { get; set; }
        
        public System.Nullable<int> BTOOrderRelNum { get; set; }
        
        public System.Nullable<bool> DropShip { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string ShipToNum { get; set; }
        
        public System.Nullable<int> SoldToNum { get; set; }
        
        public System.Nullable<double> SMIRcvdQty { get; set; }
        
        public System.Nullable<int> ShpConNum { get; set; }
        
        public System.Nullable<int> ShipToCustNum { get; set; }
        
        public System.Nullable<int> MangCustNum { get; set; }
        
        public System.Nullable<bool> UseOTS { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string OTSName { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string OTSAddress1 { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string OTSAddress2 { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string OTSAddress3 { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(20)]
        public string OTSCity { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string OTSState { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string OTSZIP { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(16)]
        public string OTSResaleID { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string OTSContact { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string OTSFaxNum { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string OTSPhoneNum { get; set; }
        
        public System.Nullable<int> OTSCountryNum { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(200)]
        public string ComplianceMsg { get; set; }
        
        public System.Nullable<bool> PORelOpen { get; set; }
        
        public System.Nullable<bool> Mapping { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(15)]
        public string PhaseID { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string WBSPhaseID { get; set; }
        
        public System.Nullable<bool> IsMultiRel { get; set; }
        
        /// <summary>
        /// For Concurrency. Every time this row is modified, this value is modified.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<long> SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> SysRowID { get; set; }
        
        public System.Nullable<double> SMIRemQty { get; set; }
        
        public System.Nullable<bool> LockQty { get; set; }
        
        public System.Nullable<bool> LockDate { get; set; }
        
        public System.Nullable<bool> DueDateChanged { get; set; }
        
        /// <summary>
        /// Contract ID which, if set along with the Contract Line (&lt;see cref=&quot;POLine&quot;/&gt;) and Contract Release (&lt;see cref=&quot;PORelNum&quot;/&gt;), identifies the &lt;see cref=&quot;T:Ice.Contracts.Tables.CTPriceCh&quot;/&gt; record containing the blanket price that must be used instead of the (PO) line price.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string ContractID { get; set; }
        
        public System.Nullable<bool> LinkToContract { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(2)]
        public string Status { get; set; }
        
        public System.Nullable<double> ArrivedQty { get; set; }
        
        public System.Nullable<double> InvoicedQty { get; set; }
        
        public System.Nullable<System.DateTimeOffset> NeedByDate { get; set; }
        
        public System.Nullable<bool> LockNeedByDate { get; set; }
        
        public System.Nullable<double> InspectionQty { get; set; }
        
        public System.Nullable<double> FailedQty { get; set; }
        
        public System.Nullable<double> PassedQty { get; set; }
        
        public System.Nullable<bool> ProjProcessed { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(1)]
        public string DeliverTo { get; set; }
        
        public System.Nullable<bool> Taxable { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(300)]
        public string TaxExempt { get; set; }
        
        public System.Nullable<bool> NoTaxRecalc { get; set; }
        
        public System.Nullable<bool> ContainerShipped { get; set; }
        
        public System.Nullable<bool> ContractOrder { get; set; }
        
        public System.Nullable<bool> DelPoSug { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string DispGLAcct { get; set; }
        
        public System.Nullable<bool> EnableBTOOrderNum { get; set; }
        
        public System.Nullable<bool> EnableGLAcct { get; set; }
        
        public System.Nullable<double> EstUnitCost { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string ExpDesc { get; set; }
        
        public System.Nullable<bool> FromPOSugChg { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string GlbPlantName { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string GlbWhseName { get; set; }
        
        public System.Nullable<bool> Inspection { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string IUM { get; set; }
        
        public System.Nullable<bool> Lock { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string MangCustID { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string MangCustName { get; set; }
        
        public System.Nullable<bool> NotCompliant { get; set; }
        
        public System.Nullable<bool> OrderHeld { get; set; }
        
        public System.Nullable<bool> POHeaderApprove { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string POType { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(8)]
        public string PUM { get; set; }
        
        /// <summary>
        /// Purchasing Point associated with the order for the line. This is a display field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string RefCodeStatus { get; set; }
        
        public string ShipToAddressList { get; set; }
        
        public string StatusDescription { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(60)]
        public string TranTypeDesc { get; set; }
        
        public System.Nullable<bool> UseGlbFields { get; set; }
        
        /// <summary>
        /// Associated Vendor
        /// </summary>
        [Newtonsoft.Json.JsonProperty("VendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorID { get; set; }
        
        /// <summary>
        /// Name of the associated Vendor.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string VendorName { get; set; }
        
        /// <summary>
        /// Use a consolidate Job-to-PO on receipt. This option displays for subcontract releases that are linked to a job to allow you to jump to the Receiving Entry program and use the Job to PO receipt method.
        /// </summary>
        public System.Nullable<bool> ConsolidatedPO { get; set; }
        
        public System.Nullable<double> DocTotalDedTax { get; set; }
        
        public System.Nullable<double> DocTotalSATax { get; set; }
        
        public System.Nullable<double> DocTotalTax { get; set; }
        
        public System.Nullable<double> Rpt1TotalDedTax { get; set; }
        
        public System.Nullable<double> Rpt1TotalSATax { get; set; }
        
        public System.Nullable<double> Rpt1TotalTax { get; set; }
        
        public System.Nullable<double> Rpt2TotalDedTax { get; set; }
        
        public System.Nullable<double> Rpt2TotalSATax { get; set; }
        
        public System.Nullable<double> Rpt2TotalTax { get; set; }
        
        public System.Nullable<double> Rpt3TotalDedTax { get; set; }
        
        public System.Nullable<double> Rpt3TotalSATax { get; set; }
        
        public System.Nullable<double> Rpt3TotalTax { get; set; }
        
        public System.Nullable<double> TotalDedTax { get; set; }
        
        public System.Nullable<double> TotalSATax { get; set; }
        
        public System.Nullable<double> TotalTax { get; set; }
        
        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> BitFlag { get; set; }
        
        /// <summary>
        /// Assembly CMP
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string AssemblySeqDescription { get; set; }
        
        /// <summary>
        /// Related Container's Promise Date.
        /// </summary>
        public System.Nullable<System.DateTimeOffset> ContainerHeaderPromiseDate { get; set; }
        
        /// <summary>
        /// Related Container's Due Date
        /// </summary>
        public System.Nullable<System.DateTimeOffset> ContainerHeaderDueDate { get; set; }
        
        /// <summary>
        /// The Name of the plant associated with the warehouse as looked up from &lt;see cref=&quot;T:Erp.Tables.Plant&quot;/&gt;
        /// This is a display only field.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string PlantName { get; set; }
        
        /// <summary>
        /// Line Description of the related Purchase Order Line that is currently being used.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string POLineLineDesc { get; set; }
        
        /// <summary>
        /// Vendor Part Number from the related Purchase Order Line to help match it with the vendor.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string POLineVenPartNum { get; set; }
        
        /// <summary>
        /// Part Number from the related Purchase Order Line.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string POLinePartNum { get; set; }
        
        /// <summary>
        /// Associated PONumShip's Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string PONumShipName { get; set; }
        
        /// <summary>
        /// Associated PONumShip's Contact Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string PONumShipToConName { get; set; }
        
        /// <summary>
        /// Project's Description
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(60)]
        public string ProjectIDDescription { get; set; }
        
        /// <summary>
        /// Line Description
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string ReqLineLineDesc { get; set; }
        
        /// <summary>
        /// Associated ReqNumShip's Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string ReqNumShipName { get; set; }
        
        /// <summary>
        /// Associated ReqNumShipToCon's Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string ReqNumShipToConName { get; set; }
        
        /// <summary>
        /// Mfg BTName
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(200)]
        public string ShipToCustNumBTName { get; set; }
        
        /// <summary>
        /// Customer Type ID.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string ShipToCustNumCustID { get; set; }
        
        /// <summary>
        /// Bill To Customer&apos;s Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(60)]
        public string ShipToCustNumName { get; set; }
        
        /// <summary>
        /// Customer Type ID.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(10)]
        public string SoldToNumCustID { get; set; }
        
        /// <summary>
        /// BTName
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(200)]
        public string SoldToNumBTName { get; set; }
        
        /// <summary>
        /// Bill To Customer&apos;s Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(60)]
        public string SoldToNumName { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string WarehouseCodeDescription { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string WBSPhaseDescription { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        public static PORelRow FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PORelRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
