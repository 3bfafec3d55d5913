/*
 * Describes one field of a document type as a WCF data contract: its data type, number and text
 * formatting, padding, choice list, default value, required-entry rules and lookup roles,
 * exchanged with clients through DataContractSerializer. The class holds only auto-properties with
 * no logic. Any rule that links members, such as which options apply to which DataType, must be
 * kept by the code that fills or reads them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    /// <summary>
    /// The Name and Namespace here, not the CLR names, set the XML type and element names on the
    /// wire, so changing either breaks clients built against the current contract.
    /// </summary>
    [DataContract(Name = "DocTypeField", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class DocTypeField
    {
        /// <summary>
        /// Members with no Order are written first, sorted alphabetically by Name and ahead of
        /// every ordered member, so moving these declarations does not change the XML.
        /// </summary>
        [DataMember(Name = "AllowNewEntry")]
        public bool AllowNewEntry { get; set; }
        [DataMember(Name = "AddNewEntry")]
        public bool AddNewEntry {get; set; }
        [DataMember(Name = "AllowMultipleSelection")]
        public bool AllowMultipleSelection {get; set; }
        [DataMember(Name = "MapToOutlookField")]
        public bool MapToOutlookField {get; set; }
        /// <summary>
        /// Nullable, so an absent or nil element leaves null rather than the enum's zero value;
        /// nothing here ties it to MapToOutlookField.
        /// </summary>
        [DataMember(Name = "OutlookField")]
        public DocTypeFieldOutlookFieldType? OutlookField {get; set; }
        /// <summary>
        /// IsRequired is not set on any member, so a missing element leaves Guid.Empty here, null
        /// in strings and the list, and false or 0 in value types.
        /// </summary>
        [DataMember(Name = "CatalogId")]
        public Guid CatalogId {get; set; }
        [DataMember(Name = "CatalogName")]
        public string CatalogName {get; set; }
        [DataMember(Name = "DataType")]
        public DocTypeFieldDataType DataType {get; set; }
        [DataMember(Name = "DecimalLength")]
        public int DecimalLength { get; set; }
		[DataMember(Name = "DefaultValue")]
		public string DefaultValue {get; set; }
		[DataMember(Name = "DocTypeId")]
		public Guid DocTypeId {get; set; }
		[DataMember(Name = "DocTypeName")]
		public string DocTypeName {get; set; }
		/// <summary>
		/// Null when the element is absent, which stays distinct on the wire from an empty list.
		/// </summary>
		[DataMember(Name = "FieldChoices")]
		public List<string> FieldChoices {get; set;}
		[DataMember(Name = "Format")]
		public string Format {get; set; }
		[DataMember(Name = "Id")]
		public Guid Id {get; set; }
        [DataMember(Name = "LeftPad")]
        public bool LeftPad {get; set; }
        [DataMember(Name = "LeftPadChar")]
        public string LeftPadChar {get; set; }
        [DataMember(Name = "MultiLineText")]
        public bool MultiLineText {get; set; }
		[DataMember(Name = "Name")]
		public string Name {get; set; }
		[DataMember(Name = "DisplayName")]
		public string DisplayName {get; set; }
		[DataMember(Name = "RequiredEntry")]
		public bool RequiredEntry {get; set; }
        [DataMember(Name = "RightPad")]
        public bool RightPad {get; set; }
        [DataMember(Name = "RightPadChar")]
        public string RightPadChar {get; set; }
        [DataMember(Name = "UseNumberGroupSeparator")]
        public bool UseNumberGroupSeparator {get; set; }
        [DataMember(Name = "ZeroFillDecimal")]
        public bool ZeroFillDecimal {get; set; }
        /// <summary>
        /// From here every member has an Order, so these are written after all unordered members,
        /// lower groups first and alphabetically within a group: Order 1 comes out as
        /// AutoCaptureDate, DefaultCurrentDate, KeepFieldChoicesSorted, MultiLineTextHeight,
        /// MultiLineTextWrap, UseFieldChoiceList.
        /// </summary>
        [DataMember(Name = "AutoCaptureDate", Order = 1)]
        public bool? AutoCaptureDate {get; set;}
        [DataMember(Name = "MultiLineTextHeight", Order = 1)]
        public int? MultiLineTextHeight {get; set; }
        [DataMember(Name = "MultiLineTextWrap", Order = 1)]
        public bool? MultiLineTextWrap {get; set; }
        [DataMember(Name = "UseFieldChoiceList", Order = 1)]
        public bool? UseFieldChoiceList {get; set; }
        [DataMember(Name = "KeepFieldChoicesSorted", Order = 1)]
        public bool? KeepFieldChoicesSorted { get; set; }
        [DataMember(Name = "DefaultCurrentDate", Order = 1)]
        public bool? DefaultCurrentDate { get; set; }
        [DataMember(Name = "AutoIncrement", Order = 2)]
        public bool? AutoIncrement {get; set; }
        /// <summary>
        /// A plain long, unlike the nullable AutoIncrement beside it, so an absent element reads as
        /// 0 and cannot be told apart from a sent 0.
        /// </summary>
        [DataMember(Name = "IncrementedValue", Order = 2)]
        public long IncrementedValue {get; set; }
        [DataMember(Name = "IsFieldLookupKeyField", Order = 3)]
        public bool IsFieldLookupKeyField {get; set; }
        [DataMember(Name = "IsFieldLookupPopulateField", Order = 3)]
        public bool IsFieldLookupPopulateField {get; set; }
        /// <summary>
        /// Null when absent; the class does not require this id and RequiredEntryDependsOnValue to
        /// be set together.
        /// </summary>
        [DataMember(Name = "RequiredEntryDependsOnDocTypeFieldId", Order = 4)]
        public Guid? RequiredEntryDependsOnDocTypeFieldId {get; set; }
        [DataMember(Name = "RequiredEntryDependsOnValue", Order = 4)]
        public string RequiredEntryDependsOnValue {get; set; }
        [DataMember(Name = "FieldChoicesDependOnDocTypeFieldId", Order = 5)]
        public Guid? FieldChoicesDependOnDocTypeFieldId {get; set; }
        /// <summary>
        /// The only Order 6 member, so it is always the last element written.
        /// </summary>
        [DataMember(Name = "IsLineItem", Order = 6)]
        public bool IsLineItem { get; set; }
    }
}
