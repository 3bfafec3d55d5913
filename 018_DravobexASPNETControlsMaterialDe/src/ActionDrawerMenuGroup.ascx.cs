/*
 * Completes the menu-group user control: the generated partial half builds its hidden-field and
 * items markup, and this half adds shortcuts read from the current Context.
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

    public partial class ActionDrawerMenuGroup : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawerMenuGroup
    {
        /// <summary>
        /// Explicit cast, so a profile of another type throws InvalidCastException, while a null
        /// profile yields null.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }

        /// <summary>
        /// Read from Context on each access, so nothing is cached.
        /// </summary>
        protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
