namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {
        
        public static string SR_WorkflowTrigger_TriggerType_RenderCatalogDropDown_NoCatalogs {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCatalogDropDown_NoCatalogs", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentAgeOptions_MinimumAge {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentAgeOptions_MinimumAge", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_Age {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_Age", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajor {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajor", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajorMinor {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajorMinor", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentDelayOptions_NoContentAddedWithin {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentDelayOptions_NoContentAddedWithin", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_AllMatchingContent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_AllMatchingContent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_NewestMatchingContent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_NewestMatchingContent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContentLimited {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContentLimited", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValueLimited {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValueLimited", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFullText {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFullText", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldHasValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldHasValue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldLacksValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldLacksValue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldValue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_NoFieldEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_NoFieldEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_EqualCurrent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_EqualCurrent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrentPlusOffset {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrentPlusOffset", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrent {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrent", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrentPlusOffset {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrentPlusOffset", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderFormatFieldUserOptions_CaptureingUserEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderFormatFieldUserOptions_CaptureingUserEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderGroupSelector_AvailableGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderGroupSelector_AvailableGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderGroupSelector_SelectedGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderGroupSelector_SelectedGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every15Minutes {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every15Minutes", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every30Minutes {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every30Minutes", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every5Minutes {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_Every5Minutes", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryDay {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryDay", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryHour {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryHour", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryMinute {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_EveryMinute", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerMonth {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerMonth", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerQuarter {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerQuarter", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerWeek {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerWeek", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerYear {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OncePerYear", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnDay {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnDay", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnFirstInterval {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnFirstInterval", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnHour {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnHour", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnMinute {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnMinute", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnWorkflowServiceStart {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderScheduleSelector_OnWorkflowServiceStart", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderSignatureQueueAgeOptions_MinimumAge {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderSignatureQueueAgeOptions_MinimumAge", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AdminRemoval {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AdminRemoval", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_All {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_All", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovals {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovals", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovalsExceptFinal {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllApprovalsExceptFinal", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejections {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejections", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejectionsExceptFirst {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_AllRejectionsExceptFirst", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Approve {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Approve", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_ArrivalToStage {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_ArrivalToStage", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Completions {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_Completions", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_NewArrivals {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_NewArrivals", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectDestination {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectDestination", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectionCompletions {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectionCompletions", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectSource {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderStageChangeTypeDropDown_RejectSource", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_AllUsersGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_AllUsersGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsersGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsersGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserSelector_AvailableUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserSelector_AvailableUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderUserSelector_SelectedUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderUserSelector_SelectedUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_RenderWorkQueueAgeOptions_MinimumAge {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderWorkQueueAgeOptions_MinimumAge", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldDateValueOffsetToXml_SpecifyOffset {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldDateValueOffsetToXml_SpecifyOffset", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldEqualsValueToXml_SpecifyValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldEqualsValueToXml_SpecifyValue", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFrom {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFrom", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFromTo {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFromTo", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyTo {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyTo", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldValuesToXml_SelectField {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldValuesToXml_SelectField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveFormatToXml_SpecifyExtension {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveFormatToXml_SpecifyExtension", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectGroup", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectUser {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectUser", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_UserGroupSourceNotSet {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_UserGroupSourceNotSet", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_Value {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Value", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ValueEqualsDate {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ValueEqualsDate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ValueGreaterEqualDate {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ValueGreaterEqualDate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ValueGreaterEqualDatePlus {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ValueGreaterEqualDatePlus", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ValueLessEqualDate {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ValueLessEqualDate", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_ValueLessEqualDatePlus {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ValueLessEqualDatePlus", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_Values {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Values", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueAge_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueAge_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueAge_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueAge_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueAge_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueAge_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueAge_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueAge_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueArrival_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueArrival_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueArrival_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueArrival_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueArrival_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueArrival_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueArrival_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueArrival_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueArrival_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueArrival_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueDepature_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueDepature_Catalog_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueDepature_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueDepature_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueDepature_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueDepature_DocType_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueDepature_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueDepature_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowTrigger_WorkQueueDepature_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_WorkQueueDepature_Global_Description", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_ActionByAdmin {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_ActionByAdmin", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_DocAssignedWorkQOf {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_DocAssignedWorkQOf", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_Expiration {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_Expiration", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_ExpirationChanged {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_ExpirationChanged", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_GroupLower {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_GroupLower", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_PacketAssignedWorkQOf {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_PacketAssignedWorkQOf", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_Body_Multiple {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_Body_Multiple", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_Body_Single {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_Body_Single", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_Expiration {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_Expiration", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_NewDoc {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_NewDoc", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_NewPacket {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_NewPacket", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_SendMessage_None {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_SendMessage_None", resourceCulture);
            }
        }
        
        public static string SR_WorkQueueDocument_UserLower {
            get {
                return ResourceManager.GetString("SR_WorkQueueDocument_UserLower", resourceCulture);
            }
        }
        
        public static string SR_XmlSchemaColon {
            get {
                return ResourceManager.GetString("SR_XmlSchemaColon", resourceCulture);
            }
        }
        
        public static string SR_Year {
            get {
                return ResourceManager.GetString("SR_Year", resourceCulture);
            }
        }
        
        public static string SR_Years {
            get {
                return ResourceManager.GetString("SR_Years", resourceCulture);
            }
        }
        
        public static string SR_Yes {
            get {
                return ResourceManager.GetString("SR_Yes", resourceCulture);
            }
        }
        
        public static string SR_Yes_NotRecommended {
            get {
                return ResourceManager.GetString("SR_Yes_NotRecommended", resourceCulture);
            }
        }
    }
}
