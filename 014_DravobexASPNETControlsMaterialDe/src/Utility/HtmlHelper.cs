/*
 * Static helpers for Web Forms markup. They write stylesheet link and script tags to an
 * HtmlTextWriter, wrap a rendered script tag as a string or LiteralControl, build a stylesheet
 * HtmlLink control, find controls by CSS class or by ID, and append a suffix to IDs across a
 * control tree. The string and control script helpers both render through RenderScriptElement into
 * a StringWriter, so they produce the same markup. Class searches look only at the given
 * collection, while the ID search walks the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Utility
{
    public static class HtmlHelper
    {
        #region Element Render Methods
        public static void RenderStylesheetLinkElement(HtmlTextWriter writer, String href)
        {
            // The writer attaches pending attributes to the next tag it begins, so all three must
            // be added before RenderBeginTag. The link tag gets no content.
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
            writer.AddAttribute(HtmlTextWriterAttribute.Rel, "stylesheet");
            writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
            writer.RenderBeginTag(HtmlTextWriterTag.Link);
            writer.RenderEndTag();
        }
        public static void RenderReferenceScriptElement(HtmlTextWriter writer, String src)
        {
            // The script element gets no body, so only src supplies the code.
            writer.AddAttribute(HtmlTextWriterAttribute.Src, src);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/javascript");
            writer.RenderBeginTag(HtmlTextWriterTag.Script);
            writer.RenderEndTag();
        }
        public static void RenderScriptElement(HtmlTextWriter writer, String script, String id_optional = null)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/javascript");
            // The id attribute is written only for a non-empty id, so both null and empty leave it
            // out.
            if (!String.IsNullOrEmpty(id_optional))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, id_optional);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Script);
            // The script text is written as given, followed by a line break, between the open and
            // close tags.
            writer.WriteLine(script);
            writer.RenderEndTag();
        }

        public static string GetScriptElementAsString(string script, String id_optional = null)
        {
            using (var writer = new HtmlTextWriter(new StringWriter()))
            {
                HtmlHelper.RenderScriptElement(writer, script, id_optional);
                // InnerWriter is the StringWriter created above, so ToString returns everything
                // rendered. It is read before the using block disposes the writer.
                return writer.InnerWriter.ToString();
            }
        }
        public static LiteralControl GetScriptAsControl(string script, string id_optional = null)
        {
            using (var writer = new HtmlTextWriter(new StringWriter()))
            {
                HtmlHelper.RenderScriptElement(writer, script, id_optional);
                // The rendered markup becomes a literal control that can be added to a page's
                // control collection.
                return new LiteralControl(writer.InnerWriter.ToString());
            }
        }
        #endregion
        #region Control Generation
        public static HtmlLink GetCssLink(string cssLocation, string id = null)
        {
            HtmlLink link = new HtmlLink();
            link.Href = cssLocation;
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            if (!String.IsNullOrEmpty(id))
            {
                link.ID = id;
            }
            return link;
        }
        #endregion
        #region Control Search
        /// <summary>
        /// Checks only the direct members of the collection, in order, and returns the first
        /// control of type T whose space-separated class list holds className1 or className2 as a
        /// whole entry. For example, class "btn  primary" matches "primary" but not "prim".
        /// Controls of other types, or with no class attribute, are skipped, and null is returned
        /// when nothing matches.
        /// </summary>
        private static T GetHtmlControlByClassNameInternal<T>(ControlCollection controls, string className1, string className2 = null) where T : HtmlControl
        {
            foreach (var control in controls)
            {
                T c = control as T;
                if (c != null)
                {
                    //we may or may not have the "class" attribute
                    if (c.Attributes["class"] != null)
                    {
                        // Each name is tested only if it is non-empty, so passing two empty names
                        // always yields null.
                        if (!String.IsNullOrEmpty(className1))
                        {
                            if (c.Attributes["class"].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(className1))
                            {
                                return (T)c;
                            }
                        }
                        if (!String.IsNullOrEmpty(className2))
                        {
                            if (c.Attributes["class"].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(className2))
                            {
                                return (T)c;
                            }
                        }
                    }
                }
            }
            return null;
        }
        public static HtmlControl GetHtmlControlByClassName(ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlControl>(controls, className1, className2);
        }
        /// <summary>
        /// Unlike the HtmlControl, input and textarea variants, this one is an extension method, so
        /// it can be called as controls.GetGenericControlByClassName(...).
        /// </summary>
        public static HtmlGenericControl GetGenericControlByClassName(this ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlGenericControl>(controls, className1, className2);
        }
        public static HtmlInputControl GetInputControlByClassName(ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlInputControl>(controls, className1, className2);
        }
        public static HtmlTextArea GetTextAreaControlByClassName(ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlTextArea>(controls, className1, className2);
        }
        public static HtmlImage GetImgControlByClassName(this ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlImage>(controls, className1, className2);
        }
        public static HtmlAnchor GetAnchorControlByClassName(this ControlCollection controls, string className1, string className2 = null)
        {
            return GetHtmlControlByClassNameInternal<HtmlAnchor>(controls, className1, className2);
        }

        public static Control FindControlRecursive(Control control, string id)
        {
            // A null start yields null at once, which also ends the recursion safely.
            if (control == null) return null;
            //try to find the control at the current level
            Control ctrl = control.FindControl(id);

            if (ctrl == null)
            {
                //search the children
                foreach (Control child in control.Controls)
                {
                    // Children are searched in order, depth first, and the loop stops at the first
                    // non-null result. Null comes back only when neither FindControl nor any
                    // descendant finds the id.
                    ctrl = FindControlRecursive(child, id);

                    if (ctrl != null) break;
                }
            }
            return ctrl;
        }
        #endregion
        #region Control Mutators
        public static void SetControlIdsWithSuffixRecursive(Control control, String mainId, String idSuffix)
        {
            // The root takes mainId plus the suffix whatever its current ID is. Descendants keep
            // their own ID with the suffix appended, so "txt" with suffix "_2" becomes "txt_2".
            control.ID = mainId + idSuffix;
            //depth first traversal using a stack
            Stack<Control> stack = new Stack<Control>(control.Controls.Cast<Control>());
            while (stack.Count >= 1)
            {
                Control current = stack.Pop();
                // Descendants without an ID stay unset, but their children are still pushed and
                // renamed.
                if (!String.IsNullOrEmpty(current.ID))
                {
                    current.ID = current.ID + idSuffix;
                }
                foreach (Control child in current.Controls) //note that a LiteralControl may not have any attached controls
                {
                    // Children pushed here are popped last-in first-out, so siblings are renamed
                    // in reverse order.
                    stack.Push(child);
                }
            }
        }
        #endregion
    }
}
