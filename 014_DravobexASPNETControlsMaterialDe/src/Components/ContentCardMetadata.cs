/*
 * Renders one name/value pair of a content card as a div holding a name span and a value span,
 * with an optional image after the value. Key goes into a data-key attribute. ContentCard places
 * these controls in its metadata group divs or keeps them server-side by Key.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentCardMetadata : MaterialDesignUserControl
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string ValueTrailingImageUrl { get; set; }

        #region Constructors

        public ContentCardMetadata()
            : base()
        {
        }

        public ContentCardMetadata(string key, string name, string value)
            : base()
        {
            Key = key;
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Uses the name as the key, so two pairs with the same name collide when stored
        /// server-side by key.
        /// </summary>
        public ContentCardMetadata(string name, string value)
            : base()
        {
            Key = name;
            Name = name;
            Value = value;
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Builds into a separate writer so outer whitespace can be trimmed before writing. Name
        /// and value are HTML-encoded as text and repeated as title attributes for the tooltip.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            using (HtmlTextWriter htmlWriter = new HtmlTextWriter(new System.IO.StringWriter()))
            {
                bool hasValue = !string.IsNullOrEmpty(Value);
                bool hasTrailingImage = !string.IsNullOrEmpty(ValueTrailingImageUrl);

                // Example: Key "size", Name "Size" and Value "2 MB" give a div with data-key
                // "size". It holds a name span "Size", a space, and a value span "2 MB", each span
                // titled with its own text.
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__content_card_metadata");
                if (!string.IsNullOrEmpty(Key))
                {
                    htmlWriter.AddAttribute("data-key", Key);
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__content_card_metadata_name");
                if (!string.IsNullOrEmpty(Name))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, Name);
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                if (!string.IsNullOrEmpty(Name))
                {
                    htmlWriter.WriteEncodedText(Name);
                }
                htmlWriter.RenderEndTag();
                // The space between the spans keeps name and value apart where CSS does not.
                htmlWriter.Write(" ");

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__content_card_metadata_value");
                if (hasValue)
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, Value);
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                if (hasValue)
                {
                    htmlWriter.WriteEncodedText(Value);
                }
                // The image goes inside the value span, after a space only when there is value
                // text.
                if (hasTrailingImage)
                {
                    if (hasValue)
                    {
                        htmlWriter.Write(" ");
                    }

                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__content_card_metadata_value_trailing_image");
                    // ToAbsolute turns an app-relative "~/" path into a path from the site root.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, System.Web.VirtualPathUtility.ToAbsolute(ValueTrailingImageUrl));
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
                    htmlWriter.RenderEndTag();
                }
                htmlWriter.RenderEndTag();

                htmlWriter.RenderEndTag();

                string output = htmlWriter.InnerWriter.ToString();
                writer.Write(output.Trim());
            }
        }

        #endregion Protected Methods
    }
}
