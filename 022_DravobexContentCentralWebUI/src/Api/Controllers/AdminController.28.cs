/*
 * Serves the list of report templates to an admin UI. The caller must be signed in, then be an
 * administrator or hold the report-templates admin permission, and the license must not be the
 * Workgroup edition. Every template is then loaded and turned into a list item, with missing text
 * fields set to empty strings, a localized type label, and a can-delete flag and reason. Any
 * exception is logged and returned as a generic load error with status 400.
 */
using System;
using System.Web.Http;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using ReportTemplateType = Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType;
using Dravobex.ContentCentral.WebUI.Api.Controllers;
using ReportTemplateCollection = Dravobex.ContentCentral.BusinessObjects.ReportTemplateCollection;
using ReportTemplate = Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API Admin endpoints.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// GET /api/react/admin/report-templates
        /// Returns all report templates.
        /// </summary>
        [HttpGet, Route("report-templates")]
        public IHttpActionResult GetReportTemplates()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup, since the && stops at the first false
                // operand.
                var isAdmin = user.IsAdministrator();

                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.ReportTemplates))
                    return ForbiddenError("Access denied");

                // The edition check comes after the user checks, so a caller who is not signed in
                // gets 401 and not the edition 403.
                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Report templates are not available in Workgroup edition");

                var templates = new ReportTemplateCollection();
                templates.LoadAll();

                var list = new List<ReportTemplateListItemResponse>();
                foreach (ReportTemplate template in templates)
                {
                    // The raw Type string is the fallback label; it is replaced only when TypeEnum
                    // resolves to a value.
                    var typeName = template.Type ?? "";
                    if (template.TypeEnum.HasValue)
                        typeName = template.TypeEnum.Value.ToLocalizedString();

                    // Item1 of the result is used as the delete flag and Item2 as the reason shown
                    // to the client.
                    var canDeleteResult = CheckReportTemplateCanDelete(template);
                    var canDelete = canDeleteResult.Item1;
                    var canDeleteReason = canDeleteResult.Item2;

                    list.Add(new ReportTemplateListItemResponse
                    {
                        Id = template.Id.Value.ToString(),
                        Name = template.Name,
                        Description = template.Description ?? "",
                        Type = template.Type ?? "",
                        TypeDisplayName = typeName,
                        Enabled = template.Enabled ?? false,
                        OutputFilename = template.OutputFilename ?? "",
                        OutputFileType = template.OutputFileType ?? "",
                        HasLastFile = template.HasFileForDownload,
                        CanDelete = canDelete,
                        CanDeleteReason = canDeleteReason
                    });
                }

                // When no templates are loaded, the response holds an empty Templates list, not an
                // error.
                return Success(new ReportTemplateListResponse { Templates = list });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The exception's details go only to the log; the client gets the fixed message
                // for this error code.
                return Error(
                    "REPORT_TEMPLATES_LOAD_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REPORT_TEMPLATES_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
    }
}
