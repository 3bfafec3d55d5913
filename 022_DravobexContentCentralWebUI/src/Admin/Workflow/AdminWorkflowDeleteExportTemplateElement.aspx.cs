/*
 * Shows a confirmation page for deleting one element of an export data template, picked by the
 * "id" query string value. OnInit loads the element and then its parent template, so both are
 * ready when OnLoad fills the labels and when the click handlers run. Confirming deletes the
 * element, renumbers the template's remaining elements and returns to the template list, while
 * cancel and back only return to that list.
 */
using System;
using System.Web.UI;
using System.Web;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
    public class AdminWorkflowDeleteExportTemplateElement : AdminBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelExportDataTemplateName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trElementDescription;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelElementDescription;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelContent;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Created fresh for each request and filled in OnInit, then shared by OnLoad and the
        /// confirm handler.
        /// </summary>
        ExportDataElement editElement = new ExportDataElement();
        ExportDataTemplate template = new ExportDataTemplate();

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit is called, so the value is already set while the base
            // page initializes.
            PagePermissionType = PermissionType.ExportDataTemplates;

            base.OnInit(e);

            // A missing id or an element that fails to load sends the user back to the list;
            // Response.Redirect(string) ends the response, so the template load below runs only
            // for a loaded element, and an id that is not a valid Guid makes the Guid constructor
            // throw instead.
            if ((Request.QueryString["id"] == null) ||
                (!editElement.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }
            template.LoadByPrimaryKey(editElement.ExportDataTemplateId.Value);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            labelExportDataTemplateName.Text = template.Name;

            if ((editElement.Description != null) &&
                (editElement.Description.Length > 0))
            {
                labelElementDescription.Text = editElement.Description;
            }
            else
            {
                trElementDescription.Visible = false;
            }

            // An element bound to a document type field shows that field's name, such as
            // Field(Title); otherwise its literal text is shown in quotes, such as "abc".
            if (editElement.DocTypeFieldId != null)
            {
                Dravobex.ContentCentral.BusinessObjects.DocTypeField field = new DocTypeField();
                field.LoadByPrimaryKey(editElement.DocTypeFieldId.Value);

                labelContent.Text = "Field(" + field.Name + ")";
            }
            else
            {
                labelContent.Text = "\"" + editElement.Text + "\"";
            }
        }
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            editElement.MarkAsDeleted();
            editElement.Save();

            //	Reset Element Positions...
            ExportDataElementCollection eCollection = new ExportDataElementCollection();
            // Sequences are rewritten from 1 in the order the collection returns the elements, so
            // three remaining elements get 1, 2 and 3 whatever gaps the deletion left.
            int i = 0;
            if (eCollection.LoadByTemplateId(template.Id.Value))
            {
                foreach(ExportDataElement e1 in eCollection)
                {
                    i++;
                    e1.Sequence = i;
                }
                eCollection.Save();
            }

            RemoveSessionParms();
            Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }
        #region Session Management Code

        /// <summary>
        /// Empty here, so every call to it before a redirect does nothing on this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
