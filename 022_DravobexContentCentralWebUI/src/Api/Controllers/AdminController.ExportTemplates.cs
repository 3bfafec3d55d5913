/*
 * These endpoints let an administrator, or a user holding the ExportDataTemplates admin
 * permission, manage export data templates and their ordered elements. They rename and delete
 * templates, add, update, delete and reorder elements, replace a Sage X3 template's elements from
 * an uploaded CSV, and list export data paths. Every action runs in the same order: resolve the
 * current user, check access, parse GUID ids, load the record, validate, and then save through the
 * business objects. Add, delete, reorder and CSV upload keep element Sequence values as zero-based
 * positions within a template. Caught exceptions are logged, and the client gets only a generic
 * message for each error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Integration.SageX3;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController
    {
        // ============================================================
        // PUT workflow/export-templates/@{id}/rename - Rename export template
        // ============================================================
        [HttpPut]
        [Route("workflow/export-templates/{id}/rename")]
        public IHttpActionResult RenameExportTemplate(string id, [FromBody] RenameExportTemplateRequest request)
        {
            try
            {
                // The user must be checked for null first, because the access check below reads
                // user.Id.Value.
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                // The || short-circuits, so administrators pass without a permission lookup;
                // everyone else needs the ExportDataTemplates permission.
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid templateId;
                // A malformed route id is answered with INVALID_ID instead of reaching the data
                // layer.
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                // LoadByPrimaryKey returns false when no template has this id, which becomes
                // NOT_FOUND.
                if (!template.LoadByPrimaryKey(templateId))
                    return Error("NOT_FOUND", "Export template not found");

                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("NAME_REQUIRED", "Name is required");

                // The uniqueness scan runs only when the name really changes after trimming and
                // ignoring case; for example, renaming "Invoices " to "invoices" skips the scan
                // and just saves the trimmed value.
                if (!string.Equals(template.Name.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    var allTemplates = new ExportDataTemplateCollection();
                    // Every template is loaded and compared in memory, so duplicates are detected
                    // with the same trim and case-insensitive rule as the check above.
                    allTemplates.LoadAll();
                    foreach (var t in allTemplates)
                    {
                        // Skipping the template's own id keeps it from clashing with itself.
                        if (t.Id.Value != templateId && string.Equals(t.Name.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                            return Error("NAME_EXISTS", "A template with this name already exists");
                    }
                }

                // The name is stored trimmed, so later duplicate checks compare like with like.
                template.Name = request.Name.Trim();
                template.Save();

                return Success(new { message = "Export template renamed" });
            }
            catch (Exception ex)
            {
                // The full exception goes only to the log; the response carries a generic message
                // for the error code.
                LogException(ex);
                return Error("EXPORT_TEMPLATE_RENAME_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_TEMPLATE_RENAME_ERROR"));
            }
        }

        // ============================================================
        // DELETE workflow/export-templates/@{id} - Delete export template
        // ============================================================
        [HttpDelete]
        [Route("workflow/export-templates/{id}")]
        public IHttpActionResult DeleteExportTemplate(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                    return Error("NOT_FOUND", "Export template not found");

                // Deletion is refused while any workflow action references the template, and the
                // count is reported, e.g. "used by 2 workflow action(s)".
                int count = WorkflowActionCollection.GetCountByExportDataTemplate(templateId);
                if (count > 0)
                    return Error("IN_USE", string.Format("Cannot delete - template is used by {0} workflow action(s)", count));

                // The template's elements are marked deleted and saved before the template itself,
                // so the child rows are gone before their parent.
                var elements = new ExportDataElementCollection();
                elements.LoadByTemplateId(templateId);
                foreach (var elem in elements)
                {
                    elem.MarkAsDeleted();
                }
                elements.Save();

                template.MarkAsDeleted();
                template.Save();

                return Success(new { message = "Export template deleted" });
            }
            catch (Exception ex)
            {
                // As in the other actions, the exception is logged and the client sees only the
                // generic delete message.
                LogException(ex);
                return Error("EXPORT_TEMPLATE_DELETE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_TEMPLATE_DELETE_ERROR"));
            }
        }

        // ============================================================
        // POST workflow/export-templates/@{id}/elements - Add element
        // ============================================================
        [HttpPost]
        [Route("workflow/export-templates/{id}/elements")]
        public IHttpActionResult AddExportTemplateElement(string id, [FromBody] CreateExportTemplateElementRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                    return Error("NOT_FOUND", "Export template not found");

                var elements = new ExportDataElementCollection();
                elements.LoadByTemplateId(templateId);
                // A new element is appended after the existing ones: with sequences 0, 1 and 2 the
                // count is 3, so the new element gets 3, and an empty template gives 0.
                int newSequence = elements.Count > 0 ? elements.Count : 0;

                var element = new ExportDataElement();
                element.AddNew();
                element.ExportDataTemplateId = templateId;
                element.Sequence = newSequence;
                element.Description = request.Description ?? "";

                // Only one content source is set, chosen in priority order: document type field,
                // then system field key, then literal text. A non-blank DocTypeFieldId that is not
                // a GUID sets none of the three.
                if (!string.IsNullOrWhiteSpace(request.DocTypeFieldId))
                {
                    Guid fieldId;
                    if (Guid.TryParse(request.DocTypeFieldId, out fieldId))
                        element.DocTypeFieldId = fieldId;
                }
                else if (!string.IsNullOrWhiteSpace(request.SystemFieldKey))
                {
                    element.SystemFieldKey = request.SystemFieldKey;
                }
                else if (request.Text != null)
                {
                    element.Text = request.Text;
                }

                // A blank Format is stored as null, and the response turns it back into "".
                element.Format = string.IsNullOrWhiteSpace(request.Format) ? null : request.Format;
                element.Save();

                // BuildElementContent derives the display content from the saved element's source
                // fields; the update action uses it the same way.
                string content = BuildElementContent(element);

                // Null strings become "" in the response, except DocTypeFieldId, which stays null
                // when the element has no document type field.
                var response = new ExportTemplateElementResponse
                {
                    Id = element.Id.Value.ToString(),
                    Sequence = element.Sequence ?? 0,
                    Description = element.Description ?? "",
                    Content = content,
                    Format = element.Format ?? "",
                    DocTypeFieldId = element.DocTypeFieldId.HasValue ? element.DocTypeFieldId.Value.ToString() : null,
                    SystemFieldKey = element.SystemFieldKey ?? "",
                    Text = element.Text ?? ""
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ELEMENT_CREATE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_ELEMENT_CREATE_ERROR"));
            }
        }

        // ============================================================
        // PUT workflow/export-templates/@{id}/elements/@{elementId} - Update element
        // ============================================================
        [HttpPut]
        [Route("workflow/export-templates/{id}/elements/{elementId}")]
        public IHttpActionResult UpdateExportTemplateElement(string id, string elementId, [FromBody] UpdateExportTemplateElementRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid elemId;
                // Only the element id is parsed here; the element is found by its own id, and the
                // route's template id is not used.
                if (!Guid.TryParse(elementId, out elemId))
                    return Error("INVALID_ID", "Invalid element ID");

                var element = new ExportDataElement();
                if (!element.LoadByPrimaryKey(elemId))
                    return Error("NOT_FOUND", "Element not found");

                // All three source fields are cleared first so a change of source leaves no stale
                // value; for example, an element with a SystemFieldKey updated with only Text ends
                // up holding just the Text.
                element.Description = request.Description ?? "";
                element.DocTypeFieldId = null;
                element.SystemFieldKey = null;
                element.Text = null;

                if (!string.IsNullOrWhiteSpace(request.DocTypeFieldId))
                {
                    Guid fieldId;
                    if (Guid.TryParse(request.DocTypeFieldId, out fieldId))
                        element.DocTypeFieldId = fieldId;
                }
                else if (!string.IsNullOrWhiteSpace(request.SystemFieldKey))
                {
                    element.SystemFieldKey = request.SystemFieldKey;
                }
                else if (request.Text != null)
                {
                    element.Text = request.Text;
                }

                // As when adding, a blank Format is stored as null.
                element.Format = string.IsNullOrWhiteSpace(request.Format) ? null : request.Format;
                element.Save();

                string content = BuildElementContent(element);

                var response = new ExportTemplateElementResponse
                {
                    Id = element.Id.Value.ToString(),
                    Sequence = element.Sequence ?? 0,
                    Description = element.Description ?? "",
                    Content = content,
                    Format = element.Format ?? "",
                    DocTypeFieldId = element.DocTypeFieldId.HasValue ? element.DocTypeFieldId.Value.ToString() : null,
                    SystemFieldKey = element.SystemFieldKey ?? "",
                    Text = element.Text ?? ""
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ELEMENT_UPDATE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_ELEMENT_UPDATE_ERROR"));
            }
        }

        // ============================================================
        // DELETE workflow/export-templates/@{id}/elements/@{elementId} - Delete element
        // ============================================================
        [HttpDelete]
        [Route("workflow/export-templates/{id}/elements/{elementId}")]
        public IHttpActionResult DeleteExportTemplateElement(string id, string elementId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid templateId;
                // The template id is needed here to reload the remaining elements for renumbering.
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                Guid elemId;
                if (!Guid.TryParse(elementId, out elemId))
                    return Error("INVALID_ID", "Invalid element ID");

                var element = new ExportDataElement();
                if (!element.LoadByPrimaryKey(elemId))
                    return Error("NOT_FOUND", "Element not found");

                // The deletion is saved before the remaining elements are reloaded, so the deleted
                // element is left out of the renumbering.
                element.MarkAsDeleted();
                element.Save();

                var remaining = new ExportDataElementCollection();
                remaining.LoadByTemplateId(templateId);
                // The remaining elements are renumbered from zero in the order the collection
                // loads them, which closes the gap; for example, deleting sequence 1 from 0, 1, 2,
                // 3 leaves 0, 1, 2.
                int seq = 0;
                foreach (var e in remaining)
                {
                    e.Sequence = seq++;
                }
                remaining.Save();

                return Success(new { message = "Element deleted" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ELEMENT_DELETE_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_ELEMENT_DELETE_ERROR"));
            }
        }

        // ============================================================
        // PUT workflow/export-templates/@{id}/elements/reorder - Reorder elements
        // ============================================================
        [HttpPut]
        [Route("workflow/export-templates/{id}/elements/reorder")]
        public IHttpActionResult ReorderExportTemplateElements(string id, [FromBody] ReorderExportElementRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid elemId;
                // The element id comes from the request body, not the route; the template is taken
                // from the element's own ExportDataTemplateId.
                if (!Guid.TryParse(request.ElementId, out elemId))
                    return Error("INVALID_ID", "Invalid element ID");

                var element = new ExportDataElement();
                if (!element.LoadByPrimaryKey(elemId))
                    return Error("NOT_FOUND", "Element not found");

                int currentSeq = element.Sequence ?? 0;
                // Only the exact string "up" moves the element up; any other Direction, including
                // "Up", moves it down.
                int newSeq = request.Direction == "up" ? currentSeq - 1 : currentSeq + 1;

                // Moving up from position 0 is rejected here, while moving down from the last
                // position is rejected below when no element sits at the next sequence.
                if (newSeq < 0)
                    return Error("INVALID_MOVE", "Cannot move element up - already at top");

                var otherElement = new ExportDataElement();
                // The neighbour is looked up by sequence within the same template; if no row holds
                // newSeq, nothing is changed.
                if (!otherElement.LoadBySequence(element.ExportDataTemplateId.Value, newSeq))
                    return Error("INVALID_MOVE", "Cannot move element - no adjacent element");

                // The two elements swap sequence values; for example, an element at 2 moving up
                // with its neighbour at 1 ends at 1, and the neighbour moves to 2.
                element.Sequence = newSeq;
                otherElement.Sequence = currentSeq;

                element.Save();
                otherElement.Save();

                return Success(new { message = "Elements reordered" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ELEMENT_REORDER_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_ELEMENT_REORDER_ERROR"));
            }
        }

        // ============================================================
        // POST workflow/export-templates/@{id}/upload-sage-csv - Upload Sage CSV template
        // ============================================================
        [HttpPost]
        [Route("workflow/export-templates/{id}/upload-sage-csv")]
        public IHttpActionResult UploadSageX3TemplateCsv(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                    return Error("NOT_FOUND", "Export template not found");

                // CSV upload is only accepted for Sage X3 templates; other template types are
                // rejected before any file is read.
                if (template.TemplateTypeEnum != ExportDataTemplateTemplateType.SageX3)
                    return Error("INVALID_TYPE", "CSV upload is only valid for Sage X3 templates");

                // The file is read from the current HTTP request's uploaded files rather than from
                // a bound parameter, and only the first file is used.
                var request = HttpContext.Current.Request;
                if (request.Files.Count == 0)
                    return Error("NO_FILE", "No file was uploaded");

                var file = request.Files[0];
                string error;
                // ParseTemplateCsv reports failure through the out error string, which is checked
                // before the rows are.
                var rows = SageX3.ParseTemplateCsv(file.InputStream, out error);

                if (!string.IsNullOrEmpty(error))
                    return Error("CSV_PARSE_ERROR", error);

                // All validation finishes before any existing element is removed, so a CSV that
                // fails to parse or has no rows leaves the template unchanged.
                if (rows == null || rows.Length == 0)
                    return Error("CSV_EMPTY", "The CSV file contains no data rows");

                // Delete existing elements
                var existingElements = new ExportDataElementCollection();
                // Every existing element of the template is marked deleted and saved, so the
                // upload replaces the elements rather than adding to them.
                existingElements.LoadByTemplateId(templateId);
                foreach (var elem in existingElements)
                {
                    elem.MarkAsDeleted();
                }
                existingElements.Save();

                // Create new elements from CSV data
                int seq = 0;
                // Each CSV row becomes one element, numbered from zero in file order.
                foreach (var row in rows)
                {
                    var element = new ExportDataElement();
                    element.AddNew();
                    element.ExportDataTemplateId = templateId;
                    element.Sequence = seq++;
                    // The description combines the row's description, table and field; for
                    // example, description D, table T and field F give "D (T.F)".
                    element.Description = string.Format("{0} ({1}.{2})", row.Description, row.Table, row.Field);
                    // Table indicator rows carry their indicator as literal Text; other rows get
                    // no Text value.
                    element.Text = row.IsTableIndicator ? row.Indicator : null;

                    var sageExportDataElementSettings = new SageX3ExportDataElementSettings();
                    sageExportDataElementSettings.IsTableIndicator = row.IsTableIndicator;
                    // The Sage-specific table indicator flag is serialised to XML and stored in
                    // DataTargetSpecific.
                    element.DataTargetSpecific = sageExportDataElementSettings.ToXml();

                    element.Save();
                }

                // After the loop, seq equals the number of elements created, which is reported as
                // count.
                return Success(new
                {
                    message = "CSV uploaded successfully",
                    count = seq
                });
            }
            catch (Exception ex)
            {
                // Errors from parsing the stream or saving elements are logged and answered with
                // the generic upload message.
                LogException(ex);
                return Error("SAGE_CSV_UPLOAD_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SAGE_CSV_UPLOAD_ERROR"));
            }
        }

        // ============================================================
        // GET workflow/export-data-paths - Get export data paths for sidebar
        // ============================================================
        [HttpGet]
        [Route("workflow/export-data-paths")]
        public IHttpActionResult GetExportDataPaths()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                // Listing paths uses the same ExportDataTemplates access rule as the template
                // actions.
                bool hasAccess = user.IsAdministrator() || AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ExportDataTemplates);
                if (!hasAccess)
                    return ForbiddenError("Access denied");

                var collection = new ExportDataPathCollection();
                // Every export data path is loaded without filtering and mapped to its id, name
                // and path.
                collection.LoadAll();

                var paths = new List<ExportDataPathResponse>();
                foreach (var path in collection)
                {
                    paths.Add(new ExportDataPathResponse
                    {
                        Id = path.Id.Value.ToString(),
                        Name = path.Name,
                        Path = path.Path
                    });
                }

                return Success(new { paths = paths });
            }
            catch (Exception ex)
            {
                // Load failures are logged and reported only through the generic paths error
                // message.
                LogException(ex);
                return Error("EXPORT_DATA_PATHS_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_DATA_PATHS_ERROR"));
            }
        }
    }
}
