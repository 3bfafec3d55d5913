/*
 * Hosts the Edit Properties action as a user control whose only job is to pass the selected
 * content on to the document detail page. OnLoad builds an EditPropertiesPresenter from the query
 * string. That presenter calls back into RedirectToDocumentDetail, which writes a client-side
 * redirect script into a placeholder.
 */
using System;

using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class EditProperties : WebUI.Base.UserControlViewBase, EditPropertiesView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The presenter does its work inside its constructor, so creating it here is what
            // triggers the redirect on a normal load.
            this._presenter = new EditPropertiesPresenter(this, this.Request.QueryString);
        }

        #region EditPropertiesView_I Implementation

        #region Public Methods
        public void RedirectToDocumentDetail(Guid firstContentItemId, Guid? firstDocumentId, bool isMulti)
        {
            // The base query string carries the content location, the first item and whether
            // several items were selected.
            string queryString = KeyValueUtility.GetQueryStringForContentLocationAndContentItem(this.ContentLocation, firstContentItemId, isMulti);

            if (firstDocumentId.HasValue)
            {
                // Card data for the first document is appended only when the presenter found a
                // document id for it.
                queryString += "&" + ContentItemHelper.GetCardObjectFormDataforContentItemIdAndDocumentId(firstContentItemId, firstDocumentId.Value);
            }

            if (!String.IsNullOrEmpty(this.ReasonForAccess))
            {
                queryString += "&" + KeyValueUtility.GetFormDataForReasonForAccess(this.ReasonForAccess);
            }

            // The redirect runs as a client-side script rather than a server redirect. It points
            // at DocumentDetail.aspx with the query string built above.
            this.redirectScriptPlaceHolder.Controls.Add(
                ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptAsControl(
                    ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetRedirectFunctionString(
                        "~/DocumentDetail/DocumentDetail.aspx" + queryString, true, false
                   )
                )
            );
        }
        #endregion Public Methods

        #endregion EditPropertiesView_I Implementation
    }
}
