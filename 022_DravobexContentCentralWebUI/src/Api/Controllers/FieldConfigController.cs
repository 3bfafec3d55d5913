/*
 * Carries a doc type's field selection: a response with available and selected fields as Id/Name
 * pairs, and an update request that sends back only field ids. The request holds no other
 * ordering, so the sequence of FieldIds is its only order information.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class FieldConfigResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogName { get; set; }
        public List<FieldConfigItemResponse> AvailableFields { get; set; }
        public List<FieldConfigItemResponse> SelectedFields { get; set; }
    }

    public class FieldConfigItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class UpdateFieldConfigRequest
    {
        public List<string> FieldIds { get; set; }
    }
}
