/*
 * Hosts the message template details control for a document type. The page requires a selected
 * document type, then either starts a new template tied to it or loads the one named by the id
 * query string. It passes the template, the document type id and the return location to the
 * control. A workflow=1 query value adds the same flag to the return address.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMessageTemplateDetails : DocTypeAdminForAnyCatalogBasePage
    {
        MessageTemplate Template = new MessageTemplate();
        string RedirectLocation = "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

        #region Overrides
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Redirect ends the response, so no template is set up without a document type.
            if (_editDocTypeId == Guid.Empty) {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }

        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // With workflow=1 the return address becomes
            // "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx?workflow=1".
            if (Request.QueryString["workflow"] != null
                && Request.QueryString["workflow"] == "1") {
                RedirectLocation += "?workflow=1";
            }
            // No id means a new template for the current document type, and the control is told it
            // is new.
            if (Request.QueryString["id"] == null) {
                Template.AddNew();
                Template.DocTypeId = _editDocTypeId;
                wucMessageTemplateDetails1.IsNew = true;
            } else {
                // An id that loads no template sends the user back to the list. A string that is
                // not a valid Guid makes new Guid throw a FormatException before any load.
                if (!Template.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))) {
                    RemoveSessionParms();
                    Response.Redirect(RedirectLocation);
                }
            }

            // These values are assigned in OnLoad on every request, postbacks included, after
            // base.OnLoad.
            wucMessageTemplateDetails1.Template = Template;
            wucMessageTemplateDetails1.IsDocType = true;
            wucMessageTemplateDetails1.RedirectLocation = RedirectLocation;
            wucMessageTemplateDetails1._editDocTypeId = this._editDocTypeId;
        }
        #endregion
        #region Utility Routines
        override public void RemoveSessionParms() {
        }
        #endregion
    }
}
