/*
 * Shows the name, description, catalog and document type of the workflow rule named by the id
 * query value, and on confirm saves a copy under the same document type. OnInit loads the shared
 * Rule field or redirects to the rules list. OnLoad fills the labels, and each button handler ends
 * at that list.
 */
using System;
using System.Data;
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
	public partial class AdminDuplicateWorkflowRule : AdminBasePage
	{
		/// <summary>
		/// Loaded in OnInit on each request; OnLoad and ibConfirm_Click read it afterwards.
		/// </summary>
		WorkflowRule Rule = new WorkflowRule();

		#region Event Handlers
		protected override void OnInit(EventArgs e)
		{
			this.PagePermissionType = PermissionType.Workflow;

			base.OnInit(e);

			string id = Request.QueryString["id"];

			// Response.Redirect ends the response, so OnLoad never runs on an unloaded Rule. A
			// malformed id makes the Guid constructor throw.
			if (id == null || !Rule.LoadByPrimaryKey(new Guid(id)))
			{
				this.RemoveSessionParms();
				Response.Redirect("~/Admin/Workflow/AdminWorkflowRules.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.labelRuleName.Text = Rule.Name;

			if (!String.IsNullOrEmpty(Rule.Description))
			{
				this.labelRuleDescription.Text = Rule.Description;
			}
			else
			{
				this.trRuleDescription.Visible = false;
			}

			// A rule reaches its catalog only through its document type, so both labels show SR_NA
			// when DocTypeId is null.
			if (Rule.DocTypeId.HasValue)
			{
				this.labelCatalogName.Text = Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				this.labelDocType.Text = Rule.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
				this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
			}
		}

		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			Dictionary<Guid, Guid> SubstitutionGroupIdDictionary = new Dictionary<Guid, Guid>();

			// The copy reuses the source's DocTypeId. The empty substitution map is not read after
			// the call.
			WorkflowRule.CreateNewFromExisting(Rule, Rule.DocTypeId, ref SubstitutionGroupIdDictionary, true);

			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowRules.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowRules.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Admin/Workflow/AdminWorkflowRules.aspx");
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
