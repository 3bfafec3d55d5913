namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminEventViewer
    {
        protected global::System.Web.UI.ScriptManager scriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblAction;
        protected global::System.Web.UI.WebControls.DropDownList listAction;
        protected global::System.Web.UI.WebControls.Label lblUserBy;
        protected global::System.Web.UI.WebControls.DropDownList listUserType;
        protected global::System.Web.UI.WebControls.Panel panelUserName;
        protected global::System.Web.UI.WebControls.DropDownList listUserName;
        protected global::System.Web.UI.WebControls.Label lblFromDate;
        protected global::Infragistics.Web.UI.EditorControls.WebDatePicker wdcFrom;
        protected global::Infragistics.Web.UI.EditorControls.WebMonthCalendar WebMonthCalendar1;
        protected global::System.Web.UI.WebControls.Label lblToDate;
        protected global::Infragistics.Web.UI.EditorControls.WebDatePicker wdcTo;
        protected global::Infragistics.Web.UI.EditorControls.WebMonthCalendar WebMonthCalendar2;
        protected global::System.Web.UI.WebControls.Label lblView;
        protected global::System.Web.UI.WebControls.DropDownList listPerPage;
        protected global::System.Web.UI.WebControls.Label lblSort;
        protected global::System.Web.UI.WebControls.DropDownList listSort;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibApply;
        protected global::Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvLog;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibBack;
    }
}
