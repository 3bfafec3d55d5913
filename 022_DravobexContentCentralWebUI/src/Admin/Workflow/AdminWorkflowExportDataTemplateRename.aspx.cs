/// This file holds the code for the AdminWorkflowExportDataTemplateRename page.

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	/// <summary>
	/// Renames the export data template whose id is held in the session, rejecting a blank name or
	/// one already in use.
	/// </summary>
	public class AdminWorkflowExportDataTemplateRename : AdminBasePage
	{
		#region Instance Variables
		Guid editExportDataTemplateId = Guid.Empty;
		#endregion

		#region Protected Controls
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
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		#endregion

        #region Overrides
		/// <summary>
		/// Only the permission is set here; the template id is read in OnLoad, so it must stay
		/// ahead of the button handlers, which run after OnLoad.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			this.PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
			base.OnInit(e);
		}
		
        protected override void OnLoad(EventArgs e)
        {            
			base.OnLoad (e);
			
			// Focus goes to the name box so the user can type the new name straight away.
			this.uxName.Focus();

			//-------------------------------------------------------------
			// The session variable has the ID of the edit
			// template. We will use this id to retrieve the
			// relevent template record and display the correct
			// information to the user.
			//-------------------------------------------------------------
			object o = null;
			// The session value is not removed by this page, so it still holds the id after a
			// failed or repeated attempt.
			o = Session["parmAdminExportData_ExportDataTemplateId_string"];
			if (o != null)
			{
				this.editExportDataTemplateId = new Guid((String)o);
			}
			else
			{
				//-------------------------------------------------------------
				// This page cannot function without that edit ExportDataTemplateId. Therefore,
				// we send the user back to the previous page if that ExportDataTemplateId
				// doesn't exist.
				//-------------------------------------------------------------
				Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
			}

			//-------------------------------------------------------------
			// Next we need to set the header and title labels. Get
			// the necessary information from the database.
			//-------------------------------------------------------------
			ExportDataTemplate eTemplate = new ExportDataTemplate();
            eTemplate.LoadByPrimaryKey(this.editExportDataTemplateId);
            this.labelExportDataTemplateName.Text = eTemplate.Name;
			
			//-------------------------------------------------------------
			// Set the default button so that hitting the enter
			// key will do the same thing as hitting the apply button.
			//-------------------------------------------------------------
			this.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibApply.ID);
        }
		#endregion

		#region Button Handlers
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			//-------------------------------------------------------------
			// We must have a name.
			//-------------------------------------------------------------
			if (this.uxName.Text.Trim().Length == 0)
			{
				this.labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
				this.panelError.Visible = true;
				return;
			}

			//-------------------------------------------------------------
			// Make sure another template doesn't already exist with this name
			//-------------------------------------------------------------
			ExportDataTemplateCollection eDataTemplates = new ExportDataTemplateCollection();
            eDataTemplates.LoadAll();
			// Every template is compared, including the one being renamed, so applying its current
			// name is reported as a duplicate. The comparison is exact and case-sensitive:
			// "Invoice" and "invoice" count as different names.
			foreach (ExportDataTemplate eTemplate in eDataTemplates)
			{
                if (this.uxName.Text.Trim() == eTemplate.Name)
				{
					this.labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
					this.panelError.Visible = true;
					return;
				}
			}
			
			//-------------------------------------------------------------
			// Rename the current Export Template.
			//-------------------------------------------------------------
			try
			{
				ExportDataTemplate editETemplate = new ExportDataTemplate();
                editETemplate.LoadByPrimaryKey(this.editExportDataTemplateId);
                // The trimmed text is stored, matching the value used in the empty and duplicate
                // checks above.
                editETemplate.Name = this.uxName.Text.Trim();
                editETemplate.Save();
			}
			catch (Exception ex)
			{
				string errorMessage = ex.Message;
				// Windows line breaks are replaced first; doing "\n" first would leave a stray
				// "\r" before each "<br>".
				errorMessage = errorMessage.Replace("\r\n", "<br>");
				errorMessage = errorMessage.Replace("\n", "<br>");
				this.labelError.Text = errorMessage;
				this.panelError.Visible = true;
				// After a save failure only the back button is shown, so the user cannot resubmit
				// from this state.
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;
				return;
			}
            
			//-------------------------------------------------------------
			// Go back to the template list page.
			//-------------------------------------------------------------
            Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}
		
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}
        #endregion
        #region Support Routines
        /// <summary>
        /// Left empty, so navigating away from this page keeps the template id in the session.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
