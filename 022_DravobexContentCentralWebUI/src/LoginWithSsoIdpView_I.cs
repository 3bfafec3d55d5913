/*
 * SSO identity-provider login view that holds posted form data and lets the presenter show
 * messages, add startup scripts and report exceptions.
 */
using System;
using System.Web;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI
{
    public interface LoginWithSsoIdpView_I
    {
        // Misc stuff

        NameValueCollection _formData { get; set; }
        void ShowMessage(string title, string bodyText, string bodydetailText);
        void RegisterStartupScript(string script);
        void LogAndShowException(Exception ex);
    }
}
