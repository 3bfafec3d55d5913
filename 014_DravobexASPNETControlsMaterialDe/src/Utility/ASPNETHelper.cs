/*
 * Extension method that walks a control's parent chain and reports whether any ancestor's type has
 * the given simple name.
 */
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Utility
{
    public static class ASPNETHelper
    {
        public static bool ControlAncestorIsType(this Control control, System.Type T)
        {
            while (control.Parent != null)
            {
                // Only Name is compared, so same-named types from different namespaces also match.
                if (control.Parent.GetType().Name == T.Name)
                    return true;
                control = control.Parent;
            }
            return false;
        }
    }
}
