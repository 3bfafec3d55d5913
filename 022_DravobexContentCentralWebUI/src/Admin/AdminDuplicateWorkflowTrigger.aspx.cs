/*
 * Shows a read-only summary of the workflow trigger named by the id query value, including its
 * type, subtype and HTML details, and on confirm saves a copy in the same scope. OnInit loads the
 * shared Trigger field or redirects to the triggers list. OnLoad fills the labels from it, and
 * each button handler ends at that list.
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
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDuplicateWorkflowTrigger : AdminBasePage
	{
		/// <summary>
		/// Loaded in OnInit on each request; OnLoad and ibConfirm_Click depend on that load.
		/// </summary>
		WorkflowTrigger Trigger = new WorkflowTrigger();

		#region Event Handlers
		protected override void OnInit(EventArgs e)
		{
			// Set before base.OnInit so it is in place when the base page's init runs.
			this.PagePermissionType = PermissionType.Workflow;

			base.OnInit(e);

			string id = Request.QueryString["id"];

			// Response.Redirect ends the response, so OnLoad only runs with a loaded Trigger. A
			// malformed id makes the Guid constructor throw.
			if (id == null || !Trigger.LoadByPrimaryKey(new Guid(id)))
			{
				this.RemoveSessionParms();
				Response.Redirect("~/Admin/Workflow/AdminWorkflowTriggers.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.labelName.Text = Trigger.Name;
			// The whole description row is hidden when the description is empty, rather than
			// showing a blank label.
			if (String.IsNullOrEmpty(Trigger.Description))
			{
				this.trDescription.Visible = false;
			}
			else
			{
				this.labelDescription.Text = Trigger.Description;
			}

			this.labelTriggerType.Text = Trigger.Type;

			this.labelTriggerSubType.Text = Trigger.SubType;

			// A trigger with only DocTypeId set shows its document type's parent catalog. With
			// neither id set, it shows the localized SR_NA text.
			if (Trigger.CatalogId.HasValue)
			{
				this.labelCatalogName.Text = Trigger.UpToCatalogByCatalogId.Name;
			}
			else if (Trigger.DocTypeId.HasValue)
			{
				this.labelCatalogName.Text = Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			}
			else
			{
				this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			if (Trigger.DocTypeId.HasValue)
			{
				this.labelDocType.Text = Trigger.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			// Details are fetched twice: once for the empty test and once for display. An empty
			// result shows SR_NA.
			if (String.IsNullOrEmpty(Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
			{
				this.labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
			}
			else
			{
				this.labelTriggerDetails.Text = Trigger.ActiveTriggerType.GetHtmlBasedDetails();
			}
		}

		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			Dictionary<Guid, Guid> SubstitutionGroupIdDictionary = new Dictionary<Guid, Guid>();

			// The copy keeps the source's CatalogId and DocTypeId. The empty substitution map is
			// not read afterwards.
			WorkflowTrigger.CreateNewFromExisting(Trigger, Trigger.CatalogId, Trigger.DocTypeId, ref SubstitutionGroupIdDictionary, true);

			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowTriggers.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowTriggers.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowTriggers.aspx");
		}
		#endregion

		/// <summary>
		/// The body is empty, so the calls to it in this page have no effect.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
	}
}
