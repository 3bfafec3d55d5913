/*
 * Private helpers and two read-only lookup endpoints for workflow setup in the admin API. The
 * helpers adjust a WorkflowAction or WorkflowTrigger from its posted settings dictionary. One
 * forces the Global flag for messaging actions whose template is global, two rebuild user and
 * group child rows, and one works out the order in which an action's settings keys are listed.
 * Both GET endpoints run HasWorkflowLookupAccess first, then answer with a Success payload, or log
 * any exception and return a fixed error code. The helpers keep no state of their own; child rows
 * they add are not saved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Sets action.Global to true when the action is one of the three messaging types (matched
        /// case-insensitively), carries a template id, and that template loads with a Scope equal
        /// to "Global" in any casing. It never sets Global to false, so a posted true stays true
        /// even when the template is not global or fails to load.
        /// </summary>
        void ApplyGlobalStateByMessageType(WorkflowAction action)
        {
            // Only for messaging actions
            var MessageActionTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "EmailSend",
                "MessageSend",
                "FaxSend"
            };

            // A null Type becomes the empty string, which is not in the set, so such actions
            // return unchanged.
            if (!MessageActionTypes.Contains(action.Type ?? ""))
                return;

            // Without a template id there is nothing to look up, so the flag is left as posted.
            if (!action.MessageTemplateId.HasValue)
                return;

            var tpl = new MessageTemplate();
            // When LoadByPrimaryKey reports false, the && short-circuits and Scope is never read,
            // leaving Global as posted.
            if (tpl.LoadByPrimaryKey(action.MessageTemplateId.Value) &&
                string.Equals(tpl.Scope, "Global", StringComparison.OrdinalIgnoreCase))
            {
                // Frontend should still send Global = true, but we enforce it here for safety
                action.Global = true;
            }
        }

        /// <summary>
        /// Returns the settings keys to show for an action, with canonical keys first. actionType
        /// selects a fixed key list, matched case-sensitively by the switch. Each listed key is
        /// kept only if settings contains it, it does not end in "_attributes", and entityKeys does
        /// not hold it. Other keys are appended, in settings' enumeration order, only when no case
        /// matched or actionType contains an underscore. Example: "EmailSend" with keys
        /// idAttachmentType, idMessageTemplateScopeType and Extra yields
        /// [idMessageTemplateScopeType, idAttachmentType], and Extra is dropped.
        /// </summary>
        private List<string> GetCanonicalActionSettingsOrder(
            string actionType,
            Dictionary<string, object> settings,
            HashSet<string> entityKeys)
        {
            // Stays null for any action type the switch does not name, and that null is what makes
            // the method return every eligible key in settings order.
            List<string> order = null;

            switch (actionType)
            {
                // The three messaging types share one list; they are the same three names
                // ApplyGlobalStateByMessageType checks.
                case "EmailSend":
                case "MessageSend":
                case "FaxSend":
                    order = new List<string>
                    {
                        "idMessageTemplateScopeType",
                        "idAttachmentType"
                    };
                    break;

                case "ContentExport":
                    order = new List<string>
                    {
                        "idXmlSchema"
                    };
                    break;

                case "UpdateFieldValue":
                case "UpdateCodingQueueFieldValue":
                    order = new List<string>
                    {
                        "idDocTypeFieldValue"
                    };
                    break;

                case "CombineGlobalFieldValues":
                    order = new List<string>
                    {
                        "idSeparatorCharacterType",
                        "idSeparatorCharacter"
                    };
                    break;

                case "CreateFieldNameAndValueSummary":
                    order = new List<string>
                    {
                        "idDocTypeFieldsSelected",
                        "idSeparatorCharacterType",
                        "idSeparatorCharacter"
                    };
                    break;

                case "FieldSummation":
                    order = new List<string>
                    {
                        "idDocTypeFieldsSelected"
                    };
                    break;

                case "ExternalApplicationRun":
                    order = new List<string>
                    {
                        "idExternalApplicationScopeType"
                    };
                    break;

                case "ApprovalProcessStart":
                    order = new List<string>
                    {
                        "idAPGroupEvaluationType"
                    };
                    break;

                case "ApprovalProcessPriorityChange":
                    order = new List<string>
                    {
                        "idApprovalProcessPriority"
                    };
                    break;

                case "ApprovalProcessStageChange":
                    order = new List<string>
                    {
                        "idApprovalProcessStageChangeType"
                    };
                    break;

                case "WorkQueueAssign":
                    order = new List<string>
                    {
                        "idUserGroupEvaluationType",
                        "idUserGroupSourceId",
                        "idWorkQueueExpirationType",
                        "idWorkQueueExpirationMultiplier",
                        "idWorkQueueExpirationInterval"
                    };
                    break;

                case "WorkQueueRemove":
                    order = new List<string>
                    {
                        "idUserGroupEvaluationType",
                        "idUserGroupSourceId"
                    };
                    break;

                // An empty list rather than null. None of these four names contains an underscore,
                // so the leftover pass never runs and the result is always empty for them, whereas
                // an unlisted type would get every eligible key.
                case "MergeFieldValues":
                case "CalculateFieldValueRange":
                case "UpdateDateFieldValueWithToday":
                case "MergeSharedFields":
                    order = new List<string>();
                    break;

                case "MergePacketFieldValues":
                    order = new List<string>
                    {
                        "idCreateFieldUpdateTriggers"
                    };
                    break;

                case "ContentShare":
                    order = new List<string>
                    {
                        "idWorkQueueExpirationType",
                        "idWorkQueueExpirationMultiplier",
                        "idWorkQueueExpirationInterval"
                    };
                    break;

                case "ContentGenerateCaptureJobXml":
                    order = new List<string>
                    {
                        "idSeparatorCharacterType"
                    };
                    break;

                // For this and the other underscore-named types below, keys present in settings
                // but absent from the list are still appended after it, so the list only fixes
                // which keys come first.
                case "QuickBooksOnline_ExportAccountBasedBill":
                    order = new List<string>
                    {
                        "idQuickBooksOnline_VendorNameFieldId",
                        "idQuickBooksOnline_LineItemTypeFieldId",
                        "idQuickBooksOnline_AccountFieldType",
                        "idQuickBooksOnline_AccountFieldId",
                        "idQuickBooksOnline_TotalAmountFieldId",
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
                        "idQuickBooksOnline_DescriptionFieldId",
                        "idQuickBooksOnline_MemoFieldId"
                    };
                    break;

                case "QuickBooksOnline_ExportMultiLineAccountBasedBill":
                    order = new List<string>
                    {
                        "idQuickBooksOnline_VendorNameFieldId",
                        "idQuickBooksOnline_LineItemTypeFieldId",
                        "idQuickBooksOnline_AccountFieldType",
                        "idQuickBooksOnline_LineItemAccountsFieldId",
                        "idQuickBooksOnline_LineItemAmountsFieldId",
                        "idQuickBooksOnline_LineItemProductsFieldId",
                        "idQuickBooksOnline_LineItemQuantityFieldId",
                        "idQuickBooksOnline_LineItemRateFieldId",
                        "idQuickBooksOnline_LineItemMarkupFieldId",
                        "idQuickBooksOnline_LineItemSalesAmountFieldId",
                        "idQuickBooksOnline_LineItemCustomerFieldId",
                        "idQuickBooksOnline_BillNumberFieldId",
                        "idQuickBooksOnline_BillDateFieldId",
                        "idQuickBooksOnline_DueDateFieldId",
                        "idQuickBooksOnline_TermsFieldId",
                        "idQuickBooksOnline_LineItemDescriptionsFieldId",
                        "idQuickBooksOnline_MemoFieldId"
                    };
                    break;

                case "QuickBooksDesktop_ExportAccountBasedBill":
                    order = new List<string>
                    {
                        "idQuickBooksDesktop_ExportTabId",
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
                        "idQuickBooksDesktop_MemoFieldId",
                        "idQuickBooksDesktop_ItemLine_ItemReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_SerialLotNumberFieldId",
                        "idQuickBooksDesktop_ItemLine_QuantityFieldId",
                        "idQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId",
                        "idQuickBooksDesktop_ItemLine_CostFieldId",
                        "idQuickBooksDesktop_ItemLine_AmountFieldId",
                        "idQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_LinkToTransactionFieldId",
                        "idQuickBooksDesktop_ExportStatusFieldId"
                    };
                    break;

                case "QuickBooksDesktop_ExportMultiLineAccountBasedBill":
                    order = new List<string>
                    {
                        "idQuickBooksDesktop_ExportTabId",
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
                        "idQuickBooksDesktop_MemoFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemItemReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemInventorySiteReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemInventorySiteLocationReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemQuantityFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemUnitOfMeasureFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemCostFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemAmountFieldId",
                        "idQuickBooksDesktop_ItemLine_LineItemOverrideItemAccountReferenceFieldId",
                        "idQuickBooksDesktop_ExportStatusFieldId"
                    };
                    break;

                // The single-line and multi-line check exports share one list.
                case "QuickBooksDesktop_ExportAccountBasedCheck":
                case "QuickBooksDesktop_ExportMultiLineAccountBasedCheck":
                    order = new List<string>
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
                        "idQuickBooksDesktop_ItemLine_ItemReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_InventorySiteReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_InventorySiteLocationReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_OverrideItemAccountReferenceFieldId",
                        "idQuickBooksDesktop_ItemLine_UnitOfMeasureFieldId",
                        "idQuickBooksDesktop_ItemLine_QuantityFieldId",
                        "idQuickBooksDesktop_ItemLine_CostFieldId",
                        "idQuickBooksDesktop_ItemLine_AmountFieldId",
                        "idQuickBooksDesktop_ExportStatusFieldId",
                        "idQuickBooksDesktop_ExportTabId"
                    };
                    break;

                // Header keys are followed by line-item keys from the class's Sage 50 key
                // collections. They are copied into a new list, so AddRange extends only this
                // local list.
                case "Sage50_ExportAccountBasedBill":
                    order = new List<string>(_sage50HeaderFieldKeys);
                    order.AddRange(_sage50LineItemFieldKeys);
                    break;

                // Only header keys are fixed here; any line-item keys in settings still follow as
                // leftovers because the type name contains an underscore.
                case "Sage50_ExportMultiLineAccountBasedBill":
                    order = new List<string>(_sage50HeaderFieldKeys);
                    break;

                case "Sage50Canada_ExportAccountBasedBill":
                    // Capacity is preset to the combined array length. The two arrays are then
                    // interleaved in six runs: header[0..14], line[0..7], header[15..40],
                    // line[8..23], header[41..], line[24..]. Example: with 50 header and 30 line
                    // keys the runs hold 15, 8, 26, 16, 9 and 6 keys, 80 in all. Shorter arrays
                    // just give shorter or empty runs, since Take and Skip do not throw past the
                    // end.
                    order = new List<string>(_sage50CanadaHeaderFieldKeys.Length + _sage50CanadaLineItemFieldKeys.Length);
                    order.AddRange(_sage50CanadaHeaderFieldKeys.Take(15));
                    order.AddRange(_sage50CanadaLineItemFieldKeys.Take(8));
                    order.AddRange(_sage50CanadaHeaderFieldKeys.Skip(15).Take(26));
                    order.AddRange(_sage50CanadaLineItemFieldKeys.Skip(8).Take(16));
                    order.AddRange(_sage50CanadaHeaderFieldKeys.Skip(41));
                    order.AddRange(_sage50CanadaLineItemFieldKeys.Skip(24));
                    break;

                // As in the Sage 50 multi-line case, only header keys are fixed, and line-item
                // keys arrive through the leftover pass.
                case "Sage50Canada_ExportMultiLineAccountBasedBill":
                    order = new List<string>(_sage50CanadaHeaderFieldKeys);
                    break;

                // Five fixed setup keys come first, then the field-mapping keys taken from
                // settings itself, so this list depends on what was posted.
                case "Workday_ExportMultiLineAccountBasedObject":
                case "Workday_ExportAccountBasedObject":
                    order = new List<string>
                    {
                        "idWorkday_XmlVersion",
                        "idAttachmentType",
                        "idWorkday_ServiceTypeId",
                        "idWorkday_ServiceId",
                        "idWorkday_ServiceOperationId"
                    };
                    // Header fields (idWorkday_XxxFieldId) then line-item fields (idWorkday_Line_XxxFieldId)
                    var wdFieldKeys = settings.Keys
                        .Where(k => k.StartsWith("idWorkday_") && k.EndsWith("FieldId") && k != "idWorkday_IntegrationApplicationId" && k != "idWorkday_ServiceTypeId")
                        .ToList();
                    // Keys containing "_Line_" count as line-item fields. Each group keeps
                    // settings' enumeration order, so header mappings precede line mappings
                    // whatever order they were posted in.
                    var wdHeaderFieldKeys = wdFieldKeys.Where(k => !k.Contains("_Line_")).ToList();
                    var wdLineFieldKeys = wdFieldKeys.Where(k => k.Contains("_Line_")).ToList();
                    order.AddRange(wdHeaderFieldKeys);
                    order.AddRange(wdLineFieldKeys);
                    break;

                case "Epicor_ExportMultiLineAccountBasedObject":
                    // The canonical order is the Item1 of each entry
                    // GetEpicorMultiLineCanonicalMetadata returns, in the order it returns them.
                    order = GetEpicorMultiLineCanonicalMetadata().Select(m => m.Item1).ToList();
                    break;

                // Listed keys come first in this grouped order; any other keys in settings follow
                // because the name contains an underscore.
                case "MDCRM_ExportActivity":
                    order = new List<string>
                    {
                        "idMDCRM_AddressFieldId",
                        "idMDCRM_ToFieldId",
                        "idMDCRM_FromFieldId",
                        "idMDCRM_CcFieldId",
                        "idMDCRM_BccFieldId",
                        "idMDCRM_CategoryFieldId",
                        "idMDCRM_DescriptionFieldId",
                        "idMDCRM_SubcategoryFieldId",
                        "idMDCRM_LogicalNameFieldId",
                        "idMDCRM_SubjectFieldId",

                        "idMDCRM_ActualDurationMinutesFieldId",
                        "idMDCRM_TimeZoneRuleVersionNumberFieldId",
                        "idMDCRM_UTCConversionTimeZoneCodeFieldId",

                        "idMDCRM_ActualEndFieldId",
                        "idMDCRM_ActualStartFieldId",
                        "idMDCRM_OverriddenCreatedOnFieldId",
                        "idMDCRM_ScheduledEndFieldId",
                        "idMDCRM_ScheduledStartFieldId",

                        "idMDCRM_ActivityIdFieldId",
                        "idMDCRM_IdFieldId",

                        "idMDCRM_SubscriptionIdFieldId",
                        "idMDCRM_StageIdFieldId",
                        "idMDCRM_ProcessIdFieldId",

                        "idMDCRM_FirstNameFieldId",
                        "idMDCRM_LastNameFieldId",
                        "idMDCRM_MiddleNameFieldId"
                    };
                    break;
            }

            // Build resulting list: canonical (if any), then everything else
            var result = new List<string>();
            // Case-insensitive, so a settings key that differs from an emitted canonical key only
            // in casing is not appended a second time by the leftover pass.
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (order != null)
            {
                // The spelling from the canonical list, not from settings, is what goes into the
                // result; the two differ only if settings matches keys case-insensitively.
                foreach (var key in order)
                {
                    // Only include keys that exist, are not "_attributes" junk, and are not entity-collection keys
                    if (settings.ContainsKey(key) &&
                        !key.EndsWith("_attributes") &&
                        !entityKeys.Contains(key))
                    {
                        // Recording the key here is what lets the leftover pass below skip it.
                        result.Add(key);
                        added.Add(key);
                    }
                }
            }

            // Any remaining keys that weren't explicitly ordered:
            // - If there was no canonical order at all (generic case), or
            // - If the action type uses underscore-delimited labels (our back-end parsed types),
            //   these leftover keys are typically line-item or summation fields that the UI
            //   would group as "Line Item Fields". In that case, append the rest after the
            //   canonical ones, preserving the original JSON order from settings.
            bool looksLikeUnderscoreDelimitedType = actionType.Contains("_");
            // Example: "WorkQueueRemove" returns at most its two listed keys, while
            // "QuickBooksOnline_ExportAccountBasedBill" returns its listed keys followed by every
            // other eligible key in settings.
            if (order == null || looksLikeUnderscoreDelimitedType)
            {
                foreach (var kvp in settings)
                {
                    // Same three filters as the canonical pass, plus the check that the key was
                    // not already emitted.
                    if (!added.Contains(kvp.Key) &&
                        !kvp.Key.EndsWith("_attributes") &&
                        !entityKeys.Contains(kvp.Key))
                    {
                        result.Add(kvp.Key);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the action's user and/or group child rows from the posted settings, but only
        /// when IdUserGroupEvaluationType is present. Key lookup ignores case, yet the evaluation
        /// type value is compared case-sensitively. "SelectedUsers" touches users, "SelectedGroups"
        /// touches groups and "SelectedUsersAndGroups" touches both; any other value leaves
        /// existing rows alone. For a saved action the old rows are deleted and that deletion is
        /// saved at once, while the new rows are only added to the collection.
        /// </summary>
        private void ApplyActionUserGroupSelections(WorkflowAction action, Dictionary<string, object> settingsRaw)
        {
            if (settingsRaw == null)
                return;

            // The OrdinalIgnoreCase copy lets "idUserIdsSelected" and "IdUserIdsSelected" both
            // match. The constructor throws ArgumentException if settingsRaw holds two keys that
            // differ only in case.
            var s = new Dictionary<string, object>(settingsRaw, StringComparer.OrdinalIgnoreCase);

            // Only handle this when the keys are present
            if (!s.ContainsKey("IdUserGroupEvaluationType"))
                return;

            // A null value becomes the empty string, which matches no mode, so nothing below
            // changes.
            string evalType = s.TryGetValue("IdUserGroupEvaluationType", out var evalObj)
                ? (evalObj?.ToString() ?? "")
                : "";

            // Parse arrays safely
            List<Guid> userIds = new List<Guid>();
            object usersObj;
            // The value's ToString is split on commas. Blank entries are dropped, each piece is
            // trimmed, and pieces that are not valid GUIDs are skipped silently. Example: "x,
            // <guid>, ," yields a single id.
            if (s.TryGetValue("IdUserIdsSelected", out usersObj) && usersObj != null)
            {
                foreach (var part in usersObj.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Guid id;
                    if (Guid.TryParse(part.Trim(), out id))
                        userIds.Add(id);
                }
            }

            // Group ids are parsed by the same rules as user ids.
            List<Guid> groupIds = new List<Guid>();
            object groupsObj;
            if (s.TryGetValue("IdGroupIdsSelected", out groupsObj) && groupsObj != null)
            {
                foreach (var part in groupsObj.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Guid id;
                    if (Guid.TryParse(part.Trim(), out id))
                        groupIds.Add(id);
                }
            }

            // ---- USERS ----
            bool isUsersMode = (evalType == "SelectedUsers" || evalType == "SelectedUsersAndGroups");
            // An empty or wholly unparseable id list still clears a saved action's users and adds
            // none.
            if (isUsersMode)
            {
                var users = action.WorkflowActionUserCollectionByWorkflowActionId;

                // A new action has no stored rows, so deletion is skipped. For an existing action
                // this Save runs before any row is added, so the removals are persisted even if
                // the caller never saves the additions.
                if (!action.IsNew)
                {
                    users.MarkAllAsDeleted();
                    users.Save();
                }

                foreach (var uid in userIds)
                {
                    // Each parsed id becomes one new row; duplicate ids in the posted list give
                    // duplicate rows.
                    var u = users.AddNew();
                    u.UserId = uid;
                }
            }

            // ---- GROUPS ----
            bool isGroupsMode = (evalType == "SelectedGroups" || evalType == "SelectedUsersAndGroups");
            // Checked independently of the users block, so "SelectedUsersAndGroups" runs both
            // replacements in turn.
            if (isGroupsMode)
            {
                var groups = action.WorkflowActionGroupCollectionByWorkflowActionId;

                if (!action.IsNew)
                {
                    groups.MarkAllAsDeleted();
                    groups.Save();
                }

                foreach (var gid in groupIds)
                {
                    var g = groups.AddNew();
                    g.GroupId = gid;
                }
            }
        }

        /// <summary>
        /// Applies the same parsing, mode and replacement rules as ApplyActionUserGroupSelections
        /// to the trigger's user and group collections instead of an action's.
        /// </summary>
        private void ApplyTriggerUserGroupSelections(WorkflowTrigger trigger, Dictionary<string, object> settingsRaw)
        {
            if (settingsRaw == null)
                return;

            // Case-insensitive copy, with the same duplicate-key exception as in the action
            // variant.
            var s = new Dictionary<string, object>(settingsRaw, StringComparer.OrdinalIgnoreCase);
            if (!s.ContainsKey("IdUserGroupEvaluationType"))
                return;

            string evalType = s.TryGetValue("IdUserGroupEvaluationType", out var evalObj)
                ? (evalObj?.ToString() ?? "")
                : "";

            List<Guid> userIds = new List<Guid>();
            object usersObj;
            if (s.TryGetValue("IdUserIdsSelected", out usersObj) && usersObj != null)
            {
                foreach (var part in usersObj.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Guid id;
                    if (Guid.TryParse(part.Trim(), out id))
                        userIds.Add(id);
                }
            }

            List<Guid> groupIds = new List<Guid>();
            object groupsObj;
            if (s.TryGetValue("IdGroupIdsSelected", out groupsObj) && groupsObj != null)
            {
                foreach (var part in groupsObj.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Guid id;
                    if (Guid.TryParse(part.Trim(), out id))
                        groupIds.Add(id);
                }
            }

            bool isUsersMode = (evalType == "SelectedUsers" || evalType == "SelectedUsersAndGroups");
            if (isUsersMode)
            {
                var users = trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId;
                // Stored rows of an existing trigger are deleted and saved before the new ones are
                // added; a new trigger skips this.
                if (!trigger.IsNew)
                {
                    users.MarkAllAsDeleted();
                    users.Save();
                }

                foreach (var uid in userIds)
                {
                    var u = users.AddNew();
                    u.UserId = uid;
                }
            }

            bool isGroupsMode = (evalType == "SelectedGroups" || evalType == "SelectedUsersAndGroups");
            if (isGroupsMode)
            {
                var groups = trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId;
                // Same ordering for groups: the persisted deletion comes first, then unsaved
                // additions.
                if (!trigger.IsNew)
                {
                    groups.MarkAllAsDeleted();
                    groups.Save();
                }

                foreach (var gid in groupIds)
                {
                    var g = groups.AddNew();
                    g.GroupId = gid;
                }
            }
        }

        /// <summary>
        /// Delegates to the shared <see cref="WorkflowAbstractDetailsBuilder"/>.
        /// </summary>
        private static void BuildAbstractDetailsHtml(
            Dictionary<string, string> details,
            int abstractMaxLength,
            out string detailsHtml,
            out string detailsTooltip,
            Func<Dictionary<string, string>, string> getTooltip)
        {
            WorkflowAbstractDetailsBuilder.Build(
                details, abstractMaxLength, out detailsHtml, out detailsTooltip, getTooltip);
        }
        
        /// <summary>
        /// Checks if the current user has permission to access WorkflowAction data for dropdown lookups.
        /// Administrators and WorkflowAdministrators have access.
        /// Returns true if access is allowed, or sets accessDeniedResult and returns false.
        /// </summary>
        private bool HasWorkflowLookupAccess(out IHttpActionResult accessDeniedResult)
        {
            // Assigned first because an out parameter must be set on every path; it stays null
            // when access is granted.
            accessDeniedResult = null;

            User user = GetCurrentUser();
            if (user == null)
            {
                // With no current user the Unauthorized result is returned. This check must come
                // first, because the permission lookup below reads user.Id.
                accessDeniedResult = UnauthorizedError("Unauthorized");
                return false;
            }

            // Administrators bypass the permission check
            if (!user.IsAdministrator())
            {
                // A non-administrator passes only with the Workflow admin permission.
                // user.Id.Value throws if Id is null.
                if (!AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    new[]
                    {
                        AdminPermission.PermissionType.Workflow
                    }))
                {
                    // A signed-in user without the permission gets the Forbidden result rather
                    // than Unauthorized.
                    accessDeniedResult = ForbiddenError("Access denied");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reports whether a server URL is available for workflow use: either an overriding
        /// ServerURL in the notification settings, or else ServerInfo's WebServerSchemeAndServer.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/server-url-configured")]
        public IHttpActionResult GetServerUrlConfigured()
        {
            try
            {
                IHttpActionResult accessDeniedResult;
                // The access result is returned as it is, so callers see the Unauthorized or
                // Forbidden response rather than the generic error.
                if (!HasWorkflowLookupAccess(out accessDeniedResult))
                    return accessDeniedResult;

                var notificationSettings = new NotificationSettings();
                var serverInfo = new ServerInfo();

                bool isConfigured = false;

                // Example: OverrideServerURL true with an empty ServerURL does not count on its
                // own, but a non-empty WebServerSchemeAndServer still makes the answer true.
                if (notificationSettings.OverrideServerURL && !string.IsNullOrEmpty(notificationSettings.ServerURL))
                {
                    isConfigured = true;
                }
                else if (!string.IsNullOrEmpty(serverInfo.WebServerSchemeAndServer))
                {
                    isConfigured = true;
                }

                return Success(new { isConfigured = isConfigured });
            }
            catch (Exception ex)
            {
                // Any exception, including one from the access check or from loading the settings
                // objects, is logged and reported with the SERVER_URL_CHECK_ERROR code and its
                // generic message.
                LogException(ex);
                return Error("SERVER_URL_CHECK_ERROR", ErrorCodes.GenericMessageFor("SERVER_URL_CHECK_ERROR"));
            }
        }

        /// <summary>
        /// Lists the users that may be picked as the starter of an approval process. Only a
        /// starting member with Single group routing allows picking. In that case every user of the
        /// member's group is returned as a Key/Value pair and isMultipleUserSelection is true. In
        /// every other case the flag is false and users is empty.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/approval-process-start-users")]
        public IHttpActionResult GetApprovalProcessStartUsers(string approvalProcessId)
        {
            try
            {
                IHttpActionResult accessDeniedResult;
                if (!HasWorkflowLookupAccess(out accessDeniedResult))
                    return accessDeniedResult;

                Guid apId;
                // A missing or non-GUID id is not an error; it gets the same empty, non-selectable
                // answer as a process without a starting member.
                if (string.IsNullOrEmpty(approvalProcessId) || !Guid.TryParse(approvalProcessId, out apId))
                    return Success(new { isMultipleUserSelection = false, users = new object[0] });

                var member = new ApprovalProcessMember();
                if (!member.LoadStartingMemberByApprovalProcess(apId))
                    return Success(new { isMultipleUserSelection = false, users = new object[0] });

                // Only Single routing continues; every other routing type returns the empty
                // answer.
                if (member.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                    return Success(new { isMultipleUserSelection = false, users = new object[0] });

                var users = new List<object>();
                // With no group, or a group whose users fail to load, the answer still has
                // isMultipleUserSelection true but an empty users list.
                if (member.GroupId.HasValue)
                {
                    var userCollection = new UserCollection();
                    if (userCollection.LoadCustom(member.GroupId.Value))
                    {
                        foreach (var u in userCollection)
                        {
                            // C# treats a null name part as empty, and Trim removes the padding
                            // space when one part is missing. Example: FirstName "A" and LastName
                            // null give "A", so the label is "A (" + DomainUserName + ")". When
                            // both parts are empty, the label is just DomainUserName.
                            string displayName = (u.FirstName + " " + u.LastName).Trim();
                            string label = !string.IsNullOrEmpty(displayName) 
                                ? displayName + " (" + u.DomainUserName + ")" 
                                : u.DomainUserName;
                            // Keys use the "N" format, 32 hex digits without hyphens or braces.
                            // Id.Value throws if a loaded user has no Id, which lands in the catch
                            // below.
                            users.Add(new { Key = u.Id.Value.ToString("N"), Value = label });
                        }
                    }
                }

                return Success(new { isMultipleUserSelection = true, users = users });
            }
            catch (Exception ex)
            {
                // Failures are logged and reported with the AP_START_USERS_ERROR code and its
                // generic message, not the exception text.
                LogException(ex);
                return Error("AP_START_USERS_ERROR", ErrorCodes.GenericMessageFor("AP_START_USERS_ERROR"));
            }
        }

    }
}
