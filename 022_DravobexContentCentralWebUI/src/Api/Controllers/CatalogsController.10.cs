/*
 * Serves the post-scan queue settings and the zonal recognition settings of a document type, and
 * turns retention policy period and interval definitions into option lists. Every endpoint runs in
 * the same order: resolve the current user, check doc-type admin access, load the document type,
 * then build or apply the settings. Any exception is logged and returned as a 400 with a generic
 * message. The post-scan GET and PUT both call BuildPostScanQueueUsers, and the PUT accepts a user
 * only if that user is in the qualified id set it returns. The zonal GET builds the field
 * responses first, keyed by id, so that zones and their conditions can look up field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Parses a build item type name without regard to case and returns false for a null or
        /// blank value. Enum.TryParse also accepts numeric strings and comma-separated names, so a
        /// true result does not by itself prove the value is a declared member.
        /// </summary>
        private static bool TryParseFileItemType(string value, out DocTypeFileBuildItemType itemType)
        {
            // The out parameter must be assigned before the early return, so DocumentType is the
            // value callers see when the input is blank.
            itemType = DocTypeFileBuildItemType.DocumentType;
            if (string.IsNullOrWhiteSpace(value))
                return false;

            return Enum.TryParse(value, true, out itemType);
        }

        /// <summary>
        /// Reverse lookup of PeriodTypes: returns the key of the first entry whose value equals
        /// periodValue. It returns null when no value is given or nothing matches, and if two keys
        /// share a value, the first one enumerated wins.
        /// </summary>
        private static string GetPeriodKeyFromValue(decimal? periodValue)
        {
            if (!periodValue.HasValue)
                return null;

            foreach (var period in DocTypeRetentionPolicy.PeriodTypes)
            {
                if (period.Value == periodValue.Value)
                    return period.Key;
            }

            return null;
        }

        /// <summary>
        /// Builds one option per PeriodTypes entry in enumeration order, using the plural label.
        /// MaxMultiplier is 99 for "Year" and "Quarter" and 999 for every other key, such as
        /// "Week".
        /// </summary>
        private static List<PeriodTypeOptionResponse> BuildPeriodTypeOptions()
        {
            var result = new List<PeriodTypeOptionResponse>();
            foreach (var period in DocTypeRetentionPolicy.PeriodTypes)
            {
                result.Add(new PeriodTypeOptionResponse
                {
                    Value = period.Key,
                    Label = DocTypeRetentionPolicy.PeriodTypePlural(period.Key),
                    MaxMultiplier = (period.Key == "Year" || period.Key == "Quarter") ? 99 : 999
                });
            }
            return result;
        }

        /// <summary>
        /// Builds one option per IntervalEnum member, in the order Enum.GetValues returns them,
        /// which is ascending underlying value.
        /// </summary>
        private static List<IntervalTypeOptionResponse> BuildIntervalTypeOptions()
        {
            var result = new List<IntervalTypeOptionResponse>();
            foreach (DocTypeRetentionPolicy.IntervalEnum value in
                Enum.GetValues(typeof(DocTypeRetentionPolicy.IntervalEnum)))
            {
                // Only the four calendar-based intervals let the user pick a start day. All other
                // members report HasStartDay false.
                bool hasStartDay = value == DocTypeRetentionPolicy.IntervalEnum.Weekly
                    || value == DocTypeRetentionPolicy.IntervalEnum.Monthly
                    || value == DocTypeRetentionPolicy.IntervalEnum.Quarterly
                    || value == DocTypeRetentionPolicy.IntervalEnum.Yearly;

                // Stays 1 for intervals without a start day. For the four others it becomes the
                // PeriodTypes value of the matching key, cast to int, which truncates any
                // fractional part.
                int maxStart = 1;
                if (value == DocTypeRetentionPolicy.IntervalEnum.Weekly)
                    maxStart = (int)DocTypeRetentionPolicy.PeriodTypes["Week"];
                else if (value == DocTypeRetentionPolicy.IntervalEnum.Monthly)
                    maxStart = (int)DocTypeRetentionPolicy.PeriodTypes["Month"];
                else if (value == DocTypeRetentionPolicy.IntervalEnum.Quarterly)
                    maxStart = (int)DocTypeRetentionPolicy.PeriodTypes["Quarter"];
                else if (value == DocTypeRetentionPolicy.IntervalEnum.Yearly)
                    maxStart = (int)DocTypeRetentionPolicy.PeriodTypes["Year"];

                result.Add(new IntervalTypeOptionResponse
                {
                    Value = value.ToString(),
                    Label = value.ToLocalizedString<DocTypeRetentionPolicy.IntervalEnum>() ?? value.ToString(),
                    HasStartDay = hasStartDay,
                    MaxStartDay = maxStart
                });
            }
            return result;
        }

        /// <summary>
        /// Gets the post-scan queue configuration for a document type.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/post-scan-queue")]
        public IHttpActionResult GetPostScanQueue(Guid docTypeId)
        {
            try
            {
                // Checks run in order: no user gives 401, no admin access gives 403, an unknown
                // document type gives 404.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage post-scan queue settings");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // When the document type has no catalog, this object stays unloaded, and the ??
                // fallbacks below turn its id, name and description into empty strings.
                var catalog = new Catalog();
                if (docType.CatalogId.HasValue)
                    catalog.LoadByPrimaryKey(docType.CatalogId.Value);

                var qualifiedUserIds = new HashSet<Guid>();
                // The empty set created above is only a placeholder; the out parameter replaces
                // it. Only the returned user list is used here.
                var users = BuildPostScanQueueUsers(docTypeId, out qualifiedUserIds);

                var response = new PostScanQueueResponse
                {
                    DocTypeId = docType.Id?.ToString(),
                    DocTypeName = docType.Name,
                    DocTypeDescription = docType.Description ?? "",
                    CatalogId = catalog.Id?.ToString() ?? "",
                    CatalogName = catalog.Name ?? "",
                    CatalogDescription = catalog.Description ?? "",
                    SelectedUserId = docType.NonQCardUser?.ToString(),
                    Users = users
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The client gets the generic message
                // for the code with status 400 rather than 500.
                LogException(ex);
                return Error("POST_SCAN_QUEUE_LOAD_ERROR", ErrorCodes.GenericMessageFor("POST_SCAN_QUEUE_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Updates the post-scan queue configuration for a document type.
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/post-scan-queue")]
        public IHttpActionResult UpdatePostScanQueue(Guid docTypeId, [FromBody] UpdatePostScanQueueRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage post-scan queue settings");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Replacing a null body lets the next check return the "User selection is
                // required" validation error instead of a NullReferenceException that the catch
                // would report as an update error.
                request = request ?? new UpdatePostScanQueueRequest();

                if (string.IsNullOrWhiteSpace(request.UserId))
                    return Error("VALIDATION_ERROR", "User selection is required", HttpStatusCode.BadRequest);

                if (!Guid.TryParse(request.UserId, out var userId))
                    return Error("VALIDATION_ERROR", "Invalid user id", HttpStatusCode.BadRequest);

                var qualifiedUserIds = new HashSet<Guid>();
                // The user list is discarded here and only the qualified id set is used. It is
                // rebuilt on every PUT, so a user who lost permission after the GET is rejected.
                BuildPostScanQueueUsers(docTypeId, out qualifiedUserIds);

                if (!qualifiedUserIds.Contains(userId))
                    return Error("VALIDATION_ERROR", "Selected user does not have permission for this document type", HttpStatusCode.BadRequest);

                // Only the post-scan user is changed before Save persists the document type.
                docType.NonQCardUser = userId;
                docType.Save();

                return Success(new { message = "Post-scan queue updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("POST_SCAN_QUEUE_UPDATE_ERROR", ErrorCodes.GenericMessageFor("POST_SCAN_QUEUE_UPDATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets zonal recognition fields and zones for a document type.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/zonal-recognition")]
        public IHttpActionResult GetZonalRecognition(Guid docTypeId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError();

                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage zonal recognition");

                var userLicense = new UserLicense();
                // The edition check comes after the access check, so a Workgroup license returns
                // 403 even when the document type does not exist.
                if (userLicense.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Zonal Recognition is not available in Workgroup edition");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // Uses the catalog navigation property first. If that yields no loaded catalog, it
                // loads the catalog by the document type's CatalogId.
                var catalog = docType.UpToCatalogByCatalogId ?? new Catalog();
                if (!catalog.Id.HasValue && docType.CatalogId.HasValue)
                    catalog.LoadByPrimaryKey(docType.CatalogId.Value);

                var fields = new List<ZonalRecognitionFieldResponse>();
                var fieldMap = new Dictionary<Guid, ZonalRecognitionFieldResponse>();
                var fieldCollection = new DocTypeFieldCollection();
                // Only non-line-item fields are loaded, so zones or conditions that point at
                // line-item fields get an empty field name below.
                fieldCollection.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

                foreach (DocTypeField field in fieldCollection)
                {
                    // Fields without an id cannot be keyed in fieldMap and are skipped.
                    if (!field.Id.HasValue)
                        continue;

                    List<string> fieldChoices;
                    try
                    {
                        var choicesRaw = field.LocalOrSharedFieldChoices;
                        // Blank stored choices, or a null result from the parser, both become an
                        // empty list so FieldChoices is never null.
                        fieldChoices = !string.IsNullOrWhiteSpace(choicesRaw)
                            ? field.GetFieldChoicesAsList(choicesRaw) ?? new List<string>()
                            : new List<string>();
                    }
                    catch
                    {
                        // Keep the zonal recognition tab usable even if one field has malformed stored choice data.
                        fieldChoices = new List<string>();
                    }

                    var fieldResponse = new ZonalRecognitionFieldResponse
                    {
                        Id = field.Id.Value.ToString(),
                        Name = field.Name ?? "",
                        DataType = field.DataTypeEnum.ToString(),
                        UseEntryList = field.UseEntryList ?? false,
                        FieldChoices = fieldChoices
                    };

                    fields.Add(fieldResponse);
                    // A duplicate id overwrites the map entry, so the last field wins, while the
                    // list keeps both.
                    fieldMap[field.Id.Value] = fieldResponse;
                }

                // Sorting after the map is built is harmless because both hold the same response
                // objects. The comparison ignores case and uses the invariant culture.
                fields = fields.OrderBy(f => f.Name, StringComparer.InvariantCultureIgnoreCase).ToList();

                var zoneCollection = new DocTypeFieldRecognitionZoneCollection();
                zoneCollection.LoadZonesByDocType(docTypeId);
                // Zones without an id are dropped. A null ItemOrder sorts last through
                // int.MaxValue, and ties are broken by id so the order stays stable between calls.
                var zones = zoneCollection
                    .Cast<DocTypeFieldRecognitionZone>()
                    .Where(z => z.Id.HasValue)
                    .OrderBy(z => z.ItemOrder ?? int.MaxValue)
                    .ThenBy(z => z.Id.Value)
                    .Select(zone =>
                    {
                        var condition = new DocTypeFieldRecognitionZoneCondition();
                        // The condition shares the zone's primary key, so a zone has at most one
                        // condition. It is loaded with one query per zone.
                        var conditionLoaded = condition.LoadByPrimaryKey(zone.Id.Value);

                        var conditionFieldId = string.Empty;
                        var conditionFieldName = string.Empty;
                        // These defaults are returned when the zone has no condition row.
                        var conditionOperator = "NotSet";
                        var conditionValue = string.Empty;
                        var conditionSummary = string.Empty;

                        if (conditionLoaded)
                        {
                            if (condition.DocTypeFieldId.HasValue)
                            {
                                conditionFieldId = condition.DocTypeFieldId.Value.ToString();
                                // If the condition points at a field outside fieldMap, the id is
                                // still returned but the name stays empty.
                                if (fieldMap.ContainsKey(condition.DocTypeFieldId.Value))
                                    conditionFieldName = fieldMap[condition.DocTypeFieldId.Value].Name;
                            }

                            conditionOperator = condition.ConditionOperator ?? "NotSet";
                            conditionValue = condition.DocTypeFieldValue ?? "";

                            if (!string.IsNullOrWhiteSpace(conditionValue))
                            {
                                var fieldLabel = string.IsNullOrWhiteSpace(conditionFieldName)
                                    ? "Field"
                                    : conditionFieldName;
                                // A summary is built only when a value is set. For example, field
                                // "Amount", operator "GreaterThan" and value "100" give "[Amount]
                                // greaterthan (100)". Without a known field name the label is
                                // "Field".
                                conditionSummary = $"[{fieldLabel}] {conditionOperator.ToLowerInvariant()} ({conditionValue})";
                            }
                        }

                        // The zone's field name stays empty when the field id is not in fieldMap,
                        // for example a line-item field.
                        var zoneFieldId = zone.DocTypeFieldId.HasValue ? zone.DocTypeFieldId.Value.ToString() : "";
                        var zoneFieldName = "";
                        if (zone.DocTypeFieldId.HasValue && fieldMap.ContainsKey(zone.DocTypeFieldId.Value))
                            zoneFieldName = fieldMap[zone.DocTypeFieldId.Value].Name;

                        // Null columns fall back to the same values as the Defaults block below,
                        // except that Enabled and BeginNewDocumentOnQualifiedZone fall back to
                        // false here. ConditionEnabled reflects only whether a condition row
                        // exists, even if its value is empty. A null ItemOrder is reported as 0
                        // here, although it was sorted last above.
                        return new ZonalRecognitionZoneResponse
                        {
                            Id = zone.Id.Value.ToString(),
                            FieldId = zoneFieldId,
                            FieldName = zoneFieldName,
                            RecognitionType = zone.RecognitionTypeEnum.ToString(),
                            Enabled = zone.Enabled ?? false,
                            PageNumber = zone.PageNumber ?? 1,
                            LeftPosition = zone.LeftPosition ?? 0,
                            TopPosition = zone.TopPosition ?? 0,
                            Width = zone.Width ?? 1,
                            Height = zone.Height ?? 1,
                            HorizontalTolerance = zone.HorizontalTolerance ?? 0.5m,
                            VerticalTolerance = zone.VerticalTolerance ?? 0.5m,
                            RemoveSpaces = zone.RemoveSpaces ?? false,
                            RemovePageWhenQualified = zone.ZonalRemovePage ?? false,
                            BeginNewDocumentOnQualifiedZone = zone.DocBreakOnZonal ?? false,
                            BeginNewDocumentOnlyIfValueChanges = zone.DocBreakOnZonalNewValue ?? false,
                            UseRegularExpression = zone.UseRegularExpression ?? false,
                            RegularExpression = zone.RegularExpression ?? "",
                            CustomBarcodeType = GdImage.ConvertBarcodeTypeToString(zone.CustomBarcodeTypeEnum),
                            CustomBarcodeMinLength = zone.CustomBarcodeMinLength ?? 0,
                            CustomBarcodeMaxLength = zone.CustomBarcodeMaxLength ?? 0,
                            ConditionEnabled = conditionLoaded,
                            ConditionFieldId = conditionFieldId,
                            ConditionFieldName = conditionFieldName,
                            ConditionOperator = conditionOperator,
                            ConditionValue = conditionValue,
                            ConditionSummary = conditionSummary,
                            ItemOrder = zone.ItemOrder ?? 0
                        };
                    })
                    .ToList();

                // CatalogId falls back to the document type's own CatalogId when no catalog could
                // be loaded.
                var response = new ZonalRecognitionResponse
                {
                    DocTypeId = docType.Id?.ToString(),
                    DocTypeName = docType.Name,
                    CatalogId = catalog.Id?.ToString() ?? docType.CatalogId?.ToString(),
                    CatalogName = catalog.Name ?? "",
                    Fields = fields,
                    Zones = zones,
                    RecognitionTypes = BuildZonalRecognitionTypeOptions(),
                    ConditionOperators = BuildZonalConditionOperatorOptions(),
                    BarcodeTypes = BuildZonalBarcodeTypeOptions(),
                    Defaults = new ZonalRecognitionDefaultsResponse
                    {
                        Enabled = true,
                        RecognitionType = ZonalRecognitionType.Barcode.ToString(),
                        PageNumber = 1,
                        LeftPosition = 0,
                        TopPosition = 0,
                        Width = 1,
                        Height = 1,
                        HorizontalTolerance = 0.5m,
                        VerticalTolerance = 0.5m,
                        RemoveSpaces = false,
                        RemovePageWhenQualified = false,
                        BeginNewDocumentOnQualifiedZone = true,
                        BeginNewDocumentOnlyIfValueChanges = false,
                        UseRegularExpression = false,
                        RegularExpression = "",
                        CustomBarcodeType = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.None),
                        CustomBarcodeMinLength = 0,
                        CustomBarcodeMaxLength = 0,
                        ConditionEnabled = false,
                        ConditionOperator = "NotSet",
                        ConditionValue = ""
                    }
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // Failures while loading fields, zones or conditions all end here, so one failing
                // row makes the whole response a 400 with the generic load message.
                LogException(ex);
                return Error("ZONAL_RECOGNITION_LOAD_ERROR", ErrorCodes.GenericMessageFor("ZONAL_RECOGNITION_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
