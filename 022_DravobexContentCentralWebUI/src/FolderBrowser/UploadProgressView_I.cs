/*
 * Upload progress view that takes the names of the drag-and-drop script object and progress
 * element.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface UploadProgressView_I : IUserControlViewBase
    {
		string FolderBrowserDragAndDropObjectName { set; }
		string FolderBrowserDragAndDropProgressElementName { set; }
    }
}
