using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.AppCode;

namespace Dravobex.ContentCentral.WebUI
{
    /// <summary>
    /// Presenter for the self-hosted registration page. Keeps page business logic out of
    /// code-behind. Delegates everything to <see cref="RegistrationService"/>.
    /// </summary>
    public class RegisterPresenter : MaterialDesignPresenter
    {
        private readonly Register_View_I _localView;

        public RegisterPresenter(Register_View_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
        }

        /// <summary>
        /// Outcome codes for <see cref="PopulateView"/> so the code-behind can keep
        /// page-level side effects (redirects) while the presenter owns the decision.
        /// </summary>
        public enum PopulateResult
        {
            /// <summary>Fields and readonly flags set; show the form.</summary>
            ShowForm,
            /// <summary>Fields and readonly flags set; show the read-only view.</summary>
            ShowReadOnly,
            /// <summary>Registration is not ready yet; show the waiting view.</summary>
            ShowNotReady
        }

        /// <summary>
        /// Evaluates the registration state, populates the view with the page field
        /// values, readonly flags, and info / device-not-ready messages, and returns
        /// the outcome so the code-behind can decide which view to show.
        /// </summary>
        public PopulateResult PopulateView()
        {
            RegistrationService.RegistrationViewState state = RegistrationService.GetState();

            _localView.ErrorMessage = string.Empty;
            // Null texts become empty strings, so the view never receives null.
            _localView.InfoMessage = state.InfoMessage ?? string.Empty;
            _localView.ShowDeviceIdNotReadyMessage = state.DeviceNotReady;
            _localView.ReadOnly = state.ReadOnly;
            _localView.ShowBackToLoginLink = state.ShowBackToLogin;

            _localView.CompanyName = state.CompanyName ?? string.Empty;
            _localView.ContactEmail = state.ContactEmail ?? string.Empty;
            _localView.ContactPhone = state.ContactPhone ?? string.Empty;
            _localView.Headline = state.Headline ?? string.Empty;
            _localView.BodyText = state.BodyText ?? string.Empty;

            switch (state.Mode)
            {
                case RegistrationService.RegistrationMode.NotReady:
                    return PopulateResult.ShowNotReady;
                case RegistrationService.RegistrationMode.ReadOnly:
                    return PopulateResult.ShowReadOnly;
                // Any mode other than not-ready or read-only shows the editable form.
                default:
                    return PopulateResult.ShowForm;
            }
        }

        /// <summary>
        /// Outcome of a form submit. SaveSucceeded tells the code-behind whether to
        /// redirect (success) or keep the form and display ErrorMessage.
        /// Kept protocol-free so the presenter does not pull in ASP.NET request types.
        /// </summary>
        public sealed class SubmitResult
        {
            public bool SaveSucceeded { get; internal set; }
            /// <summary>
            /// This is another name for SaveSucceeded: a successful save always means going back to
            /// login, and setting either one sets both.
            /// </summary>
            public bool ShouldRedirectToLogin
            {
                get { return SaveSucceeded; }
                internal set { SaveSucceeded = value; }
            }
            public string ErrorMessage { get; internal set; }
        }

        /// <summary>
        /// Delegates to <see cref="RegistrationService.Submit"/>. The code-behind branches
        /// on <see cref="SubmitResult.SaveSucceeded"/> to redirect or re-show the form with
        /// an error message.
        /// </summary>
        public SubmitResult HandleSubmit(string companyName, string contactEmail, string contactPhone)
        {
            RegistrationService.SubmitResult serviceResult = RegistrationService.Submit(
                companyName, contactEmail, contactPhone);

            // Only the outcome flag and message are copied, so the code-behind never sees the
            // service's own result type.
            return new SubmitResult
            {
                SaveSucceeded = serviceResult.SaveSucceeded,
                ErrorMessage = serviceResult.ErrorMessage
            };
        }

        #region Ajax and Navigation

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // This page posts back normally rather than by Ajax, so the Ajax entry points are not
            // supported.
            throw new NotSupportedException();
        }

        public override string Ajax_GetNextPage()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No logging being done for this particular Presenter; matches NewLoginPresenter.
        /// </summary>
        protected override bool VerifyLogin()
        {
            // Returning true lets anyone reach registration without signing in, which is needed
            // before any account exists.
            return true;
        }

        #endregion
    }
}
