/*
 * Builds the tool bar's server control tree in code: a hamburger, a title slot, a search area, a
 * tour button and a user icon, all inside one "__toolbar" div. FrameworkInitialize creates each
 * part through the Icon and Element helpers and stores the parts in inherited fields. It nests the
 * search input and clear icon in a search box inside the search container. Literal line breaks
 * between the children lay out the rendered markup.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    /// <summary>
    /// Builds the tool bar markup in code. The search and tour buttons start invisible, and the
    /// code-behind turns them on from its flags.
    /// </summary>
    public class ToolBar : Dravobex.ASPNET.Controls.MaterialDesign.Components.ToolBar
    {
        public ToolBar()
        {
            // This value is the virtual path the control reports as its own.
            AppRelativeVirtualPath = "~/MaterialDesign/Components/ToolBar.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Static mode renders each id exactly as set below, without prefixes from naming
            // containers.
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            // A null class gives this div only its id. Its icon gets no id because no field keeps
            // it.
            __toolbar_hamburger = Element("div", "__toolbar_hamburger", null,
                "\r\n        ", Icon(null, "~/images/md/icons/shared/toolbar-hamburger.svg"),
                "\r\n    ");
            // The click calls a client-side function by name, so the rendered page must define
            // toolbar_hamburger_click.
            __toolbar_hamburger.Attributes["onclick"] = "toolbar_hamburger_click();";

            __toolbar_title = Element("div", "__toolbar_title", null);

            __toolbar_search_input = new HtmlInputText();
            __toolbar_search_input.ID = "__toolbar_search_input";
            // The input starts with the hidden class and its box with the closed class, so the
            // search starts collapsed.
            __toolbar_search_input.Attributes["class"] = "__toolbar_search_input_hidden";
            __toolbar_search_input.Attributes["autocomplete"] = "off";
            __toolbar_search_clearIcon = Icon("__toolbar_search_clearIcon", "~/images/md/icons/shared/toolbar-search-clear.svg");
            __toolbar_search_box = Element("div", "__toolbar_search_box", "__toolbar_search_box_closed",
                "\r\n            ", __toolbar_search_input,
                "\r\n            ", __toolbar_search_clearIcon,
                "\r\n        ");
            __toolbar_search_icon = Icon("__toolbar_search_icon", "~/images/md/icons/shared/toolbar-search.svg");
            __toolbar_search = Element("div", "__toolbar_search", null,
                "\r\n        ", __toolbar_search_icon,
                "\r\n        ", __toolbar_search_box,
                "\r\n    ");
            // While Visible is false, the whole search container and its children render nothing.
            __toolbar_search.Visible = false;

            __toolbar_tour_icon = Icon("__toolbar_tour_icon", "~/images/md/icons/shared/toolbar-tour.svg");
            __toolbar_tour = Element("div", "__toolbar_tour", null,
                "\r\n        ", __toolbar_tour_icon,
                "\r\n    ");
            __toolbar_tour.Visible = false;

            __toolbar_user = Element("div", "__toolbar_user", null,
                "\r\n        ", Icon(null, "~/images/md/icons/shared/toolbar-user.svg"),
                "\r\n    ");

            Controls.Add(new LiteralControl("\r\n\r\n<!-- TOOL BAR -->\r\n"));
            // The outer div goes only into Controls; only its children are kept in fields.
            Controls.Add(Element("div", "__toolbar", null,
                "\r\n    ", __toolbar_hamburger,
                "\r\n    ", __toolbar_title,
                "\r\n    ", __toolbar_search,
                "\r\n    ", __toolbar_tour,
                "\r\n    ", __toolbar_user,
                "\r\n"));
        }

        private static HtmlImage Icon(string id, string source)
        {
            HtmlImage image = new HtmlImage();
            // A null id leaves ID unset, as for the hamburger and user icons.
            if (id != null)
            {
                image.ID = id;
            }
            image.Src = source;
            // An empty alt marks the image as decorative for screen readers.
            image.Alt = "";
            return image;
        }

        /// <summary>
        /// Creates a tag with an id, an optional class and the content items: controls as-is,
        /// anything else as literal text.
        /// </summary>
        private static HtmlGenericControl Element(string tagName, string id, string cssClass, params object[] content)
        {
            HtmlGenericControl element = new HtmlGenericControl(tagName);
            element.ID = id;
            // Every call here passes a null class except the search box, so only that div gets a
            // class attribute.
            if (cssClass != null)
            {
                element.Attributes["class"] = cssClass;
            }
            foreach (object item in content)
            {
                Control control = item as Control;
                // An item that is neither a control nor a string becomes a literal with null text,
                // because item as string yields null.
                element.Controls.Add(control ?? new LiteralControl(item as string));
            }
            return element;
        }
    }
}
