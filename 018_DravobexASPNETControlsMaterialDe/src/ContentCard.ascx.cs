/*
 * Assembles the whole HTML tree of one content card in code, using a helper that turns a tag, a
 * class and a mixed list of child controls and raw markup strings into an element. The card holds
 * a hidden input, four info blocks, a thumbnail area and an action bar with a selection checkbox.
 * Parts are built innermost first and nested by passing them into their parent's content list, so
 * each list's order is also its render order.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.DB;
using System.Data.SqlClient;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.Fields;
using Dravobex.ASPNET.Utils.LoginSession;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    public class ContentCard : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            HtmlInputHidden cardObject = new HtmlInputHidden();
            cardObject.Attributes["class"] = "__content_card_object";

            // The overlay's inline mouse handlers call page script functions by name, so those
            // functions have to be defined on any page that hosts the card.
            HtmlGenericControl info1 = Element("div", "__content_card_info1",
                "\r\n        <div class=\"__content_card_info1_overlay\" onmouseover=\"card_info1_overlay_mouseover(event);\" onmouseout=\"card_info1_overlay_mouseout(event);\" onmousemove=\"card_info1_overlay_mousemove(event);\"></div>\r\n        ",
                Element("div", "__content_card_metadatagroup"),
                "\r\n    ");

            HtmlGenericControl info2 = Element("div", "__content_card_info2",
                "\r\n        ",
                Element("div", "__content_card_metadatagroup"),
                "\r\n    ");

            HtmlGenericControl info3 = Element("div", "__content_card_info3",
                "\r\n        ",
                Element("div", "__content_card_metadatagroup"),
                "\r\n    ");

            HtmlGenericControl thumbnailText = Element("div", "__content_card_thumbnail_text");
            thumbnailText.Attributes["alt"] = "";

            HtmlImage thumbnailImage = new HtmlImage();
            thumbnailImage.Attributes["class"] = "__content_card_thumbnail_img";
            thumbnailImage.Alt = "";

            HtmlGenericControl thumbnailOverlay = Element("div", "__content_card_thumbnail_overlay_hidden",
                "\r\n            ",
                Element("div", "__content_card_thumbnail_overlay_filetype",
                    "\r\n                ",
                    Element("span", "__content_card_thumbnail_overlay_filetype_text"),
                    "\r\n            "),
                "\r\n        ");

            HtmlGenericControl thumbnail = Element("div", "__content_card_thumbnail",
                "\r\n        ", thumbnailText,
                "\r\n        ", thumbnailImage,
                "\r\n        ", thumbnailOverlay,
                "\r\n    ");

            HtmlInputCheckBox selectorCheckBox = new HtmlInputCheckBox();
            selectorCheckBox.Attributes["class"] = "__content_card_selector_checkbox";
            // The false argument is passed through to the page script as written. autocomplete off
            // keeps the browser from restoring an earlier checked state when the page is reloaded.
            selectorCheckBox.Attributes["onchange"] = "card_selector_selectChanged(this,false);";
            selectorCheckBox.Attributes["autocomplete"] = "off";

            HtmlGenericControl selectorLabel = Element("label", "__content_card_selector_checkbox_label", "<span></span>");
            selectorLabel.Attributes["title"] = "Select";

            HtmlGenericControl selector = Element("div", "__content_card_selector_hidden",
                "\r\n            ", selectorCheckBox, selectorLabel,
                "\r\n        ");
            selector.ID = "check_content_card_selector";
            // Stops clicks on the checkbox or its label from bubbling up to the card and anything
            // above it.
            selector.Attributes["onclick"] = "event.stopPropagation();";
            // Hands the selector div to an inherited member so other code of the control can reach
            // it after setup.
            check_content_card_selector = selector;

            HtmlGenericControl actionBar = Element("div", "__content_card_actionbar_hidden",
                "\r\n        ", selector,
                "\r\n        ", Element("div", "__content_card_actionbar_actions_static"),
                "\r\n        ", Element("div", "__content_card_actionbar_actions_dynamic_hidden"),
                "\r\n    ");

            // The info0 wrapper is split across two literal strings, with its two text divs placed
            // between them. This works because all children render as text in sequence, but it
            // means info0 itself is not a server control and code cannot reach it.
            HtmlGenericControl card = Element("div", "__content_card",
                "\r\n    ", cardObject,
                "\r\n    \r\n    <div class=\"__content_card_info0\">\r\n        ",
                Element("div", "__content_card_info0_primarytext"),
                "\r\n        ",
                Element("div", "__content_card_info0_secondarytext_visible"),
                "\r\n    </div>\r\n    ", info1,
                "\r\n    ", info2,
                "\r\n    ", info3,
                "\r\n    <div class=\"__content_card_marginbottom\"></div>\r\n\r\n    ", thumbnail,
                "\r\n\r\n    ", actionBar,
                "\r\n");
            card.Attributes["onmouseover"] = "card_mouseover(this);";
            card.Attributes["onmouseout"] = "card_mouseout(this);";

            Controls.Add(new LiteralControl("\r\n\r\n<!-- CONTENT CARD -->\r\n"));
            Controls.Add(card);
        }

        /// <summary>
        /// Appends each content item in order: controls are added as they are, strings become
        /// LiteralControls written verbatim without HTML encoding, and any other value becomes an
        /// empty literal. With no items, for example Element("div", "x"), the result renders as
        /// &lt;div class="x"&gt;&lt;/div&gt;.
        /// </summary>
        private static HtmlGenericControl Element(string tagName, string cssClass, params object[] content)
        {
            HtmlGenericControl element = new HtmlGenericControl(tagName);
            element.Attributes["class"] = cssClass;
            foreach (object item in content)
            {
                Control control = item as Control;
                element.Controls.Add(control ?? new LiteralControl(item as string));
            }
            return element;
        }
    }
}
