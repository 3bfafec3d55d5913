/*
 * Renders one action button of a card's action bar as a div wrapping an img. Its CSS classes are
 * built from its flags, and its onclick stops the click from bubbling up to the card. ContentCard
 * adds instances to its static or dynamic action containers.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentCardAction : MaterialDesignUserControl
    {
        public string IconLocation { get; set; }
        public string AlternateText { get; set; }
        public string ClientEvents_OnClick { get; set; }
        public string CssClassName { get; set; }
        public bool IsInactive { get; set; }
        public bool IsListOnly { get; set; }
        
        #region Constructors

        public ContentCardAction()
            : base()
        {
        }

        /// <summary>
        /// IsListOnly has no parameter here and stays false unless it is set afterward.
        /// </summary>
        public ContentCardAction(string iconLocation, string alternateText, string clientEvents_OnClick, string cssClassName = null, bool isInactive = false)
            : base()
        {
            IconLocation = iconLocation;
            AlternateText = alternateText;
            ClientEvents_OnClick = clientEvents_OnClick;
            CssClassName = cssClassName;
            IsInactive = isInactive;
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Builds the markup in a separate string writer, so the output can be trimmed before it is
        /// written to the page.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            using (HtmlTextWriter htmlWriter = new HtmlTextWriter(new System.IO.StringWriter()))
            {
                // Example: CssClassName "delete" with IsInactive true gives
                // "__content_card_actionbar_actions_action delete
                // __content_card_actionbar_actions_action_inactive
                // __content_card_actionbar_actions_action_inactive_hidden".
                string extraClass = "__content_card_actionbar_actions_action";
                if (!string.IsNullOrEmpty(CssClassName))
                {
                    extraClass = extraClass + " " + CssClassName;
                }
                if (IsInactive)
                {
                    extraClass += " __content_card_actionbar_actions_action_inactive __content_card_actionbar_actions_action_inactive_hidden";
                }
                if (IsListOnly)
                {
                    extraClass += " __content_card_actionbar_actions_action_listonly";
                }
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, extraClass);

                if (!string.IsNullOrEmpty(ClientEvents_OnClick))
                {
                    // stopPropagation runs first, so a click on the action does not also trigger
                    // the card div's own onclick.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Onclick, "event.stopPropagation();" + ClientEvents_OnClick);
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                
                if (!string.IsNullOrEmpty(IconLocation))
                {
                    // Attributes added before a RenderBeginTag apply to that tag, so these go on
                    // the img. ResolveUrl is called on the parent, so the action must already sit
                    // in a container when an icon is set.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, this.Parent.ResolveUrl(IconLocation));
                }
                if (!string.IsNullOrEmpty(AlternateText))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Alt, AlternateText);
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, AlternateText);
                }
                // The img is written even with no icon or text, and then has no src or alt.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
                htmlWriter.RenderEndTag();

                htmlWriter.RenderEndTag();

                string output = htmlWriter.InnerWriter.ToString();
                writer.Write(output.Trim());
            }
        }

        #endregion Protected Methods
    }
}
