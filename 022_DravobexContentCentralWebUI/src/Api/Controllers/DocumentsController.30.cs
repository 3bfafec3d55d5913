/*
 * The DocumentsController declaration here has an empty body. The usable type is
 * UpdateFieldsRequest, which carries field selections, field values and an expected version
 * string.
 */
using static Dravobex.ContentCentral.BusinessObjects.DocumentTransferJobs;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
    }

    public class UpdateFieldsRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        public string ExpectedVersion { get; set; }
    }
}
