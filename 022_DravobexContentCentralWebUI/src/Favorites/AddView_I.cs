/*
 * Add-to-favorites prompt with write-only button text and confirmation message, and read-write
 * items total text.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
    public interface AddView_I : IUserControlViewBase
    {
        string SubmitButtonText { set; }
        string ConfirmationMessage { set; }
        string ItemsTotalText { get; set; }
    }
}
