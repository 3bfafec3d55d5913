namespace Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces
{
    /// <summary>
    /// A settings page shown by MainForm. MainForm shows BannerText above the page, offers Apply
    /// only when ShowApply is set, and leaves the page when ApplyClicked returns true or after
    /// CancelClicked.
    /// </summary>
    public interface IContentUserControl
    {
        /// <summary>
        /// Gets the banner text for the user control
        /// </summary>
        string BannerText { get; }

        /// <summary>
        /// Gets a value indicating if the apply button should be displayed for the
        /// user control
        /// </summary>
        bool ShowApply { get; }

        /// <summary>
        /// Gets a value indicating if data should be reloaded for the current control
        /// when it is shown again (after being hidden)
        /// </summary>
        bool ReloadDataOnShow { get; }

        /// <summary>
        /// Displays the user control
        /// </summary>
        /// <returns>True if the control was displayed successfully, otherwise false</returns>
        bool ShowControl();

        /// <summary>
        /// Handles the Apply button being clicked. Returns false when the changes could not be
        /// applied, which keeps the control open.
        /// </summary>
        bool ApplyClicked();

        /// <summary>
        /// Handles the Cancel button being clicked and ensures all changes made are
        /// not applied.
        /// </summary>
        void CancelClicked();
    }
}
