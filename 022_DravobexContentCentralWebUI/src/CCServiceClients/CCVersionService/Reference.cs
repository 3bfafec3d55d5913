namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCVersionService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", ConfigurationName="Dravobex.ContentCentral.WebUI.CCServiceClients.CCVersionService.ICCVersionService")]
    public interface ICCVersionService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/CCVersionService/ICCVersionServi" +
            "ce/GetVersionInfo", ReplyAction="http://www.dravobex.com/services/ContentCentral/CCVersionService/ICCVersionServi" +
            "ce/GetVersionInfoResponse")]
        GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request);
    }
}
