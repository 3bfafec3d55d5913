using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI
{
    public interface NewLoginView_I
    {
        // Misc stuff
        NameValueCollection _formData { get; set; }
        
        // Internal Data

        string Username { get; set; }
        /// <summary>
        /// Password_ClearText is get-only: the presenter can read the password but never write it
        /// back to the page.
        /// </summary>
        string Password_ClearText { get; }
        int? Username_MaxLength { set; }
        int? Password_MaxLength { set; }
        
        // Rendered data

        string EvaluationMessageHtml { set; }
        bool EvaluationMessageVisible { set; }
        bool DomainVisible { set; }
        string SelectedDomain { get; }
        /// <summary>
        /// SetSelectedDomain takes a combo box value, while SelectedDomain reads back a plain
        /// string.
        /// </summary>
        void SetSelectedDomain(OnDemandComboBoxValue value);
        bool AllowRememberingLogin { set; }
        bool RememberLogin { get; }
        string CCversion { set; }
        string Copyright { set; }
        string HiddenTextActualUser { get; }
        string HiddenTextRedirectUrl { get; }
        /// <summary>
        /// Enables or disables the forgot-your-password button.
        /// </summary>
        bool ForgotYourPasswordEnabled { set; }

        // Methods

        void ShowMessage(string title, string bodyText, string bodydetailText);
        void RegisterStartupScript(string script);
        string GetIdForDomainList();
        void SetDomainListDataSource(IOnDemandComboBoxDataSource dataSource);
        void SetStaticLink1(string url, string innerHtml);

        /// <summary>
        /// Sets whether the single sign-on login option is available.
        /// </summary>
        bool LoginUsingSingleSignOnOptionIsAvailable { set; }
        void LogAndShowException(System.Exception ex);
    }
}
