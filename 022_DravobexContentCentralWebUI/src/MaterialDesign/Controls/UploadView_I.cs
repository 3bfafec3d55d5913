/*
 * Upload view that takes drag-and-drop attributes and parameters as strings.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public interface UploadView_I : IUserControlViewBase
    {
        string DragAndDropAttributes { set; }
        string DragAndDropParameters { set; }
    }
}
