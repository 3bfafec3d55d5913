#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    
    
    public partial class LocalizedResources {
        
        public static string SR_MDCRM_ActivityIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ActivityIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ActivityTypeCodeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ActivityTypeCodeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ActualDurationMinutesFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ActualDurationMinutesFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ActualEndFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ActualEndFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ActualStartFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ActualStartFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_AddressFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_AddressFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_BccFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_BccFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_CategoryFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_CategoryFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_CcFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_CcFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_CreatedOnFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_CreatedOnFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_DescriptionFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_DescriptionFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ExchangeRateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ExchangeRateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_FirstNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_FirstNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_FromFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_FromFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_IdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_IdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_LastNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_LastNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_LogicalNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_LogicalNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_MDCRMCompanyColon {
            get {
                return ResourceManager.GetString("SR_MDCRM_MDCRMCompanyColon", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_MiddleNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_MiddleNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ModifiedOnFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ModifiedOnFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_OverriddenCreatedOnFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_OverriddenCreatedOnFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ProcessIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ProcessIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ScheduledDurationMinutesFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ScheduledDurationMinutesFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ScheduledEndFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ScheduledEndFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ScheduledStartFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ScheduledStartFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_StageIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_StageIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_SubcategoryFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_SubcategoryFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_SubjectFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_SubjectFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_SubscriptionIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_SubscriptionIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_TimeZoneRuleVersionNumberFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_TimeZoneRuleVersionNumberFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_ToFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_ToFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_UTCConversionTimeZoneCodeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_UTCConversionTimeZoneCodeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MDCRM_VersionNumberFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_MDCRM_VersionNumberFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Catalog {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Catalog", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Type {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Type", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCommonInput_AllowCustomzeManualSend {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCommonInput_AllowCustomzeManualSend", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCommonInput_Body {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCommonInput_Body", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCommonInput_SignatureVisiblityFooter {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCommonInput_SignatureVisiblityFooter", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderCommonInput_Subject {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderCommonInput_Subject", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderGroupSelector_AvailableGroups {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderGroupSelector_AvailableGroups", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderGroupSelector_SelectedGroups {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderGroupSelector_SelectedGroups", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderHelpLink_Codes {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderHelpLink_Codes", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_CC {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_CC", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_Company {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_Company", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_EnterEmailAddresses {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_EnterEmailAddresses", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_EnterFaxNumbers {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_EnterFaxNumbers", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_FaxNumbers {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_FaxNumbers", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderRecipientTextBoxes_To {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderRecipientTextBoxes_To", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderScopeTypeDropDown_Global {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderScopeTypeDropDown_Global", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderScopeTypeDropDown_Scope {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderScopeTypeDropDown_Scope", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderScopeTypeDropDown_Type {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderScopeTypeDropDown_Type", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderSenderNote {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderSenderNote", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderSenderTextBox {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderSenderTextBox", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderUserSelector_AvailableUsers {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderUserSelector_AvailableUsers", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderUserSelector_SelectedUsers {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderUserSelector_SelectedUsers", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_ApprovalProcessAccess {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_ApprovalProcessAccess", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_SignatureAccess {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_SignatureAccess", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_UserAccess {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_UserAccess", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_UserWorkflowAccess {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_UserWorkflowAccess", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_Visibility {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_Visibility", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_RenderVisibilityTypeDropDown_WorkflowAccess {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_RenderVisibilityTypeDropDown_WorkflowAccess", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_ReplacementForMultipleItems {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_ReplacementForMultipleItems", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_CannotChangeDocType {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_CannotChangeDocType", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_CannotChangeScope {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_CannotChangeScope", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_CannotChangeType {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_CannotChangeType", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_CannotChangeVisibility {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_CannotChangeVisibility", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_EnterFaxRecipient {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_EnterFaxRecipient", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_EnterRecipient {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_EnterRecipient", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_EnterSubject {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_EnterSubject", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_GroupRecipientsCouldNotBeSaved {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_GroupRecipientsCouldNotBeSaved", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_SelectRecipient {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_SelectRecipient", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SaveUIDetails_UserRecipientsCouldNotBeSaved {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SaveUIDetails_UserRecipientsCouldNotBeSaved", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SetValuesForApprovalProcess_Catalog {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SetValuesForApprovalProcess_Catalog", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SetValuesForApprovalProcess_Document {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SetValuesForApprovalProcess_Document", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SetValuesForApprovalProcess_Process {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SetValuesForApprovalProcess_Process", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplate_SetValuesForApprovalProcess_Type {
            get {
                return ResourceManager.GetString("SR_MessageTemplate_SetValuesForApprovalProcess_Type", resourceCulture);
            }
        }
        
        public static string SR_MessageTemplateColon {
            get {
                return ResourceManager.GetString("SR_MessageTemplateColon", resourceCulture);
            }
        }
        
        public static string SR_Min {
            get {
                return ResourceManager.GetString("SR_Min", resourceCulture);
            }
        }
        
        public static string SR_Mins {
            get {
                return ResourceManager.GetString("SR_Mins", resourceCulture);
            }
        }
        
        public static string SR_Minute {
            get {
                return ResourceManager.GetString("SR_Minute", resourceCulture);
            }
        }
        
        public static string SR_Minutes {
            get {
                return ResourceManager.GetString("SR_Minutes", resourceCulture);
            }
        }
        
        public static string SR_Month {
            get {
                return ResourceManager.GetString("SR_Month", resourceCulture);
            }
        }
        
        public static string SR_Months {
            get {
                return ResourceManager.GetString("SR_Months", resourceCulture);
            }
        }
        
        public static string SR_MoveToColon {
            get {
                return ResourceManager.GetString("SR_MoveToColon", resourceCulture);
            }
        }
        
        public static string SR_NameColon {
            get {
                return ResourceManager.GetString("SR_NameColon", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_AddedAsGuest {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_AddedAsGuest", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_Login {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_Login", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_LoginAndChangePassword {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_LoginAndChangePassword", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_Password {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_Password", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_Subject {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_Subject", resourceCulture);
            }
        }
        
        public static string SR_NewGuestUserMessage_UserName {
            get {
                return ResourceManager.GetString("SR_NewGuestUserMessage_UserName", resourceCulture);
            }
        }
        
        public static string SR_No {
            get {
                return ResourceManager.GetString("SR_No", resourceCulture);
            }
        }
        
        public static string SR_No_Common {
            get {
                return ResourceManager.GetString("SR_No_Common", resourceCulture);
            }
        }
        
        public static string SR_NoAvailableCatalogsInSystem {
            get {
                return ResourceManager.GetString("SR_NoAvailableCatalogsInSystem", resourceCulture);
            }
        }
        
        public static string SR_NoSeparator {
            get {
                return ResourceManager.GetString("SR_NoSeparator", resourceCulture);
            }
        }
        
        public static string SR_NoteColon {
            get {
                return ResourceManager.GetString("SR_NoteColon", resourceCulture);
            }
        }
        
        public static string SR_NucleusOneMigrationCompleteNeedsReview {
            get {
                return ResourceManager.GetString("SR_NucleusOneMigrationCompleteNeedsReview", resourceCulture);
            }
        }
        
        public static string SR_NucleusOneMigrationErrorMessage {
            get {
                return ResourceManager.GetString("SR_NucleusOneMigrationErrorMessage", resourceCulture);
            }
        }
        
        public static string SR_NucleusOneMigrationFinalizationComplete {
            get {
                return ResourceManager.GetString("SR_NucleusOneMigrationFinalizationComplete", resourceCulture);
            }
        }
        
        public static string SR_OffsetDaysColon {
            get {
                return ResourceManager.GetString("SR_OffsetDaysColon", resourceCulture);
            }
        }
        
        public static string SR_OptionalParenthesized {
            get {
                return ResourceManager.GetString("SR_OptionalParenthesized", resourceCulture);
            }
        }
        
        public static string SR_Packet_CompletionStatus_Complete {
            get {
                return ResourceManager.GetString("SR_Packet_CompletionStatus_Complete", resourceCulture);
            }
        }
        
        public static string SR_Packet_CompletionStatus_Incomplete {
            get {
                return ResourceManager.GetString("SR_Packet_CompletionStatus_Incomplete", resourceCulture);
            }
        }
        
        public static string SR_Packet_Packet_InvalidKeyField {
            get {
                return ResourceManager.GetString("SR_Packet_Packet_InvalidKeyField", resourceCulture);
            }
        }
        
        public static string SR_PacketCompletion_Complete {
            get {
                return ResourceManager.GetString("SR_PacketCompletion_Complete", resourceCulture);
            }
        }
        
        public static string SR_PacketCompletion_Incomplete {
            get {
                return ResourceManager.GetString("SR_PacketCompletion_Incomplete", resourceCulture);
            }
        }
        
        public static string SR_PacketLower {
            get {
                return ResourceManager.GetString("SR_PacketLower", resourceCulture);
            }
        }
        
        public static string SR_PacketTemplateColon {
            get {
                return ResourceManager.GetString("SR_PacketTemplateColon", resourceCulture);
            }
        }
        
        public static string SR_PdfSplitter_FileDamaged {
            get {
                return ResourceManager.GetString("SR_PdfSplitter_FileDamaged", resourceCulture);
            }
        }
        
        public static string SR_PdfSplitter_FileNotFound {
            get {
                return ResourceManager.GetString("SR_PdfSplitter_FileNotFound", resourceCulture);
            }
        }
        
        public static string SR_PdfSplitter_FilePassworded {
            get {
                return ResourceManager.GetString("SR_PdfSplitter_FilePassworded", resourceCulture);
            }
        }
        
        public static string SR_PeerColon {
            get {
                return ResourceManager.GetString("SR_PeerColon", resourceCulture);
            }
        }
        
        public static string SR_PostScanDocument_AddDocToPostScanQueue_DocExistsOnDisk {
            get {
                return ResourceManager.GetString("SR_PostScanDocument_AddDocToPostScanQueue_DocExistsOnDisk", resourceCulture);
            }
        }
        
        public static string SR_PotentiallyUnsafeValueUsed {
            get {
                return ResourceManager.GetString("SR_PotentiallyUnsafeValueUsed", resourceCulture);
            }
        }
        
        public static string SR_PriorityColon {
            get {
                return ResourceManager.GetString("SR_PriorityColon", resourceCulture);
            }
        }
        
        public static string SR_ProcessIntervalColon {
            get {
                return ResourceManager.GetString("SR_ProcessIntervalColon", resourceCulture);
            }
        }
        
        public static string SR_ProcessStartColon {
            get {
                return ResourceManager.GetString("SR_ProcessStartColon", resourceCulture);
            }
        }
        
        public static string SR_QBDExportTabColon {
            get {
                return ResourceManager.GetString("SR_QBDExportTabColon", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_CatalogName {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_CatalogName", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_DocumentType {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_DocumentType", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_QCardDetected {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_QCardDetected", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_QCardDetectedCouldNotDetermineId {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_QCardDetectedCouldNotDetermineId", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_QCardDetectedNotFoundInDB {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_QCardDetectedNotFoundInDB", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_Unknown {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_Unknown", resourceCulture);
            }
        }
        
        public static string SR_QCard_LoadCustomDetectBarcode_Version {
            get {
                return ResourceManager.GetString("SR_QCard_LoadCustomDetectBarcode_Version", resourceCulture);
            }
        }
        
        public static string SR_QCardDetection_UnexpectedError {
            get {
                return ResourceManager.GetString("SR_QCardDetection_UnexpectedError", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_APAssignments {
            get {
                return ResourceManager.GetString("SR_QCardPdf_APAssignments", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_AppendDocument {
            get {
                return ResourceManager.GetString("SR_QCardPdf_AppendDocument", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_AppendFileName {
            get {
                return ResourceManager.GetString("SR_QCardPdf_AppendFileName", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_AutoIncrementToBeDetermined {
            get {
                return ResourceManager.GetString("SR_QCardPdf_AutoIncrementToBeDetermined", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_Blank {
            get {
                return ResourceManager.GetString("SR_QCardPdf_Blank", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_CaptureDate {
            get {
                return ResourceManager.GetString("SR_QCardPdf_CaptureDate", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_Catalog {
            get {
                return ResourceManager.GetString("SR_QCardPdf_Catalog", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_CreateOcr {
            get {
                return ResourceManager.GetString("SR_QCardPdf_CreateOcr", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_CreatePostCapture {
            get {
                return ResourceManager.GetString("SR_QCardPdf_CreatePostCapture", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_CreatePreCapture {
            get {
                return ResourceManager.GetString("SR_QCardPdf_CreatePreCapture", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_CreateVersatile {
            get {
                return ResourceManager.GetString("SR_QCardPdf_CreateVersatile", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_Creator {
            get {
                return ResourceManager.GetString("SR_QCardPdf_Creator", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_DocContainImagesOcr {
            get {
                return ResourceManager.GetString("SR_QCardPdf_DocContainImagesOcr", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_DocType {
            get {
                return ResourceManager.GetString("SR_QCardPdf_DocType", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_DocumentProperties {
            get {
                return ResourceManager.GetString("SR_QCardPdf_DocumentProperties", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_DocumentType {
            get {
                return ResourceManager.GetString("SR_QCardPdf_DocumentType", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_FixedPageCount {
            get {
                return ResourceManager.GetString("SR_QCardPdf_FixedPageCount", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_Hidden {
            get {
                return ResourceManager.GetString("SR_QCardPdf_Hidden", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_LineItemPropertiesExist {
            get {
                return ResourceManager.GetString("SR_QCardPdf_LineItemPropertiesExist", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_MakeSearchableAsIsStoreOcr {
            get {
                return ResourceManager.GetString("SR_QCardPdf_MakeSearchableAsIsStoreOcr", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_MakeSearchableFileName {
            get {
                return ResourceManager.GetString("SR_QCardPdf_MakeSearchableFileName", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_MakeSearchablePdf {
            get {
                return ResourceManager.GetString("SR_QCardPdf_MakeSearchablePdf", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_PrependFileName {
            get {
                return ResourceManager.GetString("SR_QCardPdf_PrependFileName", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_QCardChangeDocType {
            get {
                return ResourceManager.GetString("SR_QCardPdf_QCardChangeDocType", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_QCardLastPage {
            get {
                return ResourceManager.GetString("SR_QCardPdf_QCardLastPage", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_ReplaceDocument {
            get {
                return ResourceManager.GetString("SR_QCardPdf_ReplaceDocument", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_ReplaceFileName {
            get {
                return ResourceManager.GetString("SR_QCardPdf_ReplaceFileName", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_SendCatalogQueue {
            get {
                return ResourceManager.GetString("SR_QCardPdf_SendCatalogQueue", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_SendUserQueue {
            get {
                return ResourceManager.GetString("SR_QCardPdf_SendUserQueue", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_Stop {
            get {
                return ResourceManager.GetString("SR_QCardPdf_Stop", resourceCulture);
            }
        }
        
        public static string SR_QCardPdf_User {
            get {
                return ResourceManager.GetString("SR_QCardPdf_User", resourceCulture);
            }
        }
        
        public static string SR_Quarter {
            get {
                return ResourceManager.GetString("SR_Quarter", resourceCulture);
            }
        }
        
        public static string SR_Quarters {
            get {
                return ResourceManager.GetString("SR_Quarters", resourceCulture);
            }
        }
        
        public static string SR_QueryColon {
            get {
                return ResourceManager.GetString("SR_QueryColon", resourceCulture);
            }
        }
        
        public static string SR_QuickBooks_QuickBooksCompanyColon {
            get {
                return ResourceManager.GetString("SR_QuickBooks_QuickBooksCompanyColon", resourceCulture);
            }
        }
        
        public static string SR_Range {
            get {
                return ResourceManager.GetString("SR_Range", resourceCulture);
            }
        }
        
        public static string SR_Reject {
            get {
                return ResourceManager.GetString("SR_Reject", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_Error_CannotCreateReport {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_Error_CannotCreateReport", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_ErrorFolderCreate {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_ErrorFolderCreate", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
