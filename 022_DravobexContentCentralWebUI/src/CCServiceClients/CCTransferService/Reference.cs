namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", ConfigurationName="Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.ICCTransferService")]
    public interface ICCTransferService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestCredentials", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestCredentialsResponse")]
        TestCredentialsResponse TestCredentials(TestCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestContentDirectorCredentials", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestContentDirectorCredentialsResponse")]
        TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetContentDirectorAuthenticationNonce", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetContentDirectorAuthenticationNonceResponse")]
        GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetAuthenticatedUserId", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetAuthenticatedUserIdResponse")]
        GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/DownloadDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/DownloadDocumentResponse")]
        DownloadDocumentResponse DownloadDocument(DownloadDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/CheckInDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/CheckInDocumentResponse")]
        CheckInDocumentResponse CheckInDocument(CheckInDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/UploadCaptureDocumentFile", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/UploadCaptureDocumentFileResponse")]
        UploadCaptureDocumentFileResponse UploadCaptureDocumentFile(UploadCaptureDocumentFileRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckInDocumentRequestInfo", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class CheckInDocumentRequestInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid DocumentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LengthField;
        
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
        public System.Guid DocumentId {
            get {
                return this.DocumentIdField;
            }
            set {
                if ((this.DocumentIdField.Equals(value) != true)) {
                    this.DocumentIdField = value;
                    this.RaisePropertyChanged("DocumentId");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DownloadDocumentResponseInfo", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    [System.SerializableAttribute()]
    public class DownloadDocumentResponseInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DownloadDocumentResult ResultField;
        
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
        public DownloadDocumentResult Result {
            get {
                return this.ResultField;
            }
            set {
                if ((this.ResultField.Equals(value) != true)) {
                    this.ResultField = value;
                    this.RaisePropertyChanged("Result");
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
