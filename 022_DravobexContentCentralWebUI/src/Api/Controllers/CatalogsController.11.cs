/*
 * Provides three admin endpoints for one document type: replacing its zonal recognition zones,
 * listing its external field lookups with catalog details, and reordering those lookups. Every
 * endpoint applies the same gate in the same order before it touches data: a signed-in user, then
 * doc-type admin access, then a license edition other than Workgroup. Every endpoint also wraps
 * its work in a catch-all that logs the exception and returns only a generic message for an error
 * code. The zone update validates the whole request before it writes anything. Then, inside one
 * new database transaction, it upserts the submitted zones in request order, syncs each zone's
 * optional condition, and deletes stored zones that were not resubmitted. The order update
 * likewise checks the full ID list before it saves positions and one shared result limit in a
 * single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Treats the zone list as a full replacement. A zone whose id matches a stored zone of
        /// this doc type is updated. A zone with a blank or unknown id is inserted. Stored zones
        /// that are absent from the list are deleted along with their conditions. Example: stored A
        /// and B, request [B, new] gives B order 1, a new zone order 2, and A removed. An empty
        /// list deletes every stored zone.
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/zonal-recognition")]
        public IHttpActionResult UpdateZonalRecognition(Guid docTypeId, [FromBody] UpdateZonalRecognitionRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage zonal recognition");
                }

                // The license is built with no arguments, so this edition check does not depend on
                // the doc type or the request.
                Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Zonal Recognition is not available in Workgroup edition");
                }

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    return NotFoundError("Document type not found");
                }

                // A missing body becomes an empty request, so it is rejected by the Zones check
                // below instead of failing on a null reference.
                request = request ?? new UpdateZonalRecognitionRequest();
                if (request.Zones == null)
                {
                    return Error("VALIDATION_ERROR", "Zone list is required");
                }

                // Maps every field of this doc type, of all field types and line item types, by
                // id. Both the field to populate and the condition field must be found here, which
                // keeps zones from pointing at another doc type's fields. Fields with no id are
                // skipped.
                Dictionary<Guid, DocTypeField> fieldsById = new Dictionary<Guid, DocTypeField>();
                DocTypeFieldCollection searchableFields = new DocTypeFieldCollection();
                searchableFields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.Both);
                foreach (DocTypeField field in searchableFields)
                {
                    if (field.Id.HasValue)
                    {
                        fieldsById[field.Id.Value] = field;
                    }
                }

                // This applies only when zones are submitted. An empty list with no fields still
                // reaches the save step and clears the stored zones.
                if (fieldsById.Count == 0 && request.Zones.Count > 0)
                {
                    return Error("VALIDATION_ERROR", "No searchable fields are available for zonal recognition");
                }

                // requestedZoneIds catches the same zone id sent twice. conditionValues holds
                // "field to populate | trimmed condition value" keys, compared ordinally, so
                // "Acme" and "acme" count as different values.
                HashSet<Guid> requestedZoneIds = new HashSet<Guid>();
                HashSet<string> conditionValues = new HashSet<string>(StringComparer.Ordinal);
                // Every check runs over all zones before any write, and the first failure returns
                // at once. A rejected request therefore leaves the stored zones untouched.
                for (int i = 0; i < request.Zones.Count; i++)
                {
                    UpdateZonalRecognitionZoneRequest zoneRequest = request.Zones[i];
                    if (zoneRequest == null)
                    {
                        return Error("VALIDATION_ERROR", "Zone payload is invalid");
                    }

                    // A blank id marks a new zone. Here the id is only checked for format and
                    // uniqueness, not existence. An id that parses but is not stored is inserted
                    // as a new zone later.
                    if (!String.IsNullOrWhiteSpace(zoneRequest.Id))
                    {
                        Guid existingZoneId;
                        if (!Guid.TryParse(zoneRequest.Id, out existingZoneId))
                        {
                            return Error("VALIDATION_ERROR", "Invalid zone id");
                        }

                        if (!requestedZoneIds.Add(existingZoneId))
                        {
                            return Error("VALIDATION_ERROR", "Duplicate zone id in request");
                        }
                    }

                    Guid fieldId;
                    if (!Guid.TryParse(zoneRequest.FieldId, out fieldId) || !fieldsById.ContainsKey(fieldId))
                    {
                        return Error("VALIDATION_ERROR", "Invalid field to populate");
                    }

                    // Page numbers are 1-based. Position, size and tolerance values are not
                    // range-checked.
                    if (zoneRequest.PageNumber < 1)
                    {
                        return Error("VALIDATION_ERROR", "Page number must be at least 1");
                    }

                    ZonalRecognitionType recognitionType;
                    // A null type becomes "", which fails to parse, so the recognition type is
                    // effectively required. Matching ignores case.
                    if (!Enum.TryParse(zoneRequest.RecognitionType ?? "", true, out recognitionType))
                    {
                        return Error("VALIDATION_ERROR", "Invalid recognition type");
                    }

                    // Both lengths must be non-negative for every recognition type, even when they
                    // are not used.
                    if (zoneRequest.CustomBarcodeMinLength < 0 || zoneRequest.CustomBarcodeMaxLength < 0)
                    {
                        return Error("VALIDATION_ERROR", "Custom barcode lengths cannot be negative");
                    }

                    // Min and max are compared only for Barcode zones where both are positive. For
                    // example, min 8 with max 4 is rejected, but min 8 with max 0 passes.
                    if (recognitionType == ZonalRecognitionType.Barcode
                        && zoneRequest.CustomBarcodeMinLength > 0
                        && zoneRequest.CustomBarcodeMaxLength > 0
                        && zoneRequest.CustomBarcodeMinLength > zoneRequest.CustomBarcodeMaxLength)
                    {
                        return Error(
                            "VALIDATION_ERROR",
                            "The custom barcode minimum length cannot exceed the maximum length.");
                    }

                    if (!String.IsNullOrWhiteSpace(zoneRequest.CustomBarcodeType))
                    {
                        try
                        {
                            // Called only to see whether the text is accepted, and a throw means
                            // invalid. The parsed value is discarded here and computed again in
                            // the save loop.
                            Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.ParseBarcodeType(
                                zoneRequest.CustomBarcodeType);
                        }
                        catch
                        {
                            return Error("VALIDATION_ERROR", "Invalid custom barcode type");
                        }
                    }

                    // Condition settings are validated only when enabled. When disabled they are
                    // ignored, and any stored condition for the zone is deleted during save.
                    if (zoneRequest.ConditionEnabled)
                    {
                        Guid conditionFieldId;
                        if (!Guid.TryParse(zoneRequest.ConditionFieldId, out conditionFieldId) || !fieldsById.ContainsKey(conditionFieldId))
                        {
                            return Error("VALIDATION_ERROR", "Invalid condition field");
                        }

                        // A zone cannot be conditioned on the same field it fills.
                        if (conditionFieldId == fieldId)
                        {
                            return Error("VALIDATION_ERROR", "Condition field cannot be the same as field to populate");
                        }

                        RecognitionZoneConditionOperator conditionOperator;
                        if (!Enum.TryParse(zoneRequest.ConditionOperator ?? "", true, out conditionOperator))
                        {
                            return Error("VALIDATION_ERROR", "Invalid condition operator");
                        }

                        // The trimmed value is the one checked here and the one stored later, so
                        // surrounding spaces never distinguish two conditions.
                        string conditionValue = (zoneRequest.ConditionValue ?? "").Trim();
                        if (String.IsNullOrWhiteSpace(conditionValue))
                        {
                            return Error("VALIDATION_ERROR", "Condition value is required when condition is enabled");
                        }

                        // The key uses the field to populate, not the condition field. For
                        // example, two zones filling field F with values "X" and " X " both give
                        // "F|X", and the second is rejected.
                        string conditionValueKey = fieldId.ToString("N") + "|" + conditionValue;
                        if (!conditionValues.Add(conditionValueKey))
                        {
                            return Error("VALIDATION_ERROR", "Condition value is already established for this field");
                        }
                    }
                }

                // Stored zone ids are loaded once, before the transaction. The same set decides
                // update versus insert and which zones to delete.
                DocTypeFieldRecognitionZoneCollection existingZones = new DocTypeFieldRecognitionZoneCollection();
                existingZones.LoadZonesByDocType(docTypeId);

                HashSet<Guid> existingZoneIds = new HashSet<Guid>(existingZones.Cast<DocTypeFieldRecognitionZone>()
                    .Where(z => z.Id.HasValue)
                    .Select(z => z.Id.Value));

                // All zone and condition saves and deletes run in one new transaction scope.
                // Complete is reached only after every write; the early SAVE_ERROR return and any
                // exception leave the scope without it.
                using (DatabaseTransactionScope scope = new DatabaseTransactionScope(
                    esTransactionScopeOption.RequiresNew))
                {
                    HashSet<Guid> keptZoneIds = new HashSet<Guid>();
                    // Item order starts at 1 and follows the request array, so the stored order
                    // mirrors the client's list.
                    int itemOrder = 1;
                    foreach (UpdateZonalRecognitionZoneRequest zoneRequest in request.Zones)
                    {
                        DocTypeFieldRecognitionZone zone = null;
                        Guid existingZoneId;
                        // Only an id that is already stored for this doc type loads an existing
                        // zone. Any other id falls through to a new row.
                        if (!String.IsNullOrWhiteSpace(zoneRequest.Id)
                            && Guid.TryParse(zoneRequest.Id, out existingZoneId)
                            && existingZoneIds.Contains(existingZoneId))
                        {
                            zone = new DocTypeFieldRecognitionZone();
                            zone.LoadByPrimaryKey(existingZoneId);
                        }

                        if (zone == null)
                        {
                            zone = new DocTypeFieldRecognitionZone();
                            zone.AddNew();
                            // DocTypeId is set only on new rows. Loaded zones came from this doc
                            // type's own zone list.
                            zone.DocTypeId = docTypeId;
                        }

                        // Parse cannot fail here because the validation loop already accepted this
                        // field id.
                        Guid fieldId = Guid.Parse(zoneRequest.FieldId);
                        zone.DocTypeFieldId = fieldId;
                        zone.Enabled = zoneRequest.Enabled;
                        zone.PageNumber = zoneRequest.PageNumber < 1 ? 1 : zoneRequest.PageNumber;
                        zone.LeftPosition = zoneRequest.LeftPosition;
                        zone.TopPosition = zoneRequest.TopPosition;
                        zone.Width = zoneRequest.Width;
                        zone.Height = zoneRequest.Height;
                        zone.HorizontalTolerance = zoneRequest.HorizontalTolerance;
                        zone.VerticalTolerance = zoneRequest.VerticalTolerance;
                        ZonalRecognitionType parsedRecognitionType;
                        // This text already passed the same case-insensitive parse during
                        // validation, so the TryParse result is not checked again.
                        string zoneRecognitionTypeText = zoneRequest.RecognitionType ?? ZonalRecognitionType.Ocr.ToString();
                        Enum.TryParse(zoneRecognitionTypeText, true, out parsedRecognitionType);
                        zone.RecognitionTypeEnum = parsedRecognitionType;
                        // Defaults to Any when no custom barcode type is given. A given type is
                        // parsed again to get the value that validation discarded.
                        Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.BarcodeType barcodeType =
                            Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.BarcodeType.Any;
                        if (!String.IsNullOrWhiteSpace(zoneRequest.CustomBarcodeType))
                        {
                            try
                            {
                                barcodeType = Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.ParseBarcodeType(
                                    zoneRequest.CustomBarcodeType);
                            }
                            catch
                            {
                                barcodeType = Dravobex.ContentCentral.BusinessObjects.Imaging.Utility.GdImage.BarcodeType.Any;
                            }
                        }
                        zone.CustomBarcodeTypeEnum = barcodeType;
                        zone.CustomBarcodeMinLength = zoneRequest.CustomBarcodeMinLength < 0
                            ? 0 : zoneRequest.CustomBarcodeMinLength;
                        zone.CustomBarcodeMaxLength = zoneRequest.CustomBarcodeMaxLength < 0
                            ? 0 : zoneRequest.CustomBarcodeMaxLength;
                        zone.RemoveSpaces = zoneRequest.RemoveSpaces;
                        zone.ZonalRemovePage = zoneRequest.RemovePageWhenQualified;
                        zone.DocBreakOnZonal = zoneRequest.BeginNewDocumentOnQualifiedZone;
                        zone.DocBreakOnZonalNewValue = zoneRequest.BeginNewDocumentOnlyIfValueChanges;
                        zone.UseRegularExpression = zoneRequest.UseRegularExpression;
                        // The pattern is kept only while regular expressions are on. Otherwise it
                        // is cleared, so an old pattern does not linger on the row.
                        zone.RegularExpression = zoneRequest.UseRegularExpression
                            ? (zoneRequest.RegularExpression ?? "")
                            : "";
                        zone.ItemOrder = itemOrder++;
                        // Saving a new row is expected to assign its Id. The check below stops the
                        // request, before Complete, if it did not.
                        zone.Save();

                        if (!zone.Id.HasValue)
                        {
                            return Error("SAVE_ERROR", "Failed to save zone");
                        }

                        // Records every zone that survives this request, inserted ones included.
                        // The delete pass below checks stored ids against this set.
                        keptZoneIds.Add(zone.Id.Value);

                        // A condition is loaded by the zone's id, so each zone has at most one
                        // condition row.
                        DocTypeFieldRecognitionZoneCondition condition = new DocTypeFieldRecognitionZoneCondition();
                        if (zoneRequest.ConditionEnabled)
                        {
                            // This parse was validated along with the zone, so it cannot fail.
                            Guid conditionFieldId = Guid.Parse(zoneRequest.ConditionFieldId);
                            if (!condition.LoadByPrimaryKey(zone.Id.Value))
                            {
                                condition.AddNew();
                                condition.DocTypeFieldRecognitionZoneId = zone.Id.Value;
                                condition.DocTypeId = docTypeId;
                            }

                            condition.DocTypeFieldId = conditionFieldId;
                            condition.DocTypeFieldValue = (zoneRequest.ConditionValue ?? "").Trim();
                            RecognitionZoneConditionOperator conditionOperatorValue;
                            // The operator text already passed validation, so the Equals fallback
                            // and the ignored TryParse result do not change the outcome here.
                            string conditionOperatorText = zoneRequest.ConditionOperator ?? RecognitionZoneConditionOperator.Equals.ToString();
                            Enum.TryParse(conditionOperatorText, true, out conditionOperatorValue);
                            condition.ConditionOperatorEnum = conditionOperatorValue;
                            condition.Save();
                        }
                        else if (condition.LoadByPrimaryKey(zone.Id.Value))
                        {
                            condition.MarkAsDeleted();
                            condition.Save();
                        }
                    }

                    // Removes zones that were stored but not resubmitted. Each zone's condition is
                    // deleted before the zone itself, so no condition row is left for a zone that
                    // is gone.
                    foreach (Guid existingId in existingZoneIds)
                    {
                        if (!keptZoneIds.Contains(existingId))
                        {
                            DocTypeFieldRecognitionZoneCondition staleCondition = new DocTypeFieldRecognitionZoneCondition();
                            if (staleCondition.LoadByPrimaryKey(existingId))
                            {
                                staleCondition.MarkAsDeleted();
                                staleCondition.Save();
                            }

                            DocTypeFieldRecognitionZone staleZone = new DocTypeFieldRecognitionZone();
                            if (staleZone.LoadByPrimaryKey(existingId))
                            {
                                staleZone.MarkAsDeleted();
                                staleZone.Save();
                            }
                        }
                    }

                    // Runs only after every upsert and delete has succeeded.
                    scope.Complete();
                }

                return Success(new MessageResponse<string>("Zonal recognition settings saved successfully"));
            }
            catch (Exception ex)
            {
                // The client gets only the generic message for the code. Exception details go to
                // the log alone.
                LogException(ex);
                return Error("ZONAL_RECOGNITION_UPDATE_ERROR", ErrorCodes.GenericMessageFor("ZONAL_RECOGNITION_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Returns doc type and catalog details, the lookup list, and one shared max-results value
        /// for the doc type's lookups, after the same user, access and license checks as the other
        /// endpoints.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/field-lookups")]
        public IHttpActionResult GetFieldLookups(Guid docTypeId)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage field lookups");
                }

                Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Field lookup integration is not available in Workgroup edition");
                }

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    return NotFoundError("Document type not found");
                }

                // The navigation property is used first. If it gives no catalog, an empty one is
                // loaded by CatalogId. With no CatalogId, the catalog fields come back blank.
                Catalog catalog = docType.UpToCatalogByCatalogId ?? new Catalog();
                if (catalog.Id == null && docType.CatalogId != null)
                {
                    catalog.LoadByPrimaryKey(docType.CatalogId.Value);
                }

                DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
                lookups.LoadByDocTypeId(docTypeId);

                List<FieldLookupListItemResponse> lookupItems = BuildFieldLookupListItems(lookups);

                // Only lookups whose WorkflowOnly is explicitly false count as form-capable. A
                // null WorkflowOnly is excluded.
                List<DocTypeFieldExternalLookup> formCapableLookups = lookups
                    .Cast<DocTypeFieldExternalLookup>()
                    .Where(x => x.WorkflowOnly.HasValue && !x.WorkflowOnly.Value)
                    .ToList();

                // Reads MaxResults from the first form-capable lookup in load order, defaulting to
                // 1 when it is null or there is none. Example: [workflow-only with 10, form lookup
                // with 5] gives 5. The order endpoint writes one MaxResults to all lookups, so any
                // one of them reflects the shared value.
                int maxResults = formCapableLookups.Count > 0
                    ? (formCapableLookups[0].MaxResults.GetValueOrDefault(1))
                    : 1;

                // CatalogId falls back to the doc type's own CatalogId when no catalog row was
                // loaded, so the id can be present even when the name and description are empty.
                FieldLookupListResponse response = new FieldLookupListResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name ?? "",
                    DocTypeDescription = docType.Description ?? "",
                    CatalogId = catalog.Id != null
                        ? catalog.Id.Value.ToString()
                        : (docType.CatalogId != null ? docType.CatalogId.Value.ToString() : ""),
                    CatalogName = catalog.Name ?? "",
                    CatalogDescription = catalog.Description ?? "",
                    MaxResults = maxResults,
                    ShowMaxResults = formCapableLookups.Count > 0,
                    Lookups = lookupItems
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_LOOKUP_LIST_ERROR", ErrorCodes.GenericMessageFor("FIELD_LOOKUP_LIST_ERROR"));
            }
        }

        /// <summary>
        /// The request must list every lookup of the doc type exactly once. Positions become 1..n
        /// in list order, and MaxResults is applied to all lookups.
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/field-lookups/order")]
        public IHttpActionResult UpdateFieldLookupOrder(Guid docTypeId, [FromBody] UpdateFieldLookupOrderRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage field lookups");
                }

                Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense license =
                    new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Field lookup integration is not available in Workgroup edition");
                }

                // A missing body becomes an empty request, which then fails the LookupIds check.
                request = request ?? new UpdateFieldLookupOrderRequest();
                if (request.LookupIds == null)
                {
                    return Error("VALIDATION_ERROR", "Lookup order payload is required");
                }

                DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
                lookups.LoadByDocTypeId(docTypeId);

                // Lookups with no id are left out, so they cannot be named in the request and are
                // not renumbered.
                Dictionary<Guid, DocTypeFieldExternalLookup> lookupsById = lookups
                    .Cast<DocTypeFieldExternalLookup>()
                    .Where(x => x.Id.HasValue)
                    .ToDictionary(x => x.Id.Value, x => x);

                // The count check, the per-id existence check and the duplicate check together
                // require an exact permutation. With stored {A,B,C}, [C,A,B] is accepted, [A,B]
                // fails on count, and [A,A,B] fails as a duplicate.
                if (request.LookupIds.Count != lookupsById.Count)
                {
                    return Error("VALIDATION_ERROR", "Lookup order payload does not match existing items");
                }

                List<Guid> orderedIds = new List<Guid>();
                HashSet<Guid> seenIds = new HashSet<Guid>();
                foreach (string lookupIdText in request.LookupIds)
                {
                    Guid lookupId;
                    if (!Guid.TryParse(lookupIdText, out lookupId) || !lookupsById.ContainsKey(lookupId))
                    {
                        return Error("VALIDATION_ERROR", "Invalid lookup id in order payload");
                    }

                    if (!seenIds.Add(lookupId))
                    {
                        return Error("VALIDATION_ERROR", "Duplicate lookup id in order payload");
                    }

                    orderedIds.Add(lookupId);
                }

                // Values below 1 are clamped, so 0 or -5 both store 1.
                int maxResults = request.MaxResults < 1 ? 1 : request.MaxResults;

                using (DatabaseTransactionScope scope = new DatabaseTransactionScope(esTransactionScopeOption.RequiresNew))
                {
                    // MaxResults is written to every lookup, workflow-only ones included. This is
                    // why GetFieldLookups can read the shared value from a single lookup.
                    for (int i = 0; i < orderedIds.Count; i++)
                    {
                        DocTypeFieldExternalLookup lookup = lookupsById[orderedIds[i]];
                        lookup.ItemOrder = i + 1;
                        lookup.MaxResults = maxResults;
                    }

                    // One Save call on the loaded collection persists the edits made through
                    // lookupsById, all inside the transaction.
                    lookups.Save();
                    scope.Complete();
                }

                return Success(new MessageResponse<string>("Field lookups updated successfully"));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_LOOKUP_ORDER_ERROR", ErrorCodes.GenericMessageFor("FIELD_LOOKUP_ORDER_ERROR"));
            }
        }
    }
}
