using Dravobex.ContentCentral.CCWebServices.Services_20100101;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", ConfigurationName="Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ICCWebService")]
    public interface ICCWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "HandleCorsPreflightOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "HandleCorsPreflightOptionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "HandleCorsPreflightOptionsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.HandleCorsPreflightOptionsResponse HandleCorsPreflightOptions(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.HandleCorsPreflightOptionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "HandleCorsPreflightOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "HandleCorsPreflightOptionsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.HandleCorsPreflightOptionsResponse> HandleCorsPreflightOptionsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.HandleCorsPreflightOptionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestCredentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestCredentialsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestCredentialsResponse TestCredentials(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestCredentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestCredentialsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestCredentialsResponse> TestCredentialsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestContentDirectorCredentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestContentDirectorCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestContentDirectorCredentialsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestContentDirectorCredentialsResponse TestContentDirectorCredentials(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestContentDirectorCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestContentDirectorCredentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "TestContentDirectorCredentialsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestContentDirectorCredentialsResponse> TestContentDirectorCredentialsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.TestContentDirectorCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetContentDirectorAuthenticationNonce", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetContentDirectorAuthenticationNonceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetContentDirectorAuthenticationNonceCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetContentDirectorAuthenticationNonce", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetContentDirectorAuthenticationNonceResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetContentDirectorAuthenticationNonceResponse> GetContentDirectorAuthenticationNonceAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetAuthenticatedUserId", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetAuthenticatedUserIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetAuthenticatedUserIdCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetAuthenticatedUserIdResponse GetAuthenticatedUserId(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetAuthenticatedUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetAuthenticatedUserId", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetAuthenticatedUserIdResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetAuthenticatedUserIdResponse> GetAuthenticatedUserIdAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetAuthenticatedUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserIdForPassthroughActiveDirectoryUser", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserIdForPassthroughActiveDirectoryUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserIdForPassthroughActiveDirectoryUserCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserIdForPassthroughActiveDirectoryUser", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserIdForPassthroughActiveDirectoryUserResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserIdForPassthroughActiveDirectoryUserResponse> GetUserIdForPassthroughActiveDirectoryUserAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "EnableBilling", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "EnableBillingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "EnableBillingCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.EnableBillingResponse EnableBilling(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.EnableBillingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "EnableBilling", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "EnableBillingResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.EnableBillingResponse> EnableBillingAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.EnableBillingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetupExistingQBOIntegration", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetupExistingQBOIntegrationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetupExistingQBOIntegrationCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetupExistingQBOIntegrationResponse SetupExistingQBOIntegration(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetupExistingQBOIntegrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetupExistingQBOIntegration", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetupExistingQBOIntegrationResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetupExistingQBOIntegrationResponse> SetupExistingQBOIntegrationAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetupExistingQBOIntegrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetIISBindingForHostname", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetIISBindingForHostnameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetIISBindingForHostnameCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetIISBindingForHostnameResponse SetIISBindingForHostname(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetIISBindingForHostnameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetIISBindingForHostname", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "SetIISBindingForHostnameResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetIISBindingForHostnameResponse> SetIISBindingForHostnameAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.SetIISBindingForHostnameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "RemoveIISBindingByProtocolAndPort", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "RemoveIISBindingByProtocolAndPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "RemoveIISBindingByProtocolAndPortCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.RemoveIISBindingByProtocolAndPortResponse RemoveIISBindingByProtocolAndPort(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.RemoveIISBindingByProtocolAndPortRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "RemoveIISBindingByProtocolAndPort", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "RemoveIISBindingByProtocolAndPortResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.RemoveIISBindingByProtocolAndPortResponse> RemoveIISBindingByProtocolAndPortAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.RemoveIISBindingByProtocolAndPortRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ProvisionSSLCert", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ProvisionSSLCertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ProvisionSSLCertCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ProvisionSSLCertResponse ProvisionSSLCert(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ProvisionSSLCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ProvisionSSLCert", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ProvisionSSLCertResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ProvisionSSLCertResponse> ProvisionSSLCertAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ProvisionSSLCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocumentResponse GetDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocumentResponse> GetDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CheckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CheckOutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CheckOutDocumentResponse CheckOutDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CheckOutDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CheckOutDocumentResponse> CheckOutDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "UndoCheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "UndoCheckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "UndoCheckOutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.UndoCheckOutDocumentResponse UndoCheckOutDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.UndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "UndoCheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "UndoCheckOutDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.UndoCheckOutDocumentResponse> UndoCheckOutDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.UndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ForceUndoCheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ForceUndoCheckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ForceUndoCheckOutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ForceUndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ForceUndoCheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "ForceUndoCheckOutDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ForceUndoCheckOutDocumentResponse> ForceUndoCheckOutDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.ForceUndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetCatalogsByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetCatalogsByPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetCatalogsByPermissionCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetCatalogsByPermissionResponse GetCatalogsByPermission(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetCatalogsByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetCatalogsByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetCatalogsByPermissionResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetCatalogsByPermissionResponse> GetCatalogsByPermissionAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetCatalogsByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypesByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypesByPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypesByPermissionCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypesByPermissionResponse GetDocTypesByPermission(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypesByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypesByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypesByPermissionResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypesByPermissionResponse> GetDocTypesByPermissionAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypesByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldsResponse GetDocTypeFields(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldsResponse> GetDocTypeFieldsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldSelectiveFieldChoices", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldSelectiveFieldChoicesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldSelectiveFieldChoicesCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldSelectiveFieldChoicesResponse GetDocTypeFieldSelectiveFieldChoices(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldSelectiveFieldChoices", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldSelectiveFieldChoicesResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldSelectiveFieldChoicesResponse> GetDocTypeFieldSelectiveFieldChoicesAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetFieldLookupDocumentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetFieldLookupDocumentFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetFieldLookupDocumentFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetFieldLookupDocumentFieldsResponse GetFieldLookupDocumentFields(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetFieldLookupDocumentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetFieldLookupDocumentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetFieldLookupDocumentFieldsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetFieldLookupDocumentFieldsResponse> GetFieldLookupDocumentFieldsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetFieldLookupDocumentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserOptionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserOptionsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserOptionsResponse GetUserOptions(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserOptionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserOptionsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserOptionsResponse> GetUserOptionsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserOptionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserDefaultDocTypeForCatalog", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserDefaultDocTypeForCatalogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserDefaultDocTypeForCatalogCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserDefaultDocTypeForCatalogResponse GetUserDefaultDocTypeForCatalog(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserDefaultDocTypeForCatalogRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserDefaultDocTypeForCatalog", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetUserDefaultDocTypeForCatalogResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserDefaultDocTypeForCatalogResponse> GetUserDefaultDocTypeForCatalogAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetUserDefaultDocTypeForCatalogRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldFieldChoicesForDependentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldFieldChoicesForDependentFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldFieldChoicesForDependentFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsResponse GetDocTypeFieldFieldChoicesForDependentFields(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldFieldChoicesForDependentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetDocTypeFieldFieldChoicesForDependentFieldsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsResponse> GetDocTypeFieldFieldChoicesForDependentFieldsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "BeginCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "BeginCaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "BeginCaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.BeginCaptureDocumentResponse BeginCaptureDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.BeginCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "BeginCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "BeginCaptureDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.BeginCaptureDocumentResponse> BeginCaptureDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.BeginCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CancelCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CancelCaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CancelCaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CancelCaptureDocumentResponse CancelCaptureDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CancelCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CancelCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "CancelCaptureDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CancelCaptureDocumentResponse> CancelCaptureDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.CancelCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "FinishCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "FinishCaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "FinishCaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.FinishCaptureDocumentResponse FinishCaptureDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.FinishCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "FinishCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "FinishCaptureDocumentResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.FinishCaptureDocumentResponse> FinishCaptureDocumentAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.FinishCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetActiveDomains", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetActiveDomainsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetActiveDomainsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetActiveDomainsResponse GetActiveDomains(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetActiveDomainsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetActiveDomains", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/" +
            "GetActiveDomainsResponse")]
        System.Threading.Tasks.Task<Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetActiveDomainsResponse> GetActiveDomainsAsync(Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService.GetActiveDomainsRequest request);
    }
}
