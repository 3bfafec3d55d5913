/*
 * Shows the message template list control for the selected doc type and configures it in OnInit.
 * It passes the doc type id, doc type mode, classic interface mode and the pages used to view,
 * duplicate and delete a template. The back address depends on whether the page was opened from
 * the workflow screen.
 */
#region "Using"
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
#endregion

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDocTypeMessageTemplates : WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplates wucMessageTemplates1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                // RedirectLocation is a field initialised at construction, so it already holds the
                // doc type list address here; the redirect ends the response.
                Response.Redirect(RedirectLocation);
            }

            wucMessageTemplates1._editDocTypeId = _editDocTypeId;
            wucMessageTemplates1.IsDocType = true;

            // With workflow=1 the control's back address is the doc type workflow page; otherwise
            // it is the doc type list.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                wucMessageTemplates1.RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";
            }
            else
            {
                wucMessageTemplates1.RedirectLocation = this.RedirectLocation;
            }
            wucMessageTemplates1.IsClassicInterface = true;
            wucMessageTemplates1.DetailsLocation = "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplateDetails.aspx";
            wucMessageTemplates1.DuplicateLocation = "~/Classic/Admin/Catalogs/AdminDuplicateDocTypeMessageTemplate.aspx";
            wucMessageTemplates1.DeleteLocation = "~/Classic/Admin/Catalogs/AdminDeleteDocTypeMessageTemplate.aspx";
        }

        /// <summary>
        /// Used both for the redirect when no doc type is selected and as the control's default
        /// back address.
        /// </summary>
        public String RedirectLocation = "~/Classic/Admin/Catalogs/AdminDocTypes.aspx";

        #region "Misc"
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
