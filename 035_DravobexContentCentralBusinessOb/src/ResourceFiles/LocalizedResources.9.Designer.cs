namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {

        public static string SR_WorkflowAction_Sage50_Field_BeginningBalanceTransaction {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_BeginningBalanceTransaction", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_Date {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_Date", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DateDue {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DateDue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DiscountAmount {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DiscountAmount", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DiscountDate {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DiscountDate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DisplayedTerms {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DisplayedTerms", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DropShip {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DropShip", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_DropShipCustomerId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_DropShipCustomerId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_enRecur {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_enRecur", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_enRecurNum {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_enRecurNum", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_GUID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_GUID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_InvoiceNumber {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_InvoiceNumber", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_IsCreditMemo {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_IsCreditMemo", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_Amount {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_Amount", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_AppliedToPurchaseOrder {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_AppliedToPurchaseOrder", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_ApplyToInvoiceDistNum {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_ApplyToInvoiceDistNum", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_enStockingQuantity {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_enStockingQuantity", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_enUMID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_enUMID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_enUMStockingUnitPrice {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_enUMStockingUnitPrice", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_enUMStockingUnits {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_enUMStockingUnits", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_GLAccountGUID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_GLAccountGUID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_GLAccountId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_GLAccountId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_InvoiceDistNum {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_InvoiceDistNum", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_ItemGUID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_ItemGUID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_ItemId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_ItemId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_PurchaseOrderDistNum {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_PurchaseOrderDistNum", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_Quantity {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_Quantity", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_UnitPrice {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_UnitPrice", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_UsedForReimbursableExpenses {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_UsedForReimbursableExpenses", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_LineItem_Weight {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_LineItem_Weight", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_NotePrintsAfterLineItem {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_NotePrintsAfterLineItem", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_NumberOfDistributions {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_NumberOfDistributions", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToAddressLine1 {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToAddressLine1", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToAddressLine2 {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToAddressLine2", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToCity {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToCity", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToCountry {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToCountry", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToName {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToName", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToState {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToState", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipToZip {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipToZip", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_ShipVia {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_ShipVia", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_TransactionNumber {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_TransactionNumber", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_TransactionPeriod {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_TransactionPeriod", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_VendorGUID {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_VendorGUID", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_VendorId {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_VendorId", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_VendorName {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_VendorName", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50_Field_WaitingOnBill {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50_Field_WaitingOnBill", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_ExportAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_ExportAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_ExportMultiLineAccountBasedBill_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_ExportMultiLineAccountBasedBill_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_ExportUnableToCloseDatabaseFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_ExportUnableToCloseDatabaseFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_ExportUnableToCloseTableFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_ExportUnableToCloseTableFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_ExportUnableToRollbackTxDatabaseFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_ExportUnableToRollbackTxDatabaseFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50Canada_IsNotConfigured {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50Canada_IsNotConfigured", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Sage50IntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Sage50IntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Save_CannotChangeCatalogDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Save_CannotChangeCatalogDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Save_CannotChangeMessageTemplate {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Save_CannotChangeMessageTemplate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Save_CannotChangeType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Save_CannotChangeType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SelectedGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SelectedGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SelectedUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SelectedUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SendToUser {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SendToUser", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SeparatorCharacterColon {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SeparatorCharacterColon", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SeparatorCharacterInvalid {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SeparatorCharacterInvalid", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ServerInfoNotDefined_VisitSystemSettings {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ServerInfoNotDefined_VisitSystemSettings", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_SourceDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_SourceDocType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Stage {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Stage", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_StageChange {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_StageChange", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Template {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Template", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Template_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Template_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_UpdateCodingQueueFieldValue_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_UpdateCodingQueueFieldValue_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_UpdateDateFieldValueWithToday_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_UpdateDateFieldValueWithToday_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_UpdateFieldLookup_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_UpdateFieldLookup_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_UpdateFieldValue_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_UpdateFieldValue_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Value {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Value", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Workday_ExportAccountBasedObject_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Workday_ExportAccountBasedObject_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Workday_ExportMultiLineAccountBasedObject_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Workday_ExportMultiLineAccountBasedObject_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_WorkdayIntegrationsAvailable {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_WorkdayIntegrationsAvailable", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_WorkQueueAssign_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_WorkQueueAssign_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_WorkQueueRemove_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_WorkQueueRemove_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowActionErrorMessenger_SendMessage_Subject {
            get {
                return ResourceManager.GetString("SR_WorkflowActionErrorMessenger_SendMessage_Subject", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_Approved {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_Approved", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_AssignedToProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_AssignedToProcess", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_ProcessCompleted {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_ProcessCompleted", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_Rejected {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_Rejected", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_RejectedFromProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_RejectedFromProcess", resourceCulture);
            }
        }
        
        public static string SR_WorkflowRule_GetApprovalProcessActionFromParameters_RemovedFromProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowRule_GetApprovalProcessActionFromParameters_RemovedFromProcess", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_Age {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Age", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_Age_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Age_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_AgeType {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_AgeType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_APEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_APEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_APGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_APGroup", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_APGroupEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_APGroupEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcess", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessEvaluationColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessGroup", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessGroupColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessGroupColon", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_AssignmentUpdate_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_AssignmentUpdate_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_Items_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_Items_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_StageAge_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_StageAge_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_StageChange_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_StageChange_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ApprovalProcessQuery_StageItems_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ApprovalProcessQuery_StageItems_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CapturingUserEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CapturingUserEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueAge_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueAge_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueAge_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueAge_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueAge_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueAge_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueAge_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueAge_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueAge_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueAge_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueArrival_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueArrival_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueArrival_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueArrival_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueArrival_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueArrival_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueArrival_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueArrival_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueArrival_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueArrival_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueCommit_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueCommit_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueCommit_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueCommit_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueCommit_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueCommit_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueCommit_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueCommit_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueCommit_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueCommit_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueDelete_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueDelete_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueDelete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueDelete_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueDelete_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueDelete_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueDelete_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueDelete_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueDelete_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueDelete_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueField_Age_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueField_Age_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueField_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueField_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueField_Update_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueField_Update_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueQuery_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueQuery_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueQuery_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueQuery_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueQuery_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueQuery_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueQuery_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueQuery_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_CodingQueueQuery_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_CodingQueueQuery_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentAge_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentAge_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentAge_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentAge_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentAge_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentAge_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentAge_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentAge_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentAge_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentAge_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCapture_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCapture_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCapture_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCapture_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCapture_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCapture_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCapture_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCapture_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCapture_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCapture_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ContentCheckedOut_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckedOut_Catalog_Description", resourceCulture);
            }
        }
    }
}
