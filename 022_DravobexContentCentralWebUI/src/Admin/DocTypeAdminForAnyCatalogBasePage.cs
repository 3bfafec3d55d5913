/*
 * Guards admin pages that a doc type administrator may reach for any catalog. OnInit first reads
 * the doc type being edited from session into _editDocTypeId, then loads the current user and
 * throws for guests. A non-administrator passes on a MainMenu page or with the Catalogs admin
 * permission. Failing those, a user who is doc type admin for any doc type passes only outside the
 * Workgroup edition, and only if IsCurrentUserDocTypeAdminForSelectedDocType is true. Every other
 * case throws.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.SearchEngine;
using Resources;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Summary description for DocTypeAdminForAnyCatalogBasePage.
	/// </summary>
	public abstract class DocTypeAdminForAnyCatalogBasePage : SecurityBasePage, IAdminBasePage
	{
		//must be set in OnInit
		protected AdminPermission.PermissionType? PagePermissionType = null;

		
		/// <summary>
		/// Stays Guid.Empty unless the session holds a doc type id.
		/// IsCurrentUserDocTypeAdminForSelectedDocType reads it during OnInit.
		/// </summary>
		protected Guid _editDocTypeId = Guid.Empty;

		
		public abstract void RemoveSessionParms();


		protected DocTypeAdminForAnyCatalogBasePage() { }
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			object sessionDocTypeId = Session["parmAdminCatalogs_DocTypeId_string"];
			if (sessionDocTypeId != null)
			{
				// The session value must be a GUID string, because any other text makes the Guid
				// constructor throw before the permission checks run.
				_editDocTypeId = new Guid((string)sessionDocTypeId);
			}
			
			Guid userId = myUtil.GetUserId(this);
			User user = new User();
			user.LoadByPrimaryKey(userId);
			if (user.IsGuest)
			{
				ThrowOnlyAdminsAuthViewPageApplicationException();
			}

			bool isAdministrator = user.IsAdministrator();
			if (!isAdministrator)
			{
				bool allowDocTypeAdmin = user.HasSpecifiedPermissionForAnyDocType("AllowDocTypeAdmin", false);
				bool hasMatch = false;
				// A MainMenu page is open to any signed-in non-guest user, without any check of admin
				// permissions.
				if (PagePermissionType != null && PagePermissionType.Value == AdminPermission.PermissionType.MainMenu)
				{
					hasMatch = true;
				}
				else if (user.HasSpecifiedAdminPermissions(AdminPermission.PermissionType.Catalogs))
				{
					hasMatch = true;
				}

				if (!hasMatch && allowDocTypeAdmin)
				{
					if (_edition == ContentCentralEdition.Workgroup)
					{
						throw new ApplicationException(LocalizedResources.SR_DocTypeAdminForAnyCatalogBasePage_CatalogAdminEditionError);
					}
					else if (!IsCurrentUserDocTypeAdminForSelectedDocType())
					{
						throw new ApplicationException(LocalizedResources.SR_DocTypeAdminForAnyCatalogBasePage_NotAuthEditCatalog);
					}
					else
					{
						hasMatch = true;
					}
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

		protected bool IsCurrentUserDocTypeAdminForDocType(Guid docTypeId)
		{
			// Merges the doc type's permissions for the current user into one DocTypePermission
			// and reads its AllowDocTypeAdmin flag, and the cast needs that flag to hold a value.
			DocTypePermission docTypeUnifiedPerms = DocTypePermission.GetUnifiedPermissions(
				docTypeId, myUtil.GetUserId(this), null, null, (DocTypePermission)null, null);
			return ((bool)docTypeUnifiedPerms.AllowDocTypeAdmin);
		}


        protected override void SetDefaultFramesetUrl() { }



		/// <summary>
		/// Derived pages can override this to judge a different doc type; the base version uses the
		/// id read from session in OnInit.
		/// </summary>
		public virtual bool IsCurrentUserDocTypeAdminForSelectedDocType()
		{
			return IsCurrentUserDocTypeAdminForDocType(_editDocTypeId);
		}
	}
}
