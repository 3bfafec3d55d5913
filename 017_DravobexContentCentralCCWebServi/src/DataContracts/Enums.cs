namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
  using System.Runtime.Serialization;

  /// <summary>
  /// Determines when/how to print the qcard when the document is opened.
  /// </summary>
  [DataContract (Name = "AutoPrintQCardOnOpen",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum AutoPrintQCardOnOpen
  {
    /// <summary>
    /// Do not print the qcard automatically.
    /// </summary>
    [EnumMember(Value = "NoPrint")]
    NoPrint = 0,

    /// <summary>
    /// Print the qcard without showing a print dialog.
    /// </summary>
    [EnumMember(Value = "PrintNoDialog")]
    PrintNoDialog = 1,

    /// <summary>
    /// Print the qcard, but show a print dialog.
    /// </summary>
    [EnumMember(Value = "PrintWithDialog")]
    PrintWithDialog = 2
  }

  /// <summary>
  /// CaptureDestination defines where a captured document will be sent.
  /// </summary>
  [DataContract (Name = "CaptureDestination",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum CaptureDestination
  {
    /// <summary>
    /// The document will be captured directly to a Catalog.
    /// </summary>
    [EnumMember(Value = "Catalog")]
    Catalog = 1,

    /// <summary>
    /// The document will be captured to a personal coding queue.
    /// </summary>
    [EnumMember(Value = "CodingQueuePersonal")]
    CodingQueuePersonal = 2,

    /// <summary>
    /// The document will be captured to a shared coding queue.
    /// </summary>
    [EnumMember(Value = "CodingQueueShared")]
    CodingQueueShared = 3,
  };

  /// <summary>
  /// An enumeration of the types of capture processing.
  /// </summary>
  [DataContract (Name = "CaptureProcessingType",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum CaptureProcessingType
  {
    /// <summary>
    /// Image capture.
    /// </summary>
    [EnumMember(Value = "Image")]
    Image = 1,
    
    /// <summary>
    /// Electronic capture.
    /// </summary>
    [EnumMember(Value = "Electronic")]
    Electronic = 2
  };

  /// <summary>
  /// Possible results of an attempt to check out a document.
  /// </summary>
  [DataContract (Name = "CheckOutDocumentResult",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum CheckOutDocumentResult
  {
    /// <summary>
    /// Document was successfully checked out.
    /// </summary>
    [EnumMember(Value = "Success")]
    Success = 0,

    /// <summary>
    /// User does not have permission to check documents out.
    /// </summary>
    [EnumMember(Value = "NoPermission")]
    NoPermission = 1,
    
    /// <summary>
    /// Document is on an approval process, and user does not have permission to edit documents that are
    /// on an approval process.
    /// </summary>
    [EnumMember(Value = "OnApprovalProcess")]
    OnApprovalProcess = 2,
    
    /// <summary>
    /// The document was checked out by a different user already.
    /// </summary>
    [EnumMember(Value = "CheckedOutByDifferentUser")]
    CheckedOutByDifferentUser = 3,

    /// <summary>
    /// This member has no summary; like the others, it goes on the wire as its EnumMember string,
    /// so the client reads it by name and not by the number 4.
    /// </summary>
    [EnumMember(Value = "LimitReached")]
    LimitReached = 4
  }

  /// <summary>
  /// Defines the possible data types for a field within a document type.
  /// </summary>
  [DataContract (Name = "DocTypeFieldDataType",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum DocTypeFieldDataType
  {
    /// <summary>
    /// Data type holding text characters.
    /// </summary>
    [EnumMember(Value = "Text")]
    Text = 1,
    
    /// <summary>
    /// Data type holding numeric characters.
    /// </summary>
    [EnumMember(Value = "Numeric")]
    Numeric = 2,
    
    /// <summary>
    /// Data type holding date/time values.
    /// </summary>
    [EnumMember(Value = "Date")]
    Date = 3
  }

  /// <summary>
  /// Defines the type of Outlook data to fill the field with - email fields only.
  /// </summary>
  [DataContract (Name = "DocTypeFieldOutlookFieldType",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum DocTypeFieldOutlookFieldType
  {
    /// <summary>
    /// Name of the message sender
    /// </summary>
    [EnumMember(Value = "SenderName")]
    SenderName = 0,
    
    /// <summary>
    /// Email address of the message sender.
    /// </summary>
    [EnumMember(Value = "SenderAddress")]
    SenderAddress = 1,
    
    /// <summary>
    /// Name of the first message recipient
    /// </summary>
    [EnumMember(Value = "RecipientName")]
    RecipientName = 2,
    
    /// <summary>
    /// Email address of the first recipient.
    /// </summary>
    [EnumMember(Value = "RecipientAddress")]
    RecipientAddress = 3,
    
    /// <summary>
    /// Subject of the message.
    /// </summary>
    [EnumMember(Value = "Subject")]
    Subject = 4,
    
    /// <summary>
    /// Body of the message.
    /// </summary>
    [EnumMember(Value = "Body")]
    Body = 5,
    
    /// <summary>
    /// Name of the first recipient in the message CC field.
    /// </summary>
    [EnumMember(Value = "CCName")]
    CCName = 6,
    
    /// <summary>
    /// Email address of the first recipient in the message CC field.
    /// </summary>
    [EnumMember(Value = "CCAddress")]
    CCAddress = 7,
    
    /// <summary>
    /// Name of the first recipient in the message BCC field.
    /// </summary>
    [EnumMember(Value = "BCCName")]
    BCCName = 8,
    
    /// <summary>
    /// Email address of the first recipient in the message BCC field.
    /// </summary>
    [EnumMember(Value = "BCCAddress")]
    BCCAddress = 9,

    /// <summary>
    /// Date and time of when the message was sent.
    /// </summary>
    [EnumMember(Value = "SentDateTime")]
    SentDateTime = 10,
    
    /// <summary>
    /// Date and time of when the message was received.
    /// </summary>
    [EnumMember(Value = "ReceivedDateTime")]
    ReceivedDateTime = 11
  }

  /// <summary>
  /// Enumeration of string-valued permissions defining a particular doc type permission type.
  /// </summary>
  [DataContract (Name = "DocTypePermission",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum DocTypePermission
  {
    /// <summary>
    /// Permission determining whether user has permission to view specified document type.
    /// </summary>
    [EnumMember(Value = "AllowDocView")]
    AllowDocView = 1,

    /// <summary>
    /// Permission determining whether user has permission to search for specified document
    /// type.
    /// </summary>
    [EnumMember(Value = "AllowDocSearch")]
    AllowDocSearch = 2,

    /// <summary>
    /// Permission determining whether user has permission to browse documents of the specified
    /// document type.
    /// </summary>
    [EnumMember(Value = "AllowDocBrowse")]
    AllowDocBrowse = 3,

    /// <summary>
    /// Permission determining whether user has permission to add (index new) documents of this type.
    /// </summary>
    [EnumMember(Value = "AllowDocAdd")]
    AllowDocAdd = 4,

    /// <summary>
    /// Permission determining whether user has permission to replace or modify documents of the
    /// specified document type.
    /// </summary>
    [EnumMember(Value = "AllowDocEdit")]
    AllowDocEdit = 5,
    
    /// <summary>
    /// Permission determining whether user has permission to modify meta-data for documents of
    /// the specified document type.
    /// </summary>
    [EnumMember(Value = "AllowDocMetaEdit")]
    AllowDocMetaEdit = 6,

    /// <summary>
    /// Permission determining whether user has permission to delete documents of the specified
    /// document type.
    /// </summary>
    [EnumMember(Value = "AllowDocDelete")]
    AllowDocDelete = 7,

    /// <summary>
    /// Permission determining whether user has permission to assign an approval process to
    /// documents of the specified document type.
    /// </summary>
    [EnumMember(Value = "AllowApprovalProcessAssign")]
    AllowApprovalProcessAssign = 8,
    
    /// <summary>
    /// Permission determining whether user has permission to add documents of the specified
    /// document type to work queues.
    /// </summary>
    [EnumMember(Value = "AllowWorkQueueAssign")]
    AllowWorkQueueAssign = 9,

    /// <summary>
    /// Permission determining whether user has permission to change the retention assigned to
    /// documents of specified document type.
    /// </summary>
    [EnumMember(Value = "AllowRetentionOverride")]
    AllowRetentionOverride = 10,

    /// <summary>
    /// Permission determining whether user has permission to administer the specified document
    /// type.
    /// </summary>
    [EnumMember(Value = "AllowDocTypeAdmin")]
    AllowDocTypeAdmin = 11,
    
    /// <summary>
    /// Permission determining whether user has permission to administer approval process for
    /// specified document type.
    /// </summary>
    [EnumMember(Value = "AllowApprovalProcessAdmin")]
    AllowApprovalProcessAdmin = 12,
    
    /// <summary>
    /// Permission determining whether user is allowed to administer work queues for specified
    /// document type.
    /// </summary>
    [EnumMember(Value = "AllowWorkQueueAdmin")]
    AllowWorkQueueAdmin = 13
  }

  /// <summary>
  /// A set of file document fetch result codes.
  /// </summary>
  [DataContract (Name = "DownloadDocumentResult",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum DownloadDocumentResult
  {
    /// <summary>
    /// Success
    /// </summary>
    [EnumMember(Value = "Success")]
    Success = 0,

    /// <summary>
    /// User does not have permission to download documents from the system.
    /// </summary>
    [EnumMember(Value = "NoPermission")]
    NoPermission = 1,
    
    /// <summary>
    /// Document does not even exist in the database.
    /// </summary>
    [EnumMember(Value = "NotFound")]
    NotFound = 2
  }

  /// <summary>
  /// Defines the list of supported locales.
  /// </summary>
  [DataContract (Name = "Language",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum Language
  {
    /// <summary>
    /// English US
    /// </summary>
    [EnumMember(Value = "EN_US")]
    EN_US = 0,

    /// <summary>
    /// French (Canada)
    /// </summary>
    [EnumMember(Value = "FR_CA")]
    FR_CA = 1,
    
    /// <summary>
    /// Spanish
    /// </summary>
    [EnumMember(Value = "ES")]
    ES = 2,
    
    /// <summary>
    /// Arabic
    /// </summary>
    [EnumMember(Value = "AR_SA")]
    AR_SA = 3,
    
    /// <summary>
    /// Portuguese (Brazil)
    /// </summary>
    [EnumMember(Value = "PT_BR")]
    PT_BR = 4,

    /// <summary>
    /// Dutch
    /// </summary>
    [EnumMember(Value = "NL")]
    NL = 5,
  };

  /// <summary>
  /// Result of an attempt to undo a document check-out.
  /// </summary>
  [DataContract (Name = "UndoCheckOutDocumentResult",
    Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
  public enum UndoCheckOutDocumentResult
  {
    /// <summary>
    /// Document was successfully unlocked.
    /// </summary>
    [EnumMember(Value = "Success")]
    Success = 0,

    /// <summary>
    /// User attempting to undo the check-out was not the same user that checked the document
    /// out.
    /// </summary>
    [EnumMember(Value = "CheckedOutByDifferentUser")]
    CheckedOutByDifferentUser = 1
  }
}
