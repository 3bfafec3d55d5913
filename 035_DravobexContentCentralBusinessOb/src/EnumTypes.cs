/*
 * Declares shared enumerations and a few entity interfaces for the business objects. Nearly every
 * enum sets its values explicitly, so the stored integer, not the declaration order, identifies a
 * member. Several enums start at 1, which leaves default(T), the value 0, unnamed. Members marked
 * EnumLocalization carry a resource key string, and unmarked members have none. The interfaces
 * describe the grid-field, filter-node and signature properties that code can use without a
 * concrete class.
 */
using EntitySpaces.Core;
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Both = 3 equals NonLineItem | LineItem, so HasFlag(NonLineItem) is true for Both. Test
    /// membership with a bitwise AND, not equality.
    /// </summary>
    [Flags]
    public enum DocTypeFieldLineItemType
    {
        NonLineItem = 1,
        LineItem = 2,
        Both = 3
    }

    /// <summary>
    /// Every action-drawer enum reserves 0 for CustomMenuItem and 1 for SubMenuItem, and its
    /// specific actions start at 2. The values here match UserMenuApprovalQueueType member for
    /// member.
    /// </summary>
    public enum ActionDrawerActionApprovalQueueType { CustomMenuItem = 0, SubMenuItem = 1, Approve = 2, Reject = 3, SetPriority = 4, RemoveFromProcess = 5 }

    public enum ActionDrawerActionDoMoreType { CustomMenuItem = 0, SubMenuItem = 1, ViewPacket = 2, ViewHistory = 3, Delete = 4 }

    /// <summary>
    /// Cut, Copy and Paste use 2 to 4, the same values as UserMenuEditType.
    /// </summary>
    public enum ActionDrawerActionFolderBrowserType { CustomMenuItem = 0, SubMenuItem = 1, Cut = 2, Copy = 3, Paste = 4 }

    public enum ActionDrawerActionMakeChangesType { CustomMenuItem = 0, SubMenuItem = 1, Edit = 2, EditProperties = 3, Rename = 4, CheckOut = 5, UploadRevision = 6, Append = 7, Replace = 8, SetRetentionPolicy = 9, Rotate = 10 }

    /// <summary>
    /// The largest action-drawer set, numbered 0 to 11 with no gaps.
    /// </summary>
    public enum ActionDrawerActionSendAndRouteType { CustomMenuItem = 0, SubMenuItem = 1, Download = 2, Email = 3, Share = 4, Signatures = 5, StartApprovalProcess = 6, SendToWorkQueue = 7, AddToFavorites = 8, Print = 9, GoToFolder = 10, WebView = 11 }

    public enum ActionDrawerActionWorkQueueType { CustomMenuItem = 0, SubMenuItem = 1, CopyToQueues = 2, MoveToQueues = 3, RemoveFromQueue = 4, SetExpiration = 5 }

    /// <summary>
    /// Success is 0, so an uninitialized AuthenticationResult reads as Success.
    /// </summary>
    public enum AuthenticationResult { Success = 0, Failure = 1, AccountDisabled = 2, PasswordExpired = 3 }

    /// <summary>
    /// NoPrint is the default value 0.
    /// </summary>
    public enum AutoPrintQCardOnOpen { NoPrint = 0, PrintNoDialog = 1, PrintWithDialog = 2 }

    public enum CaptureDescriptorType { None = 0, QCard = 1, Xml = 2, Zonal = 3 }

    public enum CaptureFormType { Pdf = 0, Xfa = 1 }

    /// <summary>
    /// Resource keys follow SR_ plus the enum name plus the member name, the same pattern as the
    /// other localized enums.
    /// </summary>
    public enum CaptureInputSource
    {
        [EnumLocalization("SR_CaptureInputSource_Database")]
        Database = 0,

        [EnumLocalization("SR_CaptureInputSource_Folder")]
        Folder = 1,

        [EnumLocalization("SR_CaptureInputSource_Email")]
        Email = 2
    }

    /// <summary>
    /// Values run 0 to 13 with no gaps. Each combined field is followed by its address and name
    /// parts: From 0, FromAddress 1, FromName 2, and likewise for To and Cc.
    /// </summary>
    public enum CaptureJobEmailFieldType
    {
        From = 0,
        FromAddress = 1,
        FromName = 2,
        To = 3,
        ToAddress = 4,
        ToName = 5,
        Cc = 6,
        CcAddress = 7,
        CcName = 8,
        DateTime = 9,
        Subject = 10,
        Body = 11,
        UniqueId = 12,
        ContentType = 13
    }

    /// <summary>
    /// No member is 0, so default(CapturePriority) is unnamed. Sorting ascending by value puts High
    /// first.
    /// </summary>
    public enum CapturePriority
    {
        [EnumLocalization("SR_CapturePriority_High")]
        High = 1,

        [EnumLocalization("SR_CapturePriority_Medium")]
        Medium = 2,

        [EnumLocalization("SR_CapturePriority_Low")]
        Low = 3
    }

    public enum CaptureProcessingType { Image = 0, Electronic = 1, Batch = 2, OcrOnly = 3, Direct = 4, Express = 5 }

    /// <summary>
    /// Slash formats are 1 to 12 and dash formats 13 to 24, in the same order, so a dash value is
    /// the slash value plus 12. For example, MMddyyyy_slash 2 pairs with MMddyyyy_dash 14. No
    /// member is 0.
    /// </summary>
    public enum CatalogDateFieldFormat
    {
        /// <summary>
        /// "M/d/yyyy" slash format
        /// </summary>
        Mdyyyy_slash = 1,

        /// <summary>
        /// "MM/dd/yyyy" slash format
        /// </summary>
        MMddyyyy_slash = 2,

        /// <summary>
        /// "M/d/yy" slash format
        /// </summary>
        Mdyy_slash = 3,

        /// <summary>
        /// "MM/dd/yy" slash format
        /// </summary>
        MMddyy_slash = 4,

        /// <summary>
        /// yyyyMd_slash format
        /// </summary>
        yyyyMd_slash = 5,

        /// <summary>
        /// yyyyMMdd_slash format
        /// </summary>
        yyyyMMdd_slash = 6,

        /// <summary>
        /// yyMd_slash format
        /// </summary>
        yyMd_slash = 7,

        /// <summary>
        /// yyMMdd_slash format
        /// </summary>
        yyMMdd_slash = 8,

        /// <summary>
        /// dMyyyy_slash format
        /// </summary>
        dMyyyy_slash = 9,

        /// <summary>
        /// ddMMyyyy_slash format
        /// </summary>
        ddMMyyyy_slash = 10,

        /// <summary>
        /// dMyy_slash format
        /// </summary>
        dMyy_slash = 11,

        /// <summary>
        /// ddMMyy_slash format
        /// </summary>
        ddMMyy_slash = 12,

        /// <summary>
        /// "M-d-yyyy" dash format
        /// </summary>
        Mdyyyy_dash = 13,

        /// <summary>
        /// "MM-dd-yyyy" dash format
        /// </summary>
        MMddyyyy_dash = 14,

        /// <summary>
        /// "M-d-yy" dash format
        /// </summary>
        Mdyy_dash = 15,

        /// <summary>
        /// "MM-dd-yy" dash format
        /// </summary>
        MMddyy_dash = 16,

        /// <summary>
        /// yyyyMd_dash format
        /// </summary>
        yyyyMd_dash = 17,

        /// <summary>
        /// yyyyMMdd_dash format
        /// </summary>
        yyyyMMdd_dash = 18,

        /// <summary>
        /// yyMd_dash format
        /// </summary>
        yyMd_dash = 19,

        /// <summary>
        /// yyMMdd_dash format
        /// </summary>
        yyMMdd_dash = 20,

        /// <summary>
        /// dMyyyy_dash format
        /// </summary>
        dMyyyy_dash = 21,

        /// <summary>
        /// ddMMyyyy_dash format
        /// </summary>
        ddMMyyyy_dash = 22,

        /// <summary>
        /// dMyy_dash format
        /// </summary>
        dMyy_dash = 23,

        /// <summary>
        /// ddMMyy_dash format
        /// </summary>
        ddMMyy_dash = 24
    }

    /// <summary>
    /// Actions of capture service commands (ServiceCommand.CaptureCommand), stored by name. No
    /// capture command is issued yet, so no action is defined.
    /// </summary>
    public enum CaptureServiceCommandAction { }

    public enum CatalogServiceCommandAction { AddAndUpdate = 0, AddAndUpdateListed = 1, RemoveListed = 2, Compress = 3, Clear = 4, Verify = 5, UpdateModified = 6 }

    /// <summary>
    /// Starts at 1, so 0 is unnamed. Every member is localized.
    /// </summary>
    public enum CatalogTextFieldFormat
    {
        [EnumLocalization("SR_CatalogTextFieldFormat_FreeEntry")]
        FreeEntry = 1,

        [EnumLocalization("SR_CatalogTextFieldFormat_Custom")]
        Custom = 2,

        [EnumLocalization("SR_CatalogTextFieldFormat_SSN")]
        SSN = 3,

        [EnumLocalization("SR_CatalogTextFieldFormat_ID1")]
        ID1 = 4,

        [EnumLocalization("SR_CatalogTextFieldFormat_ID2")]
        ID2 = 5,

        [EnumLocalization("SR_CatalogTextFieldFormat_Phone1")]
        Phone1 = 6,

        [EnumLocalization("SR_CatalogTextFieldFormat_Phone2")]
        Phone2 = 7,

        [EnumLocalization("SR_CatalogTextFieldFormat_ZipCode1")]
        ZipCode1 = 8,

        [EnumLocalization("SR_CatalogTextFieldFormat_ZipCode2")]
        ZipCode2 = 9,

        [EnumLocalization("SR_CatalogTextFieldFormat_ZipCodeCanada")]
        ZipCodeCanada = 10
    }

    /// <summary>
    /// Only Yes is 0, so comparing against 0 tests for Yes.
    /// </summary>
    public enum CheckOutAvailability { Yes = 0, NoPermission = 1, OnApprovalProcess = 2, CheckedOutBySameUser = 3, CheckedOutByDifferentUser = 4, LimitReached = 5 }

    /// <summary>
    /// All is 0 and Equals is 1, as in the numeric and text rule enums. DoesNotEqual is 22 here but
    /// 2 in those enums, so casting a rule from one enum to another by number does not keep its
    /// name.
    /// </summary>
    public enum DateTimeFilterRules2
    {
        All = 0,

        Equals = 1,
        Before = 2,
        After = 3,
        Tomorrow = 4,
        Today = 5,
        Yesterday = 6,
        NextWeek = 7,
        ThisWeek = 8,
        LastWeek = 9,
        NextMonth = 10,
        ThisMonth = 11,
        LastMonth = 12,
        NextQuarter = 13,
        ThisQuarter = 14,
        LastQuarter = 15,
        NextYear = 16,
        ThisYear = 17,
        LastYear = 18,
        YearToDate = 19,
        IsNull = 20,
        IsNotNull = 21,
        DoesNotEqual = 22,
        OnOrBefore = 23,
        OnOrAfter = 24,
        Between = 25,
        NotBetween = 26,
        Within = 27,
        WithinTheLast = 28,
        OlderThan = 29
    }

    /// <summary>
    /// Complete is 0, so an unset result reads as Complete.
    /// </summary>
    public enum DeferredFolderCleanupResult { Complete = 0, Retry = 1, Blocked = 2 }

    /// <summary>
    /// Shares names and values 1 to 3 with SystemFieldDataType, so a cast maps each member to the
    /// one of the same name.
    /// </summary>
    public enum DocTypeFieldDataType
    {
        [EnumLocalization("SR_DocTypeFieldDataType_Text")]
        Text = 1,

        [EnumLocalization("SR_DocTypeFieldDataType_Numeric")]
        Numeric = 2,

        [EnumLocalization("SR_DocTypeFieldDataType_Date")]
        Date = 3
    }

    /// <summary>
    /// Search is 1 and All is 2, so 0 is unnamed.
    /// </summary>
    public enum DocTypeFieldType { Search = 1, All = 2 }

    /// <summary>
    /// Values 0 to 2 match DocTypeFolderBuildItemType name for name. This enum has no member 3.
    /// </summary>
    public enum DocTypeFileBuildItemType
    {
        [EnumLocalization("SR_DocTypeFileBuildItemType_DocumentType")]
        DocumentType = 0,

        [EnumLocalization("SR_DocTypeFileBuildItemType_Field")]
        Field = 1,

        [EnumLocalization("SR_DocTypeFileBuildItemType_Text")]
        Text = 2
    }

    /// <summary>
    /// NewFolder = 3 exists only here, so casting it to DocTypeFileBuildItemType gives an unnamed
    /// value.
    /// </summary>
    public enum DocTypeFolderBuildItemType
    {
        [EnumLocalization("SR_DocTypeFolderBuildItemType_DocumentType")]
        DocumentType = 0,

        [EnumLocalization("SR_DocTypeFolderBuildItemType_Field")]
        Field = 1,

        [EnumLocalization("SR_DocTypeFolderBuildItemType_Text")]
        Text = 2,

        [EnumLocalization("SR_DocTypeFolderBuildItemType_NewFolder")]
        NewFolder = 3
    }

    /// <summary>
    /// Values rise from Day 0 to Year 4.
    /// </summary>
    public enum DocTypeRetentionPolicyType { Day = 0, Week = 1, Month = 2, Quarter = 3, Year = 4 }

    public enum EmailBodyFormat { Html = 0, PlainText = 1 }

    /// <summary>
    /// None is the default value 0.
    /// </summary>
    public enum EmailEncryptionType
    {
        [EnumLocalization("SR_EmailEncryptionType_None")]
        None = 0,

        [EnumLocalization("SR_EmailEncryptionType_SslTls")]
        SslTls = 1
    }

    /// <summary>
    /// OAuth2 is 2 here but 1 in OutgoingEmailServerType, so convert between the two by name, not
    /// by number.
    /// </summary>
    public enum EmailServerType
    {
        [EnumLocalization("SR_EmailServerType_POP3")]
        POP3 = 0,

        [EnumLocalization("SR_EmailServerType_IMAP")]
        IMAP = 1,

        [EnumLocalization("SR_EmailServerType_OAuth2")]
        OAuth2 = 2
    }

    public enum ExportDataTemplateTemplateType
    {
        File = 0,

        SageX3 = 1
    }

    /// <summary>
    /// Odbc is the default value 0. The other sources use 1 to 6.
    /// </summary>
    public enum ExternalDataSourceType
    {
        Odbc = 0,

        QuickBooksDesktopIntegration = 1,
        WorkdayIntegration = 2,
        Sage50Integration = 3,
        Sage50CanadaIntegration = 4,
        QuickBooksOnlineIntegration = 5,
        Epicor = 6
    }

    public enum FaxServerType
    {
        [EnumLocalization("SR_FaxServerType_None")]
        None = 0,

        [EnumLocalization("SR_FaxServerType_RelayFax")]
        RelayFax = 1
    }

    /// <summary>
    /// The byte underlying type keeps each kind within one byte. Zero is unnamed, so Enum.IsDefined
    /// returns false for a zero byte.
    /// </summary>
    public enum FieldSelectionEntryKind : byte
    {
        Literal = 0x01,
        RetainedLegacySegment = 0x02
    }

    /// <summary>
    /// LegacyRaw is 0, the default for an unset byte.
    /// </summary>
    public enum FieldSelectionRepresentation : byte
    {
        LegacyRaw = 0,
        SelectionsV1 = 1
    }

    public enum FolderServiceCommandAction { RemoveEmptyFolders = 0, RemoveEmptyFoldersAfterMove = 1 }

    /// <summary>
    /// Group is the default value 0.
    /// </summary>
    public enum GuidType { Group = 0, User = 1, Creator = 2 }

    /// <summary>
    /// Rule and Value are typed object, so one node can hold any rule enum and value type.
    /// ValueAsString has no setter.
    /// </summary>
    public interface IFilteringNode2
    {
        object Rule { get; set; }
        object Value { get; set; }
        string ValueAsString { get; }
    }

    public enum IGControlUsage { CaptureEntry = 1, EditEntry = 2, SearchEntry = 3 }

    /// <summary>
    /// Filter values are split by type into FilterDate, FilterNumeric and FilterText, and most
    /// properties are nullable. SortDirection uses SortDirection2.
    /// </summary>
    public interface IGridResultsField
    {
        Guid? Id { get; set; }
        Guid? UserId { get; set; }
        string GridType { get; set; }
        bool? IsFiltered { get; set; }
        string GridColumnKey { get; set; }
        string FilterCondition { get; set; }
        DateTime? FilterDate { get; set; }
        decimal? FilterNumeric { get; set; }
        string FilterText { get; set; }
        GridColumn.TypeOfField FieldTypeEnum { get; set; }
        string SortOrder { get; set; }
        int? SortIndex { get; set; }
        SortDirection2 SortDirection { get; set; }
        int? FieldOrder { get; set; }

        void MarkAsDeleted();
    }

    /// <summary>
    /// T is covariant and appears only in output positions, so a collection of a derived field type
    /// can be used as IGridResultsFieldCollection&lt;IGridResultsField&gt;.
    /// </summary>
    public interface IGridResultsFieldCollection<out T> : IEnumerable<T> where T : IGridResultsField
    {
        T GetAtIndex(int index);

        int Count { get; }
        string Sort { get; set; }
        string Filter { get; set; }

        bool LoadByGridType(Guid userId, GridColumn.TypeOfGrid gridType, bool loadForAllBrowserFolders);

        bool LoadByGridTypeAndParameter(Guid userId, GridColumn.TypeOfGrid gridType, string parameter);

        void Save();

        /// <summary>
        /// Takes IGridResultsField, not T, because a covariant type parameter cannot be a method
        /// parameter type.
        /// </summary>
        IGridResultsField AttachEntity(IGridResultsField entity);
    }

    /// <summary>
    /// LocationIsLocked and Value are read-only, and every other property has a setter.
    /// </summary>
    public interface ISignature
    {
        Guid? DependsOnSignatureId { get; set; }
        string FontName { get; set; }
        int? FontSize { get; set; }
        string DateFormat { get; set; }
        Guid? Id { get; set; }
        int? Left { get; set; }
        string Name { get; set; }
        int? Page { get; set; }
        int? SignatureType { get; set; }
        int? Top { get; set; }
        int? WorkflowOrder { get; set; }

        void MarkAsDeleted();

        bool? LocationIsLocked { get; }
        string Value { get; }
    }

    /// <summary>
    /// Returns the untyped EntitySpaces esEntityCollection, so callers must cast it to a concrete
    /// collection type.
    /// </summary>
    public interface ISignatureDefinition
    {
        Guid? Id { get; set; }
        Guid? DocTypeId { get; set; }
        string Name { get; set; }

        esEntityCollection GetSignatureCollection();
    }

    /// <summary>
    /// Adds DefaultValue, a settable IsNew and MappingId to the members of ISignature.
    /// </summary>
    public interface ISignatureDefinitionSignature : ISignature
    {
        string DefaultValue { get; set; }
        bool IsNew { get; set; }
        Guid? MappingId { get; set; }
    }

    /// <summary>
    /// EN_US is the default value 0.
    /// </summary>
    public enum Language { EN_US = 0, FR_CA = 1, ES = 2, AR_SA = 3, PT_BR = 4, NL = 5 }

    /// <summary>
    /// The item creator copies this value onto every MakeSearchable record it creates. CaptureAsIs
    /// is 0.
    /// </summary>
    public enum MakeSearchableAction { CaptureAsIs = 0, MakeSearchablePdf = 1, StoreOcrInDbCaptureAsIs = 2 }

    public enum NumericFilterRules2 { All = 0, Equals = 1, DoesNotEqual = 2, GreaterThan = 3, GreaterThanOrEqualTo = 4, LessThan = 5, LessThanOrEqualTo = 6, IsNull = 7, IsNotNull = 8, Between = 9, NotBetween = 10 }

    /// <summary>
    /// The trailing comma after the last member is allowed and adds no member.
    /// </summary>
    public enum OAuth2ProviderType
    {
        [EnumLocalization("SR_OAuth2ProviderType_Azure")]
        Azure = 0,

        [EnumLocalization("SR_OAuth2ProviderType_Gmail")]
        Gmail = 1,
    }

    public enum OutgoingEmailServerType
    {
        [EnumLocalization("SR_OutgoingEmailServerType_SMTP")]
        SMTP = 0,

        [EnumLocalization("SR_OutgoingEmailServerType_OAuth2")]
        OAuth2 = 1
    }

    /// <summary>
    /// Beginning is the default value 0.
    /// </summary>
    public enum PdfAppendPosition { Beginning = 0, End = 1 }

    public enum PredefinedSignatureLocationsSourceType { None = 0, DocType = 1, DocTypeUser = 2 }

    public enum Product { ContentDirector = 0, RicohConnector = 1, OfficeIntegration = 2 }

    /// <summary>
    /// None is 11, not 0, so default(QCardAction) is Create.
    /// </summary>
    public enum QCardAction
    { Create = 0, Stop = 1, Replace = 2, Append = 3, MakeSearchablePdf = 4, MakeSearchableAsIsStoreOcr = 5, SystemStop = 6, ChangeDocType = 7, Prepend = 8, ValidActionInvalidQCard = 9, File = 10, None = 11 }

    public enum QCardCodingTime { PreCapture = 0, PostCapture = 1, PostCaptureDS = 2, Versatile = 3, OcrOnly = 4 }

    /// <summary>
    /// IsQCard is the default value 0.
    /// </summary>
    public enum QCardDetectBarcodeResult { IsQCard = 0, IsNotQCard = 1, IsQCardButNotInDB = 2 }

    /// <summary>
    /// None = 2 has no EnumLocalization key, unlike User and Catalog.
    /// </summary>
    public enum QCardQueueType
    {
        [EnumLocalization("SR_QCardQueueType_User")]
        User = 0,

        [EnumLocalization("SR_QCardQueueType_Catalog")]
        Catalog = 1,

        None = 2
    }

    /// <summary>
    /// Values run from 101 to 104, and no member is 0.
    /// </summary>
    public enum QCardReserved { Stop = 101, SystemStop = 102, NoQCard = 103, UserDefinedContentCard = 104 }

    public enum RecognitionZoneConditionOperator { Equals = 0, Contains = 1 }

    /// <summary>
    /// Windows is the default value 0.
    /// </summary>
    public enum SQLAuthenticationType { Windows = 0, SQL = 1 }

    public enum SemanticServiceCommandAction { IndexDocument = 0, DeleteDocument = 1, BackfillCatalog = 2, ReconcileCatalog = 3, ReconcileCatalogInventory = 4 }

    /// <summary>
    /// Nine members numbered 1 to 9, so 0 is unnamed.
    /// </summary>
    public enum ServiceEnum { Catalog = 1, Thumbnail = 2, Capture = 3, Workflow = 4, PacketCompletionUpdate = 5, SignatureSessionCompletion = 6, Folder = 7, Integration = 8, Semantic = 9 }

    public enum SmtpConnectionSecurity { None = 0, StartTls = 1, SslTls = 2 }

    /// <summary>
    /// Same names and values as SortOrder, so a cast between the two keeps the name.
    /// </summary>
    public enum SortDirection2 { None = 0, Ascending = 1, Descending = 2 }

    public enum SortOrder { None = 0, Ascending = 1, Descending = 2 }

    /// <summary>
    /// Identical to DocTypeFieldDataType in names and values.
    /// </summary>
    public enum SystemFieldDataType
    {
        [EnumLocalization("SR_SystemFieldDataType_Text")]
        Text = 1,

        [EnumLocalization("SR_SystemFieldDataType_Numeric")]
        Numeric = 2,

        [EnumLocalization("SR_SystemFieldDataType_Date")]
        Date = 3
    }

    /// <summary>
    /// All, Equals, DoesNotEqual, IsNull and IsNotNull have the same values as in
    /// NumericFilterRules2. Values 3 to 6 differ in meaning, for example BeginsWith 3 against
    /// GreaterThan 3.
    /// </summary>
    public enum TextFilterRules2
    { All = 0, Equals = 1, DoesNotEqual = 2, BeginsWith = 3, EndsWith = 4, Contains = 5, DoesNotContain = 6, IsNull = 7, IsNotNull = 8 }

    public enum ThumbnailServiceCommandAction { CreateMissing = 0, CreateAll = 1 }

    /// <summary>
    /// Values run 0 to 15 with General last, so default(UnprocessedType) is InvalidFileType.
    /// </summary>
    public enum UnprocessedType { InvalidFileType = 0, NoQCard = 1, InvalidEOD = 2, CheckedOut = 3, NotPDF = 4, NoZonal = 5, EmptyPDF = 6, InvalidFieldLookup = 7, PDFBuildError = 8, XmlDescriptorError = 9, CannotFindExistingFileForAppendOrReplace = 10, InvalidQCard = 11, SplitPageFailed = 12, CaptureJob = 13, CaptureProcessingError = 14, General = 15 }

    /// <summary>
    /// Matches ActionDrawerActionApprovalQueueType in names and values. Only members 2 to 5 carry
    /// localization keys.
    /// </summary>
    public enum UserMenuApprovalQueueType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,

        [EnumLocalization("SR_UserMenuApprovalQueueType_Approve")]
        Approve = 2,

        [EnumLocalization("SR_UserMenuApprovalQueueType_Reject")]
        Reject = 3,

        [EnumLocalization("SR_UserMenuApprovalQueueType_SetPriority")]
        SetPriority = 4,

        [EnumLocalization("SR_UserMenuApprovalQueueType_RemoveFromProcess")]
        RemoveFromProcess = 5
    }

    /// <summary>
    /// Matches ActionDrawerActionFolderBrowserType in names and values. CustomMenuItem and
    /// SubMenuItem have no localization key.
    /// </summary>
    public enum UserMenuEditType
    {
        CustomMenuItem = 0,
        SubMenuItem = 1,

        [EnumLocalization("SR_UserMenuEditType_Cut")]
        Cut = 2,

        [EnumLocalization("SR_UserMenuEditType_Copy")]
        Copy = 3,

        [EnumLocalization("SR_UserMenuEditType_Paste")]
        Paste = 4
    }
}
