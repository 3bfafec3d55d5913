/*
 * Add or edit folder dialog: IsEditing picks the mode, FolderName is read-write, and extra form
 * data goes with confirm.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface AddEditFolderView_I : IUserControlViewBase
    {
        string EmitScriptInsteadOfRendering { set; }
        bool IsEditing { set; }
        string FolderName { get; set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
