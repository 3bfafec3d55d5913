/*
 * Admin page that lists message templates. During init it sets the page permission and gives the
 * list control the URLs of the details, duplicate and delete pages. The control's back link
 * depends on the workflow query flag.
 */
using System;

using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Administrative options relating to Message templates.
	/// </summary>
	public class AdminMessageTemplates : AdminBasePage
	{
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplates wucMessageTemplates1;
		
		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = PermissionType.MessageTemplates;
			base.OnInit(e);

			wucMessageTemplates1.IsDocType = false;

			// Only the exact value "1" returns to the workflow admin page. Any other value, or no
			// value, returns to the main menu.
			if( Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
			{
				wucMessageTemplates1.RedirectLocation = "~/Admin/Workflow/AdminWorkflow.aspx";
			}
			else
			{
				wucMessageTemplates1.RedirectLocation = "~/Admin/AdminMainMenu.aspx";
			}

			wucMessageTemplates1.DetailsLocation = "~/Admin/AdminMessageTemplateDetails.aspx";
			wucMessageTemplates1.DuplicateLocation = "~/Admin/AdminDuplicateMessageTemplate.aspx";
			wucMessageTemplates1.DeleteLocation = "~/Admin/AdminDeleteMessageTemplate.aspx";
		}

		public override void RemoveSessionParms()
		{}
	}
}
