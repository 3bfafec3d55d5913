namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
	public partial class Assign
	{
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_itemName;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_skipMessage;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_assignItemControls;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_assignmentType;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_packetTemplate;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_approvalProcess;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_priority;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_singleUser;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_note;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
	}
}
