using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using HtmlAgilityPack;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
    /// <summary>
    /// Converts HTML markup to plain text with default options.
    /// </summary>
    public static partial class HtmlToPlainText
    {
        /// <summary>
        /// Tracks whitespace collapsing across text nodes so a run of spaces, tabs or newlines
        /// becomes at most one space, and none at the start of a line.
        /// </summary>
        enum TextState
        {
            StartLine,
            NotWhiteSpace,
            WhiteSpace,
        }

        /// <summary>
        /// Converts HTML markup to plain text with default options.
        /// </summary>
        /// <param name="html">HTML markup to convert.</param>
        /// <param name="preserveLineBreaksAsHtml">TRUE: carriage return/newline sequences and newline characters are replaced by html &lt;br&gt;. FALSE: newline and carriage return characters are left as is.</param>
        /// <returns>String containing plain text.</returns>
        public static string Convert(string html, bool preserveLineBreaksAsHtml = false)
        {
            if (string.IsNullOrEmpty(html)) { return string.Empty; }

            // HtmlAgilityPack tolerates malformed markup, so unbalanced tags still produce a tree
            // rather than failing.
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(html);

            StringBuilder stringBuilder = new StringBuilder();
            TextState textState = TextState.StartLine;
            ConvertNode(stringBuilder, ref textState, htmlDocument.DocumentNode);

            // Trim drops a trailing pending space or newline left by the last block element.
            string output = stringBuilder.ToString().Trim();
            if (preserveLineBreaksAsHtml)
            {
                // The "\r\n" pair must be replaced before lone "\n", or each pair would yield a
                // stray "\r" before the break.
                output = output.Replace("\r\n", "<br>").Replace("\n", "<br>");
            }

            return output;
        }
        /// <summary>
        /// Process input html and appends plain text to string builder.
        /// </summary>
        /// <param name="builder">Output plain text.</param>
        /// <param name="state">Current state of empty space processing (to maintain one space instead sequence of spaces).</param>
        /// <param name="text">Html text to process.</param>
        private static void ProcessText(StringBuilder builder, ref TextState state, string text)
        {
            // Entities are decoded before whitespace is examined, so a decoded non-breaking space
            // also collapses into a single space.
            text = WebUtility.HtmlDecode(text);
            foreach (var c in text)
            {
                if (char.IsWhiteSpace(c))
                {
                    // Whitespace at the start of a line never moves to WhiteSpace, so leading
                    // blanks are dropped; only a run after visible text emits one space.
                    if (state == TextState.NotWhiteSpace) { state = TextState.WhiteSpace; }
                }
                else
                {
                    // The pending space is written only when the next visible character arrives,
                    // so trailing whitespace is never emitted.
                    if (state == TextState.WhiteSpace) { builder.Append(' '); }
                    builder.Append(c);
                    state = TextState.NotWhiteSpace;
                }
            }
        }
        /// <summary>
        /// Returns true if this tag is a block element (adds new lines).
        /// </summary>
        /// <param name="tag">Tag to check.</param>
        /// <returns>TRUE: is block element, FALSE: otherwise.</returns>
        private static bool IsBlockElement(string tag)
        {
            // Lookup is case-sensitive, so callers must pass lower-case tag names.
            var blockTags = new HashSet<string> { "div", "p", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "section", "article", "header", "footer", "main", "aside", "ul", "ol", "li", "table", "tr", "td", "th", "thead", "tbody", "tfoot" };
            return blockTags.Contains(tag);
        }
        /// <summary>
        /// Returns true if this tag should be ignored (its content is ignored).
        /// </summary>
        /// <param name="tag">Tag to check.</param>
        /// <returns>TRUE: ignored element, FALSE: otherwise.</returns>
        private static bool IsIgnoredElement(string tag)
        {
            // Content of these tags is skipped entirely, so script bodies and style rules never
            // appear in the text.
            var ignoredTags = new HashSet<string> { "script", "style", "head" };
            return ignoredTags.Contains(tag);
        }
    }
}
