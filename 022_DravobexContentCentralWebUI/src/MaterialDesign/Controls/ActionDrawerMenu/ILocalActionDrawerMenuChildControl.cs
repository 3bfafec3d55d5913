using System;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu
{
    /// <summary>
    /// Child control of an action drawer menu.
    /// </summary>
    public interface ILocalActionDrawerMenuChildControl
    {
        /// <summary>
        /// The property is typed as Enum so a menu can use any enum for its actions.
        /// </summary>
        Enum ActionDrawerActionEnumValue { get; set; }
    }
}
