/*
 * Helpers of the admin API controller for trigger settings and document folders.
 * GetCanonicalTriggerSettingsOrder looks up a fixed list of setting keys for a trigger type, or
 * for a type and subtype pair. It returns those keys that the caller's settings dictionary
 * actually holds, in the list's order, and leaves out entity keys and keys ending in
 * "_attributes". When no list matches, it returns the settings keys in the dictionary's own
 * enumeration order, with the same exclusions. GetDocumentFolderPath loads one DocumentFolder row
 * by id and returns its DocFolder string. The two methods share no state and can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.UI;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.CCWebServices;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Canonical field order per known trigger type.SubType.
        /// For unknown patterns the settings keys are returned in their own order.
        /// </summary>
        private List<string> GetCanonicalTriggerSettingsOrder(string triggerType, string triggerSubType,
            Dictionary<string, object> settings, HashSet<string> entityKeys)
        {
            // The lookup table is rebuilt on every call and compares keys with OrdinalIgnoreCase,
            // so "contentage" finds the same list as "ContentAge". Each key is either a bare
            // trigger type such as "ContentCheckIn" or a type and subtype joined by a dot such as
            // "ContentField.Update". Each array sets the order of the keys it names and also acts
            // as a filter. When a trigger matches, any settings key that is absent from its array
            // is not returned at all. A new setting for a known trigger must be added to the right
            // array here, or callers will never see it.
            var canonicalOrders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
            {
                ["ContentAge"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idContentAgeType","idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ContentCapture"] = new[] {
                    "idCaptureSourceType","idCaptureFormatType","idCaptureFormats",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentCheckIn"] = new[] { "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentCheckOut"] = new[] { "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentDelay"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ContentDelete"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentDocTypeChange"] = new[] {
                    "idCaptureFormatType","idCaptureFormats",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentField.Update"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentField.UpdateGlobalGlobal"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentField.UpdateGlobalDocTypeGlobal"] = new[] {
                    "idCatalogIdForSelection","idDocTypeIdForSelection",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ContentField.Age"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ContentQuery"] = new[] {
                    "idContentQueryType","idContentQueryReturnType",
                    "idContentQueryFullTextString","idMaxRecordsToProcess",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idCaptureFormatType","idCaptureFormats",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ContentRevisionUpload"] = new[] {
                    "idCaptureSourceType","idCaptureFormatType","idCaptureFormats",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["WorkQueueAge"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["WorkQueueArrival"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["WorkQueueDeparture"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["CodingQueueAge"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idContentAgeType","idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["CodingQueueArrival"] = new[] {
                    "idCaptureSourceType","idCaptureFormatType","idCaptureFormats",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["CodingQueueCommit"] = new[] {
                    "idCaptureSourceType","idCaptureFormatType","idCaptureFormats",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["CodingQueueDelete"] = new[] { "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["CodingQueueField.Update"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId" },
                ["CodingQueueField.Age"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["CodingQueueQuery"] = new[] {
                    "idContentQueryType","idContentQueryReturnType",
                    "idContentQueryFullTextString","idMaxRecordsToProcess",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idCaptureFormatType","idCaptureFormats",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ApprovalProcessQuery.Age"] = new[] {
                    "idAPGroupEvaluationType","idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ApprovalProcessQuery.AssignmentUpdate"] = new[] { "idApprovalProcessEvaluationType","idUserGroupEvaluationType","idUserGroupSourceId" },
                ["ApprovalProcessQuery.Items"] = new[] {
                    "idAPGroupEvaluationType","idApprovalProcessTotalItems",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ApprovalProcessQuery.StageAge"] = new[] {
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["ApprovalProcessQuery.StageChange"] = new[] {
                    "idAPGroupEvaluationType","idApprovalProcessStageChangeType",
                    "idDocTypeFieldEvaluationType","idDocTypeFieldValueType","idDocTypeFieldValue",
                    "idDocTypeFieldChoicesSelected",
                    "idDocTypeFieldNumericRangeFromAndIncluding","idDocTypeFieldNumericRangeToAndIncluding",
                    "idDocTypeFieldDateValueOffset","idDocTypeFieldTextType","idDocTypeFieldDateType","idDocTypeFieldNumericType" },
                ["ApprovalProcessQuery.StageItems"] = new[] {
                    "idApprovalProcessStageTotalItems",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["PacketQuery.Complete"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["PacketQuery.InComplete"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.CodingGlobal"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idCodingQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.CodingCatalog"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idCodingQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.CodingDocType"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idCodingQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.ApprovalGlobal"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idApprovalQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.ApprovalCatalog"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idApprovalQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.ApprovalDocType"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idApprovalQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.WorkGlobal"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idWorkQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.WorkCatalog"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idWorkQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["QueueItems.WorkDocType"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idUserGroupEvaluationType","idUserGroupSourceId",
                    "idWorkQueueTotalItems","idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["Reports.ReportSchedule"] = new[] {
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["SignatureQueueAge"] = new[] {
                    "idDocTypeFieldEvaluationType","idDocTypeFieldTextType","idDocTypeFieldNumericType",
                    "idDocTypeFieldDateType","idDocTypeFieldValue","idDocTypeFieldValueType",
                    "idDocTypeFieldChoicesSelected","idDocTypeFieldNumericRangeFromAndIncluding",
                    "idDocTypeFieldNumericRangeToAndIncluding","idDocTypeFieldDateValueOffset",
                    "idAgeMultiplier","idAgeInterval",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["SystemQuery.CaptureServiceItems"] = new[] {
                    "idSystemCaptureQueueTotalItems",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
                ["SystemQuery.LiveUsers"] = new[] {
                    "idSystemLiveUserTotal",
                    "idScheduleRun","idScheduleResetMultiplier","idScheduleResetInterval" },
            };

            // The lookup key starts as the bare type. triggerType may be null or empty at this
            // point, and the lookups below handle both cases without throwing.
            string triggerKey = triggerType;
            // A non-empty subtype makes a compound key: type "ApprovalProcessQuery" with subtype
            // "Items" gives "ApprovalProcessQuery.Items". If triggerType is null and the subtype
            // is "Items", concatenation treats the null as empty and yields ".Items", which
            // matches no table entry.
            if (!string.IsNullOrEmpty(triggerSubType))
                triggerKey = triggerType + "." + triggerSubType;

            // This stays null unless one of the two lookups below finds a list. A null value here
            // is what later sends the method down the fallback path, so the two branches never
            // both run.
            string[] canonicalOrder = null;
            // triggerKey is null only when triggerType is null and the subtype is null or empty.
            // In that case the lookup is skipped, because Dictionary throws on a null key.
            if (triggerKey != null)
                canonicalOrders.TryGetValue(triggerKey, out canonicalOrder);
            // A compound key that misses falls back to the bare type. With type "ContentAge" and
            // subtype "Daily", "ContentAge.Daily" misses, so the "ContentAge" list is used. With
            // type "ContentField" and an unknown subtype, both lookups miss, because the table has
            // no bare "ContentField" entry. A null type is swapped for an empty string so the call
            // cannot throw. No table key is empty, so canonicalOrder stays null.
            if (canonicalOrder == null)
                canonicalOrders.TryGetValue(triggerType ?? "", out canonicalOrder);

            // Result list. Its order is exactly the order in which keys are returned to the
            // caller.
            var expanded = new List<string>();
            // Records keys already added from the canonical list, ignoring case.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Known trigger. Only keys named in the array are candidates here, so the result can
            // never hold a settings key that the array does not name.
            if (canonicalOrder != null)
            {
                // The loop walks the array rather than the dictionary, which is what gives the
                // result the canonical order no matter how the settings were inserted.
                foreach (var key in canonicalOrder)
                {
                    // A key is kept only if all three tests pass: it is not an entity key, the
                    // settings dictionary contains it, and it does not end with "_attributes". For
                    // example, take "ContentCheckIn" with settings idUserGroupSourceId,
                    // idUserGroupEvaluationType and idNote, and an empty entityKeys. The result is
                    // idUserGroupEvaluationType then idUserGroupSourceId, and idNote is dropped.
                    // The entityKeys test runs first, so a null entityKeys throws here. Case
                    // matching for settings and entityKeys depends on the comparers they were
                    // built with.
                    if (!entityKeys.Contains(key) && settings.ContainsKey(key) && !key.EndsWith("_attributes"))
                    {
                        // Array keys that are missing from settings leave no gap and are simply
                        // skipped. The result can therefore be shorter than the array, or empty.
                        expanded.Add(key);
                        // Each key added from the canonical list is recorded here, keyed
                        // case-insensitively.
                        seen.Add(key);
                    }
                }
            }

            // Fallback: unknown trigger type — settings in their own order
            if (canonicalOrder == null)
            {
                // This loop runs only when both lookups missed, so seen is still empty here. Keys
                // come out in whatever order the settings dictionary yields when enumerated. A
                // null settings throws at this point.
                foreach (var key in settings.Keys)
                {
                    // This applies the same exclusions as the canonical path: keys ending in
                    // "_attributes" and entity keys are left out, and every other settings key is
                    // kept. For example, settings idA, idB_attributes and idC with entityKeys
                    // containing idC give just idA.
                    if (!seen.Contains(key) && !key.EndsWith("_attributes") && !entityKeys.Contains(key))
                        expanded.Add(key);
                }
            }

            // This never returns null. An empty list comes back when nothing qualifies, for
            // example when every matching key is an entity key or the settings hold none of the
            // canonical keys.
            return expanded;
        }

        /// <summary>
        /// Resolve a document folder id to its DocFolder path string. Returns
        /// null if id is null or if no matching folder row is found.
        /// </summary>
        private string GetDocumentFolderPath(Guid? documentFolderId)
        {
            // A missing id returns null at once, without creating a business object or touching
            // the database.
            if (!documentFolderId.HasValue)
                return null;
            // A new, empty business object is created because LoadByPrimaryKey fills this instance
            // in place. Its DocFolder property is read only after a successful load.
            var df = new DocumentFolder();
            // EntitySpaces' LoadByPrimaryKey returns false when no row has that key. That case
            // gives the same null as a missing id, so callers cannot tell an absent id from an
            // unknown one.
            if (!df.LoadByPrimaryKey(documentFolderId.Value))
                return null;
            // Returns the loaded row's DocFolder value as stored, with no formatting, trimming or
            // substitution applied.
            return df.DocFolder;
        }

    } // END public partial class AdminController : ReactApiController
} // END namespace Dravobex.ContentCentral.WebUI.Api.Controllers
