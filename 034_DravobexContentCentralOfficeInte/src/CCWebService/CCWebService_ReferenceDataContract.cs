namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Language", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum Language : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EN_US = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FR_CA = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ES = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AR_SA = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PT_BR = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NL = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UndoCheckOutDocumentResult", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum UndoCheckOutDocumentResult : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutByDifferentUser = 1,
    }
}
