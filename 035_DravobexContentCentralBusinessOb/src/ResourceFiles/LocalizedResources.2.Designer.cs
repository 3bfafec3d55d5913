namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    
    
    public partial class LocalizedResources {
        
        /// <summary>
        ///   Looks up a localized string similar to The selected document has been added to the selected catalog independent of original.
        /// </summary>
        public static string SR_AVActionAddedAsCopy {
            get {
                return ResourceManager.GetString("SR_AVActionAddedAsCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retention policy was updated for selected document(s).
        /// </summary>
        public static string SR_AVActionAddUpdateRetention {
            get {
                return ResourceManager.GetString("SR_AVActionAddUpdateRetention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Annotations were updated.
        /// </summary>
        public static string SR_AVActionAnnotationsUpdated {
            get {
                return ResourceManager.GetString("SR_AVActionAnnotationsUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected document was appended to the document viewer.
        /// </summary>
        public static string SR_AVActionAppended {
            get {
                return ResourceManager.GetString("SR_AVActionAppended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approved document.
        /// </summary>
        public static string SR_AVActionApproved {
            get {
                return ResourceManager.GetString("SR_AVActionApproved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval process was started.
        /// </summary>
        public static string SR_AVActionBeginAP {
            get {
                return ResourceManager.GetString("SR_AVActionBeginAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document was checked in.
        /// </summary>
        public static string SR_AVActionCheckedIn {
            get {
                return ResourceManager.GetString("SR_AVActionCheckedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document was checked out.
        /// </summary>
        public static string SR_AVActionCheckedOut {
            get {
                return ResourceManager.GetString("SR_AVActionCheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document check out was undone.
        /// </summary>
        public static string SR_AVActionCheckOutUndo {
            get {
                return ResourceManager.GetString("SR_AVActionCheckOutUndo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The approval process for this document was completed.
        /// </summary>
        public static string SR_AVActionEndAP {
            get {
                return ResourceManager.GetString("SR_AVActionEndAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This document was sent to the OCR queue to be made searchable.
        /// </summary>
        public static string SR_AVActionMakeSearchable {
            get {
                return ResourceManager.GetString("SR_AVActionMakeSearchable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document moved from {0} to {1}.
        /// </summary>
        public static string SR_AVActionMoved {
            get {
                return ResourceManager.GetString("SR_AVActionMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval vote processed.
        /// </summary>
        public static string SR_AVActionProcessVote {
            get {
                return ResourceManager.GetString("SR_AVActionProcessVote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updated document properties.
        /// </summary>
        public static string SR_AVActionPropertiesUpdated {
            get {
                return ResourceManager.GetString("SR_AVActionPropertiesUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rejected document.
        /// </summary>
        public static string SR_AVActionRejected {
            get {
                return ResourceManager.GetString("SR_AVActionRejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retention policy was removed from selected document(s).
        /// </summary>
        public static string SR_AVActionRemovedRetention {
            get {
                return ResourceManager.GetString("SR_AVActionRemovedRetention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected supporting document was added as a replacement.
        /// </summary>
        public static string SR_AVActionReplaced {
            get {
                return ResourceManager.GetString("SR_AVActionReplaced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Priority was set for selected document(s).
        /// </summary>
        public static string SR_AVActionSetPriority {
            get {
                return ResourceManager.GetString("SR_AVActionSetPriority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature document request completed.
        /// </summary>
        public static string SR_AVActionSignatureCompletion {
            get {
                return ResourceManager.GetString("SR_AVActionSignatureCompletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All signatures completed. Document forwarded.
        /// </summary>
        public static string SR_AVActionSignatureDistribution {
            get {
                return ResourceManager.GetString("SR_AVActionSignatureDistribution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document submitted for Signature.
        /// </summary>
        public static string SR_AVActionSignatureSubmission {
            get {
                return ResourceManager.GetString("SR_AVActionSignatureSubmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new revision of the file was uploaded.
        /// </summary>
        public static string SR_AVActionUploadedRevision {
            get {
                return ResourceManager.GetString("SR_AVActionUploadedRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document was added to Work Queue.
        /// </summary>
        public static string SR_AVActionWorkQAssignment {
            get {
                return ResourceManager.GetString("SR_AVActionWorkQAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed work on document from Work Queue.
        /// </summary>
        public static string SR_AVActionWorkQDeparture {
            get {
                return ResourceManager.GetString("SR_AVActionWorkQDeparture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assignment expired. Forwarded to the next member of the approval process.
        /// </summary>
        public static string SR_AVActionWorkQExpiration {
            get {
                return ResourceManager.GetString("SR_AVActionWorkQExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadline changed for this document in the approval process.
        /// </summary>
        public static string SR_AVActionWorkQExpirationChange {
            get {
                return ResourceManager.GetString("SR_AVActionWorkQExpirationChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Choices:.
        /// </summary>
        public static string SR_AvailableChoices {
            get {
                return ResourceManager.GetString("SR_AvailableChoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Fields:.
        /// </summary>
        public static string SR_AvailableFields {
            get {
                return ResourceManager.GetString("SR_AvailableFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ADD2.
        /// </summary>
        public static string SR_Barcode_ADD2 {
            get {
                return ResourceManager.GetString("SR_Barcode_ADD2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ADD5.
        /// </summary>
        public static string SR_Barcode_ADD5 {
            get {
                return ResourceManager.GetString("SR_Barcode_ADD5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bcd Matrix.
        /// </summary>
        public static string SR_Barcode_BcdMatrix {
            get {
                return ResourceManager.GetString("SR_Barcode_BcdMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Codabar.
        /// </summary>
        public static string SR_Barcode_Codabar {
            get {
                return ResourceManager.GetString("SR_Barcode_Codabar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code 128.
        /// </summary>
        public static string SR_Barcode_Code128 {
            get {
                return ResourceManager.GetString("SR_Barcode_Code128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code 39.
        /// </summary>
        public static string SR_Barcode_Code39 {
            get {
                return ResourceManager.GetString("SR_Barcode_Code39", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code 93.
        /// </summary>
        public static string SR_Barcode_Code93 {
            get {
                return ResourceManager.GetString("SR_Barcode_Code93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datalogic 2 of 5.
        /// </summary>
        public static string SR_Barcode_DataLogic2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_DataLogic2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EAN 128.
        /// </summary>
        public static string SR_Barcode_EAN128 {
            get {
                return ResourceManager.GetString("SR_Barcode_EAN128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EAN 13.
        /// </summary>
        public static string SR_Barcode_EAN13 {
            get {
                return ResourceManager.GetString("SR_Barcode_EAN13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EAN 8.
        /// </summary>
        public static string SR_Barcode_EAN8 {
            get {
                return ResourceManager.GetString("SR_Barcode_EAN8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Iata 2 of 5.
        /// </summary>
        public static string SR_Barcode_Iata2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_Iata2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Industrial 2 of 5.
        /// </summary>
        public static string SR_Barcode_Industrial2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_Industrial2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interleaved 2 of 5.
        /// </summary>
        public static string SR_Barcode_Interleaved2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_Interleaved2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inverted 2 of 5.
        /// </summary>
        public static string SR_Barcode_Inverted2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_Inverted2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Matrix 2 of 5.
        /// </summary>
        public static string SR_Barcode_Matrix2of5 {
            get {
                return ResourceManager.GetString("SR_Barcode_Matrix2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string SR_Barcode_None {
            get {
                return ResourceManager.GetString("SR_Barcode_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPC-A.
        /// </summary>
        public static string SR_Barcode_UPCA {
            get {
                return ResourceManager.GetString("SR_Barcode_UPCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPC-E.
        /// </summary>
        public static string SR_Barcode_UPCE {
            get {
                return ResourceManager.GetString("SR_Barcode_UPCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Business hours must fall between midnight and midnight.
        /// </summary>
        public static string SR_BusinessHours_BusinessHoursFallOutsideOf24Hours {
            get {
                return ResourceManager.GetString("SR_BusinessHours_BusinessHoursFallOutsideOf24Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The start time cannot be after the end time.
        /// </summary>
        public static string SR_BusinessHours_BusinessHoursStartAfterEnd {
            get {
                return ResourceManager.GetString("SR_BusinessHours_BusinessHoursStartAfterEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A schedule cannot be closed all days.
        /// </summary>
        public static string SR_BusinessHours_CannotBeClosedAllDays {
            get {
                return ResourceManager.GetString("SR_BusinessHours_CannotBeClosedAllDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Business hours must contain 7 days.
        /// </summary>
        public static string SR_BusinessHours_Not7 {
            get {
                return ResourceManager.GetString("SR_BusinessHours_Not7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the override field contains data, override the capture job&apos;s procedure. If the override field contains data in it and the Enable Override checkbox is checked, you will not be able to fill in values for the Destination field and Filename Scheme field. If the capture job is using a workflow copy destination, these options will be unchanged unless overridden..
        /// </summary>
        public static string SR_CaptureJobXmlFolderFilenameOverrideOptions {
            get {
                return ResourceManager.GetString("SR_CaptureJobXmlFolderFilenameOverrideOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None; do not export this field in a folder/filename override XML.
        /// </summary>
        public static string SR_CaptureJobXmlNoFolderFilenameOverride {
            get {
                return ResourceManager.GetString("SR_CaptureJobXmlNoFolderFilenameOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document will have the field indicated below after this one.
        /// </summary>
        public static string SR_CaptureJobXmlWriteFilenameOverride {
            get {
                return ResourceManager.GetString("SR_CaptureJobXmlWriteFilenameOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document will have the folder and filename fields indicated below after this one. The first non-empty value will be used.
        /// </summary>
        public static string SR_CaptureJobXmlWriteFolderAndFilenameOverride {
            get {
                return ResourceManager.GetString("SR_CaptureJobXmlWriteFolderAndFilenameOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document will have the folder field indicated below after this one.
        /// </summary>
        public static string SR_CaptureJobXmlWriteFolderOverride {
            get {
                return ResourceManager.GetString("SR_CaptureJobXmlWriteFolderOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Catalog.
        /// </summary>
        public static string SR_Catalog {
            get {
                return ResourceManager.GetString("SR_Catalog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Catalog created, but some of the properties were not set successfully.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_CatalogCreatedSomePropertiesFailed {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_CatalogCreatedSomePropertiesFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A folder with the given name already exists.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_CatalogFolderExists {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_CatalogFolderExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The catalog&apos;s name is required.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_CatalogNameBlank {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_CatalogNameBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A catalog with the given name already exists.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_CatalogNameExists {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_CatalogNameExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred trying to create the catalog.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_CreateError {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_CreateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You&apos;ll need to use the &quot;Create New Catalog&quot; wizard to create a catalog in a new folder named &apos;{0}&apos;.
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_UseWizard {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_UseWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the &quot;Create New Catalog&quot; wizard to create a catalog in the new folder in catalog manager..
        /// </summary>
        public static string SR_Catalog_CreateNewCatalogQuick_UseWizardInCatalogManager {
            get {
                return ResourceManager.GetString("SR_Catalog_CreateNewCatalogQuick_UseWizardInCatalogManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the default document type.
        /// </summary>
        public static string SR_Catalog_DefaultDocType {
            get {
                return ResourceManager.GetString("SR_Catalog_DefaultDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the catalog.
        /// </summary>
        public static string SR_CatalogColon {
            get {
                return ResourceManager.GetString("SR_CatalogColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string SR_ColumnHeader_Action {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval Process.
        /// </summary>
        public static string SR_ColumnHeader_ApprovalProcess {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_ApprovalProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval Process Direction.
        /// </summary>
        public static string SR_ColumnHeader_ApprovalProcessDirection {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_ApprovalProcessDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approval Process Stage Position.
        /// </summary>
        public static string SR_ColumnHeader_ApprovalProcessStagePosition {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_ApprovalProcessStagePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigner.
        /// </summary>
        public static string SR_ColumnHeader_Assigner {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Assigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Catalog.
        /// </summary>
        public static string SR_ColumnHeader_Catalog {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Catalog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed By.
        /// </summary>
        public static string SR_ColumnHeader_CompletedBy {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_CompletedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Member.
        /// </summary>
        public static string SR_ColumnHeader_CurrentMember {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_CurrentMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Captured.
        /// </summary>
        public static string SR_ColumnHeader_DateCaptured {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DateCaptured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Checked Out.
        /// </summary>
        public static string SR_ColumnHeader_DateCheckedOut {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DateCheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Created.
        /// </summary>
        public static string SR_ColumnHeader_DateCreated {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DateCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Received.
        /// </summary>
        public static string SR_ColumnHeader_DateReceived {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DateReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadline.
        /// </summary>
        public static string SR_ColumnHeader_Deadline {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Deadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        public static string SR_ColumnHeader_Details {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        public static string SR_ColumnHeader_Document {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Date Created.
        /// </summary>
        public static string SR_ColumnHeader_DocumentDateCreated {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DocumentDateCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Type.
        /// </summary>
        public static string SR_ColumnHeader_DocumentType {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_DocumentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        public static string SR_ColumnHeader_Duration {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Duration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Date.
        /// </summary>
        public static string SR_ColumnHeader_EndDate {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_EndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiration.
        /// </summary>
        public static string SR_ColumnHeader_Expiration {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Expiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        public static string SR_ColumnHeader_File {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Member Deadline.
        /// </summary>
        public static string SR_ColumnHeader_MemberDeadline {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_MemberDeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string SR_ColumnHeader_Name {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Member.
        /// </summary>
        public static string SR_ColumnHeader_NextMember {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_NextMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note from Sender.
        /// </summary>
        public static string SR_ColumnHeader_NoteFromSender {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_NoteFromSender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overriding User.
        /// </summary>
        public static string SR_ColumnHeader_OverridingUser {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_OverridingUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pages Captured.
        /// </summary>
        public static string SR_ColumnHeader_PagesCaptured {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_PagesCaptured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Member.
        /// </summary>
        public static string SR_ColumnHeader_PrevMember {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_PrevMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Priority.
        /// </summary>
        public static string SR_ColumnHeader_Priority {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process Deadline.
        /// </summary>
        public static string SR_ColumnHeader_ProcessDeadline {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_ProcessDeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received From.
        /// </summary>
        public static string SR_ColumnHeader_ReceivedFrom {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_ReceivedFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rejections Required.
        /// </summary>
        public static string SR_ColumnHeader_RejectionsRequired {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_RejectionsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rejection Votes.
        /// </summary>
        public static string SR_ColumnHeader_RejectionVotes {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_RejectionVotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required.
        /// </summary>
        public static string SR_ColumnHeader_Required {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retention Policy.
        /// </summary>
        public static string SR_ColumnHeader_RetentionPolicy {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_RetentionPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Date.
        /// </summary>
        public static string SR_ColumnHeader_StartDate {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thumbnail.
        /// </summary>
        public static string SR_ColumnHeader_Thumbnail {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Thumbnail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Remaining.
        /// </summary>
        public static string SR_ColumnHeader_TimeRemaining {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_TimeRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string SR_ColumnHeader_Type {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string SR_ColumnHeader_User {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Group.
        /// </summary>
        public static string SR_ColumnHeader_UserGroup {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_UserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to V.
        /// </summary>
        public static string SR_ColumnHeader_V {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string SR_ColumnHeader_Version {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Votes.
        /// </summary>
        public static string SR_ColumnHeader_Votes {
            get {
                return ResourceManager.GetString("SR_ColumnHeader_Votes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Attachments:.
        /// </summary>
        public static string SR_ContentAttachmentColon {
            get {
                return ResourceManager.GetString("SR_ContentAttachmentColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy of.
        /// </summary>
        public static string SR_CopyOfSpace {
            get {
                return ResourceManager.GetString("SR_CopyOfSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creator.
        /// </summary>
        public static string SR_Creator {
            get {
                return ResourceManager.GetString("SR_Creator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page {0} of {1} ({2} Records).
        /// </summary>
        public static string SR_DataGridWithPageInfo_PageInfoText {
            get {
                return ResourceManager.GetString("SR_DataGridWithPageInfo_PageInfoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Records.
        /// </summary>
        public static string SR_DataGridWithPageInfo_Records {
            get {
                return ResourceManager.GetString("SR_DataGridWithPageInfo_Records", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Day.
        /// </summary>
        public static string SR_Day {
            get {
                return ResourceManager.GetString("SR_Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Days.
        /// </summary>
        public static string SR_Days {
            get {
                return ResourceManager.GetString("SR_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User group given significant administrative security rights to the system.
        /// </summary>
        public static string SR_DB_AdminGroupDesc {
            get {
                return ResourceManager.GetString("SR_DB_AdminGroupDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must delete all existing tables and stored procedures in this database before you can create the file room database.
        /// </summary>
        public static string SR_DB_CreateTables_DatabaseNotEmpty {
            get {
                return ResourceManager.GetString("SR_DB_CreateTables_DatabaseNotEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must enter a name for the new connection..
        /// </summary>
        public static string SR_DB_TestSQLConnection_NameNotSet {
            get {
                return ResourceManager.GetString("SR_DB_TestSQLConnection_NameNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The database schema version read from database cannot be parsed into integers (major, minor, build)..
        /// </summary>
        public static string SR_DB_TestSQLSchemaVersion_ApplicationNewer {
            get {
                return ResourceManager.GetString("SR_DB_TestSQLSchemaVersion_ApplicationNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Our application schema version is {0}.{1}.{2}..
        /// </summary>
        public static string SR_DB_TestSQLSchemaVersion_ApplicationVersion {
            get {
                return ResourceManager.GetString("SR_DB_TestSQLSchemaVersion_ApplicationVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The database connection was successful. The database&apos;s schema version is {0}. It {1}..
        /// </summary>
        public static string SR_DB_TestSQLSchemaVersion_DatabaseVersion {
            get {
                return ResourceManager.GetString("SR_DB_TestSQLSchemaVersion_DatabaseVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You may continue to use the system but any SQL updates or care must be taken to ensure the version matches (re-SQL and/or install latest client version)..
        /// </summary>
        public static string SR_DB_TestSQLSchemaVersion_SqlNewer {
            get {
                return ResourceManager.GetString("SR_DB_TestSQLSchemaVersion_SqlNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot determine database schema version. Have you truly been updating all of the database schema in all updates?.
        /// </summary>
        public static string SR_DBDAL_ReadDBSchemaVersion_MissingSchemaVersion {
            get {
                return ResourceManager.GetString("SR_DBDAL_ReadDBSchemaVersion_MissingSchemaVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string SR_Default {
            get {
                return ResourceManager.GetString("SR_Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dravobex Headquarters.
        /// </summary>
        public static string SR_DefaultCompany {
            get {
                return ResourceManager.GetString("SR_DefaultCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pre-Defined Connection.
        /// </summary>
        public static string SR_DefaultConnection {
            get {
                return ResourceManager.GetString("SR_DefaultConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document was removed from the Work Queue of the following group: {0}.
        /// </summary>
        public static string SR_DocRemovedWorkQOfGroup {
            get {
                return ResourceManager.GetString("SR_DocRemovedWorkQOfGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document was removed from the work queue of the following user: {0}.
        /// </summary>
        public static string SR_DocRemovedWorkQOfUser {
            get {
                return ResourceManager.GetString("SR_DocRemovedWorkQOfUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create document type.
        /// </summary>
        public static string SR_DocType_CreateNewFromExisting_CannotCreate {
            get {
                return ResourceManager.GetString("SR_DocType_CreateNewFromExisting_CannotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document type created, but some of the properties were not set successfully.
        /// </summary>
        public static string SR_DocType_CreateNewFromExisting_DocTypeCreatedButSomePropertiesFailedToCopy {
            get {
                return ResourceManager.GetString("SR_DocType_CreateNewFromExisting_DocTypeCreatedButSomePropertiesFailedToCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty.
        /// </summary>
        public static string SR_DocType_Empty {
            get {
                return ResourceManager.GetString("SR_DocType_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There must be at least two annotations on the page used for border removal and recentering.
        /// </summary>
        public static string SR_DocTypeCaptureForm_NotEnoughAnnotations {
            get {
                return ResourceManager.GetString("SR_DocTypeCaptureForm_NotEnoughAnnotations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Field:.
        /// </summary>
        public static string SR_DocTypeField_AccountFieldColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_AccountFieldColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Field (Optional):.
        /// </summary>
        public static string SR_DocTypeField_AccountFieldOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_AccountFieldOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Name.
        /// </summary>
        public static string SR_DocTypeField_AccountName {
            get {
                return ResourceManager.GetString("SR_DocTypeField_AccountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accounts Field:.
        /// </summary>
        public static string SR_DocTypeField_AccountsField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_AccountsField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Amount.
        /// </summary>
        public static string SR_DocTypeField_Amount {
            get {
                return ResourceManager.GetString("SR_DocTypeField_Amount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Amount (Optional):.
        /// </summary>
        public static string SR_DocTypeField_AmountOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_AmountOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bank Account Name.
        /// </summary>
        public static string SR_DocTypeField_BankAccountName {
            get {
                return ResourceManager.GetString("SR_DocTypeField_BankAccountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bill Date (Optional):.
        /// </summary>
        public static string SR_DocTypeField_BillDateOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_BillDateOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bill Number (Optional):.
        /// </summary>
        public static string SR_DocTypeField_BillNumberOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_BillNumberOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Date.
        /// </summary>
        public static string SR_DocTypeField_CheckDate {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CheckDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Number.
        /// </summary>
        public static string SR_DocTypeField_CheckNumber {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CheckNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class Reference:.
        /// </summary>
        public static string SR_DocTypeField_ClassReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ClassReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class Reference (Optional):.
        /// </summary>
        public static string SR_DocTypeField_ClassReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ClassReferenceOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost.
        /// </summary>
        public static string SR_DocTypeField_Cost {
            get {
                return ResourceManager.GetString("SR_DocTypeField_Cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost (Optional):.
        /// </summary>
        public static string SR_DocTypeField_CostOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CostOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer Field:.
        /// </summary>
        public static string SR_DocTypeField_CustomerField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CustomerField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer Reference.
        /// </summary>
        public static string SR_DocTypeField_CustomerReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CustomerReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer Reference (Optional):.
        /// </summary>
        public static string SR_DocTypeField_CustomerReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_CustomerReferenceOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string SR_DocTypeField_Description {
            get {
                return ResourceManager.GetString("SR_DocTypeField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description (Optional):.
        /// </summary>
        public static string SR_DocTypeField_DescriptionOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_DescriptionOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Due Date (Optional):.
        /// </summary>
        public static string SR_DocTypeField_DueDateOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_DueDateOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expense Memo.
        /// </summary>
        public static string SR_DocTypeField_ExpenseMemo {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ExpenseMemo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inventory Site Location Reference.
        /// </summary>
        public static string SR_DocTypeField_InventorySiteLocationReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_InventorySiteLocationReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inventory Site Location Reference (Optional):.
        /// </summary>
        public static string SR_DocTypeField_InventorySiteLocationReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_InventorySiteLocationReferenceOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inventory Site Reference.
        /// </summary>
        public static string SR_DocTypeField_InventorySiteReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_InventorySiteReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inventory Site Reference (Optional):.
        /// </summary>
        public static string SR_DocTypeField_InventorySiteReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_InventorySiteReferenceOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Reference.
        /// </summary>
        public static string SR_DocTypeField_ItemReference {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ItemReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Reference (Optional):.
        /// </summary>
        public static string SR_DocTypeField_ItemReferenceOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_ItemReferenceOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Accounts Field:.
        /// </summary>
        public static string SR_DocTypeField_LineItemAccountsField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemAccountsField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Amount (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemAmountOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemAmountOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Amounts:.
        /// </summary>
        public static string SR_DocTypeField_LineItemAmountsColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemAmountsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Class References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemClassReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemClassReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Cost (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemCostOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemCostOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Customer Field:.
        /// </summary>
        public static string SR_DocTypeField_LineItemCustomerField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemCustomerField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Customer References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemCustomerReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemCustomerReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Description (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemDescriptionOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemDescriptionOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Descriptions (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemDescriptionsOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemDescriptionsOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Inventory Site Location References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemInventorySiteLocationReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemInventorySiteLocationReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Inventory Site References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemInventorySiteReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemInventorySiteReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Item References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemItemReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemItemReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Markup Field:.
        /// </summary>
        public static string SR_DocTypeField_LineItemMarkupField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemMarkupField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Override Account References (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemOverrideItemAccountReferencesOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemOverrideItemAccountReferencesOptionalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Products Field:.
        /// </summary>
        public static string SR_DocTypeField_LineItemProductsField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemProductsField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Quantity Field:.
        /// </summary>
        public static string SR_DocTypeField_LineItemQuantityField {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemQuantityField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Item Quantity (Optional):.
        /// </summary>
        public static string SR_DocTypeField_LineItemQuantityOptionalColon {
            get {
                return ResourceManager.GetString("SR_DocTypeField_LineItemQuantityOptionalColon", resourceCulture);
            }
        }
    }
}
