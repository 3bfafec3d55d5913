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

        /// <summary>
        /// The menu hides items through this (the child controls are web controls).
        /// </summary>
        bool Visible { get; set; }
    }
}
