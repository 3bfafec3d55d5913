/*
 * Confirmation page that duplicates one message template. OnInit builds the return address,
 * keeping workflow=1, and loads the template from the id query string. It redirects away when the
 * id is missing, the template is not found, or no doc type is being edited. OnLoad shows the
 * template's details. Confirm creates the copy through MessageTemplate.CreateNewFromExisting;
 * Cancel and Back return without copying.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDuplicateDocTypeMessageTemplate : DocTypeAdminForAnyCatalogBasePage
    {
        //=============================================================================
        public string RedirectLocation = "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

        //=============================================================================
        private MessageTemplate Template = new MessageTemplate();
        //=============================================================================
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The workflow flag is passed on to the list page so that every redirect below returns
            // to the same view.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                RedirectLocation += "?workflow=1";
            }
            string id = Request.QueryString["id"];
            // A null id or an unknown key redirects, and Response.Redirect ends the request. A
            // malformed id makes new Guid throw a FormatException instead.
            if (id == null || !Template.LoadByPrimaryKey(new Guid(id)))
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }

            // Template must have a doc type
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }
        //=============================================================================
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelTemplateType.Text = Template.Type;
            labelTemplateName.Text = Template.Name;

            if (string.IsNullOrEmpty(Template.Description))
            {
                trDescription.Visible = false;
            }
            else
            {
                labelTemplateDescription.Text = Template.Description;
            }

            // A template without a DocTypeId shows the localized SR_NA text for both the catalog
            // and the doc type.
            if (Template.DocTypeId.HasValue)
            {
                labelCatalogName.Text = Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Template.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            Dictionary<Guid, Guid> OldToNewIds = new Dictionary<Guid, Guid>();
            // The copy gets the same DocTypeId as the source. OldToNewIds starts empty and is
            // passed by ref, but it is not read after the call.
            MessageTemplate dup = MessageTemplate.CreateNewFromExisting(this.Template, this.Template.DocTypeId, ref OldToNewIds,true);
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // No copy is made on Cancel or Back; they only return to the template list.
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        //=============================================================================
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        //=============================================================================
        public override void RemoveSessionParms()
        {
        }
        //=============================================================================
    }
}
