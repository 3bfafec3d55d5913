namespace Dravobex.ContentCentral.WebUI.Search
{
    public partial class SearchInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CatalogSize;
        protected global::System.Web.UI.ScriptManager scriptManager1;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.TextBox TextBox2;
        protected global::System.Web.UI.WebControls.PlaceHolder phCheckSearchByPacket;
        protected global::System.Web.UI.WebControls.CheckBox checkSearchByPacket;
        protected global::System.Web.UI.WebControls.PlaceHolder phPacketSearch;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl plPacketsWrapper;
        protected global::System.Web.UI.WebControls.PlaceHolder phFullText;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSavedSearches1;
        protected global::System.Web.UI.WebControls.Label lblSavedSearches;
        protected global::System.Web.UI.WebControls.Image iHideFrame1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSavedSearches2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSavedSearches;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Image iHideFrame2;
        protected global::System.Web.UI.WebControls.TextBox textFullText;
        protected global::System.Web.UI.WebControls.CheckBox checkSearchAllVersions;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibSearch;
        protected global::System.Web.UI.WebControls.LinkButton lbClearSearch;
        protected global::System.Web.UI.WebControls.PlaceHolder phCatalogs;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.LinkButton lbCatalogsCheckAll;
        protected global::System.Web.UI.WebControls.LinkButton lbCatalogsUncheckAll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl clCatalogsWrapper;
        protected global::System.Web.UI.WebControls.PlaceHolder phDocTypes;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.LinkButton lbDocTypesCheckAll;
        protected global::System.Web.UI.WebControls.LinkButton lbDocTypesUncheckAll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dtlDocTypesWrapper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFields;
        protected global::System.Web.UI.WebControls.Table tblDocTypeFields;
        protected global::System.Web.UI.WebControls.Table tblSystemFields;
        protected global::System.Web.UI.WebControls.LinkButton lbClearFields;
        protected global::System.Web.UI.WebControls.PlaceHolder phSearchButton;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibSearch2;
        protected global::System.Web.UI.WebControls.CheckBox chbSaveSearch;
        protected global::System.Web.UI.WebControls.Label lblSearchTitle;
        protected global::System.Web.UI.WebControls.TextBox txtSearchTitle;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton igwibApplySavedSearch;
        protected global::System.Web.UI.WebControls.Label lblSearchTitleError;
    }
}
