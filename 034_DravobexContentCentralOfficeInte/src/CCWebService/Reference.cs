namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService
{
    using System;
    
    
    /// <summary>
    /// Represents data about a document type field.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypeField", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DocTypeField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AddNewEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowMultipleSelectionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowNewEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid CatalogIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CatalogNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DocTypeFieldDataType DataTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DecimalLengthField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisplayNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocTypeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DocTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] FieldChoicesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool LeftPadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LeftPadCharField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MapToOutlookFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MultiLineTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DocTypeFieldOutlookFieldType? OutlookFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RequiredEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RightPadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RightPadCharField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseNumberGroupSeparatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ZeroFillDecimalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? AutoCaptureDateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? DefaultCurrentDateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? KeepFieldChoicesSortedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int? MultiLineTextHeightField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? MultiLineTextWrapField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? UseFieldChoiceListField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool? AutoIncrementField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long IncrementedValueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsFieldLookupKeyFieldField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsFieldLookupPopulateFieldField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> RequiredEntryDependsOnDocTypeFieldIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RequiredEntryDependsOnValueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> FieldChoicesDependOnDocTypeFieldIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLineItemField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AddNewEntry {
            get {
                return this.AddNewEntryField;
            }
            set {
                if ((this.AddNewEntryField.Equals(value) != true)) {
                    this.AddNewEntryField = value;
                    this.RaisePropertyChanged("AddNewEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowMultipleSelection {
            get {
                return this.AllowMultipleSelectionField;
            }
            set {
                if ((this.AllowMultipleSelectionField.Equals(value) != true)) {
                    this.AllowMultipleSelectionField = value;
                    this.RaisePropertyChanged("AllowMultipleSelection");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowNewEntry {
            get {
                return this.AllowNewEntryField;
            }
            set {
                if ((this.AllowNewEntryField.Equals(value) != true)) {
                    this.AllowNewEntryField = value;
                    this.RaisePropertyChanged("AllowNewEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid CatalogId {
            get {
                return this.CatalogIdField;
            }
            set {
                if ((this.CatalogIdField.Equals(value) != true)) {
                    this.CatalogIdField = value;
                    this.RaisePropertyChanged("CatalogId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CatalogName {
            get {
                return this.CatalogNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CatalogNameField, value) != true)) {
                    this.CatalogNameField = value;
                    this.RaisePropertyChanged("CatalogName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DocTypeFieldDataType DataType {
            get {
                return this.DataTypeField;
            }
            set {
                if ((this.DataTypeField.Equals(value) != true)) {
                    this.DataTypeField = value;
                    this.RaisePropertyChanged("DataType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DecimalLength {
            get {
                return this.DecimalLengthField;
            }
            set {
                if ((this.DecimalLengthField.Equals(value) != true)) {
                    this.DecimalLengthField = value;
                    this.RaisePropertyChanged("DecimalLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultValue {
            get {
                return this.DefaultValueField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultValueField, value) != true)) {
                    this.DefaultValueField = value;
                    this.RaisePropertyChanged("DefaultValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DocTypeId {
            get {
                return this.DocTypeIdField;
            }
            set {
                if ((this.DocTypeIdField.Equals(value) != true)) {
                    this.DocTypeIdField = value;
                    this.RaisePropertyChanged("DocTypeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocTypeName {
            get {
                return this.DocTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DocTypeNameField, value) != true)) {
                    this.DocTypeNameField = value;
                    this.RaisePropertyChanged("DocTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FieldChoices {
            get {
                return this.FieldChoicesField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldChoicesField, value) != true)) {
                    this.FieldChoicesField = value;
                    this.RaisePropertyChanged("FieldChoices");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Format {
            get {
                return this.FormatField;
            }
            set {
                if ((object.ReferenceEquals(this.FormatField, value) != true)) {
                    this.FormatField = value;
                    this.RaisePropertyChanged("Format");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LeftPad {
            get {
                return this.LeftPadField;
            }
            set {
                if ((this.LeftPadField.Equals(value) != true)) {
                    this.LeftPadField = value;
                    this.RaisePropertyChanged("LeftPad");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftPadChar {
            get {
                return this.LeftPadCharField;
            }
            set {
                if ((object.ReferenceEquals(this.LeftPadCharField, value) != true)) {
                    this.LeftPadCharField = value;
                    this.RaisePropertyChanged("LeftPadChar");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MapToOutlookField {
            get {
                return this.MapToOutlookFieldField;
            }
            set {
                if ((this.MapToOutlookFieldField.Equals(value) != true)) {
                    this.MapToOutlookFieldField = value;
                    this.RaisePropertyChanged("MapToOutlookField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MultiLineText {
            get {
                return this.MultiLineTextField;
            }
            set {
                if ((this.MultiLineTextField.Equals(value) != true)) {
                    this.MultiLineTextField = value;
                    this.RaisePropertyChanged("MultiLineText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DocTypeFieldOutlookFieldType? OutlookField {
            get {
                return this.OutlookFieldField;
            }
            set {
                if ((this.OutlookFieldField.Equals(value) != true)) {
                    this.OutlookFieldField = value;
                    this.RaisePropertyChanged("OutlookField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RequiredEntry {
            get {
                return this.RequiredEntryField;
            }
            set {
                if ((this.RequiredEntryField.Equals(value) != true)) {
                    this.RequiredEntryField = value;
                    this.RaisePropertyChanged("RequiredEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RightPad {
            get {
                return this.RightPadField;
            }
            set {
                if ((this.RightPadField.Equals(value) != true)) {
                    this.RightPadField = value;
                    this.RaisePropertyChanged("RightPad");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightPadChar {
            get {
                return this.RightPadCharField;
            }
            set {
                if ((object.ReferenceEquals(this.RightPadCharField, value) != true)) {
                    this.RightPadCharField = value;
                    this.RaisePropertyChanged("RightPadChar");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseNumberGroupSeparator {
            get {
                return this.UseNumberGroupSeparatorField;
            }
            set {
                if ((this.UseNumberGroupSeparatorField.Equals(value) != true)) {
                    this.UseNumberGroupSeparatorField = value;
                    this.RaisePropertyChanged("UseNumberGroupSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ZeroFillDecimal {
            get {
                return this.ZeroFillDecimalField;
            }
            set {
                if ((this.ZeroFillDecimalField.Equals(value) != true)) {
                    this.ZeroFillDecimalField = value;
                    this.RaisePropertyChanged("ZeroFillDecimal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=25)]
        public bool? AutoCaptureDate {
            get {
                return this.AutoCaptureDateField;
            }
            set {
                if ((this.AutoCaptureDateField.Equals(value) != true)) {
                    this.AutoCaptureDateField = value;
                    this.RaisePropertyChanged("AutoCaptureDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=26)]
        public bool? DefaultCurrentDate {
            get {
                return this.DefaultCurrentDateField;
            }
            set {
                if ((this.DefaultCurrentDateField.Equals(value) != true)) {
                    this.DefaultCurrentDateField = value;
                    this.RaisePropertyChanged("DefaultCurrentDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=27)]
        public bool? KeepFieldChoicesSorted {
            get {
                return this.KeepFieldChoicesSortedField;
            }
            set {
                if ((this.KeepFieldChoicesSortedField.Equals(value) != true)) {
                    this.KeepFieldChoicesSortedField = value;
                    this.RaisePropertyChanged("KeepFieldChoicesSorted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=28)]
        public int? MultiLineTextHeight {
            get {
                return this.MultiLineTextHeightField;
            }
            set {
                if ((this.MultiLineTextHeightField.Equals(value) != true)) {
                    this.MultiLineTextHeightField = value;
                    this.RaisePropertyChanged("MultiLineTextHeight");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=29)]
        public bool? MultiLineTextWrap {
            get {
                return this.MultiLineTextWrapField;
            }
            set {
                if ((this.MultiLineTextWrapField.Equals(value) != true)) {
                    this.MultiLineTextWrapField = value;
                    this.RaisePropertyChanged("MultiLineTextWrap");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=30)]
        public bool? UseFieldChoiceList {
            get {
                return this.UseFieldChoiceListField;
            }
            set {
                if ((this.UseFieldChoiceListField.Equals(value) != true)) {
                    this.UseFieldChoiceListField = value;
                    this.RaisePropertyChanged("UseFieldChoiceList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=31)]
        public bool? AutoIncrement {
            get {
                return this.AutoIncrementField;
            }
            set {
                if ((this.AutoIncrementField.Equals(value) != true)) {
                    this.AutoIncrementField = value;
                    this.RaisePropertyChanged("AutoIncrement");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=32)]
        public long IncrementedValue {
            get {
                return this.IncrementedValueField;
            }
            set {
                if ((this.IncrementedValueField.Equals(value) != true)) {
                    this.IncrementedValueField = value;
                    this.RaisePropertyChanged("IncrementedValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=33)]
        public bool IsFieldLookupKeyField {
            get {
                return this.IsFieldLookupKeyFieldField;
            }
            set {
                if ((this.IsFieldLookupKeyFieldField.Equals(value) != true)) {
                    this.IsFieldLookupKeyFieldField = value;
                    this.RaisePropertyChanged("IsFieldLookupKeyField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=34)]
        public bool IsFieldLookupPopulateField {
            get {
                return this.IsFieldLookupPopulateFieldField;
            }
            set {
                if ((this.IsFieldLookupPopulateFieldField.Equals(value) != true)) {
                    this.IsFieldLookupPopulateFieldField = value;
                    this.RaisePropertyChanged("IsFieldLookupPopulateField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=35)]
        public System.Nullable<System.Guid> RequiredEntryDependsOnDocTypeFieldId {
            get {
                return this.RequiredEntryDependsOnDocTypeFieldIdField;
            }
            set {
                if ((this.RequiredEntryDependsOnDocTypeFieldIdField.Equals(value) != true)) {
                    this.RequiredEntryDependsOnDocTypeFieldIdField = value;
                    this.RaisePropertyChanged("RequiredEntryDependsOnDocTypeFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=36)]
        public string RequiredEntryDependsOnValue {
            get {
                return this.RequiredEntryDependsOnValueField;
            }
            set {
                if ((object.ReferenceEquals(this.RequiredEntryDependsOnValueField, value) != true)) {
                    this.RequiredEntryDependsOnValueField = value;
                    this.RaisePropertyChanged("RequiredEntryDependsOnValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=37)]
        public System.Nullable<System.Guid> FieldChoicesDependOnDocTypeFieldId {
            get {
                return this.FieldChoicesDependOnDocTypeFieldIdField;
            }
            set {
                if ((this.FieldChoicesDependOnDocTypeFieldIdField.Equals(value) != true)) {
                    this.FieldChoicesDependOnDocTypeFieldIdField = value;
                    this.RaisePropertyChanged("FieldChoicesDependOnDocTypeFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=38)]
        public bool IsLineItem {
            get {
                return this.IsLineItemField;
            }
            set {
                if ((this.IsLineItemField.Equals(value) != true)) {
                    this.IsLineItemField = value;
                    this.RaisePropertyChanged("IsLineItem");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypeFieldSelectiveFieldChoices", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DocTypeFieldSelectiveFieldChoices : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocTypeFieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] FieldChoicesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ParentTriggerValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TriggerValueField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DocTypeFieldId {
            get {
                return this.DocTypeFieldIdField;
            }
            set {
                if ((this.DocTypeFieldIdField.Equals(value) != true)) {
                    this.DocTypeFieldIdField = value;
                    this.RaisePropertyChanged("DocTypeFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FieldChoices {
            get {
                return this.FieldChoicesField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldChoicesField, value) != true)) {
                    this.FieldChoicesField = value;
                    this.RaisePropertyChanged("FieldChoices");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentTriggerValue {
            get {
                return this.ParentTriggerValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ParentTriggerValueField, value) != true)) {
                    this.ParentTriggerValueField = value;
                    this.RaisePropertyChanged("ParentTriggerValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TriggerValue {
            get {
                return this.TriggerValueField;
            }
            set {
                if ((object.ReferenceEquals(this.TriggerValueField, value) != true)) {
                    this.TriggerValueField = value;
                    this.RaisePropertyChanged("TriggerValue");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Represents data about a document field.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentField", Namespace="http://www.vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DocumentField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocTypeFieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasMultipleValuesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] ValuesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DocTypeFieldId {
            get {
                return this.DocTypeFieldIdField;
            }
            set {
                if ((this.DocTypeFieldIdField.Equals(value) != true)) {
                    this.DocTypeFieldIdField = value;
                    this.RaisePropertyChanged("DocTypeFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasMultipleValues {
            get {
                return this.HasMultipleValuesField;
            }
            set {
                if ((this.HasMultipleValuesField.Equals(value) != true)) {
                    this.HasMultipleValuesField = value;
                    this.RaisePropertyChanged("HasMultipleValues");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Values {
            get {
                return this.ValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.ValuesField, value) != true)) {
                    this.ValuesField = value;
                    this.RaisePropertyChanged("Values");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
