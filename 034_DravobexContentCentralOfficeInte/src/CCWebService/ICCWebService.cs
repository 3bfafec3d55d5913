namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", ConfigurationName="CCWebService.ICCWebService")]
    public interface ICCWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/HandleC" +
            "orsPreflightOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/HandleC" +
            "orsPreflightOptionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Handle" +
            "CorsPreflightOptionsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        void HandleCorsPreflightOptions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "redentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "redentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "redentialsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsResponse TestCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "ontentDirectorCredentials", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "ontentDirectorCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/TestC" +
            "ontentDirectorCredentialsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsResponse TestContentDirectorCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCo" +
            "ntentDirectorAuthenticationNonce", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCo" +
            "ntentDirectorAuthenticationNonceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCo" +
            "ntentDirectorAuthenticationNonceCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAu" +
            "thenticatedUserId", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAu" +
            "thenticatedUserIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAu" +
            "thenticatedUserIdCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdResponse GetAuthenticatedUserId(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erIdForPassthroughActiveDirectoryUser", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erIdForPassthroughActiveDirectoryUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erIdForPassthroughActiveDirectoryUserCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/EnableB" +
            "illing", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/EnableB" +
            "illingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/EnableB" +
            "illingCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingResponse EnableBilling(Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetupExi" +
            "stingQBOIntegration", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetupExi" +
            "stingQBOIntegrationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetupExi" +
            "stingQBOIntegrationCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationResponse SetupExistingQBOIntegration(Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetIISB" +
            "indingForHostname", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetIISB" +
            "indingForHostnameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/SetIISB" +
            "indingForHostnameCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameResponse SetIISBindingForHostname(Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Remove" +
            "IISBindingByProtocolAndPort", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Remove" +
            "IISBindingByProtocolAndPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Remove" +
            "IISBindingByProtocolAndPortCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortResponse RemoveIISBindingByProtocolAndPort(Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Provisi" +
            "onSSLCert", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Provisi" +
            "onSSLCertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Provisi" +
            "onSSLCertCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertResponse ProvisionSSLCert(Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentResponse GetDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Check" +
            "OutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Check" +
            "OutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Check" +
            "OutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentResponse CheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/UndoC" +
            "heckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/UndoC" +
            "heckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/UndoC" +
            "heckOutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentResponse UndoCheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Force" +
            "UndoCheckOutDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Force" +
            "UndoCheckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Force" +
            "UndoCheckOutDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCa" +
            "talogsByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCa" +
            "talogsByPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetCa" +
            "talogsByPermissionCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionResponse GetCatalogsByPermission(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypesByPermission", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypesByPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypesByPermissionCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionResponse GetDocTypesByPermission(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsResponse GetDocTypeFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldSelectiveFieldChoices", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldSelectiveFieldChoicesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldSelectiveFieldChoicesCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesResponse GetDocTypeFieldSelectiveFieldChoices(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetFi" +
            "eldLookupDocumentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetFi" +
            "eldLookupDocumentFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetFi" +
            "eldLookupDocumentFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsResponse GetFieldLookupDocumentFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erOptions", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erOptionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erOptionsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsResponse GetUserOptions(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erDefaultDocTypeForCatalog", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erDefaultDocTypeForCatalogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetUs" +
            "erDefaultDocTypeForCatalogCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogResponse GetUserDefaultDocTypeForCatalog(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldFieldChoicesForDependentFields", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldFieldChoicesForDependentFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetDo" +
            "cTypeFieldFieldChoicesForDependentFieldsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsResponse GetDocTypeFieldFieldChoicesForDependentFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Begin" +
            "CaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Begin" +
            "CaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Begin" +
            "CaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentResponse BeginCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Cance" +
            "lCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Cance" +
            "lCaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Cance" +
            "lCaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentResponse CancelCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Finis" +
            "hCaptureDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Finis" +
            "hCaptureDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/Finis" +
            "hCaptureDocumentCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentResponse FinishCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAc" +
            "tiveDomains", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAc" +
            "tiveDomainsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CCWebServiceFaultException), Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/ICCWebService/GetAc" +
            "tiveDomainsCCWebServiceFaultExceptionFault", Name="CCWebServiceFaultException", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
            "ices_20100101")]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsResponse GetActiveDomains(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsRequest request);
    }
}
