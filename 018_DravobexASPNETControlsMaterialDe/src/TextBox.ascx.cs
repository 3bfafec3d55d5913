using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    /// <summary>
    /// Builds the text box markup in code. The code-behind finds each part by its class among the
    /// direct children of the "__textbox" div, so every part sits at that one level.
    /// </summary>
    public class TextBox : Dravobex.ASPNET.Controls.MaterialDesign.Components.TextBox
    {
        public TextBox()
        {
            // This value is the virtual path the control reports as its own.
            AppRelativeVirtualPath = "~/MaterialDesign/Components/TextBox.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            HtmlInputText input = new HtmlInputText();
            input.Attributes["class"] = "__textbox_input";

            // Hidden until IsMultiLine swaps it with the single-line input.
            HtmlTextArea textArea = new HtmlTextArea();
            textArea.Attributes["class"] = "__textbox_textarea_hidden";

            HtmlGenericControl textBox = Element("div", "__textbox",
                "\r\n    ", Element("div", "__textbox_label_ashint"),
                "\r\n    ", input,
                "\r\n    ", textArea,
                "\r\n    ", Hidden("__textbox_masktype"),
                "\r\n    ", Hidden("__textbox_inputmask"),
                "\r\n    ", Hidden("__textbox_mask_leftpad"),
                "\r\n    ", Hidden("__textbox_mask_rightpad"),
                "\r\n    ", Hidden("__textbox_mask_allowNumericGroupSeparator"),
                "\r\n    ", Hidden("__textbox_validationMask"),
                "\r\n    ", Hidden("__textbox_validationPattern"),
                "\r\n    ", Hidden("__textbox_initialInputValue"),
                "\r\n    ", Element("div", "__textbox_charactercounter_hidden"),
                "\r\n    ", Element("div", "__textbox_message_hidden"),
                "\r\n");

            Controls.Add(new LiteralControl("\r\n\r\n<!-- TEXT BOX -->\r\n"));
            Controls.Add(textBox);
        }

        private static HtmlInputHidden Hidden(string cssClass)
        {
            HtmlInputHidden hidden = new HtmlInputHidden();
            hidden.Attributes["class"] = cssClass;
            return hidden;
        }

        /// <summary>
        /// Creates a tag with a class and appends each content item: controls as-is, anything else
        /// as literal text.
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
