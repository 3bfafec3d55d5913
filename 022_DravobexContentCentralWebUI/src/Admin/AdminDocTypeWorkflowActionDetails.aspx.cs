/*
 * Hosts the workflow action editor user control for one doc type and hands it the action to edit.
 * With no id in the query string, a new action is created. An id that matches no record redirects
 * to the actions list. The page then fills in the doc type where the action has none and passes
 * the action, the doc type and the return location to the control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.Shared;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeWorkflowActionDetails : DocTypeAdminForAnyCatalogBasePage
	{
		protected new Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected wucAdminTop WucAdminTop1;
		protected wucWorkflowActionDetails wucWorkflowActionDetails1;

		string RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx";
		WorkflowAction Action = new WorkflowAction();

		protected override void OnLoad(EventArgs e)
		{
			// Call the base
			base.OnLoad(e);

			// Set the properties of the user control
			if (Request.QueryString["id"] == null)
			{
				// No id means create mode: AddNew starts a new, unsaved entity.
				Action.AddNew();
			}
			else
			{
				if (!Action.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
				{
					RemoveSessionParms();
					// Response.Redirect ends the request, so the control never receives an
					// unloaded action.
					Response.Redirect(RedirectLocation);
				}
			}

			// Any action without a doc type, whether new or loaded, is bound to the doc type being
			// edited.
			if (!Action.DocTypeId.HasValue)
			{
				Action.DocTypeId = _editDocTypeId;
			}

			// The page's Load runs before its child controls' Load, so the control already has
			// these values when its own Load event fires.
			wucWorkflowActionDetails1.IsDocType = true;
			wucWorkflowActionDetails1._editDocTypeId = _editDocTypeId;
			wucWorkflowActionDetails1.Action = Action;
			wucWorkflowActionDetails1.RedirectLocation = this.RedirectLocation;
		}

		#region Remove Session Parms
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
