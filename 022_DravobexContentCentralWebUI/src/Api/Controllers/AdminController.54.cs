/*
 * Handles four admin workflow endpoints: updating and deleting a workflow trigger, listing trigger
 * types, and listing export templates. Each one first loads the current user. It returns 401 when
 * there is no user, and 403 when the user is not an administrator and lacks the Workflow
 * permission. Any exception is logged and returned as a 400 error carrying a generic message for
 * its error code, so the exception text never reaches the client. Changes to a trigger stay in
 * memory until one Save call at the end, so any early return leaves the stored record unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using AD = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
	{
		/// <summary>
		/// Applies a partial update. A field that is omitted or null keeps its stored value. After
		/// the plain fields are set, the settings object is applied, any linked IDs it nulled are
		/// restored, and user-group selections are applied.
		/// </summary>
		[HttpPut]
		[Route("workflow/triggers/{id}")]
		public IHttpActionResult UpdateWorkflowTrigger(string id, [FromBody] UpdateWorkflowTriggerRequest request)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
					return UnauthorizedError("Unauthorized");

				// Administrators bypass the specific permission check. Everyone else needs
				// the Workflow permission.
				if (!user.IsAdministrator() &&
					!BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(
						user.Id.Value, new[] { AD.Workflow }))
					return ForbiddenError("Access denied");

				// The ID is parsed before any lookup, so a malformed ID gives 400 while a
				// well-formed but unknown ID gives 404.
				if (!Guid.TryParse(id, out Guid triggerId))
					return Error("INVALID_TRIGGER_ID", "Invalid trigger ID", System.Net.HttpStatusCode.BadRequest);

				var trigger = new BusinessObjects.WorkflowTrigger();
				if (!trigger.LoadByPrimaryKey(triggerId))
					return NotFoundError("Workflow trigger not found");

				// Only an explicit true blocks editing; a null flag counts as editable.
				if (trigger.DisableUIEdit == true)
					return Error("TRIGGER_READONLY", "This trigger cannot be edited", System.Net.HttpStatusCode.BadRequest);

				// The body is checked after the lookup, so an empty body sent for a missing
				// trigger still gets 404.
				if (request == null)
					return Error("VALIDATION_ERROR", "Workflow trigger settings are required", System.Net.HttpStatusCode.BadRequest);

				// A null result means the interval and settings passed validation. This runs
				// before any field is assigned.
				string processIntervalError = ValidateTriggerProcessInterval(request.ProcessInterval, request.Settings);
				if (processIntervalError != null)
					return Error("INVALID_PROCESS_INTERVAL", processIntervalError, System.Net.HttpStatusCode.BadRequest);

				// A blank or whitespace-only name is ignored rather than clearing the name. A
				// non-null description, even an empty one, replaces the stored one.
				if (!string.IsNullOrWhiteSpace(request.Name))
					trigger.Name = request.Name.Trim();
				if (request.Description != null)
					trigger.Description = request.Description.Trim();
				// Null leaves SubType unchanged, while an empty string clears it to null.
				if (request.SubType != null)
					trigger.SubType = string.IsNullOrEmpty(request.SubType) ? null : request.SubType;

				if (request.IsScheduled.HasValue)
					trigger.IsScheduled = request.IsScheduled.Value;
				if (request.ProcessInterval != null)
					trigger.ProcessInterval = request.ProcessInterval;

				// This uses the merged values, so a trigger already stored as scheduled is still
				// handled when the request omits IsScheduled.
				var actOnScheduled = trigger.IsScheduled == true;
				if (actOnScheduled && trigger.ProcessInterval != null)
				{
					string interval = trigger.ProcessInterval;
					// The start fields cascade down. "Week" keeps day, hour and minute from the
					// request. "Day" keeps hour and minute and clears day. "Hour" keeps only
					// minute. Any other interval clears all three. Request values are copied even
					// when null, so sending "Day" without ProcessStartHour clears the hour.
					bool usesStartDay = interval == "Week" || interval == "Month" || interval == "Quarter" || interval == "Year";
					bool usesStartHour = interval == "Day" || usesStartDay;
					bool usesStartMin = interval == "Hour" || usesStartHour;

					trigger.ProcessStartDay = usesStartDay ? request.ProcessStartDay : (int?)null;
					trigger.ProcessStartHour = usesStartHour ? request.ProcessStartHour : (int?)null;
					trigger.ProcessStartMinute = usesStartMin ? request.ProcessStartMinute : (int?)null;
				}

				if (request.Settings != null)
				{
					// Snapshot the linked IDs before applying settings.
					var savedDocTypeFieldIds = new Dictionary<string, Guid?>
					{
						["CatalogId"]              = trigger.CatalogId,
						["DocTypeId"]              = trigger.DocTypeId,
						["ApprovalProcessId"]      = trigger.ApprovalProcessId,
						["ApprovalProcessGroupId"] = trigger.ApprovalProcessGroupId,
						["ApprovalProcessMemberId"]= trigger.ApprovalProcessMemberId,
						["PacketTemplateId"]       = trigger.PacketTemplateId,
						["DocTypeFieldId"]         = trigger.DocTypeFieldId
					};

					// Settings may switch a linked ID to another non-null value, but they cannot
					// clear one here. For example, with DocTypeId G before: null afterwards
					// restores G, while H afterwards keeps H.
					ApplyTriggerSettings(trigger, request.Settings);

					// Restore any IDs that were cleared by ApplyTriggerSettings
					void RestoreIfNulled(string columnName, Guid? original, Action<Guid?> setter, Func<Guid?> getter)
					{
						// Restores a value only when the snapshot had one and the current value is
						// null. An ID that was already null stays null.
						if (original.HasValue && !getter().HasValue)
							setter(original);
					}
					RestoreIfNulled("CatalogId",       savedDocTypeFieldIds["CatalogId"],              v => trigger.CatalogId = v,             () => trigger.CatalogId);
					RestoreIfNulled("DocTypeId",       savedDocTypeFieldIds["DocTypeId"],              v => trigger.DocTypeId = v,             () => trigger.DocTypeId);
					RestoreIfNulled("ApprovalProcessId",      savedDocTypeFieldIds["ApprovalProcessId"],      v => trigger.ApprovalProcessId = v,      () => trigger.ApprovalProcessId);
					RestoreIfNulled("ApprovalProcessGroupId", savedDocTypeFieldIds["ApprovalProcessGroupId"], v => trigger.ApprovalProcessGroupId = v, () => trigger.ApprovalProcessGroupId);
					RestoreIfNulled("ApprovalProcessMemberId",savedDocTypeFieldIds["ApprovalProcessMemberId"],v => trigger.ApprovalProcessMemberId = v,() => trigger.ApprovalProcessMemberId);
					RestoreIfNulled("PacketTemplateId",       savedDocTypeFieldIds["PacketTemplateId"],        v => trigger.PacketTemplateId = v,       () => trigger.PacketTemplateId);
					RestoreIfNulled("DocTypeFieldId",         savedDocTypeFieldIds["DocTypeFieldId"],         v => trigger.DocTypeFieldId = v,         () => trigger.DocTypeFieldId);
				}

				// User-group selections run after the restore, so they see the restored IDs.
				if (request.Settings != null)
					ApplyTriggerUserGroupSelections(trigger, request.Settings);

				// This single Save writes every change made above.
				trigger.Save();

				return Success(new { message = "Workflow trigger updated successfully" });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("UPDATE_WORKFLOW_TRIGGER_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("UPDATE_WORKFLOW_TRIGGER_ERROR"), System.Net.HttpStatusCode.BadRequest);
			}
		}

		/// <summary>
		/// Deletes a trigger only if it is editable and no workflow rule references it.
		/// </summary>
		[HttpDelete]
		[Route("workflow/triggers/{id}")]
		public IHttpActionResult DeleteWorkflowTrigger(string id)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
					return UnauthorizedError("Unauthorized");

				if (!user.IsAdministrator() &&
					!BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(
						user.Id.Value, new[] { AD.Workflow }))
					return ForbiddenError("Access denied");

				if (!Guid.TryParse(id, out Guid triggerId))
					return Error("INVALID_TRIGGER_ID", "Invalid trigger ID", System.Net.HttpStatusCode.BadRequest);

				var trigger = new BusinessObjects.WorkflowTrigger();
				if (!trigger.LoadByPrimaryKey(triggerId))
					return NotFoundError("Workflow trigger not found");

				if (trigger.DisableUIEdit == true)
					return Error("TRIGGER_READONLY", "This trigger cannot be deleted", System.Net.HttpStatusCode.BadRequest);

				// Any rule link blocks deletion, so those rules must be detached first.
				if (trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
					return Error("TRIGGER_IN_USE", "This trigger is used by workflow rules and cannot be deleted", System.Net.HttpStatusCode.BadRequest);

				// Marking only flags the record; the row is removed by the Save that follows.
				trigger.MarkAsDeleted();
				trigger.Save();

				return Success(new { message = "Workflow trigger deleted successfully" });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("DELETE_WORKFLOW_TRIGGER_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("DELETE_WORKFLOW_TRIGGER_ERROR"), System.Net.HttpStatusCode.BadRequest);
			}
		}

		/// <summary>
		/// Returns the trigger type catalogue, including each type's subtypes, for display.
		/// </summary>
		[HttpGet]
		[Route("workflow/trigger-types")]
		public IHttpActionResult GetWorkflowTriggerTypes()
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
					return UnauthorizedError("Unauthorized");

				if (!user.IsAdministrator() &&
					!BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(
						user.Id.Value, new[] { AD.Workflow }))
					return ForbiddenError("Access denied");

				// An unloaded trigger instance serves as the source of the type list that is read
				// into Types below.
				var trigger = new BusinessObjects.WorkflowTrigger();
				trigger.AddTriggerTypes();

				var types = trigger.Types.Select(t =>
				{
					// Display text falls back step by step. DisplayName uses the description, then
					// Type. Description becomes "" when missing. A subtype's GlobalDisplayName
					// tries Description, then DocTypeDescription, then SubType, then Type. Null
					// SubTypes become an empty list, so clients always receive an array.
					var typeResponse = new WorkflowTriggerTypeResponse
					{
						Type = t.Type,
						DisplayName = t.DocTypeDescription ?? t.Type,
						Description = t.DocTypeDescription ?? "",
						EventType = t.TriggerEventType.ToString(),
						ObjectType = t.ObjectType.ToString(),
						ScopeType = t.ScopeType.ToString(),
						DisplayInGlobalAdminScopeOnly = t.DisplayInGlobalAdminScopeOnly,
						SubTypes = t.SubTypes?.Select(st => new WorkflowTriggerSubTypeResponse
						{
							Name = st.SubType ?? st.Type,
							DisplayName = st.DocTypeDescription ?? st.SubType ?? st.Type,
							GlobalDisplayName = st.Description ?? st.DocTypeDescription ?? st.SubType ?? st.Type,
							EventType = st.TriggerEventType.ToString(),
							ObjectType = st.ObjectType.ToString(),
							ScopeType = st.ScopeType.ToString()
						}).ToList() ?? new List<WorkflowTriggerSubTypeResponse>()
					};
					return typeResponse;
				}).ToList();

				return Success(new { types = types });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("WORKFLOW_TRIGGER_TYPES_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("WORKFLOW_TRIGGER_TYPES_ERROR"), System.Net.HttpStatusCode.BadRequest);
			}
		}

		/// <summary>
		/// Lists every export template with its linked names, element count and delete eligibility.
		/// </summary>
		[HttpGet]
		[Route("workflow/export-templates")]
		public IHttpActionResult GetExportTemplates()
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
					return UnauthorizedError("Unauthorized");

				if (!user.IsAdministrator() &&
					!BusinessObjects.AdminPermission.UserHasSpecifiedPermissions(user.Id.Value,
						new[] { AD.Workflow }))
					return ForbiddenError("Access denied");

				var templates = new BusinessObjects.ExportDataTemplateCollection();
				templates.LoadAll();

				var result = new List<ExportTemplateListItemResponse>();
				foreach (var t in templates)
				{
					string catalogName = null;
					string docTypeName = null;
					string exportDataPathName = null;

					// A name is filled only when the foreign key is set and the related entity
					// actually loaded data; otherwise the name stays null while the ID is still
					// returned.
					if (t.CatalogId.HasValue)
					{
						var catalog = t.UpToCatalogByCatalogId;
						if (catalog != null && catalog.es.HasData)
							catalogName = catalog.Name;
					}

					if (t.DocTypeId.HasValue)
					{
						var docType = t.UpToDocTypeByDocTypeId;
						if (docType != null && docType.es.HasData)
							docTypeName = docType.Name;
					}

					if (t.ExportDataPathId.HasValue)
					{
						var exportDataPath = t.UpToExportDataPathByExportDataPathId;
						if (exportDataPath != null && exportDataPath.es.HasData)
							exportDataPathName = exportDataPath.Name;
					}

					// Each template loads its elements and counts its workflow actions separately,
					// so the work grows with the number of templates.
					var elements = new BusinessObjects.ExportDataElementCollection();
					elements.LoadByTemplateId(t.Id.Value);

					var workflowActionCount = BusinessObjects.WorkflowActionCollection.GetCountByExportDataTemplate(t.Id.Value);

					// Every template type other than SageX3 is labelled "File". A count of 0 gives
					// CanDelete true with a null reason, and a count of 3 gives "Template is used
					// by 3 workflow action(s)".
					result.Add(new ExportTemplateListItemResponse
					{
						Id = t.Id.Value.ToString(),
						Name = t.Name,
						Description = t.Description ?? "",
						TemplateType = t.TemplateType ?? 0,
						TemplateTypeName = t.TemplateTypeEnum == BusinessObjects.ExportDataTemplateTemplateType.SageX3 ? "Sage X3" : "File",
						FileType = t.FileType ?? "",
						IncludeHeader = t.IncludeHeader ?? false,
						CatalogId = t.CatalogId?.ToString(),
						CatalogName = catalogName,
						DocTypeId = t.DocTypeId?.ToString(),
						DocTypeName = docTypeName,
						ExportDataPathId = t.ExportDataPathId?.ToString(),
						ExportDataPathName = exportDataPathName,
						ElementCount = elements.Count,
						WorkflowActionCount = workflowActionCount,
						CanDelete = workflowActionCount == 0,
						CanDeleteReason = workflowActionCount > 0 ? "Template is used by " + workflowActionCount + " workflow action(s)" : null
					});
				}

				// TotalCount is just the list length; all templates are returned, with no paging.
				return Success(new ExportTemplateListResponse { Templates = result, TotalCount = result.Count });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("EXPORT_TEMPLATES_LOAD_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("EXPORT_TEMPLATES_LOAD_ERROR"), System.Net.HttpStatusCode.BadRequest);
			}
		}
	}
}
