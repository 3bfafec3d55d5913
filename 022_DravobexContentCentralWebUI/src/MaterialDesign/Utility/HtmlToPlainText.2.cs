using System.Text;

using HtmlAgilityPack;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
    public static partial class HtmlToPlainText
    {
        /// <summary>
        /// Appends the plain text of a node and its children: text is collapsed by ProcessText,
        /// comments and ignored elements give nothing, br and block elements start a new line.
        /// </summary>
        private static void ConvertNode(StringBuilder builder, ref TextState state, HtmlNode node)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Text:
                    ProcessText(builder, ref state, ((HtmlTextNode)node).Text);
                    break;
                case HtmlNodeType.Document:
                case HtmlNodeType.Element:
                    string tag = node.Name.ToLowerInvariant();
                    if (IsIgnoredElement(tag)) { break; }
                    if (tag == "br")
                    {
                        builder.AppendLine();
                        state = TextState.StartLine;
                        break;
                    }
                    bool isBlock = IsBlockElement(tag);
                    if (isBlock && state != TextState.StartLine)
                    {
                        builder.AppendLine();
                        state = TextState.StartLine;
                    }
                    foreach (HtmlNode child in node.ChildNodes)
                    {
                        ConvertNode(builder, ref state, child);
                    }
                    if (isBlock && state != TextState.StartLine)
                    {
                        builder.AppendLine();
                        state = TextState.StartLine;
                    }
                    break;
            }
        }
    }
}
