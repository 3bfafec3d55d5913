/*
 * Request and response shapes for capture forms: a form list entry, the loaded form content,
 * starting a form session, previewing, and submitting. The session request and the submit request
 * carry the same pair of dictionaries: field selections keyed by string and plain field values
 * keyed by string. Both the session response and the submit response can return a QCardBarcode and
 * a map of updated auto-increment values.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CaptureFormDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DocTypeId { get; set; }
        public bool IsLegacy { get; set; }
    }

    public class CaptureFormContentDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FormUrl { get; set; }
        public string DocTypeId { get; set; }
        public bool IsLegacy { get; set; }
        public string DownloadUrl { get; set; }
    }

    public class CaptureFormSessionRequest
    {
        /// <summary>
        /// System.Collections.Generic is written out in full because this file has no using
        /// directives. Helpers resolves through the enclosing namespace to
        /// Dravobex.ContentCentral.WebUI.Api.Helpers.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Helpers.FieldSelectionMutationRequest> FieldSelections { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Fields { get; set; }
    }

    public class CaptureFormSessionResponse
    {
        public string SessionId { get; set; }
        public string FormUrl { get; set; }
        public string DownloadUrl { get; set; }
        public string QCardBarcode { get; set; }
        /// <summary>
        /// A reference-type property, so it is null whenever it is not set or is absent from the
        /// JSON.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> UpdatedAutoIncrementValues { get; set; }
    }

    public class CaptureFormPreviewResponse
    {
        public string FormUrl { get; set; }
    }

    public class SubmitCaptureFormRequest
    {
        public System.Collections.Generic.Dictionary<string, Helpers.FieldSelectionMutationRequest> FieldSelections { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Fields { get; set; }
    }

    public class SubmitCaptureFormResponse
    {
        /// <summary>
        /// Success defaults to false, so a response built without setting it reports failure.
        /// </summary>
        public bool Success { get; set; }
        public string QCardBarcode { get; set; }
        public string Message { get; set; }
        public System.Collections.Generic.Dictionary<string, string> UpdatedAutoIncrementValues { get; set; }
    }
}
