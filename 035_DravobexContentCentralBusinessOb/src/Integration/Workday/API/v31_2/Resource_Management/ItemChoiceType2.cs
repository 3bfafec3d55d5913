namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc", IncludeInSchema=false)]
    public enum ItemChoiceType2 {
        
        Request_Criteria,
        
        Request_References,
    }
}
