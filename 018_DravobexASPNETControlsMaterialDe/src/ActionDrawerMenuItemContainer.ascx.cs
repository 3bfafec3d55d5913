/*
 * Completes the menu-item-container user control: the generated half adds a single container div,
 * and this half gives typed access to request state through Context.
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

    public partial class ActionDrawerMenuItemContainer : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawerMenuItemContainer
    {
        /// <summary>
        /// Throws InvalidCastException when Context.Profile holds a type other than DefaultProfile.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }

        /// <summary>
        /// No copy is kept; each access goes back to Context.
        /// </summary>
        protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
