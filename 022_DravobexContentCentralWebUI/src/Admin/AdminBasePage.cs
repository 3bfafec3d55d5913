using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using Resources;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.SearchEngine;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Base page for admin pages; checks the current user's admin permissions.
	/// </summary>
	public abstract class AdminBasePage : SecurityBasePage, IAdminBasePage
	{
		//must be set in OnInit
		protected AdminPermission.PermissionType? PagePermissionType = null;


		/// <summary>
		/// Derived pages clear their own session parameters here.
		/// </summary>
		public abstract void RemoveSessionParms();

		protected AdminBasePage() { }
		
		/// <summary>
		/// Lets in administrators and users holding the page's permission; doc type admins are sent
		/// to the doc type page, and everyone else gets an exception.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

            Guid _userId = myUtil.GetUserId(this);
			User _user = new User();
			_user.LoadByPrimaryKey(_userId);
            if (_user.IsGuest)
            {
                ThrowOnlyAdminsAuthViewPageApplicationException();
            }

			if (!_user.IsAdministrator())
			{
				// if there is a valid AdminPermission for this user on this page,
				// then they pass, else throw authorization exception

				bool hasMatch = false;
				// A derived page must set PagePermissionType before calling base.OnInit, or every
				// non-administrator hits the exception below.
				if (PagePermissionType != null)
				{
					switch (PagePermissionType)
					{
						case AdminPermission.PermissionType.NotAllowed:
							// NotAllowed is never granted through admin permissions here; such a
							// user passes only through the doc type admin redirect.
							hasMatch = false;
							break;
						case AdminPermission.PermissionType.MainMenu:
							if (_user.HasPermissionForAdminMenu)
							{	// user has any assigned admin permission.
								hasMatch = true;
							}
							break;
						default:
                            // user has specified permission
							hasMatch = _user.HasSpecifiedAdminPermissions(PagePermissionType.Value);
							break;
					}
				}
				else
				{
					// if this is reached, it means the derived page has forgotten to set PagePermissionType
					throw new ApplicationException("base.PagePermissionType (AdminBasePage) is not set. Set in OnInit().");
				}

				// users with doctype admin permission are sent to the doctype admin page
				if (!hasMatch && _user.HasSpecifiedPermissionForAnyDocType("AllowDocTypeAdmin", false) 
					&& _edition != ContentCentralEdition.Workgroup)
				{
					hasMatch = true;
					Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
				}

				if (!hasMatch)
				{
					ThrowOnlyAdminsAuthViewPageApplicationException();
				}
			}
		}

        private static void ThrowOnlyAdminsAuthViewPageApplicationException()
        {
            throw new ApplicationException(LocalizedResources.SR_OnlyAdminsAuthViewPage);
        }

        protected override void SetDefaultFramesetUrl() { }
    }
}
