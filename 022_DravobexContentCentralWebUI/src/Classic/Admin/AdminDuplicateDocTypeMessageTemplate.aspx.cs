/*
 * Shows a message template, chosen by the "id" query-string value, with its type, name,
 * description, catalog and document type, and on confirmation creates a copy of it. OnInit builds
 * the return address and loads the template, sending the user back when the id is missing or
 * unknown or when no document type is being edited. OnLoad fills the labels, and every button
 * redirects to RedirectLocation.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using System.Collections.Generic;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    public class AdminDuplicateDocTypeMessageTemplate : DocTypeAdminForAnyCatalogBasePage {

        private MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// Target of every redirect on this page; OnInit appends "?workflow=1" when the request
        /// carried workflow=1, so that flag is passed back to the template list.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label labelTemplateName;
        protected HtmlTableRow trDescription;
        protected Label Label7;
        protected Label labelTemplateDescription;
        protected Label Label1;
        protected Label labelTemplateType;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1") {
                RedirectLocation += "?workflow=1";
            }

            string templateId = Request.QueryString["id"];

            // A well-formed id that matches no template makes LoadByPrimaryKey return false and
            // redirects; a value that is not a GUID string makes new Guid throw FormatException.
            if (templateId == null || !Template.LoadByPrimaryKey(new Guid(templateId))) {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }

            // Checked after the template load, so even a valid template redirects when the base
            // page holds no document type to edit.
            if (_editDocTypeId == Guid.Empty) {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            labelTemplateType.Text = Template.Type;
            labelTemplateName.Text = Template.Name;

            // A null or empty description hides its whole table row instead of showing a blank
            // label.
            if (string.IsNullOrEmpty(Template.Description)) {
                trDescription.Visible = false;
            }
            else {
                labelTemplateDescription.Text = Template.Description;
            }

            // A template with no document type shows the localized "SR_NA" resource string for
            // both the catalog and the document type.
            if (Template.DocTypeId.HasValue) {
                labelCatalogName.Text = Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Template.UpToDocTypeByDocTypeId.Name;
            }
            else {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e) {
            Dictionary<Guid, Guid> idRemappings = new Dictionary<Guid, Guid>();

            // Passes the nullable DocTypeId as it is, so a template with no document type can be
            // copied as well; the remapping dictionary starts empty for each copy.
            MessageTemplate.CreateNewFromExisting(Template, Template.DocTypeId, ref idRemappings, true);

            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        public override void RemoveSessionParms() {
            
        }
    }
}
