namespace Dravobex.ContentCentral.WebUI.Pref
{
    public partial class PrefEventViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl styleHead;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scriptManager1;
        protected wucPrefTop WucPrefTop1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblAction;
        protected global::System.Web.UI.WebControls.DropDownList listAction;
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
