namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc {
    using System = global::System;

    /// <summary>
    /// POHeaderList
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class POHeaderListRow {

        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }

        /// <summary>
        /// If this order is Open then set this to true.
        ///</summary>
        ///<remarks>
        /// If this order is Open then set this to true.
        ///</remarks>
        public bool? OpenOrder { get; set; }

        /// <summary>
        /// If this PO is to be voided then set this field to true.
        ///</summary>
        ///<remarks>
        /// If this PO is to be voided then set this field to true.
        ///</remarks>
        public bool? VoidOrder { get; set; }

        /// <summary>
        /// PO Number.
        ///</summary>
        ///<remarks>
        /// This needs to be supplied when the PO is to be processed.
        ///</remarks>
        public int? PONum { get; set; }

        /// <summary>
        /// The entry person name.
        ///</summary>
        public string EntryPerson { get; set; }

        /// <summary>
        /// The order date.
        ///</summary>
        public System.DateTimeOffset? OrderDate { get; set; }

        public string FOB { get; set; }

        /// <summary>
        /// A Ship Via code identifies which shipping company and service class should be used for an Purchase Order.
        ///</summary>
        [Newtonsoft.Json.JsonProperty("ShipViaCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode { get; set; }

        /// <summary>
        /// Payment Terms.
        ///</summary>
        ///<remarks>
        /// Select the payment terms to assign to the AP Invoice that will be generated when this PO is received.
        ///</remarks>
        [Newtonsoft.Json.JsonProperty("TermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCode { get; set; }

        /// <summary>
        /// The ship name.
        ///</summary>
        public string ShipName { get; set; }

        /// <summary>
        /// The ship address.
        ///</summary>
        public string ShipAddress1 { get; set; }

        /// <summary>
        /// The ship address 2.
        ///</summary>
        public string ShipAddress2 { get; set; }

        /// <summary>
        /// The ship address 3.
        ///</summary>
        public string ShipAddress3 { get; set; }

        /// <summary>
        /// The ship city.
        ///</summary>
        public string ShipCity { get; set; }

        /// <summary>
        /// The ship state.
        ///</summary>
        public string ShipState { get; set; }

        /// <summary>
        /// The ship country.
        ///</summary>
        public string ShipCountry { get; set; }

        /// <summary>
        /// Buyer ID. This field is defaulted from the user that created the PO.
        ///</summary>
        public string BuyerID { get; set; }

        /// <summary>
        /// Vendor Number.
        ///</summary>
        ///<remarks>
        /// This needs to be supplied when the PO is to be processed.
        ///</remarks>
        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum { get; set; }

        /// <summary>
        /// Purchase Point.
        ///</summary>
        ///<remarks>
        /// The Purchase Point this PO will be ordered from.
        ///</remarks>
        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint { get; set; }

        public bool? OrderHeld { get; set; }

        public string ShipToConName { get; set; }

        /// <summary>
        /// The Ready to Print check box determines if this PO has been released for printing.
        ///</summary>
        ///<remarks>
        /// The Ready to Print check box determines if this PO has been released for printing.
        ///</remarks>
        public bool? ReadyToPrint { get; set; }

        /// <summary>
        /// The Vendor ID.
        ///</summary>
        public string VendorVendorID { get; set; }

        /// <summary>
        /// The Vendor name.
        ///</summary>
        public string VendorName { get; set; }

        /// <summary>
        /// The Buyer Name.
        ///</summary>
        public string BuyerIDName { get; set; }

        /// <summary>
        /// Description for the FOB Code.
        ///</summary>
        [Newtonsoft.Json.JsonProperty("FOBDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FOBDescription { get; set; }

        /// <summary>
        /// The date that this PO was approved.
        ///</summary>
        public System.DateTimeOffset? ApprovedDate { get; set; }

        /// <summary>
        /// The name of the person that approved this PO.
        ///</summary>
        public string ApprovedBy { get; set; }

        /// <summary>
        /// The Ship Via description.
        ///</summary>
        public string ShipViaCodeDescription { get; set; }

        /// <summary>
        /// Terms Code Description.
        ///</summary>
        [Newtonsoft.Json.JsonProperty("TermsCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCodeDescription { get; set; }

        /// <summary>
        /// Approve or Un-approve the PO in question.
        ///</summary>
        ///<remarks>
        /// Approve or Un-approve the PO in question
        ///</remarks>
        public bool? Approve { get; set; }

        /// <summary>
        /// Approval Status of the PO in question.
        ///</summary>
        public string ApprovalStatus { get; set; }

        /// <summary>
        /// Order Number.
        ///</summary>
        ///<remarks>
        /// The Order number that this PO is referencing.
        ///</remarks>
        public int? OrderNum { get; set; }

        /// <summary>
        /// PO Type
        ///</summary>
        public string POType { get; set; }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static POHeaderListRow FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<POHeaderListRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
