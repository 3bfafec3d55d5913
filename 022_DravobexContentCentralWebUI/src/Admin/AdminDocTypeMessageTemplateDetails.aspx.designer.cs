namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMessageTemplateDetails
    {
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplateDetails wucMessageTemplateDetails1;
    }
}
