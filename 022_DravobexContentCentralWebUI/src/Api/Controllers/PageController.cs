/*
 * Defines the request and response shapes for approval process groups. A group belongs to a
 * document type and catalog, carries behaviour flags, and lists its member processes. The detail
 * response also lists the processes that could be offered for it. The create and update requests
 * share the same fields. Their flags are nullable, so a request can leave a flag unset rather than
 * sending false.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using System.Web.Http;
using System.Web.WebSockets;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class ApprovalProcessGroupDetailResponse
    {
        public string Id { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool AssignToDocument { get; set; }
        public bool EnableAutoStartOnCapture { get; set; }
        public bool EnableAutoStartOnUpdate { get; set; }
        public bool RequireAssignment { get; set; }
        public bool HideAfterRelatedAssignment { get; set; }
        /// <summary>
        /// Processes already in the group; each entry has its own Id alongside the
        /// ApprovalProcessId it refers to.
        /// </summary>
        public List<ApprovalProcessGroupMemberItemResponse> Members { get; set; }
        /// <summary>
        /// Candidate processes, identified only by the process Id, with no separate membership Id.
        /// </summary>
        public List<AvailableProcessItemResponse> AvailableProcesses { get; set; }
    }

    /// <summary>
    /// Links one approval process to the group, with the Enabled and EnableDeadlines values copied
    /// alongside for display.
    /// </summary>
    public class ApprovalProcessGroupMemberItemResponse
    {
        public string Id { get; set; }
        public string ApprovalProcessId { get; set; }
        public string ProcessName { get; set; }
        public bool Enabled { get; set; }
        public bool EnableDeadlines { get; set; }
    }

    public class AvailableProcessItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool EnableDeadlines { get; set; }
    }

    public class CreateApprovalProcessGroupRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A null flag means the JSON omitted the property, which is distinct from an explicit
        /// false.
        /// </summary>
        public bool? AssignToDocument { get; set; }
        public bool? EnableAutoStartOnCapture { get; set; }
        public bool? EnableAutoStartOnUpdate { get; set; }
        public bool? RequireAssignment { get; set; }
        public bool? HideAfterRelatedAssignment { get; set; }
        /// <summary>
        /// Process ids to place in the group; null when the body has no ProcessIds property.
        /// </summary>
        public List<string> ProcessIds { get; set; }
    }

    /// <summary>
    /// Has the same fields as the create request, so callers can send either shape for a group.
    /// </summary>
    public class UpdateApprovalProcessGroupRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? AssignToDocument { get; set; }
        public bool? EnableAutoStartOnCapture { get; set; }
        public bool? EnableAutoStartOnUpdate { get; set; }
        public bool? RequireAssignment { get; set; }
        public bool? HideAfterRelatedAssignment { get; set; }
        public List<string> ProcessIds { get; set; }
    }
}
