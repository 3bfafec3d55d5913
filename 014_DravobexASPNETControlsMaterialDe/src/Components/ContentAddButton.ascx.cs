/*
 * Renders an anchor that works as an "add" button. The base attribute setup runs first. The anchor
 * then gets a tooltip (a resource default when TooltipText is null or empty), an optional client
 * click handler and its href, each copied from the public properties.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentAddButton : MaterialDesignUserControl
    {
        protected HtmlAnchor __contentaddbutton;

        public string TooltipText { get; set; }
        public string HrefDestination { get; set; }
        public string ClientEvents_OnClick { get; set; }

        public override void SetControlAttributesFromLocalProperties()
        {
            //Set any base control attributes
            base.SetControlAttributesFromLocalProperties();

            //Set text
            if (string.IsNullOrEmpty(TooltipText))
            {
                //Set to default when empty
                __contentaddbutton.Attributes["title"] = GlobalResources.contentaddbutton_AddItem;
            }
            else
            {
                __contentaddbutton.Attributes["title"] = TooltipText;
            }

            //Set click event
            if (!string.IsNullOrEmpty(ClientEvents_OnClick))
            {
                // The onclick attribute is only written when a handler is given; otherwise the
                // anchor keeps whatever onclick attribute it already had.
                __contentaddbutton.Attributes["onclick"] = ClientEvents_OnClick;
            }

            //Set href
            __contentaddbutton.HRef = HrefDestination;
        }
    }
}
