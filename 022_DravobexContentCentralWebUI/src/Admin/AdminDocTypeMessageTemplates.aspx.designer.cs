namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeMessageTemplates
    {
        protected wucAdminTop WucAdminTop1;
        protected wucMessageTemplates wucMessageTemplates1;
    }
}
