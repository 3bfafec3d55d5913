/*
 * Admin page for editing one message template. It loads the template named by the "id" query
 * value, or starts a new one when there is none. It then passes the template to the details
 * control, along with the list page to return to. A "workflow=1" flag is carried into that return
 * URL.
 */
using System;

using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminMessageTemplateDetails : AdminBasePage
	{
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplateDetails wucMessageTemplateDetails1;
		private BusinessObjects.MessageTemplate Template = new BusinessObjects.MessageTemplate();
		private string RedirectLocation = "~/Admin/AdminMessageTemplates.aspx";

		protected override void OnInit(EventArgs e)
		{												
			PagePermissionType = PermissionType.MessageTemplates;			
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{			
			base.OnLoad(e);

			if( Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1" )
			{
				RedirectLocation += "?workflow=1";
			}

			if( Request.QueryString["id"] == null )
			{
				Template.AddNew();
                wucMessageTemplateDetails1.IsNew = true;
			}
			else
			{
				// A missing id creates a new template. An id with no matching template sends the
				// user back to the list. A non-GUID id throws from the Guid constructor.
				if( !Template.LoadByPrimaryKey( new Guid( Request.QueryString["id"] ) ) )
				{
					RemoveSessionParms();
					Response.Redirect( RedirectLocation );
				}
			}

            wucMessageTemplateDetails1.Template = Template;
            wucMessageTemplateDetails1.IsDocType = false;
            wucMessageTemplateDetails1.RedirectLocation = RedirectLocation;

		}

		public override void RemoveSessionParms()
		{}

	}
}
