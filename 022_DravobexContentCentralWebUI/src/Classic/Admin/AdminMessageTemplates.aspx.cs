/*
 * Sets up the message template list control for the classic admin pages. It marks the list as not
 * tied to a document type and chooses its back destination: the workflow page when the request
 * carries workflow=1, otherwise the admin main menu. It also gives the control the page locations
 * for details, duplicate and delete. All of this runs in OnInit after base.OnInit, before the
 * page's load phase.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminMessageTemplates : AdminBasePage
	{
		protected HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected wucMessageTemplates wucMessageTemplates1;

		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = PermissionType.MessageTemplates;
			base.OnInit(e);
			wucMessageTemplates1.IsDocType = false;
			if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
			{
				wucMessageTemplates1.RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflow.aspx";
			}
			else
			{
				wucMessageTemplates1.RedirectLocation = "~/Classic/Admin/AdminMainMenu.aspx";
			}
			wucMessageTemplates1.IsClassicInterface = true;
			wucMessageTemplates1.DetailsLocation = "~/Classic/Admin/AdminMessageTemplateDetails.aspx";
			wucMessageTemplates1.DuplicateLocation = "~/Classic/Admin/AdminDuplicateMessageTemplate.aspx";
			wucMessageTemplates1.DeleteLocation = "~/Classic/Admin/AdminDeleteMessageTemplate.aspx";
		}

		/// <summary>
		/// Clears all session variables used by this page.
		/// </summary>
		public override void RemoveSessionParms()
		{

		}
	}
}
