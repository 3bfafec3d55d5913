/*
 * Endpoints on the catalogs API controller that reorder a document type's fields and read, create,
 * update and delete its external field lookups. Each action first resolves the current user and
 * checks admin access to the document type. It then validates input and works through EntitySpaces
 * business objects. The three field lookup endpoints that do their own work also refuse the
 * Workgroup license edition, and create and update both hand off to SaveFieldLookupCore. An
 * exception in those three and in the reorder action is logged and turned into a 400 response
 * carrying a code and a generic message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Rewrites TemplateFieldOrder for every orderable field of the document type. The request
        /// must list each of those fields exactly once, and a field's position in the list becomes
        /// its 1-based order.
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/fields/order")]
        [FilingConfigurationLockFilter]
        public IHttpActionResult UpdateDocTypeFieldOrder(Guid docTypeId, [FromBody] UpdateDocTypeFieldOrderRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // Access is checked in two steps: the user must be an administrator or hold the
                // Catalogs admin permission, and must also pass the per-document-type check below.
                var hasDocTypePermission = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new AdminPermission.PermissionType[] { AdminPermission.PermissionType.Catalogs });
                if (!hasDocTypePermission)
                {
                    return ForbiddenError("You do not have permission to update document type fields");
                }

                if (!HasCatalogAdminAccessToDocType(user, docTypeId))
                {
                    return ForbiddenError("You do not have permission to update document type fields");
                }

                // A missing body becomes an empty request, so the null FieldIds check returns a
                // validation error instead of throwing.
                request = request ?? new UpdateDocTypeFieldOrderRequest();
                if (request.FieldIds == null)
                {
                    return Error("VALIDATION_ERROR", "Field order payload is required", HttpStatusCode.BadRequest);
                }

                var docTypeFields = new DocTypeFieldCollection();
                docTypeFields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.LineItem);

                // Keeps only fields that have both an Id and a DocTypeId and whose name is not in
                // SpecialResultsFields; this is the set the payload must match exactly.
                var existingFieldsById = docTypeFields.Cast<DocTypeField>()
                    .Where(f => f.Id.HasValue && f.DocTypeId.HasValue && (DocTypeField.SpecialResultsFields == null || !DocTypeField.SpecialResultsFields.Contains(f.Name)))
                    .ToDictionary(f => f.Id.Value, f => f);

                // The count check here, together with the known-id and duplicate checks in the
                // loop, makes the payload a permutation of the existing ids. With equal counts,
                // all ids known and none repeated, every field appears once.
                if (request.FieldIds.Count != existingFieldsById.Count)
                {
                    return Error("VALIDATION_ERROR", "Field order payload does not match existing fields", HttpStatusCode.BadRequest);
                }

                var orderedIds = new List<Guid>();
                var seenFieldIds = new HashSet<Guid>();
                foreach (var fieldIdString in request.FieldIds)
                {
                    Guid fieldId;
                    // Strings that are not GUIDs and ids outside the filtered set, such as special
                    // results fields, both fail here.
                    if (!Guid.TryParse(fieldIdString, out fieldId) || !existingFieldsById.ContainsKey(fieldId))
                    {
                        return Error("VALIDATION_ERROR", "Invalid field id in order payload", HttpStatusCode.BadRequest);
                    }

                    if (!seenFieldIds.Add(fieldId))
                    {
                        return Error("VALIDATION_ERROR", "Duplicate field id in order payload", HttpStatusCode.BadRequest);
                    }

                    orderedIds.Add(fieldId);
                }

                // If Save throws, Complete is never reached, so disposing the scope does not
                // commit the new order.
                using (var txnScope = new DatabaseTransactionScope(esTransactionScopeOption.RequiresNew))
                {
                    for (var i = 0; i < orderedIds.Count; i++)
                    {
                        var field = existingFieldsById[orderedIds[i]];
                        // Example: FieldIds ["B","A","C"] gives B=1, A=2, C=3. Fields left out by
                        // the filter are not touched by this loop.
                        field.TemplateFieldOrder = i + 1;
                    }

                    docTypeFields.Save();
                    txnScope.Complete();
                }

                return Success(new { message = "Field order updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exception details go only to the log; the client sees the generic message for
                // the code.
                return Error("FIELD_ORDER_ERROR", ErrorCodes.GenericMessageFor("FIELD_ORDER_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns the data needed to edit a lookup. The data source and integration query values
        /// are passed unchanged to BuildFieldLookupDetailsResponse, and lookupId is optional.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/field-lookups/details")]
        public IHttpActionResult GetFieldLookupDetails(Guid docTypeId, [FromUri] string lookupId = null, [FromUri] string dataSourceType = null, [FromUri] string externalDataSourceId = null, [FromUri] string externalTable = null, [FromUri] string integrationApplicationId = null, [FromUri] string integrationResourceType = null, [FromUri] string workdayServiceType = null, [FromUri] string workdayService = null, [FromUri] string workdayOperation = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (!HasDocTypeAdminAccess(user, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage field lookups");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Field lookup integration is not available in Workgroup edition");
                }

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    return NotFoundError("Document type not found");
                }

                DocTypeFieldExternalLookup existingLookup = null;
                Guid lookupGuid;
                // A lookupId that is blank or not a valid GUID is ignored and treated as no
                // existing lookup, rather than answered with 404.
                if (!string.IsNullOrWhiteSpace(lookupId) && Guid.TryParse(lookupId, out lookupGuid))
                {
                    var dbLookup = new DocTypeFieldExternalLookup();
                    // A lookup that exists but belongs to another document type also gives 404, so
                    // this route cannot read it.
                    if (!dbLookup.LoadByPrimaryKey(lookupGuid) || dbLookup.DocTypeId != docTypeId)
                    {
                        return NotFoundError("Field lookup not found");
                    }

                    existingLookup = dbLookup;
                }

                return Success(BuildFieldLookupDetailsResponse(docType, existingLookup, dataSourceType, externalDataSourceId, externalTable, integrationApplicationId, integrationResourceType, workdayServiceType, workdayService, workdayOperation));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_LOOKUP_DETAILS_ERROR", ErrorCodes.GenericMessageFor("FIELD_LOOKUP_DETAILS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/field-lookups")]
        public IHttpActionResult CreateFieldLookup(Guid docTypeId, [FromBody] SaveFieldLookupRequest request)
        {
            // Passing null as the lookup id tells the shared save routine to create a new lookup.
            return SaveFieldLookupCore(docTypeId, null, request);
        }

        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/field-lookups/{lookupId:guid}")]
        public IHttpActionResult UpdateFieldLookup(Guid docTypeId, Guid lookupId, [FromBody] SaveFieldLookupRequest request)
        {
            // The route's lookup id selects the record that the shared save routine updates.
            return SaveFieldLookupCore(docTypeId, lookupId, request);
        }

        [HttpDelete]
        [Route("doctypes/{docTypeId:guid}/field-lookups/{lookupId:guid}")]
        public IHttpActionResult DeleteFieldLookup(Guid docTypeId, Guid lookupId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (!HasDocTypeAdminAccess(user, docTypeId))
                {
                    return ForbiddenError("You do not have permission to manage field lookups");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Field lookup integration is not available in Workgroup edition");
                }

                var lookup = new DocTypeFieldExternalLookup();
                if (!lookup.LoadByPrimaryKey(lookupId) || lookup.DocTypeId != docTypeId)
                {
                    return NotFoundError("Field lookup not found");
                }

                // A lookup still referenced by workflow actions cannot be deleted; the user is
                // told which actions use it.
                if (lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0)
                {
                    // Blank names are dropped, and the rest are deduplicated and sorted so the
                    // message is stable. If every name is blank, the message ends with nothing
                    // after the colon.
                    var workflowNames = lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId
                        .Cast<WorkflowAction>()
                        .Select(x => x.Name)
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Distinct()
                        .OrderBy(x => x)
                        .ToList();

                    return Error("VALIDATION_ERROR", "Field lookup cannot be removed because it is used by workflow action(s): " + string.Join(", ", workflowNames), HttpStatusCode.BadRequest);
                }

                // MarkAsDeleted followed by Save issues the delete. Unlike the reorder endpoint,
                // this runs without an explicit transaction scope.
                lookup.MarkAsDeleted();
                lookup.Save();
                return Success(new { message = "Field lookup removed successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_LOOKUP_DELETE_ERROR", ErrorCodes.GenericMessageFor("FIELD_LOOKUP_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
