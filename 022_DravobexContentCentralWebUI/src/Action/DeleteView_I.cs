/*
 * Delete confirmation view: the presenter sets the button text, messages, item total and the form
 * data posted with the confirm click.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface DeleteView_I : WebUI.Base.IUserControlViewBase
    {
        // Data-in

        string SubmitButtonText { set; }
        string ConfirmationMessage { set; }
        string SecondaryMessage { set; }
        string ItemsTotalText { get; set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
