/*
 * Remove-folder prompt that takes the item name and extra form data sent on confirm.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface RemoveFolderView_I : IUserControlViewBase
    {
        string ItemName { set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
