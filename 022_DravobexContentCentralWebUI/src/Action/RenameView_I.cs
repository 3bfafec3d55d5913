/*
 * Rename view holding the original and new document names, each readable and writable by the
 * presenter.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface RenameView_I : WebUI.Base.IUserControlViewBase
    {

        // Data-in

        string OriginalDocumentName { get; set; }

        // Data-out

        string NewDocumentName { get; set; }
    }
}
