/*
 * Confirms and deletes one element of an export data template. OnInit loads the element named by
 * the id query value, then its owning template, and returns to the export templates list when the
 * id is absent or does not load. OnLoad shows the template name, the element's description and its
 * content. Confirming deletes the element and renumbers the template's remaining elements. Every
 * button ends with RemoveSessionParms and a redirect to the templates list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

using WindowInterfaces = global::Infragistics.Web.UI.WindowInterfaces;
using BrowserInterfaces= global::Infragistics.Web.UI.BrowserInterfaces;
using EditorInterfaces = global::Infragistics.Web.UI.EditorInterfaces;
using ListControlsInterfaces = global::Infragistics.Web.UI.ListControlsInterfaces;
using LevInterfaces = global::Infragistics.Web.UI.LayoutControlsInterfaces;
using NavigationInterfaces = global::Infragistics.Web.UI.NavigationControlsInterfaces;
using GridInterfaces = global::Infragistics.Web.UI.GridControlsInterfaces;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow
{
    public class AdminWorkflowDeleteExportTemplateElement : AdminBasePage
    {
        #region Controls
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label Label1;
        protected Label labelExportDataTemplateName;
        protected HtmlTableRow trElementDescription;
        protected Label Label7;
        protected Label labelElementDescription;
        protected Label Label8;
        protected Label labelContent;
        protected Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        #endregion

        /// <summary>
        /// Loaded in OnInit from the id query value, then read by OnLoad and the confirm handler in
        /// the same request.
        /// </summary>
        private ExportDataElement editElement = new ExportDataElement();
        /// <summary>
        /// The element's owning template, loaded from the element's ExportDataTemplateId; its Id
        /// drives the renumbering after a delete.
        /// </summary>
        private ExportDataTemplate template = new ExportDataTemplate();

        #region Page Events
        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
            base.OnInit(e);

            // Response.Redirect with only a URL ends the response, so the template load below runs
            // only when an element was found.
            if (Request.QueryString["id"] == null || !editElement.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }

            template.LoadByPrimaryKey(editElement.ExportDataTemplateId.Value);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelExportDataTemplateName.Text = template.Name;
            
            // A null or empty description hides the whole description row rather than showing a
            // blank label.
            if (editElement.Description != null && editElement.Description.Length > 0)
            {
                labelElementDescription.Text = editElement.Description;
            }
            else
            {
                trElementDescription.Visible = false;
            }

            // An element either points to a doc type field, shown as Field(name), or carries
            // literal text, shown in double quotes.
            if (editElement.DocTypeFieldId.HasValue)
            {
                DocTypeField field = new DocTypeField();
                field.LoadByPrimaryKey(editElement.DocTypeFieldId.Value);
                labelContent.Text = "Field(" + field.Name + ")";
            }
            else
            {
                labelContent.Text = "\"" + editElement.Text + "\"";
            }
            
        }
        #endregion

        #region Button Event Handlers
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The deletion is saved before the remaining elements are loaded, so the renumbering
            // reads the template after the delete.
            editElement.MarkAsDeleted();
            editElement.Save();

            ExportDataElementCollection elements = new ExportDataElementCollection();

            // Sequences are rewritten as 1, 2, 3 in the order the collection returns them; for
            // example, remaining elements at 1, 3 and 4 become 1, 2 and 3, closing the gap the
            // deleted element left.
            int counter = 0;
            // Renumbering and saving happen only when LoadByTemplateId reports success.
            if (elements.LoadByTemplateId(template.Id.Value))
            {
                foreach (ExportDataElement element in elements)
                {
                    counter++;
                    element.Sequence = counter;
                }
                elements.Save();
            }

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        #endregion

        #region Other
        public override void RemoveSessionParms()
        {
        }
        #endregion        
    }
}
