using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;


namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucAdminTop : System.Web.UI.UserControl
	{
		/// <summary>
		/// Finds the hosting page, builds the breadcrumb from the current site map node up to the
		/// root, and shows the version.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// store reference
			Control c = this.Parent;
			// Walks up the control tree to the Page. The cast below throws if the page does not
			// implement IAdminBasePage.
			while ((c is Page) == false)
			{
				c = c.Parent;
			}
			this.ThisPage = (IAdminBasePage)c;

			// breadcrumb
			System.Web.SiteMapNode n = System.Web.SiteMap.CurrentNode;
			string rootName = Resources.Web.sitemap.Default_title;
			// The root and admin main menu pages show no breadcrumb trail.
			if (n != null && n.Title != rootName && n.Title != Resources.Web.sitemap.Admin_AdminMainMenu_title)
			{
				// determines if we need the arrow layout or not
				bool first = true;

				// loops until we hit the root
				do
				{
					System.Web.SiteMapNode trueNode = n;
					// Every node below the root is assumed to have a parent; a node outside the
					// root's tree would reach null and throw.
					n = n.ParentNode;

					if (n.Title == rootName)
					{
						// Items are inserted at index 0, so the walk upward produces a trail read
						// from the root down. Only the current page is a plain label.
						MakeMenuItem(trueNode.Title, trueNode.Description, trueNode.Url, !first);
					}
					else
					{
						MakeMenuItem(trueNode.Title, trueNode.Description, trueNode.Url, !first);
						MakeMenuItem_Arrow();
					}

					first = false;
				} while (n.Title != rootName);
			}


			// add footer item with the current release build
			divCCVersion.InnerHtml = ("Content Central v" + TheSystem.GetVersion(3));
		}

		private void lb_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			// Session parameters are cleared before leaving through a breadcrumb.
			if (e.CommandName == "Redirect")
			{
				this.ThisPage.RemoveSessionParms();
				Response.Redirect((string)e.CommandArgument);
			}
		}

		private IAdminBasePage ThisPage;

		/// <summary>
		/// Creates a breadcrumb item
		/// </summary>
		/// <param name="text">Text to display</param>
		/// <param name="description">Description of the text to display</param>
		/// <param name="url">Url to link to, if link is true</param>
		/// <param name="isLink">If true a hyperlink is created, otherwise a label is created</param>
		private void MakeMenuItem(string text, string description, string url, bool isLink)
		{
			Control control = null;
			if (isLink)
			{
				// create the link button
				LinkButton lb = new LinkButton();
				lb.CssClass = "breadCrumb";
				lb.Text = text;

				// make it a command setup
				lb.CommandName = "Redirect";
				lb.CommandArgument = url;
				lb.Command += new System.Web.UI.WebControls.CommandEventHandler(this.lb_Command);
				
				control = lb;
			}
			else
			{
				Label l = new Label();
				l.CssClass = "breadCrumb";
				l.Text = text;
				control = l;
			}
			// Inserting at the front reverses the order in which items are created.
			divBreadCrumb.Controls.AddAt(0, control);
		}

		/// <summary>
		/// Creates an ">" character for breadcrumb
		/// </summary>
		private void MakeMenuItem_Arrow()
		{
			Label l = new Label();
			l.CssClass = "breadCrumb";
			l.Text = "&gt;";
			l.Attributes.Add("style", "margin-left: 5px; margin-right: 5px");
			divBreadCrumb.Controls.AddAt(0, l);
		}

		// -----------------------------------------------------------------
		#region Web Control Codebehind Wireup
		// -----------------------------------------------------------------

		// -----------------------------------------------------------------
		// Wire up vars
		// -----------------------------------------------------------------
		protected System.Web.UI.HtmlControls.HtmlGenericControl divBreadCrumb;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divCCVersion;
		#endregion
		// -----------------------------------------------------------------
	}
}
