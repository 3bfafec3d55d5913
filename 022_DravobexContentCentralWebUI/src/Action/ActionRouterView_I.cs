/*
 * View contract that a presenter fills with an action's destination type, user control path and
 * redirect script, and with extra form data to render.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface ActionRouterView_I : WebUI.Base.IUserControlViewBase
    {
        // Input data

        ActionRouterHelper.ActionRouterDestinationType DestinationType { get; set; }
        string UserControlPath { get; set; }
        string PageRedirectScript { get; set; }

        // Rendered data

        string AdditionalFormDataForRender { get; set; }
    }
}
