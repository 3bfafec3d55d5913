/*
 * Confirms and creates a copy of one message template named by the id query-string value. OnInit
 * sets the return address, adding workflow=1 when requested, and loads the template before OnLoad
 * and the click handlers use it. OnLoad fills read-only labels, confirming copies the template,
 * and every button then returns to the template list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDuplicateMessageTemplate : WebUI.Admin.AdminBasePage
    {
        MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// Every redirect uses this value, so OnInit adjusts it before its own first redirect.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/AdminMessageTemplates.aspx";

        protected override void OnInit(EventArgs e)
        {
            base.PagePermissionType = AdminPermission.PermissionType.MessageTemplates;

            base.OnInit(e);
            if (Request.QueryString["workflow"] != null &&
                Request.QueryString["workflow"] == "1")
            {
                RedirectLocation += "?workflow=1";
            }

            // load appropriate template
            string id = Request.QueryString["id"];
            // The template is loaded in OnInit, so it is ready for OnLoad and the click handlers;
            // a missing or unknown id redirects, keeping any workflow suffix.
            if (id == null ||
                !Template.LoadByPrimaryKey(new Guid(id)))
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelTemplateType.Text = Template.Type;
            labelVisibility.Text = Template.Visibility;
            labelTemplateName.Text = Template.Name;
            // An empty or null description hides the whole table row instead of showing a blank
            // label.
            if (string.IsNullOrEmpty(Template.Description))
            {
                trDescription.Visible = false;
            }
            else
            {
                labelTemplateDescription.Text = Template.Description;
            }

            // A template without a document type shows the localized not-applicable text for both
            // the catalog and the document type.
            if (Template.DocTypeId.HasValue)
            {
                labelCatalogName.Text = Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Template.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelCatalogName.Text = base.GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = base.GetLocalResourceObject("SR_NA").ToString();
            }
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Starts empty and is passed by reference; this page does not read it afterwards.
            Dictionary<Guid, Guid> namesToGuids = new Dictionary<Guid, Guid>();

            // The copy keeps the original template's document type.
            MessageTemplate.CreateNewFromExisting(Template, Template.DocTypeId, ref namesToGuids, true);

            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
		}

        public override void RemoveSessionParms() { }
    }
}
