/*
 * Power search page that adds catalog checkboxes with hidden names and initial doc type, index
 * field and script content. FullText is read-write.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.NewSearch {
	public interface PowerSearchView_I : IViewBase {
		void AddCatalogCheckBox(string id, string catalogName, bool isSelected);
		void AddCatalogNameHidden(string id, string catalogName);
        void AddInitialDocTypeContent(string content);
        void AddInitialIndexFieldContent(string content);
        void AddInitialScriptContent(string content);

        string FullText { get; set; }
    }
}
