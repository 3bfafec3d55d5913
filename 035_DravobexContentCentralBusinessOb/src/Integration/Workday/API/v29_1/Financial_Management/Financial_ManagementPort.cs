namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:com.workday/bsvc", ConfigurationName="Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Financial_ManagementPort")]
    public interface Financial_ManagementPort {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Get_Payment_TermsOutput Get_Payment_Terms(Get_Payment_TermsInput request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<Get_Payment_TermsOutput> Get_Payment_TermsAsync(Get_Payment_TermsInput request);
    }
}
