/*
 * Two GET endpoints supply the option lists for the report-template editor's dropdowns: one
 * returns filter values for a chosen filter type, the other returns the segment types that can
 * still be added. Both run the same gates in order. A missing user gets 401. A non-administrator
 * without the ReportTemplates permission gets 403. A Workgroup-edition license gets 403. Both
 * deserialize JSON from the client describing what is already selected, and use it to hide options
 * already taken or to decide which options apply; both call GetCommonDocTypeFieldsByFiltersApi for
 * doc-type-field logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController
    {
        /// <summary>
        /// Gets the filter options for a lookup control
        /// </summary>
        /// <param name="filterType">The type of filter that is being customized</param>
        /// <param name="reportType">The report type being customized</param>
        /// <param name="existingFilters">The JSON string of existing filters - used to identify catalogs and doc types already selected</param>
        /// <returns>A list of <see cref="LookupOptionResponse"/> objects</returns>
        [HttpGet]
        [Route("report-templates/lookups/filter-options")]
        public IHttpActionResult GetFilterOptionLookups(string filterType = "", string reportType = "", string existingFilters = "")
        {
            // The try covers the auth checks and the JSON parsing too, so malformed
            // existingFilters JSON makes DeserializeObject throw and ends in the catch as a 400
            // LOOKUP_ERROR, not an unhandled failure.
            try
            {
                var currentUser = GetCurrentUser();
                // The user is resolved before anything else, so an anonymous call gets 401 without
                // touching permissions, license or input.
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                // Administrators skip the permission lookup entirely; only other users need
                // PermissionType.ReportTemplates.
                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin)
                {
                    var permissions = new[] { PermissionType.ReportTemplates };
                    // The null-forgiving Id!.Value assumes a resolved user always carries an Id;
                    // if it were null, .Value would throw and the catch would report LOOKUP_ERROR.
                    var hasPerms = AdminPermission.UserHasSpecifiedPermissions(currentUser.Id!.Value, permissions);
                    if (!hasPerms) return ForbiddenError("Access denied");
                }

                var currentLicense = new UserLicense();
                // The edition check comes after the permission check, so a user lacking permission
                // sees "Access denied" rather than the edition message.
                if (currentLicense.Edition == ContentCentralEdition.Workgroup) return ForbiddenError("Report templates are not available in Workgroup edition");

                // Parse existing filters to track what's already selected
                var currentFilters = string.IsNullOrEmpty(existingFilters) ? new List<SimpleFilterInfo>() : (JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters) ?? new List<SimpleFilterInfo>());

                // Parsing follows the JSON step, so bad JSON is reported as LOOKUP_ERROR even when
                // filterType is also invalid. An empty filterType (the default) fails here and
                // returns 400 INVALID_FILTER_TYPE. Enum parsing also accepts a numeric string; an
                // undefined number matches no case below and yields an empty success list.
                if (!ReportFilterType.TryParse(filterType, out ReportFilterType parsedFilterType))
                {
                    return Error("INVALID_FILTER_TYPE", "Invalid filter type", HttpStatusCode.BadRequest);
                }

                var response = new List<LookupOptionResponse>();

                // Each case fills response independently; a parsed type with no case here still
                // returns Success with an empty list.
                switch (parsedFilterType)
                {
                    // Catalog options exclude catalogs already present as Catalog filters. The
                    // match is an ordinal string comparison against Guid.ToString(), which gives
                    // the lowercase hyphenated form. An ID sent in uppercase or in braces
                    // therefore does not match, and that catalog is offered again.
                    case ReportFilterType.Catalog:
                        {
                            // Get already selected catalog IDs
                            var selectedCatalogIds = currentFilters.Where(f => f.Type == ReportFilterType.Catalog.ToString() && !string.IsNullOrEmpty(f.CatalogId)).Select(f => f.CatalogId).ToHashSet();

                            var catalogs = new CatalogCollection();
                            // Every catalog is loaded, and options keep the collection's order.
                            catalogs.LoadAll();

                            foreach (var catalog in catalogs)
                            {
                                // Only add if not already selected
                                if (!selectedCatalogIds.Contains(catalog.Id!.Value.ToString()))
                                {
                                    response.Add(new LookupOptionResponse
                                    {
                                        Value = catalog.Id!.Value.ToString(),
                                        Label = catalog.Name
                                    });
                                }
                            }
                            break;
                        }

                    // Doc type options come only from catalogs already chosen as Catalog filters,
                    // so with no catalog filter the list is empty. The selected set is not updated
                    // while adding. If the same catalog appears in two filters, its doc types are
                    // listed twice.
                    case ReportFilterType.DocType:
                        {
                            // Get already selected doc type IDs
                            var selectedDocTypeIds = currentFilters.Where(f => f.Type == ReportFilterType.DocType.ToString() && !string.IsNullOrEmpty(f.DocTypeId)).Select(f => f.DocTypeId).ToHashSet();

                            var catalogFilters = currentFilters.Where(f => f.Type == ReportFilterType.Catalog.ToString() && !string.IsNullOrEmpty(f.CatalogId)).ToList();

                            foreach (var filter in catalogFilters)
                            {
                                // A CatalogId that is not a valid GUID is skipped silently rather
                                // than failing the request.
                                if (Guid.TryParse(filter.CatalogId, out var catalogId))
                                {
                                    var docTypeCollection = new DocTypeCollection();
                                    // A catalog contributes doc types only when LoadByCatalogId
                                    // returns true.
                                    if (docTypeCollection.LoadByCatalogId(catalogId))
                                    {
                                        var catalogName = "";
                                        // A failure to load the catalog's name is swallowed so the
                                        // doc types are still listed; the name stays empty and the
                                        // label becomes "::" followed by the doc type name, e.g.
                                        // "::Invoice".
                                        try
                                        {
                                            var catalog = new Catalog();
                                            if (catalog.LoadByPrimaryKey(catalogId))
                                            {
                                                catalogName = catalog.Name;
                                            }
                                        }
                                        catch { }

                                        foreach (var docType in docTypeCollection)
                                        {
                                            // Only add if not already selected
                                            if (!selectedDocTypeIds.Contains(docType.Id!.Value.ToString()))
                                            {
                                                response.Add(new LookupOptionResponse
                                                {
                                                    Value = docType.Id!.Value.ToString(),
                                                    Label = $"{catalogName}::{docType.Name}"
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }

                    // Candidate fields come from GetCommonDocTypeFieldsByFiltersApi, which fills
                    // the id list and the id-to-name map passed by ref from the current filters.
                    // Options keep that list's order. Unlike the other ID-based cases, fields
                    // already used in filters are not excluded here.
                    case ReportFilterType.DocTypeField:
                        {
                            var docTypeFieldIds = new List<Guid>();
                            var docTypeFieldNames = new Dictionary<Guid, string>();

                            this.GetCommonDocTypeFieldsByFiltersApi(currentFilters, ref docTypeFieldIds, ref docTypeFieldNames);

                            foreach (var docTypeFieldId in docTypeFieldIds)
                            {
                                // "Text" is the data type reported when the field record cannot be
                                // loaded; otherwise Data carries the name of the field's
                                // DataTypeEnum value for the client.
                                var dataType = "Text";
                                var field = new DocTypeField();
                                if (field.LoadByPrimaryKey(docTypeFieldId))
                                {
                                    dataType = field.DataTypeEnum.ToString();
                                }

                                // The label falls back to the raw GUID string when the name map
                                // has no entry for the id.
                                response.Add(new LookupOptionResponse
                                {
                                    Value = docTypeFieldId.ToString(),
                                    Label = docTypeFieldNames.ContainsKey(docTypeFieldId) ? docTypeFieldNames[docTypeFieldId] : docTypeFieldId.ToString(),
                                    Data = dataType
                                });
                            }
                            break;
                        }

                    // System fields are a fixed enum list. Each value is sent with its enum name
                    // as Value and its localized text as Label, and nothing is filtered out by
                    // current selections.
                    case ReportFilterType.SystemField:
                        foreach (ReportFilterSystemFieldKeyType keyType in Enum.GetValues(typeof(ReportFilterSystemFieldKeyType)))
                        {
                            response.Add(new LookupOptionResponse { Value = keyType.ToString(), Label = keyType.ToLocalizedString<ReportFilterSystemFieldKeyType>() });
                        }
                        break;

                    // Approval processes follow the catalog pattern: load all, then drop those
                    // whose ID string already appears in an ApprovalProcess filter.
                    case ReportFilterType.ApprovalProcess:
                        {
                            // Get already selected approval process IDs
                            var selectedProcessIds = currentFilters.Where(f => f.Type == ReportFilterType.ApprovalProcess.ToString() && !string.IsNullOrEmpty(f.ApprovalProcessId)).Select(f => f.ApprovalProcessId).ToHashSet();

                            var processes = new ApprovalProcessCollection();
                            processes.LoadAll();

                            foreach (var process in processes)
                            {
                                // Only add if not already selected
                                if (!selectedProcessIds.Contains(process.Id!.Value.ToString()))
                                {
                                    response.Add(new LookupOptionResponse
                                    {
                                        Value = process.Id!.Value.ToString(),
                                        Label = process.Name
                                    });
                                }
                            }
                            break;
                        }

                    // Timeframe choices are every value of the timeframe enum, with no exclusion
                    // of earlier selections.
                    case ReportFilterType.ApprovalProcessTimeframe:
                        foreach (ReportFilterApprovalProcessTimeframeKeyType keyType in Enum.GetValues(typeof(ReportFilterApprovalProcessTimeframeKeyType)))
                        {
                            response.Add(new LookupOptionResponse { Value = keyType.ToString(), Label = keyType.ToLocalizedString<ReportFilterApprovalProcessTimeframeKeyType>() });
                        }
                        break;

                    // Work-queue arrival choices likewise list every enum value with localized
                    // labels.
                    case ReportFilterType.WorkQueueArrival:
                        foreach (ReportFilterWorkQueueArrivalKeyType keyType in Enum.GetValues(typeof(ReportFilterWorkQueueArrivalKeyType)))
                        {
                            response.Add(new LookupOptionResponse { Value = keyType.ToString(), Label = keyType.ToLocalizedString<ReportFilterWorkQueueArrivalKeyType>() });
                        }
                        break;

                    // Packet templates are offered sorted by name. Disabled templates are omitted,
                    // as are templates already chosen in a PacketTemplate filter.
                    case ReportFilterType.PacketTemplate:
                        {
                            // Get already selected packet template IDs
                            var selectedTemplateIds = currentFilters.Where(f => f.Type == ReportFilterType.PacketTemplate.ToString() && !string.IsNullOrEmpty(f.PacketTemplateId)).Select(f => f.PacketTemplateId).ToHashSet();

                            var templates = new PacketTemplateCollection();
                            // The ascending name ordering is set on the query before LoadAll runs,
                            // so the load returns rows in that order and the response keeps it.
                            templates.Query.OrderBy(templates.Query.Name.Ascending);
                            templates.LoadAll();

                            foreach (var template in templates)
                            {
                                // Comparing with == true admits only templates whose Enabled value
                                // equals true.
                                if (template.Enabled == true)
                                {
                                    // Only add if not already selected
                                    if (!selectedTemplateIds.Contains(template.Id!.Value.ToString()))
                                    {
                                        response.Add(new LookupOptionResponse
                                        {
                                            Value = template.Id!.Value.ToString(),
                                            Label = template.Name
                                        });
                                    }
                                }
                            }
                            break;
                        }
                }

                return Success(response);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                // The exception is only logged; the caller gets the generic LOOKUP_ERROR message
                // with status 400, not the exception details.
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets the segment type options for a dropdown control
        /// </summary>
        /// <param name="reportType">The report type being customized</param>
        /// <param name="existingSegments">The JSON string of existing segments - used to identify already selected segments</param>
        /// <param name="existingFilters">The JSON string of existing filters - used to determine if DocType field filters exist</param>
        /// <returns>A list of <see cref="LookupOptionResponse"/> objects</returns>
        [HttpGet]
        [Route("report-templates/lookups/segment-types")]
        public IHttpActionResult GetSegmentTypeLookups(string reportType = "", string existingSegments = "", string existingFilters = "")
        {
            // The same user, permission and edition gates as the filter lookup run here, in the
            // same order, inside the try.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");

                var isAdmin = currentUser.IsAdministrator();
                if (!isAdmin)
                {
                    var permissions = new[] { PermissionType.ReportTemplates };
                    var hasPerms = AdminPermission.UserHasSpecifiedPermissions(currentUser.Id!.Value, permissions);
                    if (!hasPerms) return ForbiddenError("Access denied");
                }

                var currentLicense = new UserLicense();
                if (currentLicense.Edition == ContentCentralEdition.Workgroup) return ForbiddenError("Report templates are not available in Workgroup edition");

                // Parse existing segments to track what's already selected
                var currentSegments = string.IsNullOrEmpty(existingSegments) ? new List<SimpleSegmentInfo>() : (JsonConvert.DeserializeObject<List<SimpleSegmentInfo>>(existingSegments) ?? new List<SimpleSegmentInfo>());

                // Parse existing filters to check for DocType field filters
                var currentFilters = string.IsNullOrEmpty(existingFilters) ? new List<SimpleFilterInfo>() : (JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters) ?? new List<SimpleFilterInfo>());

                // Packet reports only offer the packet metadata segment
                var isPacketReport = reportType == ReportType.IncompletePackets.ToString();

                // Check if already selected (for single-instance segment types)
                var hasCatalog = currentSegments.Any(s => s.Type == ReportSegmentType.Catalog.ToString());
                // Catalog and DocType segments may appear once in a template, so their presence in
                // existingSegments decides whether they are offered again.
                var hasDocType = currentSegments.Any(s => s.Type == ReportSegmentType.DocType.ToString());

                var response = new List<LookupOptionResponse>();

                // Enum.GetValues returns values ordered by their underlying numbers, so the
                // response follows the enum's declaration values, not alphabetical order.
                foreach (ReportSegmentType segmentType in Enum.GetValues(typeof(ReportSegmentType)))
                {
                    // For an IncompletePackets report every type but PacketTemplate is skipped
                    // here, so at most one option can result. The comparison is an exact,
                    // case-sensitive match on the enum name.
                    if (isPacketReport && segmentType != ReportSegmentType.PacketTemplate) continue;

                    // Determine if this segment type should be included
                    bool shouldInclude = false;

                    switch (segmentType)
                    {
                        case ReportSegmentType.Catalog:
                            // Only include if not already added
                            shouldInclude = !hasCatalog;
                            break;

                        case ReportSegmentType.DocType:
                            // Only include if not already added
                            shouldInclude = !hasDocType;
                            break;

                        // DocTypeField is offered only when the current filters yield at least one
                        // common doc type field. The helper runs once, since each enum value is
                        // visited once in the loop.
                        case ReportSegmentType.DocTypeField:
                            // Only include if DocTypeField filters exist
                            var docTypeFieldIds = new List<Guid>();
                            var docTypeFieldNames = new Dictionary<Guid, string>();
                            this.GetCommonDocTypeFieldsByFiltersApi(currentFilters, ref docTypeFieldIds, ref docTypeFieldNames);
                            shouldInclude = docTypeFieldIds.Count > 0;
                            break;

                        case ReportSegmentType.PacketTemplate:
                            // Because packet reports already skipped every other type, this is the
                            // only case that checks isPacketReport. For any other report
                            // PacketTemplate is never offered.
                            shouldInclude = isPacketReport;
                            break;

                        default:
                            // Any other segment type is always offered, even if it is already in
                            // existingSegments, so it can be added more than once.
                            shouldInclude = true;
                            break;
                    }

                    if (shouldInclude)
                    {
                        // Value carries the enum name for the client to send back; Label is its
                        // localized display text.
                        response.Add(new LookupOptionResponse { Value = segmentType.ToString(), Label = segmentType.ToLocalizedString<ReportSegmentType>() });
                    }
                }

                return Success(response);
            }
            catch (Exception ex)
            {
                // As in the filter lookup, a failure in parsing, the helper or the loop is logged
                // and reported as a generic 400 LOOKUP_ERROR.
                this.LogException(ex);
                return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
