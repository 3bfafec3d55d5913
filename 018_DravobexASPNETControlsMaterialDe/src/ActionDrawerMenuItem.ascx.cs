/*
 * Completes the menu-item user control: the generated half builds an anchor holding a hidden
 * field, an icon image and a text span, and this half exposes Context shortcuts.
 */
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public partial class ActionDrawerMenuItem : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawerMenuItem
    {
        /// <summary>
        /// A profile object of a different type makes this cast throw, while null passes through.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }

        /// <summary>
        /// Looked up through Context each time it is read.
        /// </summary>
        protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
