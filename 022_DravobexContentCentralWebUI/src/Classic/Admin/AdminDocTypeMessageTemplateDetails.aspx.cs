/*
 * Shows the message template editor control for one doc type's template, creating a new template
 * when no "id" is in the query string and loading the given one otherwise. OnInit redirects to the
 * doc type list when no doc type is selected. OnLoad then passes the template, the doc type id,
 * doc type mode and the return address to wucMessageTemplateDetails1.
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
    public class AdminDocTypeMessageTemplateDetails : WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplateDetails wucMessageTemplateDetails1;

        private MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// The return address is passed to the control and is also used here when the template
        /// cannot be loaded.
        /// </summary>
        private string RedirectLocation = "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // With workflow=1 the return address keeps that flag, so the template list opens in
            // workflow mode again.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                RedirectLocation += "?workflow=1";
            }

            // Without an id a new template is started and tied to the selected doc type, and the
            // control is told it is new.
            if (Request.QueryString["id"] == null)
            {
                Template.AddNew();
                Template.DocTypeId = _editDocTypeId;
                wucMessageTemplateDetails1.IsNew = true;
            }
            else
            {
                // A malformed id makes the Guid constructor throw a FormatException. An id that
                // parses but matches no template redirects back to the list, and the redirect ends
                // the response.
                if (!Template.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    Response.Redirect(RedirectLocation);
                }
            }
            wucMessageTemplateDetails1.Template = Template;
            wucMessageTemplateDetails1.IsDocType = true;
            wucMessageTemplateDetails1.RedirectLocation = RedirectLocation;

            // The control also receives the doc type id directly, alongside the template.
            wucMessageTemplateDetails1._editDocTypeId = _editDocTypeId;
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
