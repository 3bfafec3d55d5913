namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    using System;
    
    
    public partial class LocalizedResources {

        /// <summary>
        ///   Defines AddressIdFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_AddressIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_AddressIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines InventoryTrackingIdFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_InventoryTrackingIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_InventoryTrackingIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines LangPrefFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_LangPrefFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_LangPrefFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines NameFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_NameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_NameFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines PONumFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_PONumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_PONumFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ProjectIdFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ProjectIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ProjectIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipDateFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipDateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipDateFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipperNameFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipperNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipperNameFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo1FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo1FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo1FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo2FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo2FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo3FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo3FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo3FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo4FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo4FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo4FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo5FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo5FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo5FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ShipTo6FieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_ShipTo6FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_ShipTo6FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TemplateTypeFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TemplateTypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TemplateTypeFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TimeSlipEndFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TimeSlipEndFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TimeSlipEndFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TimeSlipSortFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TimeSlipSortFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TimeSlipSortFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TimeSlipStartFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TimeSlipStartFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TimeSlipStartFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TotalFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TotalFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TotalFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TrackingNumberFieldIdLabel text for Sage50CanadaInvoiceTracking Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTracking_TrackingNumberFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_TrackingNumberFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines AmountInclTaxFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_AmountInclTaxFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_AmountInclTaxFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines BasePriceFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_BasePriceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_BasePriceFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines DescFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_DescFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_DescFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines DOQtyFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_DOQtyFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_DOQtyFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines DutyAmountFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_DutyAmountFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_DutyAmountFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines DutyPerFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_DutyPerFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_DutyPerFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines InventoryTrackingIdFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_InventoryTrackingIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_InventoryTrackingIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ItemFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_ItemFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_ItemFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines LineDiscFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_LineDiscFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_LineDiscFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines LineFromFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_LineFromFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_LineFromFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines LineNumFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_LineNumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_LineNumFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines OrderedFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_OrderedFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_OrderedFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines PriceFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_PriceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_PriceFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines RemainingFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_RemainingFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_RemainingFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TaxAmountFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_TaxAmountFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_TaxAmountFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TaxCodeFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_TaxCodeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_TaxCodeFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TaxRevFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_TaxRevFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_TaxRevFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines UnitsFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_UnitsFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_UnitsFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines UnitTypeFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_UnitTypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_UnitTypeFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines VendorRelFieldIdLabel text for Sage50CanadaInvoiceTrackingLine Object 
        /// </summary>
        public static string SR_Sage50CanadaInvoiceTrackingLine_VendorRelFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTrackingLine_VendorRelFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ASDateFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_ASDateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_ASDateFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ASOrgIdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_ASOrgIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_ASOrgIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ASTimeFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_ASTimeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_ASTimeFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ASUserIdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_ASUserIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_ASUserIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines Comment2DateFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_Comment2DateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_Comment2DateFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines Comment2FieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_Comment2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_Comment2FieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines CommentFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_CommentFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_CommentFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines CompIdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_CompIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_CompIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines CurrncyIdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_CurrncyIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_CurrncyIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines IdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_IdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_IdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines JourEntDateFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_JourEntDateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_JourEntDateFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines ModuleFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_ModuleFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_ModuleFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines PymtClassFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_PymtClassFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_PymtClassFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines RecIdFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_RecIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_RecIdFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines SourceFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_SourceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_SourceFieldIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Defines TypeFieldIdLabel text for Sage50CanadaJournalEntry Object 
        /// </summary>
        public static string SR_Sage50CanadaJournalEntry_TypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaJournalEntry_TypeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_ScopeTypeColon {
            get {
                return ResourceManager.GetString("SR_ScopeTypeColon", resourceCulture);
            }
        }
        
        public static string SR_Second {
            get {
                return ResourceManager.GetString("SR_Second", resourceCulture);
            }
        }
        
        public static string SR_Seconds {
            get {
                return ResourceManager.GetString("SR_Seconds", resourceCulture);
            }
        }
        
        public static string SR_SelectedChoices {
            get {
                return ResourceManager.GetString("SR_SelectedChoices", resourceCulture);
            }
        }
        
        public static string SR_SelectedFields {
            get {
                return ResourceManager.GetString("SR_SelectedFields", resourceCulture);
            }
        }
        
        public static string SR_SendToUserColon {
            get {
                return ResourceManager.GetString("SR_SendToUserColon", resourceCulture);
            }
        }
        
        public static string SR_SeparatorTypeColon {
            get {
                return ResourceManager.GetString("SR_SeparatorTypeColon", resourceCulture);
            }
        }
        
        public static string SR_ShortLinkDocument_SendMessage_Body_Multiple {
            get {
                return ResourceManager.GetString("SR_ShortLinkDocument_SendMessage_Body_Multiple", resourceCulture);
            }
        }
        
        public static string SR_ShortLinkDocument_SendMessage_Body_Single {
            get {
                return ResourceManager.GetString("SR_ShortLinkDocument_SendMessage_Body_Single", resourceCulture);
            }
        }
        
        public static string SR_ShortLinkDocument_SendMessage_DirectColon {
            get {
                return ResourceManager.GetString("SR_ShortLinkDocument_SendMessage_DirectColon", resourceCulture);
            }
        }
        
        public static string SR_ShortLinkDocument_SendMessage_NewDoc {
            get {
                return ResourceManager.GetString("SR_ShortLinkDocument_SendMessage_NewDoc", resourceCulture);
            }
        }
        
        public static string SR_ShortLinkDocument_SendMessage_WorkQueueColon {
            get {
                return ResourceManager.GetString("SR_ShortLinkDocument_SendMessage_WorkQueueColon", resourceCulture);
            }
        }
        
        public static string SR_SingleCharacterSeparator {
            get {
                return ResourceManager.GetString("SR_SingleCharacterSeparator", resourceCulture);
            }
        }
        
        public static string SR_SMTPStatus {
            get {
                return ResourceManager.GetString("SR_SMTPStatus", resourceCulture);
            }
        }
        
        public static string SR_SourceDocumentTypeColon {
            get {
                return ResourceManager.GetString("SR_SourceDocumentTypeColon", resourceCulture);
            }
        }
        
        public static string SR_SourceEvaluationColon {
            get {
                return ResourceManager.GetString("SR_SourceEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_Space {
            get {
                return ResourceManager.GetString("SR_Space", resourceCulture);
            }
        }
        
        public static string SR_Stage {
            get {
                return ResourceManager.GetString("SR_Stage", resourceCulture);
            }
        }
        
        public static string SR_StateChangeEvaluationColon {
            get {
                return ResourceManager.GetString("SR_StateChangeEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldColon {
            get {
                return ResourceManager.GetString("SR_SystemFieldColon", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_ApprovalProcessStatus {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_ApprovalProcessStatus", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_DateCreated {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_DateCreated", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_DateModified {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_DateModified", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_FilePath {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_FilePath", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_FileSize {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_FileSize", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_LastModifiedByUser {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_LastModifiedByUser", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_PacketCompletionStatus {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_PacketCompletionStatus", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_PagesCaptured {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_PagesCaptured", resourceCulture);
            }
        }
        
        public static string SR_SystemFieldType_VersionMajor {
            get {
                return ResourceManager.GetString("SR_SystemFieldType_VersionMajor", resourceCulture);
            }
        }
        
        public static string SR_ToAndIncludingColon {
            get {
                return ResourceManager.GetString("SR_ToAndIncludingColon", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_BothFilesMustBePDF {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_BothFilesMustBePDF", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_CatalogDocTypeMissingOrMismatchedInXML {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_CatalogDocTypeMissingOrMismatchedInXML", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_Admin {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_Admin", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_Body {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_Body", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_BodyReason {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_BodyReason", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_CannotFindExistingDocumentForAppendOrReplaceError {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_CannotFindExistingDocumentForAppendOrReplaceError", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_EmptyPDF {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_EmptyPDF", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_InvalidFieldLookup {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_InvalidFieldLookup", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_PDFBuildError {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_PDFBuildError", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonCheckedOutText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonCheckedOutText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidEodText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidEodText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidFileTypeText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidFileTypeText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteHtml {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteHtml", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonNotPdfText {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonNotPdfText", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_ReasonNoZonal {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_ReasonNoZonal", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_Subject {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_Subject", resourceCulture);
            }
        }
        
        public static string SR_UnprocessedFileMessenger_SendMessage_XmlDescriptorError {
            get {
                return ResourceManager.GetString("SR_UnprocessedFileMessenger_SendMessage_XmlDescriptorError", resourceCulture);
            }
        }
        
        public static string SR_User {
            get {
                return ResourceManager.GetString("SR_User", resourceCulture);
            }
        }
        
        public static string SR_User_UserNameAllowedText {
            get {
                return ResourceManager.GetString("SR_User_UserNameAllowedText", resourceCulture);
            }
        }
        
        public static string SR_UserColon {
            get {
                return ResourceManager.GetString("SR_UserColon", resourceCulture);
            }
        }
        
        public static string SR_UserEvaluationColon {
            get {
                return ResourceManager.GetString("SR_UserEvaluationColon", resourceCulture);
            }
        }
        
        public static string SR_UserMenuApprovalQueue {
            get {
                return ResourceManager.GetString("SR_UserMenuApprovalQueue", resourceCulture);
            }
        }
        
        public static string SR_UserMenuEdit {
            get {
                return ResourceManager.GetString("SR_UserMenuEdit", resourceCulture);
            }
        }
        
        public static string SR_UserMenuFile {
            get {
                return ResourceManager.GetString("SR_UserMenuFile", resourceCulture);
            }
        }
        
        public static string SR_UserMenuModify {
            get {
                return ResourceManager.GetString("SR_UserMenuModify", resourceCulture);
            }
        }
        
        public static string SR_UserMenuPdfStreaming {
            get {
                return ResourceManager.GetString("SR_UserMenuPdfStreaming", resourceCulture);
            }
        }
        
        public static string SR_UserMenuView {
            get {
                return ResourceManager.GetString("SR_UserMenuView", resourceCulture);
            }
        }
        
        public static string SR_UserMenuWorkQueue {
            get {
                return ResourceManager.GetString("SR_UserMenuWorkQueue", resourceCulture);
            }
        }
        
        public static string SR_Users {
            get {
                return ResourceManager.GetString("SR_Users", resourceCulture);
            }
        }
        
        public static string SR_UserSelectedColon {
            get {
                return ResourceManager.GetString("SR_UserSelectedColon", resourceCulture);
            }
        }
        
        public static string SR_Week {
            get {
                return ResourceManager.GetString("SR_Week", resourceCulture);
            }
        }
        
        public static string SR_Weeks {
            get {
                return ResourceManager.GetString("SR_Weeks", resourceCulture);
            }
        }
        
        public static string SR_Workday_AttachmentDataColon {
            get {
                return ResourceManager.GetString("SR_Workday_AttachmentDataColon", resourceCulture);
            }
        }
        
        public static string SR_Workday_WorkdayConnectionColon {
            get {
                return ResourceManager.GetString("SR_Workday_WorkdayConnectionColon", resourceCulture);
            }
        }
        
        public static string SR_Workday_WorkdayValueTypeColon {
            get {
                return ResourceManager.GetString("SR_Workday_WorkdayValueTypeColon", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionRequiresUser {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionRequiresUser", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Group {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Group", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Single {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAPGroupEvaluationTypeDropDown_Single", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Highest {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Highest", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Lowest {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderApprovalProcessPrioritySelector_Lowest", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_Attach {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_Attach", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_DescriptionOnly {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_DescriptionOnly", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_NoAttach {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_NoAttach", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_ZipAndAttach {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_ZipAndAttach", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_Approve {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_Approve", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_ApproveComplete {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_ApproveComplete", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_Reject {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_Reject", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_RejectComplete {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderStageChangeTypeDropDown_RejectComplete", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_All {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_All", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedUsersAndGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderUserGroupEvaluationTypeDropDown_SelectedUsersAndGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderWorkQueueExpirationTypeDropDown_None {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderWorkQueueExpirationTypeDropDown_None", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ActionType_RenderWorkQueueExpirationTypeDropDown_Selected {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_RenderWorkQueueExpirationTypeDropDown_Selected", resourceCulture);
            }
        }
    }
}
