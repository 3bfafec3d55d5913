namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc", IncludeInSchema=false)]
    public enum ItemChoiceType8 {
        
        [System.Xml.Serialization.XmlEnumAttribute("Ship-To_Address_Customer_Account_Number")]
        ShipTo_Address_Customer_Account_Number,
        
        [System.Xml.Serialization.XmlEnumAttribute("Ship-To_Address_Global_Location_Number")]
        ShipTo_Address_Global_Location_Number,
    }
}
