/*
 * Confirms and carries out the deletion of one file-type export data template picked on the export
 * template list. OnInit reads the template id from session and loads the entity into editTemplate.
 * It sends the user back to the list if the id is missing or the template is not of type File.
 * OnLoad shows the name and description and disables confirmation while any workflow action still
 * references the template. Confirming deletes the template's export data elements and then the
 * template, and confirm, cancel and back each clear the session id before returning to the list.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Classic
{
    namespace Admin.Workflow
    {
        /// <summary>
        /// UI for AdminWorkflowExportDataTemplateDelete.aspx
        /// </summary>
        public class AdminWorkflowExportDataTemplateDelete : AdminBasePage
        {
            #region WebControls

            protected System.Web.UI.HtmlControls.HtmlHead Head1;
            protected System.Web.UI.HtmlControls.HtmlForm form1;

            protected wucAdminTop WucAdminTop1;


            protected System.Web.UI.WebControls.Label labelHeader;
            protected System.Web.UI.WebControls.Label Label2;
            protected System.Web.UI.WebControls.Label labelExportDataTemplateName;
            protected System.Web.UI.HtmlControls.HtmlTableRow trTemplateDescription;
            protected System.Web.UI.WebControls.Label Label7;
            protected System.Web.UI.WebControls.Label labelTemplateDescription;


            protected System.Web.UI.WebControls.Panel panelError;
            protected System.Web.UI.WebControls.Label labelError;
            protected System.Web.UI.WebControls.Panel panelMainButtons;

            protected WebImageButton ibConfirm;
            protected WebImageButton ibCancel;
            protected System.Web.UI.WebControls.Panel panelBackButton;
            protected WebImageButton ibBack;
            #endregion	//	WebControls

            /// <summary>
            /// Filled in OnInit so that OnLoad and the button handlers, which run later in the page
            /// lifecycle, all work on the same loaded entity.
            /// </summary>
            ExportDataTemplate editTemplate = new ExportDataTemplate();

            protected override void OnInit(EventArgs e)
            {
                PagePermissionType = PermissionType.ExportDataTemplates;
                base.OnInit(e);

                object templateId = null;

                templateId = Session["parmAdminExportData_ExportDataTemplateId_string"];

                if (templateId != null)
                {
                    // The session value must be a GUID string; a value of another type fails the
                    // cast, and text that is not a GUID makes the Guid constructor throw a
                    // FormatException.
                    Guid templateGuid = new Guid((string)templateId);

                    editTemplate.LoadByPrimaryKey(templateGuid);

                    //  Ensure that the template to be deleted is an Export
                    if (editTemplate.TemplateTypeEnum != ExportDataTemplateTemplateType.File)
                        Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
                }
                else
                    Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                labelExportDataTemplateName.Text = editTemplate.Name;

                // A null or empty description hides the whole description row instead of showing a
                // blank label.
                if (editTemplate.Description != null && editTemplate.Description.Length > 0)
                    labelTemplateDescription.Text = editTemplate.Description;
                else
                    trTemplateDescription.Visible = false;

                //	We don't want to delete the export template if there are 
                //	workflow action(s) that reference it
                WorkflowAction workflowAction = new WorkflowAction();
                WorkflowActionQuery workflowActionQuery = workflowAction.Query;

                workflowActionQuery.Where(
                    workflowActionQuery.ExportDataTemplateId.Equal(
                    editTemplate.Id.Value));

                // Top = 1 limits the query to a single row, because only whether any referencing
                // action exists matters, not how many there are.
                workflowActionQuery.es.Top = 1;
                //  Load the entity collection
                if (workflowActionQuery.Load())
                {
                    // Disabling confirm blocks the deletion but leaves cancel usable, and the
                    // localized SR_ActionsExist text tells the user why.
                    ibConfirm.Enabled = false;
                    labelError.Text = GetLocalResourceObject("SR_ActionsExist").ToString();
                    panelError.Visible = true;
                }
            }

            //-----------------------------------------------------------------
            protected void ibConfirm_Click(object sender, ButtonEventArgs e)
            {
                ExportDataElementCollection edeColl = new ExportDataElementCollection();

                // Elements are marked and saved only when LoadByTemplateId returns true; otherwise
                // the template alone is deleted.
                if (edeColl.LoadByTemplateId(editTemplate.Id.Value))
                {
                    foreach (ExportDataElement element in edeColl)
                    {
                        element.MarkAsDeleted();
                    }
                    //  Delete the element(s)
                    edeColl.Save();
                }

                // The template is deleted only after its elements have been saved, so no element
                // loaded by this template id is left behind referring to it.
                editTemplate.MarkAsDeleted();

                editTemplate.Save();

                // With the id gone, a later request to this page finds nothing in session and
                // OnInit redirects it to the list.
                RemoveSessionParms();

                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }


            //-----------------------------------------------------------------
            protected void ibCancel_Click(object sender, ButtonEventArgs e)
            {
                RemoveSessionParms();

                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }


            //-----------------------------------------------------------------
            protected void ibBack_Click(object sender, ButtonEventArgs e)
            {
                RemoveSessionParms();

                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }


            //-----------------------------------------------------------------
            public override void RemoveSessionParms()
            {
                // This is the same key that OnInit reads, so after it is removed the page can no
                // longer be opened for this template without choosing it again on the list.
                Session.Remove("parmAdminExportData_ExportDataTemplateId_string");
            }
            //-----------------------------------------------------------------

        }
    }
}
