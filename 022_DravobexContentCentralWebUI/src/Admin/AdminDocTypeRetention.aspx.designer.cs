namespace Dravobex.ContentCentral.WebUI.Admin
{

    public partial class AdminDocTypeRetention
    {

        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;

        protected wucAdminTop WucAdminTop1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::System.Web.UI.WebControls.Label labelCatalogName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label10;

        protected global::System.Web.UI.WebControls.Label labelCatalogDescription;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label labelDocType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.Label labelDocTypeDescription;

        protected global::System.Web.UI.WebControls.CheckBox checkEnablePolicy;

        protected global::System.Web.UI.WebControls.Label labelPeriod;

        protected global::Infragistics.Web.UI.EditorControls.WebNumericEditor textPeriodMultiplier;

        protected global::System.Web.UI.WebControls.DropDownList listPeriodBase;

        protected global::System.Web.UI.WebControls.Label labelFrequency;

        protected global::System.Web.UI.WebControls.DropDownList listFrequencyType;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanFrequency;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl labelFrequency1;

        protected global::Infragistics.Web.UI.EditorControls.WebNumericEditor textFrequencyStartDay;

        protected global::System.Web.UI.WebControls.Label labelFrequency2;

        protected global::System.Web.UI.WebControls.DropDownList listStartHour;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

    }
}
