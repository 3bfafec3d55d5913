using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    /// <summary>
    /// Action box asking for the page range of a streamed PDF; its values travel in hidden fields.
    /// </summary>
    public interface PdfStreamingPageRangeView_I : IUserControlViewBase
    {
    }
}
