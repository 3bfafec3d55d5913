/*
 * Completes the tab user control: the generated half emits a literal marker and a tab-content div,
 * and this half adds shortcuts to request state via Context.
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

    public partial class Tab : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.Tab
    {
        /// <summary>
        /// A non-DefaultProfile profile makes this cast throw, while a null profile returns null.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }

        /// <summary>
        /// Fetched from Context on every access.
        /// </summary>
        protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
