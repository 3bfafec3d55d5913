#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCVersionService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", ConfigurationName="CCVersionService.ICCVersionService")]
    public interface ICCVersionService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/CCVersionService/ICCVersionServi" +
            "ce/GetVersionInfo", ReplyAction="http://www.dravobex.com/services/ContentCentral/CCVersionService/ICCVersionServi" +
            "ce/GetVersionInfoResponse")]
        GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Product", Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
    public enum Product {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContentDirector = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RicohConnector = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OfficeIntegration = 3,
    }
}
#pragma warning restore 1591
