/*
 * Serves read-only GET endpoints that feed the admin UI's export template and workflow editors
 * with lookup lists, each returned through Success as an object whose Items property holds the
 * list. Every handler follows the same pattern: resolve the current user and return an
 * unauthorized error if there is none, then load EntitySpaces objects and project them into
 * WorkflowLookupItem or anonymous objects, with Guid ids sent as strings. All handlers except the
 * system-fields one also demand administrator rights or the Workflow admin permission. Any
 * exception is logged and mapped to an error response with a code specific to the endpoint.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Endpoints

        #region ExportTemplateEditor

        /// <summary>
        /// The only endpoint here without the Workflow permission check: any signed-in user gets
        /// the list, which comes from the enum itself rather than the database.
        /// </summary>
        [HttpGet]
        [Route("workflow/export-templates/system-fields")]
        public IHttpActionResult GetExportTemplateSystemFields()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                var items = new List<object>();
                foreach (ExportDataElement.SystemFieldType field in
                         Enum.GetValues(typeof(ExportDataElement.SystemFieldType)))
                {
                    // Id and Name are both the enum member name, so a client that stores the Id
                    // must send that name back, not the numeric value.
                    items.Add(new { Id = field.ToString(), Name = field.ToString() });
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The same code string serves as the error code and as the key for its generic
                // message, so clients get a stable identifier and no exception details.
                return Error("SYSTEM_FIELDS_ERROR", ErrorCodes.GenericMessageFor("SYSTEM_FIELDS_ERROR"));
            }
        }

        /// <summary>
        /// Returns every catalog without filtering or paging, so the response grows with the number
        /// of catalogs in the database.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/catalogs")]
        public IHttpActionResult GetWorkflowLookupCatalogs()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // user.Id.Value throws if the user has no Id; the catch block then turns that into
                // the generic error rather than a forbidden response.
                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                var catalogs = new CatalogCollection();
                catalogs.LoadAll();

                var items = new List<WorkflowLookupItem>();
                foreach (var c in catalogs)
                {
                    // Rows without an Id are skipped, so the item count can be lower than the
                    // number of loaded rows.
                    if (c.Id.HasValue)
                        items.Add(new WorkflowLookupItem { Id = c.Id.Value.ToString(), Name = c.Name });
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_CATALOGS_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_CATALOGS_ERROR"));
            }
        }

        /// <summary>
        /// catalogId is optional and is only used to narrow the list to one catalog's document
        /// types.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/doctypes")]
        public IHttpActionResult GetWorkflowLookupDocTypes(string catalogId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                var items = new List<WorkflowLookupItem>();

                Guid catId;
                // The branches do not act alike on bad input. A missing or unparsable catalogId
                // such as "abc" falls through to all document types. A well-formed Guid that
                // matches no catalog returns an empty list.
                if (!String.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out catId))
                {
                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(catId))
                    {
                        // Follows the catalog's relation to its document types, so only types
                        // whose CatalogId points at this catalog appear.
                        var ddts = catalog.DocTypeCollectionByCatalogId;
                        foreach (var dt in ddts)
                        {
                            if (dt.Id.HasValue)
                                items.Add(new WorkflowLookupItem { Id = dt.Id.Value.ToString(), Name = dt.Name });
                        }
                    }
                }
                else
                {
                    var ddts = new DocTypeCollection();
                    ddts.LoadAll();
                    foreach (var dt in ddts)
                    {
                        if (dt.Id.HasValue)
                            items.Add(new WorkflowLookupItem { Id = dt.Id.Value.ToString(), Name = dt.Name });
                    }
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_DOCTYPES_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_DOCTYPES_ERROR"));
            }
        }

        /// <summary>
        /// Unlike the list endpoints, this one needs its id and reports a bad or unknown id as an
        /// error rather than returning an empty result.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/doctype-context")]
        public IHttpActionResult GetWorkflowDocTypeContext(string docTypeId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                Guid dtId;
                // A missing or non-Guid id gives INVALID_DOCTYPE_ID. A valid Guid with no matching
                // row gives a not-found error.
                if (String.IsNullOrEmpty(docTypeId) || !Guid.TryParse(docTypeId, out dtId))
                    return Error("INVALID_DOCTYPE_ID", "docTypeId is required");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(dtId))
                    return NotFoundError("Document type not found");

                // The catalog may be absent, so every value is coalesced to an empty string and
                // the client always gets four string properties, named in camelCase here unlike
                // the Items responses.
                var cat = docType.UpToCatalogByCatalogId;
                return Success(new
                {
                    catalogName = cat?.Name ?? "",
                    catalogDescription = cat?.Description ?? "",
                    docTypeName = docType.Name ?? "",
                    docTypeDescription = docType.Description ?? ""
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_DOCTYPE_CONTEXT_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_DOCTYPE_CONTEXT_ERROR"));
            }
        }

        /// <summary>
        /// Without a usable docTypeId the response is an empty list. includeLineItems adds a second
        /// pass over line-item fields.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/fields")]
        public IHttpActionResult GetWorkflowLookupFields(string docTypeId = null, bool includeLineItems = false)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                // dtId is declared before the local function so the function can capture it. The
                // compiler then only lets addFields be called where TryParse has already assigned
                // it.
                Guid dtId;
                var items = new List<object>();

                // Appends to the shared items list. If the load reports failure, nothing is added
                // for that pass and the other pass still runs.
                void addFields(DocTypeFieldLineItemType lit, bool isLineItem)
                {
                    var fields = new DocTypeFieldCollection();
                    if (!fields.LoadByDocTypeIdAndFieldType(dtId,
                            DocTypeFieldType.All, lit))
                        return;

                    foreach (var f in fields)
                    {
                        if (!f.Id.HasValue) continue;
                        items.Add(new
                        {
                            Id = f.Id.Value.ToString(),
                            Name = f.Name,
                            DataType = f.DataType,
                            IsLineItem = isLineItem,
                            MultiLineText = f.MultiLineText.HasValue && f.MultiLineText.Value,
                            UseEntryList = f.UseEntryList.HasValue && f.UseEntryList.Value,
                            Format = f.Format ?? "",
                            UseCustomMask = f.UseCustomMask.HasValue && f.UseCustomMask.Value,
                            LeftPad = f.LeftPad.HasValue && f.LeftPad.Value,
                            LeftPadChar = f.LeftPadChar ?? "",
                            RightPad = f.RightPad.HasValue && f.RightPad.Value,
                            RightPadChar = f.RightPadChar ?? "",
                        });
                    }
                }

                // Document-level fields are added first and line-item fields after, with
                // IsLineItem telling the two apart in the combined list.
                if (!String.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out dtId))
                {
                    // Document-level (non-line-item) fields
                    addFields(DocTypeFieldLineItemType.Both, false);

                    // Line-item table fields
                    if (includeLineItems)
                        addFields(DocTypeFieldLineItemType.LineItem, true);
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_FIELDS_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_FIELDS_ERROR"));
            }
        }

        /// <summary>
        /// Lists global fields in the context of one document type. A missing or invalid docTypeId
        /// returns an empty list.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/global-doc-type-fields")]
        public IHttpActionResult GetWorkflowLookupGlobalDocTypeFields(string docTypeId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                var items = new List<object>();
                Guid dtId;
                if (!String.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out dtId))
                {
                    var fields = new DocTypeFieldCollection();
                    fields.LoadGlobalDocTypeFieldsByDocType(dtId);

                    foreach (var f in fields)
                    {
                        if (!f.Id.HasValue)
                            continue;
                        // Auto-increment fields are hidden unless their value may be overridden.
                        // AutoIncrement true with AllowIncrementOverride false is skipped; true
                        // with true is listed.
                        if (f.AutoIncrement.Value && !f.AllowIncrementOverride.Value)
                            continue;
                        items.Add(new
                        {
                            Id = f.Id.Value.ToString(),
                            Name = f.Name,
                            DataType = f.DataType,
                            MultiLineText = f.MultiLineText.HasValue && f.MultiLineText.Value,
                            UseEntryList = f.UseEntryList.HasValue && f.UseEntryList.Value,
                            Format = f.Format ?? "",
                            UseCustomMask = f.UseCustomMask.HasValue && f.UseCustomMask.Value,
                            LeftPad = f.LeftPad.HasValue && f.LeftPad.Value,
                            LeftPadChar = f.LeftPadChar ?? "",
                            RightPad = f.RightPad.HasValue && f.RightPad.Value,
                            RightPadChar = f.RightPadChar ?? "",
                        });
                    }
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_GLOBAL_DOCTYPE_FIELDS_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_GLOBAL_DOCTYPE_FIELDS_ERROR"));
            }
        }

        /// <summary>
        /// Needs no document type. Unlike the per-doctype global lookup it applies no
        /// auto-increment filter, and unlike the fields lookup its items carry no IsLineItem flag.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/global-fields")]
        public IHttpActionResult GetWorkflowLookupGlobalFields()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                var items = new List<object>();
                var fields = new DocTypeFieldCollection();
                // Loads global fields with the Both line-item type, the same value the fields
                // lookup uses for its document-level pass.
                fields.LoadGlobalFields(DocTypeFieldLineItemType.Both);

                foreach (var f in fields)
                {
                    if (!f.Id.HasValue)
                        continue;
                    items.Add(new
                    {
                        Id = f.Id.Value.ToString(),
                        Name = f.Name,
                        DataType = f.DataType,
                        MultiLineText = f.MultiLineText.HasValue && f.MultiLineText.Value,
                        UseEntryList = f.UseEntryList.HasValue && f.UseEntryList.Value,
                        Format = f.Format ?? "",
                        UseCustomMask = f.UseCustomMask.HasValue && f.UseCustomMask.Value,
                        LeftPad = f.LeftPad.HasValue && f.LeftPad.Value,
                        LeftPadChar = f.LeftPadChar ?? "",
                        RightPad = f.RightPad.HasValue && f.RightPad.Value,
                        RightPadChar = f.RightPadChar ?? "",
                    });
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_GLOBAL_FIELDS_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_GLOBAL_FIELDS_ERROR"));
            }
        }

        /// <summary>
        /// Returns plain strings, not id/name pairs. A missing, invalid or unknown field id yields
        /// an empty list.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/field-choices")]
        public IHttpActionResult GetWorkflowLookupFieldChoices(string docTypeFieldId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.Workflow))
                    return ForbiddenError();

                var items = new List<string>();

                Guid fieldId;
                if (!String.IsNullOrEmpty(docTypeFieldId) && Guid.TryParse(docTypeFieldId, out fieldId))
                {
                    var field = new DocTypeField();
                    if (field.LoadByPrimaryKey(fieldId))
                    {
                        // Takes the field's own choices or shared ones. An empty result skips
                        // parsing and leaves the list empty.
                        var choicesStr = field.GetLocalOrSharedFieldChoices();
                        if (!String.IsNullOrEmpty(choicesStr))
                        {
                            var choices = field.GetFieldChoicesAsList(choicesStr);
                            // Sorts only when the field's flag is set, and a null flag counts as
                            // false. The sort is culture-aware and ignores case, so "banana",
                            // "Apple", "cherry" becomes "Apple", "banana", "cherry"; otherwise the
                            // parsed order is kept.
                            if (field.KeepFieldChoicesSorted.GetValueOrDefault())
                                choices.Sort(StringComparer.CurrentCultureIgnoreCase);
                            items.AddRange(choices);
                        }
                    }
                }

                return Success(new { Items = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_FIELD_CHOICES_ERROR", ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_FIELD_CHOICES_ERROR"));
            }
        }

        #endregion

        #endregion
    }
}
