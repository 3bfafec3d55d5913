using System;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Summary description for AdminSaveTheme.
	/// </summary>
	public class AdminSaveTheme : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		/// <summary>
		/// Setting the permission type before base.OnInit lets the base page check Themes
		/// access.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			this.PagePermissionType = AdminPermission.PermissionType.Themes;
			base.OnInit(e);
		}


		/// <summary>
		/// This function is used to down load a theme file from the system.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Make sure an id has been passed in the query string
			if (this.Request.QueryString["id"] == null) { return; }
			
			// Load the theme being used
			Guid guid = new Guid(this.Request.QueryString["id"]);
			Dravobex.ContentCentral.BusinessObjects.UITheme theUITheme = new Dravobex.ContentCentral.BusinessObjects.UITheme();
			if (theUITheme.LoadByPrimaryKey(guid))
			{
				// Headers are set before Clear; the attachment name is built from the theme name.
				Response.AppendHeader("Content-Disposition", "attachment;filename=\"CCTheme_" + theUITheme.Name + ".zip\"");
				Response.ContentType = "application/octet-stream"; 
				Response.Clear(); 
				Response.BinaryWrite(theUITheme.Archive(HttpContext.Current));
			}
			// The response is flushed and ended even when no theme loads, so an unknown id returns
			// an empty response.
			Response.Flush();
			Response.End(); 
		}


		public override void RemoveSessionParms()
		{
			// No implementation here
		}
	}
}
