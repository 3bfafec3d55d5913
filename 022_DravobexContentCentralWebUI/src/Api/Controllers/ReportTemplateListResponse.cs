/*
 * Envelope holding a list of report template items under Templates.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class ReportTemplateListResponse
    {
        public List<ReportTemplateListItemResponse> Templates { get; set; }
    }
}
