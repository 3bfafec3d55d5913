/*
 * Plain data shapes for a direct scan capture call: the request carries the mode, document type,
 * destination, target document, page placement and maps of fields, field selections and approval
 * processes keyed by string.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
public class DirectScanCaptureRequest {
	public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
	public string Mode { get; set; }
	public string CodingTime { get; set; }
	public string DocTypeId { get; set; }
	public string Destination { get; set; }
	public string DocumentId { get; set; }
	public bool InsertAtBeginning { get; set; }
	public int FixedPageCount { get; set; }
	public bool PerformLookupAtCapture { get; set; }
	public Dictionary<string, string> Fields { get; set; }
	public Dictionary<string, string> ApprovalProcesses { get; set; }
	public Dictionary<string, string> ApprovalProcessUsers { get; set; }
}

/// <summary>
/// Reply to a capture: whether it succeeded, how many images were captured and a message.
/// </summary>
public class DirectScanCaptureResponse {
	public bool Success { get; set; }
	public int ImagesCaptured { get; set; }
	public string Message { get; set; }
}

}
