/*
 * Creates or updates a field lookup for a document type. A field lookup fills document fields from
 * an external ODBC table or from a supported integration application. The method first checks the
 * caller, the license edition and the document type. It then checks the whole request against the
 * document type's fields. Only after that does it save the lookup header and rebuild its select
 * items and criteria items inside one transaction. Any exception is logged and turned into a
 * generic error response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// When lookupId is null a new lookup is created; otherwise the existing one is updated.
        /// The checks run in order: caller, permission, edition, document type, request shape. The
        /// first failure returns at once, so nothing is written until every check has passed.
        /// </summary>
        private IHttpActionResult SaveFieldLookupCore(Guid docTypeId, Guid? lookupId, SaveFieldLookupRequest request)
        {
            try
            {
                // A missing user ends the request before any permission or data lookup is
                // attempted.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Permission is checked per document type, so admin rights on one type do not
                // grant access to another.
                if (!HasDocTypeAdminAccess(currentUser, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage field lookups");
                }

                // The license edition is read when the request arrives. Workgroup edition is
                // refused before any database record is loaded.
                var userLicense = new UserLicense();
                if (userLicense.Edition == ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Field lookup integration is not available in Workgroup edition");
                }

                // LoadByPrimaryKey returning false covers an unknown docTypeId and gives a
                // not-found response rather than an exception.
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    return NotFoundError("Document type not found");
                }

                // A null request body, or null item lists, are replaced with empty ones. The later
                // Count checks can then report a validation error instead of throwing.
                request = request ?? new SaveFieldLookupRequest();
                request.SelectItems = request.SelectItems ?? new List<SaveFieldLookupSelectItemRequest>();
                request.LookupItems = request.LookupItems ?? new List<SaveFieldLookupItemRequest>();

                // Whether this is a create or an update depends only on lookupId being null. That
                // flag later decides the ItemOrder assignment and the success message.
                var isNew = lookupId == null;
                var lookup = new DocTypeFieldExternalLookup();
                if (!isNew)
                {
                    // An existing lookup must belong to the docTypeId in the route. A lookup id
                    // taken from another document type is reported as not found.
                    if (!lookup.LoadByPrimaryKey(lookupId.Value) || lookup.DocTypeId != docTypeId)
                    {
                        return NotFoundError("Field lookup not found");
                    }
                }
                else
                {
                    lookup.AddNew();
                }

                // Null or blank DataSourceType defaults to ODBC. The comparison below ignores
                // case, so "odbc" also takes the ODBC path. Any other value is treated as an
                // integration and needs an IntegrationApplicationId.
                var dataSourceType = (request.DataSourceType ?? "").Trim();

                if (string.IsNullOrWhiteSpace(dataSourceType))
                {
                    dataSourceType = "ODBC";
                }

                var isOdbc = string.Equals(dataSourceType, "ODBC", StringComparison.InvariantCultureIgnoreCase);
                IntegrationApplication integrationApplication = null;

                // These values are trimmed here but only used later by the integration branches.
                // Workday uses the service fields; the other integrations use the resource type.
                var integrationResourceType = (request.IntegrationResourceType ?? "").Trim();
                var workdayServiceName = (request.WorkdayService ?? "").Trim();
                var workdayServiceOperation = (request.WorkdayOperation ?? "").Trim();
                // Service is passed as the fallback when the supplied service type cannot be
                // parsed.
                var workdayServiceType = ParseWorkdayServiceType(
                    request.WorkdayServiceType,
                    IntegrationApplication.Workday.ServiceType.Service);

                // Both lists must have at least one entry. Null entries are only filtered out
                // later, so a list holding just nulls passes this count check.
                if (request.SelectItems.Count == 0)
                {
                    return Error("VALIDATION_ERROR", "At least one field to populate is required", HttpStatusCode.BadRequest);
                }

                if (request.LookupItems.Count == 0)
                {
                    return Error("VALIDATION_ERROR", "At least one lookup item is required", HttpStatusCode.BadRequest);
                }

                // ODBC path: the data source must exist and be of ODBC type. The table name is
                // split into schema and table using the ODBC command's identifier formatting.
                if (isOdbc)
                {
                    Guid externalDataSourceIdParsed;
                    if (!Guid.TryParse(request.ExternalDataSourceId, out externalDataSourceIdParsed))
                    {
                        return Error("VALIDATION_ERROR", "External data source is required", HttpStatusCode.BadRequest);
                    }

                    var externalDataSource = new ExternalDataSource();
                    // A data source that exists but is not ODBC is rejected with the same message
                    // as one that does not exist.
                    if (!externalDataSource.LoadByPrimaryKey(externalDataSourceIdParsed) ||
                        externalDataSource.DataSourceTypeEnum !=
                        ExternalDataSourceType.Odbc)
                    {
                        return Error("VALIDATION_ERROR", "Selected external data source is invalid",
                            HttpStatusCode.BadRequest);
                    }

                    if (string.IsNullOrWhiteSpace(request.ExternalTable))
                    {
                        return Error("VALIDATION_ERROR", "Data table is required", HttpStatusCode.BadRequest);
                    }

                    // The bracketed-connection-string flag is nullable and is treated as false
                    // when unset.
                    var ds = new Dravobex.NetExt.Data.Odbc.OdbcDataSource(
                        externalDataSource.OdbcDsn,
                        externalDataSource.OdbcUsername,
                        externalDataSource.OdbcPassword,
                        externalDataSource.UseBracketedConnectionString ?? false);

                    var cmd = ds.CreateOdbcDataSourceCommand();
                    // The table identifier from the request is parsed into separate table and
                    // schema parts, which are stored in their own columns.
                    var tableInfo = cmd.FormattedTableIdentifier(request.ExternalTable);
                    lookup.ExternalDataSourceId = externalDataSource.Id.Value;
                    lookup.ExternalTableName = tableInfo.Table;
                    lookup.ExternalTableSchema = tableInfo.Schema;
                }
                else
                {
                    // Integration path: the application must exist and be one of the supported
                    // types. Each type makes sure its shared external data source exists, links
                    // the lookup to it, and writes type-specific settings.
                    Guid integrationApplicationIdParsed;
                    if (!Guid.TryParse(request.IntegrationApplicationId, out integrationApplicationIdParsed))
                    {
                        return Error("VALIDATION_ERROR", "Integration is required", HttpStatusCode.BadRequest);
                    }

                    integrationApplication = new IntegrationApplication();
                    if (!integrationApplication.LoadByPrimaryKey(integrationApplicationIdParsed))
                    {
                        return Error("VALIDATION_ERROR", "Selected integration is invalid", HttpStatusCode.BadRequest);
                    }

                    switch (integrationApplication.ApplicationEnum)
                    {
                        case IntegrationApplication.ApplicationType.Workday:
                        {
                            // This call runs before the select and lookup items are validated.
                            var workdayExternalDataSource = EnsureWorkdayExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = workdayExternalDataSource.Id.Value;
                            // The type-specific settings object is filled in, then SaveToColumn
                            // writes it back onto the lookup. The values reach the database only
                            // when lookup.Save runs inside the transaction below.
                            var workday = lookup.DataSourceSpecificAsWorkdayIntegration;
                            workday.IntegrationApplicationId = integrationApplication.Id.Value;
                            workday.ServiceType = (int)workdayServiceType;
                            workday.Service = workdayServiceName;
                            workday.ServiceOperation = workdayServiceOperation;
                            workday.SaveToColumn();
                            break;
                        }
                        case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        {
                            var quickBooksExternalDataSource = EnsureQuickBooksDesktopExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = quickBooksExternalDataSource.Id.Value;
                            var quickBooks = lookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
                            quickBooks.IntegrationApplicationId = integrationApplication.Id.Value;
                            quickBooks.ResourceTypeName = integrationResourceType;
                            quickBooks.SaveToColumn();
                            break;
                        }
                        case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        {
                            var qboExternalDataSource = EnsureQuickBooksOnlineExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = qboExternalDataSource.Id.Value;
                            var qbo = lookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
                            qbo.IntegrationApplicationId = integrationApplication.Id.Value;
                            qbo.ResourceTypeName = integrationResourceType;
                            qbo.SaveToColumn();
                            break;
                        }
                        case IntegrationApplication.ApplicationType.Sage50:
                        {
                            var sage50ExternalDataSource = EnsureSage50ExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = sage50ExternalDataSource.Id.Value;
                            var sage50 = lookup.DataSourceSpecificAsSage50Integration;
                            sage50.IntegrationApplicationId = integrationApplication.Id.Value;
                            sage50.ResourceTypeName = integrationResourceType;
                            sage50.SaveToColumn();
                            break;
                        }
                        case IntegrationApplication.ApplicationType.Sage50Canada:
                        {
                            var sage50CanadaExternalDataSource = EnsureSage50CanadaExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = sage50CanadaExternalDataSource.Id.Value;
                            var sage50Canada = lookup.DataSourceSpecificAsSage50CanadaIntegration;
                            sage50Canada.IntegrationApplicationId = integrationApplication.Id.Value;
                            sage50Canada.ResourceTypeName = integrationResourceType;
                            sage50Canada.SaveToColumn();
                            break;
                        }
                        case IntegrationApplication.ApplicationType.Epicor:
                        {
                            var epicorExternalDataSource = EnsureEpicorExternalDataSourceExistsAndReturn();
                            lookup.ExternalDataSourceId = epicorExternalDataSource.Id.Value;
                            var epicor = lookup.DataSourceSpecificAsEpicorIntegration;
                            epicor.IntegrationApplicationId = integrationApplication.Id.Value;
                            epicor.ResourceTypeName = integrationResourceType;
                            epicor.SaveToColumn();
                            break;
                        }
                        // Any other application type is rejected, so only the six listed types can
                        // back a field lookup.
                        default:
                            return Error("VALIDATION_ERROR", "Selected integration type is not supported for field lookups", HttpStatusCode.BadRequest);
                    }
                }

                // All fields of the document type, header and line item, form the set of valid
                // destination field ids. Fields without an Id are left out.
                var docTypeFields = new DocTypeFieldCollection();
                docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.Both);

                var destinationFields = new HashSet<Guid>(
                    docTypeFields
                        .Cast<DocTypeField>()
                        .Where(x => x.Id.HasValue)
                        .Select(x => x.Id.Value));

                var isNativeWorkdayIntegration = isOdbc ||
                                                 (integrationApplication != null &&
                                                  integrationApplication.ApplicationEnum ==
                                                  IntegrationApplication.ApplicationType.Workday);

                var sourceDocTypeFieldLineItemType = isNativeWorkdayIntegration
                    ? DocTypeFieldLineItemType.Both
                    : DocTypeFieldLineItemType.Both;

                // A second set of field ids is loaded to check the document-type fields that
                // lookup criteria compare against.
                var sourceDocTypeFields = new DocTypeFieldCollection();
                sourceDocTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All,
                    sourceDocTypeFieldLineItemType);

                var sourceDestinationFields = new HashSet<Guid>(
                    sourceDocTypeFields
                        .Cast<DocTypeField>()
                        .Where(x => x.Id.HasValue)
                        .Select(x => x.Id.Value));

                // Select items are sorted by ItemOrder, with Id as tie-breaker and a null Id
                // treated as empty. For example, orders (2,"c"), (0,"b"), (0,"a") become (0,"a"),
                // (0,"b"), (2,"c").
                var selectItems = request.SelectItems
                    .Where(x => x != null)
                    .OrderBy(x => x.ItemOrder)
                    .ThenBy(x => x.Id ?? "")
                    .ToList();

                // Each select item must target a valid field of this document type, and no field
                // may be targeted twice. Field-type values also need a source column.
                var seenDestinations = new HashSet<Guid>();
                for (var i = 0; i < selectItems.Count; i++)
                {
                    var item = selectItems[i];

                    Guid destinationDocTypeFieldId;
                    if (!Guid.TryParse(item.DestinationDocTypeFieldId, out destinationDocTypeFieldId) ||
                        !destinationFields.Contains(destinationDocTypeFieldId))
                    {
                        return Error("VALIDATION_ERROR", "Invalid field to populate", HttpStatusCode.BadRequest);
                    }

                    // HashSet.Add returns false for a repeat. Two items that both target the same
                    // field id fail here, even if their other settings differ.
                    if (!seenDestinations.Add(destinationDocTypeFieldId))
                    {
                        return Error(
                            "VALIDATION_ERROR",
                            "The same field cannot be populated more than once",
                            HttpStatusCode.BadRequest);
                    }

                    // The value type is normalised before the comparison, so validation and saving
                    // treat the same input the same way.
                    var valueType = NormalizeFieldLookupValueType(item.Type);

                    if (string.Equals(valueType, "Field",
                        StringComparison.InvariantCultureIgnoreCase) &&
                        string.IsNullOrWhiteSpace(item.ExternalColumn))
                    {
                        return Error("VALIDATION_ERROR", "Field source values are required for all field mappings",
                            HttpStatusCode.BadRequest);
                    }
                }

                // Criteria items are sorted by Group, then ItemOrder, then Id. Every item of group
                // 0 comes before group 1, whatever their order values.
                var lookupItems = request.LookupItems
                    .Where(x => x != null)
                    .OrderBy(x => x.Group)
                    .ThenBy(x => x.ItemOrder)
                    .ThenBy(x => x.Id ?? "")
                    .ToList();

                // A root item with Group 0 and ItemOrder 0 is required. For example, items only in
                // groups 1 and 2 are rejected.
                if (!lookupItems.Any(x => x.Group == 0 && x.ItemOrder == 0))
                {
                    return Error("VALIDATION_ERROR", "Lookup criteria must include a root item",
                        HttpStatusCode.BadRequest);
                }

                // These are the group numbers present in the request. A Group-type item may only
                // point to one of them. For example, with items in groups 0 and 1, a NewGroup of 2
                // fails.
                var allLookupGroups = new HashSet<int>(lookupItems.Select(x => x.Group));

                foreach (var item in lookupItems)
                {
                    var itemType = NormalizeLookupItemType(item.Type);
                    // The type is compared as the enum name string after normalisation.
                    if (itemType == DocTypeFieldExternalLookupItem.LookupType.Group.ToString())
                    {
                        if (item.NewGroup == null)
                        {
                            return Error("VALIDATION_ERROR", "Lookup group is invalid", HttpStatusCode.BadRequest);
                        }

                        if (!allLookupGroups.Contains(item.NewGroup.Value))
                        {
                            return Error("VALIDATION_ERROR", "Lookup group references an invalid group",
                                HttpStatusCode.BadRequest);
                        }
                    }
                    else
                    {
                        // Every item that is not a Group item needs a source column and an
                        // operator.
                        if (string.IsNullOrWhiteSpace(item.ExternalColumn))
                        {
                            return Error(
                                "VALIDATION_ERROR",
                                "Lookup item source value is required",
                                HttpStatusCode.BadRequest);
                        }

                        if (string.IsNullOrWhiteSpace(item.Operator))
                        {
                            return Error(
                                "VALIDATION_ERROR",
                                "Lookup operator is required",
                                HttpStatusCode.BadRequest);
                        }

                        // Field-type criteria must also reference a document-type field from the
                        // loaded source set.
                        if (itemType == DocTypeFieldExternalLookupItem.LookupType.Field.ToString())
                        {
                            Guid lookupDocTypeFieldId;
                            if (!Guid.TryParse(item.DocTypeFieldId, out lookupDocTypeFieldId) ||
                                !sourceDestinationFields.Contains(lookupDocTypeFieldId))
                            {
                                return Error("VALIDATION_ERROR", "Lookup field is invalid", HttpStatusCode.BadRequest);
                            }
                        }
                    }
                }

                // The header values are copied onto the in-memory lookup only after all checks
                // pass, so a rejected request leaves the loaded record unsaved.
                lookup.DocTypeId = docTypeId;
                lookup.Enabled = request.Enabled;
                lookup.OverwriteFieldDataInsideUI = request.OverwriteFieldDataInsideUI;
                lookup.OverwriteFieldDataOutsideUI = request.OverwriteFieldDataOutsideUI;
                lookup.WorkflowOnly = request.WorkflowOnly;
                if (isNew)
                {
                    // A new lookup goes after the existing ones. For example, with 3 lookups
                    // already on the type, it gets ItemOrder 4. An update keeps its current order.
                    lookup.ItemOrder = DocTypeFieldExternalLookupCollection.GetCount(docTypeId) + 1;
                }

                // The header save, the child-row rebuild and the MaxResults update share one
                // transaction. scope.Complete is reached only on the path that falls through to
                // the end of this block.
                using (var scope = new DatabaseTransactionScope(esTransactionScopeOption.RequiresNew))
                {
                    // The header is saved first so it has an Id, which is checked next, before the
                    // child rows are rebuilt.
                    lookup.Save();

                    var savedLookupId = lookup.Id;
                    if (savedLookupId == null)
                    {
                        return Error("SAVE_ERROR", "Unable to save field lookup", HttpStatusCode.BadRequest);
                    }

                    // Existing select and criteria rows are marked deleted and recreated from the
                    // request. Each save therefore replaces the children as a whole instead of
                    // matching them one by one.
                    lookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();
                    lookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();

                    for (var i = 0; i < selectItems.Count; i++)
                    {
                        var item = selectItems[i];
                        var selectItem = lookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.AddNew();
                        // Guid.Parse cannot fail here because the same string passed TryParse and
                        // the destination check above.
                        selectItem.DestinationDocTypeFieldId = Guid.Parse(item.DestinationDocTypeFieldId);
                        selectItem.Type = NormalizeFieldLookupValueType(item.Type);
                        // Only Field-type values keep a source column (empty string if null);
                        // other types store an empty column. Only Static-type values keep a static
                        // value; other types store null.
                        selectItem.ExternalValueColumn = string.Equals(
                            selectItem.Type,
                            "Field",
                            StringComparison.InvariantCultureIgnoreCase)
                            ? (item.ExternalColumn ?? "")
                            : "";
                        selectItem.StaticValue = string.Equals(
                            selectItem.Type,
                            "Static",
                            StringComparison.InvariantCultureIgnoreCase)
                            ? (item.StaticValue ?? "")
                            : null;
                        // The stored order is the index after sorting, not the submitted value.
                        // For example, submitted orders 5 and 10 are saved as 0 and 1.
                        selectItem.ItemOrder = i;
                    }

                    // Criteria items keep their submitted Group and ItemOrder. Only items after
                    // the first in a group get a boolean connector.
                    foreach (var item in lookupItems)
                    {
                        var lookupItem = lookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.AddNew();
                        lookupItem.Group = item.Group;
                        lookupItem.ItemOrder = item.ItemOrder;
                        lookupItem.Type = NormalizeLookupItemType(item.Type);

                        if (item.ItemOrder > 0)
                        {
                            // anything other than the first item in the group
                            // SHOULD have a boolean value
                            lookupItem.Boolean = NormalizeLookupBooleanType(item.BooleanType);
                        }

                        if (lookupItem.Group == 0 && lookupItem.ItemOrder == 0)
                        {
                            // first item in the first group
                            lookupItem.IgnoreEmptyFields = true;
                        }
                        else if (lookupItem.Type == DocTypeFieldExternalLookupItem.LookupType.Group.ToString())
                        {
                            // is a group item
                            lookupItem.IgnoreEmptyFields = true;
                        }

                        // Field criteria store the source column, normalised operator and compared
                        // document field. The DocTypeFieldId parse relies on the check in the
                        // validation loop.
                        if (lookupItem.Type == DocTypeFieldExternalLookupItem.LookupType.Field.ToString())
                        {
                            lookupItem.ExternalColumn = item.ExternalColumn ?? "";
                            lookupItem.Operator = NormalizeLookupOperator(item.Operator);
                            lookupItem.DocTypeFieldId = Guid.Parse(item.DocTypeFieldId);
                        }
                        else if (lookupItem.Type == DocTypeFieldExternalLookupItem.LookupType.Field.ToString())
                        {
                            lookupItem.ExternalColumn = item.ExternalColumn ?? "";
                            lookupItem.Operator = NormalizeLookupOperator(item.Operator);
                            lookupItem.StaticValue = item.StaticValue ?? "";
                        }
                        else
                        {
                            // Items that reach this branch store their target group, with null
                            // stored as 0. For Group items, validation already required a non-null
                            // NewGroup that exists among the request's groups.
                            lookupItem.NewGroup = item.NewGroup ?? 0;
                        }
                    }

                    // The second save writes the rebuilt child collections together with the
                    // header.
                    lookup.Save();

                    // A positive MaxResults is written to every lookup of this document type,
                    // including this one. Zero or a negative value leaves all existing values
                    // unchanged.
                    if (request.MaxResults > 0)
                    {
                        var lookupsToUpdate = new DocTypeFieldExternalLookupCollection();
                        lookupsToUpdate.LoadByDocTypeId(docTypeId);
                        foreach (DocTypeFieldExternalLookup duplicateLookup in lookupsToUpdate)
                        {
                            duplicateLookup.MaxResults = request.MaxResults;
                        }

                        lookupsToUpdate.Save();
                    }

                    scope.Complete();
                }

                // The Id is read after the transaction block; it was set by the first save inside
                // it.
                var savedId = lookup.Id.Value;

                return Success(new
                {
                    id = savedId.ToString(),
                    message = isNew ? "Field lookup created successfully" : "Field lookup updated successfully"
                });
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the caller gets the same generic message with
                // BadRequest instead of exception details.
                LogException(ex);
                return Error(
                    "FIELD_LOOKUP_SAVE_ERROR",
                    ErrorCodes.GenericMessageFor("FIELD_LOOKUP_SAVE_ERROR"),
                    HttpStatusCode.BadRequest
                );
            }
        }
    }
}
