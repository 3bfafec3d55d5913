/*
 * Shows a read-only summary of the workflow action named by the id query value and, on confirm,
 * saves a copy of it in the same catalog and document type scope. OnInit loads the shared Action
 * field or leaves for the actions list. OnLoad fills the labels from that record. Every button
 * handler ends by redirecting to the list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDuplicateWorkflowAction : AdminBasePage
	{
		/// <summary>
		/// Loaded in OnInit on every request; OnLoad and ibConfirm_Click both assume that load
		/// succeeded.
		/// </summary>
		private WorkflowAction Action = new WorkflowAction();

		#region Event Handlers
		protected override void OnInit(EventArgs e)
		{
			// Set before base.OnInit so the value is already in place when the base page's init
			// runs.
			this.PagePermissionType = PermissionType.Workflow;

			base.OnInit(e);

			string id = Request.QueryString["id"];

			// Response.Redirect ends the response, so a missing or unknown id never reaches OnLoad
			// with an empty Action. A malformed id makes the Guid constructor throw instead.
			if (id == null || !this.Action.LoadByPrimaryKey(new Guid(id)))
			{
				this.RemoveSessionParms();
				Response.Redirect("~/Admin/Workflow/AdminWorkflowActions.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.labelActionType.Text = this.Action.Type;
			this.labelActionName.Text = Action.Name;
			if (!String.IsNullOrEmpty(Action.Description))
			{
				this.labelActionDescription.Text = Action.Description;
			}
			else
			{
				this.trActionDescription.Visible = false;
			}

			// The catalog falls back from the action's own catalog to its document type's catalog.
			// For example, an action with only DocTypeId set shows that type's parent catalog
			// name.
			if (Action.CatalogId.HasValue)
			{
				this.labelCatalogName.Text = Action.UpToCatalogByCatalogId.Name;
			}
			else if (Action.DocTypeId.HasValue)
			{
				this.labelCatalogName.Text = Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			}
			else
			{
				this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			if (Action.DocTypeId.HasValue)
			{
				this.labelDocType.Text = Action.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			if (String.IsNullOrEmpty(this.Action.ActiveActionType.GetHtmlBasedDetails()))
			{
				this.labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
			}
			else
			{
				this.labelActionDetails.Text = this.Action.ActiveActionType.GetHtmlBasedDetails();
			}
		}

		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			Dictionary<Guid, Guid> SubstitutionGroupIdDictionary = new Dictionary<Guid, Guid>();

			// The copy keeps the source's CatalogId and DocTypeId. The substitution map starts
			// empty and is not read after the call.
			WorkflowAction.CreateNewFromExisting(this.Action, Action.CatalogId, Action.DocTypeId, ref SubstitutionGroupIdDictionary, true, false);

			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowActions.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowActions.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowActions.aspx");
		}
		#endregion

		/// <summary>
		/// The body is empty, so each call from this page has no effect.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
	}
}
