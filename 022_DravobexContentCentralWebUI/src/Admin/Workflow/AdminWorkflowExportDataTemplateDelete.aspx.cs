/// This file holds the code for the AdminWorkflowExportDataTemplateDelete page.

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using Dravobex.NetExt;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	/// <summary>
	/// Confirmation page for deleting one export data template, identified by a GUID string stored
	/// in session; it blocks deletion while workflow actions still reference the template.
	/// </summary>
	public class AdminWorkflowExportDataTemplateDelete : AdminBasePage
	{
		#region Instance Variables
		/// <summary>
		/// Filled in OnInit from the session id and then read by OnLoad and the confirm handler; a
		/// page instance lives for one request, so it is reloaded on every postback.
		/// </summary>
		ExportDataTemplate editTemplate = new ExportDataTemplate();
		#endregion

        #region ASP .Net Controls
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
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		#endregion

        #region Overrides
        protected override void OnInit(EventArgs e)
        {
			this.PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
			base.OnInit (e);

			//-------------------------------------------------------------
			// We must load the user's edit ExportDataTemaplte that we are deleting.
			//-------------------------------------------------------------
			object o = null;
			// The id is kept in session as a string; the cast and the Guid constructor throw if
			// the stored value is not a string in GUID format.
			o = Session["parmAdminExportData_ExportDataTemplateId_string"];
			if (o != null)
			{
				Guid exportDataTemplateId = new Guid((String)o);
				this.editTemplate.LoadByPrimaryKey(exportDataTemplateId);
			}
			else
			{
				//-------------------------------------------------------------
				// This page cannot function without that edit id. Therefore,
				// we send the user back to the main 
				// page if that id doesn't exist.
				//-------------------------------------------------------------
				Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
        {            
			base.OnLoad (e);
			
			// OnInit has already loaded the template by this point, because Init runs before Load
			// in the page life cycle.
			labelExportDataTemplateName.Text = this.editTemplate.Name;
			
			//-------------------------------------------------------------
			// If the description isn't empty then display it.
			//-------------------------------------------------------------
			if ((this.editTemplate.Description != null) && (this.editTemplate.Description.Length > 0))
			{
                labelTemplateDescription.Text = this.editTemplate.Description;
			}
			else
			{
                // A null or zero-length description hides the whole table row, so no empty
                // description line is shown.
                this.trTemplateDescription.Visible = false;
			}

            WorkflowAction action = new WorkflowAction();
            WorkflowActionQuery query = action.Query;
            query.Where(query.ExportDataTemplateId == this.editTemplate.Id.Value);
            query.es.Top = 1;    // We only need one recort to force an error.
            // Load returns true when at least one action row references this template; in that
            // case the confirm button is disabled and the localized SR_ActionsExist message is
            // shown, so a template still used by actions cannot be deleted from this page.
            if (query.Load())
            {
                ibConfirm.Enabled = false;
                labelError.Text = GetLocalResourceObject("SR_ActionsExist").ToString();
                panelError.Visible = true;
            }
        }
		#endregion

		#region Button Handlers
		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			//-------------------------------------------------------------
			// Delete all of the data elements associated with 
			// this template.
			//-------------------------------------------------------------
			ExportDataElementCollection eldc = new ExportDataElementCollection();
			// LoadByTemplateId returns false when the template has no elements, in which case
			// there is nothing to mark and no Save is issued.
			if (eldc.LoadByTemplateId(this.editTemplate.Id.Value))
			{
				foreach (ExportDataElement el in eldc)
				{
					el.MarkAsDeleted();
				}
				// One Save on the collection writes every deletion marked in the loop, and the
				// elements are removed before the template that owns them.
				eldc.Save();
			}

			//-------------------------------------------------------------
			// Now delete the template itself.
			//-------------------------------------------------------------
			this.editTemplate.MarkAsDeleted();
			this.editTemplate.Save();

			// The session id is removed first, because Response.Redirect ends the request and
			// nothing after it runs.
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}
		
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{            
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}
		
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{           
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}
        #endregion

        #region Support Routines
        /// <summary>
        /// Clears the only session key this page reads; each of the three button handlers calls it
        /// before redirecting back to the template list.
        /// </summary>
        public override void RemoveSessionParms()
        {
			Session.Remove ("parmAdminExportData_ExportDataTemplateId_string");
        }
        #endregion

    }
}
