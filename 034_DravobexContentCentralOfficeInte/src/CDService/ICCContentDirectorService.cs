namespace Dravobex.ContentCentral.OfficeIntegration.CDService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", ConfigurationName="CDService.ICCContentDirectorService")]
    public interface ICCContentDirectorService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/ICCContentDirec" +
            "torService/GetContentDirectorAuthenticationNonce", ReplyAction="http://www.dravobex.com/services/ContentCentral/CCContentDirec" +
            "torService/ICCContentDirectorService/GetContentDirectorAuthenticationNonceResponse")]
        Dravobex.ContentCentral.OfficeIntegration.CDService.GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(Dravobex.ContentCentral.OfficeIntegration.CDService.GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/ICCContentDirec" +
            "torService/EditDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/CCContentDirec" +
            "torService/ICCContentDirectorService/EditDocumentResponse")]
        Dravobex.ContentCentral.OfficeIntegration.CDService.EditDocumentResponse EditDocument(Dravobex.ContentCentral.OfficeIntegration.CDService.EditDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/ICCContentDirec" +
            "torService/ReleaseDocumentMonitoring", ReplyAction="http://www.dravobex.com/services/ContentCentral/CCContentDirec" +
            "torService/ICCContentDirectorService/ReleaseDocumentMonitoringResponse")]
        Dravobex.ContentCentral.OfficeIntegration.CDService.ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(Dravobex.ContentCentral.OfficeIntegration.CDService.ReleaseDocumentMonitoringRequest request);
    }
}
