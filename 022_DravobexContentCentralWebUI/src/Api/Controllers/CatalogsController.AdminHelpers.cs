/*
 * Implements the approval-process-group update and delete endpoints, plus shared helpers the
 * catalog controller uses to build enum option lists, check admin permissions, count catalog
 * contents and decide whether approval processes and catalogs can be deleted. Both endpoints
 * follow the same order: resolve the current user, load the group, check approval-process admin
 * rights on its document type, change and save the entity, and turn any exception into a logged
 * 400 response. On update, scalar fields are saved first, then memberships are reconciled against
 * the requested process ids, and auto-start workflow records are refreshed last. The deletion
 * checks test several conditions in a fixed order and report the first one that blocks deletion.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CCWebServices;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using ApprovalRequirementType = Dravobex.ContentCentral.BusinessObjects.ApprovalProcess.ApprovalRequirementType;
using RejectionRequirementType = Dravobex.ContentCentral.BusinessObjects.ApprovalProcess.RejectionRequirementType;
using MessageType = Dravobex.ContentCentral.BusinessObjects.MessageTemplate.MessageType;
using AgeIntervalType = Dravobex.ContentCentral.BusinessObjects.WorkflowRule.AgeIntervalType;
using GroupRoutingType = Dravobex.ContentCentral.BusinessObjects.ApprovalProcessMember.GroupRoutingType;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController
    {

        #region ApprovalProcessGroups

        /// <summary>
        /// Partial update. A request field that is null leaves the stored value unchanged, so a
        /// client can send only the fields it wants to change.
        /// </summary>
        [HttpPut]
        [Route("approval-process-groups/{groupId:guid}")]
        public IHttpActionResult UpdateApprovalProcessGroup(Guid groupId, [FromBody] UpdateApprovalProcessGroupRequest request)
        {
            // Any exception is logged and returned as a 400 response with the generic message for
            // the update error code, so the client never sees exception details.
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var group = new ApprovalProcessGroup();
                if (!group.LoadByPrimaryKey(groupId))
                {
                    return NotFoundError("Approval process group not found");
                }

                // A group with no document type is refused before the permission check runs, so
                // even an administrator gets a 403 for it.
                if (!group.DocTypeId.HasValue || !HasApprovalProcessAdminPermission(user, group.DocTypeId.Value))
                {
                    return ForbiddenError("You do not have permission to manage this approval process group");
                }

                // A missing body is handled like an empty request: nothing is changed except that
                // the auto-start flags are recomputed below.
                request = request ?? new UpdateApprovalProcessGroupRequest();

                // A blank or whitespace-only name is ignored rather than clearing the name. An
                // empty description, however, is non-null and does overwrite the stored one.
                if (!string.IsNullOrWhiteSpace(request.Name))
                {
                    group.Name = request.Name.Trim();
                }

                if (request.Description != null)
                {
                    group.Description = request.Description;
                }

                if (request.AssignToDocument.HasValue)
                {
                    group.AssignToDocument = request.AssignToDocument.Value;
                }

                // This tests the value after the request has been applied, so an omitted
                // AssignToDocument falls back to the stored setting. When the group is not
                // assigned to documents, the four dependent flags are forced off whatever the
                // request sent.
                if (group.AssignToDocument == true)
                {
                    if (request.EnableAutoStartOnCapture.HasValue)
                    {
                        group.EnableAutoStartOnCapture = request.EnableAutoStartOnCapture.Value;
                    }

                    if (request.EnableAutoStartOnUpdate.HasValue)
                    {
                        group.EnableAutoStartOnUpdate = request.EnableAutoStartOnUpdate.Value;
                    }

                    if (request.RequireAssignment.HasValue)
                    {
                        group.RequireAssignment = request.RequireAssignment.Value;
                    }

                    if (request.HideAfterRelatedAssignment.HasValue)
                    {
                        group.HideAfterRelatedAssignment = request.HideAfterRelatedAssignment.Value;
                    }
                }
                else
                {
                    group.EnableAutoStartOnCapture = false;
                    group.EnableAutoStartOnUpdate = false;
                    group.RequireAssignment = false;
                    group.HideAfterRelatedAssignment = false;
                }

                // The group must be saved before memberships are reconciled, because the member
                // rows are keyed by the group's Id.
                group.Save();

                // A null list leaves memberships alone. An empty list removes every member.
                if (request.ProcessIds != null)
                {
                    UpdateApprovalProcessGroupMembers(group, request.ProcessIds);
                }

                // This runs last so the workflow records reflect the saved auto-start flags and
                // the final membership.
                group.ManageWorkflowRecordsForAutoStart();

                return Success(new { Message = "Approval process group updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_GROUP_UPDATE_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_GROUP_UPDATE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Same user, lookup and permission sequence as the update. The group is removed by marking
        /// it deleted and saving, and failures are logged and mapped to a 400 with the delete error
        /// code.
        /// </summary>
        [HttpDelete]
        [Route("approval-process-groups/{groupId:guid}")]
        public IHttpActionResult DeleteApprovalProcessGroup(Guid groupId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                var group = new ApprovalProcessGroup();
                if (!group.LoadByPrimaryKey(groupId))
                {
                    return NotFoundError("Approval process group not found");
                }

                if (!group.DocTypeId.HasValue || !HasApprovalProcessAdminPermission(user, group.DocTypeId.Value))
                {
                    return ForbiddenError("You do not have permission to manage this approval process group");
                }

                group.MarkAsDeleted();
                group.Save();

                return Success(new { Message = "Approval process group deleted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("APPROVAL_PROCESS_GROUP_DELETE_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_GROUP_DELETE_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Brings the group's memberships in line with processIds. Entries that are not valid GUIDs
        /// are silently dropped, and duplicates collapse in the set, so ["a", "x", "a"] with "a" a
        /// valid GUID yields one membership.
        /// </summary>
        private static void UpdateApprovalProcessGroupMembers(ApprovalProcessGroup group, IList<string> processIds)
        {
            var requestedProcessIds = new HashSet<Guid>();
            foreach (var rawProcessId in processIds)
            {
                Guid processId;
                if (Guid.TryParse(rawProcessId, out processId))
                {
                    requestedProcessIds.Add(processId);
                }
            }

            // Members whose process is no longer requested, or that have no process id at all, are
            // only marked here. They are removed by the Save at the end.
            foreach (ApprovalProcessGroupMember member in group.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId)
            {
                if (!member.ApprovalProcessId.HasValue || !requestedProcessIds.Contains(member.ApprovalProcessId.Value))
                {
                    member.MarkAsDeleted();
                }
            }

            foreach (Guid processId in requestedProcessIds)
            {
                var member = new ApprovalProcessGroupMember();
                // This checks the stored rows, not the in-memory collection, so a process that is
                // already a member is not added twice.
                if (member.LoadByApprovalProcessAndApprovalProcessGroup(processId, group.Id.Value))
                {
                    continue;
                }

                member = group.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.AddNew();
                member.ApprovalProcessId = processId;
                member.ApprovalProcessGroupId = group.Id.Value;
            }

            // Deletions and new members are persisted together in one Save call.
            group.Save();
        }
        #endregion

        #region Shared Helpers

        /// <summary>
        /// Turns each deadline type into a Value/Label pair. Value is the enum name the client
        /// sends back, and Label is display text. Any enum member without a case below keeps its
        /// name as its label.
        /// </summary>
        private static List<EnumOptionResponse> BuildDeadlineTypeOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (ApprovalProcess.DeadlineTypeEnum value in Enum.GetValues(typeof(ApprovalProcess.DeadlineTypeEnum)))
            {
                var label = value.ToString();
                switch (value)
                {
                    case ApprovalProcess.DeadlineTypeEnum.Process:
                        label = "Approval process only";
                        break;
                    case ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers:
                        label = "Approval process and members";
                        break;
                    case ApprovalProcess.DeadlineTypeEnum.Members:
                        label = "Members only";
                        break;
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// Same pattern for deadline messaging targets: explicit labels for the known members, and
        /// the enum name for any other member.
        /// </summary>
        private static List<EnumOptionResponse> BuildDeadlineMessageTypeOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (ApprovalProcess.DeadlineMessageTypeEnum value in Enum.GetValues(typeof(ApprovalProcess.DeadlineMessageTypeEnum)))
            {
                var label = value.ToString();
                switch (value)
                {
                    case ApprovalProcess.DeadlineMessageTypeEnum.None:
                        label = "No messaging";
                        break;
                    case ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly:
                        label = "Members only";
                        break;
                    case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAPAdmins:
                        label = "Members and approval process admins";
                        break;
                    case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndDocTypeAdmins:
                        label = "Members and document type admins";
                        break;
                    case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndSystemAdmins:
                        label = "Members and system admins";
                        break;
                    case ApprovalProcess.DeadlineMessageTypeEnum.MemberAndAllAdmins:
                        label = "Members and all admins";
                        break;
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// Labels come from the localization lookup. If the lookup returns null or throws, the
        /// exception is swallowed and the plain enum name is used, so one bad entry cannot break
        /// the whole list.
        /// </summary>
        private static List<EnumOptionResponse> BuildMessageTypeOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (MessageType value in Enum.GetValues(typeof(MessageType)))
            {
                var label = value.ToString();
                try
                {
                    label = value.ToLocalizedString<MessageType>() ?? label;
                }
                catch
                {
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// Labels describe how many users in a group must approve. Unmatched members keep their
        /// enum name.
        /// </summary>
        private static List<EnumOptionResponse> BuildApprovalRequirementOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (ApprovalRequirementType value in Enum.GetValues(typeof(ApprovalRequirementType)))
            {
                var label = value.ToString();
                switch (value)
                {
                    case ApprovalRequirementType.Single:
                        label = "Single user in group";
                        break;
                    case ApprovalRequirementType.Majority:
                        label = "Majority of users in group";
                        break;
                    case ApprovalRequirementType.Number:
                        label = "Specified number of users in group";
                        break;
                    case ApprovalRequirementType.All:
                        label = "All users in group";
                        break;
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// Mirrors the approval requirement options but for rejection, with the same label texts.
        /// </summary>
        private static List<EnumOptionResponse> BuildRejectionRequirementOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (RejectionRequirementType value in Enum.GetValues(typeof(RejectionRequirementType)))
            {
                var label = value.ToString();
                switch (value)
                {
                    case RejectionRequirementType.Single:
                        label = "Single user in group";
                        break;
                    case RejectionRequirementType.Majority:
                        label = "Majority of users in group";
                        break;
                    case RejectionRequirementType.Number:
                        label = "Specified number of users in group";
                        break;
                    case RejectionRequirementType.All:
                        label = "All users in group";
                        break;
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// Localized labels with the same fallback to the enum name as the message type options.
        /// </summary>
        private static List<EnumOptionResponse> BuildWorkflowIntervalOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (AgeIntervalType value in Enum.GetValues(typeof(AgeIntervalType)))
            {
                var label = value.ToString();
                try
                {
                    label = value.ToLocalizedString<AgeIntervalType>() ?? label;
                }
                catch
                {
                }

                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = label
                });
            }

            return options;
        }

        /// <summary>
        /// No display mapping is done here: Label and Value are both the enum name.
        /// </summary>
        private static List<EnumOptionResponse> BuildGroupRoutingTypeOptions()
        {
            var options = new List<EnumOptionResponse>();

            foreach (GroupRoutingType value in Enum.GetValues(typeof(GroupRoutingType)))
            {
                options.Add(new EnumOptionResponse
                {
                    Value = value.ToString(),
                    Label = value.ToString()
                });
            }

            return options;
        }

        /// <summary>
        /// Administrators pass without a permission lookup. Other users pass only if their unified
        /// permissions for the document type grant approval-process admin or document-type admin. A
        /// flag that is null counts as not granted.
        /// </summary>
        private bool HasApprovalProcessAdminPermission(User user, Guid docTypeId)
        {
            if (user == null)
            {
                return false;
            }

            if (user.IsAdministrator())
            {
                return true;
            }

            var perms = DocTypePermission.GetUnifiedPermissions(docTypeId, user.Id.Value);
            if (perms == null)
            {
                return false;
            }

            return (perms.AllowApprovalProcessAdmin ?? false) || (perms.AllowDocTypeAdmin ?? false);
        }

        /// <summary>
        /// Grants access to administrators, or to a catalog admin of the catalog that owns the
        /// document type. A null document type, or one with no catalog, is denied.
        /// </summary>
        private bool HasCatalogAdminAccessToDocType(User currentUser, DocType docType)
        {
            if (currentUser == null || !currentUser.Id.HasValue)
            {
                return false;
            }

            if (currentUser.IsAdministrator())
            {
                return true;
            }

            if (docType != null && docType.CatalogId.HasValue)
            {
                return currentUser.IsAdminOrCatalogAdminForCatalog(docType.CatalogId.Value);
            }

            return false;
        }

        /// <summary>
        /// Overload taking an id. It loads the document type and then defers to the overload above.
        /// An id with no value, or one that matches no row, is denied.
        /// </summary>
        private bool HasCatalogAdminAccessToDocType(User currentUser, Guid? docTypeId)
        {
            if (currentUser == null || !currentUser.Id.HasValue)
            {
                return false;
            }

            if (currentUser.IsAdministrator())
            {
                return true;
            }

            if (!docTypeId.HasValue)
            {
                return false;
            }

            var docType = new DocType();
            return docType.LoadByPrimaryKey(docTypeId.Value) && HasCatalogAdminAccessToDocType(currentUser, docType);
        }

        /// <summary>
        /// Tries the broadest grant first: administrator, then catalog admin. On the Workgroup
        /// edition, per-document-type admin permissions are not honored, so the check stops there.
        /// Unlike the approval-process check, only AllowDocTypeAdmin counts here.
        /// </summary>
        private bool HasDocTypeAdminAccess(User user, Guid docTypeId)
        {
            if (user == null || !user.Id.HasValue)
            {
                return false;
            }

            if (user.IsAdministrator())
            {
                return true;
            }

            if (HasCatalogAdminAccessToDocType(user, docTypeId))
            {
                return true;
            }

            var license = new UserLicense();
            if (license.Edition == ContentCentralEdition.Workgroup)
            {
                return false;
            }

            var perms = DocTypePermission.GetUnifiedPermissions(docTypeId, user.Id.Value);
            if (perms == null)
            {
                return false;
            }

            return perms.AllowDocTypeAdmin ?? false;
        }

        /// <summary>
        /// A process can be deleted only if it has an id, no approval steps recorded against it,
        /// and no report templates using it. GetApprovalProcessCanDeleteReason repeats these checks
        /// in the same order, so any change here must be made there too.
        /// </summary>
        private bool CanDeleteApprovalProcess(ApprovalProcess process)
        {
            if (process == null || !process.Id.HasValue)
            {
                return false;
            }

            if (process.ApprovalProcessStepCollectionByApprovalProcessId.Count > 0)
            {
                return false;
            }

            var reportTemplates = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess(process.Id.Value);
            if (reportTemplates != null && reportTemplates.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the message for the first check that blocks deletion. An empty string means the
        /// process can be deleted, matching a true result from CanDeleteApprovalProcess.
        /// </summary>
        private string GetApprovalProcessCanDeleteReason(ApprovalProcess process)
        {
            if (process == null || !process.Id.HasValue)
            {
                return "Invalid approval process";
            }

            if (process.ApprovalProcessStepCollectionByApprovalProcessId.Count > 0)
            {
                return "Approval process is in use by documents";
            }

            var reportTemplates = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess(process.Id.Value);
            if (reportTemplates != null && reportTemplates.Count > 0)
            {
                return "Approval process is used by report templates";
            }

            return "";
        }

        /// <summary>
        /// Number of document types whose CatalogId matches the given catalog.
        /// </summary>
        private int GetDocTypeCount(Guid catalogId)
        {
            var docTypes = new DocTypeCollection();
            docTypes.LoadByCatalogId(catalogId);
            return docTypes.Count;
        }

        /// <summary>
        /// Counts document types per catalog for many catalogs at once. Empty GUIDs are removed and
        /// duplicates collapsed, so the result has an entry only for catalogs that have at least
        /// one document type.
        /// </summary>
        private Dictionary<Guid, int> GetDocTypeCounts(IEnumerable<Guid> catalogIds)
        {
            var result = new Dictionary<Guid, int>();
            if (catalogIds == null)
            {
                return result;
            }

            var uniqueCatalogIds = catalogIds
                .Where(id => id != Guid.Empty)
                .Distinct()
                .Select(id => id.ToString())
                .ToArray();

            if (uniqueCatalogIds.Length == 0)
            {
                return result;
            }

            // Ids are queried in IN-list batches of at most 1000. For example, 2500 catalog ids
            // run three queries covering 1000, 1000 and 500 ids.
            const int chunkSize = 1000;
            for (int index = 0; index < uniqueCatalogIds.Length; index += chunkSize)
            {
                var chunk = uniqueCatalogIds.Skip(index).Take(chunkSize).ToArray();
                var counts = new DocTypeCollection();
                // Only the CatalogId column is selected. Each returned row is one document type,
                // and the loop below tallies those rows per catalog.
                counts.Query
                    .Select(counts.Query.CatalogId)
                    .Where(counts.Query.CatalogId.In(chunk));
                counts.Query.Load();

                foreach (var count in counts.Cast<DocType>())
                {
                    if (count.CatalogId.HasValue)
                    {
                        int currentCount;
                        // A missing key leaves currentCount at 0, so the first row for a catalog
                        // stores 1.
                        result.TryGetValue(count.CatalogId.Value, out currentCount);
                        result[count.CatalogId.Value] = currentCount + 1;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counts a document type's non-line-item fields of every field type, leaving out fields
        /// whose names are in SpecialResultsFields.
        /// </summary>
        private int GetFieldCount(Guid docTypeId)
        {
            var fields = new DocTypeFieldCollection();
            fields.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);

            return fields.Cast<DocTypeField>()
                .Count(f => !DocTypeField.SpecialResultsFields.Contains(f.Name));
        }

        /// <summary>
        /// Adds up the document count of each document type in the catalog, which makes one count
        /// call per document type.
        /// </summary>
        private int GetDocumentCount(Guid catalogId)
        {
            DocTypeCollection docTypes = new DocTypeCollection();
            docTypes.Query.Where(docTypes.Query.CatalogId.Equal(catalogId));
            docTypes.Query.Load();
            int count = 0;
            foreach (DocType dt in docTypes)
            {
                count += dt.GetDocumentCountForDocType();
            }
            return count;
        }

        /// <summary>
        /// Returns 0 when the document type does not exist, instead of failing.
        /// </summary>
        private int GetDocTypeDocumentCount(Guid docTypeId)
        {
            var docType = new DocType();
            if (!docType.LoadByPrimaryKey(docTypeId)) return 0;
            return docType.GetDocumentCountForDocType();
        }

        private int GetPostScanDocumentCount(Guid catalogId)
        {
            return PostScanDocumentCollection.GetCountByCatalog(catalogId);
        }

        private static int GetDocTypePostScanDocumentCount(Guid docTypeId)
        {
            return PostScanDocumentCollection.GetCountByDocType(docTypeId);
        }

        /// <summary>
        /// The out parameters are always assigned. The reason stays empty and the dependency list
        /// stays empty unless the dependency check is reached. Checks run in order: administrator,
        /// documents, coding-queue items, other dependencies. The first failure sets the reason and
        /// returns false.
        /// </summary>
        private bool CanDeleteCatalog(Catalog catalog, User user, bool isAdmin, out string canDeleteReason, out List<CatalogDeletionDependencyResponse> deletionDependencies)
        {
            canDeleteReason = "";
            deletionDependencies = new List<CatalogDeletionDependencyResponse>();

            if (!isAdmin)
            {
                canDeleteReason = "Only administrators can delete catalogs";
                return false;
            }

            var documentCount = GetDocumentCount(catalog.Id.Value);
            if (documentCount > 0)
            {
                // For example, a catalog holding 3 documents yields "Catalog contains 3
                // document(s). Remove all documents before deleting."
                canDeleteReason = string.Format("Catalog contains {0} document(s). Remove all documents before deleting.", documentCount);
                return false;
            }

            var queueCount = GetPostScanDocumentCount(catalog.Id.Value);
            if (queueCount > 0)
            {
                canDeleteReason = string.Format("Catalog contains {0} coding-queue item(s). Commit, move, or delete those items before deleting.", queueCount);
                return false;
            }

            // The dependency list is returned to the caller as well, so it can show what blocks
            // deletion along with the combined reason text.
            deletionDependencies = GetCatalogDeletionDependencies(catalog);
            if (deletionDependencies.Count > 0)
            {
                canDeleteReason = BuildCatalogDependencyReason(deletionDependencies);
                return false;
            }

            return true;
        }

        #endregion
    }
}
