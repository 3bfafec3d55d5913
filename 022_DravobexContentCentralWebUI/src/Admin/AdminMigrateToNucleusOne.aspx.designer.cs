namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminMigrateToNucleusOne
    {
        protected global::Dravobex.ContentCentral.WebUI.Admin.wucAdminTop WucAdminTop1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblMigrationNote;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMigrationStatus;
        protected global::System.Web.UI.WebControls.Label lblMigrationStatus;
        protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgMigration;
        protected global::System.Web.UI.WebControls.HyperLink hlSection;
        protected global::System.Web.UI.WebControls.LinkButton hlMigrationLog;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_CatalogsAndDocTypes;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_CatalogsAndDocTypesNote;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divConflictingDTFs;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgConflictingDTFs;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_Users;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_UsersNote;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_DocsAndFolders;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_DocsAndFoldersNote;
        protected global::System.Web.UI.WebControls.Label lblMigrationConfigGeneral;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox textApiKey;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibTestConnection;
        protected global::System.Web.UI.WebControls.Label lblDestinationN1Org;
        protected global::System.Web.UI.WebControls.DropDownList listDestinationN1Org;
        protected global::System.Web.UI.WebControls.Label lblMissingDocumentFileHandling;
        protected global::System.Web.UI.WebControls.RadioButton radioMissingDocumentFileHandlingStopWithError;
        protected global::System.Web.UI.WebControls.RadioButton radioMissingDocumentFileHandlingSubstituteWithPlaceholderFile;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hrBeingFinishSeparator;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBegin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMigrationTask_Finalization;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_Finalization;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_FinalizationNote;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_FinalizationInProgress;
        protected global::System.Web.UI.WebControls.Label lblMigrationTask_FinalizationComplete;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibFinalize;
        protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    }
}
