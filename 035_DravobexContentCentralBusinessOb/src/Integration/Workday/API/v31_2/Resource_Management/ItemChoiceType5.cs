namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc", IncludeInSchema=false)]
    public enum ItemChoiceType5 {
        
        Billable,
        
        [System.Xml.Serialization.XmlEnumAttribute("Both_Billable_and_Non-Billable")]
        Both_Billable_and_NonBillable,
        
        [System.Xml.Serialization.XmlEnumAttribute("Non-Billable")]
        NonBillable,
    }
}
