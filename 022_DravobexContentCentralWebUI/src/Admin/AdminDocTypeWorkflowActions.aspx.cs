/*
 * Hosts the workflow actions list control for one doc type. It tells the control which doc type to
 * show, that it works in doc type mode, and which pages handle details, duplicate and delete. All
 * of this is done in OnInit, so the control is configured before any Load event. Without a doc
 * type id, the request returns to the workflow menu page.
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
	public class AdminDocTypeWorkflowActions : DocTypeAdminForAnyCatalogBasePage
	{
		protected wucAdminTop WucAdminTop1;
		protected wucWorkflowActions wucWorkflowActions1;

		/// <summary>
		/// Used as the redirect target here and passed to the list control as its return location.
		/// </summary>
		public string RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";

		protected override void OnInit(EventArgs e)
		{
			// Call the base
			base.OnInit(e);

			// This page cannot be loaded without a valid doctype id
			if (_editDocTypeId == Guid.Empty)
			{
				// Guid.Empty means no doc type is being edited. Response.Redirect ends the request
				// before the control is set up.
				RemoveSessionParms();
				Response.Redirect(RedirectLocation);
			}

			// These locations point at the pages in this folder that the list links to, including
			// the delete page above.
			wucWorkflowActions1._editDocTypeId = _editDocTypeId;
			wucWorkflowActions1.IsDocType = true;
			wucWorkflowActions1.RedirectLocation = this.RedirectLocation;
			wucWorkflowActions1.DetailsLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx";
			wucWorkflowActions1.DuplicateLocation = "~/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowAction.aspx";
			wucWorkflowActions1.DeleteLocation = "~/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowAction.aspx";
		}

		#region Remove Session Parms
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
