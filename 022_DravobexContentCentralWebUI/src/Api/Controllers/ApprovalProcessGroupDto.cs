/*
 * Nested shapes describing the approval processes for one doc type. The response holds a list of
 * groups, each group holds a list of options, and an option can carry a list of users to choose
 * from.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class ApprovalProcessGroupDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<ApprovalProcessOptionDto> Options { get; set; }
    }

    public class ApprovalProcessOptionDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Paired with SingleUserOptions; a default-constructed option has this false and that list
        /// null.
        /// </summary>
        public bool RequiresSingleUserSelection { get; set; }
        public List<ApprovalProcessUserDto> SingleUserOptions { get; set; }
    }

    public class ApprovalProcessUserDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class GetApprovalProcessGroupsResponse
    {
        public string DocTypeId { get; set; }
        public List<ApprovalProcessGroupDto> Groups { get; set; }
    }
}
