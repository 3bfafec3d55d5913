/*
 * Shapes for listing system fields and for saving which fields are enabled and in what order.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class SystemFieldListResponse
    {
        public List<SystemFieldListItemResponse> Fields { get; set; }
        public int TotalCount { get; set; }
    }

    public class SystemFieldListItemResponse
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string FieldType { get; set; }
        public string DisplayName { get; set; }
        public bool AllowUserAccess { get; set; }
        public int FieldOrder { get; set; }
        public bool IsAdminOnly { get; set; }
    }

    /// <summary>
    /// Fields are named by FieldType rather than by the Id or Key that list items carry, and each
    /// has an explicit Order. Nothing here rejects duplicate types or duplicate orders.
    /// </summary>
    public class UpdateSystemFieldsRequest
    {
        public List<EnabledSystemFieldRequest> EnabledFields { get; set; }
    }

    public class EnabledSystemFieldRequest
    {
        public string FieldType { get; set; }
        public int Order { get; set; }
    }
}
