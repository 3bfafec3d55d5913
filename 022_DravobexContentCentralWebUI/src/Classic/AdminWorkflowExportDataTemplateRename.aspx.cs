/*
 * Renames one file-type export data template. OnLoad reads the template id from session, redirects
 * to the export template list when the id is missing or the template is not of type File, and
 * shows the current name. Apply checks the trimmed new name for empty input and against every
 * existing template name. It then reloads the template by id, saves the new name and returns to
 * the list. A failed save shows the exception text and swaps the main buttons for a back button.
 * Unlike the delete page, this page leaves the session id in place.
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
        /// UI for AdminWorkflowExportDataTemplateRename.aspx
        /// </summary>
        public class AdminWorkflowExportDataTemplateRename : AdminBasePage
        {
            #region WebControls

            protected System.Web.UI.HtmlControls.HtmlHead Head1;
            protected System.Web.UI.HtmlControls.HtmlForm form1;

            protected wucAdminTop WucAdminTop1;
            protected System.Web.UI.WebControls.Label Label1;
            protected System.Web.UI.WebControls.Label Label2;
            protected System.Web.UI.WebControls.Label labelExportDataTemplateName;
            protected System.Web.UI.HtmlControls.HtmlTable tableNameDesc;
            protected System.Web.UI.WebControls.Label Label3;
            protected System.Web.UI.WebControls.TextBox uxName;


            protected System.Web.UI.WebControls.Panel panelError;
            protected System.Web.UI.WebControls.Label labelError;
            protected System.Web.UI.WebControls.Panel panelMainButtons;
            protected WebImageButton ibApply; protected WebImageButton ibCancel;
            protected System.Web.UI.WebControls.Panel panelBackButton;
            protected WebImageButton ibBack;
            #endregion	//	WebControls

            /// <summary>
            /// Starts as Guid.Empty and is set from session on each OnLoad; ibApply_Click reloads
            /// the entity by this id rather than reusing the instance loaded for display.
            /// </summary>
            private Guid editExportDataTemplateId = Guid.Empty;

            //-----------------------------------------------------------------
            protected override void OnInit(EventArgs e)
            {
                PagePermissionType = PermissionType.ExportDataTemplates;
                base.OnInit(e);
            }

            //-----------------------------------------------------------------
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                uxName.Focus();

                object templateId = null;

                templateId = Session["parmAdminExportData_ExportDataTemplateId_string"];

                if (templateId != null)
                {
                    // A session value of another type fails the cast, and text that is not a GUID
                    // makes the Guid constructor throw a FormatException.
                    editExportDataTemplateId = new Guid((string)templateId);
                }
                else
                    Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");

                // This instance is local to OnLoad and is used only to check the template type and
                // show the current name.
                ExportDataTemplate templateEx = new ExportDataTemplate();
                templateEx.LoadByPrimaryKey(editExportDataTemplateId);

                //  Ensure that the template to be renamed is an Export
                if (templateEx.TemplateTypeEnum != ExportDataTemplateTemplateType.File)
                    Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");

                labelExportDataTemplateName.Text = templateEx.Name;

                // __EVENTTARGET is the hidden field ASP.NET reads to find the control that raised
                // a postback, so a form submit that sets no other target is routed to ibApply.
                ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
            }

            //-----------------------------------------------------------------
            protected void ibApply_Click(object sender, ButtonEventArgs e)
            {
                // The text is trimmed first, so input made only of whitespace counts as empty.
                if (uxName.Text.Trim().Length == 0)
                {
                    labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
                    panelError.Visible = true;
                    return;
                }

                //	Verify that the template name isn't already being used
                ExportDataTemplateCollection edtColl = new ExportDataTemplateCollection();
                // Templates of every type are loaded, so a new name clashes with any existing
                // template, not only with file exports.
                edtColl.LoadAll();

                foreach (ExportDataTemplate dateTemplate in edtColl)
                {
                    // The comparison is exact and case-sensitive. With an existing "Orders",
                    // entering "orders" passes, while " Orders " is trimmed and rejected. The
                    // template being renamed is in the list too, so keeping its current name is
                    // also rejected.
                    if (uxName.Text.Trim() == dateTemplate.Name)
                    {
                        labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
                        panelError.Visible = true;
                        return;
                    }
                }

                try
                {
                    ExportDataTemplate editTemplate = new ExportDataTemplate();
                    // The template is loaded again here because OnLoad kept only its id, not the
                    // entity it loaded.
                    editTemplate.LoadByPrimaryKey(editExportDataTemplateId);

                    //  Update the template entity
                    editTemplate.Name = uxName.Text.Trim();

                    //  Update the Record
                    editTemplate.Save();
                }
                catch (Exception ex)
                {
                    String msg = ex.Message;
                    // "\r\n" is replaced before a bare "\n", so each Windows line break becomes a
                    // single <br> instead of leaving a stray carriage return.
                    msg = msg.Replace("\r\n", "<br>");
                    msg = msg.Replace("\n", "<br>");
                    labelError.Text = msg;
                    panelError.Visible = true;
                    // After a failed save, hiding the apply and cancel panel and showing the back
                    // panel makes back the only way to leave the page.
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }

                // The redirect is reached only after a successful save, because every error path
                // above returns first.
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }

            //-----------------------------------------------------------------
            protected void ibCancel_Click(object sender, ButtonEventArgs e)
            {
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }

            //-----------------------------------------------------------------
            protected void ibBack_Click(object sender, ButtonEventArgs e)
            {
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }

            //-----------------------------------------------------------------
            public override void RemoveSessionParms()
            {
            }

        }
    }
}
