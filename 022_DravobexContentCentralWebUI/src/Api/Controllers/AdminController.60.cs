/*
 * Holds static lookup data and small holder types for AdminController. ForIdBatches cuts an id
 * array into slices of at most 1000 and passes each slice to a callback in order. A group of
 * sealed classes holds Guid sets and name maps for users, groups, message templates and workflow
 * scopes. The integration tables map application types to a category and icon, and list the field
 * keys for each accounting integration. WorkflowScopeNames resolves names through its three
 * dictionaries and returns null when a link is missing. The static fields are readonly references
 * set once when the type loads, but the collections they point to stay mutable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Static and readonly, so every instance shares this one two-minute span (120 seconds) and
        /// it cannot be reassigned after the type is initialized.
        /// </summary>
        private static readonly TimeSpan SemanticGenerationActivationTimeout = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Calls loadBatch once per slice, in index order, with each slice holding up to 1000 ids.
        /// For example, 2500 ids give three calls with 1000, 1000 and 500 ids. An empty array runs
        /// the loop zero times, so loadBatch is never called. A null array throws when ids.Length
        /// is read. Duplicate or null entries are passed through as they stand.
        /// </summary>
        internal static void ForIdBatches(string[] ids, Action<string[]> loadBatch)
        {
            // Largest slice handed to loadBatch. Changing it changes how many callback invocations
            // a given array produces.
            const int Batch = 1000;
            // i steps by Batch, so it takes the values 0, 1000, 2000 and so on. The last slice
            // holds whatever remains and may be shorter than Batch.
            for (int i = 0; i < ids.Length; i += Batch)
            {
                // Skip(i).Take(Batch) selects the window that starts at i. ToArray gives the
                // callback a new array holding only that window.
                loadBatch(ids.Skip(i).Take(Batch).ToArray());
            }
        }

        /// <summary>
        /// Bundles five Guid sets for user deletion. HashSet keeps each id at most once, so adding
        /// an id a second time has no effect.
        /// </summary>
        private sealed class UserDeleteSignals
        {
            /// <summary>
            /// Each field is readonly, so the set itself cannot be replaced, but callers add ids to
            /// it directly.
            /// </summary>
            public readonly HashSet<Guid> AdministratorUserIds = new HashSet<Guid>();
            public readonly HashSet<Guid> ApprovalAssignedUserIds = new HashSet<Guid>();
            public readonly HashSet<Guid> GroupApprovalUserIds = new HashSet<Guid>();
            public readonly HashSet<Guid> CodingQueueUserIds = new HashSet<Guid>();
            public readonly HashSet<Guid> CapturePointServiceUserIds = new HashSet<Guid>();
        }

        /// <summary>
        /// Bundles group deletion data keyed by group Guid: one set of group ids, and two
        /// dictionaries that hold a count and a list of names per group.
        /// </summary>
        private sealed class GroupDeleteSignals
        {
            public readonly HashSet<Guid> ApprovalProcessGroupIds = new HashSet<Guid>();
            /// <summary>
            /// With Dictionary.Add, a repeated group key throws. With the indexer, a repeated key
            /// replaces the earlier count.
            /// </summary>
            public readonly Dictionary<Guid, int> MemberCountByGroup = new Dictionary<Guid, int>();
            /// <summary>
            /// Each group maps to its own List, which callers must create before adding names. A
            /// group that is missing from the dictionary has no list at all.
            /// </summary>
            public readonly Dictionary<Guid, List<string>> MembersOnApprovalRulesByGroup = new Dictionary<Guid, List<string>>();
        }

        /// <summary>
        /// Two mutable string fields that start as null until assigned.
        /// </summary>
        private sealed class MessageTemplateDocTypeName
        {
            public string DocTypeName;
            public string CatalogName;
        }

        /// <summary>
        /// Three Guid sets of template ids, with the same no-duplicate behaviour as the other
        /// signal holders.
        /// </summary>
        private sealed class MessageTemplateDeleteSignals
        {
            public readonly HashSet<Guid> WorkflowActionTemplateIds = new HashSet<Guid>();
            public readonly HashSet<Guid> SignatureSessionTemplateIds = new HashSet<Guid>();
            public readonly HashSet<Guid> ApprovalProcessTemplateIds = new HashSet<Guid>();
        }

        /// <summary>
        /// Maps eight application types to a category and icon. Index-initializer syntax assigns
        /// through the indexer, so a repeated key would overwrite the earlier entry rather than
        /// throw. Types not listed have no entry: the indexer throws for them, and TryGetValue
        /// returns false. Icons are not unique, since Sage50Canada and QuickBooksDesktop both use
        /// "calculator".
        /// </summary>
        static readonly Dictionary<ApplicationType, IntegrationTypeMetadata> IntegrationTypeMetadataMap =
            new Dictionary<ApplicationType, IntegrationTypeMetadata>
            {
                [ApplicationType.QuickBooksOnline] = new IntegrationTypeMetadata { Category = "Accounting", Icon = "cloud" },
                [ApplicationType.Sage50] = new IntegrationTypeMetadata { Category = "Accounting", Icon = "computer" },
                [ApplicationType.Sage50Canada] = new IntegrationTypeMetadata { Category = "Accounting", Icon = "calculator" },
                [ApplicationType.QuickBooksDesktop] = new IntegrationTypeMetadata { Category = "Accounting", Icon = "calculator" },
                [ApplicationType.Epicor] = new IntegrationTypeMetadata { Category = "ERP", Icon = "building" },
                [ApplicationType.SageX3] = new IntegrationTypeMetadata { Category = "ERP", Icon = "server" },
                [ApplicationType.Workday] = new IntegrationTypeMetadata { Category = "HR/Finance", Icon = "users" },
                [ApplicationType.MDCRM] = new IntegrationTypeMetadata { Category = "CRM", Icon = "briefcase" }
            };

        /// <summary>
        /// Uses StringComparer.OrdinalIgnoreCase, so Contains("exportdata") and
        /// Contains("EXPORTDATA") both return true. The comparison is ordinal and does not depend
        /// on culture.
        /// </summary>
        static readonly HashSet<string> _actionTypesWithEmptyXmlWrapper = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ExportData",
            "UpdateDateFieldValueWithToday",
            "MergeFieldValues",
            "MergeSharedFields",
            "CalculateFieldValueRange",
            "Epicor_ExportMultiLineAccountBasedObject"
        };

        /// <summary>
        /// Ordered Sage50 header field keys. readonly fixes the array reference only, so its
        /// elements could still be reassigned.
        /// </summary>
        static readonly string[] _sage50HeaderFieldKeys =
        {
            "idSage50_APAccountIdFieldId",
            "idSage50_APAccountGUIDFieldId",
            "idSage50_APAmountFieldId",
            "idSage50_BeginningBalanceTransactionFieldId",
            "idSage50_ShipToCityFieldId",
            "idSage50_ShipToCountryFieldId",
            "idSage50_ShipToZipFieldId",
            "idSage50_ShipToNameFieldId",
            "idSage50_ShipToStateFieldId",
            "idSage50_ShipToAddressLine1FieldId",
            "idSage50_ShipToAddressLine2FieldId",
            "idSage50_IsCreditMemoFieldId",
            "idSage50_DropShipCustomerIdFieldId",
            "idSage50_DateFieldId",
            "idSage50_DateDueFieldId",
            "idSage50_DiscountAmountFieldId",
            "idSage50_DiscountDateFieldId",
            "idSage50_DisplayedTermsFieldId",
            "idSage50_DropShipFieldId",
            "idSage50_GUIDFieldId",
            "idSage50_InvoiceNumberFieldId",
            "idSage50_NotePrintsAfterLineItemFieldId",
            "idSage50_enRecurFieldId",
            "idSage50_enRecurNumFieldId",
            "idSage50_ShipViaFieldId",
            "idSage50_TransactionNumberFieldId",
            "idSage50_TransactionPeriodFieldId",
            "idSage50_VendorGUIDFieldId",
            "idSage50_VendorIdFieldId",
            "idSage50_VendorNameFieldId",
            "idSage50_WaitingOnBillFieldId"
        };

        /// <summary>
        /// Sage50 line-item field keys. None of them appear in the Sage50 header array above.
        /// </summary>
        static readonly string[] _sage50LineItemFieldKeys =
        {
            "idSage50_AmountFieldId",
            "idSage50_AppliedToPurchaseOrderFieldId",
            "idSage50_ApplyToInvoiceDistNumFieldId",
            "idSage50_DescriptionFieldId",
            "idSage50_GLAccountIdFieldId",
            "idSage50_GLAccountGUIDFieldId",
            "idSage50_ItemGUIDFieldId",
            "idSage50_ItemIdFieldId",
            "idSage50_PurchaseOrderDistNumFieldId",
            "idSage50_QuantityFieldId",
            "idSage50_enStockingQuantityFieldId",
            "idSage50_enUMStockingUnitPriceFieldId",
            "idSage50_enUMIDFieldId",
            "idSage50_enUMStockingUnitsFieldId",
            "idSage50_UnitPriceFieldId",
            "idSage50_UsedForReimbursableExpensesFieldId",
            "idSage50_WeightFieldId"
        };

        /// <summary>
        /// Sage50 Canada header keys in three runs, by prefix: JournalEntry, InvoiceTracking, then
        /// InventoryTracking. The order within each run follows the order of declaration.
        /// </summary>
        static readonly string[] _sage50CanadaHeaderFieldKeys =
        {
            "idSage50CanadaJournalEntry_JourEntDateFieldId",
            "idSage50CanadaJournalEntry_ModuleFieldId",
            "idSage50CanadaJournalEntry_TypeFieldId",
            "idSage50CanadaJournalEntry_SourceFieldId",
            "idSage50CanadaJournalEntry_CommentFieldId",
            "idSage50CanadaJournalEntry_CurrncyIdFieldId",
            "idSage50CanadaJournalEntry_RecIdFieldId",
            "idSage50CanadaJournalEntry_PymtClassFieldId",
            "idSage50CanadaJournalEntry_Comment2FieldId",
            "idSage50CanadaJournalEntry_Comment2DateFieldId",
            "idSage50CanadaJournalEntry_CompIdFieldId",
            "idSage50CanadaJournalEntry_ASDateFieldId",
            "idSage50CanadaJournalEntry_ASTimeFieldId",
            "idSage50CanadaJournalEntry_ASUserIdFieldId",
            "idSage50CanadaJournalEntry_ASOrgIdFieldId",
            "idSage50CanadaInvoiceTracking_NameFieldId",
            "idSage50CanadaInvoiceTracking_Address1FieldId",
            "idSage50CanadaInvoiceTracking_Address2FieldId",
            "idSage50CanadaInvoiceTracking_Address3FieldId",
            "idSage50CanadaInvoiceTracking_Address4FieldId",
            "idSage50CanadaInvoiceTracking_Address5FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo1FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo2FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo3FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo4FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo5FieldId",
            "idSage50CanadaInvoiceTracking_ShipTo6FieldId",
            "idSage50CanadaInvoiceTracking_TotalFieldId",
            "idSage50CanadaInvoiceTracking_TimeSlipSortFieldId",
            "idSage50CanadaInvoiceTracking_TimeSlipStartFieldId",
            "idSage50CanadaInvoiceTracking_TimeSlipEndFieldId",
            "idSage50CanadaInvoiceTracking_PONumFieldId",
            "idSage50CanadaInvoiceTracking_ShipperNameFieldId",
            "idSage50CanadaInvoiceTracking_TrackingNumberFieldId",
            "idSage50CanadaInvoiceTracking_AccountIdFieldId",
            "idSage50CanadaInvoiceTracking_AccountDeptIdFieldId",
            "idSage50CanadaInvoiceTracking_TemplateTypeFieldId",
            "idSage50CanadaInvoiceTracking_AddressIdFieldId",
            "idSage50CanadaInvoiceTracking_ShipDateFieldId",
            "idSage50CanadaInvoiceTracking_LangPrefFieldId",
            "idSage50CanadaInvoiceTracking_ProjectIdFieldId",
            "idSage50CanadaInventoryTracking_DateFieldId",
            "idSage50CanadaInventoryTracking_TimeFieldId",
            "idSage50CanadaInventoryTracking_UserIdFieldId",
            "idSage50CanadaInventoryTracking_OrgIdFieldId",
            "idSage50CanadaInventoryTracking_TsfInFieldId",
            "idSage50CanadaInventoryTracking_JournalFieldId",
            "idSage50CanadaInventoryTracking_JournalDateFieldId",
            "idSage50CanadaInventoryTracking_UsingFieldId",
            "idSage50CanadaInventoryTracking_CommentFieldId",
            "idSage50CanadaInventoryTracking_Source1FieldId",
            "idSage50CanadaInventoryTracking_Source2FieldId",
            "idSage50CanadaInventoryTracking_RefFieldId",
            "idSage50CanadaInventoryTracking_FreightFieldId",
            "idSage50CanadaInventoryTracking_InvAmtFieldId",
            "idSage50CanadaInventoryTracking_DiscAmtFieldId",
            "idSage50CanadaInventoryTracking_CurIdUsedFieldId",
            "idSage50CanadaInventoryTracking_ExchRateFieldId",
            "idSage50CanadaInventoryTracking_Source3FieldId",
            "idSage50CanadaInventoryTracking_ChqIdFieldId",
            "idSage50CanadaInventoryTracking_UserFieldId",
            "idSage50CanadaInventoryTracking_OrdTypeFieldId",
            "idSage50CanadaInventoryTracking_OrigPPIdFieldId",
            "idSage50CanadaInventoryTracking_PrePAmtFieldId",
            "idSage50CanadaInventoryTracking_PPIdFieldId",
            "idSage50CanadaInventoryTracking_SoldByIdFieldId",
            "idSage50CanadaInventoryTracking_SoldByNameFieldId",
            "idSage50CanadaInventoryTracking_InvLocIdFieldId",
            "idSage50CanadaInventoryTracking_CCTransIdFieldId",
            "idSage50CanadaInventoryTracking_OrgInvNumFieldId",
            "idSage50CanadaInventoryTracking_OrgInvFrtFieldId",
            "idSage50CanadaInventoryTracking_UGSAcctIdFieldId",
            "idSage50CanadaInventoryTracking_DOInvAmtFieldId",
            "idSage50CanadaInventoryTracking_DOInvAmtFFieldId"
        };

        /// <summary>
        /// QuickBooks Online keys found in both the single-line and multi-line sets. This array and
        /// the two that follow are disjoint.
        /// </summary>
        static readonly string[] _qboSharedFieldKeys =
        {
            "idQuickBooksOnline_VendorNameFieldId",
            "idQuickBooksOnline_LineItemProductsFieldId",
            "idQuickBooksOnline_LineItemQuantityFieldId",
            "idQuickBooksOnline_LineItemRateFieldId",
            "idQuickBooksOnline_LineItemMarkupFieldId",
            "idQuickBooksOnline_LineItemSalesAmountFieldId",
            "idQuickBooksOnline_LineItemCustomerFieldId",
            "idQuickBooksOnline_LineItemDescriptionsFieldId",
            "idQuickBooksOnline_BillNumberFieldId",
            "idQuickBooksOnline_BillDateFieldId",
            "idQuickBooksOnline_DueDateFieldId",
            "idQuickBooksOnline_TermsFieldId",
            "idQuickBooksOnline_MemoFieldId"
        };

        /// <summary>
        /// QuickBooks Online keys that appear only in the single-line set: account, total amount
        /// and description.
        /// </summary>
        static readonly string[] _qboSingleLineOnlyKeys =
        {
            "idQuickBooksOnline_AccountFieldId",
            "idQuickBooksOnline_TotalAmountFieldId",
            "idQuickBooksOnline_DescriptionFieldId"
        };

        /// <summary>
        /// The multi-line counterparts of the single-line account and amount keys, named in the
        /// plural LineItem form.
        /// </summary>
        static readonly string[] _qboMultiLineOnlyKeys =
        {
            "idQuickBooksOnline_LineItemAccountsFieldId",
            "idQuickBooksOnline_LineItemAmountsFieldId"
        };

        /// <summary>
        /// Twelve QuickBooks Desktop bill header keys. Several of them, such as MemoFieldId and
        /// TermsFieldId, also appear in the multi-line header array below.
        /// </summary>
        static readonly string[] _qbdBillHeaderFieldKeys =
        {
            "idQuickBooksDesktop_VendorNameFieldId",
            "idQuickBooksDesktop_AccountFieldId",
            "idQuickBooksDesktop_TotalAmountFieldId",
            "idQuickBooksDesktop_BillNumberFieldId",
            "idQuickBooksDesktop_BillDateFieldId",
            "idQuickBooksDesktop_DueDateFieldId",
            "idQuickBooksDesktop_TermsFieldId",
            "idQuickBooksDesktop_DescriptionFieldId",
            "idQuickBooksDesktop_ClassReferenceFieldId",
            "idQuickBooksDesktop_CustomerReferenceFieldId",
            "idQuickBooksDesktop_SalesTaxCodeReferenceFieldId",
            "idQuickBooksDesktop_MemoFieldId"
        };

        /// <summary>
        /// Eight item-line keys for a single-line bill. The same names, with LineItem inserted
        /// after ItemLine_, make up the multi-line item-line array.
        /// </summary>
        static readonly string[] _qbdBillItemLineFieldKeys =
        {
            "idQuickBooksDesktop_ItemLine_ItemReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_QuantityFieldId",
            "idQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId",
            "idQuickBooksDesktop_ItemLine_CostFieldId",
            "idQuickBooksDesktop_ItemLine_AmountFieldId",
            "idQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId"
        };

        /// <summary>
        /// Also twelve keys. It matches the bill header except that Account, TotalAmount,
        /// Description, ClassReference and CustomerReference are replaced by their LineItem plural
        /// forms.
        /// </summary>
        static readonly string[] _qbdMultiLineBillHeaderFieldKeys =
        {
            "idQuickBooksDesktop_VendorNameFieldId",
            "idQuickBooksDesktop_LineItemAccountsFieldId",
            "idQuickBooksDesktop_LineItemAmountsFieldId",
            "idQuickBooksDesktop_BillNumberFieldId",
            "idQuickBooksDesktop_BillDateFieldId",
            "idQuickBooksDesktop_DueDateFieldId",
            "idQuickBooksDesktop_TermsFieldId",
            "idQuickBooksDesktop_SalesTaxCodeReferenceFieldId",
            "idQuickBooksDesktop_LineItemDescriptionsFieldId",
            "idQuickBooksDesktop_LineItemClassReferencesFieldId",
            "idQuickBooksDesktop_LineItemCustomerReferencesFieldId",
            "idQuickBooksDesktop_MemoFieldId"
        };

        /// <summary>
        /// Multi-line counterparts of the bill item-line keys, in the same order.
        /// </summary>
        static readonly string[] _qbdMultiLineBillItemLineFieldKeys =
        {
            "idQuickBooksDesktop_ItemLine_LineItemItemReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemInventorySiteReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemInventorySiteLocationReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemQuantityFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemUnitOfMeasureFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemCostFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemAmountFieldId",
            "idQuickBooksDesktop_ItemLine_LineItemOverrideItemAccountReferenceFieldId"
        };

        /// <summary>
        /// QuickBooks Desktop check keys. ItemLine_AmountFieldId is listed here rather than in the
        /// check item-line array, and it also appears among the bill item-line keys.
        /// </summary>
        static readonly string[] _qbdCheckSharedFieldKeys =
        {
            "idQuickBooksDesktop_BankAccountNameFieldId",
            "idQuickBooksDesktop_AccountNameFieldId",
            "idQuickBooksDesktop_PayeeEntityNameFieldId",
            "idQuickBooksDesktop_CheckNumberFieldId",
            "idQuickBooksDesktop_CheckDateFieldId",
            "idQuickBooksDesktop_ExpenseMemoFieldId",
            "idQuickBooksDesktop_MemoFieldId",
            "idQuickBooksDesktop_DescriptionFieldId",
            "idQuickBooksDesktop_ClassReferenceFieldId",
            "idQuickBooksDesktop_CustomerReferenceFieldId",
            "idQuickBooksDesktop_SalesTaxCodeReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_AmountFieldId"
        };

        /// <summary>
        /// Seven of the eight bill item-line keys, all except Amount, in a different order from the
        /// bill array.
        /// </summary>
        static readonly string[] _qbdCheckItemLineFieldKeys =
        {
            "idQuickBooksDesktop_ItemLine_ItemReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId",
            "idQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId",
            "idQuickBooksDesktop_ItemLine_QuantityFieldId",
            "idQuickBooksDesktop_ItemLine_CostFieldId"
        };

        /// <summary>
        /// Sage50 Canada line keys in three runs: JournalEntryAccount, InvoiceTrackingLine, then
        /// InventoryTrackingLine.
        /// </summary>
        static readonly string[] _sage50CanadaLineItemFieldKeys =
        {
            "idSage50CanadaJournalEntryAccount_AmountFieldId",
            "idSage50CanadaJournalEntryAccount_AcctIdFieldId",
            "idSage50CanadaJournalEntryAccount_JEntIdFieldId",
            "idSage50CanadaJournalEntryAccount_CompIdFieldId",
            "idSage50CanadaJournalEntryAccount_TarifCdFieldId",
            "idSage50CanadaJournalEntryAccount_AmountForFieldId",
            "idSage50CanadaJournalEntryAccount_LineNumFieldId",
            "idSage50CanadaJournalEntryAccount_CommentFieldId",
            "idSage50CanadaInvoiceTrackingLine_LineNumFieldId",
            "idSage50CanadaInvoiceTrackingLine_ItemFieldId",
            "idSage50CanadaInvoiceTrackingLine_UnitsFieldId",
            "idSage50CanadaInvoiceTrackingLine_UnitTypeFieldId",
            "idSage50CanadaInvoiceTrackingLine_DescFieldId",
            "idSage50CanadaInvoiceTrackingLine_OrderedFieldId",
            "idSage50CanadaInvoiceTrackingLine_RemainingFieldId",
            "idSage50CanadaInvoiceTrackingLine_PriceFieldId",
            "idSage50CanadaInvoiceTrackingLine_DutyPerFieldId",
            "idSage50CanadaInvoiceTrackingLine_DutyAmountFieldId",
            "idSage50CanadaInvoiceTrackingLine_TaxCodeFieldId",
            "idSage50CanadaInvoiceTrackingLine_BasePriceFieldId",
            "idSage50CanadaInvoiceTrackingLine_LineDiscFieldId",
            "idSage50CanadaInvoiceTrackingLine_VendorRelFieldId",
            "idSage50CanadaInvoiceTrackingLine_LineFromFieldId",
            "idSage50CanadaInvoiceTrackingLine_DOQtyFieldId",
            "idSage50CanadaInventoryTrackingLine_LineNumFieldId",
            "idSage50CanadaInventoryTrackingLine_SourceFieldId",
            "idSage50CanadaInventoryTrackingLine_InventIdFieldId",
            "idSage50CanadaInventoryTrackingLine_AcctIdFieldId",
            "idSage50CanadaInventoryTrackingLine_QtyFieldId",
            "idSage50CanadaInventoryTrackingLine_PriceFieldId",
            "idSage50CanadaInventoryTrackingLine_AmtFieldId",
            "idSage50CanadaInventoryTrackingLine_CostFieldId",
            "idSage50CanadaInventoryTrackingLine_RevFieldId",
            "idSage50CanadaInventoryTrackingLine_AcctDptIdFieldId",
            "idSage50CanadaInventoryTrackingLine_InvLocIdFieldId",
            "idSage50CanadaInventoryTrackingLine_PrcListIdFieldId",
            "idSage50CanadaInventoryTrackingLine_BasePriceFieldId",
            "idSage50CanadaInventoryTrackingLine_LineDiscFieldId",
            "idSage50CanadaInventoryTrackingLine_OrgInvQtyFieldId",
            "idSage50CanadaInventoryTrackingLine_OrgInvAmtFieldId",
            "idSage50CanadaInventoryTrackingLine_TransFromFieldId"
        };

        /// <summary>
        /// Each key is the exact name of the type it maps to. The dictionary uses the default
        /// comparer, so lookups are case-sensitive. It has the same six keys as
        /// UserMenuTypeDisplayNames.
        /// </summary>
        static readonly Dictionary<string, Type> UserMenuTypes = new Dictionary<string, Type>
        {
            { "ActionDrawerActionSendAndRouteType",  typeof(ActionDrawerActionSendAndRouteType)  },
            { "ActionDrawerActionFolderBrowserType", typeof(ActionDrawerActionFolderBrowserType) },
            { "ActionDrawerActionMakeChangesType",   typeof(ActionDrawerActionMakeChangesType)   },
            { "ActionDrawerActionDoMoreType",        typeof(ActionDrawerActionDoMoreType)        },
            { "ActionDrawerActionApprovalQueueType", typeof(ActionDrawerActionApprovalQueueType) },
            { "ActionDrawerActionWorkQueueType",     typeof(ActionDrawerActionWorkQueueType)     },
        };

        /// <summary>
        /// Maps the same six type-name keys to display labels. A key added to one dictionary has no
        /// entry in the other until it is added there too.
        /// </summary>
        static readonly Dictionary<string, string> UserMenuTypeDisplayNames = new Dictionary<string, string>
        {
            { "ActionDrawerActionSendAndRouteType",  "Send & Route"   },
            { "ActionDrawerActionFolderBrowserType", "Folder Browser" },
            { "ActionDrawerActionMakeChangesType",   "Make Changes"   },
            { "ActionDrawerActionDoMoreType",        "Do More"        },
            { "ActionDrawerActionApprovalQueueType", "Approval Queue" },
            { "ActionDrawerActionWorkQueueType",     "Work Queue"     },
        };

        /// <summary>
        /// Resolves names from three dictionaries that callers fill in. A catalog name for a
        /// document type needs two hops: document type to catalog id, then catalog id to name.
        /// </summary>
        sealed class WorkflowScopeNames
        {
            public readonly Dictionary<Guid, string> DocTypeNameById = new Dictionary<Guid, string>();
            public readonly Dictionary<Guid, Guid> CatalogIdByDocType = new Dictionary<Guid, Guid>();
            public readonly Dictionary<Guid, string> CatalogNameById = new Dictionary<Guid, string>();
            /// <summary>
            /// Returns the stored name, or null when the id has not been added.
            /// </summary>
            public string DocTypeName(Guid docTypeId)
            {
                string n;
                return DocTypeNameById.TryGetValue(docTypeId, out n) ? n : null;
            }
            /// <summary>
            /// Both lookups must succeed. If a document type maps to a catalog id that
            /// CatalogNameById lacks, the result is null. Because &amp;&amp; short-circuits, the
            /// name lookup is skipped when the first lookup fails.
            /// </summary>
            public string CatalogNameForDocType(Guid docTypeId)
            {
                Guid catalogId;
                string n;
                if (CatalogIdByDocType.TryGetValue(docTypeId, out catalogId) &&
                    CatalogNameById.TryGetValue(catalogId, out n))
                    return n;
                return null;
            }
            /// <summary>
            /// Direct catalog lookup that returns null on a miss, without going through a document
            /// type.
            /// </summary>
            public string CatalogName(Guid catalogId)
            {
                string n;
                return CatalogNameById.TryGetValue(catalogId, out n) ? n : null;
            }
        }

        /// <summary>
        /// Name starts as null, while DetailsHtml and DetailsTooltip start as empty strings.
        /// </summary>
        sealed class PrimaryTriggerInfo
        {
            public string Name;
            public string DetailsHtml = "";
            public string DetailsTooltip = "";
        }

        /// <summary>
        /// Value type for IntegrationTypeMetadataMap, with two settable string properties.
        /// </summary>
        class IntegrationTypeMetadata
        {
            public string Category { get; set; }
            public string Icon { get; set; }
        }

        /// <summary>
        /// Pairs a success flag with a message. The two factory methods below create it.
        /// </summary>
        class IntegrationTestResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }

            /// <summary>
            /// Builds a result with Success set to true and the given message, stored as passed,
            /// including null.
            /// </summary>
            public static IntegrationTestResult Ok(string message)
                => new IntegrationTestResult { Success = true, Message = message };

            /// <summary>
            /// Builds a result with Success set to false and the given message, stored as passed.
            /// </summary>
            public static IntegrationTestResult Fail(string message)
                => new IntegrationTestResult { Success = false, Message = message };
        }
    }
}
