/*
 * Builds a navigation drawer menu item in code: an anchor holding an icon image and a text span,
 * followed by a sibling div with the __navdrawer_menuitem_menuitems_hidden class. No piece is kept
 * in a field here, so other code reaches them only through the Controls collection, whose order is
 * icon, text, then the sibling div.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Web.UI.Design;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.DB;
using System.Data.SqlClient;
using Dravobex.ASPNET.Utils.LoginSession;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class NavDrawerMenuItem : Dravobex.ASPNET.Controls.MaterialDesign.Components.NavDrawerMenuItem
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            HtmlImage icon = new HtmlImage();
            icon.Src = "src";
            icon.Attributes["class"] = "__navdrawer_menuitem_icon";
            icon.Alt = "";

            HtmlGenericControl text = new HtmlGenericControl("span");
            text.Attributes["class"] = "__navdrawer_menuitem_text";

            HtmlAnchor menuItem = new HtmlAnchor();
            menuItem.Attributes["class"] = "__navdrawer_menuitem";
            menuItem.Controls.Add(new LiteralControl("\r\n    "));
            menuItem.Controls.Add(icon);
            menuItem.Controls.Add(new LiteralControl("\r\n    "));
            menuItem.Controls.Add(text);
            menuItem.Controls.Add(new LiteralControl("\r\n"));

            // This div is a sibling of the anchor, not nested in it, so anything placed inside
            // renders after the link rather than within it.
            HtmlGenericControl subItems = new HtmlGenericControl("div");
            subItems.Attributes["class"] = "__navdrawer_menuitem_menuitems_hidden";

            Controls.Add(menuItem);
            Controls.Add(new LiteralControl("\r\n"));
            Controls.Add(subItems);
        }
    }
}
