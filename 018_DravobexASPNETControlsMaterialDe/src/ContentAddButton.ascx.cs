/*
 * Builds the add-item button's markup in code while the control is being set up: an HTML comment,
 * then an anchor wrapping an SVG icon. The anchor is also handed to an inherited member so the
 * rest of the control can reach it. Static client IDs make the anchor render with exactly the id
 * it is given.
 */
using AjaxControlToolkit;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Data.Models;
using Dravobex.ASPNET.Utils.LoginSession;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Routing;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class ContentAddButton : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentAddButton
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Children inherit this mode by default, so the anchor below renders as
            // id="__contentaddbutton" rather than with a container-prefixed id.
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            HtmlImage icon = new HtmlImage();
            icon.Src = "~/images/md/icons/shared/contentaddbutton.svg";
            icon.Alt = "";

            HtmlAnchor addButton = new HtmlAnchor();
            addButton.ID = "__contentaddbutton";
            addButton.Title = "Add Item";
            addButton.Controls.Add(new LiteralControl("\r\n    "));
            addButton.Controls.Add(icon);
            addButton.Controls.Add(new LiteralControl("\r\n"));
            // Stores the anchor in an inherited member, because it is otherwise reachable only
            // through the Controls collection.
            __contentaddbutton = addButton;

            Controls.Add(new LiteralControl("\r\n\r\n<!-- CONTENT ADD BUTTON -->\r\n"));
            Controls.Add(addButton);
            Controls.Add(new LiteralControl("    "));
        }
    }
}
