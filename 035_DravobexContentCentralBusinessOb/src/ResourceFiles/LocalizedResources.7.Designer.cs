namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {
        
        public static string SR_WorkflowAction_ActionType_SaveMultipleDocTypeFieldsToXml_SelectXYFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ActionType_SaveMultipleDocTypeFieldsToXml_SelectXYFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Add {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Add", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_AddSubfolder {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_AddSubfolder", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_APGroup {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_APGroup", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_APGroupEvaluation {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_APGroupEvaluation", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_APInvExp {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_APInvExp", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_APInvoiceDtl {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_APInvoiceDtl", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_APInvoiceExpTranGLC {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_APInvoiceExpTranGLC", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_Application {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_Application", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ApprovalProcess {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ApprovalProcess", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ApprovalProcessPriorityChange_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ApprovalProcessPriorityChange_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ApprovalProcessStageChange_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ApprovalProcessStageChange_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_ApprovalProcessStart_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_ApprovalProcessStart_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_AttachmentType {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_AttachmentType", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_AvailableGroups {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_AvailableGroups", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_AvailableUsers {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_AvailableUsers", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CalculateFieldValueRange_ActionDescription {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CalculateFieldValueRange_ActionDescription", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAccountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAccountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAccountIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAccountIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAcctDptIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAcctDptIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAcctIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAcctIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAcctNumField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAcctNumField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseActivityIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseActivityIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseActualDurationMinutesField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseActualDurationMinutesField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAddressField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAddressField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAddressIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAddressIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAmountForField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAmountForField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseAmountInclTaxField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseAmountInclTaxField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseASDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseASDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseASOrgIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseASOrgIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseASTimeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseASTimeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseASUserIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseASUserIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseBasePriceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseBasePriceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseBillDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseBillDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseBillNumberField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseBillNumberField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCategoryField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCategoryField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCCTransIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCCTransIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseChqIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseChqIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseClassReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseClassReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCommentField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCommentField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCompIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCompIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCostField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCostField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCrdNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCrdNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCurIdUsedField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCurIdUsedField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCurrcyIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCurrcyIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCurrncyIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCurrncyIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCustomerField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCustomerField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseCustomerReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseCustomerReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDepIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDepIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDescField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDescField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDescriptionField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDescriptionField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDiscAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDiscAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDiscDayField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDiscDayField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDiscPerField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDiscPerField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDOInvAmtFField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDOInvAmtFField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDOInvAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDOInvAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDOQtyField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDOQtyField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDueDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDueDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDutyAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDutyAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDutyAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDutyAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseDutyPerField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseDutyPerField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseExchRateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseExchRateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFieldFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFieldFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFilledField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFilledField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFreightField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFreightField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFrom1Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFrom1Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFrom2Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFrom2Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFrom3Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFrom3Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFrom4Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFrom4Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseFrom5Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseFrom5Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInvAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInvAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInventIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInventIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInventorySiteLocationReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInventorySiteLocationReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInventorySiteReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInventorySiteReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInventoryTrackingIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInventoryTrackingIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseInvLocIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseInvLocIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseItemField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseItemField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseItemReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseItemReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseJEntIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseJEntIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseJourEntDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseJourEntDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseJournalDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseJournalDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseJournalField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseJournalField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLangPrefField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLangPrefField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineDiscField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineDiscField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineFromField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineFromField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemAccountsField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemAccountsField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemAmountsField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemAmountsField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemClassReferencesField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemClassReferencesField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemCustomerReferencesField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemCustomerReferencesField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemDescriptionsField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemDescriptionsField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemFieldFormat {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemFieldFormat", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemMarkupField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemMarkupField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemProductField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemProductField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemQuantityField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemQuantityField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemRateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemRateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemSalesAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemSalesAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemSalesTaxCodeReferencesField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemSalesTaxCodeReferencesField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineItemTypeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineItemTypeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLineNumField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLineNumField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseLogicalNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseLogicalNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseMarkupField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseMarkupField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseMemoField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseMemoField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseModuleField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseModuleField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseNetDayField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseNetDayField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseNxtJourIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseNxtJourIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrderedField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrderedField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrdTypeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrdTypeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrgInvAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrgInvAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrgInvFrtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrgInvFrtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrgInvNumField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrgInvNumField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrgInvQtyField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrgInvQtyField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOrigPPIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOrigPPIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseOverrideItemAccountReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseOverrideItemAccountReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePaidJorField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePaidJorField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePartCodeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePartCodeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePdTypeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePdTypeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePONumField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePONumField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePPIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePPIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePrcListIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePrcListIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePrePAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePrePAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePriceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePriceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseProcessIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseProcessIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseProductField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseProductField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseProjectIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseProjectIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParsePymtClassField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParsePymtClassField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseQuantityField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseQuantityField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseRateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseRateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseRecIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseRecIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseRefField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseRefField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseRemainingField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseRemainingField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseRevField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseRevField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSalesAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSalesAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSalesTaxCodeReferenceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSalesTaxCodeReferenceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipDateField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipDateField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipperField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipperField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipperNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipperNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo1Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo1Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo2Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo2Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo3Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo3Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo4Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo4Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo5Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo5Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseShipTo6Field {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseShipTo6Field", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSoldByIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSoldByIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSoldByNameField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSoldByNameField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSourceField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSourceField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseStageIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseStageIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSubcategoryField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSubcategoryField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSubjectField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSubjectField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseSubscriptionIdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseSubscriptionIdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTarifCdField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTarifCdField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTaxAmountField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTaxAmountField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTaxAmtField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTaxAmtField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTaxCodeField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTaxCodeField", resourceCulture);
            }
        }
        
        public static string SR_WorkflowAction_CannotParseTaxRevField {
            get {
                return ResourceManager.GetString("SR_WorkflowAction_CannotParseTaxRevField", resourceCulture);
            }
        }
    }
}
