/*
 * Defines the data shapes for reading and updating per-field edit permissions: a response carries
 * each field's id, name and edit flag, and an update request carries a list of id and flag pairs.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using System.Web.Http;
using System.Web;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class MemberFieldPermissionResponse
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public bool AllowEdit { get; set; }
    }

    public class UpdateFieldPermissionsRequest
    {
        /// <summary>
        /// Each item pairs a field id with whether editing is allowed; the list can be null when a
        /// request body omits it.
        /// </summary>
        public List<FieldPermissionItem> Permissions { get; set; }
    }

    public class FieldPermissionItem
    {
        public string FieldId { get; set; }
        public bool AllowEdit { get; set; }
    }
}
