using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    /// <summary>
    /// Confirmation for removing items from the approval queue, with an optional PIN.
    /// </summary>
    public interface RemoveView_I : IUserControlViewBase
    {
        //
        // Properties
        //
        string PIN
        {
            get;
        }
        bool ShowPINInput
        {
            set;
        }
        string SubmitButtonText
        {
            set;
        }
        string ConfirmationMessage
        {
            set;
        }
        string ItemsTotalText
        {
            get;
            set;
        }
        //
    }
}
