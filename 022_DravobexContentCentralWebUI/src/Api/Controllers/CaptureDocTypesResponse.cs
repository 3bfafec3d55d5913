/*
 * Capture doc type list with a default doc type id and a flag reporting that some types were
 * hidden because of required fields.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CaptureDocTypesResponse
    {
        public List<CaptureDocTypeDto> DocTypes { get; set; }
        public string DefaultDocTypeId { get; set; }
        public bool SomeDocTypesHiddenDueToRequiredFields { get; set; }
    }
}
