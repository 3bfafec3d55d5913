namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class CheckOut
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_itemName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_skipMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_alreadyCheckedOutByAnotherUser;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_sendCheckInRequestToUser;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_sendCheckInRequestToAdmin;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_checkOut;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
    }
}
