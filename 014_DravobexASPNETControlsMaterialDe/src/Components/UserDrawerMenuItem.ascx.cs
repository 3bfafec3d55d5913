/*
 * Writes a drawer menu link by hand instead of rendering child controls. The markup is built in a
 * separate HtmlTextWriter over a StringWriter, then trimmed and written to the page writer. The
 * output is an anchor holding an img, shown or hidden by class, and a span with the label text and
 * a nested pair of bubble divs. Attributes queued with AddAttribute attach to the next
 * RenderBeginTag, so each group of AddAttribute calls must stay directly before its own tag.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class UserDrawerMenuItem : MaterialDesignUserControl
    {
        public string ItemImage { get; set; }
        public string ItemText { get; set; }
        public string ItemLocationRelative { get; set; }
        public string ItemLocationAbsolute { get; set; }
        public string Target { get; set; }
        public string ClientEvents_OnClick { get; set; }
        public string BubbleContent { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            using (HtmlTextWriter htmlWriter = new HtmlTextWriter(new StringWriter()))
            {
                //Container
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__userdrawer_menuitem");
                if (!string.IsNullOrEmpty(this.ID))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, this.ID);
                }
                // A relative location wins over an absolute one. VirtualPathUtility.ToAbsolute
                // expands an app-relative path such as "~/page.aspx" against the application root.
                // With neither location set, the anchor has no href.
                if (!string.IsNullOrEmpty(ItemLocationRelative))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, VirtualPathUtility.ToAbsolute(ItemLocationRelative));
                }
                else if (!string.IsNullOrEmpty(ItemLocationAbsolute))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, ItemLocationAbsolute);
                }
                if (!string.IsNullOrEmpty(Target))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Target, Target);
                }
                if (!string.IsNullOrEmpty(ClientEvents_OnClick))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Onclick, ClientEvents_OnClick);
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.A);

                //Icon
                if (!string.IsNullOrEmpty(ItemImage))
                {
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__userdrawer_menuitem_icon");
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, VirtualPathUtility.ToAbsolute(ItemImage));
                    if (!string.IsNullOrEmpty(ItemText))
                    {
                        htmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, this.ItemText);
                    }
                }
                else
                {
                    // The img tag is written even without an image, only hidden by class, so the
                    // markup keeps the same structure in both cases.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__userdrawer_menuitem_icon_hidden");
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
                htmlWriter.RenderEndTag();

                //Label
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__userdrawer_menuitem_text");
                // The extra margin and normal weight apply only to text shown without an icon.
                if (!string.IsNullOrEmpty(ItemText) && string.IsNullOrEmpty(ItemImage))
                {
                    //Provide extra margin if no image present
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Style, "margin-left:24px;font-weight:normal");
                }
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                if (!string.IsNullOrEmpty(ItemText))
                {
                    // ItemText and BubbleContent are written as given, without encoding, so any
                    // markup they contain is emitted as HTML.
                    htmlWriter.Write(ItemText);
                }


                //Set bubble content
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, string.IsNullOrEmpty(BubbleContent) ? "__userdrawer_bubblecontent_container __userdrawer_bubblecontent_container_hidden" : "__userdrawer_bubblecontent_container");
                // The bubble divs sit inside the label span and are always emitted; an empty
                // BubbleContent only adds the hidden class to the outer div.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__userdrawer_bubblecontent");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                htmlWriter.Write(BubbleContent);

                //End bubble container and children divs
                htmlWriter.RenderEndTag();
                // The four RenderEndTag calls close, in order, the inner div, the outer div, the
                // span and the anchor; the img was already closed above.
                htmlWriter.RenderEndTag();

                //End label
                htmlWriter.RenderEndTag();

                //End link
                htmlWriter.RenderEndTag();

                // render to asp.net control
                string html = htmlWriter.InnerWriter.ToString();
                // Surrounding whitespace is trimmed from the built markup before it is written to
                // the page.
                writer.Write(html.Trim());
            }
        }
    }
}
