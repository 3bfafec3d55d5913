/*
 * Hosts the message template editor control. OnLoad picks the list page to return to, adding
 * workflow=1 when the request came from workflow. With no "id" it starts a new template; with an
 * id it loads that template, or returns to the list when none matches. It then gives the template,
 * the new-or-existing flag, the non-document-type setting and the return location to the control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminMessageTemplateDetails : AdminBasePage
	{
		protected HtmlForm form1;
		protected wucAdminTop WucAdminTop1;
		protected wucMessageTemplateDetails wucMessageTemplateDetails1;

		MessageTemplate Template = new MessageTemplate();

		string RedirectLocation = "~/Classic/Admin/AdminMessageTemplates.aspx";

		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = BusinessObjects.AdminPermission.PermissionType.MessageTemplates;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
			{
				RedirectLocation += "?workflow=1";
			}

			if (Request.QueryString["id"] == null)
			{
				// A new template is created in memory, and the control is told it is new so it can
				// handle it differently from an existing record.
				Template.AddNew();
				wucMessageTemplateDetails1.IsNew = true;
			}
			else if (!Template.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				RemoveSessionParms();
				Response.Redirect(RedirectLocation);
			}

			wucMessageTemplateDetails1.Template = Template;
			wucMessageTemplateDetails1.IsDocType = false;
			wucMessageTemplateDetails1.RedirectLocation = RedirectLocation;
		}

		/// <summary>
		/// Clears all session variables used by this page.
		/// </summary>
		public override void RemoveSessionParms()
		{

		}
	}
}
