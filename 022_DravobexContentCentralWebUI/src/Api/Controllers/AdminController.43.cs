/*
 * Builds, normalizes and compares the settings dictionary that describes a workflow action.
 * BuildActionSettings flattens an action's ActionDetails XML, its foreign-key columns and its
 * linked user and group rows into one string-keyed dictionary. InjectCanonicalDefaults then runs
 * three steps in order. It fills absent or empty keys with per-type defaults from
 * GetCanonicalDefaults, removes keys that belong to a sibling variant, and wraps bare GUIDs into
 * IntegrationFieldMapping XML for QuickBooks Desktop Check and Sage 50 Canada types. QuickBooks
 * Desktop choices depend on the ExportTab value already in the dictionary. ActionSettingsUnchanged
 * rebuilds the stored settings and compares them structurally with a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Newtonsoft.Json.Linq;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        // Helper: build the settings dictionary for a WorkflowAction. The algorithm:
        // 1. Parse action.Xml (ActionDetails element) and lowercase each element name first char
        // 2. Add each FK ID from dedicated columns (so hydrate-then-save won't clear them)
        // 3. Add M:M user/group IDs from child collections
        private System.Collections.Generic.Dictionary<string, object> BuildActionSettings(WorkflowAction action)
        {
            // Keys use the default case-sensitive comparer, and later assignments overwrite
            // earlier ones. For example, an <IdUser> element is stored as "idUser" and is then
            // replaced by the UserId column below whenever that column has a value.
            var settings = new System.Collections.Generic.Dictionary<string, object>();

            // Parse Xml and extract ActionDetails element
            if (!string.IsNullOrEmpty(action.Xml))
            {
                // If LoadXml throws, the catch below swallows it and execution continues to the
                // column and collection sections, so a malformed Xml value yields only those keys.
                try
                {
                    var xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(action.Xml);
                    var actionDetailsElement = xmlDoc.DocumentElement;

                    // The root name is compared case-sensitively. On a mismatch the method returns
                    // at once, which skips the foreign-key IDs and the user and group IDs as well,
                    // not only the XML entries.
                    if (actionDetailsElement == null || string.Compare(actionDetailsElement.Name, "ActionDetails", false) != 0)
                        return settings;

                    // Only direct children of the root become keys. Nested elements contribute
                    // only through their parent's InnerText.
                    foreach (System.Xml.XmlNode node in actionDetailsElement.ChildNodes)
                    {
                        // Text, whitespace and comment nodes are skipped, so only element children
                        // create keys.
                        if (node.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            // First char lowercased
                            var settingName = node.Name.Length > 0
                                ? char.ToLower(node.Name[0]) + node.Name.Substring(1)
                                : node.Name;
                            // InnerText joins all descendant text. If two children share a name,
                            // the second one's text overwrites the first under the same key.
                            settings[settingName] = node.InnerText;

                            // Capture attributes (e.g. dropdown values) under "<name>_attributes".
                            if (node.Attributes != null && node.Attributes.Count > 0)
                            {
                                // Attribute names keep their original case; only element names get
                                // their first character lowercased. The nested dictionary is
                                // stored as an object value alongside the string values.
                                var attrs = new System.Collections.Generic.Dictionary<string, string>();
                                foreach (System.Xml.XmlAttribute attr in node.Attributes)
                                {
                                    attrs[attr.Name] = attr.Value;
                                }
                                // For example, <Status value="3">Open</Status> yields "status" =
                                // "Open" and "status_attributes" = { value: "3" }.
                                settings[settingName + "_attributes"] = attrs;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Silently ignore XML parsing errors - will return partial settings
                }
            }

            // Add FK IDs from dedicated columns (so hydrate-then-save won't clear them)
            if (action.NewCatalogId.HasValue)
                settings["idNewCatalog"] = action.NewCatalogId.Value.ToString();
            // A column with no value leaves any same-named key taken from the XML untouched. A
            // column with a value replaces that key with the column's ToString() text.
            if (action.NewDocTypeId.HasValue)
                settings["idNewDocType"] = action.NewDocTypeId.Value.ToString();
            if (action.UserId.HasValue)
                settings["idUser"] = action.UserId.Value.ToString();
            if (action.ExportDataTemplateId.HasValue)
                settings["idExportData"] = action.ExportDataTemplateId.Value.ToString();
            if (action.PacketTemplateId.HasValue)
                settings["idPacketTemplate"] = action.PacketTemplateId.Value.ToString();
            if (action.ReportTemplateId.HasValue)
                settings["idReportTemplate"] = action.ReportTemplateId.Value.ToString();
            if (action.ExternalApplicationId.HasValue)
                settings["idExternalApplication"] = action.ExternalApplicationId.Value.ToString();
            if (action.DocumentFolderId.HasValue)
                settings["idDocumentFolder"] = action.DocumentFolderId.Value.ToString();
            if (action.ApprovalProcessGroupId.HasValue)
                settings["idApprovalProcessGroup"] = action.ApprovalProcessGroupId.Value.ToString();
            // The key name here differs from the column name. ActionSettingsUnchanged compares
            // settings by key, so renaming this key changes which requests count as unchanged.
            if (action.ApprovalProcessMemberId.HasValue)
                settings["idApprovalProcessStageChange"] = action.ApprovalProcessMemberId.Value.ToString();
            if (action.DocTypeFieldId2.HasValue)
                settings["idDocTypeField2"] = action.DocTypeFieldId2.Value.ToString();
            if (action.DocTypeFieldId3.HasValue)
                settings["idDocTypeField3"] = action.DocTypeFieldId3.Value.ToString();
            if (action.DocTypeFieldExternalLookupId.HasValue)
                settings["idDocTypeFieldExternalLookup"] = action.DocTypeFieldExternalLookupId.Value.ToString();
            if (action.IntegrationApplicationId.HasValue)
            {
                // Derive the integration-prefixed key from the action type.
                string prefixedKey = null;
                // A null Type becomes an empty string, which matches no prefix, so no integration
                // key is emitted for it.
                var actionType = action.Type ?? "";
                // This StartsWith overload is case-sensitive, unlike the OrdinalIgnoreCase
                // comparisons used elsewhere in this class. A type such as "quickbooksonline_X"
                // therefore gets no prefixed key.
                if (actionType.StartsWith("QuickBooksOnline_")) prefixedKey = "idQuickBooksOnline_IntegrationApplicationId";
                else if (actionType.StartsWith("QuickBooksDesktop_")) prefixedKey = "idQuickBooksDesktop_IntegrationApplicationId";
                else if (actionType.StartsWith("Sage50Canada_")) prefixedKey = "idSage50Canada_IntegrationApplicationId";
                else if (actionType.StartsWith("Sage50_")) prefixedKey = "idSage50_IntegrationApplicationId";
                else if (actionType.StartsWith("Workday_")) prefixedKey = "idWorkday_IntegrationApplicationId";
                else if (actionType.StartsWith("Epicor_")) prefixedKey = "idEpicor_IntegrationApplicationId";
                else if (actionType.StartsWith("MDCRM_")) prefixedKey = "idMDCRM_IntegrationApplicationId";

                // Action types outside these seven prefixes drop IntegrationApplicationId from the
                // settings entirely.
                if (prefixedKey != null)
                    settings[prefixedKey] = action.IntegrationApplicationId.Value.ToString();
            }

            // Add M:M User IDs and Group IDs from child collections
            try
            {
                // An exception while enumerating either collection is swallowed. If it occurs in
                // the group loop, the "idUserIdsSelected" key already written stays in place.
                var userIds = new System.Collections.Generic.List<string>();
                // Rows without a UserId are skipped. Duplicates are kept, and the IDs appear in
                // the order the collection yields them.
                foreach (WorkflowActionUser waUser in action.WorkflowActionUserCollectionByWorkflowActionId)
                {
                    if (waUser.UserId.HasValue)
                        userIds.Add(waUser.UserId.Value.ToString());
                }
                if (userIds.Count > 0)
                {
                    // For example, two linked users produce "guidA,guidB". When no users are
                    // linked, the key is left out rather than set to an empty string.
                    settings["idUserIdsSelected"] = string.Join(",", userIds);
                }

                var groupIds = new System.Collections.Generic.List<string>();
                // Group IDs follow the same rules as user IDs: rows with a null GroupId are
                // skipped, and duplicates are kept.
                foreach (WorkflowActionGroup waGroup in action.WorkflowActionGroupCollectionByWorkflowActionId)
                {
                    if (waGroup.GroupId.HasValue)
                        groupIds.Add(waGroup.GroupId.Value.ToString());
                }
                if (groupIds.Count > 0)
                {
                    // As with users, the key is absent when no group has an ID.
                    settings["idGroupIdsSelected"] = string.Join(",", groupIds);
                }
            }
            catch (Exception)
            {
                // Silently ignore M:M fetch errors
            }

            return settings;
        }

        // Canonical defaults per action type. Entries already present in
        // `settings` with a non-empty value win over these.
        private static IEnumerable<KeyValuePair<string, object>> GetCanonicalDefaults(
            string actionType,
            Dictionary<string, object> settings,
            Guid? docTypeId)
        {
            // A null or empty type yields no pairs, so InjectCanonicalDefaults adds nothing and
            // only the sibling and wrapping steps run.
            if (string.IsNullOrEmpty(actionType)) yield break;

            // Content Catalog Export
            if (string.Equals(actionType, "ContentExport", StringComparison.OrdinalIgnoreCase))
            {
                // Each branch ends with yield break, so at most one action type's defaults are
                // produced. All type checks here ignore case.
                yield return new KeyValuePair<string, object>("idXmlSchema", "None");
                yield break;
            }

            // Sage 50 Desktop Basic
            if (string.Equals(actionType, "Sage50_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                // The single-line variant defaults both the header and the line-item keys. The
                // multi-line variant below defaults only the header keys, and
                // GetSiblingVariantKeys strips its line-item keys.
                foreach (var key in _sage50HeaderFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                foreach (var key in _sage50LineItemFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                yield break;
            }

            // Sage 50 Desktop Multi-Line
            if (string.Equals(actionType, "Sage50_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var key in _sage50HeaderFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                yield break;
            }

            // Sage 50 Canada Basic
            if (string.Equals(actionType, "Sage50Canada_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                // Sage 50 Canada uses _integrationFieldMappingZeroGuid instead of _zeroGuid.
                // WrapIntegrationFieldMappingValues later wraps these keys when their value parses
                // as a GUID.
                foreach (var key in _sage50CanadaHeaderFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _integrationFieldMappingZeroGuid);
                foreach (var key in _sage50CanadaLineItemFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _integrationFieldMappingZeroGuid);
                yield break;
            }

            // Sage 50 Canada Multi-Line
            if (string.Equals(actionType, "Sage50Canada_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var key in _sage50CanadaHeaderFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _integrationFieldMappingZeroGuid);
                yield break;
            }

            // QBO Bill — single-line
            if (string.Equals(actionType, "QuickBooksOnline_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                // Like every default, "5" and "AccountName" land only when the key is absent or
                // empty; a client-supplied value wins.
                yield return new KeyValuePair<string, object>("idQuickBooksOnline_LineItemTypeFieldId", "5");
                yield return new KeyValuePair<string, object>("idQuickBooksOnline_AccountFieldType", "AccountName");
                // Shared keys are combined with this variant's exclusive keys. The other variant's
                // exclusive keys are removed afterwards by GetSiblingVariantKeys.
                foreach (var key in _qboSharedFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                foreach (var key in _qboSingleLineOnlyKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                yield break;
            }

            // QBO Multi-Line BillAccount
            if (string.Equals(actionType, "QuickBooksOnline_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                yield return new KeyValuePair<string, object>("idQuickBooksOnline_LineItemTypeFieldId", "5");
                yield return new KeyValuePair<string, object>("idQuickBooksOnline_AccountFieldType", "AccountName");
                foreach (var key in _qboSharedFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                foreach (var key in _qboMultiLineOnlyKeys)
                    yield return new KeyValuePair<string, object>(key, _zeroGuid);
                yield break;
            }

            // QBD Bill — single-line
            if (string.Equals(actionType, "QuickBooksDesktop_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                {
                    // InjectCanonicalDefaults keeps any non-empty existing value, so this default
                    // applies only when the tab key is absent or empty. In that case
                    // GetQbdExportTab returns "Expenses".
                    yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportTabId", GetQbdExportTab(settings));
                    foreach (var key in _qbdBillHeaderFieldKeys)
                        yield return new KeyValuePair<string, object>(key, _zeroGuid);
                    // The iterator is lazy, so this check reads the dictionary after the tab key
                    // above has already been injected. Item-line keys are defaulted only on the
                    // Items tab.
                    if (IsQbdItemsTab(settings))
                    {
                        foreach (var key in _qbdBillItemLineFieldKeys)
                            yield return new KeyValuePair<string, object>(key, _zeroGuid);
                    }
                    yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportStatusFieldId", _zeroGuid);
                    yield break;
                }
            }

            // QBD Bill — multi-line
            if (string.Equals(actionType, "QuickBooksDesktop_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                {
                    // The logic matches the single-line Bill branch, but it uses the multi-line
                    // header and item-line key sets.
                    yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportTabId", GetQbdExportTab(settings));
                    foreach (var key in _qbdMultiLineBillHeaderFieldKeys)
                        yield return new KeyValuePair<string, object>(key, _zeroGuid);
                    if (IsQbdItemsTab(settings))
                    {
                        foreach (var key in _qbdMultiLineBillItemLineFieldKeys)
                            yield return new KeyValuePair<string, object>(key, _zeroGuid);
                    }
                    yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportStatusFieldId", _zeroGuid);
                    yield break;
                }
            }

            // QBD Check — single-line and multi-line share defaults.
            // Header keys unconditionally; ItemLine keys only when ExportTab == "Items".
            if (string.Equals(actionType, "QuickBooksDesktop_ExportAccountBasedCheck", StringComparison.OrdinalIgnoreCase)
                || string.Equals(actionType, "QuickBooksDesktop_ExportMultiLineAccountBasedCheck", StringComparison.OrdinalIgnoreCase))
            {
                // Check field keys default to _integrationFieldMappingZeroGuid, while the status
                // key below uses _zeroGuid. Only keys in the Check lists are wrapped later.
                foreach (var key in _qbdCheckSharedFieldKeys)
                    yield return new KeyValuePair<string, object>(key, _integrationFieldMappingZeroGuid);
                if (IsQbdItemsTab(settings))
                {
                    foreach (var key in _qbdCheckItemLineFieldKeys)
                        yield return new KeyValuePair<string, object>(key, _integrationFieldMappingZeroGuid);
                }
                yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportStatusFieldId", _zeroGuid);
                // Here the tab key is yielded after IsQbdItemsTab is evaluated. The result is the
                // same either way, because an absent tab reads as "Expenses" both before and after
                // injection.
                yield return new KeyValuePair<string, object>("idQuickBooksDesktop_ExportTabId", GetQbdExportTab(settings));
                yield break;
            }

            // Epicor Multi-Line
            if (string.Equals(actionType, "Epicor_ExportMultiLineAccountBasedObject", StringComparison.OrdinalIgnoreCase))
            {
                // Resolve the first non-LineItem and first LineItem document-data fields
                // of the DocType, as GUIDs without dashes. Required keys map to them;
                // when no such field exists, the mapping is emitted without <FieldValue>.
                string firstNonLineItemGuid = null;
                // With no docTypeId, both GUIDs stay null, so every required key gets the mapping
                // without a <FieldValue>.
                string firstLineItemGuid = null;
                if (docTypeId.HasValue)
                {
                    var nonLineItemCol = new DocTypeFieldCollection();
                    // Only the first row of each load is used. Which field counts as "first"
                    // depends on the order in which the collection loads its rows.
                    nonLineItemCol.LoadByDocTypeIdAndFieldType(
                        docTypeId.Value,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.Both);
                    if (nonLineItemCol.Count > 0)
                        firstNonLineItemGuid = ((DocTypeField)nonLineItemCol[0]).Id.Value.ToString("N");

                    var lineItemCol = new DocTypeFieldCollection();
                    lineItemCol.LoadByDocTypeIdAndFieldType(
                        docTypeId.Value,
                        DocTypeFieldType.All,
                        DocTypeFieldLineItemType.LineItem);
                    if (lineItemCol.Count > 0)
                        firstLineItemGuid = ((DocTypeField)lineItemCol[0]).Id.Value.ToString("N");
                }

                // For example, a required header key whose DocType has a matching field gets
                // <FieldValue>firstNonLineItemGuid</FieldValue>. Non-required keys always get the
                // mapping without a FieldValue.
                foreach (var tuple in GetEpicorMultiLineCanonicalMetadata())
                {
                    var key = tuple.Item1;
                    bool isRequired = tuple.Item2;
                    bool isLineItemKey = tuple.Item3;
                    string defaultValue;
                    if (isRequired)
                    {
                        // isLineItemKey selects which resolved GUID a required key points at:
                        // detail-row keys use the line-item field, header keys use the other
                        // field.
                        var guid = isLineItemKey ? firstLineItemGuid : firstNonLineItemGuid;
                        defaultValue = guid != null
                            ? "<IntegrationFieldMapping><FieldValueType>0</FieldValueType><FieldValue>" + guid + "</FieldValue></IntegrationFieldMapping>"
                            : "<IntegrationFieldMapping><FieldValueType>0</FieldValueType></IntegrationFieldMapping>";
                    }
                    else
                    {
                        defaultValue = "<IntegrationFieldMapping><FieldValueType>0</FieldValueType></IntegrationFieldMapping>";
                    }
                    yield return new KeyValuePair<string, object>(key, defaultValue);
                }
                yield break;
            }

            // Action types not listed above produce no defaults.
            yield break;
        }

        // Keys of a sibling variant within the same integration that must be
        // removed from the settings for the given action type.
        private static IEnumerable<string> GetSiblingVariantKeys(
            string actionType,
            Dictionary<string, object> settings)
        {
            // Sage50 Multi-Line drops the LineItem keys.
            if (string.Equals(actionType, "Sage50_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
                return _sage50LineItemFieldKeys;

            // Same for Sage50 Canada.
            if (string.Equals(actionType, "Sage50Canada_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
                return _sage50CanadaLineItemFieldKeys;

            // The two QBO variants are mirror images: each one returns the other variant's
            // exclusive keys.
            if (string.Equals(actionType, "QuickBooksOnline_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase))
                return _qboMultiLineOnlyKeys;   // single-line drops the multi-line-only keys
            if (string.Equals(actionType, "QuickBooksOnline_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
                return _qboSingleLineOnlyKeys;  // multi-line drops the single-line-only keys

            // QBD Bill on the Expenses tab drops the ItemLine keys.
            if (string.Equals(actionType, "QuickBooksDesktop_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase)
                && !IsQbdItemsTab(settings))
            {
                // On the Items tab this condition fails and the method falls through, eventually
                // returning the empty array, so nothing is removed.
                return _qbdBillItemLineFieldKeys;
            }

            if (string.Equals(actionType, "QuickBooksDesktop_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase)
                && !IsQbdItemsTab(settings))
            {
                return _qbdMultiLineBillItemLineFieldKeys;
            }

            // For Check on the Expenses tab, stale ItemLine keys are removed.
            if ((string.Equals(actionType, "QuickBooksDesktop_ExportAccountBasedCheck", StringComparison.OrdinalIgnoreCase)
                 || string.Equals(actionType, "QuickBooksDesktop_ExportMultiLineAccountBasedCheck", StringComparison.OrdinalIgnoreCase))
                && !IsQbdItemsTab(settings))
            {
                return _qbdCheckItemLineFieldKeys;
            }

            // Types with no sibling variant remove nothing. Removing a key that is absent is a
            // no-op in the caller.
            return Array.Empty<string>();
        }

        // Reads the incoming settings and returns the selected ExportTab,
        // defaulting to "Expenses" when the key is missing or unrecognized.
        private static string GetQbdExportTab(Dictionary<string, object> settings)
        {
            // The comparison ignores case, so "items" becomes the canonical "Items". A null or
            // missing value, or any other string such as "Bills", returns "Expenses".
            if (settings.TryGetValue("idQuickBooksDesktop_ExportTabId", out var raw) && raw != null)
            {
                var value = raw.ToString();
                if (string.Equals(value, "Items", StringComparison.OrdinalIgnoreCase))
                    return "Items";
            }
            return "Expenses";
        }

        /// <summary>
        /// GetQbdExportTab returns only the two exact literals, so a plain == comparison is enough.
        /// </summary>
        private static bool IsQbdItemsTab(Dictionary<string, object> settings)
            => GetQbdExportTab(settings) == "Items";

        // Returns (key, isRequired, isLineItemKey) tuples for the Epicor Multi-Line
        // variant, from the non-hidden properties of the APInvHedRow, APInvDtlRow,
        // APInvExpRow and APInvExpTGLCRow service row types.
        private static IEnumerable<ValueTuple<string, bool, bool>> GetEpicorMultiLineCanonicalMetadata()
        {
            // Header-row keys carry no LI_ prefix and are flagged false. The three detail row
            // types each get their own prefix and are flagged true. Keys are yielded in row-type
            // order, then in the property order returned by GetPropertiesForType.
            foreach (var metadata in Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.Epicor.GetPropertiesForType(typeof(APInvHedRow)))
            {
                // A hidden property yields no key and therefore no default.
                if (metadata.IsHidden) continue;
                yield return ("idEpicor_" + metadata.Name + "FieldId", metadata.IsRequired, false);
            }

            foreach (var metadata in Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.Epicor.GetPropertiesForType(typeof(APInvDtlRow)))
            {
                if (metadata.IsHidden) continue;
                // For example, a property named X becomes "idEpicor_LI_APInvDtl_XFieldId".
                yield return ("idEpicor_LI_APInvDtl_" + metadata.Name + "FieldId", metadata.IsRequired, true);
            }

            foreach (var metadata in Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.Epicor.GetPropertiesForType(typeof(APInvExpRow)))
            {
                if (metadata.IsHidden) continue;
                yield return ("idEpicor_LI_APInvExp_" + metadata.Name + "FieldId", metadata.IsRequired, true);
            }

            foreach (var metadata in Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.Epicor.GetPropertiesForType(typeof(APInvExpTGLCRow)))
            {
                if (metadata.IsHidden) continue;
                // The prefix here is APInvoiceExpTranGLC, not the row type's name, so keys built
                // for this row do not follow the pattern of the others.
                yield return ("idEpicor_LI_APInvoiceExpTranGLC_" + metadata.Name + "FieldId", metadata.IsRequired, true);
            }
        }

        // Applies canonical defaults from GetCanonicalDefaults to the settings
        // dictionary. Keys already present with a non-empty value are LEFT INTACT.
        // Then strips sibling-variant keys and wraps integration field mappings.
        private static void InjectCanonicalDefaults(WorkflowAction action, Dictionary<string, object> settings)
        {
            // GetCanonicalDefaults is lazy, and this loop writes to settings between yields. The
            // QBD tab checks inside it therefore see the values injected earlier in the same pass.
            foreach (var kv in GetCanonicalDefaults(action.Type, settings, action.DocTypeId))
            {
                if (settings.ContainsKey(kv.Key))
                {
                    // A value that is null or whose ToString() is empty gets overwritten. For
                    // example, "" becomes the default, while "0" or any other text stays.
                    if (!string.IsNullOrEmpty(settings[kv.Key]?.ToString()))
                        continue;
                }
                settings[kv.Key] = kv.Value;
            }

            // This runs after defaults are applied, so IsQbdItemsTab sees the final tab value. It
            // also removes stale sibling keys that came from the stored XML or the request.
            foreach (var staleKey in GetSiblingVariantKeys(action.Type, settings))
                settings.Remove(staleKey);

            // Wrapping runs last so that both defaulted values and client-supplied bare GUIDs are
            // converted. Keys removed in the previous step are not re-created, because WrapKey
            // touches only keys that are present.
            WrapIntegrationFieldMappingValues(action.Type, settings);
        }

        // For QBD Check and Sage 50 Canada actions, wraps bare GUID values of the
        // mapped keys into an <IntegrationFieldMapping> envelope.
        private static void WrapIntegrationFieldMappingValues(
            string actionType,
            Dictionary<string, object> settings)
        {
            // Wrap a key's GUID into <IntegrationFieldMapping> XML envelope.
            // Values that are empty, already wrapped or not a GUID are left alone.
            void WrapKey(string key)
            {
                // Missing or null keys are skipped, and no key is created for them.
                if (!settings.TryGetValue(key, out var raw) || raw == null) return;
                var s = raw.ToString();
                // A value starting with "<" is treated as already wrapped, so running this step
                // twice leaves values unchanged.
                if (string.IsNullOrEmpty(s) || s.StartsWith("<", StringComparison.Ordinal)) return;
                // Guid.TryParse accepts both dashed and undashed text. The wrapped output always
                // uses the undashed "N" form.
                if (!Guid.TryParse(s, out var g)) return;
                settings[key] = "<IntegrationFieldMapping><FieldValueType>0</FieldValueType><FieldValue>" + g.ToString("N") + "</FieldValue></IntegrationFieldMapping>";
            }

            // Both arrays stay null for every action type except the four matched below.
            string[] headerKeys = null, lineKeys = null;

            if (string.Equals(actionType, "QuickBooksDesktop_ExportAccountBasedCheck", StringComparison.OrdinalIgnoreCase)
                || string.Equals(actionType, "QuickBooksDesktop_ExportMultiLineAccountBasedCheck", StringComparison.OrdinalIgnoreCase))
            {
                headerKeys = _qbdCheckSharedFieldKeys;
                lineKeys = _qbdCheckItemLineFieldKeys;
            }
            else if (string.Equals(actionType, "Sage50Canada_ExportAccountBasedBill", StringComparison.OrdinalIgnoreCase)
                     || string.Equals(actionType, "Sage50Canada_ExportMultiLineAccountBasedBill", StringComparison.OrdinalIgnoreCase))
            {
                headerKeys = _sage50CanadaHeaderFieldKeys;
                lineKeys = _sage50CanadaLineItemFieldKeys;
            }

            // Action types other than QBD Check and Sage 50 Canada leave the settings unchanged.
            if (headerKeys == null) return;

            foreach (var key in headerKeys) WrapKey(key);
            if (lineKeys != null) foreach (var key in lineKeys) WrapKey(key);
        }

        // Returns true when the requested settings match the action's current
        // recomputed settings. Keys starting with "_" are ignored.
        private bool ActionSettingsUnchanged(
            WorkflowAction action,
            Dictionary<string, object> requested)
        {
            // The stored side is rebuilt with BuildActionSettings only; canonical defaults are not
            // applied to it. Keys starting with "_" are dropped from both sides before comparing.
            var existing = BuildActionSettings(action)
                .Where(pair => !pair.Key.StartsWith("_", StringComparison.Ordinal))
                .ToDictionary(pair => pair.Key, pair => pair.Value);

            var incoming = requested
                .Where(pair => !pair.Key.StartsWith("_", StringComparison.Ordinal))
                .ToDictionary(pair => pair.Key, pair => pair.Value);

            // If the client sends a scope id that equals the stored one and the
            // recomputed settings don't carry it, omit it from the comparison.
            void RemoveUnchangedScope(string key, Guid? stored)
            {
                // A scope key is dropped from the request only under four conditions: the rebuilt
                // settings lack the key, the column has a value, the request holds a parseable
                // GUID, and that GUID equals the stored one. For example, sending the stored
                // DocTypeId as "idDocType" is ignored, while a different GUID or unparseable text
                // stays and makes the comparison fail.
                if (!existing.ContainsKey(key) &&
                    stored.HasValue &&
                    incoming.TryGetValue(key, out var raw) &&
                    Guid.TryParse(raw?.ToString(), out var requestedValue) &&
                    requestedValue == stored.Value)
                {
                    incoming.Remove(key);
                }
            }

            RemoveUnchangedScope("idCatalog", action.CatalogId);
            RemoveUnchangedScope("idDocType", action.DocTypeId);

            // Both sides are serialized to JSON objects and compared deeply. Any extra or missing
            // key, or any differing value, returns false, and the nested "_attributes"
            // dictionaries are compared as nested objects.
            return JToken.DeepEquals(JObject.FromObject(existing), JObject.FromObject(incoming));
        }
    }
}
