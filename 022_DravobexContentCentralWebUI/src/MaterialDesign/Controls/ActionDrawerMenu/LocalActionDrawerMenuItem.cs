/*
 * Extends the drawer-menu item with an action enum value, settable as text through its type
 * converter.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu
{
    public class LocalActionDrawerMenuItem : ActionDrawerMenuItem, ILocalActionDrawerMenuChildControl
    {
        [TypeConverter(typeof(ActionDrawerEnumValueTypeConverter))]
        public Enum ActionDrawerActionEnumValue { get; set; }
    }
}
