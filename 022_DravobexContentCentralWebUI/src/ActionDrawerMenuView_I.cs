/*
 * Action drawer menu view. It exposes the default root menu groups and, for each group, the
 * default order of its child controls. It also lets the presenter set the order of a group's menu
 * item controls.
 */
using System.Web;
using System.Collections.ObjectModel;

namespace Dravobex.ContentCentral.WebUI
{
    public interface ActionDrawerMenuView_I : Base.IUserControlViewBase
    {
        WebUI.MaterialDesign.Controls.ActionDrawerMenu.LocalActionDrawerMenuGroup[] DefaultRootMenuGroups { get; }
        ReadOnlyDictionary<WebUI.MaterialDesign.Controls.ActionDrawerMenu.LocalActionDrawerMenuGroup, WebUI.MaterialDesign.Controls.ActionDrawerMenu.ILocalActionDrawerMenuChildControl[]> DefaultMenuItemOrder { get; }
        void SetMenuGroupControlOrder(WebUI.MaterialDesign.Controls.ActionDrawerMenu.LocalActionDrawerMenuGroup menuGroup, ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControl[] menuItem);
    }
}
