/*
 * View contract with one method that redirects to the folder of a document given by its id.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface GoToFolderView_I : WebUI.Base.IUserControlViewBase
    {
        // Methods

        void RedirectToFolder(Guid documentId);
    }
}
