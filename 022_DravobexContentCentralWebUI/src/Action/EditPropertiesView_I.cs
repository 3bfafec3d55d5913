/*
 * View contract whose one method redirects to document detail for the first content item and an
 * optional first document, passing the isMulti flag.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface EditPropertiesView_I : WebUI.Base.IUserControlViewBase
    {
        // Methods

        void RedirectToDocumentDetail(Guid firstContentItemId, Guid? firstDocumentId, bool isMulti);
    }
}
