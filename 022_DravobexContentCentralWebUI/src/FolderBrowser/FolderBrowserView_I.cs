/*
 * Folder browser page that toggles the add button and takes drag-and-drop settings script.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser {
	public interface FolderBrowserView_I : IViewBase {
		bool ContentAddButtonIsVisible { set; }
		string DragAndDropSettingsJavaScript { set; }
	}
}
