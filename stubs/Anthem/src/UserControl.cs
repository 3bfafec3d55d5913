// Stand-in for Anthem.NET's UserControl: the base class callers derive from; callbacks are answered by the page (see Manager).
namespace Anthem
{
    public class UserControl : System.Web.UI.UserControl
    {
    }
}
