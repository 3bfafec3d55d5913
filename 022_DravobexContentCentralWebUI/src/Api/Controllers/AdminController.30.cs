/*
 * Serves the admin API's report template endpoints: toggling, deleting, downloading, creating and
 * updating templates, plus the checks that keep their keyword fields valid. Each endpoint runs the
 * same gate in the same order: a signed-in user (401), administrator or ReportTemplates permission
 * (403), any edition other than Workgroup (403), then a parsable id (400) and a template that
 * loads (404). Create and update first pass the request body through
 * ValidateReportTemplateKeywords, which compares each enum-backed string case-sensitively against
 * the enum member names through InvalidKeywordMessage. Update runs inside a
 * DatabaseTransactionScope, replacing all child rows before it rewrites the template's own fields.
 * Every endpoint catches any exception, logs it and returns an error code with
 * ErrorCodes.GenericMessageFor's text instead of the exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Report template endpoints

        /// <summary>
        /// Flips the Enabled flag of one template and saves it, returning the id, the new state and
        /// a matching message.
        /// </summary>
        [HttpPut, Route("report-templates/{id}/toggle")]
        public IHttpActionResult ToggleReportTemplate(string id)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Administrators pass straight through; other users need the ReportTemplates admin
                // permission, looked up by their id.
                if (!user.IsAdministrator()
                    && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ReportTemplates))
                {
                    return ForbiddenError("Access denied");
                }

                // The edition check comes after authorization, so a user without rights gets
                // "Access denied" even on a Workgroup install.
                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                Guid reportTemplateId;
                // A malformed id is rejected with 400 before any database lookup.
                if (!Guid.TryParse(id, out reportTemplateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid report template id", HttpStatusCode.BadRequest);
                }

                var reportTemplate = new ReportTemplate();
                // LoadByPrimaryKey returning false means no row has this id, reported as 404.
                if (!reportTemplate.LoadByPrimaryKey(reportTemplateId))
                {
                    return NotFoundError("Report template not found");
                }

                // A null Enabled counts as disabled, so null becomes true, true becomes false and
                // false becomes true.
                bool newEnabled = !(reportTemplate.Enabled ?? false);
                reportTemplate.Enabled = newEnabled;
                // The new value is persisted before the response is built, so the returned state
                // matches the stored one.
                reportTemplate.Save();

                string message = newEnabled ? "Report template enabled" : "Report template disabled";
                return Success(new { id = reportTemplate.Id.Value.ToString(), enabled = newEnabled, message = message });
            }
            catch (Exception ex)
            {
                // The exception is logged on the server; the client sees only the error code and
                // its generic message.
                LogException(ex);
                return Error("REPORT_TEMPLATE_TOGGLE_ERROR", ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_TOGGLE_ERROR"));
            }
        }

        /// <summary>
        /// Deletes a template unless any workflow action still references it.
        /// </summary>
        [HttpDelete, Route("report-templates/{id}")]
        public IHttpActionResult DeleteReportTemplate(string id)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator()
                    && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ReportTemplates))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                Guid reportTemplateId;
                if (!Guid.TryParse(id, out reportTemplateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid report template id", HttpStatusCode.BadRequest);
                }

                var reportTemplate = new ReportTemplate();
                if (!reportTemplate.LoadByPrimaryKey(reportTemplateId))
                {
                    return NotFoundError("Report template not found");
                }

                // One or more workflow actions pointing at this template blocks the delete with
                // 400 REPORT_TEMPLATE_IN_USE, and nothing is marked or saved.
                if (reportTemplate.WorkflowActionCollectionByReportTemplateId.Count > 0)
                {
                    return Error("REPORT_TEMPLATE_IN_USE", "Report template is used by workflow actions and cannot be deleted", HttpStatusCode.BadRequest);
                }

                // MarkAsDeleted only flags the loaded object; the row is removed by the Save call
                // that follows.
                reportTemplate.MarkAsDeleted();
                reportTemplate.Save();

                return Success(new { message = "Report template deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REPORT_TEMPLATE_DELETE_ERROR", ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_DELETE_ERROR"));
            }
        }

        /// <summary>
        /// Streams the template's report file back as a binary attachment, after the same gate as
        /// the other endpoints.
        /// </summary>
        [HttpGet, Route("report-templates/{id}/download")]
        public IHttpActionResult DownloadReportTemplate(string id)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!user.IsAdministrator()
                    && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ReportTemplates))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                Guid reportTemplateId;
                if (!Guid.TryParse(id, out reportTemplateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid report template id", HttpStatusCode.BadRequest);
                }

                var reportTemplate = new ReportTemplate();
                if (!reportTemplate.LoadByPrimaryKey(reportTemplateId))
                {
                    return NotFoundError("Report template not found");
                }

                FileStream fileStream;
                string fileName;
                // TryOpenDownloadFile supplies both the open stream and the name sent to the
                // client; false is reported as 404 "Report file not found", separate from a
                // missing template.
                if (!reportTemplate.TryOpenDownloadFile(out fileStream, out fileName))
                {
                    return NotFoundError("Report file not found");
                }

                // The open FileStream is handed to StreamContent, so the response content owns it
                // from here and streams it out as it is sent.
                var responseMessage = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StreamContent(fileStream)
                };
                // A generic binary type lets the client treat the body as a file to save, not
                // content to render.
                responseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // The attachment disposition carries the file name that TryOpenDownloadFile
                // returned.
                responseMessage.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = fileName
                };

                // ResponseMessage returns the raw HttpResponseMessage, bypassing the Success
                // wrapper the other endpoints use.
                return ResponseMessage(responseMessage);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REPORT_TEMPLATE_DOWNLOAD_ERROR", ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_DOWNLOAD_ERROR"));
            }
        }

        /// <summary>
        /// Returns (false, reason) when any workflow action references the template and (true, "")
        /// otherwise, the same rule DeleteReportTemplate applies inline.
        /// </summary>
        private Tuple<bool, string> CheckReportTemplateCanDelete(ReportTemplate template)
        {
            if (template.WorkflowActionCollectionByReportTemplateId.Count > 0)
            {
                return Tuple.Create(false, "Report template is used by workflow actions");
            }
            return Tuple.Create(true, "");
        }

        #endregion

        #region Report template persistence

        /// <summary>
        /// Creates a new template from the request, with its child rows, and returns the new id.
        /// </summary>
        [HttpPost, Route("report-templates")]
        public IHttpActionResult CreateReportTemplate([FromBody] Models.SaveReportTemplateRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }
                if (!user.IsAdministrator()
                    && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value,
                        Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ReportTemplates))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                // A null body means the JSON could not be bound or was absent.
                if (request == null)
                {
                    return Error("VALIDATION_ERROR", "Report template settings are required", HttpStatusCode.BadRequest);
                }
                if (string.IsNullOrEmpty(request.Name))
                {
                    return Error("VALIDATION_ERROR", "Name is required", HttpStatusCode.BadRequest);
                }
                // Type is required only here; UpdateReportTemplate lets it be omitted and keeps
                // the stored type.
                if (string.IsNullOrEmpty(request.Type))
                {
                    return Error("VALIDATION_ERROR", "Report type is required", HttpStatusCode.BadRequest);
                }
                if (string.IsNullOrEmpty(request.OutputFilename))
                {
                    return Error("VALIDATION_ERROR", "Output filename is required", HttpStatusCode.BadRequest);
                }

                // Called without an existing type, so column report-field keys are checked against
                // request.Type alone, which the check above has made non-empty.
                string keywordError = ValidateReportTemplateKeywords(request);
                if (keywordError != null)
                {
                    return Error("VALIDATION_ERROR", keywordError, HttpStatusCode.BadRequest);
                }

                var template = new ReportTemplate();
                // AddNew starts a new row on the object, so the following assignments fill that
                // row and Save inserts it.
                template.AddNew();
                template.Name = request.Name;
                template.Description = request.Description ?? "";
                template.Type = request.Type;
                template.Enabled = request.Enabled;
                string createOutputFilename = request.OutputFilename;
                // The suffix check ignores case, so "Report.CSV" is kept as is while "monthly"
                // becomes "monthly.csv" and "data.txt" becomes "data.txt.csv".
                if (!createOutputFilename.ToLowerInvariant().EndsWith(".csv"))
                {
                    createOutputFilename = createOutputFilename + ".csv";
                }
                template.OutputFilename = createOutputFilename;
                // The output type is always CSV whatever the request holds, in line with the
                // forced ".csv" suffix.
                template.OutputFileType = ReportTemplate.ReportFileOutputType.CSV.ToString();
                // A missing output mode falls back to Replace; a present one has already passed
                // the case-sensitive check against ReportFileOutputMode.
                template.FileOutputMode = request.FileOutputMode ?? ReportTemplate.ReportFileOutputMode.Replace.ToString();
                template.CreateSegmentHeaders = request.CreateSegmentHeaders;
                // Children are attached from the request before the template's single Save.
                SaveReportTemplateChildren(template, request);
                template.Save();

                // Id is read after Save, when the new row's key is available.
                return Success(new { id = template.Id.Value.ToString(), message = "Report template created" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REPORT_TEMPLATE_CREATE_ERROR", ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Replaces a template's settings and all of its child rows in one transaction.
        /// </summary>
        [HttpPut, Route("report-templates/{id}")]
        public IHttpActionResult UpdateReportTemplate(string id, [FromBody] Models.SaveReportTemplateRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }
                if (!user.IsAdministrator()
                    && !Dravobex.ContentCentral.BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value,
                        Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ReportTemplates))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                if (license.Edition == Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
                {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                Guid reportTemplateId;
                if (!Guid.TryParse(id, out reportTemplateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid report template id", HttpStatusCode.BadRequest);
                }
                var template = new ReportTemplate();
                if (!template.LoadByPrimaryKey(reportTemplateId))
                {
                    return NotFoundError("Report template not found");
                }
                // The body is checked only after the template loads, so an unknown id with an
                // empty body gives 404, not 400.
                if (request == null)
                {
                    return Error("VALIDATION_ERROR", "Report template settings are required", HttpStatusCode.BadRequest);
                }
                if (string.IsNullOrEmpty(request.Name))
                {
                    return Error("VALIDATION_ERROR", "Name is required", HttpStatusCode.BadRequest);
                }
                if (string.IsNullOrEmpty(request.OutputFilename))
                {
                    return Error("VALIDATION_ERROR", "Output filename is required", HttpStatusCode.BadRequest);
                }

                // The stored type is passed so that, when request.Type is null, column
                // report-field keys are still checked against the template's current type.
                string keywordError = ValidateReportTemplateKeywords(request, template.Type);
                if (keywordError != null)
                {
                    return Error("VALIDATION_ERROR", keywordError, HttpStatusCode.BadRequest);
                }

                // Complete is reached only when every step inside succeeded; an exception leaves
                // the block before it and goes to the catch below.
                using (var txn = new DatabaseTransactionScope())
                {
                    // Every child collection is cleared, not merged, so any filter, column or
                    // segment absent from the request is gone after the update.
                    template.ReportFilterCatalogCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterDocTypeCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterDocTypeFieldCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterSystemFieldCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterApprovalProcessCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportFilterPacketTemplateCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportColumnCollectionByReportTemplateId.MarkAllAsDeleted();
                    template.ReportSegmentCollectionByReportTemplateId.MarkAllAsDeleted();
                    // This Save writes the deletions before SaveReportTemplateChildren adds the
                    // request's rows, so old and new children are never saved in the same pass.
                    template.Save();

                    // Children are rebuilt before the scalar fields are assigned; both reach the
                    // database through the Save below.
                    SaveReportTemplateChildren(template, request);

                    template.Name = request.Name;
                    template.Description = request.Description ?? "";
                    // A null Type keeps the stored type, matching the existingReportType fallback
                    // used during validation.
                    template.Type = request.Type ?? template.Type;
                    template.Enabled = request.Enabled;
                    string updateOutputFilename = request.OutputFilename;
                    if (!updateOutputFilename.ToLowerInvariant().EndsWith(".csv"))
                    {
                        updateOutputFilename = updateOutputFilename + ".csv";
                    }
                    template.OutputFilename = updateOutputFilename;
                    template.OutputFileType = ReportTemplate.ReportFileOutputType.CSV.ToString();
                    // As on create, a missing output mode resets to Replace; it is not left at the
                    // stored value.
                    template.FileOutputMode = request.FileOutputMode ?? ReportTemplate.ReportFileOutputMode.Replace.ToString();
                    template.CreateSegmentHeaders = request.CreateSegmentHeaders;
                    template.Save();

                    // Marks the scope as finished only after the second Save has succeeded.
                    txn.Complete();
                }

                return Success(new { id = template.Id.Value.ToString(), message = "Report template updated" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REPORT_TEMPLATE_UPDATE_ERROR", ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_UPDATE_ERROR"));
            }
        }

        #endregion

        #region Keyword validation helpers

        /// <summary>
        /// Builds the error message for an unrecognized saved keyword, or null when the
        /// value is a member of the enum. Lists the allowed values and never echoes the
        /// full supplied string back (it is truncated).
        /// </summary>
        private static string InvalidKeywordMessage<TEnum>(string label, string value) where TEnum : struct
        {
            // Resolves the enum's Type and defers to the non-generic overload, which
            // GetReportColumnKeyType's runtime-chosen enums also use.
            return InvalidKeywordMessage(typeof(TEnum), label, value);
        }

        private static string InvalidKeywordMessage(Type enumType, string label, string value)
        {
            // Case-sensitive comparison against the enum member names.
            string[] allowed = Enum.GetNames(enumType);
            // Ordinal comparison makes a value that differs from a member name only in letter case
            // fail, and a null value never matches any name.
            if (allowed.Contains(value, StringComparer.Ordinal))
            {
                return null;
            }

            // A null value is shown as an empty quoted string; a 60-character value is cut to its
            // first 50 characters.
            string shown = value == null
                ? ""
                : (value.Length > 50 ? value.Substring(0, 50) : value);
            // For example, label "Segment type" and value "foo" yield "Segment type 'foo' is not
            // valid. Allowed values: " followed by the enum's names joined with ", ".
            return label + " '" + shown + "' is not valid. Allowed values: "
                + string.Join(", ", allowed) + ".";
        }

        /// <summary>
        /// Validates the case-sensitive keyword fields of a saved report template. Enum-backed
        /// fields must match an enum member exactly (first failure returned); report-field
        /// column keys must match the enum for the report type.
        /// </summary>
        private static string ValidateReportTemplateKeywords(
            Models.SaveReportTemplateRequest request,
            string existingReportType = null)
        {
            // Both endpoints reject a null body before calling this, so this return is only a
            // fallback.
            if (request == null)
            {
                return "Report template settings are required";
            }

            string error;

            // Type and FileOutputMode are optional here; null skips their check, while create
            // enforces Type separately.
            if (request.Type != null)
            {
                if ((error = InvalidKeywordMessage<ReportTemplate.ReportType>("Report type", request.Type)) != null)
                {
                    return error;
                }
            }

            if (request.FileOutputMode != null)
            {
                if ((error = InvalidKeywordMessage<ReportTemplate.ReportFileOutputMode>("File output mode", request.FileOutputMode)) != null)
                {
                    return error;
                }
            }

            // A null Filters, Segments or Columns list is treated as empty, but a null entry
            // inside a list is an error.
            foreach (var filter in request.Filters ?? new List<Models.SaveFilterRequest>())
            {
                if (filter == null)
                {
                    return "A report filter is missing its settings";
                }
                // A filter whose Type is null fails here, since null matches no enum name.
                if ((error = InvalidKeywordMessage<ReportTemplate.ReportFilterType>("Filter type", filter.Type)) != null)
                {
                    return error;
                }
            }

            foreach (var segment in request.Segments ?? new List<Models.SaveSegmentRequest>())
            {
                if (segment == null)
                {
                    return "A report segment is missing its settings";
                }
                if ((error = InvalidKeywordMessage<ReportTemplate.ReportSegmentType>("Segment type", segment.Type)) != null)
                {
                    return error;
                }
            }

            foreach (var column in request.Columns ?? new List<Models.SaveColumnRequest>())
            {
                if (column == null)
                {
                    return "A report column is missing its settings";
                }

                // Column type is checked first, so the exact string comparisons below only see
                // valid ReportColumnType names.
                if ((error = InvalidKeywordMessage<ReportTemplate.ReportColumnType>("Column type", column.Type)) != null)
                {
                    return error;
                }

                // Only SystemField columns have their SystemFieldTypeKey checked; other column
                // types ignore that key.
                if (column.Type == ReportTemplate.ReportColumnType.SystemField.ToString())
                {
                    if ((error = InvalidKeywordMessage<ReportTemplate.ReportColumnSystemField>("Column system field", column.SystemFieldTypeKey)) != null)
                    {
                        return error;
                    }
                }

                if (column.Type == ReportTemplate.ReportColumnType.Segment.ToString())
                {
                    if ((error = InvalidKeywordMessage<ReportTemplate.ReportSegmentType>("Column segment", column.SegmentTypeKey)) != null)
                    {
                        return error;
                    }
                }

                // Both ReportType and ReportTypeRequired columns carry a ReportTypeKey whose valid
                // values depend on the template's report type.
                if (column.Type == ReportTemplate.ReportColumnType.ReportType.ToString()
                    || column.Type == ReportTemplate.ReportColumnType.ReportTypeRequired.ToString())
                {
                    // On update with no Type in the request, the stored type is used; on create
                    // request.Type is already non-empty.
                    string reportType = request.Type ?? existingReportType;
                    // Validating the report type first means GetReportColumnKeyType is only
                    // reached with a real ReportType member name.
                    if ((error = InvalidKeywordMessage<ReportTemplate.ReportType>("Report type", reportType)) != null)
                    {
                        return error;
                    }

                    // For a ReportTypeRequired column on a "WorkQueueDocuments" template, the key
                    // must be a member of ReportColumnReportTypeWorkQueueDocumentsTypeRequired.
                    var enumType = GetReportColumnKeyType(reportType, column.Type == ReportTemplate.ReportColumnType.ReportTypeRequired.ToString());
                    if ((error = InvalidKeywordMessage(enumType, "Column report field", column.ReportTypeKey)) != null)
                    {
                        return error;
                    }
                }
            }

            // Null means every checked field passed; callers treat any non-null string as a 400
            // validation message.
            return null;
        }

        /// <summary>
        /// Maps a saved report type plus column Required flag to the corresponding
        /// ReportTemplate.ReportColumnReportType* enum.
        /// </summary>
        private static Type GetReportColumnKeyType(string reportType, bool required)
        {
            // The match is on exact, case-sensitive strings, the same rule InvalidKeywordMessage
            // applies.
            switch (reportType)
            {
                case "ApprovalProcessDocuments":
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType);
                case "WorkQueueDocuments":
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType);
                // "CapturedDocuments" maps to the DocumentsCaptured enums and "CapturedPages" to
                // the PagesCaptured enums, with the words in reverse order.
                case "CapturedDocuments":
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedType);
                case "CapturedPages":
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypePagesCapturedType);
                case "IncompletePackets":
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsType);
                // Any type not listed above, including null, falls through to the Documents enums.
                default:
                    return required
                        ? typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)
                        : typeof(ReportTemplate.ReportColumnReportTypeDocumentsType);
            }
        }

        // Validates a trigger rule's process interval given as a top-level request
        // field, and/or as the "idProcessInterval" entry of the settings.
        private static string ValidateTriggerProcessInterval(string processInterval, Dictionary<string, object> settings)
        {
            // Returns the first failing message, checking the top-level value before the settings.
            string error;

            // Null or empty processInterval skips the check; only a non-empty value must match a
            // ProcessIntervalType name exactly.
            if (!string.IsNullOrEmpty(processInterval))
            {
                if ((error = InvalidKeywordMessage<WorkflowRule.ProcessIntervalType>("Process interval", processInterval)) != null)
                {
                    return error;
                }
            }

            if (settings != null)
            {
                foreach (var setting in settings)
                {
                    // The key is matched without regard to case, while the value is still compared
                    // case-sensitively below.
                    if (string.Equals(setting.Key, "idProcessInterval", StringComparison.OrdinalIgnoreCase))
                    {
                        // Non-string values are checked through ToString(), so a number such as 3
                        // becomes "3" and is rejected, since only member names are allowed.
                        string settingValue = setting.Value == null ? null : setting.Value.ToString();
                        // Null or empty setting values are skipped, the same as an empty top-level
                        // interval.
                        if (!string.IsNullOrEmpty(settingValue))
                        {
                            if ((error = InvalidKeywordMessage<WorkflowRule.ProcessIntervalType>("Process interval", settingValue)) != null)
                            {
                                return error;
                            }
                        }
                    }
                }
            }

            // Null means neither source held an invalid interval, including when both were absent.
            return null;
        }

        #endregion
    }
}
