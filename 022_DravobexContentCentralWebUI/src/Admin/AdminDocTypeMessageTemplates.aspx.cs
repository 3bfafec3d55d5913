/*
 * Sets up the message template list control for the selected document type. During OnInit it
 * passes the document type id, switches the control to document type mode, and gives it the
 * addresses of the details, duplicate and delete pages and of the page to go back to. With
 * workflow=1 the back target is the workflow page; otherwise it is the document type list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMessageTemplates : DocTypeAdminForAnyCatalogBasePage
    {
        public string RedirectLocation = "~/Admin/Catalogs/AdminDocTypes.aspx";

        #region Overrides
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Redirect ends the response, so the control is never set up without a document type.
            if (_editDocTypeId == Guid.Empty) {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }

            wucMessageTemplates1._editDocTypeId = this._editDocTypeId;
            wucMessageTemplates1.IsDocType = true;

            // Only the exact value "1" selects the workflow page as the back target.
            if (Request.QueryString["workflow"] != null
                && Request.QueryString["workflow"] == "1") {
                wucMessageTemplates1.RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";
            } else {
                wucMessageTemplates1.RedirectLocation = this.RedirectLocation;
            }
            wucMessageTemplates1.DetailsLocation = "~/Admin/Catalogs/AdminDocTypeMessageTemplateDetails.aspx";
            wucMessageTemplates1.DuplicateLocation = "~/Admin/Catalogs/AdminDuplicateDocTypeMessageTemplate.aspx";
            wucMessageTemplates1.DeleteLocation = "~/Admin/Catalogs/AdminDeleteDocTypeMessageTemplate.aspx";
        }
        #endregion
        #region Utility Routines
        override public void RemoveSessionParms() {
        }
        #endregion
    }
}
