/*
 * Completes the menu-header user control: the generated half builds a div holding a text span, and
 * this half adds shortcuts to request state taken from Context.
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

    public partial class ActionDrawerMenuHeader : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawerMenuHeader
    {
        /// <summary>
        /// Casting fails with InvalidCastException if the configured profile is not a
        /// DefaultProfile.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }

        /// <summary>
        /// Returns the HttpApplication handling the current request.
        /// </summary>
        protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
