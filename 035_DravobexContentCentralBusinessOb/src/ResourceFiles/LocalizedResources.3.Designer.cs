namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {

        public static string SR_DocTypeField_LineItemRateField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemRateField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_LineItemSalesAmountField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemSalesAmountField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_LineItemSalesTaxCodeReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemSalesTaxCodeReferencesOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_LineItemTypeColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemTypeColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_LineItemUnitofMeasureOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemUnitofMeasureOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_MarkupField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_MarkupField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_Memo {
            get {
                return ResourceManager.GetString("SR_DocTypeField_Memo", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_MemoOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_MemoOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_OverrideItemAccountReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_OverrideItemAccountReference", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_OverrideItemAccountReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_OverrideItemAccountReferenceOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_PayeeEntityName {
            get {
                return ResourceManager.GetString("SR_DocTypeField_PayeeEntityName", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_ProductField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ProductField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_Quantity {
            get {
                return ResourceManager.GetString("SR_DocTypeField_Quantity", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_QuantityField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_QuantityField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_QuantityOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_QuantityOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_RateField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_RateField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SalesAmountField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SalesAmountField", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SalesTaxCodeReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SalesTaxCodeReference", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SalesTaxCodeReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SalesTaxCodeReferenceOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_Catalog {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_Catalog", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_DocName {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_DocName", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_DocSize {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_DocSize", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_DocType {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_DocType", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_FriendlyName {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_FriendlyName", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_Hits {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_Hits", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_SpecialResultsFields_Relevance {
            get {
                return ResourceManager.GetString("SR_DocTypeField_SpecialResultsFields_Relevance", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_TermsOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_TermsOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_TextFormatExample_Custom {
            get {
                return ResourceManager.GetString("SR_DocTypeField_TextFormatExample_Custom", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_TotalAmountColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_TotalAmountColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_UnitofMeasure {
            get {
                return ResourceManager.GetString("SR_DocTypeField_UnitofMeasure", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_UnitofMeasureOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_UnitofMeasureOptionalColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeField_VendorNameColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_VendorNameColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Eq {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Eq", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_GT {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_GT", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Gte {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Gte", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Like {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Like", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_LT {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_LT", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Lte {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Lte", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_SimilarTo {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_SimilarTo", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_NotEq {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_NotEq", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldToMatchColon {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldToMatchColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypeFieldToMergeColon {
            get {
                return ResourceManager.GetString("SR_DocTypeFieldToMergeColon", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_AnnotationPrint {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_AnnotationPrint", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_AnnotationWrite {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_AnnotationWrite", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_ApprovalProcessAdmin {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_ApprovalProcessAdmin", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_ApprovalProcessAssign {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_ApprovalProcessAssign", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_ApprovalProcessReview {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_ApprovalProcessReview", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocAdd {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocAdd", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocDelete {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocDelete", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocDownload {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocDownload", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocEdit {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocEdit", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocEditInApprovalQueue {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocEditInApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocMetaEdit {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocMetaEdit", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocSearch {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocSearch", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocShare {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocShare", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocTypeAdmin {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocTypeAdmin", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocView {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocView", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_DocViewInApprovalQueue {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_DocViewInApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_FieldEditInApprovalQueue {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_FieldEditInApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_RetentionOverride {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_RetentionOverride", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_WorkQueueAdmin {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_WorkQueueAdmin", resourceCulture);
            }
        }
        
        public static string SR_DocTypePermission_WorkQueueAssign {
            get {
                return ResourceManager.GetString("SR_DocTypePermission_WorkQueueAssign", resourceCulture);
            }
        }
        
        public static string SR_Document_Move_Details {
            get {
                return ResourceManager.GetString("SR_Document_Move_Details", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendAdminCheckInRequest_Body {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendAdminCheckInRequest_Body", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendAdminCheckInRequest_Body2 {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendAdminCheckInRequest_Body2", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendAdminCheckInRequest_Subject {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendAdminCheckInRequest_Subject", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendForcedCheckInNotification {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendForcedCheckInNotification", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendForcedCheckInNotification_Subject {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendForcedCheckInNotification_Subject", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendUserCheckInRequest_Body {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendUserCheckInRequest_Body", resourceCulture);
            }
        }
        
        public static string SR_DocumentCheckedOut_SendUserCheckInRequest_Subject {
            get {
                return ResourceManager.GetString("SR_DocumentCheckedOut_SendUserCheckInRequest_Subject", resourceCulture);
            }
        }
        
        public static string SR_DocumentFolderCollection_RenameFolder_FolderExistsAndHasFoldersOrFiles {
            get {
                return ResourceManager.GetString("SR_DocumentFolderCollection_RenameFolder_FolderExistsAndHasFoldersOrFiles", resourceCulture);
            }
        }
        
        public static string SR_DocumentLower {
            get {
                return ResourceManager.GetString("SR_DocumentLower", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_Expired {
            get {
                return ResourceManager.GetString("SR_DocumentResults_Expired", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_GroupIsLast {
            get {
                return ResourceManager.GetString("SR_DocumentResults_GroupIsLast", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_NeverExpires {
            get {
                return ResourceManager.GetString("SR_DocumentResults_NeverExpires", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_PacketSearch_Missing {
            get {
                return ResourceManager.GetString("SR_DocumentResults_PacketSearch_Missing", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_PacketSearch_MissingDocument {
            get {
                return ResourceManager.GetString("SR_DocumentResults_PacketSearch_MissingDocument", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_PendingRemoval {
            get {
                return ResourceManager.GetString("SR_DocumentResults_PendingRemoval", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_YouAreLast {
            get {
                return ResourceManager.GetString("SR_DocumentResults_YouAreLast", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_YouFirst {
            get {
                return ResourceManager.GetString("SR_DocumentResults_YouFirst", resourceCulture);
            }
        }
        
        public static string SR_DocumentResults_YourGroupFirst {
            get {
                return ResourceManager.GetString("SR_DocumentResults_YourGroupFirst", resourceCulture);
            }
        }
        
        public static string SR_DocumentRetentionPolicy_DisabledText {
            get {
                return ResourceManager.GetString("SR_DocumentRetentionPolicy_DisabledText", resourceCulture);
            }
        }
        
        public static string SR_DocumentsLower {
            get {
                return ResourceManager.GetString("SR_DocumentsLower", resourceCulture);
            }
        }
        
        public static string SR_DocumentType {
            get {
                return ResourceManager.GetString("SR_DocumentType", resourceCulture);
            }
        }
        
        public static string SR_DocumentTypeColon {
            get {
                return ResourceManager.GetString("SR_DocumentTypeColon", resourceCulture);
            }
        }
        
        public static string SR_Epicor_AttachFilesColon {
            get {
                return ResourceManager.GetString("SR_Epicor_AttachFilesColon", resourceCulture);
            }
        }
        
        public static string SR_Epicor_EpicorConnectionColon {
            get {
                return ResourceManager.GetString("SR_Epicor_EpicorConnectionColon", resourceCulture);
            }
        }
        
        public static string SR_Equals {
            get {
                return ResourceManager.GetString("SR_Equals", resourceCulture);
            }
        }
        
        public static string SR_Exception {
            get {
                return ResourceManager.GetString("SR_Exception", resourceCulture);
            }
        }
        
        public static string SR_ExpirationTypeColon {
            get {
                return ResourceManager.GetString("SR_ExpirationTypeColon", resourceCulture);
            }
        }
        
        public static string SR_ExportDataTemplateColon {
            get {
                return ResourceManager.GetString("SR_ExportDataTemplateColon", resourceCulture);
            }
        }
        
        public static string SR_ExportDataTemplateWorkdayExportFailureApprovalProcessColon {
            get {
                return ResourceManager.GetString("SR_ExportDataTemplateWorkdayExportFailureApprovalProcessColon", resourceCulture);
            }
        }
        
        public static string SR_ExternalApplicationColon {
            get {
                return ResourceManager.GetString("SR_ExternalApplicationColon", resourceCulture);
            }
        }
        
        public static string SR_Field {
            get {
                return ResourceManager.GetString("SR_Field", resourceCulture);
            }
        }
        
        public static string SR_FieldColon {
            get {
                return ResourceManager.GetString("SR_FieldColon", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_labelServiceOperationFieldResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_labelServiceOperationFieldResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_labelServiceOperationResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_labelServiceOperationResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceTypeResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceTypeResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_radioServiceTypeReportResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_radioServiceTypeReportResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldDetailsIntegrationWorkday_radioServiceTypeServiceResource1_Text {
            get {
                return ResourceManager.GetString("SR_FieldDetailsIntegrationWorkday_radioServiceTypeServiceResource1_Text", resourceCulture);
            }
        }
        
        public static string SR_FieldEvaluationColon {
            get {
                return ResourceManager.GetString("SR_FieldEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_FieldForRangeEndColon {
            get {
                return ResourceManager.GetString("SR_FieldForRangeEndColon", resourceCulture);
            }
        }
        
        public static string SR_FieldForRangeStartColon {
            get {
                return ResourceManager.GetString("SR_FieldForRangeStartColon", resourceCulture);
            }
        }
        
        public static string SR_FieldForRangeValuesColon {
            get {
                return ResourceManager.GetString("SR_FieldForRangeValuesColon", resourceCulture);
            }
        }
        
        public static string SR_FieldLookupColon {
            get {
                return ResourceManager.GetString("SR_FieldLookupColon", resourceCulture);
            }
        }
        
        public static string SR_FieldMatchTypeColon {
            get {
                return ResourceManager.GetString("SR_FieldMatchTypeColon", resourceCulture);
            }
        }
        
        public static string SR_Fields {
            get {
                return ResourceManager.GetString("SR_Fields", resourceCulture);
            }
        }
        
        public static string SR_FieldToPopulateColon {
            get {
                return ResourceManager.GetString("SR_FieldToPopulateColon", resourceCulture);
            }
        }
        
        public static string SR_FieldValueColon {
            get {
                return ResourceManager.GetString("SR_FieldValueColon", resourceCulture);
            }
        }
        
        public static string SR_FieldValueForLimitingAccessHasNotBeenMappedToYourUser {
            get {
                return ResourceManager.GetString("SR_FieldValueForLimitingAccessHasNotBeenMappedToYourUser", resourceCulture);
            }
        }
        
        public static string SR_FormatEvaluationColon {
            get {
                return ResourceManager.GetString("SR_FormatEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_FromAndIncludingColon {
            get {
                return ResourceManager.GetString("SR_FromAndIncludingColon", resourceCulture);
            }
        }
        
        public static string SR_FullTextQueryColon {
            get {
                return ResourceManager.GetString("SR_FullTextQueryColon", resourceCulture);
            }
        }
        
        public static string SR_Global {
            get {
                return ResourceManager.GetString("SR_Global", resourceCulture);
            }
        }
        
        public static string SR_GlobalFieldColonSpace {
            get {
                return ResourceManager.GetString("SR_GlobalFieldColonSpace", resourceCulture);
            }
        }
        
        public static string SR_GlobalFieldDestinationColon {
            get {
                return ResourceManager.GetString("SR_GlobalFieldDestinationColon", resourceCulture);
            }
        }
        
        public static string SR_GlobalFieldForUsernameColon {
            get {
                return ResourceManager.GetString("SR_GlobalFieldForUsernameColon", resourceCulture);
            }
        }
        
        public static string SR_GlobalSourceField1Colon {
            get {
                return ResourceManager.GetString("SR_GlobalSourceField1Colon", resourceCulture);
            }
        }
        
        public static string SR_GlobalSourceField2Colon {
            get {
                return ResourceManager.GetString("SR_GlobalSourceField2Colon", resourceCulture);
            }
        }
        
        public static string SR_GridType_AdminApprovalQueue {
            get {
                return ResourceManager.GetString("SR_GridType_AdminApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_AdminCodingQueue {
            get {
                return ResourceManager.GetString("SR_GridType_AdminCodingQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_AdminWorkQueue {
            get {
                return ResourceManager.GetString("SR_GridType_AdminWorkQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_AllVersions {
            get {
                return ResourceManager.GetString("SR_GridType_AllVersions", resourceCulture);
            }
        }
        
        public static string SR_GridType_ApprovalQueue {
            get {
                return ResourceManager.GetString("SR_GridType_ApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_BrowseCatalog {
            get {
                return ResourceManager.GetString("SR_GridType_BrowseCatalog", resourceCulture);
            }
        }
        
        public static string SR_GridType_CheckedOut {
            get {
                return ResourceManager.GetString("SR_GridType_CheckedOut", resourceCulture);
            }
        }
        
        public static string SR_GridType_CodingQueue {
            get {
                return ResourceManager.GetString("SR_GridType_CodingQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_EventViewer {
            get {
                return ResourceManager.GetString("SR_GridType_EventViewer", resourceCulture);
            }
        }
        
        public static string SR_GridType_FieldOnlySearch {
            get {
                return ResourceManager.GetString("SR_GridType_FieldOnlySearch", resourceCulture);
            }
        }
        
        public static string SR_GridType_HistoryApprovalQueue {
            get {
                return ResourceManager.GetString("SR_GridType_HistoryApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_GridType_Messages {
            get {
                return ResourceManager.GetString("SR_GridType_Messages", resourceCulture);
            }
        }
        
        public static string SR_GridType_PacketSearch {
            get {
                return ResourceManager.GetString("SR_GridType_PacketSearch", resourceCulture);
            }
        }
        
        public static string SR_GridType_Retention {
            get {
                return ResourceManager.GetString("SR_GridType_Retention", resourceCulture);
            }
        }
        
        public static string SR_GridType_Search {
            get {
                return ResourceManager.GetString("SR_GridType_Search", resourceCulture);
            }
        }
        
        public static string SR_GridType_Searchv7 {
            get {
                return ResourceManager.GetString("SR_GridType_Searchv7", resourceCulture);
            }
        }
        
        public static string SR_GridType_WorkQueue {
            get {
                return ResourceManager.GetString("SR_GridType_WorkQueue", resourceCulture);
            }
        }
        
        public static string SR_GridViewWithPageInfo_PageInfoText {
            get {
                return ResourceManager.GetString("SR_GridViewWithPageInfo_PageInfoText", resourceCulture);
            }
        }
        
        public static string SR_GridViewWithPageInfo_Records {
            get {
                return ResourceManager.GetString("SR_GridViewWithPageInfo_Records", resourceCulture);
            }
        }
        
        public static string SR_Group {
            get {
                return ResourceManager.GetString("SR_Group", resourceCulture);
            }
        }
        
        public static string SR_Groups {
            get {
                return ResourceManager.GetString("SR_Groups", resourceCulture);
            }
        }
        
        public static string SR_Hour {
            get {
                return ResourceManager.GetString("SR_Hour", resourceCulture);
            }
        }
        
        public static string SR_Hours {
            get {
                return ResourceManager.GetString("SR_Hours", resourceCulture);
            }
        }
        
        public static string SR_HoverForMoreParens {
            get {
                return ResourceManager.GetString("SR_HoverForMoreParens", resourceCulture);
            }
        }
        
        public static string SR_Imap_CannotConnect {
            get {
                return ResourceManager.GetString("SR_Imap_CannotConnect", resourceCulture);
            }
        }
        
        public static string SR_Imap_CannotLogin {
            get {
                return ResourceManager.GetString("SR_Imap_CannotLogin", resourceCulture);
            }
        }
        
        public static string SR_Imap_CannotSelectMailboxFormat {
            get {
                return ResourceManager.GetString("SR_Imap_CannotSelectMailboxFormat", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddDefault {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddDefault", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddDisabled {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddDisabled", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFocus {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFocus", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFolderItemDefault {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFolderItemDefault", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFolderItemDisabled {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFolderItemDisabled", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFolderItemFocus {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFolderItemFocus", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFolderItemHover {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFolderItemHover", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddFolderItemPressed {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddFolderItemPressed", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddHover {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddHover", resourceCulture);
            }
        }
        
        public static string SR_IMG_BtnAddPressed {
            get {
                return ResourceManager.GetString("SR_IMG_BtnAddPressed", resourceCulture);
            }
        }
        
        public static string SR_InfragisticsWebControlOperations_Choices {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_Choices", resourceCulture);
            }
        }

        public static string SR_InfragisticsWebControlOperations_EntryMustMatchFormat {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_EntryMustMatchFormat", resourceCulture);
            }
        }
        
        public static string SR_InfragisticsWebControlOperations_InfragisticsWebControlOperations_CatalogFieldIdNotValid {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_InfragisticsWebControlOperations_CatalogFieldIdNotValid", resourceCulture);
            }
        }

        public static string SR_InfragisticsWebControlOperations_IsInputValid_DateBetween {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_IsInputValid_DateBetween", resourceCulture);
            }
        }

        public static string SR_InfragisticsWebControlOperations_IsInputValid_DateRange {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_IsInputValid_DateRange", resourceCulture);
            }
        }
        
        public static string SR_InfragisticsWebControlOperations_RequiredEntry {
            get {
                return ResourceManager.GetString("SR_InfragisticsWebControlOperations_RequiredEntry", resourceCulture);
            }
        }
        
        public static string SR_InnerException {
            get {
                return ResourceManager.GetString("SR_InnerException", resourceCulture);
            }
        }
        
        public static string SR_KeyFieldColon {
            get {
                return ResourceManager.GetString("SR_KeyFieldColon", resourceCulture);
            }
        }
        
        public static string SR_LikeNamedFieldColonSpace {
            get {
                return ResourceManager.GetString("SR_LikeNamedFieldColonSpace", resourceCulture);
            }
        }
        
        public static string SR_LineItemsColon {
            get {
                return ResourceManager.GetString("SR_LineItemsColon", resourceCulture);
            }
        }
        
        public static string SR_LoginSession_SendOverLimitLogoutNotification_Body {
            get {
                return ResourceManager.GetString("SR_LoginSession_SendOverLimitLogoutNotification_Body", resourceCulture);
            }
        }
        
        public static string SR_LoginSession_SendOverLimitLogoutNotification_Body2 {
            get {
                return ResourceManager.GetString("SR_LoginSession_SendOverLimitLogoutNotification_Body2", resourceCulture);
            }
        }
        
        public static string SR_LoginSession_SendOverLimitLogoutNotification_Body3 {
            get {
                return ResourceManager.GetString("SR_LoginSession_SendOverLimitLogoutNotification_Body3", resourceCulture);
            }
        }
        
        public static string SR_LoginSession_SendOverLimitLogoutNotification_Subject {
            get {
                return ResourceManager.GetString("SR_LoginSession_SendOverLimitLogoutNotification_Subject", resourceCulture);
            }
        }
        
        public static string SR_MaximumRecordsToReturnColon {
            get {
                return ResourceManager.GetString("SR_MaximumRecordsToReturnColon", resourceCulture);
            }
        }
    }
}
