/*
 * Builds the stage pick-list options for approval-process report columns in the report-template
 * admin API. The GET action checks the caller, their report-template permission and the license
 * edition. It then decodes the JSON filter list and maps the column type to an approval or
 * rejection range. GetApprovalProcessIdsByFiltersApi turns the filters into approval process IDs,
 * from which the action lists either numbered stages or named members.
 * GetCommonDocTypeFieldsByFiltersApi resolves filters to doc types in a similar way and, through
 * AddDocTypeFieldsToCountList, keeps only the fields that every resolved doc type has; each helper
 * rebuilds its ref outputs from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Models;
using EntitySpaces.Core;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.ListControls;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
	{
		/// <summary>
		/// An empty or unknown reportTypeKey returns an empty list with success rather than an
		/// error. Any exception, including malformed existingFilters JSON, is logged and reported
		/// as LOOKUP_ERROR with status 400.
		/// </summary>
		[HttpGet]
		[Route("report-templates/lookups/ap-stages")]
		public IHttpActionResult GetApprovalProcessStageLookups(string reportTypeKey = "", string existingFilters = "")
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
				{
					return UnauthorizedError("Unauthorized");
				}

				// Administrators skip the permission check; other users need the ReportTemplates
				// admin permission.
				var isAdmin = user.IsAdministrator();
				if (!isAdmin)
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.ReportTemplates))
					{
						return ForbiddenError("Access denied");
					}
				}

				// Workgroup edition is refused even for administrators, because this check runs
				// after the permission check.
				var license = new UserLicense();
				if (license.Edition == ContentCentralEdition.Workgroup)
				{
					return ForbiddenError("Report templates are not available in Workgroup edition");
				}

				List<SimpleFilterInfo> filters;
				if (string.IsNullOrEmpty(existingFilters))
				{
					filters = new List<SimpleFilterInfo>();
				}
				else
				{
					// A JSON literal null deserializes to null, so the fallback keeps filters
					// non-null for the helper's Any and foreach calls.
					filters = JsonConvert.DeserializeObject<List<SimpleFilterInfo>>(existingFilters) ?? new List<SimpleFilterInfo>();
				}

				ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType reportType;
				// Enum.TryParse matches the member name; an empty key fails and yields an empty
				// option list.
				if (!Enum.TryParse(reportTypeKey, out reportType))
				{
					var emptyResults = new List<LookupOptionResponse>();
					return Success(emptyResults);
				}

				var includeStart = false;
				var includeEnd = false;

				// Approval-to-stage columns take options from stage 2 up; rejection-to-stage columns
				// take options up to the next-to-last stage. Any other type gets
				// no options.
				switch (reportType)
				{
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
						includeStart = true;
						break;

					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
					case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:
						includeEnd = true;
						break;
				}

				if (!includeStart && !includeEnd)
				{
					var emptyResults = new List<LookupOptionResponse>();
					return Success(emptyResults);
				}

				var approvalProcessIds = new List<Guid>();
				// Passing true lets explicit ApprovalProcess filters take precedence over every
				// other filter kind.
				GetApprovalProcessIdsByFiltersApi(filters, ref approvalProcessIds, true);

				if (approvalProcessIds.Count < 1)
				{
					var emptyResults = new List<LookupOptionResponse>();
					return Success(emptyResults);
				}

				var results = new List<LookupOptionResponse>();

				// With several processes, stage names differ between them, so only numbers are
				// offered, up to the largest member count among the processes that load. Example:
				// processes with 3 and 5 members give count 5, so an approval column lists Stage 2
				// to Stage 5 and a rejection column lists Stage 1 to Stage 4.
				if (approvalProcessIds.Count > 1)
				{
					var count = 0;
					foreach (var approvalProcessId in approvalProcessIds)
					{
						var ap = new ApprovalProcess();
						// IDs that fail to load are skipped; if none load, count stays 0 and both
						// loops add nothing.
						if (ap.LoadByPrimaryKey(approvalProcessId))
						{
							if (ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count > count)
							{
								count = ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count;
							}
						}
					}

					if (includeStart)
					{
						for (var x = 2; x <= count; x++)
						{
							results.Add(new LookupOptionResponse { Value = x.ToString(), Label = "Stage " + x });
						}
					}
					else
					{
						for (var x = 1; x < count; x++)
						{
							results.Add(new LookupOptionResponse { Value = x.ToString(), Label = "Stage " + x });
						}
					}
				}
				else
				{
					var ap = new ApprovalProcess();
					if (ap.LoadByPrimaryKey(approvalProcessIds[0]))
					{
						// Ordering by Position before the explicit Load makes the options come out
						// in stage order.
						ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.OrderBy(ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Position.Ascending);
						ap.ApprovalProcessMemberCollectionByApprovalProcessId.Query.Load();
						// The member total stands for the last position. With members at positions
						// 1 to 4, approval lists 2, 3, 4 and rejection lists 1, 2, 3, each
						// labelled as the position, a colon and the member name.
						var count = ap.ApprovalProcessMemberCollectionByApprovalProcessId.Count;
						foreach (var member in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
						{
							// When includeStart is set, position 1 falls through to the else-if,
							// which fails because includeEnd is false, so that member is skipped.
							if (includeStart && member.Position > 1)
							{
								results.Add(new LookupOptionResponse { Value = member.Position.Value.ToString(), Label = member.Position + ": " + member.MemberName });
							}
							else if (includeEnd && member.Position < count)
							{
								results.Add(new LookupOptionResponse { Value = member.Position.Value.ToString(), Label = member.Position + ": " + member.MemberName });
							}
						}
					}
				}

				return Success(results);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LOOKUP_ERROR", ErrorCodes.GenericMessageFor("LOOKUP_ERROR"), HttpStatusCode.BadRequest);
			}
		}

		/// <summary>
		/// Replaces approvalProcessIds with a new list, discarding what the caller passed in. IDs
		/// are resolved in this order: explicit approval processes (when allowed), then doc types,
		/// then catalogs from WebUISearch filters, and finally every approval process when nothing
		/// narrows the set.
		/// </summary>
		private void GetApprovalProcessIdsByFiltersApi(List<SimpleFilterInfo> filters, ref List<Guid> approvalProcessIds, bool limitByAnySelectedApprovalProcesses)
		{
			approvalProcessIds = new List<Guid>();
			var catalogIds = new List<Guid>();
			var docTypeIds = new List<Guid>();

			var hasApprovalProcess = filters.Any(f => f.Type == ReportTemplate.ReportFilterType.ApprovalProcess.ToString());

			// Returning here ignores all doc type and search filters. If every ApprovalProcess
			// filter has an empty or unparseable ID, the result is empty rather than falling
			// through to the other filters.
			if (limitByAnySelectedApprovalProcesses && hasApprovalProcess)
			{
				foreach (var filter in filters)
				{
					if (filter.Type == ReportTemplate.ReportFilterType.ApprovalProcess.ToString() && !string.IsNullOrEmpty(filter.ApprovalProcessId))
					{
						if (Guid.TryParse(filter.ApprovalProcessId, out var approvalProcessId) && !approvalProcessIds.Contains(approvalProcessId))
						{
							approvalProcessIds.Add(approvalProcessId);
						}
					}
				}
				return;
			}

			foreach (var filter in filters)
			{
				if (filter.Type == ReportTemplate.ReportFilterType.DocType.ToString() && !string.IsNullOrEmpty(filter.DocTypeId))
				{
					if (Guid.TryParse(filter.DocTypeId, out var docTypeId) && !docTypeIds.Contains(docTypeId))
					{
						docTypeIds.Add(docTypeId);

						var apc = new ApprovalProcessCollection();
						if (apc.LoadByDocType(docTypeId))
						{
							foreach (var ap in apc)
							{
								if (!approvalProcessIds.Contains(ap.Id.Value))
									approvalProcessIds.Add(ap.Id.Value);
							}
						}

						// Catalogs of explicitly chosen doc types are recorded so that a
						// WebUISearch on the same catalog below does not widen the set to all of
						// that catalog's doc types.
						var docType = new DocType();
						if (docType.LoadByPrimaryKey(docTypeId))
						{
							if (docType.CatalogId.HasValue)
							{
								if (!catalogIds.Contains(docType.CatalogId.Value))
									catalogIds.Add(docType.CatalogId.Value);
							}
						}
					}
				}
			}

			// Search filters are matched by the literal type string rather than by a
			// ReportFilterType value.
			var hasWebUISearch = filters.Any(f => f.Type == "WebUISearch");
			if (hasWebUISearch)
			{
				foreach (var filter in filters)
				{
					if (filter.Type == "WebUISearch" && !string.IsNullOrEmpty(filter.CatalogId))
					{
						// catalogIds is not updated in this loop, so a repeated catalog is loaded
						// again, but docTypeIds keeps its doc types and approval processes from
						// being added twice.
						if (Guid.TryParse(filter.CatalogId, out var catalogId) && !catalogIds.Contains(catalogId))
						{
							var dtc = new DocTypeCollection();
							if (dtc.LoadByCatalogId(catalogId))
							{
								foreach (var docType in dtc)
								{
									if (!docTypeIds.Contains(docType.Id.Value))
									{
										docTypeIds.Add(docType.Id.Value);

										var apc = new ApprovalProcessCollection();
										if (apc.LoadByDocType(docType.Id.Value))
										{
											foreach (var ap in apc)
											{
												if (!approvalProcessIds.Contains(ap.Id.Value))
													approvalProcessIds.Add(ap.Id.Value);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// A WebUISearch filter whose catalogs add nothing still blocks this fallback, which
			// leaves the list empty.
			if (!hasWebUISearch && docTypeIds.Count == 0)
			{
				var apc = new ApprovalProcessCollection();
				if (apc.LoadAll())
				{
					foreach (var ap in apc)
					{
						if (!approvalProcessIds.Contains(ap.Id.Value))
							approvalProcessIds.Add(ap.Id.Value);
					}
				}
			}
		}

		/// <summary>
		/// Returns true when at least one field is common to every resolved doc type.
		/// docTypeFieldIds holds those keys, while docTypeFieldNames holds names for every counted
		/// key, common or not.
		/// </summary>
		private bool GetCommonDocTypeFieldsByFiltersApi(List<SimpleFilterInfo> filters, ref List<Guid> docTypeFieldIds, ref Dictionary<Guid, string> docTypeFieldNames)
		{
			var docTypeFieldCount = new Dictionary<Guid, int>();
			docTypeFieldIds = new List<Guid>();
			docTypeFieldNames = new Dictionary<Guid, string>();
			var catalogIds = new List<Guid>();
			var docTypeIds = new List<Guid>();

			foreach (var filter in filters)
			{
				if (filter.Type == ReportTemplate.ReportFilterType.DocType.ToString() && !string.IsNullOrEmpty(filter.DocTypeId))
				{
					if (Guid.TryParse(filter.DocTypeId, out var docTypeId) && !docTypeIds.Contains(docTypeId))
					{
						docTypeIds.Add(docTypeId);
					}
				}
				else if (filter.Type == ReportTemplate.ReportFilterType.PacketTemplate.ToString() && !string.IsNullOrEmpty(filter.PacketTemplateId))
				{
					// A packet template filter contributes each doc type listed in that template.
					if (Guid.TryParse(filter.PacketTemplateId, out var packetTemplateId))
					{
						var pt = new PacketTemplate();
						if (pt.LoadByPrimaryKey(packetTemplateId))
						{
							foreach (var ptdt in pt.PacketTemplateDocTypeCollectionByPacketTemplateId)
							{
								if (ptdt.DocTypeId.HasValue)
								{
									if (!docTypeIds.Contains(ptdt.DocTypeId.Value))
										docTypeIds.Add(ptdt.DocTypeId.Value);
								}
							}
						}
					}
				}
			}

			// Counts each collected doc type's non-line-item fields once and also records that doc
			// type's catalog.
			foreach (var docTypeId in docTypeIds.ToList())
			{
				var dtfc = new DocTypeFieldCollection();
				if (dtfc.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
				{
					AddDocTypeFieldsToCountList(dtfc, ref docTypeFieldCount, ref docTypeFieldNames);

					// A failure while reading the owning doc type's catalog is swallowed; the doc
					// type's fields stay counted and only its catalog goes unrecorded.
					try
					{
						if (dtfc.Count > 0)
						{
							var catalogId = dtfc[0].UpToDocTypeByDocTypeId.CatalogId;
							if (catalogId != null && !catalogIds.Contains(catalogId.Value))
								catalogIds.Add(catalogId.Value);
						}
					}
					catch
					{
					}
				}
			}

			var hasWebUI = filters.Any(f => f.Type == "WebUISearch");
			var hasPacketTemplate = filters.Any(f => f.Type == ReportTemplate.ReportFilterType.PacketTemplate.ToString());
			// A packet template filter only opens this branch; catalogs come solely from
			// WebUISearch filters, skipping those already covered by explicit doc types.
			if (hasWebUI || hasPacketTemplate)
			{
				var catalogIdsToProcess = filters
					.Where(f => f.Type == "WebUISearch" && !string.IsNullOrEmpty(f.CatalogId))
					.Select(f => Guid.TryParse(f.CatalogId, out var id) ? id : Guid.Empty)
					.Where(id => id != Guid.Empty)
					.ToList();

				foreach (var catalogId in catalogIdsToProcess)
				{
					if (!catalogIds.Contains(catalogId))
					{
						var dtc = new DocTypeCollection();
						if (dtc.LoadByCatalogId(catalogId))
						{
							foreach (var docType in dtc)
							{
								if (!docTypeIds.Contains(docType.Id.Value))
								{
									docTypeIds.Add(docType.Id.Value);

									var dtfc = new DocTypeFieldCollection();
									if (dtfc.LoadByDocTypeIdAndFieldType(docType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
									{
										AddDocTypeFieldsToCountList(dtfc, ref docTypeFieldCount, ref docTypeFieldNames);
									}
								}
							}
						}
					}
				}
			}

			// With no search or packet template filter, every catalog not yet covered is expanded.
			// Plain DocType filters are therefore combined with all doc types from every other
			// catalog.
			if (!hasWebUI && !hasPacketTemplate)
			{
				var cc = new CatalogCollection();
				if (cc.LoadAll())
				{
					foreach (var catalog in cc)
					{
						if (!catalogIds.Contains(catalog.Id.Value))
						{
							var dtc = new DocTypeCollection();
							if (dtc.LoadByCatalogId(catalog.Id.Value))
							{
								foreach (var docType in dtc)
								{
									if (!docTypeIds.Contains(docType.Id.Value))
									{
										docTypeIds.Add(docType.Id.Value);
										var dtfc = new DocTypeFieldCollection();
										if (dtfc.LoadByDocTypeIdAndFieldType(docType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
										{
											AddDocTypeFieldsToCountList(dtfc, ref docTypeFieldCount, ref docTypeFieldNames);
										}
									}
								}
							}
						}
					}
				}
			}

			// A field is common only when its count equals the number of doc types. Example: with
			// three doc types, where field A occurs in all three and field B in two, the counts
			// are 3 and 2, so only A is kept. A doc type whose field load returns false still adds
			// to docTypeIds.Count.
			foreach (var kvp in docTypeFieldCount)
			{
				if (kvp.Value == docTypeIds.Count)
				{
					docTypeFieldIds.Add(kvp.Key);
				}
			}

			return docTypeFieldIds.Count > 0;
		}

		/// <summary>
		/// Counts are keyed by GlobalDocTypeFieldId when it is set, so the same global field in
		/// different doc types shares one counter. A field without one is keyed by its own Id and
		/// counts once, so it is common only when a single doc type is resolved.
		/// </summary>
		private void AddDocTypeFieldsToCountList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, int> docTypeFieldCount, ref Dictionary<Guid, string> docTypeFieldNames)
		{
			foreach (var dtf in dtfc)
			{
				var g = dtf.GlobalDocTypeFieldId.HasValue ? dtf.GlobalDocTypeFieldId.Value : dtf.Id.Value;
				if (!docTypeFieldNames.ContainsKey(g))
				{
					// The first name seen for a key is kept; a later doc type with a different
					// name for the same global field does not replace it.
					docTypeFieldNames.Add(g, dtf.Name);
				}

				if (docTypeFieldCount.ContainsKey(g))
				{
					docTypeFieldCount[g]++;
				}
				else
				{
					docTypeFieldCount.Add(g, 1);
				}
			}
		}
	}
}
