namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    /// <summary>
    /// Query string keys shared by the classic admin pages. The detail and delete pages read the
    /// record id from Request.QueryString["id"].
    /// </summary>
    public static class CommonUtil
    {
        public static class QuerystringKey
        {
            public const string ID = "id";
        }
    }
}
