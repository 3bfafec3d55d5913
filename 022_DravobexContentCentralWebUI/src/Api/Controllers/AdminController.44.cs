/*
 * Turns a dictionary of client-supplied workflow action settings into a WorkflowAction's typed
 * Guid reference columns and its ActionDetails XML. ApplyActionSettings copies the settings into a
 * case-insensitive dictionary. It parses known Id keys into columns, tracking which columns were
 * set and which keys were consumed, then nulls every column that was not set. It then rewrites
 * type-specific values (Workday, Epicor, expiration, field attributes, selected fields), asks
 * GetCanonicalActionSettingsOrder for the key order and writes one element per key. Some types
 * fall back to an empty wrapper or to null XML when nothing, or no matching doc type field,
 * remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EntitySpaces.Interfaces;
using Anthem;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SemanticSearch.Client;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        // Maps the supplied settings onto the typed FK columns of the action and serializes the rest to XML.
        private void ApplyActionSettings(WorkflowAction action, Dictionary<string, object> settingsRaw)
        {
            // ContentExport defaults to the "None" XML schema when the client supplied none.
            if (string.Equals(action.Type, "ContentExport", StringComparison.OrdinalIgnoreCase))
            {
                // A null dictionary is replaced here so that ContentExport always carries at least
                // idXmlSchema and so never takes the empty-settings return below. The key search
                // ignores case because settingsRaw may use a case-sensitive comparer, where
                // ContainsKey would miss "IdXmlSchema".
                if (settingsRaw == null) settingsRaw = new Dictionary<string, object>();
                if (!settingsRaw.Keys.Any(k => string.Equals(k, "idXmlSchema", StringComparison.OrdinalIgnoreCase)))
                {
                    settingsRaw["idXmlSchema"] = "None";
                }
            }

            // On this early return no reference column is changed or cleared, so an action saved
            // with no settings keeps whatever Guid columns it already had. Only Xml may be reset,
            // and only for types listed in _actionTypesWithEmptyXmlWrapper.
            if (settingsRaw == null || settingsRaw.Count == 0)
            {
                // Some action types keep an empty <ActionDetails /> wrapper when nothing is configured;
                // all others leave Xml untouched.
                if (_actionTypesWithEmptyXmlWrapper.Contains(action.Type))
                    action.Xml = "<ActionDetails />";
                return;
            }

            // Copying into an OrdinalIgnoreCase dictionary lets every later lookup match
            // "idCatalog" and "IdCatalog" alike. If settingsRaw holds two keys that differ only in
            // case, this constructor throws ArgumentException. The copy is shallow, so the nested
            // attribute dictionaries and JObjects handled below are the same objects the caller
            // passed in.
            var settings = new Dictionary<string, object>(settingsRaw, StringComparer.OrdinalIgnoreCase);

            // ── Sync-alias fields → FK columns on WorkflowAction ────────────────
            // ContentCopy/ContentMove: when no "IdCatalog" is supplied, the "IdNewCatalog" value is used
            // as the target catalog.
            if (string.Equals(action.Type, "ContentCopy", StringComparison.OrdinalIgnoreCase)
                || string.Equals(action.Type, "ContentMove", StringComparison.OrdinalIgnoreCase))
            {
                // An explicit IdCatalog wins, and the alias is copied only when IdCatalog is
                // absent. IdNewCatalog itself is still parsed into NewCatalogId further down, and
                // that column is cleared for these two types near the end.
                if (!settings.ContainsKey("IdCatalog") && settings.ContainsKey("IdNewCatalog"))
                    settings["IdCatalog"] = settings["IdNewCatalog"];
            }

            // handled collects settings keys consumed as columns and is handed to
            // GetCanonicalActionSettingsOrder. legacySetProps collects the WorkflowAction column
            // names that received a value and drives the null-clearing pass below.
            var handled = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var legacySetProps = new HashSet<string>();

            // Each block below follows one pattern: a non-null value whose text parses as a Guid
            // sets one column and is recorded in both sets. Anything else, such as "", "abc" or
            // null, is skipped silently, which leaves the column to be cleared later.
            if (settings.TryGetValue("IdCatalog", out var catalogVal) && catalogVal != null
                && Guid.TryParse(catalogVal.ToString(), out var catalogGuid))
            {
                action.CatalogId = catalogGuid;
                legacySetProps.Add("CatalogId");
                handled.Add("IdCatalog");
            }

            if (settings.TryGetValue("IdDocType", out var docTypeVal) && docTypeVal != null
                && Guid.TryParse(docTypeVal.ToString(), out var docTypeGuid))
            {
                action.DocTypeId = docTypeGuid;
                legacySetProps.Add("DocTypeId");
                handled.Add("IdDocType");
            }

            if (settings.TryGetValue("IdMessageTemplate", out var msgVal) && msgVal != null
                && Guid.TryParse(msgVal.ToString(), out var msgGuid))
            {
                action.MessageTemplateId = msgGuid;
                legacySetProps.Add("MessageTemplateId");
                handled.Add("IdMessageTemplate");
            }
            // This runs after IdMessageTemplate, so when both keys parse, the drop-down value is
            // the one kept in MessageTemplateId.
            if (settings.TryGetValue("IdMessageTemplateDropDown", out var msgDdVal) && msgDdVal != null
                && Guid.TryParse(msgDdVal.ToString(), out var msgDdGuid))
            {
                action.MessageTemplateId = msgDdGuid;
                legacySetProps.Add("MessageTemplateId");
                handled.Add("IdMessageTemplateDropDown");
            }

            if (settings.TryGetValue("IdApprovalProcess", out var apVal) && apVal != null
                && Guid.TryParse(apVal.ToString(), out var apGuid))
            {
                action.ApprovalProcessId = apGuid;
                legacySetProps.Add("ApprovalProcessId");
                handled.Add("IdApprovalProcess");
            }

            if (settings.TryGetValue("IdUser", out var userVal) && userVal != null
                && Guid.TryParse(userVal.ToString(), out var userGuid))
            {
                action.UserId = userGuid;
                legacySetProps.Add("UserId");
                handled.Add("IdUser");
            }
            // Users follow the same override order: IdUserDropDown replaces IdUser, and
            // IdApprovalProcessStageChangeUser further down replaces both, because each later
            // match assigns UserId again.
            if (settings.TryGetValue("IdUserDropDown", out var userDdVal) && userDdVal != null
                && Guid.TryParse(userDdVal.ToString(), out var userDdGuid))
            {
                action.UserId = userDdGuid;
                legacySetProps.Add("UserId");
                handled.Add("IdUserDropDown");
            }

            if (settings.TryGetValue("IdNewCatalog", out var newCatVal) && newCatVal != null
                && Guid.TryParse(newCatVal.ToString(), out var newCatGuid))
            {
                action.NewCatalogId = newCatGuid;
                legacySetProps.Add("NewCatalogId");
                handled.Add("IdNewCatalog");
            }

            if (settings.TryGetValue("IdNewDocType", out var newDocTypeVal) && newDocTypeVal != null
                && Guid.TryParse(newDocTypeVal.ToString(), out var newDocTypeGuid))
            {
                action.NewDocTypeId = newDocTypeGuid;
                legacySetProps.Add("NewDocTypeId");
                handled.Add("IdNewDocType");
            }

            if (settings.TryGetValue("IdDocTypeField", out var dtfVal) && dtfVal != null
                && Guid.TryParse(dtfVal.ToString(), out var dtfGuid))
            {
                action.DocTypeFieldId = dtfGuid;
                legacySetProps.Add("DocTypeFieldId");
                handled.Add("IdDocTypeField");
            }
            if (settings.TryGetValue("IdDocTypeField2", out var dtf2Val) && dtf2Val != null
                && Guid.TryParse(dtf2Val.ToString(), out var dtf2Guid))
            {
                action.DocTypeFieldId2 = dtf2Guid;
                legacySetProps.Add("DocTypeFieldId2");
                handled.Add("IdDocTypeField2");
            }
            if (settings.TryGetValue("IdDocTypeField3", out var dtf3Val) && dtf3Val != null
                && Guid.TryParse(dtf3Val.ToString(), out var dtf3Guid))
            {
                action.DocTypeFieldId3 = dtf3Guid;
                legacySetProps.Add("DocTypeFieldId3");
                handled.Add("IdDocTypeField3");
            }

            // The stage-change key fills ApprovalProcessMemberId, a column whose name does not
            // follow the key name.
            if (settings.TryGetValue("IdApprovalProcessStageChange", out var apScVal) && apScVal != null
                && Guid.TryParse(apScVal.ToString(), out var apScGuid))
            {
                action.ApprovalProcessMemberId = apScGuid;
                legacySetProps.Add("ApprovalProcessMemberId");
                handled.Add("IdApprovalProcessStageChange");
            }
            if (settings.TryGetValue("IdApprovalProcessStageChangeUser", out var apScUserVal) && apScUserVal != null
                && Guid.TryParse(apScUserVal.ToString(), out var apScUserGuid))
            {
                action.UserId = apScUserGuid;
                legacySetProps.Add("UserId");
                handled.Add("IdApprovalProcessStageChangeUser");
            }

            // Besides a plain Guid, a folder can arrive as "prefix|base64", where the part after
            // the first pipe is a UTF-8 folder path encoded in Base64. That path is resolved
            // through DocumentFolder.LoadByFolder.
            if (settings.TryGetValue("IdDocumentFolder", out var dfVal) && dfVal != null)
            {
                var raw = dfVal.ToString();
                if (Guid.TryParse(raw, out var dfGuid))
                {
                    action.DocumentFolderId = dfGuid;
                    legacySetProps.Add("DocumentFolderId");
                    handled.Add("IdDocumentFolder");
                }
                else
                {
                    var pipeIdx = raw.IndexOf('|');
                    // The check requires at least one character before and after the pipe, so "|x"
                    // and "x|" are skipped. Bad Base64 or a failed load is swallowed by the empty
                    // catch, which leaves DocumentFolderId unset and so cleared later.
                    if (pipeIdx > 0 && pipeIdx < raw.Length - 1)
                    {
                        try
                        {
                            var base64 = raw.Substring(pipeIdx + 1);
                            var path = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
                            var folder = new DocumentFolder();
                            if (folder.LoadByFolder(path))
                            {
                                action.DocumentFolderId = folder.Id.Value;
                                legacySetProps.Add("DocumentFolderId");
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The key counts as handled even when no folder was resolved or no pipe was
                    // present. Every other key is marked handled only after a successful Guid
                    // parse.
                    handled.Add("IdDocumentFolder");
                }
            }

            // Unlike its neighbours, this key is not added to handled, so IdApprovalProcessGroup
            // stays in the set of keys passed to the ordering step even after it has been mapped
            // to a column.
            if (settings.TryGetValue("IdApprovalProcessGroup", out var apgVal) && apgVal != null
                && Guid.TryParse(apgVal.ToString(), out var apgGuid))
            {
                action.ApprovalProcessGroupId = apgGuid;
                legacySetProps.Add("ApprovalProcessGroupId");
            }

            if (settings.TryGetValue("IdExternalApplication", out var extAppVal) && extAppVal != null
                && Guid.TryParse(extAppVal.ToString(), out var extAppGuid))
            {
                action.ExternalApplicationId = extAppGuid;
                legacySetProps.Add("ExternalApplicationId");
                handled.Add("IdExternalApplication");
            }

            if (settings.TryGetValue("IdExportData", out var exportDataVal) && exportDataVal != null
                && Guid.TryParse(exportDataVal.ToString(), out var exportDataGuid))
            {
                action.ExportDataTemplateId = exportDataGuid;
                legacySetProps.Add("ExportDataTemplateId");
                handled.Add("IdExportData");
            }

            if (settings.TryGetValue("IdPacketTemplate", out var packetVal) && packetVal != null
                && Guid.TryParse(packetVal.ToString(), out var packetGuid))
            {
                action.PacketTemplateId = packetGuid;
                legacySetProps.Add("PacketTemplateId");
                handled.Add("IdPacketTemplate");
            }

            if (settings.TryGetValue("IdReportTemplate", out var reportVal) && reportVal != null
                && Guid.TryParse(reportVal.ToString(), out var reportGuid))
            {
                action.ReportTemplateId = reportGuid;
                legacySetProps.Add("ReportTemplateId");
                handled.Add("IdReportTemplate");
            }

            var integrationAppKeys = new[] {
                "IdQuickBooksOnline_IntegrationApplicationId",
                "IdQuickBooksDesktop_IntegrationApplicationId",
                "IdSage50_IntegrationApplicationId",
                "IdSage50Canada_IntegrationApplicationId",
                "IdWorkday_IntegrationApplicationId",
                "IdEpicor_IntegrationApplicationId",
                "IdMDCRM_IntegrationApplicationId"
            };
            // Only the first integration key with a non-blank value is considered, because the
            // loop breaks whether or not that value parses. Example:
            // IdSage50_IntegrationApplicationId = "abc" plus IdWorkday_IntegrationApplicationId =
            // a valid Guid leaves IntegrationApplicationId unset, so it is nulled below, and the
            // Workday key is not marked handled.
            foreach (var integrationKey in integrationAppKeys)
            {
                if (settings.TryGetValue(integrationKey, out var integrationVal) && integrationVal != null && !string.IsNullOrWhiteSpace(integrationVal.ToString()))
                {
                    if (Guid.TryParse(integrationVal.ToString(), out var integrationGuid))
                    {
                        action.IntegrationApplicationId = integrationGuid;
                        legacySetProps.Add("IntegrationApplicationId");
                        handled.Add(integrationKey);
                    }
                    break;
                }
            }

            // This sets DocTypeFieldExternalLookupId from its own key. It runs before the
            // drop-down fallback below, which is skipped once this column has a value.
            if (settings.TryGetValue("IdDocTypeFieldExternalLookup", out var dtflVal) && dtflVal != null
                && Guid.TryParse(dtflVal.ToString(), out var dtflGuid))
            {
                if (!legacySetProps.Contains("DocTypeFieldExternalLookupId"))
                {
                    action.DocTypeFieldExternalLookupId = dtflGuid;
                    legacySetProps.Add("DocTypeFieldExternalLookupId");
                }
                handled.Add("IdDocTypeFieldExternalLookup");
            }

            // These three type names are compared with exact case, unlike the OrdinalIgnoreCase
            // checks used for other types in this method.
            bool isExternalLookupAction = action.Type == "PerformFieldLookup"
                || action.Type == "UpdateFieldLookup"
                || action.Type == "CodingQueuePerformFieldLookup";

            // The drop-down list is only a fallback and is ignored when IdDocTypeField or the
            // external lookup key already filled a column. For lookup actions it fills
            // DocTypeFieldExternalLookupId and is marked handled. For all other types it fills
            // DocTypeFieldId, but the key stays unhandled.
            if (!legacySetProps.Contains("DocTypeFieldId") && !legacySetProps.Contains("DocTypeFieldExternalLookupId")
                && settings.TryGetValue("IdDocTypeFieldDropDownList", out var dflDdVal) && dflDdVal != null
                && Guid.TryParse(dflDdVal.ToString(), out var dflDdGuid))
            {
                if (isExternalLookupAction)
                {
                    action.DocTypeFieldExternalLookupId = dflDdGuid;
                    legacySetProps.Add("DocTypeFieldExternalLookupId");
                    handled.Add("IdDocTypeFieldDropDownList");
                }
                else
                {
                    action.DocTypeFieldId = dflDdGuid;
                    legacySetProps.Add("DocTypeFieldId");
                }
            }

            // This is the last fallback for DocTypeFieldId: it reads IdDocTypeFieldId from the
            // attribute bag of idDocTypeFieldValue. The outer lookup ignores case, but a
            // dictionary built from a JObject uses the default case-sensitive comparer, hence the
            // two spellings tried. A bag of any other type, such as Dictionary<string, string>, is
            // not read here.
            if (!legacySetProps.Contains("DocTypeFieldId"))
            {
                var attrAlias = new[] { "IdDocTypeFieldValue_attributes" };
                foreach (var attrKey in attrAlias)
                {
                    if (settings.TryGetValue(attrKey, out var attrVal) && attrVal != null)
                    {
                        Dictionary<string, object> attrDict = null;
                        if (attrVal is Dictionary<string, object> dict)
                            attrDict = dict;
                        else if (attrVal is JObject jo)
                            attrDict = jo.ToObject<Dictionary<string, object>>();
                        if (attrDict != null)
                        {
                            object dtfId = null;
                            if (attrDict.TryGetValue("IdDocTypeFieldId", out dtfId) || attrDict.TryGetValue("idDocTypeFieldId", out dtfId))
                            {
                                if (dtfId != null && Guid.TryParse(dtfId.ToString(), out var attrFieldGuid)) {
                                    action.DocTypeFieldId = attrFieldGuid; legacySetProps.Add("DocTypeFieldId"); break;
                                }
                            }
                        }
                    }
                }
            }

            // These are drop-down fallbacks for the second and third field columns, used only when
            // the plain IdDocTypeField2 or IdDocTypeField3 keys did not yield a Guid.
            if (!legacySetProps.Contains("DocTypeFieldId2")
                && settings.TryGetValue("IdDocTypeField2DropDownList", out var dfl2DdVal) && dfl2DdVal != null
                && Guid.TryParse(dfl2DdVal.ToString(), out var dfl2DdGuid))
            {
                action.DocTypeFieldId2 = dfl2DdGuid;
                legacySetProps.Add("DocTypeFieldId2");
            }
            if (!legacySetProps.Contains("DocTypeFieldId3")
                && settings.TryGetValue("IdDocTypeField3DropDownList", out var dfl3DdVal) && dfl3DdVal != null
                && Guid.TryParse(dfl3DdVal.ToString(), out var dfl3DdGuid))
            {
                action.DocTypeFieldId3 = dfl3DdGuid;
                legacySetProps.Add("DocTypeFieldId3");
            }

            if (!legacySetProps.Contains("MessageTemplateId")
                && settings.TryGetValue("IdMessageTemplateDropDown", out var mtDdVal) && mtDdVal != null
                && Guid.TryParse(mtDdVal.ToString(), out var mtDdGuid))
            {
                action.MessageTemplateId = mtDdGuid;
                legacySetProps.Add("MessageTemplateId");
            }

            if (!legacySetProps.Contains("UserId")
                && settings.TryGetValue("IdUserDropDown", out var udDdVal) && udDdVal != null
                && Guid.TryParse(udDdVal.ToString(), out var udDdGuid))
            {
                action.UserId = udDdGuid;
                legacySetProps.Add("UserId");
            }

            // Every column not recorded in legacySetProps is nulled, so a save replaces rather
            // than merges. For example, an action that previously had a ReportTemplateId loses it
            // when the new settings omit IdReportTemplate or send an unparsable value. A column
            // mapped above but missing from this list would keep its old value when its key is
            // absent.
            if (!legacySetProps.Contains("CatalogId")) action.CatalogId = null;
            if (!legacySetProps.Contains("DocTypeId")) action.DocTypeId = null;
            if (!legacySetProps.Contains("MessageTemplateId")) action.MessageTemplateId = null;
            if (!legacySetProps.Contains("ApprovalProcessId")) action.ApprovalProcessId = null;
            if (!legacySetProps.Contains("UserId")) action.UserId = null;
            if (!legacySetProps.Contains("NewCatalogId")) action.NewCatalogId = null;
            if (!legacySetProps.Contains("NewDocTypeId")) action.NewDocTypeId = null;
            if (!legacySetProps.Contains("DocTypeFieldId")) action.DocTypeFieldId = null;
            if (!legacySetProps.Contains("DocTypeFieldId2")) action.DocTypeFieldId2 = null;
            if (!legacySetProps.Contains("DocTypeFieldId3")) action.DocTypeFieldId3 = null;
            if (!legacySetProps.Contains("DocTypeFieldExternalLookupId")) action.DocTypeFieldExternalLookupId = null;
            if (!legacySetProps.Contains("ApprovalProcessMemberId")) action.ApprovalProcessMemberId = null;
            if (!legacySetProps.Contains("DocumentFolderId")) action.DocumentFolderId = null;
            if (!legacySetProps.Contains("ApprovalProcessGroupId")) action.ApprovalProcessGroupId = null;
            if (!legacySetProps.Contains("ExternalApplicationId")) action.ExternalApplicationId = null;
            if (!legacySetProps.Contains("ExportDataTemplateId")) action.ExportDataTemplateId = null;
            if (!legacySetProps.Contains("PacketTemplateId")) action.PacketTemplateId = null;
            if (!legacySetProps.Contains("ReportTemplateId")) action.ReportTemplateId = null;
            if (!legacySetProps.Contains("IntegrationApplicationId")) action.IntegrationApplicationId = null;

            // Workday actions: store the service type by name and wrap plain field Guids in a <values> list.
            if (action.Type != null && action.Type.StartsWith("Workday_", StringComparison.OrdinalIgnoreCase))
            {
                // The numeric service type is stored by its enum name. Example: "2" becomes the
                // name of Workday.ServiceType value 2. A number with no defined member turns back
                // into its digits through Enum.ToString, and non-numeric text is left as supplied.
                if (settings.TryGetValue("idWorkday_ServiceTypeId", out var serviceTypeVal) && serviceTypeVal != null)
                {
                    string serviceTypeText = serviceTypeVal.ToString();
                    if (int.TryParse(serviceTypeText, out var serviceTypeNumber))
                    {
                        var serviceType = (Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday.ServiceType)serviceTypeNumber;
                        settings["idWorkday_ServiceTypeId"] = serviceType.ToString();
                    }
                }
                // The prefix and suffix are matched case-sensitively against the keys as supplied,
                // so "IdWorkday_XFieldId" is not rewritten. ToList materializes the keys so that
                // entries can be reassigned inside the loop without breaking the enumeration.
                var workdayFieldKeys = settings.Keys
                    .Where(k => k.StartsWith("idWorkday_") && k.EndsWith("FieldId") && k != "idWorkday_IntegrationApplicationId" && k != "idWorkday_ServiceTypeId")
                    .ToList();
                foreach (var workdayKey in workdayFieldKeys)
                {
                    string workdayValue = settings[workdayKey]?.ToString() ?? "";
                    // Values that already contain '<' are taken as XML and left alone. Example:
                    // "1B4E28BA-2FA1-11D2-883F-0016D3CCA427" becomes
                    // "<values><value>1b4e28ba2fa111d2883f0016d3cca427</value></values>".
                    if (!string.IsNullOrWhiteSpace(workdayValue) && !workdayValue.Contains("<") && Guid.TryParse(workdayValue, out var workdayGuid))
                    {
                        settings[workdayKey] = "<values><value>" + workdayGuid.ToString("N") + "</value></values>";
                    }
                }
            }

            // Epicor multi-line export: drop non-canonical field keys and wrap plain field Guids in a field mapping.
            if (string.Equals(action.Type, "Epicor_ExportMultiLineAccountBasedObject", StringComparison.OrdinalIgnoreCase))
            {
                // The allowed key names are the first item of each entry from
                // GetEpicorMultiLineCanonicalMetadata. Any other idEpicor_...FieldId key is
                // removed from the settings and so never reaches the XML, while the integration
                // application key is left out of this pass.
                var canonicalEpicorKeys = new HashSet<string>(GetEpicorMultiLineCanonicalMetadata().Select(m => m.Item1), StringComparer.OrdinalIgnoreCase);
                var epicorFieldKeys = settings.Keys
                    .Where(k => k.StartsWith("idEpicor_", StringComparison.OrdinalIgnoreCase)
                        && k.EndsWith("FieldId", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(k, "idEpicor_IntegrationApplicationId", StringComparison.OrdinalIgnoreCase))
                    .ToList();
                foreach (var epicorKey in epicorFieldKeys)
                {
                    if (!canonicalEpicorKeys.Contains(epicorKey))
                    {
                        settings.Remove(epicorKey);
                    }
                    else
                    {
                        string epicorValue = settings[epicorKey]?.ToString() ?? "";
                        // The rule matches the Workday one: a plain Guid is wrapped in a mapping
                        // element holding FieldValueType 0 and the N-format Guid, while values
                        // that already contain markup stay unchanged.
                        if (!string.IsNullOrWhiteSpace(epicorValue) && !epicorValue.Contains("<") && Guid.TryParse(epicorValue, out var epicorGuid))
                        {
                            settings[epicorKey] = "<IntegrationFieldMapping><FieldValueType>0</FieldValueType><FieldValue>" + epicorGuid.ToString("N") + "</FieldValue></IntegrationFieldMapping>";
                        }
                    }
                }
            }

            // ContentDocTypeChange keeps NewDocTypeId only; NewCatalogId is always cleared.
            if (string.Equals(action.Type, "ContentDocTypeChange", StringComparison.OrdinalIgnoreCase))
            {
                // This runs after the clearing pass, so a parsed IdNewCatalog is discarded for doc
                // type changes even though it was recorded in legacySetProps.
                action.NewCatalogId = null;
            }

            // ContentCopy / ContentMove keep the destination in CatalogId; NewCatalogId is always cleared.
            if (string.Equals(action.Type, "ContentCopy", StringComparison.OrdinalIgnoreCase)
                || string.Equals(action.Type, "ContentMove", StringComparison.OrdinalIgnoreCase))
            {
                // Copy and move already received their destination in CatalogId through the alias
                // at the top of the method.
                action.NewCatalogId = null;
            }

            if (settings.TryGetValue("idWorkQueueExpirationType", out var expTypeVal))
            {
                // A missing idWorkQueueExpirationType leaves both companion keys in place. A value
                // that is present but null, or anything other than "Selected" in any casing,
                // removes them.
                var expirationType = expTypeVal?.ToString();
                // Only Selected needs the multiplier/interval pair; otherwise drop them.
                if (!string.Equals(expirationType, "Selected", StringComparison.OrdinalIgnoreCase))
                {
                    settings.Remove("idWorkQueueExpirationMultiplier");
                    settings.Remove("idWorkQueueExpirationInterval");
                }
            }

            // Inject canonical defaults for required settings.
            InjectCanonicalDefaults(action, settings);

            // These two keys are marked handled without any column mapping, before the ordering
            // step receives the set.
            handled.Add("IdUserIdsSelected");
            handled.Add("IdGroupIdsSelected");

            // When a field column is set and a field value is configured, its attribute bag is
            // made to carry IdDocTypeFieldId as the N-format Guid of DocTypeFieldId. The lowercase
            // spelling is removed first so the bag does not end up holding both spellings.
            // Existing bags are edited in place, which also changes the caller's object, and a bag
            // of any other type is left unchanged.
            if (action.DocTypeFieldId.HasValue && settings.ContainsKey("idDocTypeFieldValue"))
            {
                string fieldIdText = action.DocTypeFieldId.Value.ToString("N");
                string attributesKey = "idDocTypeFieldValue_attributes";
                if (settings.TryGetValue(attributesKey, out var attrVal))
                {
                    if (attrVal is Dictionary<string, string> d6) {
                        d6.Remove("idDocTypeFieldId");
                        d6["IdDocTypeFieldId"] = fieldIdText;
                    } else if (attrVal is Dictionary<string, object> d7) {
                        d7.Remove("idDocTypeFieldId");
                        d7["IdDocTypeFieldId"] = fieldIdText;
                    } else if (attrVal is JObject jo2) {
                        jo2.Remove("idDocTypeFieldId");
                        jo2["IdDocTypeFieldId"] = fieldIdText;
                    }
                }
                else
                {
                    settings[attributesKey] = new Dictionary<string, string> { { "IdDocTypeFieldId", fieldIdText } };
                }
            }

            if (settings.ContainsKey("idUserGroupEvaluationType") && !settings.ContainsKey("idUserGroupSourceId"))
            {
                // The source falls back from doc type to catalog to the literal "IdGlobal". It is
                // filled only when the caller did not supply idUserGroupSourceId.
                string sourceId = action.DocTypeId != null ? action.DocTypeId.Value.ToString("N")
                           : action.CatalogId != null ? action.CatalogId.Value.ToString("N")
                           : "IdGlobal";
                settings["idUserGroupSourceId"] = sourceId;
            }

            // The order is taken before the selected-fields rewrite below. That rewrite changes
            // only a value, not the set of keys, so the order stays valid.
            var orderedKeys = GetCanonicalActionSettingsOrder(action.Type, settings, handled);
            // The selected field list is newline-delimited; normalize each Guid entry to N-format.
            if (settings.ContainsKey("idDocTypeFieldsSelected"))
            {
                string selectedRaw = settings["idDocTypeFieldsSelected"]?.ToString() ?? "";
                // Splitting on '\n' alone is enough because Trim strips a trailing '\r'. Example:
                // "1B4E28BA-2FA1-11D2-883F-0016D3CCA427\r\n\r\nName" becomes
                // "1b4e28ba2fa111d2883f0016d3cca427\nName", with blank lines dropped and non-Guid
                // entries kept as trimmed text.
                string[] selectedParts = selectedRaw.Split(new[] { '\n' });
                StringBuilder selectedBuilder = new StringBuilder();
                foreach (string part in selectedParts)
                {
                    string itm = part.Trim();
                    if (itm.Length == 0) continue;
                    if (selectedBuilder.Length > 0) selectedBuilder.Append('\n');
                    if (Guid.TryParse(itm, out Guid gSel)) selectedBuilder.Append(gSel.ToString("N"));
                    else selectedBuilder.Append(itm);
                }
                settings["idDocTypeFieldsSelected"] = selectedBuilder.ToString();
            }
            var doc = new System.Xml.XmlDocument();
            var root = doc.CreateElement("ActionDetails");
            doc.AppendChild(root);
            // Only keys returned by the ordering step are written, in its order. Keys it leaves
            // out, and ordered keys missing from settings, produce no element.
            foreach (var key in orderedKeys)
            {
                if (settings.TryGetValue(key, out var val))
                {
                    var sVal = val?.ToString() ?? "";
                    // Any value that parses as a Guid, braced or hyphenated, is rewritten in
                    // lowercase N format, matching the Guids written elsewhere in this method.
                    if (Guid.TryParse(sVal, out var prefixedStrip)) sVal = prefixedStrip.ToString("N");

                    // The element name is the key with its first letter upper-cased, so
                    // "idXmlSchema" gives <IdXmlSchema>. The companion "key_attributes" entry is
                    // found case-insensitively and may be any of three bag shapes, and null
                    // attribute values become empty strings.
                    var tagName = char.ToUpper(key[0]) + key.Substring(1);
                    var el = doc.CreateElement(tagName);
                    el.InnerText = sVal;

                    bool hadAttrs = false;
                    if (settings.TryGetValue(key + "_attributes", out var attrValObj))
                    {
                        Dictionary<string, string> attrDict = null;
                        if (attrValObj is Dictionary<string, string> d9)
                        {
                            attrDict = d9;
                        }
                        else if (attrValObj is Dictionary<string, object> objDict)
                        {
                            attrDict = new Dictionary<string, string>();
                            foreach (var kvp in objDict) attrDict[kvp.Key] = kvp.Value?.ToString() ?? "";
                        }
                        else if (attrValObj is JObject attrJObj)
                        {
                            attrDict = new Dictionary<string, string>();
                            foreach (var prop in attrJObj.Properties()) attrDict[prop.Name] = prop.Value?.ToString() ?? "";
                        }

                        if (attrDict != null && attrDict.Count > 0)
                        {
                            hadAttrs = true;
                            foreach (var kvp in attrDict)
                            {
                                var attr = doc.CreateAttribute(kvp.Key);
                                attr.Value = kvp.Value ?? "";
                                el.Attributes.Append(attr);
                            }
                        }
                    }

                    // An element is dropped only when it has neither text nor attributes, so an
                    // empty value still appears if it carries attributes.
                    if (!(string.IsNullOrEmpty(sVal) && !hadAttrs))
                        root.AppendChild(el);
                }
            }

            // The columns set above stay as they are. Only Xml falls back, to the empty wrapper
            // for listed types or to null for all others.
            if (!root.HasChildNodes)
            {
                action.Xml = _actionTypesWithEmptyXmlWrapper.Contains(action.Type) ? "<ActionDetails />" : null;
                return;
            }

            // Guard: clear action XML when export action is configured but doctype has no matching fields
            if (string.Equals(action.Type, "Workday_ExportMultiLineAccountBasedObject", StringComparison.OrdinalIgnoreCase)
                && action.DocTypeId.HasValue)
            {
                // For the Workday multi-line export, a doc type with no non-line-item fields of
                // any type makes the action lose both its Xml and its IntegrationApplicationId,
                // even though the settings produced elements.
                var exportFields = new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCollection();
                exportFields.LoadByDocTypeIdAndFieldType(action.DocTypeId.Value, Dravobex.ContentCentral.BusinessObjects.DocTypeFieldType.All, Dravobex.ContentCentral.BusinessObjects.DocTypeFieldLineItemType.NonLineItem);
                if (exportFields.Count == 0)
                {
                    action.Xml = null;
                    action.IntegrationApplicationId = null;
                    return;
                }
            }
            // The Epicor variant applies the same test but keeps an empty <ActionDetails />
            // wrapper instead of null.
            if (string.Equals(action.Type, "Epicor_ExportMultiLineAccountBasedObject", StringComparison.OrdinalIgnoreCase)
                && action.DocTypeId.HasValue)
            {
                var exportFields = new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCollection();
                exportFields.LoadByDocTypeIdAndFieldType(action.DocTypeId.Value, Dravobex.ContentCentral.BusinessObjects.DocTypeFieldType.All, Dravobex.ContentCentral.BusinessObjects.DocTypeFieldLineItemType.NonLineItem);
                if (exportFields.Count == 0)
                {
                    action.Xml = "<ActionDetails />";
                    action.IntegrationApplicationId = null;
                    return;
                }
            }

            // Example result: "<ActionDetails><IdXmlSchema>None</IdXmlSchema></ActionDetails>" for
            // a ContentExport action whose ordering step includes idXmlSchema.
            action.Xml = doc.OuterXml;
        }
    }
}
