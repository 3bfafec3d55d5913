// Stand-in for NeatUpload's HttpPostedFileEx: only named by a using alias (022 DocumentsController.3); no member is called.
namespace Brettle.Web.NeatUpload
{
    public sealed class HttpPostedFileEx
    {
        private HttpPostedFileEx()
        {
        }
    }
}
