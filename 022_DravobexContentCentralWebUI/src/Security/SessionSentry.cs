using System.Web;
using System.Web.Security;

namespace Dravobex.ContentCentral.WebUI.Security
{ }
