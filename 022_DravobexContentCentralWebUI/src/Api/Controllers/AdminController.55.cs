/*
 * Provides the admin Web API actions for export templates: reading one template with its elements,
 * creating one, and updating one. Each action first rejects callers who are not signed in, then
 * lets administrators through and requires the ExportDataTemplates permission from everyone else.
 * The stored TemplateType picks one of two setting sets: file settings (export path, file type,
 * header flag, filename-append field) or Sage X3 settings serialized as XML into
 * DataTargetSpecific. GetExportTemplate turns IDs into display names and uses BuildElementContent
 * to label each element. The workflow-action count decides whether a template can be deleted, and
 * UpdateExportTemplate uses the same count to block a document type change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Integration.SageX3;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        // ==================== Export Templates ====================

        /// <summary>
        /// Get export template details including elements
        /// GET /api/react/admin/workflow/export-templates/{id}
        /// </summary>
        [HttpGet, Route("workflow/export-templates/{id}")]
        public IHttpActionResult GetExportTemplate(string id)
        {
            // The try covers the whole body, so any exception from a data load is logged and
            // returned as EXPORT_TEMPLATE_LOAD_ERROR instead of escaping the action.
            try
            {
                // Verify admin access
                var currentUser = GetCurrentUser();
                // This check must come first because the permission lookup below reads
                // currentUser.Id.Value.
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup entirely because of short-circuit
                // evaluation; only non-administrators are checked for ExportDataTemplates.
                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value, new[] { AdminPermission.PermissionType.ExportDataTemplates }))
                    return ForbiddenError("Access denied");

                Guid templateId;
                // A malformed id gets INVALID_ID rather than a not-found result, so a bad route
                // value never reaches the database lookup.
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                // A well-formed GUID with no matching row returns NotFoundError.
                if (!template.LoadByPrimaryKey(templateId))
                    return NotFoundError("Export template not found");

                // Get related entities
                string catalogName = null;
                // Each name stays null when its foreign key is empty or the related row holds no
                // data, so the response sends null, not an empty string.
                string docTypeName = null;
                string exportPathName = null;
                string exportPath = null;
                string appendFieldName = null;

                if (template.CatalogId.HasValue)
                {
                    // The es.HasData check covers a key that points at a row that did not load, so
                    // that case yields a null name instead of an exception.
                    var catalog = template.UpToCatalogByCatalogId;
                    if (catalog != null && catalog.es.HasData)
                        catalogName = catalog.Name;
                }

                if (template.DocTypeId.HasValue)
                {
                    var docType = template.UpToDocTypeByDocTypeId;
                    if (docType != null && docType.es.HasData)
                        docTypeName = docType.Name;
                }

                if (template.ExportDataPathId.HasValue)
                {
                    var exportPathEntity = template.UpToExportDataPathByExportDataPathId;
                    if (exportPathEntity != null && exportPathEntity.es.HasData)
                    {
                        exportPathName = exportPathEntity.Name;
                        // The export path's display name and its filesystem path both come from
                        // the same loaded entity.
                        exportPath = exportPathEntity.Path;
                    }
                }

                if (template.DocTypeFieldIdForFilenameAppend.HasValue)
                {
                    var appendField = template.UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend;
                    if (appendField != null && appendField.es.HasData)
                        appendFieldName = appendField.Name;
                }

                // Parse SageX3 settings
                string integrationApplicationId = null;
                string sageX3TemplateName = null;

                // Sage X3 settings are parsed only for Sage X3 templates with non-empty XML; every
                // other template returns null for both values.
                if (template.TemplateTypeEnum == ExportDataTemplateTemplateType.SageX3 &&
                    !string.IsNullOrEmpty(template.DataTargetSpecific))
                {
                    // If FromXml throws, both values stay null and the rest of the response is
                    // still built, so one corrupt XML blob does not fail the whole request.
                    try
                    {
                        var settings = SageX3ExportDataTemplateSettings.FromXml(template.DataTargetSpecific);
                        // An empty GUID counts as no integration, so the response sends null
                        // rather than a string of zeros.
                        if (settings.IntegrationApplicationId != Guid.Empty)
                            integrationApplicationId = settings.IntegrationApplicationId.ToString();
                        sageX3TemplateName = settings.SageX3TemplateName;
                    }
                    catch { /* ignore parsing errors */ }
                }

                // Get elements
                var elements = new ExportDataElementCollection();
                // Elements are added to the response in the order the collection returns them;
                // Sequence is copied as stored.
                elements.LoadByTemplateId(templateId);

                var elementResponses = new List<ExportTemplateElementResponse>();
                foreach (ExportDataElement element in elements)
                {
                    // Content is a display label for the element, built by BuildElementContent,
                    // and can cost one extra database load for field elements.
                    var content = BuildElementContent(element);

                    // Parse IsTableIndicator from DataTargetSpecific (SageX3 settings)
                    bool isTableIndicator = false;
                    // The Sage X3 element settings are parsed whenever an element has XML,
                    // whatever the template type; a missing or unparseable value leaves the flag
                    // false.
                    if (!string.IsNullOrEmpty(element.DataTargetSpecific))
                    {
                        try
                        {
                            var elementSettings = SageX3ExportDataElementSettings.FromXml(element.DataTargetSpecific);
                            isTableIndicator = elementSettings.IsTableIndicator;
                        }
                        catch { /* ignore parsing errors */ }
                    }

                    // Null strings become "" and a null Sequence becomes 0 so the client receives
                    // concrete values; DocTypeFieldId stays null when no field is linked.
                    elementResponses.Add(new ExportTemplateElementResponse
                    {
                        Id = element.Id.Value.ToString(),
                        Sequence = element.Sequence ?? 0,
                        Description = element.Description ?? "",
                        Content = content,
                        Format = element.Format ?? "",
                        DocTypeFieldId = element.DocTypeFieldId?.ToString(),
                        SystemFieldKey = element.SystemFieldKey ?? "",
                        Text = element.Text ?? "",
                        IsTableIndicator = isTableIndicator
                    });
                }

                // This one count drives WorkflowActionCount, CanDelete and CanDeleteReason; for
                // example, 3 gives CanDelete false and the reason "Template is used by 3 workflow
                // action(s)".
                var workflowActionCount = WorkflowActionCollection.GetCountByExportDataTemplate(templateId);

                // TemplateTypeName is "Sage X3" only for the SageX3 enum value and "File" for
                // anything else, while a null TemplateType is reported as 0.
                IHttpActionResult result = Success(new ExportTemplateDetailResponse
                {
                    Id = template.Id.Value.ToString(),
                    Name = template.Name,
                    Description = template.Description ?? "",
                    TemplateType = template.TemplateType ?? 0,
                    TemplateTypeName = template.TemplateTypeEnum == ExportDataTemplateTemplateType.SageX3
                        ? "Sage X3"
                        : "File",
                    FileType = template.FileType ?? "",
                    IncludeHeader = template.IncludeHeader ?? false,
                    CatalogId = template.CatalogId?.ToString(),
                    CatalogName = catalogName,
                    DocTypeId = template.DocTypeId?.ToString(),
                    DocTypeName = docTypeName,
                    ExportDataPathId = template.ExportDataPathId?.ToString(),
                    ExportDataPathName = exportPathName,
                    ExportDataPathPath = exportPath,
                    DocTypeFieldIdForFilenameAppend = template.DocTypeFieldIdForFilenameAppend?.ToString(),
                    AppendFieldName = appendFieldName,
                    IntegrationApplicationId = integrationApplicationId,
                    SageX3TemplateName = sageX3TemplateName,
                    Elements = elementResponses,
                    WorkflowActionCount = workflowActionCount,
                    CanDelete = workflowActionCount == 0,
                    CanDeleteReason = workflowActionCount > 0
                        ? $"Template is used by {workflowActionCount} workflow action(s)"
                        : null
                });
                return result;
            }
            catch (Exception ex)
            {
                // The exception is logged on the server, and the client receives only the generic
                // message for the error code.
                LogException(ex);
                return Error("EXPORT_TEMPLATE_LOAD_ERROR", ErrorCodes.GenericMessageFor("EXPORT_TEMPLATE_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Checks three sources in fixed order: literal text, then system field key, then document
        /// type field. The first non-empty one wins, so an element with both Text and a field shows
        /// only the quoted text.
        /// </summary>
        private string BuildElementContent(ExportDataElement element)
        {
            // Text element
            if (!string.IsNullOrEmpty(element.Text))
            {
                // Text is wrapped in double quotes to set it apart from field labels; Text abc
                // becomes "abc" with the quotes included.
                return "\"" + element.Text + "\"";
            }

            // System field element
            if (!string.IsNullOrEmpty(element.SystemFieldKey))
            {
                ExportDataElement.SystemFieldType systemFieldType;
                try
                {
                    // Enum.Parse is case-sensitive and accepts enum names or numbers; a key that
                    // matches a name is shown by that name.
                    systemFieldType = (ExportDataElement.SystemFieldType)Enum.Parse(
                        typeof(ExportDataElement.SystemFieldType), element.SystemFieldKey);
                    return "System Field(" + systemFieldType.ToString() + ")";
                }
                catch
                {
                    // Any key that fails to parse is still shown, using the raw stored string, so
                    // listing elements never fails on an unknown key.
                    return "System Field(" + element.SystemFieldKey + ")";
                }
            }

            // DocType field element
            if (element.DocTypeFieldId.HasValue && element.DocTypeFieldId.Value != Guid.Empty)
            {
                // Guid.Empty is treated as no field. Otherwise each field element costs one
                // primary-key load, and if the field row is missing it falls through to the empty
                // label.
                var field = new DocTypeField();
                if (field.LoadByPrimaryKey(element.DocTypeFieldId.Value))
                {
                    return "Field(" + field.Name + ")";
                }
            }

            // An element with no text, no system key and no loadable field gets an empty label.
            return "";
        }

        /// <summary>
        /// Create a new export template
        /// POST /api/react/admin/workflow/export-templates
        /// </summary>
        [HttpPost, Route("workflow/export-templates")]
        public IHttpActionResult CreateExportTemplate([FromBody] CreateExportTemplateRequest request)
        {
            // Any unexpected exception, including a null request body dereferenced below, is
            // logged and turned into EXPORT_TEMPLATE_CREATE_ERROR.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value, new[] { AdminPermission.PermissionType.ExportDataTemplates }))
                    return ForbiddenError("Access denied");

                // Validation
                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("NAME_REQUIRED", "Name is required");

                // Check for duplicate names
                var existingTemplates = new ExportDataTemplateCollection();
                // Every template is loaded so names can be compared in memory; both sides are
                // trimmed and compared ignoring case, so " Invoices " clashes with "invoices".
                existingTemplates.LoadAll();
                foreach (ExportDataTemplate existing in existingTemplates)
                {
                    if (string.Equals(existing.Name.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                        return Error("NAME_EXISTS", "A template with this name already exists");
                }

                Guid catalogId;
                Guid docTypeId;
                // Catalog and document type are required for every template type; a missing or
                // non-GUID value stops the request before anything is written.
                if (!Guid.TryParse(request.CatalogId, out catalogId))
                    return Error("INVALID_CATALOG", "Invalid catalog ID");
                if (!Guid.TryParse(request.DocTypeId, out docTypeId))
                    return Error("INVALID_DOCTYPE", "Invalid document type ID");

                var template = new ExportDataTemplate();
                // AddNew sets the object up as a new row before its fields are assigned, so the
                // Save below inserts rather than updates.
                template.AddNew();
                template.Name = request.Name.Trim();
                template.Description = string.IsNullOrWhiteSpace(request.Description) ? null : request.Description.Trim();
                // TemplateType is stored exactly as sent; a value that is neither File nor SageX3
                // skips both setting blocks and saves only the common fields.
                template.TemplateType = request.TemplateType;
                template.CatalogId = catalogId;
                template.DocTypeId = docTypeId;

                // File export settings
                if (request.TemplateType == (int)ExportDataTemplateTemplateType.File)
                {
                    Guid exportDataPathId;
                    // File templates require a valid export path ID, unlike the filename-append
                    // field below.
                    if (!Guid.TryParse(request.ExportDataPathId, out exportDataPathId))
                        return Error("INVALID_EXPORT_PATH", "Invalid export data path ID");
                    template.ExportDataPathId = exportDataPathId;
                    // A blank file type defaults to "CSV".
                    template.FileType = string.IsNullOrWhiteSpace(request.FileType) ? "CSV" : request.FileType;
                    template.IncludeHeader = request.IncludeHeader ?? false;

                    Guid appendFieldId;
                    // The filename-append field is optional; a blank or non-GUID value just leaves
                    // it unset instead of returning an error.
                    if (!string.IsNullOrWhiteSpace(request.DocTypeFieldIdForFilenameAppend) &&
                        Guid.TryParse(request.DocTypeFieldIdForFilenameAppend, out appendFieldId))
                    {
                        template.DocTypeFieldIdForFilenameAppend = appendFieldId;
                    }
                }
                // SageX3 settings
                else if (request.TemplateType == (int)ExportDataTemplateTemplateType.SageX3)
                {
                    // Both Sage X3 inputs are checked for blankness before the settings object is
                    // built, so a rejected request writes nothing.
                    if (string.IsNullOrWhiteSpace(request.IntegrationApplicationId))
                        return Error("INTEGRATION_REQUIRED", "Integration is required for Sage X3 templates");
                    if (string.IsNullOrWhiteSpace(request.SageX3TemplateName))
                        return Error("SAGE_TEMPLATE_NAME_REQUIRED", "Sage X3 Template Name is required");

                    var settings = new SageX3ExportDataTemplateSettings();
                    Guid integrationAppId;
                    if (Guid.TryParse(request.IntegrationApplicationId, out integrationAppId))
                        settings.IntegrationApplicationId = integrationAppId;
                    settings.SageX3TemplateName = request.SageX3TemplateName.Trim();
                    // The settings go into DataTargetSpecific as XML, the same text
                    // GetExportTemplate reads back with FromXml.
                    template.DataTargetSpecific = settings.ToXml();
                }

                // Save assigns the new row's Id, which the response then returns to the client.
                template.Save();

                return Success(new { id = template.Id.Value.ToString(), message = "Export template created" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_TEMPLATE_CREATE_ERROR", ErrorCodes.GenericMessageFor("EXPORT_TEMPLATE_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Update an export template
        /// PUT /api/react/admin/workflow/export-templates/{id}
        /// </summary>
        [HttpPut, Route("workflow/export-templates/{id}")]
        public IHttpActionResult UpdateExportTemplate(string id, [FromBody] UpdateExportTemplateRequest request)
        {
            // Any exception is logged and reported as EXPORT_TEMPLATE_UPDATE_ERROR.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value, new[] { AdminPermission.PermissionType.ExportDataTemplates }))
                    return ForbiddenError("Access denied");

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_ID", "Invalid template ID");

                var template = new ExportDataTemplate();
                // Here a missing template comes back through the general Error helper with code
                // NOT_FOUND.
                if (!template.LoadByPrimaryKey(templateId))
                    return Error("NOT_FOUND", "Export template not found");

                // Validation
                if (string.IsNullOrWhiteSpace(request.Name))
                    return Error("NAME_REQUIRED", "Name is required");

                // The duplicate scan runs only when the trimmed name changes apart from case, so
                // renaming "Foo" to "foo" skips it. Inside the scan, the template's own row is
                // excluded by Id.
                if (!string.Equals(template.Name.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    var existingTemplates = new ExportDataTemplateCollection();
                    existingTemplates.LoadAll();
                    foreach (ExportDataTemplate existing in existingTemplates)
                    {
                        if (existing.Id.Value != templateId &&
                            string.Equals(existing.Name.Trim(), request.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                            return Error("NAME_EXISTS", "A template with this name already exists");
                    }
                }

                Guid catalogId;
                Guid docTypeId;
                // Catalog and document type are validated before any element change below, so a
                // bad ID leaves the elements as they were.
                if (!Guid.TryParse(request.CatalogId, out catalogId))
                    return Error("INVALID_CATALOG", "Invalid catalog ID");
                if (!Guid.TryParse(request.DocTypeId, out docTypeId))
                    return Error("INVALID_DOCTYPE", "Invalid document type ID");

                // If the document type is changing, unlink any elements that reference fields from the old type
                if (template.DocTypeId.HasValue && template.DocTypeId.Value != docTypeId)
                {
                    // Block doc type change when workflow actions are assigned
                    var actionCount = WorkflowActionCollection.GetCountByExportDataTemplate(templateId);
                    // The document type change is refused outright if any workflow action uses the
                    // template, before any element is deleted.
                    if (actionCount > 0)
                        return Error("DOCTYPE_CHANGE_BLOCKED", "Cannot change document type - template is used by workflow actions");

                    var elements = new ExportDataElementCollection();
                    elements.LoadByTemplateId(templateId);
                    // Elements linked to a document type field are deleted and the rest are
                    // renumbered from 1 in load order; Text, Field, SystemField becomes Text=1,
                    // SystemField=2.
                    var seq = 0;
                    foreach (ExportDataElement el in elements)
                    {
                        if (el.DocTypeFieldId.HasValue)
                        {
                            // Remove DocType-field elements that belong to the old document type
                            el.MarkAsDeleted();
                        }
                        else
                        {
                            // Reindex remaining elements (text, system field, table indicator)
                            seq++;
                            el.Sequence = seq;
                        }
                    }
                    // One Save on the collection writes both the deletions and the renumbering,
                    // and it happens before the template row itself is saved.
                    elements.Save();
                }

                template.Name = request.Name.Trim();
                template.Description = string.IsNullOrWhiteSpace(request.Description) ? null : request.Description.Trim();
                template.CatalogId = catalogId;
                template.DocTypeId = docTypeId;

                // File export settings
                if (template.TemplateType == (int)ExportDataTemplateTemplateType.File)
                {
                    // The branch uses the stored TemplateType, not the request, so an update
                    // cannot switch a template between File and Sage X3.
                    Guid exportDataPathId;
                    // A missing or non-GUID path keeps the existing export path instead of
                    // failing, unlike create, which requires it.
                    if (Guid.TryParse(request.ExportDataPathId, out exportDataPathId))
                        template.ExportDataPathId = exportDataPathId;
                    template.FileType = string.IsNullOrWhiteSpace(request.FileType) ? "CSV" : request.FileType;
                    template.IncludeHeader = request.IncludeHeader ?? false;
                    // The append field is cleared first, so leaving it out or sending a non-GUID
                    // removes any earlier setting.
                    template.DocTypeFieldIdForFilenameAppend = null;
                    Guid appendFieldId;
                    if (!string.IsNullOrWhiteSpace(request.DocTypeFieldIdForFilenameAppend) &&
                        Guid.TryParse(request.DocTypeFieldIdForFilenameAppend, out appendFieldId))
                    {
                        template.DocTypeFieldIdForFilenameAppend = appendFieldId;
                    }
                }
                // SageX3 settings
                else if (template.TemplateType == (int)ExportDataTemplateTemplateType.SageX3)
                {
                    // A fresh settings object replaces the whole XML. A blank or non-GUID
                    // integration ID is left at its default, and unlike create there are no
                    // required checks and the name is not trimmed.
                    var settings = new SageX3ExportDataTemplateSettings();
                    Guid integrationAppId;
                    if (!string.IsNullOrWhiteSpace(request.IntegrationApplicationId) &&
                        Guid.TryParse(request.IntegrationApplicationId, out integrationAppId))
                        settings.IntegrationApplicationId = integrationAppId;
                    settings.SageX3TemplateName = request.SageX3TemplateName ?? "";
                    template.DataTargetSpecific = settings.ToXml();
                }

                // The template fields and type-specific settings are written in one Save.
                template.Save();

                // The update response carries only a message, because the client already has the
                // template id.
                return Success(new { message = "Export template updated" });
            }
            catch (Exception ex)
            {
                // Logging keeps the details on the server, and the client receives only the
                // generic message for the code.
                LogException(ex);
                return Error("EXPORT_TEMPLATE_UPDATE_ERROR", ErrorCodes.GenericMessageFor("EXPORT_TEMPLATE_UPDATE_ERROR"));
            }
        }
    }
}
