/*
 * Line items view that exposes the doc type list's client id and takes a row template id suffix
 * placeholder.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls {
	public interface LineItemsView_I : IUserControlViewBase {
		string IdOfDocTypeListControl { get; }
		string NewSingleLineItemRowTemplateIdSuffixPlaceholder { set; }
	}
}
