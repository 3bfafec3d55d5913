/*
 * Returns one report template, looked up by id, as a detail response for the admin UI. The caller
 * must be signed in and must be either an administrator or hold the report-templates admin
 * permission. The license must not be the Workgroup edition. The template is then parsed, loaded
 * and flattened: each filter collection, the segments and the columns become response objects,
 * each with a readable details string. Any exception along the way is logged and returned as a
 * REPORT_TEMPLATE_LOAD_ERROR with a bad-request status instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Handles GET report-templates/{id}, where id must be a GUID string. Refusals come back in
        /// order: no current user gives unauthorized, missing permission or a Workgroup license
        /// gives forbidden, an unparsable id gives bad request, and no matching row gives not
        /// found.
        /// </summary>
        [HttpGet]
        [Route("report-templates/{id}")]
        public IHttpActionResult GetReportTemplate(string id)
        {
            // The authorization and license checks also run inside this try, so an exception in
            // any lookup, not only in the loading, ends in the generic load error at the bottom.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup entirely; every other user needs the
                // ReportTemplates admin permission for their id.
                if (!user.IsAdministrator())
                {
                    if (!AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
                        AdminPermission.PermissionType.ReportTemplates))
                        return ForbiddenError("Access denied");
                }

                // The edition check runs after the permission checks, and it refuses Workgroup
                // installs even for administrators.
                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Report templates are not available in Workgroup edition");

                Guid templateId;
                // A malformed id such as "abc" fails TryParse and gets its own INVALID_TEMPLATE_ID
                // code instead of reaching LoadByPrimaryKey.
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_TEMPLATE_ID", "Invalid report template id", HttpStatusCode.BadRequest);

                var template = new ReportTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                    return NotFoundError("Report template not found");

                // Starts from the raw Type string, or empty when it is null. When TypeEnum maps to
                // a value, that value's localized name replaces it.
                string typeDisplayName = template.Type ?? "";
                if (template.TypeEnum != null)
                    typeDisplayName = template.TypeEnum.Value.ToLocalizedString();

                // Returns a pair: the first item becomes CanDelete and the second becomes
                // CanDeleteReason in the response.
                var deleteCheck = CheckReportTemplateCanDelete(template);

                var filters = new List<ReportFilterResponse>();

                // All filter kinds go into one flat list in a fixed order of kind: catalog, doc
                // type, doc-type field, system field, approval process, approval timeframe, work
                // queue arrival, then packet template. Within one kind the order is whatever the
                // collection yields.
                foreach (ReportFilterCatalog f in template.ReportFilterCatalogCollectionByReportTemplateId)
                {
                    string catalogName = "";
                    // A failure resolving the linked catalog is swallowed. One broken reference
                    // leaves empty details for that filter rather than failing the whole template.
                    try { catalogName = f.UpToCatalogByCatalogId?.Name ?? ""; } catch { }
                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.Catalog.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.Catalog.ToLocalizedString(),
                        Details = catalogName,
                        CatalogId = f.CatalogId.HasValue ? f.CatalogId.Value.ToString() : null
                    });
                }

                foreach (ReportFilterDocType f in template.ReportFilterDocTypeCollectionByReportTemplateId)
                {
                    string details = "";
                    try
                    {
                        var dt = f.UpToDocTypeByDocTypeId;
                        // Details read as catalog, "::", doc type, for example "Invoices::Vendor
                        // Invoice". With no catalog, the null name concatenates as empty and gives
                        // "::Vendor Invoice".
                        if (dt != null)
                            details = dt.UpToCatalogByCatalogId?.Name + "::" + dt.Name;
                    }
                    catch { }
                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.DocType.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.DocType.ToLocalizedString(),
                        Details = details,
                        DocTypeId = f.DocTypeId.HasValue ? f.DocTypeId.Value.ToString() : null
                    });
                }

                foreach (ReportFilterDocTypeField f in template.ReportFilterDocTypeFieldCollectionByReportTemplateId)
                {
                    string fieldName = "";
                    string dataType = "";
                    try
                    {
                        var field = f.UpToDocTypeFieldByDocTypeFieldId;
                        if (field != null)
                        {
                            // The name and the data type come from the same field row. If the
                            // field is missing or throws, both stay empty.
                            fieldName = field.Name;
                            dataType = field.DataType;
                        }
                    }
                    catch { }

                    var matches = new List<FilterMatchResponse>();
                    // The match rows for this field filter are configured and loaded explicitly
                    // here rather than by plain enumeration.
                    var matchColl = f.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId;
                    // Sorting by ItemOrder before Load fixes the order in which matches appear in
                    // both Matches and the details text. The other match collections below are
                    // enumerated without an explicit sort.
                    matchColl.Query.OrderBy(matchColl.Query.ItemOrder.Ascending);
                    matchColl.Query.Load();
                    foreach (ReportFilterDocTypeFieldMatch m in matchColl)
                    {
                        matches.Add(new FilterMatchResponse
                        {
                            MatchType = m.MatchType,
                            MatchValue = m.MatchValue ?? "",
                            MatchValue2 = m.MatchValue2
                        });
                    }

                    // Details are the field name, a space, then each match as its type, an
                    // optional value and an optional " and " second value, with matches joined by
                    // "; or ". For example, field Amount with matches (Between, 10, 20) and
                    // (Equals, 5, null) gives "Amount Between 10 and 20; or Equals 5". With no
                    // matches, details are just the field name.
                    string details2 = fieldName;
                    if (matches.Count > 0)
                    {
                        details2 += " ";
                        for (int i = 0; i < matches.Count; i++)
                        {
                            if (i > 0) details2 += "; or ";
                            details2 += matches[i].MatchType;
                            // MatchValue was already coalesced to empty, so a match without values
                            // adds only its type.
                            if (!string.IsNullOrEmpty(matches[i].MatchValue)) details2 += " " + matches[i].MatchValue;
                            if (!string.IsNullOrEmpty(matches[i].MatchValue2))
                                details2 += " and " + matches[i].MatchValue2;
                        }
                    }

                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.DocTypeField.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.DocTypeField.ToLocalizedString(),
                        Details = details2,
                        DocTypeFieldId = f.DocTypeFieldId.HasValue ? f.DocTypeFieldId.Value.ToString() : null,
                        DataType = dataType,
                        Matches = matches
                    });
                }


                foreach (ReportFilterSystemField f in template.ReportFilterSystemFieldCollectionByReportTemplateId)
                {
                    string systemFieldKeyDisplayName = "";
                    try
                    {
                        // If localizing the key throws, the label stays empty. Details then begin
                        // with the space and the first match type.
                        systemFieldKeyDisplayName = f.SystemFieldKeyEnum.ToLocalizedString();
                    }
                    catch { }

                    var matches = new List<FilterMatchResponse>();
                    foreach (ReportFilterSystemFieldMatch m in f.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                    {
                        matches.Add(new FilterMatchResponse
                        {
                            MatchType = m.MatchType,
                            MatchValue = m.MatchValue ?? "",
                            MatchValue2 = m.MatchValue2
                        });
                    }

                    // Uses the same format as the doc-type field details, but the label is the
                    // localized system-field key instead of a field name.
                    string details3 = systemFieldKeyDisplayName;
                    if (matches.Count > 0)
                    {
                        details3 += " ";
                        for (int i = 0; i < matches.Count; i++)
                        {
                            if (i > 0) details3 += "; or ";
                            details3 += matches[i].MatchType;
                            if (!string.IsNullOrEmpty(matches[i].MatchValue)) details3 += " " + matches[i].MatchValue;
                            if (!string.IsNullOrEmpty(matches[i].MatchValue2))
                                details3 += " and " + matches[i].MatchValue2;
                        }
                    }

                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.SystemField.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.SystemField.ToLocalizedString(),
                        Details = details3,
                        SystemFieldKey = f.SystemFieldKey,
                        Matches = matches
                    });
                }

                foreach (ReportFilterApprovalProcess f in template.ReportFilterApprovalProcessCollectionByReportTemplateId)
                {
                    string apName = "";
                    try { apName = f.UpToApprovalProcessByApprovalProcessId?.Name ?? ""; } catch { }
                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.ApprovalProcess.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.ApprovalProcess.ToLocalizedString(),
                        Details = apName,
                        ApprovalProcessId = f.ApprovalProcessId.HasValue ? f.ApprovalProcessId.Value.ToString() : null
                    });
                }

                foreach (ReportFilterApprovalProcessTimeframe f in template.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId)
                {
                    string timeframeKeyDisplayName = "";
                    try
                    {
                        // Same pattern as the system-field filter: a localized key label, and any
                        // localization failure leaves it empty.
                        timeframeKeyDisplayName = f.APTimeFrameKeyEnum.ToLocalizedString();
                    }
                    catch { }

                    var apTfMatches = new List<FilterMatchResponse>();
                    foreach (ReportFilterApprovalProcessTimeframeMatch m in f.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId)
                    {
                        apTfMatches.Add(new FilterMatchResponse
                        {
                            MatchType = m.MatchType,
                            MatchValue = m.MatchValue ?? "",
                            MatchValue2 = m.MatchValue2
                        });
                    }

                    // Built exactly like the doc-type field details. For example, a label
                    // "Completed" with one match (Before, 5, null) gives "Completed Before 5".
                    string apTfDetails = timeframeKeyDisplayName;
                    if (apTfMatches.Count > 0)
                    {
                        apTfDetails += " ";
                        for (int i = 0; i < apTfMatches.Count; i++)
                        {
                            if (i > 0) apTfDetails += "; or ";
                            apTfDetails += apTfMatches[i].MatchType;
                            if (!string.IsNullOrEmpty(apTfMatches[i].MatchValue)) apTfDetails += " " + apTfMatches[i].MatchValue;
                            if (!string.IsNullOrEmpty(apTfMatches[i].MatchValue2))
                                apTfDetails += " and " + apTfMatches[i].MatchValue2;
                        }
                    }

                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.ApprovalProcessTimeframe.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.ApprovalProcessTimeframe.ToLocalizedString(),
                        Details = apTfDetails,
                        ApprovalProcessTimeframeKey = f.ApprovalProcessTimeframeKey,
                        Matches = apTfMatches
                    });
                }

                foreach (ReportFilterWorkQueueArrival f in template.ReportFilterWorkQueueArrivalCollectionByReportTemplateId)
                {
                    string keyDisplayName = "";
                    // Work queue arrival filters repeat the timeframe pattern: a localized key
                    // label plus match text joined by "; or ".
                    try { keyDisplayName = f.WorkQueueArrivalKeyEnum.ToLocalizedString(); } catch { }

                    var wqaMatches = new List<FilterMatchResponse>();
                    foreach (ReportFilterWorkQueueArrivalMatch m in f.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId)
                        wqaMatches.Add(new FilterMatchResponse { MatchType = m.MatchType, MatchValue = m.MatchValue ?? "", MatchValue2 = m.MatchValue2 });

                    string wqaDetails = keyDisplayName;
                    if (wqaMatches.Count > 0)
                    {
                        wqaDetails += " ";
                        for (int i = 0; i < wqaMatches.Count; i++)
                        {
                            if (i > 0) wqaDetails += "; or ";
                            wqaDetails += wqaMatches[i].MatchType;
                            if (!string.IsNullOrEmpty(wqaMatches[i].MatchValue)) wqaDetails += " " + wqaMatches[i].MatchValue;
                            if (!string.IsNullOrEmpty(wqaMatches[i].MatchValue2)) wqaDetails += " and " + wqaMatches[i].MatchValue2;
                        }
                    }

                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.WorkQueueArrival.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.WorkQueueArrival.ToLocalizedString(),
                        Details = wqaDetails,
                        WorkQueueArrivalKey = f.WorkQueueArrivalKey,
                        Matches = wqaMatches
                    });
                }

                foreach (ReportFilterPacketTemplate f in template.ReportFilterPacketTemplateCollectionByReportTemplateId)
                {
                    string ptName = "";
                    // A packet template that cannot be resolved leaves the details empty, as with
                    // catalog and approval-process filters.
                    try { ptName = f.UpToPacketTemplateByPacketTemplateId?.Name ?? ""; } catch { }
                    filters.Add(new ReportFilterResponse
                    {
                        Id = f.Id.Value.ToString(),
                        Type = ReportTemplate.ReportFilterType.PacketTemplate.ToString(),
                        TypeDisplayName = ReportTemplate.ReportFilterType.PacketTemplate.ToLocalizedString(),
                        Details = ptName,
                        PacketTemplateId = f.PacketTemplateId.HasValue ? f.PacketTemplateId.Value.ToString() : null
                    });
                }

                var segments = new List<ReportSegmentResponse>();
                var segColl = template.ReportSegmentCollectionByReportTemplateId;
                // Segments, like the columns below, are loaded sorted by ItemOrder ascending, and
                // the response lists keep that order.
                segColl.Query.OrderBy(segColl.Query.ItemOrder.Ascending);
                segColl.Query.Load();
                foreach (ReportSegment s in segColl)
                {
                    string segDetails = "";
                    // A segment with no Type gets empty details and an empty display name.
                    // TypeEnum is read only when Type is present.
                    if (!string.IsNullOrEmpty(s.Type))
                    {
                        segDetails = s.TypeEnum.ToLocalizedString();

                        // For doc-type segments, the details are replaced by the linked field's
                        // name when it loads. If the load fails or throws, the localized type name
                        // stays.
                        if (s.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                        {
                            if (s.DocTypeFieldId != null)
                            {
                                try
                                {
                                    var field = new DocTypeField();
                                    if (field.LoadByPrimaryKey(s.DocTypeFieldId.Value))
                                        segDetails = field.Name;
                                }
                                catch { }
                            }
                        }
                    }

                    segments.Add(new ReportSegmentResponse
                    {
                        Id = s.Id.Value.ToString(),
                        Type = s.Type ?? "",
                        TypeDisplayName = !string.IsNullOrEmpty(s.Type) ? s.TypeEnum.ToLocalizedString() : "",
                        Details = segDetails,
                        ItemOrder = s.ItemOrder ?? 0,
                        DocTypeFieldId = s.DocTypeFieldId != null ? s.DocTypeFieldId.Value.ToString() : null
                    });
                }

                var columns = new List<ReportColumnResponse>();
                var colColl = template.ReportColumnCollectionByReportTemplateId;
                colColl.Query.OrderBy(colColl.Query.ItemOrder.Ascending);
                colColl.Query.Load();
                foreach (ReportColumn c in colColl)
                {
                    // Each column is given the template's report type before its Details and other
                    // derived properties are read below.
                    c.ReportType = template.TypeEnum.Value;

                    string details = c.Details ?? "";

                    // Columns of the ReportTypeRequired kind can be neither deleted nor reordered;
                    // every other column allows both.
                    bool canDelete = !(c.TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired
                        || c.TypeEnum == ReportTemplate.ReportColumnType.ReportTypeRequired);

                    bool canReorder = c.TypeEnum != ReportTemplate.ReportColumnType.ReportTypeRequired;

                    columns.Add(new ReportColumnResponse
                    {
                        Id = c.Id.Value.ToString(),
                        Type = c.Type ?? "",
                        TypeDisplayName = !string.IsNullOrEmpty(c.Type) ? c.TypeEnum.ToLocalizedString() : "",
                        Details = details,
                        ItemOrder = c.ItemOrder ?? 0,
                        HeaderText = c.HeaderText ?? "",
                        DocTypeFieldId = c.DocTypeFieldId != null ? c.DocTypeFieldId.Value.ToString() : null,
                        DocTypeFieldName = c.DocTypeFieldName,
                        SystemFieldTypeKey = c.SystemFieldTypeKey,
                        SegmentTypeKey = c.SegmentTypeKey,
                        ReportTypeKey = c.ReportTypeKey,
                        ApprovalProcessStage = c.ApprovalProcessStage,
                        CanDelete = canDelete,
                        CanReorder = canReorder
                    });
                }

                var allowsUserDefinedOutputColumns = template.AllowsUserDefinedOutputColumns;

                // Nullable flags are sent as false and nullable strings as empty, so the client
                // never receives nulls for these fields. The three counts repeat the lengths of
                // the lists they accompany.
                var response = new ReportTemplateDetailResponse
                {
                    Id = template.Id.Value.ToString(),
                    Name = template.Name,
                    Description = template.Description ?? "",
                    Type = template.Type ?? "",
                    TypeDisplayName = typeDisplayName,
                    Enabled = template.Enabled ?? false,
                    OutputFilename = template.OutputFilename ?? "",
                    OutputFileType = template.OutputFileType ?? "",
                    FileOutputMode = template.FileOutputMode ?? "",
                    CreateSegmentHeaders = template.CreateSegmentHeaders ?? false,
                    HasLastFile = template.HasFileForDownload,
                    AllowsUserDefinedOutputColumns = allowsUserDefinedOutputColumns,
                    Filters = filters,
                    Segments = segments,
                    Columns = columns,
                    FilterCount = filters.Count,
                    SegmentCount = segments.Count,
                    ColumnCount = columns.Count,
                    CanDelete = deleteCheck.Item1,
                    CanDeleteReason = deleteCheck.Item2
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception is logged. The client gets only the generic message looked up for
                // REPORT_TEMPLATE_LOAD_ERROR, with a bad-request status.
                LogException(ex);
                return Error("REPORT_TEMPLATE_LOAD_ERROR",
                    BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("REPORT_TEMPLATE_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
