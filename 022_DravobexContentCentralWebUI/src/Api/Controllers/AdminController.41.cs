/*
 * Maps a loosely typed settings dictionary from a request onto a WorkflowTrigger: typed
 * foreign-key columns, schedule columns, and an XML blob holding the remaining settings.
 * ApplyTriggerSettings first parses GUID keys into FK columns and fills some unset columns from
 * database lookups. It then clears every FK column not set in this call and derives the schedule
 * columns from the interval. Next it rewrites the settings map: attributes, defaults, removal of
 * stale keys, and expansion of value types. Last, it serializes the keys returned by
 * GetCanonicalTriggerSettingsOrder, in that order, into a TriggerDetails document stored in
 * trigger.Xml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Security;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Treats the settings map as the whole state of the trigger: any FK column whose key is
        /// missing or unparsable ends up null, and trigger.Xml is rebuilt from scratch. A null or
        /// empty map returns at once and leaves every trigger property untouched, including the old
        /// columns and Xml.
        /// </summary>
        private void ApplyTriggerSettings(WorkflowTrigger trigger, Dictionary<string, object> settingsRaw)
        {
            if (settingsRaw == null || settingsRaw.Count == 0)
            {
                return;
            }
            // The copy makes every later lookup case-insensitive, so "idCatalog" and "IdCatalog"
            // hit the same entry. The copy is shallow: nested attribute dictionaries are shared
            // with the caller. Input holding two keys that differ only by case makes this
            // constructor throw.
            Dictionary<string, object> settings = new Dictionary<string, object>(settingsRaw, StringComparer.OrdinalIgnoreCase);
            // Keys already turned into columns or marked as UI-only. The set is handed to
            // GetCanonicalTriggerSettingsOrder together with the settings.
            HashSet<string> consumed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Names of the FK columns assigned during this call. The auto-detect blocks and the
            // clearing pass below rely on it.
            HashSet<string> setColumns = new HashSet<string>();
            object catalogObj;
            Guid catalogGuid;
            // Each FK key follows the same rule: present, non-null, and its ToString parses with
            // Guid.TryParse. A value that fails to parse counts as not submitted, so the column is
            // nulled later.
            if (settings.TryGetValue("IdCatalog", out catalogObj) && catalogObj != null
                && Guid.TryParse(catalogObj.ToString(), out catalogGuid))
            {
                trigger.CatalogId = catalogGuid;
                setColumns.Add("CatalogId");
                consumed.Add("IdCatalog");
            }
            object docTypeObj;
            Guid docTypeGuid;
            if (settings.TryGetValue("IdDocType", out docTypeObj) && docTypeObj != null
                && Guid.TryParse(docTypeObj.ToString(), out docTypeGuid))
            {
                trigger.DocTypeId = docTypeGuid;
                setColumns.Add("DocTypeId");
                consumed.Add("IdDocType");
            }
            object approvalProcessObj;
            Guid approvalProcessGuid;
            if (settings.TryGetValue("IdApprovalProcess", out approvalProcessObj) && approvalProcessObj != null
                && Guid.TryParse(approvalProcessObj.ToString(), out approvalProcessGuid))
            {
                trigger.ApprovalProcessId = approvalProcessGuid;
                setColumns.Add("ApprovalProcessId");
                consumed.Add("IdApprovalProcess");
            }
            object approvalProcessGroupObj;
            Guid approvalProcessGroupGuid;
            if (settings.TryGetValue("IdApprovalProcessGroup", out approvalProcessGroupObj) && approvalProcessGroupObj != null
                && Guid.TryParse(approvalProcessGroupObj.ToString(), out approvalProcessGroupGuid))
            {
                trigger.ApprovalProcessGroupId = approvalProcessGroupGuid;
                setColumns.Add("ApprovalProcessGroupId");
                consumed.Add("IdApprovalProcessGroup");
            }
            // Auto-detect ApprovalProcessGroupId for assignment update triggers
            // if it wasn't submitted. Default to the first assignment group for the DocType.
            if (!setColumns.Contains("ApprovalProcessGroupId")
                && trigger.DocTypeId.HasValue
                && string.Equals(trigger.Type, "ApprovalProcessQuery", StringComparison.OrdinalIgnoreCase)
                && string.Equals(trigger.SubType, "AssignmentUpdate", StringComparison.OrdinalIgnoreCase))
            {
                // Runs before the clearing pass, so trigger.DocTypeId may still hold the value the
                // trigger had before this call when IdDocType was not sent.
                ApprovalProcessGroupCollection assGrpCol = new ApprovalProcessGroupCollection();
                if (assGrpCol.LoadForAssignmentByDocType(trigger.DocTypeId.Value) && assGrpCol.Count > 0)
                {
                    // The first group the collection returns becomes the default. No settings key
                    // is added, so only the column records the choice.
                    trigger.ApprovalProcessGroupId = assGrpCol[0].Id.Value;
                    setColumns.Add("ApprovalProcessGroupId");
                }
            }
            object approvalProcessMemberObj;
            Guid approvalProcessMemberGuid;
            if (settings.TryGetValue("IdApprovalProcessMember", out approvalProcessMemberObj) && approvalProcessMemberObj != null
                && Guid.TryParse(approvalProcessMemberObj.ToString(), out approvalProcessMemberGuid))
            {
                trigger.ApprovalProcessMemberId = approvalProcessMemberGuid;
                setColumns.Add("ApprovalProcessMemberId");
                consumed.Add("IdApprovalProcessMember");
            }
            // The stage may also arrive as IdApprovalProcessStage or IdApprovalProcessStageChange
            // instead of IdApprovalProcessMember.
            if (!setColumns.Contains("ApprovalProcessMemberId"))
            {
                // IdApprovalProcessStage wins over IdApprovalProcessStageChange whenever it is
                // non-null. If that value fails to parse, the StageChange key is not tried.
                // Neither key is added to consumed.
                object stageObj = null;
                if (settings.TryGetValue("IdApprovalProcessStage", out object stageCommitObj) && stageCommitObj != null)
                {
                    stageObj = stageCommitObj;
                }
                else if (settings.TryGetValue("IdApprovalProcessStageChange", out object stageChangeObj) && stageChangeObj != null)
                {
                    stageObj = stageChangeObj;
                }
                if (stageObj != null && Guid.TryParse(stageObj.ToString(), out Guid stageGuid))
                {
                    trigger.ApprovalProcessMemberId = stageGuid;
                    setColumns.Add("ApprovalProcessMemberId");
                }
            }
            // Auto-detect ApprovalProcessMemberId for stage age/items triggers
            // if it wasn't submitted. Default to the first stage of the process.
            if (!setColumns.Contains("ApprovalProcessMemberId")
                && string.Equals(trigger.Type, "ApprovalProcessQuery", StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(trigger.SubType, "StageAge", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(trigger.SubType, "StageItems", StringComparison.OrdinalIgnoreCase))
                {
                    if (trigger.ApprovalProcessId.HasValue)
                    {
                        // Any failure while loading the process or its members is swallowed. The
                        // member column then stays unset and is nulled by the clearing pass.
                        try
                        {
                            ApprovalProcess approvalProcess = new ApprovalProcess();
                            if (approvalProcess.LoadByPrimaryKey(trigger.ApprovalProcessId.Value))
                            {
                                ApprovalProcessMemberCollection memberCol = approvalProcess.ApprovalProcessMemberCollectionByApprovalProcessId;
                                if (memberCol != null && memberCol.Count > 0)
                                {
                                    // The member at index 0 of the collection is taken as the
                                    // first stage.
                                    ApprovalProcessMember firstMember = memberCol[0];
                                    if (firstMember.Id.HasValue)
                                    {
                                        trigger.ApprovalProcessMemberId = firstMember.Id.Value;
                                        setColumns.Add("ApprovalProcessMemberId");
                                        // Because settings ignores case, this overwrites any
                                        // existing IdApprovalProcessStage entry, which could only
                                        // have been null or unparsable to reach here. The XML loop
                                        // later turns the D-format string into N format.
                                        settings["idApprovalProcessStage"] = firstMember.Id.Value.ToString();
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Ignore if approval process cannot be loaded
                        }
                    }
                }
            }
            object packetTemplateObj;
            Guid packetTemplateGuid;
            if (settings.TryGetValue("IdPacketTemplate", out packetTemplateObj) && packetTemplateObj != null
                && Guid.TryParse(packetTemplateObj.ToString(), out packetTemplateGuid))
            {
                trigger.PacketTemplateId = packetTemplateGuid;
                setColumns.Add("PacketTemplateId");
                consumed.Add("IdPacketTemplate");
            }
            object docTypeFieldObj;
            Guid docTypeFieldGuid;
            if (settings.TryGetValue("IdDocTypeField", out docTypeFieldObj) && docTypeFieldObj != null
                && Guid.TryParse(docTypeFieldObj.ToString(), out docTypeFieldGuid))
            {
                trigger.DocTypeFieldId = docTypeFieldGuid;
                setColumns.Add("DocTypeFieldId");
                consumed.Add("IdDocTypeField");
            }
            // Fallback: the field may also arrive as "IdDocTypeFieldId".
            if (!setColumns.Contains("DocTypeFieldId")
                && settings.TryGetValue("IdDocTypeFieldId", out object docTypeFieldIdAltObj)
                && docTypeFieldIdAltObj != null
                && Guid.TryParse(docTypeFieldIdAltObj.ToString(), out Guid docTypeFieldIdAltGuid))
            {
                trigger.DocTypeFieldId = docTypeFieldIdAltGuid;
                setColumns.Add("DocTypeFieldId");
            }
            // Clear any FK columns that were not submitted.
            if (!setColumns.Contains("CatalogId")) { trigger.CatalogId = null; }
            // Example: a trigger stored with DocTypeId X and saved without IdDocType ends up with
            // DocTypeId null.
            if (!setColumns.Contains("DocTypeId")) { trigger.DocTypeId = null; }
            if (!setColumns.Contains("ApprovalProcessId")) { trigger.ApprovalProcessId = null; }
            if (!setColumns.Contains("ApprovalProcessGroupId")) { trigger.ApprovalProcessGroupId = null; }
            if (!setColumns.Contains("ApprovalProcessMemberId")) { trigger.ApprovalProcessMemberId = null; }
            if (!setColumns.Contains("PacketTemplateId")) { trigger.PacketTemplateId = null; }
            if (!setColumns.Contains("DocTypeFieldId")) { trigger.DocTypeFieldId = null; }
            // Process interval / day / hour / minute → typed columns
            if (settings.TryGetValue("IdProcessInterval", out object processIntervalObj) && processIntervalObj != null && !string.IsNullOrEmpty(processIntervalObj.ToString()))
            {
                trigger.ProcessInterval = processIntervalObj.ToString();
                trigger.IsScheduled = true;
            }
            else
            {
                trigger.IsScheduled = false;
                trigger.ProcessInterval = null;
            }
            string chosenInterval = trigger.ProcessInterval ?? "";
            // Each interval uses a nested set of fields. Week, Month, Quarter and Year use day,
            // hour and minute; Day uses hour and minute; Hour uses only minute. Example: "Day"
            // gives hasDay false and hasHour and hasMinute true. These comparisons are
            // case-sensitive, and any other interval nulls all three columns.
            bool hasDayInterval = chosenInterval == "Week" || chosenInterval == "Month"
                               || chosenInterval == "Quarter" || chosenInterval == "Year";
            bool hasHourInterval = chosenInterval == "Day" || hasDayInterval;
            bool hasMinuteInterval = chosenInterval == "Hour" || hasHourInterval;
            // Always write or clear the typed columns based on the interval, so stale values
            // from a previous save don't round-trip onto a trigger whose interval no longer uses them.
            if (hasDayInterval && settings.TryGetValue("IdProcessDay", out object dayObj) && dayObj != null && !string.IsNullOrEmpty(dayObj.ToString()))
            {
                // A value that is present but fails int.TryParse leaves ProcessStartDay as it was
                // rather than nulling it. The same holds for hour and minute below.
                if (int.TryParse(dayObj.ToString(), out int dayVal)) { trigger.ProcessStartDay = dayVal; }
            }
            else { trigger.ProcessStartDay = null; }
            if (hasHourInterval && settings.TryGetValue("IdProcessHour", out object hourObj) && hourObj != null && !string.IsNullOrEmpty(hourObj.ToString()))
            {
                if (int.TryParse(hourObj.ToString(), out int hourVal)) { trigger.ProcessStartHour = hourVal; }
            }
            else { trigger.ProcessStartHour = null; }
            if (hasMinuteInterval && settings.TryGetValue("IdProcessMinute", out object minuteObj) && minuteObj != null && !string.IsNullOrEmpty(minuteObj.ToString()))
            {
                if (int.TryParse(minuteObj.ToString(), out int minuteVal)) { trigger.ProcessStartMinute = minuteVal; }
            }
            else { trigger.ProcessStartMinute = null; }
            // The interval keys are marked consumed whether or not they were sent, because their
            // values now live in typed columns.
            consumed.Add("IdProcessInterval");
            consumed.Add("IdProcessDay");
            consumed.Add("IdProcessHour");
            consumed.Add("IdProcessMinute");
            // Mark UI-only keys as consumed
            consumed.Add("IdUserIdsSelected");
            consumed.Add("IdGroupIdsSelected");
            consumed.Add("IdDocTypeFieldId");
            // Write the field id into the attributes of each field value setting.
            if (trigger.DocTypeFieldId.HasValue)
            {
                // "N" format is 32 hex digits without hyphens, the GUID form used throughout the
                // XML.
                string fieldIdStr = trigger.DocTypeFieldId.Value.ToString("N");
                string[] fieldValueProps = {
                    "idDocTypeFieldValue",
                    "idDocTypeFieldChoicesSelected",
                    "idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding",
                    "idDocTypeFieldDateValueOffset"
                };
                foreach (string prop in fieldValueProps)
                {
                    // Attributes are added only for value settings actually present in the map.
                    if (!settings.ContainsKey(prop)) { continue; }
                    string attrsKey = prop + "_attributes";
                    object existingAttrs;
                    if (settings.TryGetValue(attrsKey, out existingAttrs))
                    {
                        if (existingAttrs is Dictionary<string, string> asStrDict)
                        {
                            // Nested dictionaries and JObject compare keys with case, so the
                            // lower-case variant is removed before the canonical IdDocTypeFieldId
                            // is written. This stops two attributes that differ only in case.
                            // These edits change objects shared with the caller.
                            asStrDict.Remove("idDocTypeFieldId");
                            asStrDict["IdDocTypeFieldId"] = fieldIdStr;
                        }
                        else if (existingAttrs is Dictionary<string, object> asObjDict)
                        {
                            asObjDict.Remove("idDocTypeFieldId");
                            asObjDict["IdDocTypeFieldId"] = fieldIdStr;
                        }
                        else if (existingAttrs is JObject asJObject)
                        {
                            asJObject.Remove("idDocTypeFieldId");
                            asJObject["IdDocTypeFieldId"] = fieldIdStr;
                        }
                    }
                    else
                    {
                        // A value with no attributes entry gets a new one carrying just the field
                        // id. Attribute objects of any other type are left as they are.
                        settings[attrsKey] = new Dictionary<string, string> { { "IdDocTypeFieldId", fieldIdStr } };
                    }
                }
            }
            // Default the user/group evaluation source to the doc type, then the catalog,
            // then global when none was sent.
            if (settings.ContainsKey("idUserGroupEvaluationType") && !settings.ContainsKey("idUserGroupSourceId"))
            {
                // Source precedence is doc type, then catalog, then the literal "IdGlobal". It
                // applies only when an evaluation type was sent without a source.
                string sourceId;
                if (trigger.DocTypeId.HasValue) { sourceId = trigger.DocTypeId.Value.ToString("N"); }
                else if (trigger.CatalogId.HasValue) { sourceId = trigger.CatalogId.Value.ToString("N"); }
                else { sourceId = "IdGlobal"; }
                settings["idUserGroupSourceId"] = sourceId;
            }
            // Clear out stale advanced limits when not applicable
            if (string.Equals(trigger.Type, "ContentQuery", StringComparison.OrdinalIgnoreCase)
                || string.Equals(trigger.Type, "CodingQueueQuery", StringComparison.OrdinalIgnoreCase))
            {
                // idMaxRecordsToProcess is kept only for the AllLimited, FullText and
                // FieldValueLimited query types. If idContentQueryType is absent, the limit is
                // left alone.
                if (settings.TryGetValue("idContentQueryType", out object queryTypeObj) && queryTypeObj != null)
                {
                    string qt = queryTypeObj.ToString();
                    if (qt != "AllLimited" && qt != "FullText" && qt != "FieldValueLimited")
                    {
                        settings.Remove("idMaxRecordsToProcess");
                    }
                }
            }
            // Clear stale doc-type-field evaluation settings when not applicable
            HashSet<string> evaluationTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "ContentAge",
                "ContentCapture",
                "ContentDelay",
                "ContentDocTypeChange",
                "ContentField",
                "CodingQueueAge",
                "CodingQueueArrival",
                "CodingQueueCommit",
                "CodingQueueField",
                "PacketQuery",
                "QueueItems",
                "SignatureQueueAge",
                "WorkQueueAge",
                "WorkQueueArrival",
                "WorkQueueDeparture"
            };
            // For these trigger types a missing evaluation type becomes "None", which the next
            // block then uses to strip the field settings. A null Type is compared as "" and never
            // matches.
            if (evaluationTypes.Contains(trigger.Type ?? "") && !settings.ContainsKey("idDocTypeFieldEvaluationType"))
            {
                settings["idDocTypeFieldEvaluationType"] = "None";
            }
            // The removal applies to any trigger type that carries "None", not only those in the
            // set above. Because idDocTypeFieldValueType is removed too, the expansion block below
            // is skipped.
            if (settings.TryGetValue("idDocTypeFieldEvaluationType", out object docTypeFieldEvalTypeObj))
            {
                if (string.Equals(docTypeFieldEvalTypeObj?.ToString(), "None", StringComparison.OrdinalIgnoreCase))
                {
                    string[] docTypeFieldRelatedKeys = {
                        "idDocTypeFieldValueType",
                        "idDocTypeFieldValue",
                        "idDocTypeFieldChoicesSelected",
                        "idDocTypeFieldNumericRangeFromAndIncluding",
                        "idDocTypeFieldNumericRangeToAndIncluding",
                        "idDocTypeFieldDateValueOffset",
                        "idDocTypeFieldTextType",
                        "idDocTypeFieldDateType",
                        "idDocTypeFieldNumericType"
                    };
                    foreach (string key in docTypeFieldRelatedKeys)
                    {
                        settings.Remove(key);
                    }
                }
            }
            // Expand a combined value type (Choice, Text, Numeric, Date) into the full
            // value type plus its TextType/NumericType/DateType, filling in defaults.
            if (settings.TryGetValue("idDocTypeFieldValueType", out object combinedValueTypeObj))
            {
                // Examples: "Text" with idDocTypeFieldTextType "Contains" becomes "TextContains",
                // and "Choice" becomes "TextEquals" without adding a TextType key. A TextType key
                // that exists with a null value yields "TextEquals" but stays null itself, because
                // its key is present.
                string combinedValue = combinedValueTypeObj?.ToString() ?? "";
                if (string.Equals(combinedValue, "Choice", StringComparison.OrdinalIgnoreCase))
                {
                    settings["idDocTypeFieldValueType"] = "TextEquals";
                }
                else if (string.Equals(combinedValue, "Text", StringComparison.OrdinalIgnoreCase))
                {
                    string textType = settings.TryGetValue("idDocTypeFieldTextType", out object ttObj)
                        ? (ttObj?.ToString() ?? "Equals") : "Equals";
                    settings["idDocTypeFieldValueType"] = "Text" + textType;
                    if (!settings.ContainsKey("idDocTypeFieldTextType")) { settings["idDocTypeFieldTextType"] = textType; }
                }
                else if (string.Equals(combinedValue, "Numeric", StringComparison.OrdinalIgnoreCase))
                {
                    string numericType = settings.TryGetValue("idDocTypeFieldNumericType", out object ntObj)
                        ? (ntObj?.ToString() ?? "Equals") : "Equals";
                    settings["idDocTypeFieldValueType"] = "Numeric" + numericType;
                    if (!settings.ContainsKey("idDocTypeFieldNumericType")) { settings["idDocTypeFieldNumericType"] = numericType; }
                }
                else if (string.Equals(combinedValue, "Date", StringComparison.OrdinalIgnoreCase))
                {
                    string dateType = settings.TryGetValue("idDocTypeFieldDateType", out object dtObj)
                        ? (dtObj?.ToString() ?? "LessThanOrEqualToCurrentPlusOffset") : "LessThanOrEqualToCurrentPlusOffset";
                    settings["idDocTypeFieldValueType"] = "Date" + dateType;
                    if (!settings.ContainsKey("idDocTypeFieldDateType")) { settings["idDocTypeFieldDateType"] = dateType; }
                }
                else
                {
                    // Accept the split format too (ValueType="TextFoo" with TextType omitted).
                    bool isChoice = settings.ContainsKey("idDocTypeFieldChoicesSelected");
                    if (combinedValue.StartsWith("Text", StringComparison.OrdinalIgnoreCase) && !isChoice
                        && !settings.ContainsKey("idDocTypeFieldTextType"))
                    {
                        // Split format example: "TextContains" with no TextType key stores
                        // "Contains" (Substring(4) drops "Text"). When choices are selected this
                        // branch is skipped. Plain "Text", "Numeric" and "Date" never get here,
                        // because the branches above match them first.
                        settings["idDocTypeFieldTextType"] = combinedValue.Substring(4);
                    }
                    else if (combinedValue.StartsWith("Numeric", StringComparison.OrdinalIgnoreCase)
                        && !settings.ContainsKey("idDocTypeFieldNumericType"))
                    {
                        // Substring(7) drops the seven letters of "Numeric", so
                        // "NumericGreaterThan" yields "GreaterThan".
                        settings["idDocTypeFieldNumericType"] = combinedValue.Substring(7);
                    }
                    else if (combinedValue.StartsWith("Date", StringComparison.OrdinalIgnoreCase)
                        && !settings.ContainsKey("idDocTypeFieldDateType"))
                    {
                        settings["idDocTypeFieldDateType"] = combinedValue.Substring(4);
                    }
                }
            }
            // Helper GUIDs used for picker filtering are stored in "N" format.
            foreach (string helperKey in new[] { "idCatalogIdForSelection", "idDocTypeIdForSelection" })
            {
                // Helper values that do not parse as GUIDs are kept unchanged.
                if (settings.TryGetValue(helperKey, out object helperObj)
                    && helperObj != null
                    && Guid.TryParse(helperObj.ToString(), out Guid helperGuid))
                {
                    settings[helperKey] = helperGuid.ToString("N");
                }
            }
            // The returned list alone decides which keys reach the XML and in what order. Keys in
            // settings but not in the list are dropped.
            List<string> orderedKeys = GetCanonicalTriggerSettingsOrder(trigger.Type, trigger.SubType, settings, consumed);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("TriggerDetails");
            doc.AppendChild(root);
            foreach (string key in orderedKeys)
            {
                // Listed keys missing from the map, such as ones removed above, are skipped.
                if (!settings.TryGetValue(key, out object valueObj)) { continue; }
                string valueStr = valueObj?.ToString() ?? "";
                // Store a GUID value in "N" format.
                if (Guid.TryParse(valueStr, out Guid valueGuid))
                {
                    valueStr = valueGuid.ToString("N");
                }
                // The element name is the key with its first letter upper-cased, so
                // "idDocTypeFieldValue" becomes IdDocTypeFieldValue. The key must be non-empty and
                // form a valid XML name, otherwise key[0] or CreateElement throws.
                string capitalized = char.ToUpper(key[0]) + key.Substring(1);
                XmlElement element = doc.CreateElement(capitalized);
                element.InnerText = valueStr;
                bool writeEvenIfEmpty = false;
                // Attributes for a key are read from its "<key>_attributes" entry and may be a
                // string map, an object map or a JObject.
                if (settings.TryGetValue(key + "_attributes", out object attrsObj))
                {
                    Dictionary<string, string> attrsDict = null;
                    if (attrsObj is Dictionary<string, string> asStringDict)
                    {
                        attrsDict = asStringDict;
                    }
                    else if (attrsObj is Dictionary<string, object> asObjDict)
                    {
                        attrsDict = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, object> kvp in asObjDict)
                        {
                            // Object values are flattened with ToString, and nulls become empty
                            // strings.
                            attrsDict[kvp.Key] = kvp.Value?.ToString() ?? "";
                        }
                    }
                    else if (attrsObj is JObject asJObject)
                    {
                        attrsDict = new Dictionary<string, string>();
                        foreach (JProperty p in asJObject.Properties())
                        {
                            attrsDict[p.Name] = p.Value?.ToString() ?? "";
                        }
                    }
                    if (attrsDict != null && attrsDict.Count > 0)
                    {
                        // An element with any attributes is written even when its text is empty.
                        // For example, an empty idDocTypeFieldValue still keeps its
                        // IdDocTypeFieldId attribute.
                        writeEvenIfEmpty = true;
                        foreach (KeyValuePair<string, string> kvp in attrsDict)
                        {
                            XmlAttribute attr = doc.CreateAttribute(kvp.Key);
                            attr.Value = kvp.Value ?? "";
                            element.Attributes.Append(attr);
                        }
                    }
                }
                // Elements with empty text and no attributes are left out of the document.
                if (!string.IsNullOrEmpty(valueStr) || writeEvenIfEmpty)
                {
                    root.AppendChild(element);
                }
            }
            // OuterXml is the bare TriggerDetails element, with no XML declaration, because none
            // is added to the document.
            trigger.Xml = doc.OuterXml;
        }
    }
}
