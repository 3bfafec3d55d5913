/*
 * Serves the report-template part of the admin API. A private helper turns a save request's
 * filter, segment and column lists into new child rows on a ReportTemplate. Three GET endpoints
 * return dropdown options. Each endpoint runs the same gate in order: there must be a current
 * user, the user must be an administrator or hold the ReportTemplates permission, and the license
 * edition must not be Workgroup. Each then builds a LookupOptionResponse list from an enum, using
 * the member name as Value and the localized text as Label. The filter-type endpoint also reads
 * JSON lists of the filters and columns already chosen, to decide which filter types can still be
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
	{
		#region Report Templates

		/// <summary>
		/// Helper method to save all child records for a report template (filters, segments, columns)
		/// </summary>
		private void SaveReportTemplateChildren(
			ReportTemplate template,
			SaveReportTemplateRequest request)
		{
			// Save filters
			if (request.Filters != null)
			{
				// The helper only calls AddNew on the template's collections and sets fields. It
				// never removes or rewrites rows that already exist, and nothing here stores them.
				foreach (var filterRequest in request.Filters)
				{
					// A Type string that does not parse as a ReportFilterType is skipped, so no
					// row is made for it. Enum.TryParse also accepts numeric strings, and a number
					// with no named member matches no case below, so it adds nothing either.
					if (!Enum.TryParse(filterRequest.Type, out ReportTemplate.ReportFilterType filterType))
						continue;

					switch (filterType)
					{
						case ReportTemplate.ReportFilterType.Catalog:
							// The catalog filter row is added before the Guid is parsed, so an
							// unparseable or missing CatalogId still leaves a row whose CatalogId
							// keeps the new record's default.
							var catalogFilter = template.ReportFilterCatalogCollectionByReportTemplateId.AddNew();
							if (Guid.TryParse(filterRequest.CatalogId, out Guid catalogId))
								catalogFilter.CatalogId = catalogId;
							break;

						case ReportTemplate.ReportFilterType.DocType:
							var docTypeFilter = template.ReportFilterDocTypeCollectionByReportTemplateId.AddNew();
							if (Guid.TryParse(filterRequest.DocTypeId, out Guid docTypeId))
								docTypeFilter.DocTypeId = docTypeId;
							break;

						case ReportTemplate.ReportFilterType.DocTypeField:
							var fieldFilter = template.ReportFilterDocTypeFieldCollectionByReportTemplateId.AddNew();
							if (Guid.TryParse(filterRequest.DocTypeFieldId, out Guid fieldId))
								fieldFilter.DocTypeFieldId = fieldId;

							if (filterRequest.Matches != null)
							{
								// Match ItemOrder starts at 1 and follows request order, so three
								// matches get 1, 2 and 3. Segments and columns below start at 0
								// instead.
								int matchOrder = 1;
								foreach (var matchRequest in filterRequest.Matches)
								{
									var match = fieldFilter.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.AddNew();
									match.ItemOrder = matchOrder++;
									match.MatchType = matchRequest.MatchType;
									// A null MatchValue is stored as an empty string, while
									// MatchValue2 is copied as given, null included. The same
									// pattern repeats for every filter type that has matches.
									match.MatchValue = matchRequest.MatchValue ?? "";
									match.MatchValue2 = matchRequest.MatchValue2;
								}
							}
							break;

						case ReportTemplate.ReportFilterType.SystemField:
							var sysFieldFilter = template.ReportFilterSystemFieldCollectionByReportTemplateId.AddNew();
							// SystemFieldKey is copied without any check, so a null or unknown key
							// is stored as sent.
							sysFieldFilter.SystemFieldKey = filterRequest.SystemFieldKey;

							if (filterRequest.Matches != null)
							{
								int matchOrder = 1;
								foreach (var matchRequest in filterRequest.Matches)
								{
									var match = sysFieldFilter.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.AddNew();
									match.ItemOrder = matchOrder++;
									match.MatchType = matchRequest.MatchType;
									match.MatchValue = matchRequest.MatchValue ?? "";
									match.MatchValue2 = matchRequest.MatchValue2;
								}
							}
							break;

						case ReportTemplate.ReportFilterType.ApprovalProcess:
							var approvalProcessFilter = template.ReportFilterApprovalProcessCollectionByReportTemplateId.AddNew();
							if (Guid.TryParse(filterRequest.ApprovalProcessId, out Guid approvalProcessId))
								approvalProcessFilter.ApprovalProcessId = approvalProcessId;
							break;

						case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
							var approvalTimeframeFilter = template.ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.AddNew();
							// The timeframe and work-queue filters also take their key straight
							// from the request, followed by an ordered match list built as above.
							approvalTimeframeFilter.ApprovalProcessTimeframeKey = filterRequest.ApprovalProcessTimeframeKey;

							if (filterRequest.Matches != null)
							{
								int matchOrder = 1;
								foreach (var matchRequest in filterRequest.Matches)
								{
									var match = approvalTimeframeFilter.ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.AddNew();
									match.ItemOrder = matchOrder++;
									match.MatchType = matchRequest.MatchType;
									match.MatchValue = matchRequest.MatchValue ?? "";
									match.MatchValue2 = matchRequest.MatchValue2;
								}
							}
							break;

						case ReportTemplate.ReportFilterType.WorkQueueArrival:
							var workQueueArrivalFilter = template.ReportFilterWorkQueueArrivalCollectionByReportTemplateId.AddNew();
							workQueueArrivalFilter.WorkQueueArrivalKey = filterRequest.WorkQueueArrivalKey;

							if (filterRequest.Matches != null)
							{
								int matchOrder = 1;
								foreach (var matchRequest in filterRequest.Matches)
								{
									var match = workQueueArrivalFilter.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.AddNew();
									match.ItemOrder = matchOrder++;
									match.MatchType = matchRequest.MatchType;
									match.MatchValue = matchRequest.MatchValue ?? "";
									match.MatchValue2 = matchRequest.MatchValue2;
								}
							}
							break;

						case ReportTemplate.ReportFilterType.PacketTemplate:
							var packetTemplateFilter = template.ReportFilterPacketTemplateCollectionByReportTemplateId.AddNew();
							if (Guid.TryParse(filterRequest.PacketTemplateId, out Guid packetTemplateId))
								packetTemplateFilter.PacketTemplateId = packetTemplateId;
							break;
					}
				}
			}

			// Save segments
			if (request.Segments != null)
			{
				// Segments get 0-based ItemOrder in request order, so the first segment sent is 0.
				int segmentOrder = 0;
				foreach (var segRequest in request.Segments)
				{
					var segment = template.ReportSegmentCollectionByReportTemplateId.AddNew();
					segment.Type = segRequest.Type;
					segment.ItemOrder = segmentOrder++;

					// A segment whose DocTypeFieldId is empty or not a Guid is still added, but
					// without a field id.
					if (!string.IsNullOrEmpty(segRequest.DocTypeFieldId) && Guid.TryParse(segRequest.DocTypeFieldId, out Guid segFieldId))
						segment.DocTypeFieldId = segFieldId;
				}
			}

			// Save columns
			if (request.Columns != null)
			{
				int columnOrder = 0;
				foreach (var colRequest in request.Columns)
				{
					var column = template.ReportColumnCollectionByReportTemplateId.AddNew();
					column.Type = colRequest.Type;
					column.ItemOrder = columnOrder++;

					// A field name takes precedence over a field id. When both are sent, only
					// DocTypeFieldName is set and the id is ignored.
					if (!string.IsNullOrEmpty(colRequest.DocTypeFieldName))
						column.DocTypeFieldName = colRequest.DocTypeFieldName;
					else if (!string.IsNullOrEmpty(colRequest.DocTypeFieldId) && Guid.TryParse(colRequest.DocTypeFieldId, out Guid colFieldId))
						column.DocTypeFieldId = colFieldId;

					// These three keys are copied unconditionally, so null values from the request
					// overwrite the new row's defaults.
					column.SystemFieldTypeKey = colRequest.SystemFieldTypeKey;
					column.SegmentTypeKey = colRequest.SegmentTypeKey;
					column.ReportTypeKey = colRequest.ReportTypeKey;

					// ApprovalProcessStage and HeaderText are set only when provided, otherwise
					// the new row keeps its default.
					if (colRequest.ApprovalProcessStage.HasValue)
						column.ApprovalProcessStage = colRequest.ApprovalProcessStage.Value;

					if (!string.IsNullOrEmpty(colRequest.HeaderText))
						column.HeaderText = colRequest.HeaderText;
				}
			}
		}

		/// <summary>
		/// GET /api/react/admin/report-templates/lookups/report-types
		/// </summary>
		[HttpGet]
		[Route("report-templates/lookups/report-types")]
		public IHttpActionResult GetReportTypeLookups()
		{
			try
			{
				// A missing user returns the unauthorized result before any permission or license
				// check runs.
				var currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError("Unauthorized");

				// Check admin or permission
				if (!currentUser.IsAdministrator())
				{
					// Administrators skip the permission lookup. For others, a null Id makes
					// .Value throw, and that exception lands in the catch below as LOOKUP_ERROR.
					if (!AdminPermission.UserHasSpecifiedPermissions(
						currentUser.Id.Value,
						AdminPermission.PermissionType.ReportTemplates))
						return ForbiddenError("Access denied");
				}

				// Check license - not available in WorkgroupEdition
				var license = new UserLicense();
				// The license is checked only after the user checks, so an unauthenticated caller
				// gets unauthorized rather than the edition message.
				if (license.Edition == ContentCentralEdition.Workgroup)
				{
					return ForbiddenError("Report templates are not available in Workgroup edition");
				}

				var reportTypes = new List<LookupOptionResponse>();
				// Enum.GetValues returns members sorted by underlying value, so the dropdown order
				// follows the enum's numeric values.
				foreach (var reportType in Enum.GetValues(typeof(ReportTemplate.ReportType)))
				{
					reportTypes.Add(new LookupOptionResponse
					{
						Value = reportType.ToString(),
						Label = ((ReportTemplate.ReportType)reportType).ToLocalizedString<ReportTemplate.ReportType>()
					});
				}

				return Success(reportTypes);
			}
			catch (Exception ex)
			{
				LogException(ex);
				// The exception is only logged. The caller receives the generic LOOKUP_ERROR
				// message with no detail.
				return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"));
			}
		}

		/// <summary>
		/// GET /api/react/admin/report-templates/lookups/file-output-modes
		/// </summary>
		[HttpGet]
		[Route("report-templates/lookups/file-output-modes")]
		public IHttpActionResult GetFileOutputModeLookups()
		{
			try
			{
				var currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError("Unauthorized");

				// Check admin or permission
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(
						currentUser.Id.Value,
						AdminPermission.PermissionType.ReportTemplates))
						return ForbiddenError("Access denied");
				}

				// Check license - not available in WorkgroupEdition
				var license = new UserLicense();
				if (license.Edition == ContentCentralEdition.Workgroup)
				{
					return ForbiddenError("Report templates are not available in Workgroup edition");
				}

				var modes = new List<LookupOptionResponse>();
				// Same pattern as the report-type lookup, over ReportFileOutputMode.
				foreach (var mode in Enum.GetValues(typeof(ReportTemplate.ReportFileOutputMode)))
				{
					modes.Add(new LookupOptionResponse
					{
						Value = mode.ToString(),
						Label = ((ReportTemplate.ReportFileOutputMode)mode).ToLocalizedString<ReportTemplate.ReportFileOutputMode>()
					});
				}

				return Success(modes);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"));
			}
		}

		/// <summary>
		/// GET /api/react/admin/report-templates/lookups/filter-types
		/// Returns available filter types based on report type, existing filters and existing columns
		/// </summary>
		[HttpGet]
		[Route("report-templates/lookups/filter-types")]
		public IHttpActionResult GetFilterTypeLookups(string reportType = "", string existingFilters = "", string existingColumns = "")
		{
			try
			{
				var currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError("Unauthorized");

				// Check admin or permission
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(
						currentUser.Id.Value,
						AdminPermission.PermissionType.ReportTemplates))
						return ForbiddenError("Access denied");
				}

				// Check license - not available in WorkgroupEdition
				var license = new UserLicense();
				if (license.Edition == ContentCentralEdition.Workgroup)
				{
					return ForbiddenError("Report templates are not available in Workgroup edition");
				}

				// Parse existing filters
				var filterInfos = string.IsNullOrEmpty(existingFilters)
					? new List<SimpleFilterInfo>()
					: JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters) ?? new List<SimpleFilterInfo>();

				// Parse existing columns
				var colInfos = string.IsNullOrEmpty(existingColumns)
					? new List<SimpleColumnInfo>()
					: JsonConvert.DeserializeObject<List<SimpleColumnInfo>>(existingColumns) ?? new List<SimpleColumnInfo>();

				// The comparison is exact and case-sensitive against the enum name. The default
				// empty reportType is therefore not cross-doc-type and matches none of the
				// report-type conditions below.
				var isCrossDocType = reportType == ReportTemplate.ReportType.Documents.ToString();

				// Check for existing filters that restrict the content filters
				bool hasDocTypeFields = filterInfos.Any(f => f.Type == ReportTemplate.ReportFilterType.DocTypeField.ToString());
				// Malformed JSON in either query parameter throws inside the try and returns
				// LOOKUP_ERROR. A literal "null" deserializes to null and is replaced with an
				// empty list.
				bool hasApprovalProcess = filterInfos.Any(f => f.Type == ReportTemplate.ReportFilterType.ApprovalProcess.ToString());

				// Check if there's already an approval process audit columns column
				var hasApprovalProcessAuditColumns = colInfos.Any(c =>
					c.Type == ReportTemplate.ReportColumnType.ReportType.ToString() &&
					!string.IsNullOrEmpty(c.ReportTypeKey));

				// Build list with conditional availability
				var filterTypes = new List<LookupOptionResponse>();
				// For a Documents report, only SystemField, DocTypeField and PacketTemplate reach
				// the switch. For example, Catalog is never offered there, even with no existing
				// filters.
				foreach (ReportTemplate.ReportFilterType filterType in Enum.GetValues(typeof(ReportTemplate.ReportFilterType)))
				{
					// Skip filter types not supported by cross-doc type reports
					if (isCrossDocType && filterType != ReportTemplate.ReportFilterType.SystemField &&
						filterType != ReportTemplate.ReportFilterType.DocTypeField &&
						filterType != ReportTemplate.ReportFilterType.PacketTemplate)
						continue;

					bool canAdd = false;

					switch (filterType)
					{
						// Catalog and DocType are withheld as soon as any DocTypeField or
						// ApprovalProcess filter is already present.
						case ReportTemplate.ReportFilterType.Catalog:
							// Not alongside doc type field or approval process filters
							canAdd = !hasDocTypeFields && !hasApprovalProcess;
							break;

						case ReportTemplate.ReportFilterType.DocType:
							// Not alongside doc type field or approval process filters
							canAdd = !hasDocTypeFields && !hasApprovalProcess;
							break;

						// ApprovalProcess is offered only for ApprovalProcessDocuments reports,
						// and only while no column of type ReportType carries a non-empty
						// ReportTypeKey.
						case ReportTemplate.ReportFilterType.ApprovalProcess:
							// Only for AuditTrail, and not alongside approval process audit columns
							canAdd = reportType == ReportTemplate.ReportType.ApprovalProcessDocuments.ToString() &&
								!hasApprovalProcessAuditColumns;
							break;

						// The timeframe filter is limited to one: after one exists in
						// existingFilters, it disappears from the list.
						case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
							// Only for AuditTrail, and only one per report
							var hasApprovalTimeframes = filterInfos.Any(f => f.Type == ReportTemplate.ReportFilterType.ApprovalProcessTimeframe.ToString());
							canAdd = reportType == ReportTemplate.ReportType.ApprovalProcessDocuments.ToString() &&
								!hasApprovalTimeframes;
							break;

						// WorkQueueArrival is offered only when reportType names
						// WorkQueueDocuments.
						case ReportTemplate.ReportFilterType.WorkQueueArrival:
							// Only for WorkQueueArrivals report type
							canAdd = reportType == ReportTemplate.ReportType.WorkQueueDocuments.ToString();
							break;

						// Outside cross-doc-type reports canAdd stays false, although the earlier
						// skip already limits this case to Documents.
						case ReportTemplate.ReportFilterType.PacketTemplate:
							// Only for cross-doc type reports; only one when doc type field filters exist
							if (isCrossDocType)
							{
								var packetTemplateCount = filterInfos.Count(f => f.Type == ReportTemplate.ReportFilterType.PacketTemplate.ToString());
								// Several packet templates are allowed when there are no
								// DocTypeField filters. With one DocTypeField filter and one
								// PacketTemplate already present, the count is 1 and
								// hasDocTypeFields is true, so canAdd is false.
								canAdd = !hasDocTypeFields || packetTemplateCount < 1;
							}
							break;

						// The default case is reached by SystemField and DocTypeField, and by any
						// other member without its own case, so they are always offered when they
						// get past the cross-doc-type skip.
						default:
							// All other filter types can always be added
							canAdd = true;
							break;
					}

					if (canAdd)
					{
						filterTypes.Add(new LookupOptionResponse
						{
							Value = filterType.ToString(),
							Label = filterType.ToLocalizedString<ReportTemplate.ReportFilterType>()
						});
					}
				}

				// Move packet templates to the top for cross-doc type reports
				if (isCrossDocType)
				{
					// FindIndex gives -1 when PacketTemplate was not offered, and 0 when it is
					// already first. The > 0 test leaves the list untouched in both cases and
					// otherwise moves the item to the front, keeping the others' relative order.
					var packetTemplatesIdx = filterTypes.FindIndex(r =>
						r.Value == ReportTemplate.ReportFilterType.PacketTemplate.ToString());
					if (packetTemplatesIdx > 0)
					{
						var item = filterTypes[packetTemplatesIdx];
						filterTypes.RemoveAt(packetTemplatesIdx);
						filterTypes.Insert(0, item);
					}
				}

				// The list can be empty, for example for a Documents report where every candidate
				// was withheld, and it is still returned as a success.
				return Success(filterTypes);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"));
			}
		}
		#endregion
	}
}
