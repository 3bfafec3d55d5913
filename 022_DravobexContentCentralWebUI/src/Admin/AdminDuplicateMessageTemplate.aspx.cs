/*
 * Shows one message template, chosen by the id in the query string, and on confirm saves a copy
 * under the same doc type. OnInit first works out RedirectLocation from the workflow query flag
 * and only then loads the template. This way every later redirect, including the one for a missing
 * template, returns to the right list. OnLoad fills the labels on every request, and the postback
 * click handlers that run after it all call the empty RemoveSessionParms and redirect to
 * RedirectLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDuplicateMessageTemplate : AdminBasePage
    {
        BusinessObjects.MessageTemplate Template = new BusinessObjects.MessageTemplate();
        /// <summary>
        /// ASP.NET creates a new page instance for each request, which resets this value, so the
        /// workflow suffix is added at most once.
        /// </summary>
        public string RedirectLocation = "~/Admin/AdminMessageTemplates.aspx";

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = BusinessObjects.AdminPermission.PermissionType.MessageTemplates;


            base.OnInit(e);

            // If we're editing a doc type workflow message template, set the correct redirect destinations.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                // Only the exact value "1" switches lists. For example, ?workflow=1 turns the
                // target into ~/Admin/AdminMessageTemplates.aspx?workflow=1, while ?workflow=0 or
                // no flag keeps the plain list.
                RedirectLocation = RedirectLocation += "?workflow=1";
            }

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the message template table, then send back to the default page
            var messageTemplateId = Request.QueryString["id"];
            if (messageTemplateId == null ||
                !Template.LoadByPrimaryKey(new Guid(messageTemplateId)))
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }

            // We're Good!
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelTemplateType.Text = Template.Type;
            labelVisibility.Text = Template.Visibility;
            labelTemplateName.Text = Template.Name;
            if (string.IsNullOrEmpty(Template.Description))
                trDescription.Visible = false;
            else
                labelTemplateDescription.Text = Template.Description;
            // With no DocTypeId, both the catalog and the doc type labels show the localized SR_NA
            // text.
            if (Template.DocTypeId != null)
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
            var replaceGuids = new Dictionary<Guid, Guid>();
            BusinessObjects.MessageTemplate.CreateNewFromExisting(Template, Template.DocTypeId, ref replaceGuids, true);
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
