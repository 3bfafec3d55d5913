/*
 * Configures a toolbar user control whose elements are declared in its markup. OnLoad shows or
 * hides the search, tour, hamburger and user-drawer parts according to the boolean properties and
 * wires their client handlers. SetTitle queues a startup script that sets the title in the
 * browser. OnLoad is the only place these properties are read, so they must be set before it runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

#region NamespaceDeclaration
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
#endregion

    public class ToolBar : UserControl
    {
        /// <summary>
        /// These protected fields are bound to the markup elements with matching IDs.
        /// </summary>
        protected HtmlGenericControl __toolbar_hamburger;
        protected HtmlGenericControl __toolbar_title;
        protected HtmlGenericControl __toolbar_user;
        protected HtmlGenericControl __toolbar_tour;
        protected HtmlImage __toolbar_tour_icon;
        protected HtmlGenericControl __toolbar_search;
        protected HtmlImage __toolbar_search_icon;
        protected HtmlGenericControl __toolbar_search_box;
        protected HtmlInputText __toolbar_search_input;
        protected HtmlImage __toolbar_search_clearIcon;

        /// <summary>
        /// The query string key that carries the search text to SearchHandlerUrl.
        /// </summary>
        public static readonly string SearchValueKey = "_fts";
        public Boolean EnableSearch { get; set; }
        public Boolean HideHamburger { get; set; }
        public Boolean ShowTourStarter { get; set; }
        public String TourStarter_ClientEvents_OnClick { get; set; }
        public Boolean HideUserDrawer { get; set; }
        public String SearchValue { get; set; }
        public String SearchHandlerUrl { get; set; }

        public ToolBar()
        {
            EnableSearch = false;
            HideHamburger = false;
            ShowTourStarter = false;
            HideUserDrawer = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Button : Search
            if (EnableSearch)
            {
                __toolbar_search.Visible = true;

                if (!String.IsNullOrEmpty(SearchHandlerUrl))
                {
                    // Pressing Enter (key code 13) redirects to the absolute form of
                    // SearchHandlerUrl with the text encoded on the client. For example,
                    // "~/Search.aspx" under application "/app" with text "a b" goes to
                    // /app/Search.aspx?_fts=a%20b. Without a handler URL the box is shown, but no
                    // Enter handler is set.
                    __toolbar_search_input.Attributes["onkeyup"] =
                        "if (event.keyCode == 13) md_redirectTo('" + System.Web.VirtualPathUtility.ToAbsolute(SearchHandlerUrl) + "?" + SearchValueKey + "=' + encodeURIComponent(this.value));";
                }

                // Prefill search box if search is active
                if (!String.IsNullOrEmpty(SearchValue))
                {
                    // An existing search value opens the box and shows the input already filled
                    // in.
                    __toolbar_search_input.Value = SearchValue;
                    __toolbar_search_box.Attributes["class"] = "__toolbar_search_box_opened";
                    __toolbar_search_input.Attributes["class"] = "__toolbar_search_input_visible";
                }
            }

            // Button : Nav Drawer (aka hamburger)
            if (HideHamburger) { __toolbar_hamburger.Attributes["style"] = "display:none;"; }

            // Button : Tour
            if (ShowTourStarter)
            {
                __toolbar_tour.Visible = true;

                // The click script is written exactly as given, with no encoding.
                if (!String.IsNullOrEmpty(TourStarter_ClientEvents_OnClick))
                    __toolbar_tour_icon.Attributes["onclick"] = TourStarter_ClientEvents_OnClick;
            }

            // Button : User Drawer
            if (HideUserDrawer) { __toolbar_user.Attributes["style"] = "display:none;"; }
        }

        public void SetTitle(String title)
        {
            // Encoding escapes quotes and backslashes so the title stays inside the single-quoted
            // JavaScript string.
            title = HttpUtility.JavaScriptStringEncode(title);
            // The script is registered under a fixed key for the page type. ASP.NET skips a
            // startup script already registered with that type and key, so only the first SetTitle
            // call in a request takes effect.
            Page.ClientScript.RegisterStartupScript(
                Page.GetType(),
                "SetToolbarTitle",
                "toolbar_setTitle('" + title + "');",
                true // addScriptTags
            );
        }
    }
    #region NamespaceDeclaration
}
#endregion
