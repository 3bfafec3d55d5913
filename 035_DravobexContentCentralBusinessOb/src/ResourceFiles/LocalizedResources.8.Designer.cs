namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {
        
        public static string SR_WorkflowAction_CannotParseTermsField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTermsField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTimeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTimeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTimeSlipEndField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTimeSlipEndField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTimeSlipStartField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTimeSlipStartField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTimeZoneRuleVersionNumberField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTimeZoneRuleVersionNumberField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTotalAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTotalAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTotalField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTotalField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsetPODateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsetPODateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTrackingNumberField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTrackingNumberField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTransFromField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTransFromField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsetReqDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsetReqDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTsfInField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTsfInField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTypeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTypeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUGSAcctIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUGSAcctIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUnitOfMeasureField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUnitOfMeasureField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUnitsField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUnitsField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUnitTypeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUnitTypeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUserField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUserField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUsingField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUsingField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUsingFieldId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUsingFieldId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseUTCConversionTimeZoneCodeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseUTCConversionTimeZoneCodeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseVenCusIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseVenCusIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseVendorNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseVendorNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseVendorRelField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseVendorRelField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseVenIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseVenIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotSaveDocFolderId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotSaveDocFolderId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CodingQueueDelete_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CodingQueueDelete_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CodingQueuePerformFieldLookup_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CodingQueuePerformFieldLookup_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CombineGlobalFieldValues_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CombineGlobalFieldValues_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Comment2DateFieldId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Comment2DateFieldId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentCatalogChange_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentCatalogChange_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentCheckOut_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentCheckOut_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentCopy_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentCopy_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentDelete_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentDelete_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentDocTypeChange_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentDocTypeChange_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentExport_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentExport_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentGenerateCaptureJobXml_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentGenerateCaptureJobXml_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentMove_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentMove_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ContentShare_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ContentShare_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CreateFieldNameAndValueSummary_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CreateFieldNameAndValueSummary_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CreateFieldUpdateTriggersQuestion {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CreateFieldUpdateTriggersQuestion", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Destination {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Destination", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_DestinationCatalog {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_DestinationCatalog", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_DestinationDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_DestinationDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_DocumentApprovedByWorkflowRule {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_DocumentApprovedByWorkflowRule", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_DocumentRejectedByWorkflowRule {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_DocumentRejectedByWorkflowRule", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_EmailSend_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_EmailSend_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Epicor_ExportMultiLineAccountBasedObject_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Epicor_ExportMultiLineAccountBasedObject_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_EpicorIntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_EpicorIntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ErrorUserGroupSourceIdNotSet {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ErrorUserGroupSourceIdNotSet", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Expiration {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Expiration", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ExportData {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ExportData", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ExportData_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ExportData_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ExportData_WorkdayExportFailureApprovalProcessNone {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ExportData_WorkdayExportFailureApprovalProcessNone", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ExportData_WorkdayFailedEmailSubject {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ExportData_WorkdayFailedEmailSubject", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ExternalApplicationRun_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ExternalApplicationRun_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FaxSend_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FaxSend_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FieldLookup {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FieldLookup", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FieldSummation_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FieldSummation_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FieldToMatch {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FieldToMatch", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FieldToMerge {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FieldToMerge", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FieldValueMustBeSpecifiedForAction {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FieldValueMustBeSpecifiedForAction", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FilePathColon {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FilePathColon", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Folder {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Folder", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FolderPath {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FolderPath", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_FormatConvert_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_FormatConvert_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GenerateReport_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GenerateReport_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GetDefaultActionDescription_In {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GetDefaultActionDescription_In", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GlobalAction {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GlobalAction", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GlobalFieldDestination {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GlobalFieldDestination", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GlobalFieldSource1 {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GlobalFieldSource1", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GlobalFieldSource2 {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GlobalFieldSource2", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_GroupParens {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_GroupParens", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_KeyField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_KeyField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_LineItemFieldsDoNotHaveEqualCounts {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_LineItemFieldsDoNotHaveEqualCounts", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_LineItems {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_LineItems", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MDCRM_ExportActivity_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MDCRM_ExportActivity_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MDCRMIntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MDCRMIntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MergeFieldValues_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MergeFieldValues_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MergePacketDocuments_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MergePacketDocuments_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MergePacketDocuments_FileTypeNotSupportedFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MergePacketDocuments_FileTypeNotSupportedFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MergePacketFieldValues_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MergePacketFieldValues_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MergeSharedFields_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MergeSharedFields_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MessageSend_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MessageSend_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MoveUp {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MoveUp", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MustSelectGroupForAction {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MustSelectGroupForAction", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_MustSelectUserForAction {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_MustSelectUserForAction", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoApprovalProcessInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoApprovalProcessInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableAPGroupsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableAPGroupsInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableDocTypesInSystem {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableDocTypesInSystem", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableExportDataTemplates {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableExportDataTemplates", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableExternalApplications {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableExternalApplications", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableFieldsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableFieldsInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableGlobalFieldsInSystem {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableGlobalFieldsInSystem", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableGlobalMemoFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableGlobalMemoFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableGlobalTextFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableGlobalTextFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableMessageTemplates {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableMessageTemplates", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoAvailableReportTemplates {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoAvailableReportTemplates", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoDetailsRequired {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoDetailsRequired", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoFieldLookupsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoFieldLookupsInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoFieldsAvailableForDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoFieldsAvailableForDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoFieldsAvailableForPacket {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoFieldsAvailableForPacket", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoFieldsAvailableInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoFieldsAvailableInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoFieldsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoFieldsInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoGlobalFieldsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoGlobalFieldsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoGlobalNonMemoFieldsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoGlobalNonMemoFieldsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoGlobalTextFieldsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoGlobalTextFieldsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoGroupsInThis {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoGroupsInThis", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoLineItemFieldsAvailableInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoLineItemFieldsAvailableInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoMemoFieldsAvailableInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoMemoFieldsAvailableInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_None {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_None", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoQuickBooksDesktopIntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoQuickBooksDesktopIntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoQuickBooksOnlineIntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoQuickBooksOnlineIntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughFieldsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughFieldsInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughGlobalFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughGlobalFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughGlobalMemoFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughGlobalMemoFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughGlobalNonMemoFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughGlobalNonMemoFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughGlobalNumericFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughGlobalNumericFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NotEnoughGlobalTextFields {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NotEnoughGlobalTextFields", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoTextFieldsAvailableInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoTextFieldsAvailableInDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NoUsersInThis {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NoUsersInThis", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NucleusOne_DocumentMigrationVerification_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NucleusOne_DocumentMigrationVerification_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NucleusOne_MigrationFinalization_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NucleusOne_MigrationFinalization_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_NucleusOne_MigrationVerificationAndFinalization {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_NucleusOne_MigrationVerificationAndFinalization", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_PacketTemplate {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_PacketTemplate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_PerformFieldLookup_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_PerformFieldLookup_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Priority {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Priority", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ProcessCompletedByWorkflowRule {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ProcessCompletedByWorkflowRule", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ProcessRejectedByWorkflowRule {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ProcessRejectedByWorkflowRule", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ProcessStartedByWorkflowRule {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ProcessStartedByWorkflowRule", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksDesktop_ExportAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksDesktop_ExportAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksDesktop_ExportAccountBasedCheck_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksDesktop_ExportAccountBasedCheck_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksDesktop_ExportMultiLineAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksDesktop_ExportMultiLineAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksDesktopIsNotConfigured {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksDesktopIsNotConfigured", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksOnline_ExportAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksOnline_ExportAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksOnline_ExportMultiLineAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksOnline_ExportMultiLineAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksOnline_ExportMultiLineAccountBasedCheck_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksOnline_ExportMultiLineAccountBasedCheck_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_QuickBooksOnlineIsNotConnected {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_QuickBooksOnlineIsNotConnected", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_RangeEndField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_RangeEndField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_RangeOutputField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_RangeOutputField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_RangeStartField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_RangeStartField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ReportTemplate {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ReportTemplate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_RunWorkflowRule_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_RunWorkflowRule_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_ExportAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_ExportAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_ExportMultiLineAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_ExportMultiLineAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_APAccountGUID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_APAccountGUID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_APAccountId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_APAccountId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_APAmount {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_APAmount", resourceCulture);
            }
        }
    }
}
