namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:com.workday/bsvc", IncludeInSchema=false)]
    public enum Item1ChoiceType {
        
        Text_for_Default_Supplier_Payment_Memo,
        
        Use_Invoice_Memo_as_Default_Supplier_Payment_Memo,
        
        Use_Supplier_Connection_Memo,
        
        Use_Supplier_Reference_as_Default_Supplier_Payment_Memo,
    }
}
