/*
 * Names the capture page's asynchronous event kinds; implicit values run 0 to 12 in declaration
 * order, so inserting a member renumbers those after it.
 */
namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public enum AjaxEventType {
		codingtimechange,
		lookup,
		catalogchange,
		doctypechange,
		formchange,
		packettemplatechange,
		apgchange,
		fieldvaluechange,
		reset,
		submit,
		preview,
		download,
		loadlineitems
	}
}
