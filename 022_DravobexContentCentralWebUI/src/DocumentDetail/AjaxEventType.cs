/*
 * Names the document detail page's asynchronous event kinds; implicit values run 0 to 11 in
 * declaration order.
 */
namespace Dravobex.ContentCentral.WebUI.DocumentDetail {
	public enum AjaxEventType {
		reset,
		pdfstream,
		docload,
		lookup,
		catalogchange,
		doctypechange,
		apgchange,
		fieldvaluechange,
		update,
		commit,
		loadlineitems,
		predict
	}
}
