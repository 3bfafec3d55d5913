/*
 * Extends the drawer-menu group with an action enum type and an action enum value, each settable
 * as text through the type converter named on it.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu
{
    public class LocalActionDrawerMenuGroup : ActionDrawerMenuGroup, ILocalActionDrawerMenuChildControl
    {
        [TypeConverter(typeof(ActionDrawerEnumTypeTypeConverter))]
        public Type ActionDrawerActionEnumType { get; set; }

        [TypeConverter(typeof(ActionDrawerEnumValueTypeConverter))]
        public Enum ActionDrawerActionEnumValue { get; set; }
    }
}
