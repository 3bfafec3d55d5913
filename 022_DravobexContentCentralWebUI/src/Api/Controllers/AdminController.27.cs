/*
 * Admin API actions in this partial controller save and delete packet templates and serve the
 * event viewer's event list, action types and user list. Saving checks the request before touching
 * the database, then loads or creates the template, writes its fields and sort settings, and
 * rebuilds its document-type rows. It saves twice, queues a workflow event, and then creates,
 * updates or removes the template's linked system field. Delete and the event actions check access
 * first, then load through business-object collections and return anonymous shapes through
 * Success, or a coded Error. The save routine and each action catch exceptions, log them and
 * return a generic message for their error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers;

public partial class AdminController : ReactApiController
{
    /// <summary>
    /// A null templateId creates a new template and a value updates that template. The checks that
    /// need only the request run first, then the template is loaded, then the name is checked
    /// against other templates. Any validation failure returns before the first Save, so nothing is
    /// written.
    /// </summary>
    private IHttpActionResult SavePacketTemplateInternal(Guid? templateId, SavePacketTemplateRequest request)
    {
        try
        {
            IHttpActionResult authError;
            // HasPacketTemplateAccess returns false and supplies the result to return when the
            // caller may not manage packet templates.
            if (!HasPacketTemplateAccess(out User currentUser, out authError))
                return authError;

            if (request == null)
                return Error("INVALID_REQUEST", "Request body is required");

            if (string.IsNullOrWhiteSpace(request.Name))
                return Error("VALIDATION_ERROR", "Please provide a template name.");

            if (request.DocTypes == null || request.DocTypes.Count == 0)
                return Error("VALIDATION_ERROR", "Please select one or more document types.");

            // TryParse fails on null or empty text, so a missing key field is rejected here as
            // well as a malformed one.
            if (!Guid.TryParse(request.KeyDocTypeFieldId, out Guid keyDocTypeFieldId))
                return Error("VALIDATION_ERROR", "Please select a key field.");

            if (!Guid.TryParse(request.PrimaryDocTypeId, out Guid primaryDocTypeId))
                return Error("VALIDATION_ERROR", "Please select a primary document type.");

            // Any unparseable id rejects the whole request. The set drops repeats, so two entries
            // with the same id count once here, though the save loop below still adds a row for
            // each.
            var docTypeIds = new HashSet<Guid>();
            foreach (var d in request.DocTypes)
            {
                if (!Guid.TryParse(d.DocTypeId, out Guid docTypeId))
                    return Error("VALIDATION_ERROR", "Invalid document type id.");
                docTypeIds.Add(docTypeId);
            }

            // The primary document type must be one of the selected types, or the request is
            // rejected.
            if (!docTypeIds.Contains(primaryDocTypeId))
                return Error("VALIDATION_ERROR", "Please select a primary document type.");

            if (request.EnableSystemField)
            {
                // The anchors make the whole name match, so a single character outside word
                // characters, underscore, hyphen, period and space fails it.
                var regexNameField = new Regex(@"^[\w_\-\.\ ]+$");
                if (string.IsNullOrWhiteSpace(request.SystemFieldName) || !regexNameField.IsMatch(request.SystemFieldName))
                {
                    return Error("VALIDATION_ERROR",
                        "Please provide a valid system-field name. Names may consist of letters (A-z), numbers (0-9), hyphens (-), spaces ( ), underscores (_), and periods (.).");
                }
            }

            var packetTemplate = new PacketTemplate();
            // isNew later skips clearing old document-type rows and skips looking up an existing
            // system field.
            var isNew = !templateId.HasValue;
            if (!templateId.HasValue)
                packetTemplate.AddNew();
            else if (!packetTemplate.LoadByPrimaryKey(templateId.Value))
                return NotFoundError("Packet template not found");

            // A null Id becomes Guid.Empty, so the name lookup excludes no existing template; for
            // an edit it excludes the template itself.
            var packetTemplateId = packetTemplate.Id ?? Guid.Empty;
            var packetTemplateCollection = new PacketTemplateCollection();
            if (packetTemplateCollection.LoadByNameWithExclusion(request.Name.Trim(), packetTemplateId))
                return Error("VALIDATION_ERROR", "The packet name has already been used.");

            // Can't change primary doc type if in use
            if (!isNew 
                && packetTemplate.ApprovalProcessStepCollectionByPacketTemplateId.Count > 0 
                && packetTemplate.PrimaryDocTypeId.HasValue 
                && packetTemplate.PrimaryDocTypeId != primaryDocTypeId)
            {
                // This blocks the change only when the stored template has approval-process steps,
                // a primary type is stored, and that type differs from the requested one.
                return Error("VALIDATION_ERROR",
                    "The primary document type cannot be changed. One or more packets exist on an approval process.");
            }

            packetTemplate.Enabled = request.Enabled;
            packetTemplate.Name = request.Name.Trim();
            packetTemplate.Description = (request.Description ?? "").Trim();
            packetTemplate.KeyDocTypeFieldId = keyDocTypeFieldId;
            packetTemplate.PrimaryDocTypeId = primaryDocTypeId;

            // A blank direction passes these checks and is later normalized to ASC.
            if (!string.IsNullOrWhiteSpace(request.PrimarySortDirection) && !IsPacketSortDirection(request.PrimarySortDirection))
                return Error("VALIDATION_ERROR", "Primary sort direction must be ASC or DESC.");
            if (!string.IsNullOrWhiteSpace(request.SecondarySortDirection) && !IsPacketSortDirection(request.SecondarySortDirection))
                return Error("VALIDATION_ERROR", "Secondary sort direction must be ASC or DESC.");
            if (request.DocTypes.Any(item => !string.IsNullOrWhiteSpace(item.FinalSortDir) && !IsPacketSortDirection(item.FinalSortDir)))
                return Error("VALIDATION_ERROR", "Final sort direction must be ASC or DESC.");

            // The secondary sort is kept only inside this branch, so a secondary field sent
            // without a valid, non-empty primary field is discarded.
            if (!string.IsNullOrWhiteSpace(request.PrimarySortGlobalFieldId)
                && Guid.TryParse(request.PrimarySortGlobalFieldId, out Guid primarySortGlobalFieldId)
                && primarySortGlobalFieldId != Guid.Empty)
            {
                packetTemplate.PrimarySortGlobalFieldId = primarySortGlobalFieldId;
                // Any value other than DESC in any case becomes ASC: "desc" gives "DESC", and null
                // or "" gives "ASC".
                packetTemplate.PrimarySortDirection = NormalizePacketSortDirection(request.PrimarySortDirection);
                packetTemplate.PrimarySortNullsLast = request.PrimarySortNullsLast;

                if (!string.IsNullOrWhiteSpace(request.SecondarySortGlobalFieldId)
                    && Guid.TryParse(request.SecondarySortGlobalFieldId, out Guid secondarySortGlobalFieldId)
                    && secondarySortGlobalFieldId != Guid.Empty)
                {
                    packetTemplate.SecondarySortGlobalFieldId = secondarySortGlobalFieldId;
                    packetTemplate.SecondarySortDirection = NormalizePacketSortDirection(request.SecondarySortDirection);
                    packetTemplate.SecondarySortNullsLast = request.SecondarySortNullsLast;
                }
                else
                {
                    // With no valid secondary field, all three secondary settings are reset, so an
                    // edit clears any earlier secondary sort.
                    packetTemplate.SecondarySortGlobalFieldId = null;
                    packetTemplate.SecondarySortDirection = null;
                    packetTemplate.SecondarySortNullsLast = false;
                }
            }
            else
            {
                // With no valid primary field, both sort levels are cleared together.
                packetTemplate.PrimarySortGlobalFieldId = null;
                packetTemplate.PrimarySortDirection = null;
                packetTemplate.PrimarySortNullsLast = false;
                packetTemplate.SecondarySortGlobalFieldId = null;
                packetTemplate.SecondarySortDirection = null;
                packetTemplate.SecondarySortNullsLast = false;
            }

            // The existing document-type rows are marked deleted so that the next Save removes
            // them; the loop below then adds a fresh row for each requested type.
            if (!isNew)
                packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.MarkAllAsDeleted();

            // The first Save writes the template and the marked deletions before the new rows are
            // added to the same collection.
            packetTemplate.Save();

            for (var i = 0; i < request.DocTypes.Count; i++)
            {
                var d = request.DocTypes[i];
                // Ids were already checked above, so this skip is only a guard.
                if (!Guid.TryParse(d.DocTypeId, out Guid docTypeId))
                    continue;

                var docType = packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                // ItemOrder is the zero-based position in the request list, so the client's list
                // order becomes the stored order: the third entry gets 2.
                docType.ItemOrder = i;
                docType.DocTypeId = docTypeId;
                docType.RequiredForCompletion = d.RequiredForCompletion;
                docType.LookupFieldValues = d.LookupFieldValues;

                // A per-type final sort is kept only for a parsed, non-empty field id; otherwise
                // both its field and direction are cleared.
                if (!string.IsNullOrWhiteSpace(d.FinalSortDocTypeFieldId)
                    && Guid.TryParse(d.FinalSortDocTypeFieldId, out Guid finalSortDocTypeFieldId)
                    && finalSortDocTypeFieldId != Guid.Empty)
                {
                    docType.FinalSortDocTypeFieldId = finalSortDocTypeFieldId;
                    docType.FinalSortDir = NormalizePacketSortDirection(d.FinalSortDir);
                }
                else
                {
                    docType.FinalSortDocTypeFieldId = null;
                    docType.FinalSortDir = null;
                }
            }

            // The second Save writes the new document-type rows.
            packetTemplate.Save();

            // Create workflow event to update packet completion table
            packetTemplate.CreateWorkflowServiceEventToUpdatePacketCompletionTable();

            // System field
            var systemField = new SystemField();
            if (request.EnableSystemField)
            {
                // New templates always get a new system field. Existing ones reuse the field found
                // for the template, or add one when none exists.
                if (isNew || !systemField.LoadByPacketTemplate(packetTemplate.Id.Value))
                    systemField.AddNew();

                systemField.PacketTemplateId = packetTemplate.Id.Value;
                systemField.Name = request.SystemFieldName.Trim();
                systemField.FieldTypeEnum = SystemField.TypeOfField.PacketCompletionStatus;
                systemField.Save();
            }
            else
            {
                // Turning the option off deletes an existing system field; if there is none,
                // nothing happens.
                if (systemField.LoadByPacketTemplate(packetTemplate.Id.Value))
                {
                    systemField.MarkAsDeleted();
                    systemField.Save();
                }
            }

            // The "N" format gives the id as 32 hex digits with no hyphens.
            return Success(new
            {
                id = packetTemplate.Id.Value.ToString("N"),
                message = "Packet template saved successfully"
            });
        }
        catch (Exception ex)
        {
            // Details go only to the log; the client receives the generic message for the code.
            LogException(ex);
            return Error("PACKET_TEMPLATE_SAVE_ERROR", ErrorCodes.GenericMessageFor("PACKET_TEMPLATE_SAVE_ERROR"));
        }
    }
    /// <summary>
    /// The comparison ignores case, so "asc" and "Desc" pass; null or any other text returns false.
    /// </summary>
    private static bool IsPacketSortDirection(string direction)
    {
        return string.Equals(direction, "ASC", StringComparison.OrdinalIgnoreCase)
               || string.Equals(direction, "DESC", StringComparison.OrdinalIgnoreCase);
    }

    private static string NormalizePacketSortDirection(string direction)
    {
        return string.Equals(direction, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
    }

    // ==========================================
	// PACKET TEMPLATES - DELETE
	// ==========================================

	[HttpDelete]
	[Route("packet-templates/item/{id}")]
	public IHttpActionResult DeletePacketTemplate(string id)
    {
        try
        {
            // The boolean is true when access is granted; on false the supplied result is
            // returned.
            var authError = HasPacketTemplateAccess(out User currentUser, out IHttpActionResult authResult);
            if (!authError)
                return authResult;

            if (!Guid.TryParse(id, out Guid templateId))
                return Error("INVALID_TEMPLATE_ID", "Invalid packet template id");

			var packetTemplate = new PacketTemplate();
			if (!packetTemplate.LoadByPrimaryKey(templateId))
				return NotFoundError("Packet template not found");

			// The row is marked deleted and removed by Save, which can throw the dependency
			// exception caught below.
			packetTemplate.MarkAsDeleted();
			packetTemplate.Save();

			return Success(new { message = "Packet template deleted successfully" });
		}
		catch (ApprovalSignatureDependencyException ex)
		{
			// Unlike other failures, this one is not logged and its own message is passed to the
			// client.
			return Error("APPROVAL_SIGNATURE_DEPENDENCY", ex.Message);
		}
		catch (Exception ex)
		{
			LogException(ex);
			return Error("PACKET_TEMPLATE_DELETE_ERROR", ErrorCodes.GenericMessageFor("PACKET_TEMPLATE_DELETE_ERROR"));
		}
	}

    // =========================================================================
    // ADMIN - Events: action types, users, current user, paged events
    // =========================================================================

    [HttpGet]
    [Route("events")]
    public IHttpActionResult GetAdminEvents(
        string action = null,
        string userId = null,
        DateTime? fromDate = null,
        DateTime? toDate = null,
        int top = 50,
        int page = 0,
        string sortBy = "createdUtc",
        bool descending = true)
    {
        try
        {
            // A missing user gets 401; a user who is neither an administrator nor holds the
            // EventViewer permission gets 403. The same gate guards the two event endpoints below.
            var currentUser = GetCurrentUser();
            if (currentUser == null) return UnauthorizedError("Unauthorized");
            if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.EventViewer))
                return ForbiddenError("Access denied");

            var eventsCollection = new LogEntryCollection();
            Guid? userIdGuid = null;
            // An unparseable userId is ignored, so the query then runs without a user filter.
            if (!string.IsNullOrEmpty(userId) && Guid.TryParse(userId, out Guid parsedUserId))
                userIdGuid = parsedUserId;

            // Dates are read as whole days in the server's local time and then converted to UTC. A
            // toDate at 15:30 is cut to that day's midnight and moved to the next midnight, an
            // exclusive bound that keeps the whole of that day.
            DateTime? fromUtc = fromDate.HasValue
                ? (DateTime?)DateTime.SpecifyKind(fromDate.Value.Date, DateTimeKind.Local).ToUniversalTime()
                : null;
            DateTime? toUtcExclusive = toDate.HasValue
                ? (DateTime?)DateTime.SpecifyKind(toDate.Value.Date.AddDays(1), DateTimeKind.Local).ToUniversalTime()
                : null;

            // Only "action", in any case, selects action sorting; the default "createdUtc" and any
            // other value use the other ordering.
            bool isActionSorting = sortBy.ToLowerInvariant() == "action";

            // The client sends a zero-based page and LoadEventsPage is given page + 1, so page 0
            // loads page 1. top is the page size, and totalCount comes back as an out value.
            eventsCollection.LoadEventsPage(action, userIdGuid, fromUtc, toUtcExclusive,
                isActionSorting, descending, page + 1, top, out int totalCount);

            // An entry with no CreatedUtc is shown with the current UTC time.
            var events = eventsCollection.Select(entry => new
            {
                id = entry.Id.Value.ToString(),
                createdUtc = entry.CreatedUtc ?? DateTime.UtcNow,
                action = entry.Action,
                userName = entry.DomainUserName,
                ipAddress = entry.IPAddress,
                loginStatus = entry.LoginStatus,
                loginUserAgent = entry.LoginUserAgent,
                searchCatalogs = entry.SearchCatalogs,
                searchString = entry.SearchString,
                documentPath = entry.DocumentPath,
                qCardId = entry.QCardId,
                codingTime = entry.CodingTime,
                emailRcpt = entry.EmailRcpt,
                emailSubj = entry.EmailSubj,
                emailBody = entry.EmailBody,
                details = entry.Details
            }).ToArray();

            // The reply echoes the client's zero-based page and names top as pageSize.
            return Success(new
            {
                events,
                totalCount,
                page,
                pageSize = top
            });
        }
        catch (Exception ex)
        {
            LogException(ex);
            return Error("ADMIN_EVENTS_LOAD_ERROR", ErrorCodes.GenericMessageFor("ADMIN_EVENTS_LOAD_ERROR"));
        }
    }

    [HttpGet]
    [Route("events/action-types")]
    public IHttpActionResult GetAdminEventActionTypes()
    {
        try
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null) return UnauthorizedError("Unauthorized");
            if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.EventViewer))
                return ForbiddenError("Access denied");

            // Every value of the enum is listed, whether or not any log entry uses it, ordered by
            // localized label.
            var allActionTypes = Enum.GetValues(typeof(BusinessObjects.LogEntry.ActionType))
                .Cast<BusinessObjects.LogEntry.ActionType>()
                .Select(a => new { value = a.ToString(), label = a.ToLocalizedString<BusinessObjects.LogEntry.ActionType>() })
                .OrderBy(a => a.label)
                .ToArray();

            return Success(allActionTypes);
        }
        catch (Exception ex)
        {
            LogException(ex);
            return Error("ACTION_TYPES_LOAD_ERROR", ErrorCodes.GenericMessageFor("ACTION_TYPES_LOAD_ERROR"));
        }
    }

    [HttpGet]
    [Route("events/users")]
    public IHttpActionResult GetAdminEventUsers(string sortBy = "username")
    {
        try
        {
            var currentUser = GetCurrentUser();
            if (currentUser == null) return UnauthorizedError("Unauthorized");
            if (!currentUser.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.EventViewer))
                return ForbiddenError("Access denied");

            var allUsers = new UserCollection();
            // Every user is loaded and sent, not only users that appear in events.
            allUsers.LoadAll();

            // displayName is also the sort key, so sortBy controls both the label and the order.
            var sortedUsers = allUsers
                .Select(u => new
                {
                    id = u.Id.Value.ToString(),
                    userName = u.DomainUserName,
                    firstName = u.FirstName ?? "",
                    lastName = u.LastName ?? "",
                    displayName = GetUserDisplayName(u, sortBy)
                })
                .OrderBy(u => u.displayName)
                .ToArray();

            return Success(sortedUsers);
        }
        catch (Exception ex)
        {
            LogException(ex);
            return Error("USERS_LOAD_ERROR", ErrorCodes.GenericMessageFor("USERS_LOAD_ERROR"));
        }
    }

    private string GetUserDisplayName(User user, string sortBy)
    {
        // A null sortBy falls to the default and shows DomainUserName.
        switch (sortBy?.ToLowerInvariant())
        {
            case "lastname":
                // A LastName "X" and FirstName "Y" give "X, Y". An empty last name falls back to
                // DomainUserName even when a first name exists.
                return !string.IsNullOrEmpty(user.LastName) 
                    ? $"{user.LastName}, {user.FirstName}" 
                    : user.DomainUserName;
            // A FirstName "Y" and LastName "X" give "Y X"; an empty first name falls back to
            // DomainUserName.
            case "firstname":
                return !string.IsNullOrEmpty(user.FirstName) 
                    ? $"{user.FirstName} {user.LastName}" 
                    : user.DomainUserName;
            default:
                return user.DomainUserName;
        }
    }
}
