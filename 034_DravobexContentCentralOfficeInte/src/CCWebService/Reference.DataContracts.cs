#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Catalog", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class Catalog : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DocType DefaultDocTypeField;
        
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public DocType DefaultDocType {
            get {
                return this.DefaultDocTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultDocTypeField, value) != true)) {
                    this.DefaultDocTypeField = value;
                    this.RaisePropertyChanged("DefaultDocType");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DocType", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DocType : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid CatalogIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CatalogNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Document", Namespace="http://www.vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class Document : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid CatalogIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CatalogNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CheckedOutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid CheckedOutUserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocTypeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DocTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid MajorVersionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MajorVersionNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid MinorVersionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MinorVersionNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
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
        public bool CheckedOut {
            get {
                return this.CheckedOutField;
            }
            set {
                if ((this.CheckedOutField.Equals(value) != true)) {
                    this.CheckedOutField = value;
                    this.RaisePropertyChanged("CheckedOut");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid CheckedOutUserId {
            get {
                return this.CheckedOutUserIdField;
            }
            set {
                if ((this.CheckedOutUserIdField.Equals(value) != true)) {
                    this.CheckedOutUserIdField = value;
                    this.RaisePropertyChanged("CheckedOutUserId");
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
        public long Length {
            get {
                return this.LengthField;
            }
            set {
                if ((this.LengthField.Equals(value) != true)) {
                    this.LengthField = value;
                    this.RaisePropertyChanged("Length");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MajorVersionId {
            get {
                return this.MajorVersionIdField;
            }
            set {
                if ((this.MajorVersionIdField.Equals(value) != true)) {
                    this.MajorVersionIdField = value;
                    this.RaisePropertyChanged("MajorVersionId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MajorVersionNumber {
            get {
                return this.MajorVersionNumberField;
            }
            set {
                if ((this.MajorVersionNumberField.Equals(value) != true)) {
                    this.MajorVersionNumberField = value;
                    this.RaisePropertyChanged("MajorVersionNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MinorVersionId {
            get {
                return this.MinorVersionIdField;
            }
            set {
                if ((this.MinorVersionIdField.Equals(value) != true)) {
                    this.MinorVersionIdField = value;
                    this.RaisePropertyChanged("MinorVersionId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinorVersionNumber {
            get {
                return this.MinorVersionNumberField;
            }
            set {
                if ((this.MinorVersionNumberField.Equals(value) != true)) {
                    this.MinorVersionNumberField = value;
                    this.RaisePropertyChanged("MinorVersionNumber");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="UserOptions", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class UserOptions : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoOpenFirstDocField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<AutoPrintQCardOnOpen> AutoPrintQCardField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContentModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> DefaultCaptureCatalogIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DisablePDFStreamingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DoubleClickOpenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableSubstituteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<Language> LanguageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NotifyApprovalQueueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NotifyUnprocessedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NotifyWorkQueueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NotifyZonalRecognitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RefreshGridOnDocPropChangeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SendCopyToEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_InitialsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_InitialsFontNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_PrintedNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_PrintedNameFontNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_SignatureTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Signature_SignatureTextFontNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseClassicModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XmlKeyValuePairsField;
        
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
        public bool AutoOpenFirstDoc {
            get {
                return this.AutoOpenFirstDocField;
            }
            set {
                if ((this.AutoOpenFirstDocField.Equals(value) != true)) {
                    this.AutoOpenFirstDocField = value;
                    this.RaisePropertyChanged("AutoOpenFirstDoc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<AutoPrintQCardOnOpen> AutoPrintQCard {
            get {
                return this.AutoPrintQCardField;
            }
            set {
                if ((this.AutoPrintQCardField.Equals(value) != true)) {
                    this.AutoPrintQCardField = value;
                    this.RaisePropertyChanged("AutoPrintQCard");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContentMode {
            get {
                return this.ContentModeField;
            }
            set {
                if ((object.ReferenceEquals(this.ContentModeField, value) != true)) {
                    this.ContentModeField = value;
                    this.RaisePropertyChanged("ContentMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> DefaultCaptureCatalogId {
            get {
                return this.DefaultCaptureCatalogIdField;
            }
            set {
                if ((this.DefaultCaptureCatalogIdField.Equals(value) != true)) {
                    this.DefaultCaptureCatalogIdField = value;
                    this.RaisePropertyChanged("DefaultCaptureCatalogId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DisablePDFStreaming {
            get {
                return this.DisablePDFStreamingField;
            }
            set {
                if ((this.DisablePDFStreamingField.Equals(value) != true)) {
                    this.DisablePDFStreamingField = value;
                    this.RaisePropertyChanged("DisablePDFStreaming");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DoubleClickOpen {
            get {
                return this.DoubleClickOpenField;
            }
            set {
                if ((this.DoubleClickOpenField.Equals(value) != true)) {
                    this.DoubleClickOpenField = value;
                    this.RaisePropertyChanged("DoubleClickOpen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableSubstitute {
            get {
                return this.EnableSubstituteField;
            }
            set {
                if ((this.EnableSubstituteField.Equals(value) != true)) {
                    this.EnableSubstituteField = value;
                    this.RaisePropertyChanged("EnableSubstitute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<Language> Language {
            get {
                return this.LanguageField;
            }
            set {
                if ((this.LanguageField.Equals(value) != true)) {
                    this.LanguageField = value;
                    this.RaisePropertyChanged("Language");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NotifyApprovalQueue {
            get {
                return this.NotifyApprovalQueueField;
            }
            set {
                if ((this.NotifyApprovalQueueField.Equals(value) != true)) {
                    this.NotifyApprovalQueueField = value;
                    this.RaisePropertyChanged("NotifyApprovalQueue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NotifyUnprocessed {
            get {
                return this.NotifyUnprocessedField;
            }
            set {
                if ((this.NotifyUnprocessedField.Equals(value) != true)) {
                    this.NotifyUnprocessedField = value;
                    this.RaisePropertyChanged("NotifyUnprocessed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NotifyWorkQueue {
            get {
                return this.NotifyWorkQueueField;
            }
            set {
                if ((this.NotifyWorkQueueField.Equals(value) != true)) {
                    this.NotifyWorkQueueField = value;
                    this.RaisePropertyChanged("NotifyWorkQueue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NotifyZonalRecognition {
            get {
                return this.NotifyZonalRecognitionField;
            }
            set {
                if ((this.NotifyZonalRecognitionField.Equals(value) != true)) {
                    this.NotifyZonalRecognitionField = value;
                    this.RaisePropertyChanged("NotifyZonalRecognition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RefreshGridOnDocPropChange {
            get {
                return this.RefreshGridOnDocPropChangeField;
            }
            set {
                if ((this.RefreshGridOnDocPropChangeField.Equals(value) != true)) {
                    this.RefreshGridOnDocPropChangeField = value;
                    this.RaisePropertyChanged("RefreshGridOnDocPropChange");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SendCopyToEmail {
            get {
                return this.SendCopyToEmailField;
            }
            set {
                if ((this.SendCopyToEmailField.Equals(value) != true)) {
                    this.SendCopyToEmailField = value;
                    this.RaisePropertyChanged("SendCopyToEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_Initials {
            get {
                return this.Signature_InitialsField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_InitialsField, value) != true)) {
                    this.Signature_InitialsField = value;
                    this.RaisePropertyChanged("Signature_Initials");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_InitialsFontName {
            get {
                return this.Signature_InitialsFontNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_InitialsFontNameField, value) != true)) {
                    this.Signature_InitialsFontNameField = value;
                    this.RaisePropertyChanged("Signature_InitialsFontName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_PrintedName {
            get {
                return this.Signature_PrintedNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_PrintedNameField, value) != true)) {
                    this.Signature_PrintedNameField = value;
                    this.RaisePropertyChanged("Signature_PrintedName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_PrintedNameFontName {
            get {
                return this.Signature_PrintedNameFontNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_PrintedNameFontNameField, value) != true)) {
                    this.Signature_PrintedNameFontNameField = value;
                    this.RaisePropertyChanged("Signature_PrintedNameFontName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_SignatureText {
            get {
                return this.Signature_SignatureTextField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_SignatureTextField, value) != true)) {
                    this.Signature_SignatureTextField = value;
                    this.RaisePropertyChanged("Signature_SignatureText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Signature_SignatureTextFontName {
            get {
                return this.Signature_SignatureTextFontNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Signature_SignatureTextFontNameField, value) != true)) {
                    this.Signature_SignatureTextFontNameField = value;
                    this.RaisePropertyChanged("Signature_SignatureTextFontName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseClassicMode {
            get {
                return this.UseClassicModeField;
            }
            set {
                if ((this.UseClassicModeField.Equals(value) != true)) {
                    this.UseClassicModeField = value;
                    this.RaisePropertyChanged("UseClassicMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((this.UserIdField.Equals(value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XmlKeyValuePairs {
            get {
                return this.XmlKeyValuePairsField;
            }
            set {
                if ((object.ReferenceEquals(this.XmlKeyValuePairsField, value) != true)) {
                    this.XmlKeyValuePairsField = value;
                    this.RaisePropertyChanged("XmlKeyValuePairs");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="UserDefaultDocType", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class UserDefaultDocType : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid CatalogIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> DocTypeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid UserIdField;
        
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
        public System.Nullable<System.Guid> DocTypeId {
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
        public System.Guid UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((this.UserIdField.Equals(value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypeFieldFieldChoices", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DocTypeFieldFieldChoices : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocTypeFieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] FieldChoicesField;
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RequesterCredentials", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class RequesterCredentials : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DomainField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UsernameField;
        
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
        public string Domain {
            get {
                return this.DomainField;
            }
            set {
                if ((object.ReferenceEquals(this.DomainField, value) != true)) {
                    this.DomainField = value;
                    this.RaisePropertyChanged("Domain");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username {
            get {
                return this.UsernameField;
            }
            set {
                if ((object.ReferenceEquals(this.UsernameField, value) != true)) {
                    this.UsernameField = value;
                    this.RaisePropertyChanged("Username");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ContentDirectorRequesterCredentials", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class ContentDirectorRequesterCredentials : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AuthenticationNonceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AuthenticationTokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid UserIdField;
        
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
        public string AuthenticationNonce {
            get {
                return this.AuthenticationNonceField;
            }
            set {
                if ((object.ReferenceEquals(this.AuthenticationNonceField, value) != true)) {
                    this.AuthenticationNonceField = value;
                    this.RaisePropertyChanged("AuthenticationNonce");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AuthenticationToken {
            get {
                return this.AuthenticationTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.AuthenticationTokenField, value) != true)) {
                    this.AuthenticationTokenField = value;
                    this.RaisePropertyChanged("AuthenticationToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((this.UserIdField.Equals(value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Services_20100101")]
    [System.SerializableAttribute()]
    public class CCWebServiceFaultException : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string detailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CCWebServiceFaults errorcodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string messageField;
        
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
        public string details {
            get {
                return this.detailsField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsField, value) != true)) {
                    this.detailsField = value;
                    this.RaisePropertyChanged("details");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CCWebServiceFaults errorcode {
            get {
                return this.errorcodeField;
            }
            set {
                if ((this.errorcodeField.Equals(value) != true)) {
                    this.errorcodeField = value;
                    this.RaisePropertyChanged("errorcode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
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
#pragma warning restore 1591
