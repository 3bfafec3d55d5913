using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.Admin;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class wucAdminTop : System.Web.UI.UserControl
	{
        /// <summary>
        /// Set in OnLoad and used by lb_Command to clear session parameters before a redirect.
        /// </summary>
        private IAdminBasePage ThisPage;

		protected HtmlGenericControl divBreadCrumb;
		protected HtmlGenericControl divCCVersion;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Control pageControl = Parent;
			// Climbs to the hosting Page. The cast throws if that page does not implement
			// IAdminBasePage.
			while (!(pageControl is Page))
				pageControl = pageControl.Parent;
			ThisPage = (IAdminBasePage)pageControl;

			// Build the bread crumb trail at the top of the page using the
			// web.sitemap - you can't simply set the siteMapPath control to
			// the current page because of the way master pages work, the
			// current page is always the master page (sigh).

			var node = SiteMap.CurrentNode;
			String SR_Root = Resources.Web.sitemap.Default_title;

			// On the root page itself, or when there is no sitemap node, no trail is built.
			if (node != null && node.Title != SR_Root)
			{
				bool isLink = false;
				
				// Walks from the current node up toward the root, stopping before the root node.
				// Each item is inserted at position 0, so the final order runs root-side first and
				// the current page last.
				do
				{
					SiteMapNode thisNode = node;
					
					node = node.ParentNode;

					// Make the menu item
					MakeMenuItem(
						thisNode.Title, thisNode.Description, thisNode.Url, isLink);

					// Show the arrow separator
					if (node.Title != SR_Root) MakeMenuItem_Arrow();

					// Only the last item should NOT be a link
					isLink = true;

				}
				while (node.Title != SR_Root);
			}

			divCCVersion.InnerHtml = "Content Central v" + BusinessObjects.TheSystem.GetVersion(3);
		}

		void lb_Command(object sender, CommandEventArgs e)
		{
			String commandName = e.CommandName;
			if (commandName == "Redirect")
			{
                // Session parameters are cleared before leaving, so the target page starts without
                // them.
                ThisPage.RemoveSessionParms();
				Response.Redirect((String)e.CommandArgument);
			}
		}

		private void MakeMenuItem(String text, String description, String url, bool isLink)
		{
			Control menuItem = null;

			if (isLink)
			{
				LinkButton lb = new LinkButton();
				lb.CssClass = "breadCrumb";
				lb.Text = text;
				lb.CommandName = "Redirect";
				lb.CommandArgument = url;
				lb.Command += new CommandEventHandler(lb_Command);
				menuItem = lb;
			}
			else
			{
				Label lb = new Label();
				lb.CssClass = "breadCrumb";
				lb.Text = text;
				menuItem = lb;
			}

			// Inserted at the front because the trail is built from the current page upward.
			divBreadCrumb.Controls.AddAt(0, menuItem);
		}

		private void MakeMenuItem_Arrow()
		{
			Label lb = new Label();
			lb.CssClass = "breadCrumb";
			lb.Text = "&gt;";
			lb.Attributes.Add("style", "margin-left: 5px; margin-right: 5px");

			divBreadCrumb.Controls.AddAt(0, lb);
		}
	}
}
