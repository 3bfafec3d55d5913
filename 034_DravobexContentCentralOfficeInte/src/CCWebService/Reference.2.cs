#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AutoPrintQCardOnOpen", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum AutoPrintQCardOnOpen {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoPrint = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrintNoDialog = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrintWithDialog = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CCWebServiceFaults", Namespace="http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Serv" +
        "ices_20100101")]
    public enum CCWebServiceFaults {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN_DESTINATION_TYPE = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN_PROCESSING_TYPE = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DOCUMENT_ID_DOES_NOT_EXIST = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DOCUMENT_TOKEN_IS_INVALID = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FILES_NOT_FOUND = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FILE_NAME_ERROR = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DOCUMENT_COUNT_INCORRECT = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_PASSTHROUGH_ERROR = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ENABLEBILLING_ERROR = 9,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CaptureDestination", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum CaptureDestination {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Catalog = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CodingQueuePersonal = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CodingQueueShared = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CaptureProcessingType", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum CaptureProcessingType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Image = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Electronic = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckOutDocumentResult", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum CheckOutDocumentResult {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoPermission = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnApprovalProcess = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutByDifferentUser = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LimitReached = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypeFieldDataType", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DocTypeFieldDataType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Text = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Numeric = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypeFieldOutlookFieldType", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DocTypeFieldOutlookFieldType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SenderName = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SenderAddress = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecipientName = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecipientAddress = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Subject = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Body = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CCName = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CCAddress = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BCCName = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BCCAddress = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SentDateTime = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReceivedDateTime = 11,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocTypePermission", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DocTypePermission {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocView = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocSearch = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocBrowse = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocAdd = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocEdit = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocMetaEdit = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocDelete = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowApprovalProcessAssign = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowWorkQueueAssign = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowRetentionOverride = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowDocTypeAdmin = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowApprovalProcessAdmin = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllowWorkQueueAdmin = 13,
    }
}
#pragma warning restore 1591
