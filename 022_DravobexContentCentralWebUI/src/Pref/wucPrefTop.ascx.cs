/*
 * Header control for the preference pages. It builds a breadcrumb trail by walking from the
 * current site map node up to the root, and shows the system version. Its logout and breadcrumb
 * links call the hosting page's RemoveSessionParms before redirecting. Each item is inserted at
 * the front of divBreadCrumb during the upward walk, so the trail reads from the root side down to
 * the current page.
 */
namespace Dravobex.ContentCentral.WebUI.Pref
{
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Base;
    using Dravobex.ContentCentral.WebUI.Controls;

    public partial class wucPrefTop : System.Web.UI.UserControl
    {
        private PrefBasePage ThisPage;

        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Control parentCtrl = Parent;
            // Climbs Parent links until it reaches the Page. The cast below throws
            // InvalidCastException if that page is not a PrefBasePage.
            while (!(parentCtrl is System.Web.UI.Page))
            {
                parentCtrl = parentCtrl.Parent;
            }
            ThisPage = (PrefBasePage)parentCtrl;

            System.Web.SiteMapNode currentNode = System.Web.SiteMap.CurrentNode;
            string rootNodeName = Resources.Web.sitemap.Default_title;
            // Nothing is built when the request has no site map node or when the current node is
            // the root itself.
            if (currentNode != null && currentNode.Title != rootNodeName)
            {
                bool isLastItem = true;
                // Trace for Root > Prefs > Profile, viewed at Profile: Profile is added as a
                // Label, then an arrow, then Prefs as a link. The loop stops when the parent is
                // Root, which never gets an item of its own.
                do
                {
                    System.Web.SiteMapNode tempNode = currentNode;
                    currentNode = currentNode.ParentNode;
                    MakeMenuItem(tempNode.Title, tempNode.Description, tempNode.Url, !isLastItem);
                    if (currentNode.Title != rootNodeName)
                    {
                        MakeMenuItem_Arrow();
                    }
                    isLastItem = false;
                } while (currentNode.Title != rootNodeName);
            }
            divCCVersion.InnerHtml = "Content Central v" + TheSystem.GetVersion(3).ToString();
        }
        #endregion

        #region lbLogout_Click
        protected void lbLogout_Click(object sender, EventArgs e)
        {
            ThisPage.RemoveSessionParms();
            Response.Redirect("~/Logout.aspx");
        }
        #endregion
        #region lb_Command
        private void lb_Command(object sender, CommandEventArgs e)
        {
            // Only the Redirect command is acted on. Its argument is the site map URL set in
            // MakeMenuItem.
            string commandName = e.CommandName;
            if (commandName == "Redirect")
            {
                ThisPage.RemoveSessionParms();
                Response.Redirect((string)e.CommandArgument);
            }
        }
        #endregion
        #region MakeMenuItem
        private void MakeMenuItem(string text, string description, string url, bool isLink)
        {
            Control mnuItem = null;
            // Ancestor nodes become LinkButtons that post back to lb_Command, while the current
            // page is shown as a Label that cannot be clicked.
            if (isLink)
            {
                LinkButton lb = new LinkButton();
                lb.CssClass = "breadCrumb";
                lb.Text = text;
                lb.CommandName = "Redirect";
                lb.CommandArgument = url;
                lb.Command += new CommandEventHandler(this.lb_Command);
                mnuItem = lb;
            }
            else
            {
                Label lbl = new Label();
                lbl.CssClass = "breadCrumb";
                lbl.Text = text;
                mnuItem = lbl;
            }
            // AddAt(0) puts each new item in front of earlier ones, reversing the upward walk
            // order.
            divBreadCrumb.Controls.AddAt(0, mnuItem);
        }
        private void MakeMenuItem_Arrow()
        {
            Label lbl = new Label();
            lbl.CssClass = "breadCrumb";
            // Label text is written out without HTML encoding, so the &gt; entity shows as a >
            // separator.
            lbl.Text = "&gt;";
            lbl.Attributes.Add("style", "margin-left: 5px; margin-right: 5px");
            divBreadCrumb.Controls.AddAt(0, lbl);
        }
        #endregion
    }
}
