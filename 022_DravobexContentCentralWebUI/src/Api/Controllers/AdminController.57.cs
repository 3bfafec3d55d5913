/*
 * Serves the read-only lists that the workflow automation editor fills its dropdowns from:
 * external field lookups, approval processes, process groups, numbered process stages, the users
 * behind a stage, message templates and users. Every endpoint runs the same sequence: resolve the
 * current user, answer unauthorized when there is none, answer forbidden unless the user is an
 * administrator or holds the Workflow admin permission, then load an EntitySpaces collection,
 * optionally narrowed by a GUID query parameter. Rows with an Id are projected into small id/name
 * objects and wrapped in a Success response. Endpoints share no state with one another, and any
 * exception is logged and turned into an Error carrying an endpoint-specific code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>Get field-based lookup filters for workflow automation</summary>
        [HttpGet]
        [Route("workflow/lookups/field-lookups")]
        public IHttpActionResult GetWorkflowLookupFieldLookups(string docTypeId = null)
        {
            // The try also covers the user lookup and permission check, so a failure there becomes
            // the same logged error response rather than an unhandled exception.
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                // Reads user.Id.Value, so it relies on the resolved user always carrying an Id.
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                var data = new List<object>();
                Guid parsedDocTypeId;
                // Unlike the other lookups, a missing or unparseable docTypeId does not load
                // everything; data stays empty and the response is an empty list.
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                {
                    var coll = new DocTypeFieldExternalLookupCollection();
                    coll.Query.Where(coll.Query.DocTypeId == parsedDocTypeId);
                    coll.Query.Load();
                    foreach (var item in coll)
                    {
                        if (item.Id.HasValue)
                        {
                            string name;
                            // If reading Name throws, the label falls back to the external table
                            // name, and then to the Id text; for example, with no table name the
                            // label becomes the GUID string.
                            try { name = item.Name; } catch { name = item.ExternalTableName ?? item.Id.Value.ToString(); }
                            string dsType = null, dsName = null, tableName = item.ExternalTableName, schema = null;
                            // Each lookup with a data source id costs one extra primary-key load;
                            // if that load finds nothing, dataSourceType and dataSourceName stay
                            // null.
                            if (item.ExternalDataSourceId.HasValue)
                            {
                                var ds = new ExternalDataSource();
                                if (ds.LoadByPrimaryKey(item.ExternalDataSourceId.Value))
                                {
                                    dsType = ds.DataSourceTypeEnum.ToString();
                                    dsName = ds.Name;
                                }
                            }
                            // A failed schema read is swallowed and leaves schema null, so one bad
                            // column cannot drop the whole row.
                            try { schema = item.ExternalTableSchema; } catch { }
                            data.Add(new { id = item.Id.Value.ToString(), name, dataSourceType = dsType, dataSourceName = dsName, tableName, schema });
                        }
                    }
                }

                // The list holds anonymous objects, so the name is read back by reflection on the
                // "name" property; ordering is ordinal and case-insensitive, and String.Compare
                // places a null name before any text.
                data.Sort((a, b) => String.Compare((string)a.GetType().GetProperty("name").GetValue(a), (string)b.GetType().GetProperty("name").GetValue(b), StringComparison.OrdinalIgnoreCase));
                return Success(new { data });
            }
            catch (Exception ex)
            {
                // The client receives only the generic message for the code; the exception details
                // go to the log.
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_FIELD_LOOKUPS_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_FIELD_LOOKUPS_ERROR"));
            }
        }

        /// <summary>Get approval processes for workflow automation dropdowns</summary>
        [HttpGet]
        [Route("workflow/lookups/approval-processes")]
        public IHttpActionResult GetWorkflowLookupApprovalProcesses(string docTypeId = null)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                var data = new List<WorkflowLookupItem>();
                var collection = new ApprovalProcessCollection();

                Guid parsedDocTypeId;
                // Here a missing or invalid docTypeId falls back to loading every approval
                // process, so a malformed filter widens the result instead of emptying it.
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                {
                    collection.LoadByDocType(parsedDocTypeId);
                }
                else
                {
                    collection.LoadAll();
                }

                foreach (ApprovalProcess item in collection)
                {
                    // Rows without an Id are skipped because the id string is built from Id.Value.
                    if (item.Id.HasValue)
                    {
                        data.Add(new WorkflowLookupItem { Id = item.Id.Value.ToString(), Name = item.Name });
                    }
                }

                // No sort is applied; items keep the order the collection loaded them in.
                return Success(new { data = data });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_APPROVAL_PROCESSES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_APPROVAL_PROCESSES_ERROR"));
            }
        }

        /// <summary>Get approval process groups for workflow automation dropdowns</summary>
        [HttpGet]
        [Route("workflow/lookups/approval-process-groups")]
        public IHttpActionResult GetWorkflowLookupApprovalProcessGroups(string docTypeId = null)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                var data = new List<WorkflowLookupItem>();
                var collection = new ApprovalProcessGroupCollection();

                Guid parsedDocTypeId;
                // As with processes, an invalid docTypeId falls back to LoadAll, while a valid one
                // uses the assignment-specific loader.
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                {
                    collection.LoadForAssignmentByDocType(parsedDocTypeId);
                }
                else
                {
                    collection.LoadAll();
                }

                foreach (ApprovalProcessGroup item in collection)
                {
                    if (item.Id.HasValue)
                    {
                        data.Add(new WorkflowLookupItem { Id = item.Id.Value.ToString(), Name = item.Name });
                    }
                }

                return Success(new { data = data });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_APPROVAL_PROCESS_GROUPS_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_APPROVAL_PROCESS_GROUPS_ERROR"));
            }
        }

        /// <summary>Get approval process stages (members) for a given process as numbered strings</summary>
        [HttpGet]
        [Route("workflow/lookups/approval-process-stages")]
        public IHttpActionResult GetWorkflowLookupApprovalProcessStages(string processId = null)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                var data = new List<object>();
                Guid parsedProcessId;
                // Without a valid processId the response is an empty data list rather than an
                // error.
                if (!string.IsNullOrEmpty(processId) && Guid.TryParse(processId, out parsedProcessId))
                {
                    var members = new ApprovalProcessMemberCollection();
                    members.LoadByApprovalProcess(parsedProcessId);
                    // Members without an Id are dropped, and a null Position counts as 0, so
                    // unpositioned members sort first.
                    var sorted = members.Cast<ApprovalProcessMember>()
                        .Where(m => m.Id.HasValue)
                        .OrderBy(m => m.Position ?? 0)
                        .ToList();
                    int count = sorted.Count;
                    // The padding width is the digit count of the member count: 12 members give
                    // width 2, so position 3 is labelled "03: ". PadLeft never truncates, so
                    // position 100 still prints in full.
                    int width = count.ToString().Length;
                    foreach (var member in sorted)
                    {
                        int position = member.Position ?? 0;
                        string label = position.ToString().PadLeft(width, '0') + ": ";
                        // The override name is used only when the parent process allows it (null
                        // counts as not allowed) and the member has a non-empty override;
                        // otherwise MemberName is shown.
                        bool useMemberNameOverride = member.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride ?? false;
                        if (useMemberNameOverride && !string.IsNullOrEmpty(member.MemberNameOverride))
                            label += member.MemberNameOverride;
                        else
                            label += member.MemberName;
                        // Group members get a " (Group)" suffix, e.g. "03: Reviewers (Group)".
                        if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            label += " (Group)";
                        // type and groupMemberRoutingType are the enum names as text, so clients
                        // can branch on them alongside the display label.
                        data.Add(new
                        {
                            id = member.Id.Value.ToString(),
                            name = label,
                            position = position,
                            type = member.TypeEnum.ToString(),
                            groupMemberRoutingType = member.GroupMemberRoutingTypeEnum.ToString()
                        });
                    }
                }

                return Success(new { data = data });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_APPROVAL_PROCESS_STAGES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_APPROVAL_PROCESS_STAGES_ERROR"));
            }
        }

        /// <summary>Get users for an approval process member with GroupMemberRoutingType=User</summary>
        [HttpGet]
        [Route("workflow/lookups/approval-process-member-users")]
        public IHttpActionResult GetApprovalProcessMemberUsers(string memberId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                Guid parsedMemberId;
                // A missing or invalid memberId still returns an HTTP success, with success=false
                // and an empty user array.
                if (string.IsNullOrEmpty(memberId) || !Guid.TryParse(memberId, out parsedMemberId))
                {
                    return Success(new { success = false, users = new object[] { } });
                }

                var member = new ApprovalProcessMember();
                // An unknown member id gives the same success=false response as a malformed one.
                if (!member.LoadByPrimaryKey(parsedMemberId))
                {
                    return Success(new { success = false, users = new object[] { } });
                }

                // Only allow members with User routing type
                if (member.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                {
                    // Members whose routing type is not Single get the same success=false shape,
                    // so callers cannot tell this case apart from a bad or unknown id.
                    return Success(new { success = false, users = new object[] { } });
                }

                var users = new List<object>();
                // A member with no GroupId returns success=true with an empty list.
                if (member.GroupId.HasValue)
                {
                    var userCollection = new UserCollection();
                    // If LoadCustom reports false, the list stays empty and the call still reports
                    // success=true.
                    if (userCollection.LoadCustom(member.GroupId.Value))
                    {
                        foreach (User u in userCollection)
                        {
                            // Trim removes the joining space when one part is missing: FirstName
                            // "Ann" with an empty LastName gives "Ann". When both are empty the
                            // display falls back to the bare DomainUserName.
                            string fullName = ((u.FirstName + " " + u.LastName).Trim());
                            string displayName = !string.IsNullOrEmpty(fullName) ? fullName + " (" + u.DomainUserName + ")" : u.DomainUserName;
                            // Ids use the "N" format, 32 hex digits without hyphens, while the
                            // other lookups here use the default hyphenated form.
                            users.Add(new { id = u.Id.Value.ToString("N"), name = displayName });
                        }
                    }
                }

                return Success(new { success = true, users = users });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("AP_MEMBER_USERS_ERROR",
                    ErrorCodes.GenericMessageFor("AP_MEMBER_USERS_ERROR"));
            }
        }

        /// <summary>Get message templates for email automation</summary>
        [HttpGet]
        [Route("workflow/lookups/message-templates")]
        public IHttpActionResult GetWorkflowLookupMessageTemplates(
            string scope = null, string docTypeId = null, string messageType = null)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                MessageTemplate.MessageType? parsedMsgType = null;
                // An unrecognised messageType is ignored and leaves parsedMsgType null, so no type
                // filter is applied. The parse is case-insensitive, and Enum.TryParse also accepts
                // numeric strings.
                if (!string.IsNullOrEmpty(messageType))
                {
                    MessageTemplate.MessageType mt;
                    if (Enum.TryParse(messageType, true, out mt)) parsedMsgType = mt;
                }

                Guid? parsedDocTypeId = null;
                if (!string.IsNullOrEmpty(docTypeId))
                {
                    Guid gid;
                    if (Guid.TryParse(docTypeId, out gid)) parsedDocTypeId = gid;
                }

                var coll = new MessageTemplateCollection();
                // Only the scope value "Global", in any casing, changes behaviour; any other scope
                // is treated as unscoped.
                bool isGlobalScope = string.Equals(scope, "Global", StringComparison.OrdinalIgnoreCase);

                // The three calls differ only in the docTypeId argument and the ninth flag: Global
                // passes true there and ignores docTypeId, and the other two pass false.
                if (isGlobalScope)
                    coll.LoadCustom(null, null, true, false, false, false, true, false, true, false, parsedMsgType);
                else if (parsedDocTypeId.HasValue)
                    coll.LoadCustom(null, parsedDocTypeId, true, false, false, false, true, false, false, false, parsedMsgType);
                else
                    coll.LoadCustom(null, null, true, false, false, false, true, false, false, false, parsedMsgType);

                var data = new List<WorkflowLookupItem>();
                foreach (MessageTemplate item in coll)
                {
                    if (item.Id.HasValue)
                        data.Add(new WorkflowLookupItem
                        {
                            Id = item.Id.Value.ToString(),
                            Name = item.Name
                        });
                }

                return Success(new { data = data });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_MESSAGE_TEMPLATES_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_MESSAGE_TEMPLATES_ERROR"));
            }
        }

        /// <summary>Get users for workflow automation dropdowns</summary>
        [HttpGet]
        [Route("workflow/lookups/users")]
        public IHttpActionResult GetWorkflowLookupUsers(string catalogId = null, string docTypeId = null)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");
                if (!user.IsAdministrator() && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, AdminPermission.PermissionType.Workflow))
                    return ForbiddenError("Access denied");

                var data = new List<WorkflowLookupItem>();
                var collection = new UserCollection();

                Guid parsedDocTypeId;
                Guid parsedCatalogId;
                // docTypeId takes precedence over catalogId; if neither parses, every user is
                // loaded.
                if (!string.IsNullOrEmpty(docTypeId) && Guid.TryParse(docTypeId, out parsedDocTypeId))
                    collection.LoadByDocType(parsedDocTypeId);
                else if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out parsedCatalogId))
                    collection.LoadByCatalog(parsedCatalogId);
                else
                    collection.LoadAll();

                foreach (User item in collection)
                {
                    if (item.Id.HasValue)
                        data.Add(new WorkflowLookupItem { Id = item.Id.Value.ToString(), Name = item.DomainUserName });
                }

                return Success(new { data = data });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKFLOW_LOOKUP_USERS_ERROR",
                    ErrorCodes.GenericMessageFor("WORKFLOW_LOOKUP_USERS_ERROR"));
            }
        }
    }
}
