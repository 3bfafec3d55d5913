namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc", IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        Filter_Boolean,
        
        Filter_Date,
        
        Filter_DateTimeZone,
        
        Filter_Number,
        
        Filter_Text,
        
        Filter_Time,
        
        Target_External_Field_Reference,
        
        Target_Instance_Reference,
    }
}
