using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    /// <summary>
    /// Builds the message box markup in code: the title, body and detail slots that the
    /// messagebox_show* scripts fill, the hidden confirmation id and the button group.
    /// </summary>
    public class Core : Dravobex.ASPNET.Controls.MaterialDesign.Components.Core
    {
        public Core()
        {
            // This value is the virtual path the control reports as its own.
            AppRelativeVirtualPath = "~/MaterialDesign/Components/Core.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            HtmlInputHidden confirmedId = new HtmlInputHidden();
            confirmedId.ID = "__messagebox_confirmedid";

            // Stored in the inherited field; the scripts put the close, yes and no buttons in it.
            ButtonGroup buttons = new ButtonGroup();
            buttons.ID = "__messagebox_buttons";
            buttons.GroupStyle = Dravobex.ASPNET.Controls.MaterialDesign.Components.ButtonGroup.GroupStyleType.MessageBoxRightAlign;
            __messagebox_buttons = buttons;

            HtmlGenericControl messageBox = new HtmlGenericControl("div");
            messageBox.ID = "__messagebox";
            messageBox.Attributes["class"] = "__messagebox_hidden";
            messageBox.Controls.Add(new LiteralControl("\r\n    <div id=\"__messagebox_title\"></div>\r\n    <div id=\"__messagebox_body\"></div>\r\n    <div id=\"__messagebox_bodydetail\"></div>\r\n    "));
            messageBox.Controls.Add(confirmedId);
            messageBox.Controls.Add(new LiteralControl("\r\n    "));
            messageBox.Controls.Add(buttons);
            messageBox.Controls.Add(new LiteralControl("\r\n"));

            Controls.Add(new LiteralControl("\r\n\r\n<!-- CORE -->\r\n"));
            Controls.Add(messageBox);
        }
    }
}
