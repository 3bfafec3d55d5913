namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    using System;
    
    
    public partial class LocalizedResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Content Checked Out.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckedOut_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckedOut_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [User] has checked out {x} of [DocType] in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckedOut_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckedOut_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckedOut_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckedOut_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [User] has checked out {x} content in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckedOut_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckedOut_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking in content in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckIn_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckIn_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Check-in.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckIn_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking in content of &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckIn_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckIn_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckIn_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckIn_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking in content in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentCheckIn_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentCheckIn_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delaying stage progression for content in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelay_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelay_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delayed Stage Progression.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelay_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelay_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delaying stage progression for content of &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelay_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelay_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelay_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelay_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delaying stage progression for all content in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelay_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelay_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting content from [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelete_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelete_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Deleted.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting content of &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelete_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelete_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelete_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelete_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting content in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDelete_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDelete_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Type Changed.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDocTypeChange_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDocTypeChange_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;[User]&lt;/b&gt; has changed: &lt;b&gt;[DocType]&lt;/b&gt; to &lt;b&gt;[NewDocType]&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDocTypeChange_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDocTypeChange_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;[User]&lt;/b&gt; has changed: &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDocTypeChange_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDocTypeChange_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType1.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDocTypeChange_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDocTypeChange_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;[User]&lt;/b&gt; has changed document type of content.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentDocTypeChange_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentDocTypeChange_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Age of : [Field] - [!FieldValue].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_Age_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_Age_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Field.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update To Field Value.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_Update_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_Update_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_Update_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_Update_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update System - To Field Value of DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_UpdateGlobalDocTypeGlobal_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_UpdateGlobalDocTypeGlobal_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update System - To Field Value of System.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentField_UpdateGlobalGlobal_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentField_UpdateGlobalGlobal_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Query] in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Query.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Query] of &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Query] in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify Full Text Query in the Details Tab.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentQuery_SaveUIDetails_SpecifyFullTextQuery {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentQuery_SaveUIDetails_SpecifyFullTextQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploading revision of content into [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_ContentRevisionUpload_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentRevisionUpload_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Revision Upload.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentRevisionUpload_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentRevisionUpload_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploading revision of content of &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentRevisionUpload_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentRevisionUpload_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentRevisionUpload_DocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentRevisionUpload_DocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploading revision of content into the system.
        /// </summary>
        public static string SR_WorkflowTrigger_ContentRevisionUpload_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ContentRevisionUpload_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay.
        /// </summary>
        public static string SR_WorkflowTrigger_Delay {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Delay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field.
        /// </summary>
        public static string SR_WorkflowTrigger_Field {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Field", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Must Have Value.
        /// </summary>
        public static string SR_WorkflowTrigger_FieldMustHaveValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_FieldMustHaveValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Must Lack Value.
        /// </summary>
        public static string SR_WorkflowTrigger_FieldMustLackValue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_FieldMustLackValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format.
        /// </summary>
        public static string SR_WorkflowTrigger_Format {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formats.
        /// </summary>
        public static string SR_WorkflowTrigger_Formats {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Formats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {StageName} Stage of &lt;b&gt;{ApprovalProcessName}&lt;/b&gt; Approval Process.
        /// </summary>
        public static string SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {StageName} Stage of &lt;b&gt;{ApprovalProcessName}&lt;/b&gt; Approval Process of &lt;b&gt;{ApprovalProcessGroupName}&lt;/b&gt; Group.
        /// </summary>
        public static string SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcessGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcessGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group(s) must be selected.
        /// </summary>
        public static string SR_WorkflowTrigger_GroupParens {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_GroupParens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItems {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items In Approval Queue.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsInApprovalQueue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsInApprovalQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items In Capture Queue.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsInCaptureQueue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsInCaptureQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items In Coding Queue.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsInCodingQueue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsInCodingQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items In Work Queue.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsInWorkQueue {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsInWorkQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items On Process.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsOnProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsOnProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Items On Stage.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumItemsOnStage {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumItemsOnStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Users Logged In.
        /// </summary>
        public static string SR_WorkflowTrigger_MinimumUsersLoggedIn {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinimumUsersLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minumum Items In Group.
        /// </summary>
        public static string SR_WorkflowTrigger_MinumumItemsInGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_MinumumItemsInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Movement.
        /// </summary>
        public static string SR_WorkflowTrigger_Movement {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Movement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Newest Item.
        /// </summary>
        public static string SR_WorkflowTrigger_NewestItem {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NewestItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Approval Process Groups Exist in DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_NoAPGroupsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoAPGroupsInDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Approval Process Groups Exist in DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_NoAvailableAPGroupsInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoAvailableAPGroupsInDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Available Field Exist in DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_NoAvailableFieldsExistInDocType {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoAvailableFieldsExistInDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Fields are marked as Global.
        /// </summary>
        public static string SR_WorkflowTrigger_NoAvailableGlobalDocTypeFieldsExistInSystem1 {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoAvailableGlobalDocTypeFieldsExistInSystem1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Fields are marked as Global.
        /// </summary>
        public static string SR_WorkflowTrigger_NoAvailableGlobalFieldsExistInSystem {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoAvailableGlobalFieldsExistInSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Groups exist in this Approval Process.
        /// </summary>
        public static string SR_WorkflowTrigger_NoGroupsExistsInThis {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoGroupsExistsInThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Packet Templates Exist in System.
        /// </summary>
        public static string SR_WorkflowTrigger_NoPacketTemplatesExistInSystem {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoPacketTemplatesExistInSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Users exist in this Approval Process.
        /// </summary>
        public static string SR_WorkflowTrigger_NoUsersExistsInThis {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_NoUsersExistsInThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query Result is true.
        /// </summary>
        public static string SR_WorkflowTrigger_PacketQuery_Complete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_PacketQuery_Complete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packet Query.
        /// </summary>
        public static string SR_WorkflowTrigger_PacketQuery_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_PacketQuery_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query Result is false.
        /// </summary>
        public static string SR_WorkflowTrigger_PacketQuery_InComplete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_PacketQuery_InComplete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packet Template.
        /// </summary>
        public static string SR_WorkflowTrigger_PacketTemplate {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_PacketTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packet Template:.
        /// </summary>
        public static string SR_WorkflowTrigger_PacketTemplateColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_PacketTemplateColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process Evaluation:.
        /// </summary>
        public static string SR_WorkflowTrigger_ProcessEvaluationColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ProcessEvaluationColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query.
        /// </summary>
        public static string SR_WorkflowTrigger_Query {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Query", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query Type.
        /// </summary>
        public static string SR_WorkflowTrigger_QueryType {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueryType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Approval Queue in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_ApprovalCatalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_ApprovalCatalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Approval Queue of: &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_ApprovalDocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_ApprovalDocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_ApprovalDocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_ApprovalDocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Approval Queue in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_ApprovalGlobal_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_ApprovalGlobal_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Coding Queue in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_CodingCatalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_CodingCatalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Coding Queue of: &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_CodingDocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_CodingDocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_CodingDocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_CodingDocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Coding Queue in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_CodingGlobal_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_CodingGlobal_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queue Items.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Work Queue in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_WorkCatalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_WorkCatalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Work Queue of: &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_WorkDocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_WorkDocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocType.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_WorkDocType_DocTypeDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_WorkDocType_DocTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Work Queue in the system.
        /// </summary>
        public static string SR_WorkflowTrigger_QueueItems_WorkGlobal_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_QueueItems_WorkGlobal_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report(s) Run.
        /// </summary>
        public static string SR_WorkflowTrigger_Reports_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Reports_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Schedule.
        /// </summary>
        public static string SR_WorkflowTrigger_ReportSchedule_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_ReportSchedule_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Returned.
        /// </summary>
        public static string SR_WorkflowTrigger_Return {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Return", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check at least one entry in both 'CATALOG', AND 'DOCTYPE'.
        /// </summary>
        public static string SR_WorkflowTrigger_Save_CatalogDocTypePartOfRule {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Save_CatalogDocTypePartOfRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Either DocType and or SubType is required.
        /// </summary>
        public static string SR_WorkflowTrigger_Save_TypeSubTypePartOfRule {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Save_TypeSubTypePartOfRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature.
        /// </summary>
        public static string SR_WorkflowTrigger_Signature {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Signature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to eSign Complete.
        /// </summary>
        public static string SR_WorkflowTrigger_Signature_Complete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Signature_Complete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature.
        /// </summary>
        public static string SR_WorkflowTrigger_Signature_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Signature_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to eSign Incomplete.
        /// </summary>
        public static string SR_WorkflowTrigger_Signature_Incomplete_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Signature_Incomplete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queued for Signature in [Catalog].
        /// </summary>
        public static string SR_WorkflowTrigger_SignatureQueueAge_Catalog_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SignatureQueueAge_Catalog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queued for Signature.
        /// </summary>
        public static string SR_WorkflowTrigger_SignatureQueueAge_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SignatureQueueAge_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queued for Signature in &lt;b&gt;{DocType}&lt;/b&gt;.
        /// </summary>
        public static string SR_WorkflowTrigger_SignatureQueueAge_DocType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SignatureQueueAge_DocType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queued for Signature on the system.
        /// </summary>
        public static string SR_WorkflowTrigger_SignatureQueueAge_Global_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SignatureQueueAge_Global_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Approval Process.
        /// </summary>
        public static string SR_WorkflowTrigger_SingleApprovalProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SingleApprovalProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        public static string SR_WorkflowTrigger_Source {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stage.
        /// </summary>
        public static string SR_WorkflowTrigger_Stage {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Stage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stage:.
        /// </summary>
        public static string SR_WorkflowTrigger_StageColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_StageColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stage Destination:.
        /// </summary>
        public static string SR_WorkflowTrigger_StageDestinationColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_StageDestinationColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stage Source:.
        /// </summary>
        public static string SR_WorkflowTrigger_StageSourceColon {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_StageSourceColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items in Capture Service Queue.
        /// </summary>
        public static string SR_WorkflowTrigger_SystemQuery_CaptureServiceItems_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SystemQuery_CaptureServiceItems_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Query.
        /// </summary>
        public static string SR_WorkflowTrigger_SystemQuery_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SystemQuery_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logged in users that are Active.
        /// </summary>
        public static string SR_WorkflowTrigger_SystemQuery_LiveUsers_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_SystemQuery_LiveUsers_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template.
        /// </summary>
        public static string SR_WorkflowTrigger_Template_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_Template_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template Sub Type.
        /// </summary>
        public static string SR_WorkflowTrigger_TemplateSubType_Description {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TemplateSubType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To:.
        /// </summary>
        public static string SR_WorkflowTrigger_To {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Catalogs Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoCatalogs {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoCatalogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Document Types Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoDocTypes {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoDocTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Approval Processes Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_CheckForAvailableProcesses_NoAP {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_CheckForAvailableProcesses_NoAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Approval Processes.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_All {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evaluate Selected Approval Processes.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_Selected {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderApprovalProcessEvaluationTypeDropDown_Selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval Processes.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_AP {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_AP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Approval Processes Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_NoAP {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderApprovalProcessSelector_NoAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Capture Formats.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_AllFormats {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_AllFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Formats.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_SelectedFormats {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_SelectedFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Descriptor Capture Jobs Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_FileExtensions {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_FileExtensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File extensions format must include the &apos;.&apos; at the begining of each line.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_OnePerLine {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_OnePerLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Capture Sources.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_AllSources {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_AllSources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Form Submission.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CaptureFormSubmission {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CaptureFormSubmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Catalog Service Folder Scan.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CatalogServiceFolderScan {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CatalogServiceFolderScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct Scan.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DirectScanUpload {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DirectScanUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to D&amp;D Upload.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DragDropUpload {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DragDropUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electronic Upload.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ElectronicUpload {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ElectronicUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Descriptor Capture Jobs Exist.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_NoDescriptorCaptureJob {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_NoDescriptorCaptureJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Q-Card Capture Jobs.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_QCardCaptureJob {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_QCardCaptureJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Service.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_WebService {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_WebService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML Capture Jobs.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_XmlCaptureJob {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_XmlCaptureJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone Capture Jobs.
        /// </summary>
        public static string SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ZonalCaptureJob {
            get {
                return ResourceManager.GetString("SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ZonalCaptureJob", resourceCulture);
            }
        }
    }
}
