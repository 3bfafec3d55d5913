/*
 * Serves four read-only GET lookups for the report-template editor, each returning a list of
 * LookupOptionResponse value/label pairs through Success. Every handler runs the same gate in the
 * same order: a current user is required, then administrator status or the ReportTemplates admin
 * permission, then a license check that rejects the Workgroup edition, all before any query
 * parameter is read. Most options come from walking an enum with Enum.GetValues, using the member
 * name as Value and ToLocalizedString as Label. Column options and common fields also call
 * filter-driven helpers (GetApprovalProcessIdsByFiltersApi, GetAllDocTypeFieldsByFiltersApi,
 * GetCommonDocTypeFieldsByFiltersApi) with the client's existing filters, which arrive as JSON in
 * the query string, and column options leave out entries that existingColumns already uses. Any
 * exception inside a handler, including malformed JSON, is logged and returned as a 400
 * LOOKUP_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Licensing = Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
    /// <summary>
    /// Report-template lookup endpoints.
    /// </summary>
    public partial class AdminController : ReactApiController {

        #region <<< GET: lookups/column-options >>>
        /// <summary>
        /// Returns the available value options for a column (columns tab of the report editor).
        /// Query params: columnType (ReportColumnType enum name), reportType (ReportType enum
        /// name), existingFilters (JSON array of SimpleFilterInfo), existingColumns (JSON array
        /// of SimpleColumnInfo).
        /// </summary>
        [HttpGet]
        [Route("report-templates/lookups/column-options")]
        public IHttpActionResult GetColumnOptionLookups(
            string columnType = "",
            string reportType = "",
            string existingFilters = "",
            string existingColumns = "") {

            // The whole handler, including the user and license checks, sits inside this try, so a
            // failure in any of them ends up in the catch below as a 400 LOOKUP_ERROR rather than
            // an unhandled error.
            try {
                // No user means 401; this check must come first because the permission check below
                // dereferences user.Id.Value.
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup; any other user needs the
                // ReportTemplates admin permission, or the call returns 403.
                if (!user.IsAdministrator()) {
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                            user.Id.Value,
                            AdminPermission.PermissionType.ReportTemplates)) {
                        return ForbiddenError("Access denied");
                    }
                }

                // Edition is checked after authorization, so an unauthorized caller gets 401/403
                // rather than learning the license edition; a Workgroup license returns 403 for
                // every lookup in this file.
                var userLicense = new Licensing.UserLicense();
                if (userLicense.Edition == Licensing.ContentCentralEdition.Workgroup) {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                // An empty or missing parameter gives an empty list, and the JSON literal "null"
                // deserializes to null, which the ?? also turns into an empty list; malformed JSON
                // throws and is reported as LOOKUP_ERROR by the catch.
                var filters = string.IsNullOrEmpty(existingFilters)
                    ? new List<SimpleFilterInfo>()
                    : JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters)
                      ?? new List<SimpleFilterInfo>();
                // Parsed the same way as filters; columns is only read by the SystemField and
                // DocTypeField cases, which use it to drop options the report already has.
                var columns = string.IsNullOrEmpty(existingColumns)
                    ? new List<SimpleColumnInfo>()
                    : JsonConvert.DeserializeObject<List<SimpleColumnInfo>>(existingColumns)
                      ?? new List<SimpleColumnInfo>();

                // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "0"
                // parses, and an undefined number such as "999" parses too but matches no case
                // below and yields an empty success list; an empty or unknown name returns 400
                // INVALID_COLUMN_TYPE.
                if (!Enum.TryParse<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType>(
                        columnType, out var colType)) {
                    return Error("INVALID_COLUMN_TYPE", "Invalid column type", HttpStatusCode.BadRequest);
                }

                // Stays empty, yet is still returned with Success, whenever the switch below
                // matches no case or a case adds nothing.
                var options = new List<LookupOptionResponse>();

                // Each case fills options from a different source: ReportType from per-report-type
                // enums, SystemField from one enum minus used keys, DocTypeField from
                // helper-collected fields minus used ids and names.
                switch (colType) {
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType.ReportType: {
                        // An unparseable reportType is not an error here; the if is skipped and
                        // the case breaks with an empty list, unlike GetRequiredColumnsLookup,
                        // which rejects it with 400.
                        if (Enum.TryParse<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType>(
                                reportType, out var rt)) {
                            switch (rt) {
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.ApprovalProcessDocuments: {
                                    // Filled through ref by the helper from the client's filters;
                                    // the true argument is passed through unchanged.
                                    var approvalProcessIds = new List<Guid>();
                                    GetApprovalProcessIdsByFiltersApi(filters, ref approvalProcessIds, true);
                                    // Largest member count among the matched approval processes;
                                    // it stays 0 when no ids come back or none load.
                                    int maxMemberCount = 0;
                                    foreach (var approvalProcessId in approvalProcessIds) {
                                        var approvalProcess = new ApprovalProcess();
                                        // Processes whose primary key fails to load are skipped
                                        // silently; only loaded ones can raise the maximum.
                                        if (approvalProcess.LoadByPrimaryKey(approvalProcessId)
                                            && approvalProcess.ApprovalProcessMemberCollectionByApprovalProcessId.Count
                                               > maxMemberCount) {
                                            maxMemberCount =
                                                approvalProcess.ApprovalProcessMemberCollectionByApprovalProcessId.Count;
                                        }
                                    }
                                    // Enum.GetValues returns members sorted by underlying value,
                                    // so the options appear in that order, minus any filtered out
                                    // below.
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType))) {
                                        // A case-sensitive substring test on the member name; any
                                        // member whose name contains "ToStage" is treated as
                                        // stage-to-stage.
                                        var isToStage = t.ToString().Contains("ToStage");
                                        // Such members need at least two members in some matched
                                        // process: with processes of 1, 3 and 2 members the
                                        // maximum is 3 and they are kept, while with only 1-member
                                        // processes, or none, the maximum is 0 or 1 and they are
                                        // dropped.
                                        if (isToStage && maxMemberCount < 2) continue;
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType>()
                                        });
                                    }
                                    break;
                                }
                                // This and the following report types list every member of their
                                // own enum with no filtering, unlike ApprovalProcessDocuments
                                // above.
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.WorkQueueDocuments: {
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType))) {
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType>()
                                        });
                                    }
                                    break;
                                }
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.Documents: {
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsType))) {
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsType>()
                                        });
                                    }
                                    break;
                                }
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedDocuments: {
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedType))) {
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedType>()
                                        });
                                    }
                                    break;
                                }
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedPages: {
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedType))) {
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedType>()
                                        });
                                    }
                                    break;
                                }
                                case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.IncompletePackets: {
                                    foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsType t
                                             in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsType))) {
                                        options.Add(new LookupOptionResponse {
                                            Value = t.ToString(),
                                            Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsType>()
                                        });
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType.SystemField: {
                        // Captured pages and captured documents get no system-field options at
                        // all, so the case breaks with an empty list; an unparseable reportType
                        // falls through and still gets the full system-field list.
                        if (Enum.TryParse<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType>(
                                reportType, out var rtForSystemFields)
                            && (rtForSystemFields == Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedPages
                                || rtForSystemFields == Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedDocuments)) {
                            break;
                        }
                        // Keys already taken by existing system-field columns; a column counts
                        // only when its Type string equals the enum name "SystemField" exactly
                        // (ordinal, case-sensitive) and its key is non-empty.
                        var usedSystemFieldKeys = new HashSet<string>(
                            columns.Where(c => c.Type ==
                                          Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType
                                              .SystemField.ToString()
                                          && !string.IsNullOrEmpty(c.SystemFieldTypeKey))
                                   .Select(c => c.SystemFieldTypeKey));
                        // A member is offered only when its name is not among the used keys, so a
                        // column whose SystemFieldTypeKey equals a member's name removes that one
                        // option.
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnSystemField sf
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnSystemField))) {
                            if (!usedSystemFieldKeys.Contains(sf.ToString())) {
                                options.Add(new LookupOptionResponse {
                                    Value = sf.ToString(),
                                    Label = sf.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnSystemField>()
                                });
                            }
                        }
                        break;
                    }
                    // Doc-type field options have three sources, and the used-column sets below
                    // are matched against them in two different ways: by id string and by bare
                    // name.
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType.DocTypeField: {
                        // Ids are compared as strings against Guid.ToString(), whose default
                        // format is lowercase with hyphens, so a column id sent in another format
                        // or case will not match and the field is offered again.
                        var usedDocTypeFieldIds = new HashSet<string>(
                            columns.Where(c => c.Type ==
                                          Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType
                                              .DocTypeField.ToString()
                                          && !string.IsNullOrEmpty(c.DocTypeFieldId))
                                   .Select(c => c.DocTypeFieldId));
                        // Names are stored here without the "name:" prefix that name-based option
                        // values carry, so a column must hold the bare field name to suppress its
                        // option.
                        var usedDocTypeFieldNames = new HashSet<string>(
                            columns.Where(c => c.Type ==
                                          Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnType
                                              .DocTypeField.ToString()
                                          && !string.IsNullOrEmpty(c.DocTypeFieldName))
                                   .Select(c => c.DocTypeFieldName));
                        // All three dictionaries start empty and are filled by
                        // GetAllDocTypeFieldsByFiltersApi through ref; the first two map a field
                        // Guid to its label, and fieldNames maps a field name to its label.
                        var docTypeFieldIds = new Dictionary<Guid, string>();
                        var commonFieldIds = new Dictionary<Guid, string>();
                        var fieldNames = new Dictionary<string, string>();
                        // The helper receives the deserialized filters, so the set of fields
                        // offered depends on what the report already filters on.
                        GetAllDocTypeFieldsByFiltersApi(filters, ref docTypeFieldIds, ref commonFieldIds, ref fieldNames);

                        // Output order is fixed here: common fields first, then name-based fields,
                        // then doc-type-specific ids, each skipping anything already used.
                        foreach (var kvp in commonFieldIds) {
                            if (usedDocTypeFieldIds.Contains(kvp.Key.ToString())) continue;
                            options.Add(new LookupOptionResponse { Value = kvp.Key.ToString(), Label = kvp.Value });
                        }
                        // Name-based entries are checked against the used-name set, not the
                        // used-id set, so a column recorded only by id does not hide them.
                        foreach (var kvp in fieldNames) {
                            if (usedDocTypeFieldNames.Contains(kvp.Key)) continue;
                            // The "name:" prefix lets a caller tell a name-based value apart from
                            // a Guid value; for example, key "Invoice" becomes Value
                            // "name:Invoice" while the used-name check above uses just "Invoice".
                            options.Add(new LookupOptionResponse { Value = "name:" + kvp.Key, Label = kvp.Value });
                        }
                        // Checked against the same used-id set as the common fields, so one
                        // existing column id suppresses the matching entry in either dictionary.
                        foreach (var kvp in docTypeFieldIds) {
                            if (usedDocTypeFieldIds.Contains(kvp.Key.ToString())) continue;
                            options.Add(new LookupOptionResponse { Value = kvp.Key.ToString(), Label = kvp.Value });
                        }
                        break;
                    }
                }
                // Reached for every parsed column type, including one that matched no case, in
                // which case the list is empty.
                return Success(options);
            }
            catch (Exception ex) {
                // The exception is logged but its message is not returned; the client gets the
                // generic text for LOOKUP_ERROR with status 400, even for server-side failures.
                LogException(ex);
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
        #endregion

        #region <<< GET: lookups/match-types >>>
        /// <summary>
        /// Returns match-type options for a declared data type (text/numeric/date/time).
        /// </summary>
        [HttpGet]
        [Route("report-templates/lookups/match-types")]
        public IHttpActionResult GetMatchTypeLookups(string dataType = "") {
            // Same user, permission and edition gate as the column-options lookup, written as one
            // combined condition; the short-circuit && means the permission lookup runs only for
            // non-administrators.
            try {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.ReportTemplates)) {
                    return ForbiddenError("Access denied");
                }
                // Workgroup edition is rejected here too, before dataType is looked at.
                var userLicense = new Licensing.UserLicense();
                if (userLicense.Edition == Licensing.ContentCentralEdition.Workgroup) {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                var options = new List<LookupOptionResponse>();
                // Matching is case-insensitive: null becomes "" and the value is lowercased with
                // the invariant culture, so "Date" and "DATE" both reach the "date" case. Any
                // other value, including empty, matches no case and returns an empty success list,
                // not an error.
                switch ((dataType ?? "").ToLowerInvariant()) {
                    case "text":
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTextMatchType v
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTextMatchType))) {
                            options.Add(new LookupOptionResponse {
                                Value = v.ToString(),
                                Label = v.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTextMatchType>()
                            });
                        }
                        break;
                    case "numeric":
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterNumericMatchType v
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterNumericMatchType))) {
                            options.Add(new LookupOptionResponse {
                                Value = v.ToString(),
                                Label = v.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterNumericMatchType>()
                            });
                        }
                        break;
                    case "date":
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterDateMatchType v
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterDateMatchType))) {
                            options.Add(new LookupOptionResponse {
                                Value = v.ToString(),
                                Label = v.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterDateMatchType>()
                            });
                        }
                        break;
                    case "time":
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTimeMatchType v
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTimeMatchType))) {
                            options.Add(new LookupOptionResponse {
                                Value = v.ToString(),
                                Label = v.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportFilterTimeMatchType>()
                            });
                        }
                        break;
                }
                // One response shape for every data type: the members of the chosen match-type
                // enum in Enum.GetValues order, or an empty list for an unrecognized type.
                return Success(options);
            }
            catch (Exception ex) {
                // As in the other lookups, every exception is logged and reported to the client as
                // a 400 LOOKUP_ERROR with the generic message.
                LogException(ex);
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
        #endregion

        #region <<< GET: lookups/required-columns >>>
        /// <summary>
        /// Required-column options for a report type (column-selection step).
        /// </summary>
        [HttpGet]
        [Route("report-templates/lookups/required-columns")]
        public IHttpActionResult GetRequiredColumnsLookup(string reportType = "") {
            // Gate identical to the match-types lookup: 401 without a user, 403 without admin
            // status or the ReportTemplates permission, 403 on Workgroup edition.
            try {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.ReportTemplates)) {
                    return ForbiddenError("Access denied");
                }
                var userLicense = new Licensing.UserLicense();
                if (userLicense.Edition == Licensing.ContentCentralEdition.Workgroup) {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                // Here an unparseable or empty reportType is a 400 INVALID_REPORT_TYPE, but a
                // numeric string naming no defined member still parses and gives an empty list
                // through the switch.
                if (!Enum.TryParse<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType>(
                        reportType, out var rt)) {
                    return Error("INVALID_REPORT_TYPE", "Invalid report type", HttpStatusCode.BadRequest);
                }

                var options = new List<LookupOptionResponse>();
                // Each report type maps to its own "Required" enum, and every member of that enum
                // is listed with no filtering by filters or existing columns.
                switch (rt) {
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedDocuments: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired>() });
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.CapturedPages: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired>() });
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.ApprovalProcessDocuments: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired>() });
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.WorkQueueDocuments: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired>() });
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.Documents: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired>() });
                        }
                        break;
                    }
                    case Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportType.IncompletePackets: {
                        foreach (Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired t
                                 in Enum.GetValues(typeof(Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired))) {
                            options.Add(new LookupOptionResponse { Value = t.ToString(), Label = t.ToLocalizedString<Dravobex.ContentCentral.BusinessObjects.ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired>() });
                        }
                        break;
                    }
                }

                // Reached with an empty list only when rt parsed to a value none of the six cases
                // handle.
                return Success(options);
            }
            catch (Exception ex) {
                LogException(ex);
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
        #endregion

        #region <<< GET: lookups/common-fields >>>
        /// <summary>
        /// Common doc type fields given a set of existing filters, read from a JSON
        /// query param.
        /// </summary>
        [HttpGet]
        [Route("report-templates/lookups/common-fields")]
        public IHttpActionResult GetCommonFieldsLookup(string existingFilters = "") {
            // Shares the same gate and catch pattern as the other three lookups, so errors here
            // also come back as a 400 LOOKUP_ERROR.
            try {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator()
                    && !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value, AdminPermission.PermissionType.ReportTemplates)) {
                    return ForbiddenError("Access denied");
                }
                var userLicense = new Licensing.UserLicense();
                if (userLicense.Edition == Licensing.ContentCentralEdition.Workgroup) {
                    return ForbiddenError("Report templates are not available in Workgroup edition");
                }

                // Same parsing rule as in the column-options lookup: empty or "null" gives no
                // filters, and malformed JSON throws into the catch.
                var filters = string.IsNullOrEmpty(existingFilters)
                    ? new List<SimpleFilterInfo>()
                    : JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters)
                      ?? new List<SimpleFilterInfo>();
                // The id list fixes which fields are returned and in what order; the dictionary
                // supplies labels only.
                var commonFieldTypeIds = new List<Guid>();
                var commonFieldTypeNames = new Dictionary<Guid, string>();
                // Both collections start empty and are filled by the helper through ref from the
                // parsed filters.
                GetCommonDocTypeFieldsByFiltersApi(filters, ref commonFieldTypeIds, ref commonFieldTypeNames);

                var options = new List<LookupOptionResponse>();
                foreach (var id in commonFieldTypeIds) {
                    // When the helper returned an id without a name, the label falls back to the
                    // id string, so every returned id has a non-empty label.
                    options.Add(new LookupOptionResponse {
                        Value = id.ToString(),
                        Label = commonFieldTypeNames.ContainsKey(id) ? commonFieldTypeNames[id] : id.ToString()
                    });
                }
                // Value is always the Guid string in its default format, without the "name:"
                // prefix used by the column-options lookup.
                return Success(options);
            }
            catch (Exception ex) {
                // Same error handling as the other lookups: the exception is logged and the client
                // sees only the generic LOOKUP_ERROR message with status 400.
                LogException(ex);
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
        #endregion
    }
}
