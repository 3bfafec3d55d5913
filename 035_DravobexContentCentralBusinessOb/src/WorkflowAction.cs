/*
 * Defines an abstract base for workflow action types, nested in WorkflowAction, plus the string
 * identifiers its subclasses share. A concrete action type overrides four members: one fills a
 * System.Web.UI.Control from an isDocType flag and posted name/value data, one saves details from
 * that control, one reports details as a string-to-string dictionary, and one runs the action on
 * an object passed by reference with its rule object type, the calling WorkflowRuleTrigger and a
 * parameter dictionary. Instance state is the protected Action reference and public descriptor
 * fields such as Type, ScopeType and the Global flags. Most identifier constants hold text equal
 * to their own names and are grouped by feature or by prefix, such as IdQuickBooksOnline_,
 * IdSage50_, IdWorkday_, IdMDCRM_ and IdEpicor_.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.Mail;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Metadata.Query;
using Microsoft.Xrm.Sdk.Query;
using Dravobex.ContentCentral.BusinessObjects.Google;
using EpicorRestAPI;
using Dravobex.ContentCentral.BusinessObjects;
using Object = System.Object;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;
using Google = Dravobex.ContentCentral.BusinessObjects.Google;
using EntitySpaces.Core;
using static System.Net.Mime.MediaTypeNames;


namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowAction : esWorkflowAction
    {
		#region Private Variables & Constants
        public abstract partial class ActionType
		{
			#region Private Variables & Constants
			/// <summary>
			/// The field has no initializer, so it is null until something assigns it, and a
			/// subclass that dereferences it earlier gets a NullReferenceException. It is an
			/// instance field, so each action type object holds its own reference rather than
			/// sharing one.
			/// </summary>
			protected WorkflowAction Action;
			
			/// <summary>
			/// Unlike most constants here, the text "ActionDetails" does not repeat the constant's
			/// name, so searching for the name will not find places that match the raw string.
			/// Renaming the constant is harmless, but changing the text changes what every user of
			/// it looks for.
			/// </summary>
			protected const string IdXmlContainer = "ActionDetails";

			/// <summary>
			/// From here on, most values equal their constant's name, so IdCatalogDropDown holds
			/// "IdCatalogDropDown" and a string seen at run time leads straight back to its
			/// constant. Wherever the text serves as a key, two constants with the same text cannot
			/// be told apart.
			/// </summary>
			protected const string IdCatalogDropDown = "IdCatalogDropDown";
			protected const string IdDocTypeDropDown = "IdDocTypeDropDown";
			protected const string IdMessageTemplateDropDown = "IdMessageTemplateDropDown";
			protected const string IdMessageTemplateScopeType = "IdMessageTemplateScopeType";

			/// <summary>
			/// The four folder identifiers are separate strings, so a label, a dropdown and two
			/// buttons can each be addressed by their own key.
			/// </summary>
			protected const string IdFolderPathLabel = "IdFolderPathLabel";
			protected const string IdSubFolderDropDown = "IdSubFolderDropDown";
			protected const string IdAddFolderButton = "IdAddFolderButton";
			protected const string IdRemoveSubFolderButton = "IdRemoveSubFolderButton";

			protected const string IdDocTypeFieldExternalLookup = "IdDocTypeFieldExternalLookup";

			/// <summary>
			/// Each approval-process identifier is its own string. Adding a new one means choosing
			/// text that no other constant in this class already uses, or the two will resolve to
			/// the same key.
			/// </summary>
			protected const string IdApprovalProcess = "IdApprovalProcess";
			protected const string IdApprovalProcessGroup = "IdApprovalProcessGroup";
			protected const string IdApprovalProcessStageChangeType = "IdApprovalProcessStageChangeType";
			protected const string IdApprovalProcessStageChange = "IdApprovalProcessStageChange";
			protected const string IdApprovalProcessStageChangeUser = "IdApprovalProcessStageChangeUser";
			protected const string IdApprovalProcessPriority = "IdApprovalProcessPriority";
			/// <summary>
			/// IdAPGroupEvaluationType, IdGroupEvaluationType and IdUserGroupEvaluationType differ
			/// only in their leading letters, and that difference alone keeps their keys distinct,
			/// so a lookup by one never returns another's entry.
			/// </summary>
			protected const string IdAPGroupEvaluationType = "IdAPGroupEvaluationType";

			/// <summary>
			/// The expiration setting is split over three identifiers (type, multiplier, interval),
			/// so each part is stored and read under its own key rather than as one combined
			/// string.
			/// </summary>
			protected const string IdWorkQueueExpirationType = "IdWorkQueueExpirationType";
			protected const string IdWorkQueueExpirationMultiplier = "IdWorkQueueExpirationMultiplier";
			protected const string IdWorkQueueExpirationInterval = "IdWorkQueueExpirationInterval";

			/// <summary>
			/// The scope-type identifiers for external applications and for message templates are
			/// separate strings, so the two scope choices are keyed independently.
			/// </summary>
			protected const string IdExternalApplication = "IdExternalApplication";
			protected const string IdExternalApplicationScopeType = "IdExternalApplicationScopeType";

			/// <summary>
			/// IdSeparatorCharacter and IdSeparatorCharacterType are distinct keys, but the later
			/// capture-job override constant shares the second one's text.
			/// </summary>
			protected const string IdSeparatorCharacter = "IdSeparatorCharacter";
			protected const string IdSeparatorCharacterType = "IdSeparatorCharacterType";
			protected const string IdReportTemplate = "IdReportTemplate";
			protected const string IdExportData = "IdExportData";

			/// <summary>
			/// Both "new" identifiers keep the name-equals-text pattern; changing either text
			/// alters its key for every subclass that uses it.
			/// </summary>
			protected const string IdNewCatalog = "IdNewCatalog";
			protected const string IdNewDocType = "IdNewDocType";

			protected const string IdAttachmentType = "IdAttachmentType";

			/// <summary>
			/// The three field dropdown identifiers are IdDocTypeFieldDropDownList,
			/// IdDocTypeField2DropDownList and IdDocTypeField3DropDownList. The first has no digit,
			/// so the set cannot be produced by inserting 1, 2 and 3 into one pattern, and each
			/// must be referenced through its own constant.
			/// </summary>
			protected const string IdDocTypeFieldDropDownList = "IdDocTypeFieldDropDownList";
			protected const string IdDocTypeField2DropDownList = "IdDocTypeField2DropDownList";
			protected const string IdDocTypeField3DropDownList = "IdDocTypeField3DropDownList";
			protected const string IdDocTypeFieldValue = "IdDocTypeFieldValue";
			protected const string IdDocTypeId = "IdDocTypeId";
			protected const string IdDocTypeFieldId = "IdDocTypeFieldId";

			/// <summary>
			/// The packet-template identifier and its global-field source doc type identifier share
			/// a prefix but have different texts, so both can be present at once.
			/// </summary>
			protected const string IdPacketTemplate = "IdPacketTemplate";
			protected const string IdPacketTemplateGlobalFieldSourceDocType = "IdPacketTemplateGlobalFieldSourceDocType";

			protected const string IdXmlSchema = "IdXmlSchema";

			/// <summary>
			/// The user-selection identifiers come in an Available, Selected and IdsSelected set,
			/// like the group identifiers below. The sets differ only in User versus Group, so
			/// mixing one user constant with one group constant points at the wrong key without any
			/// compile error.
			/// </summary>
			protected const string IdUserDropDown = "IdUserDropDown";
			protected const string IdUserGroupEvaluationType = "IdUserGroupEvaluationType";
			protected const string IdUsersAvailable = "IdUsersAvailable";
			protected const string IdUsersSelected = "IdUsersSelected";
			protected const string IdUserIdsSelected = "IdUserIdsSelected";
			protected const string IdUserGroupSourceId = "IdUserGroupSourceId";

			/// <summary>
			/// Group counterparts of the user identifiers above; each text is distinct from its
			/// user twin, e.g. "IdGroupsSelected" versus "IdUsersSelected".
			/// </summary>
			protected const string IdGroupEvaluationType = "IdGroupEvaluationType";
			protected const string IdGroupsAvailable = "IdGroupsAvailable";
			protected const string IdGroupsSelected = "IdGroupsSelected";
			protected const string IdGroupIdsSelected = "IdGroupIdsSelected";

			/// <summary>
			/// IdNoDetailsLabel and IdCreateFieldUpdateTriggers are standalone identifiers that
			/// follow the same name-equals-text rule as their neighbours.
			/// </summary>
			protected const string IdNoDetailsLabel = "IdNoDetailsLabel";

			protected const string IdCreateFieldUpdateTriggers = "IdCreateFieldUpdateTriggers";

			/// <summary>
			/// IdContentExport_Destination is the only constant in this stretch with an underscore
			/// in its name, and that underscore is part of the text, so a lookup written without it
			/// does not match.
			/// </summary>
			protected const string IdDocTypeFieldsAvailable = "IdDocTypeFieldsAvailable";
			protected const string IdDocTypeFieldsSelected = "IdDocTypeFieldsSelected";
			protected const string IdContentExport_Destination = "IdContentExport_Destination";

			/// <summary>
			/// Both suffixes start with an underscore, so appending one to another identifier keeps
			/// a separator: "IdSage50_DateFieldId" + IntegrationFieldControlSuffixValueType gives
			/// "IdSage50_DateFieldId_ValueType". No plain constant here ends in _ValueType or
			/// _StaticValue, so such combined strings never equal a plain identifier.
			/// </summary>
			protected const string IntegrationFieldControlSuffixValueType = "_ValueType";
			protected const string IntegrationFieldControlSuffixStaticValue = "_StaticValue";

			/// <summary>
			/// Because the text equals IdSeparatorCharacterType's, both constants name one key, and
			/// a value stored or found under one is exactly what the other reads.
			/// </summary>
			protected const string IdCaptureJobXmlFolderFilenameOverrideType = "IdSeparatorCharacterType"; //reusing separator character type

			/// <summary>
			/// Each integration group has its own IntegrationApplicationId constant with a distinct
			/// prefix, so the selected application for one integration is keyed apart from the
			/// others.
			/// </summary>
			protected const string IdQuickBooksOnline_IntegrationApplicationId = "IdQuickBooksOnline_IntegrationApplicationId";
			protected const string IdQuickBooksOnline_VendorNameFieldId = "IdQuickBooksOnline_VendorNameFieldId";
			protected const string IdQuickBooksOnline_LineItemTypeFieldId = "IdQuickBooksOnline_LineItemTypeFieldId";
			/// <summary>
			/// Apart from the application identifier, this is the only constant in this group that
			/// ends in FieldType rather than FieldId, which marks it as a different kind of setting
			/// from the field identifiers around it.
			/// </summary>
			protected const string IdQuickBooksOnline_AccountFieldType = "IdQuickBooksOnline_AccountFieldType";
			protected const string IdQuickBooksOnline_AccountFieldId = "IdQuickBooksOnline_AccountFieldId";
			protected const string IdQuickBooksOnline_LineItemAccountsFieldId = "IdQuickBooksOnline_LineItemAccountsFieldId";
			protected const string IdQuickBooksOnline_TotalAmountFieldId = "IdQuickBooksOnline_TotalAmountFieldId";
			/// <summary>
			/// Single and LineItem identifiers come in pairs such as TotalAmountFieldId and
			/// LineItemAmountsFieldId. Their texts differ, so each of the pair carries its own
			/// value.
			/// </summary>
			protected const string IdQuickBooksOnline_LineItemAmountsFieldId = "IdQuickBooksOnline_LineItemAmountsFieldId";
			protected const string IdQuickBooksOnline_BillNumberFieldId = "IdQuickBooksOnline_BillNumberFieldId";
			protected const string IdQuickBooksOnline_BillDateFieldId = "IdQuickBooksOnline_BillDateFieldId";
			protected const string IdQuickBooksOnline_DueDateFieldId = "IdQuickBooksOnline_DueDateFieldId";
			protected const string IdQuickBooksOnline_TermsFieldId = "IdQuickBooksOnline_TermsFieldId";
			protected const string IdQuickBooksOnline_DescriptionFieldId = "IdQuickBooksOnline_DescriptionFieldId";
			protected const string IdQuickBooksOnline_LineItemDescriptionsFieldId = "IdQuickBooksOnline_LineItemDescriptionsFieldId";
			protected const string IdQuickBooksOnline_MemoFieldId = "IdQuickBooksOnline_MemoFieldId";
			protected const string IdQuickBooksOnline_LineItemQuantityFieldId = "IdQuickBooksOnline_LineItemQuantityFieldId";
			protected const string IdQuickBooksOnline_LineItemRateFieldId = "IdQuickBooksOnline_LineItemRateFieldId";
			protected const string IdQuickBooksOnline_LineItemMarkupFieldId = "IdQuickBooksOnline_LineItemMarkupFieldId";
			protected const string IdQuickBooksOnline_LineItemSalesAmountFieldId = "IdQuickBooksOnline_LineItemSalesAmountFieldId";
			protected const string IdQuickBooksOnline_LineItemCustomerFieldId = "IdQuickBooksOnline_LineItemCustomerFieldId";
			protected const string IdQuickBooksOnline_LineItemProductsFieldId = "IdQuickBooksOnline_LineItemProductsFieldId";

			/// <summary>
			/// The Desktop prefix keeps these texts distinct from the Online group even where the
			/// rest of the name matches, e.g. "IdQuickBooksDesktop_VendorNameFieldId" versus
			/// "IdQuickBooksOnline_VendorNameFieldId", so both groups can be used together.
			/// </summary>
			protected const string IdQuickBooksDesktop_IntegrationApplicationId = "IdQuickBooksDesktop_IntegrationApplicationId";
            protected const string IdQuickBooksDesktop_VendorNameFieldId = "IdQuickBooksDesktop_VendorNameFieldId";
            protected const string IdQuickBooksDesktop_AccountFieldId = "IdQuickBooksDesktop_AccountFieldId";
            protected const string IdQuickBooksDesktop_LineItemAccountsFieldId = "IdQuickBooksDesktop_LineItemAccountsFieldId";
			protected const string IdQuickBooksDesktop_TotalAmountFieldId = "IdQuickBooksDesktop_TotalAmountFieldId";
            protected const string IdQuickBooksDesktop_LineItemAmountsFieldId = "IdQuickBooksDesktop_LineItemAmountsFieldId";
			protected const string IdQuickBooksDesktop_BillNumberFieldId = "IdQuickBooksDesktop_BillNumberFieldId";
            protected const string IdQuickBooksDesktop_BillDateFieldId = "IdQuickBooksDesktop_BillDateFieldId";
			protected const string IdQuickBooksDesktop_DueDateFieldId = "IdQuickBooksDesktop_DueDateFieldId";
			protected const string IdQuickBooksDesktop_TermsFieldId = "IdQuickBooksDesktop_TermsFieldId";
            protected const string IdQuickBooksDesktop_DescriptionFieldId = "IdQuickBooksDesktop_DescriptionFieldId";
            protected const string IdQuickBooksDesktop_LineItemDescriptionsFieldId = "IdQuickBooksDesktop_LineItemDescriptionsFieldId";
			protected const string IdQuickBooksDesktop_ClassReferenceFieldId = "IdQuickBooksDesktop_ClassReferenceFieldId";
            protected const string IdQuickBooksDesktop_LineItemClassReferencesFieldId = "IdQuickBooksDesktop_LineItemClassReferencesFieldId";
			protected const string IdQuickBooksDesktop_CustomerReferenceFieldId = "IdQuickBooksDesktop_CustomerReferenceFieldId";
            protected const string IdQuickBooksDesktop_LineItemCustomerReferencesFieldId = "IdQuickBooksDesktop_LineItemCustomerReferencesFieldId";
			protected const string IdQuickBooksDesktop_SalesTaxCodeReferenceFieldId = "IdQuickBooksDesktop_SalesTaxCodeReferenceFieldId";
            protected const string IdQuickBooksDesktop_LineItemSalesTaxCodeReferencesFieldId = "IdQuickBooksDesktop_LineItemSalesTaxCodeReferencesFieldId";
			protected const string IdQuickBooksDesktop_ExpenseMemoFieldId = "IdQuickBooksDesktop_ExpenseMemoFieldId";
			protected const string IdQuickBooksDesktop_MemoFieldId = "IdQuickBooksDesktop_MemoFieldId";
			/// <summary>
			/// ExportTabId and ExportStatusFieldId break the pairing of single and LineItem
			/// identifiers used in the rest of this group and stand alone.
			/// </summary>
			protected const string IdQuickBooksDesktop_ExportTabId = "IdQuickBooksDesktop_ExportTabId";
			protected const string IdQuickBooksDesktop_BankAccountNameFieldId = "IdQuickBooksDesktop_BankAccountNameFieldId";
			protected const string IdQuickBooksDesktop_AccountNameFieldId = "IdQuickBooksDesktop_AccountNameFieldId";
			protected const string IdQuickBooksDesktop_PayeeEntityNameFieldId = "IdQuickBooksDesktop_PayeeEntityNameFieldId";
			protected const string IdQuickBooksDesktop_CheckNumberFieldId = "IdQuickBooksDesktop_CheckNumberFieldId";
			protected const string IdQuickBooksDesktop_CheckDateFieldId = "IdQuickBooksDesktop_CheckDateFieldId";
			/// <summary>
			/// Inside the ItemLine_ sub-prefix, names such as ItemReferenceFieldId and
			/// LineItemItemReferenceFieldId differ only by LineItem, and both texts are distinct
			/// keys.
			/// </summary>
			protected const string IdQuickBooksDesktop_ItemLine_ItemReferenceFieldId = "IdQuickBooksDesktop_ItemLine_ItemReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId = "IdQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId = "IdQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_QuantityFieldId = "IdQuickBooksDesktop_ItemLine_QuantityFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId = "IdQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_CostFieldId = "IdQuickBooksDesktop_ItemLine_CostFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_AmountFieldId = "IdQuickBooksDesktop_ItemLine_AmountFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId = "IdQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemItemReferenceFieldId = "IdQuickBooksDesktop_ItemLine_LineItemItemReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemInventorySiteReferenceFieldId = "IdQuickBooksDesktop_ItemLine_LineItemInventorySiteReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemInventorySiteLocationReferenceFieldId = "IdQuickBooksDesktop_ItemLine_LineItemInventorySiteLocationReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemQuantityFieldId = "IdQuickBooksDesktop_ItemLine_LineItemQuantityFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemUnitOfMeasureFieldId = "IdQuickBooksDesktop_ItemLine_LineItemUnitOfMeasureFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemCostFieldId = "IdQuickBooksDesktop_ItemLine_LineItemCostFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemAmountFieldId = "IdQuickBooksDesktop_ItemLine_LineItemAmountFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_LineItemOverrideItemAccountReferenceFieldId = "IdQuickBooksDesktop_ItemLine_LineItemOverrideItemAccountReferenceFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_AccountNameFieldId = "IdQuickBooksDesktop_ItemLine_AccountNameFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_PayeeEntityNameFieldId = "IdQuickBooksDesktop_ItemLine_PayeeEntityNameFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_CheckNumberFieldId = "IdQuickBooksDesktop_ItemLine_CheckNumberFieldId";
			protected const string IdQuickBooksDesktop_ItemLine_CheckDateFieldId = "IdQuickBooksDesktop_ItemLine_CheckDateFieldId";
			protected const string IdQuickBooksDesktop_ExportStatusFieldId = "IdQuickBooksDesktop_ExportStatusFieldId";
			/// <summary>
			/// This is the only constant named with Attr, and its text "UseDuplicateDetection" has
			/// neither the Id nor the group prefix, so it does not follow the name-equals-text
			/// pattern. Changing the text changes the key everywhere it is used.
			/// </summary>
			protected const string AttrQuickBooksDesktop_UseDuplicateDetection = "UseDuplicateDetection";

			/// <summary>
			/// Many Sage 50-prefixed identifiers come in Id and GUID pairs, such as
			/// APAccountIdFieldId and APAccountGUIDFieldId or VendorIdFieldId and
			/// VendorGUIDFieldId. Each member of a pair has its own text.
			/// </summary>
			protected const string IdSage50_IntegrationApplicationId = "IdSage50_IntegrationApplicationId";
			protected const string IdSage50_APAccountIdFieldId = "IdSage50_APAccountIdFieldId";
			protected const string IdSage50_APAccountGUIDFieldId = "IdSage50_APAccountGUIDFieldId";
			protected const string IdSage50_APAmountFieldId = "IdSage50_APAmountFieldId";
			protected const string IdSage50_BeginningBalanceTransactionFieldId = "IdSage50_BeginningBalanceTransactionFieldId";
			protected const string IdSage50_ShipToCityFieldId = "IdSage50_ShipToCityFieldId";
			protected const string IdSage50_ShipToCountryFieldId = "IdSage50_ShipToCountryFieldId";
			protected const string IdSage50_ShipToZipFieldId = "IdSage50_ShipToZipFieldId";
			protected const string IdSage50_ShipToNameFieldId = "IdSage50_ShipToNameFieldId";
			protected const string IdSage50_ShipToStateFieldId = "IdSage50_ShipToStateFieldId";
			protected const string IdSage50_ShipToAddressLine1FieldId = "IdSage50_ShipToAddressLine1FieldId";
			protected const string IdSage50_ShipToAddressLine2FieldId = "IdSage50_ShipToAddressLine2FieldId";
			protected const string IdSage50_IsCreditMemoFieldId = "IdSage50_IsCreditMemoFieldId";
			protected const string IdSage50_DropShipCustomerIdFieldId = "IdSage50_DropShipCustomerIdFieldId";
			protected const string IdSage50_DateFieldId = "IdSage50_DateFieldId";	
			protected const string IdSage50_DateDueFieldId = "IdSage50_DateDueFieldId";
			protected const string IdSage50_DiscountAmountFieldId = "IdSage50_DiscountAmountFieldId";
			protected const string IdSage50_DiscountDateFieldId = "IdSage50_DiscountDateFieldId";
			protected const string IdSage50_DisplayedTermsFieldId = "IdSage50_DisplayedTermsFieldId";
			protected const string IdSage50_DropShipFieldId = "IdSage50_DropShipFieldId";
			protected const string IdSage50_GUIDFieldId = "IdSage50_GUIDFieldId";
			protected const string IdSage50_InvoiceNumberFieldId = "IdSage50_InvoiceNumberFieldId";
			protected const string IdSage50_NotePrintsAfterLineItemFieldId = "IdSage50_NotePrintsAfterLineItemFieldId";
			protected const string IdSage50_NumberOfDistributionsFieldId = "IdSage50_NumberOfDistributionsFieldId";
			/// <summary>
			/// The lower-case "en" is part of the text. Default string equality and the default
			/// Dictionary&lt;string,...&gt; comparer are case-sensitive, so
			/// "IdSage50_EnRecurFieldId" would not match this key.
			/// </summary>
			protected const string IdSage50_enRecurFieldId = "IdSage50_enRecurFieldId";
			protected const string IdSage50_enRecurNumFieldId = "IdSage50_enRecurNumFieldId";
			protected const string IdSage50_ShipViaFieldId = "IdSage50_ShipViaFieldId";
			protected const string IdSage50_TransactionNumberFieldId = "IdSage50_TransactionNumberFieldId";
			protected const string IdSage50_TransactionPeriodFieldId = "IdSage50_TransactionPeriodFieldId";
			protected const string IdSage50_VendorGUIDFieldId = "IdSage50_VendorGUIDFieldId";
			protected const string IdSage50_VendorIdFieldId = "IdSage50_VendorIdFieldId";
			protected const string IdSage50_VendorNameFieldId = "IdSage50_VendorNameFieldId";
			protected const string IdSage50_WaitingOnBillFieldId = "IdSage50_WaitingOnBillFieldId";
			protected const string IdSage50_AmountFieldId = "IdSage50_AmountFieldId";
			protected const string IdSage50_AppliedToPurchaseOrderFieldId = "IdSage50_AppliedToPurchaseOrderFieldId";
			protected const string IdSage50_ApplyToInvoiceDistNumFieldId = "IdSage50_ApplyToInvoiceDistNumFieldId";
			protected const string IdSage50_DescriptionFieldId = "IdSage50_DescriptionFieldId";
			protected const string IdSage50_GLAccountIdFieldId = "IdSage50_GLAccountIdFieldId";
			protected const string IdSage50_GLAccountGUIDFieldId = "IdSage50_GLAccountGUIDFieldId";
			protected const string IdSage50_InvoiceDistNumFieldId = "IdSage50_InvoiceDistNumFieldId";
			protected const string IdSage50_ItemGUIDFieldId = "IdSage50_ItemGUIDFieldId";
			protected const string IdSage50_ItemIdFieldId = "IdSage50_ItemIdFieldId";
			protected const string IdSage50_PurchaseOrderDistNumFieldId = "IdSage50_PurchaseOrderDistNumFieldId";
			protected const string IdSage50_QuantityFieldId = "IdSage50_QuantityFieldId";
			protected const string IdSage50_enStockingQuantityFieldId = "IdSage50_enStockingQuantityFieldId";
			protected const string IdSage50_enUMStockingUnitPriceFieldId = "IdSage50_enUMStockingUnitPriceFieldId";
			protected const string IdSage50_enUMIDFieldId = "IdSage50_enUMIDFieldId";
			protected const string IdSage50_enUMStockingUnitsFieldId = "IdSage50_enUMStockingUnitsFieldId";
			protected const string IdSage50_UnitPriceFieldId = "IdSage50_UnitPriceFieldId";
			protected const string IdSage50_UsedForReimbursableExpensesFieldId = "IdSage50_UsedForReimbursableExpensesFieldId";
			protected const string IdSage50_WeightFieldId = "IdSage50_WeightFieldId";

			/// <summary>
			/// A single application identifier is declared for the whole Sage50Canada set, while
			/// the field identifiers below are split into JournalEntry, JournalEntryAccount,
			/// InvoiceTracking, InvoiceTrackingLine, InventoryTracking and InventoryTrackingLine
			/// prefixes.
			/// </summary>
			protected const string IdSage50Canada_IntegrationApplicationId = "IdSage50Canada_IntegrationApplicationId";

			/// <summary>
			/// The trailing underscore in the prefix matters:
			/// StartsWith("IdSage50CanadaJournalEntry_") does not match the
			/// IdSage50CanadaJournalEntryAccount_ group, but
			/// StartsWith("IdSage50CanadaJournalEntry") matches both.
			/// </summary>
			protected const string IdSage50CanadaJournalEntry_ASDateFieldId = "IdSage50CanadaJournalEntry_ASDateFieldId";
			protected const string IdSage50CanadaJournalEntry_ASTimeFieldId = "IdSage50CanadaJournalEntry_ASTimeFieldId";
			protected const string IdSage50CanadaJournalEntry_ASUserIdFieldId = "IdSage50CanadaJournalEntry_ASUserIdFieldId";
			protected const string IdSage50CanadaJournalEntry_ASOrgIdFieldId = "IdSage50CanadaJournalEntry_ASOrgIdFieldId";
			protected const string IdSage50CanadaJournalEntry_ExchRateFieldId = "IdSage50CanadaJournalEntry_ExchRateFieldId";
			protected const string IdSage50CanadaJournalEntry_JourEntDateFieldId = "IdSage50CanadaJournalEntry_JourEntDateFieldId";
			protected const string IdSage50CanadaJournalEntry_ModuleFieldId = "IdSage50CanadaJournalEntry_ModuleFieldId";
			protected const string IdSage50CanadaJournalEntry_TypeFieldId = "IdSage50CanadaJournalEntry_TypeFieldId";
			protected const string IdSage50CanadaJournalEntry_SourceFieldId = "IdSage50CanadaJournalEntry_SourceFieldId";
			protected const string IdSage50CanadaJournalEntry_CommentFieldId = "IdSage50CanadaJournalEntry_CommentFieldId";
			protected const string IdSage50CanadaJournalEntry_CurrncyIdFieldId = "IdSage50CanadaJournalEntry_CurrncyIdFieldId";
			protected const string IdSage50CanadaJournalEntry_RecIdFieldId = "IdSage50CanadaJournalEntry_RecIdFieldId";
			protected const string IdSage50CanadaJournalEntry_PymtClassFieldId = "IdSage50CanadaJournalEntry_PymtClassFieldId";
			protected const string IdSage50CanadaJournalEntry_Comment2FieldId = "IdSage50CanadaJournalEntry_Comment2FieldId";
			protected const string IdSage50CanadaJournalEntry_Comment2DateFieldId = "IdSage50CanadaJournalEntry_Comment2DateFieldId";
			protected const string IdSage50CanadaJournalEntry_CompIdFieldId = "IdSage50CanadaJournalEntry_CompIdFieldId";

			/// <summary>
			/// CommentFieldId and CompIdFieldId appear in both journal-entry groups. Only the
			/// prefix keeps "IdSage50CanadaJournalEntry_CompIdFieldId" and
			/// "IdSage50CanadaJournalEntryAccount_CompIdFieldId" apart.
			/// </summary>
			protected const string IdSage50CanadaJournalEntryAccount_CommentFieldId = "IdSage50CanadaJournalEntryAccount_CommentFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_JEntIdFieldId = "IdSage50CanadaJournalEntryAccount_JEntIdFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_CompIdFieldId = "IdSage50CanadaJournalEntryAccount_CompIdFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_TarifCdFieldId = "IdSage50CanadaJournalEntryAccount_TarifCdFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_AmountForFieldId = "IdSage50CanadaJournalEntryAccount_AmountForFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_LineNumFieldId = "IdSage50CanadaJournalEntryAccount_LineNumFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_AcctIdFieldId = "IdSage50CanadaJournalEntryAccount_AcctIdFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_AmountFieldId = "IdSage50CanadaJournalEntryAccount_AmountFieldId";
			protected const string IdSage50CanadaJournalEntryAccount_AcctDptIdFieldId = "IdSage50CanadaJournalEntryAccount_AcctDptIdFieldId";
			
			/// <summary>
			/// The invoice-tracking group numbers its address identifiers Address1 to Address5
			/// (five) and its ship-to identifiers ShipTo1 to ShipTo6 (six). The counts differ, so
			/// code that walks one range cannot reuse the other's bounds.
			/// </summary>
			protected const string IdSage50CanadaInvoiceTracking_NameFieldId = "IdSage50CanadaInvoiceTracking_NameFieldId";
			protected const string IdSage50CanadaInvoiceTracking_Address1FieldId = "IdSage50CanadaInvoiceTracking_Address1FieldId";
			protected const string IdSage50CanadaInvoiceTracking_Address2FieldId = "IdSage50CanadaInvoiceTracking_Address2FieldId";
			protected const string IdSage50CanadaInvoiceTracking_Address3FieldId = "IdSage50CanadaInvoiceTracking_Address3FieldId";
			protected const string IdSage50CanadaInvoiceTracking_Address4FieldId = "IdSage50CanadaInvoiceTracking_Address4FieldId";
			protected const string IdSage50CanadaInvoiceTracking_Address5FieldId = "IdSage50CanadaInvoiceTracking_Address5FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo1FieldId = "IdSage50CanadaInvoiceTracking_ShipTo1FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo2FieldId = "IdSage50CanadaInvoiceTracking_ShipTo2FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo3FieldId = "IdSage50CanadaInvoiceTracking_ShipTo3FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo4FieldId = "IdSage50CanadaInvoiceTracking_ShipTo4FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo5FieldId = "IdSage50CanadaInvoiceTracking_ShipTo5FieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipTo6FieldId = "IdSage50CanadaInvoiceTracking_ShipTo6FieldId";
			protected const string IdSage50CanadaInvoiceTracking_TotalFieldId = "IdSage50CanadaInvoiceTracking_TotalFieldId";
			protected const string IdSage50CanadaInvoiceTracking_TimeSlipSortFieldId = "IdSage50CanadaInvoiceTracking_TimeSlipSortFieldId";
			protected const string IdSage50CanadaInvoiceTracking_TimeSlipStartFieldId = "IdSage50CanadaInvoiceTracking_TimeSlipStartFieldId";
			protected const string IdSage50CanadaInvoiceTracking_TimeSlipEndFieldId = "IdSage50CanadaInvoiceTracking_TimeSlipEndFieldId";
			protected const string IdSage50CanadaInvoiceTracking_PONumFieldId = "IdSage50CanadaInvoiceTracking_PONumFieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipperNameFieldId = "IdSage50CanadaInvoiceTracking_ShipperNameFieldId";
			protected const string IdSage50CanadaInvoiceTracking_TrackingNumberFieldId = "IdSage50CanadaInvoiceTracking_TrackingNumberFieldId";
			protected const string IdSage50CanadaInvoiceTracking_AccountIdFieldId = "IdSage50CanadaInvoiceTracking_AccountIdFieldId";
			protected const string IdSage50CanadaInvoiceTracking_DistByAmountFieldId = "IdSage50CanadaInvoiceTracking_DistByAmountFieldId";		
			/// <summary>
			/// A digit after the underscore is allowed in a C# identifier, and the text keeps the
			/// same form, "IdSage50CanadaInvoiceTracking_40DataFieldId".
			/// </summary>
			protected const string IdSage50CanadaInvoiceTracking_40DataFieldId = "IdSage50CanadaInvoiceTracking_40DataFieldId";
			protected const string IdSage50CanadaInvoiceTracking_DeletedFieldId = "IdSage50CanadaInvoiceTracking_DeletedFieldId";
			protected const string IdSage50CanadaInvoiceTracking_NotRecordedFieldId = "IdSage50CanadaInvoiceTracking_NotRecordedFieldId";
			protected const string IdSage50CanadaInvoiceTracking_AccountDeptIdFieldId = "IdSage50CanadaInvoiceTracking_AccountDeptIdFieldId";
			protected const string IdSage50CanadaInvoiceTracking_TemplateTypeFieldId = "IdSage50CanadaInvoiceTracking_TemplateTypeFieldId";
			protected const string IdSage50CanadaInvoiceTracking_AddressIdFieldId = "IdSage50CanadaInvoiceTracking_AddressIdFieldId";
			protected const string IdSage50CanadaInvoiceTracking_ShipDateFieldId = "IdSage50CanadaInvoiceTracking_ShipDateFieldId";
			protected const string IdSage50CanadaInvoiceTracking_LangPrefFieldId = "IdSage50CanadaInvoiceTracking_LangPrefFieldId";
			protected const string IdSage50CanadaInvoiceTracking_ProjectIdFieldId = "IdSage50CanadaInvoiceTracking_ProjectIdFieldId";


			/// <summary>
			/// This text differs from
			/// IdSage50CanadaInventoryTrackingLine_InventoryTrackingIdFieldId only in the group
			/// prefix, which keeps the invoice-line and inventory-line keys apart.
			/// </summary>
			protected const string IdSage50CanadaInvoiceTrackingLine_InventoryTrackingIdFieldId = "IdSage50CanadaInvoiceTrackingLine_InventoryTrackingIdFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_LineNumFieldId = "IdSage50CanadaInvoiceTrackingLine_LineNumFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_ItemFieldId = "IdSage50CanadaInvoiceTrackingLine_ItemFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_UnitsFieldId = "IdSage50CanadaInvoiceTrackingLine_UnitsFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_UnitTypeFieldId = "IdSage50CanadaInvoiceTrackingLine_UnitTypeFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_DescFieldId = "IdSage50CanadaInvoiceTrackingLine_DescFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_AmountInclTaxFieldId = "IdSage50CanadaInvoiceTrackingLine_AmountInclTaxFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_OrderedFieldId = "IdSage50CanadaInvoiceTrackingLine_OrderedFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_RemainingFieldId = "IdSage50CanadaInvoiceTrackingLine_RemainingFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_PriceFieldId = "IdSage50CanadaInvoiceTrackingLine_PriceFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_DutyPerFieldId = "IdSage50CanadaInvoiceTrackingLine_DutyPerFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_DutyAmountFieldId = "IdSage50CanadaInvoiceTrackingLine_DutyAmountFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_TaxCodeFieldId = "IdSage50CanadaInvoiceTrackingLine_TaxCodeFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_TaxRevFieldId = "IdSage50CanadaInvoiceTrackingLine_TaxRevFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_TaxAmountFieldId = "IdSage50CanadaInvoiceTrackingLine_TaxAmountFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_BasePriceFieldId = "IdSage50CanadaInvoiceTrackingLine_BasePriceFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_LineDiscFieldId = "IdSage50CanadaInvoiceTrackingLine_LineDiscFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_VendorRelFieldId = "IdSage50CanadaInvoiceTrackingLine_VendorRelFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_LineFromFieldId = "IdSage50CanadaInvoiceTrackingLine_LineFromFieldId";
			protected const string IdSage50CanadaInvoiceTrackingLine_DOQtyFieldId = "IdSage50CanadaInvoiceTrackingLine_DOQtyFieldId";
			
			/// <summary>
			/// Source1, Source2 and Source3 are not declared next to each other, but the order of
			/// const declarations has no effect on their values.
			/// </summary>
			protected const string IdSage50CanadaInventoryTracking_DateFieldId = "IdSage50CanadaInventoryTracking_DateFieldId";
			protected const string IdSage50CanadaInventoryTracking_TimeFieldId = "IdSage50CanadaInventoryTracking_TimeFieldId";
			protected const string IdSage50CanadaInventoryTracking_UserIdFieldId = "IdSage50CanadaInventoryTracking_UserIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_OrgIdFieldId = "IdSage50CanadaInventoryTracking_OrgIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_VenCusIdFieldId = "IdSage50CanadaInventoryTracking_VenCusIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_TsfInFieldId = "IdSage50CanadaInventoryTracking_TsfInFieldId";
			protected const string IdSage50CanadaInventoryTracking_JournalFieldId = "IdSage50CanadaInventoryTracking_JournalFieldId";
			protected const string IdSage50CanadaInventoryTracking_JournalDateFieldId = "IdSage50CanadaInventoryTracking_JournalDateFieldId";
			protected const string IdSage50CanadaInventoryTracking_UsingFieldId = "IdSage50CanadaInventoryTracking_UsingFieldId";
			protected const string IdSage50CanadaInventoryTracking_CommentFieldId = "IdSage50CanadaInventoryTracking_CommentFieldId";
			protected const string IdSage50CanadaInventoryTracking_Source1FieldId = "IdSage50CanadaInventoryTracking_Source1FieldId";
			protected const string IdSage50CanadaInventoryTracking_Source2FieldId = "IdSage50CanadaInventoryTracking_Source2FieldId";
			protected const string IdSage50CanadaInventoryTracking_RefFieldId = "IdSage50CanadaInventoryTracking_RefFieldId";
			protected const string IdSage50CanadaInventoryTracking_FreightFieldId = "IdSage50CanadaInventoryTracking_FreightFieldId";
			protected const string IdSage50CanadaInventoryTracking_InvAmtFieldId = "IdSage50CanadaInventoryTracking_InvAmtFieldId";
			protected const string IdSage50CanadaInventoryTracking_DiscAmtFieldId = "IdSage50CanadaInventoryTracking_DiscAmtFieldId";
			protected const string IdSage50CanadaInventoryTracking_CurIdUsedFieldId = "IdSage50CanadaInventoryTracking_CurIdUsedFieldId";
			protected const string IdSage50CanadaInventoryTracking_ExchRateFieldId = "IdSage50CanadaInventoryTracking_ExchRateFieldId";
			protected const string IdSage50CanadaInventoryTracking_Source3FieldId = "IdSage50CanadaInventoryTracking_Source3FieldId";
			protected const string IdSage50CanadaInventoryTracking_ChqIdFieldId = "IdSage50CanadaInventoryTracking_ChqIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_UserFieldId = "IdSage50CanadaInventoryTracking_UserFieldId";
			protected const string IdSage50CanadaInventoryTracking_OrdTypeFieldId = "IdSage50CanadaInventoryTracking_OrdTypeFieldId";
			protected const string IdSage50CanadaInventoryTracking_OrigPPIdFieldId = "IdSage50CanadaInventoryTracking_OrigPPIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_PPIdFieldId = "IdSage50CanadaInventoryTracking_PPIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_PrePAmtFieldId = "IdSage50CanadaInventoryTracking_PrePAmtFieldId";
			protected const string IdSage50CanadaInventoryTracking_SoldByIdFieldId = "IdSage50CanadaInventoryTracking_SoldByIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_SoldByNameFieldId = "IdSage50CanadaInventoryTracking_SoldByNameFieldId";
			protected const string IdSage50CanadaInventoryTracking_InvLocIdFieldId = "IdSage50CanadaInventoryTracking_InvLocIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_CCTransIdFieldId = "IdSage50CanadaInventoryTracking_CCTransIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_OrgInvNumFieldId = "IdSage50CanadaInventoryTracking_OrgInvNumFieldId";
			protected const string IdSage50CanadaInventoryTracking_OrgInvFrtFieldId = "IdSage50CanadaInventoryTracking_OrgInvFrtFieldId";
			protected const string IdSage50CanadaInventoryTracking_UGSAcctIdFieldId = "IdSage50CanadaInventoryTracking_UGSAcctIdFieldId";
			protected const string IdSage50CanadaInventoryTracking_DOInvAmtFieldId = "IdSage50CanadaInventoryTracking_DOInvAmtFieldId";
			/// <summary>
			/// DOInvAmtFieldId and DOInvAmtFFieldId differ by a single F. Both are strings, so
			/// using one in place of the other compiles and silently addresses the wrong key.
			/// </summary>
			protected const string IdSage50CanadaInventoryTracking_DOInvAmtFFieldId = "IdSage50CanadaInventoryTracking_DOInvAmtFFieldId";

			/// <summary>
			/// The line group reuses short names from the header group, such as InvLocIdFieldId,
			/// with the prefix ending in Line_ to keep each text distinct.
			/// </summary>
			protected const string IdSage50CanadaInventoryTrackingLine_InventoryTrackingIdFieldId = "IdSage50CanadaInventoryTrackingLine_InventoryTrackingIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_LineNumFieldId = "IdSage50CanadaInventoryTrackingLine_LineNumFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_SourceFieldId = "IdSage50CanadaInventoryTrackingLine_SourceFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_InventIdFieldId = "IdSage50CanadaInventoryTrackingLine_InventIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_AcctIdFieldId = "IdSage50CanadaInventoryTrackingLine_AcctIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_QtyFieldId = "IdSage50CanadaInventoryTrackingLine_QtyFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_PriceFieldId = "IdSage50CanadaInventoryTrackingLine_PriceFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_AmtFieldId = "IdSage50CanadaInventoryTrackingLine_AmtFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_CostFieldId = "IdSage50CanadaInventoryTrackingLine_CostFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_RevFieldId = "IdSage50CanadaInventoryTrackingLine_RevFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_AcctDptIdFieldId = "IdSage50CanadaInventoryTrackingLine_AcctDptIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_InvLocIdFieldId = "IdSage50CanadaInventoryTrackingLine_InvLocIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_PrcListIdFieldId = "IdSage50CanadaInventoryTrackingLine_PrcListIdFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_BasePriceFieldId = "IdSage50CanadaInventoryTrackingLine_BasePriceFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_LineDiscFieldId = "IdSage50CanadaInventoryTrackingLine_LineDiscFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_OrgInvQtyFieldId = "IdSage50CanadaInventoryTrackingLine_OrgInvQtyFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_OrgInvAmtFieldId = "IdSage50CanadaInventoryTrackingLine_OrgInvAmtFieldId";
			protected const string IdSage50CanadaInventoryTrackingLine_TransFromFieldId = "IdSage50CanadaInventoryTrackingLine_TransFromFieldId";

			// Workday Form
			protected const string IdWorkday_XmlVersion = "IdWorkday_XmlVersion";
			/// <summary>
			/// The Workday export-failure identifiers nest a second level
			/// (ExportFailure_ApprovalProcess_...). IdWorkday_Attachment_Data_AttachFiles is the
			/// one identifier in this group that does not end in Id.
			/// </summary>
			protected const string IdWorkday_ExportFailure_ApprovalProcessId = "IdWorkday_ExportFailure_ApprovalProcessId";
			protected const string IdWorkday_ExportFailure_ApprovalProcess_SingleUserGroupUserId = "IdWorkday_ExportFailure_ApprovalProcess_SingleUserGroupUserId";
			protected const string IdWorkday_IntegrationApplicationId = "IdWorkday_IntegrationApplicationId";
			protected const string IdWorkday_FieldDetailsIntegrationWorkdayId = "IdWorkday_FieldDetailsIntegrationWorkdayId";
			protected const string IdWorkday_ServiceTypeId = "IdWorkday_ServiceTypeId";
			protected const string IdWorkday_ServiceId = "IdWorkday_ServiceId";
			protected const string IdWorkday_ServiceOperationId = "IdWorkday_ServiceOperationId";
			protected const string IdWorkday_Attachment_Data_AttachFiles = "IdWorkday_Attachment_Data_AttachFiles";

			//MDCRM
			protected const string IdMDCRM_IntegrationApplicationId = "IdMDCRM_IntegrationApplicationId";
			/// <summary>
			/// The address-style identifiers To, From, Cc and Bcc are separate keys, so each can be
			/// set on its own.
			/// </summary>
			protected const string IdMDCRM_ToFieldId = "IdMDCRM_ToFieldId";
			protected const string IdMDCRM_FromFieldId = "IdMDCRM_FromFieldId";
			protected const string IdMDCRM_CcFieldId = "IdMDCRM_CcFieldId";
			protected const string IdMDCRM_BccFieldId = "IdMDCRM_BccFieldId";
			protected const string IdMDCRM_AddressFieldId = "IdMDCRM_AddressFieldId";
			protected const string IdMDCRM_CategoryFieldId = "IdMDCRM_CategoryFieldId";
			protected const string IdMDCRM_DescriptionFieldId = "IdMDCRM_DescriptionFieldId";
			protected const string IdMDCRM_LogicalNameFieldId = "IdMDCRM_LogicalNameFieldId";
			protected const string IdMDCRM_SubcategoryFieldId = "IdMDCRM_SubcategoryFieldId";
			protected const string IdMDCRM_SubjectFieldId = "IdMDCRM_SubjectFieldId";		
			protected const string IdMDCRM_ActualDurationMinutesFieldId = "IdMDCRM_ActualDurationMinutesFieldId";
			protected const string IdMDCRM_TimeZoneRuleVersionNumberFieldId = "IdMDCRM_TimeZoneRuleVersionNumberFieldId";
			protected const string IdMDCRM_UTCConversionTimeZoneCodeFieldId = "IdMDCRM_UTCConversionTimeZoneCodeFieldId";
			protected const string IdMDCRM_ActualEndFieldId = "IdMDCRM_ActualEndFieldId";
			protected const string IdMDCRM_ActualStartFieldId = "IdMDCRM_ActualStartFieldId";
			protected const string IdMDCRM_OverriddenCreatedOnFieldId = "IdMDCRM_OverriddenCreatedOnFieldId";
			protected const string IdMDCRM_ScheduledEndFieldId = "IdMDCRM_ScheduledEndFieldId";
			protected const string IdMDCRM_ScheduledStartFieldId = "IdMDCRM_ScheduledStartFieldId";
			protected const string IdMDCRM_ActivityIdFieldId = "IdMDCRM_ActivityIdFieldId";
			/// <summary>
			/// The text is "IdMDCRM_IdFieldId", with Id appearing twice, and it stays distinct from
			/// ActivityIdFieldId, SubscriptionIdFieldId and the other Id-ending constants here.
			/// </summary>
			protected const string IdMDCRM_IdFieldId = "IdMDCRM_IdFieldId";
			protected const string IdMDCRM_SubscriptionIdFieldId = "IdMDCRM_SubscriptionIdFieldId";
			protected const string IdMDCRM_StageIdFieldId = "IdMDCRM_StageIdFieldId";
			protected const string IdMDCRM_ProcessIdFieldId = "IdMDCRM_ProcessIdFieldId";

			/// <summary>
			/// The three name identifiers follow the same MDCRM prefix, so a prefix match on
			/// "IdMDCRM_" includes them along with the application identifier.
			/// </summary>
			protected const string IdMDCRM_FirstNameFieldId = "IdMDCRM_FirstNameFieldId";
			protected const string IdMDCRM_LastNameFieldId = "IdMDCRM_LastNameFieldId";
			protected const string IdMDCRM_MiddleNameFieldId = "IdMDCRM_MiddleNameFieldId";

			//Epicor
			protected const string IdEpicor_IntegrationApplicationId = "IdEpicor_IntegrationApplicationId";
			#endregion

			#region Abstract and Virtual Functions
			/// <summary>
			/// Public fields rather than properties, so any code can assign them without
			/// validation. Type starts null until set.
			/// </summary>
			public string Type;

			/// <summary>
			/// These flags have three states. Global == true treats null like false, while Global
			/// != false treats null like true, so the way each check is written decides how an
			/// unset flag behaves.
			/// </summary>
			public bool? Global;
            public bool? GlobalForCatalogDocTypes;
			public bool? HideFromDocTypeScope;
			/// <summary>
			/// Plain bools default to false, so an action type that never sets them reports false
			/// for each.
			/// </summary>
			public bool DisplayInGlobalAdminScopeOnly;
			public bool IsDelete;
			public bool AllowPacket;

			/// <summary>
			/// ActionDescription starts null when never assigned, so callers that format or compare
			/// it must allow for that.
			/// </summary>
			public string ActionDescription;

			/// <summary>
			/// Enum fields default to the value 0, which is whichever member has underlying value
			/// 0, or an unnamed 0 if no member does.
			/// </summary>
			public WorkflowRule.ObjectType ObjectType;
			public WorkflowRule.ScopeType ScopeType;

			/// <summary>
			/// An override receives the container Control, whose Controls collection and
			/// FindControl let it add or locate child controls by the identifiers above. It also
			/// receives the posted NameValueCollection, which can hold several values under one
			/// key.
			/// </summary>
			public abstract void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData);
			/// <summary>
			/// Only the container is passed here, with no posted data, so whatever is saved must be
			/// read from controls inside UI.
			/// </summary>
			public abstract void SaveUIDetails(Control UI);
			/// <summary>
			/// A Dictionary&lt;string,string&gt; holds one value per key: Add throws on a duplicate
			/// key, while the indexer overwrites the earlier value.
			/// </summary>
			public abstract Dictionary<string, string> GetAbstractDetails();
			/// <summary>
			/// objectToProcess is passed by ref, so an override may assign a new object and the
			/// caller sees the replacement. Because it is typed object, objectType tells the
			/// override what to cast it to, and reading a missing parameters key with the indexer
			/// throws KeyNotFoundException where TryGetValue does not.
			/// </summary>
			public abstract void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters);
			#endregion

			/// <summary>
			/// Public const text is copied into callers in other assemblies when they are built, so
			/// changing it leaves those callers with the old text until they are rebuilt.
			/// </summary>
			public const string WorkQueueEvalString = "Work-Queue Evaluation";
			/// <summary>
			/// This text contains the previous constant's words with " Assignment" inserted, so an
			/// equality check tells the two apart, but a StartsWith("Work-Queue") check matches
			/// both.
			/// </summary>
			public const string WorkQueueAssignmentEvalString = "Work-Queue Assignment Evaluation";
        }
		#endregion
    }
}
