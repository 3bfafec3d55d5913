/*
 * Runs the document-signing page: OnLoad builds a SignaturesPresenter from the query string, and
 * that presenter fills the page through this class's view methods (title, page images, signature
 * controls, setters, error handling). Render then writes a script that loads the presenter's JSON
 * into client variables and starts signatures_initialize when the window loads. AJAX posts arrive
 * at Ajax_GetContent, which reads the request type from the form data and gives each call a new
 * Signatures page and presenter. The three private fields carry view state between presenter
 * callbacks and the later OnLoad and Render steps.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Properties;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
    public partial class Signatures :
        MaterialDesignPage,
        SignaturesView_I
    {
        /// <summary>
        /// Form-data key names shared with the client script. Ajax_GetContent reads the type key as
        /// the literal "_Signatures_Type", so renaming _Signatures_FormKey_Type alone does not
        /// change that lookup.
        /// </summary>
        public static class Constants
        {
            public const string _Signatures_FormKey_Request = "_Signatures_Request";
            public const string _Signatures_FormKey_Type = "_Signatures_Type";
            public const string _Signatures_FormKey_UserSignatures = "_Signatures_UserSignatures";
            public const string _Signatures_FormKey_SignatureSessionSettings = "_Signatures_SignatureSessionSettings";
        }

        /// <summary>
        /// Ajax_GetContent maps the posted value to this enum with Enum.Parse. Matching is
        /// case-sensitive, and numeric strings also parse, so "3" becomes SignaturesRemoved. None
        /// has no switch case, so it returns an empty string.
        /// </summary>
        public enum _Signatures_RequestType
        {
            None,
            GetNewSignature,
            SignaturesChanged,
            SignaturesRemoved,
            Submit,
            RemoveAll
        }

        /// <summary>
        /// Set by LogAndShowException. Render checks it so that no client initialization script is
        /// written after the error box has replaced the controls.
        /// </summary>
        bool _showingExceptionMessage = false;
        /// <summary>
        /// Null means Render writes no _signatures_MinimumRequired assignment, and the client keeps
        /// its own default.
        /// </summary>
        int? _minimumRequiredForSubmit = null;
        /// <summary>
        /// Null or empty means OnLoad adds no welcome message box.
        /// </summary>
        string _welcomeMessageText = null;

        #region SignaturesView_I

        public MaterialDesignPage GetPage()
        {
            return this;
        }

        public HttpSessionState GetSessionState()
        {
            return Context.Session;
        }

        #endregion

        #region Page Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Copies the shared CSS version onto the content container so its stylesheet
            // references match the rest of the UI.
            md_contentcontainer.CssVersion = Dravobex.ContentCentral.WebUI.Base.ViewBase.CssVersion;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The third argument is false here and true on every AJAX path. Any view method the
            // presenter calls during construction, such as a setter or LogAndShowException, runs
            // before the welcome check below.
            _presenter = new SignaturesPresenter(this, this.Request.QueryString, false);
            // output the welcome message if there is one to output
            if (string.IsNullOrEmpty(_welcomeMessageText) == false)
            {
                // The close callback hides the box and then moves focus to the first pending
                // signature, so the user can start signing right after dismissing the welcome.
                initialScriptsContainer.Controls.Add(HtmlHelper.GetScriptAsControl(Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Dravobex.ContentCentral.WebUI.Properties.Resources.messagebox_title_Welcome,
                                                                                                                                                              _welcomeMessageText,
                                                                                                                                                              string.Empty,
                                                                                                                                                              Dravobex.ContentCentral.WebUI.Properties.Resources.button_CLOSE,
                                                                                                                                                              "function() { messagebox_hide(); signatures_focusOnNextSignatureContainer(null); }"),
                                                                     null));
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The base markup renders first, so the script element comes after all page content.
            base.Render(writer);

            if (_showingExceptionMessage)
            {
                return;
            }

            // get the presenter
            var presenter = (SignaturesPresenter)_presenter;

            // construct the url to the ajax page
            var ajaxProviderUrl = Page.Request.RawUrl.Substring(0, Page.Request.RawUrl.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) + 5);
            // Example: RawUrl "/app/Signatures/Signatures.aspx?id=5" is cut just after ".aspx"
            // (IndexOf + 5), which gives "/app/Signatures/Signatures.aspx/Ajax_GetContent". The
            // original query string is dropped.
            ajaxProviderUrl =  ajaxProviderUrl + "/Ajax_GetContent";
            // Only newui=false is carried over to the AJAX URL, so AJAX calls render with the same
            // UI mode as the page.
            if (string.Equals(Page.Request.QueryString["newui"], "false", StringComparison.OrdinalIgnoreCase))
            {
                ajaxProviderUrl += "?newui=false";
            }

            // output javascript for the signatures using the presenter's data
            var javascriptBuilder = new StringBuilder();
            // Only the URL is JavaScript-encoded. The session settings and signatures are put in
            // as presenter-produced JSON literals.
            javascriptBuilder.AppendLine("    _signatures_ServerUrl = '" + HttpUtility.JavaScriptStringEncode(ajaxProviderUrl) + "';");
            javascriptBuilder.AppendLine("    _signatures_sessionSettingsDialog_UserControlPath = '" + AppRelativeTemplateSourceDirectory + "SignatureSessionSettings.ascx';");
            javascriptBuilder.AppendLine("    _signatureSessionSettings = " + presenter.ClientSignatureSessionSettingsJson + ";");
            javascriptBuilder.AppendLine("    _signatures = " + presenter.ClientSignaturesJson + ";");
            javascriptBuilder.AppendLine("    signatures_initialize();");
            // Saved signature data is replayed only when the presenter has at least one signature.
            // A null or empty array skips it.
            if (presenter.ClientSignatures != null && presenter.ClientSignatures.Length > 0)
            {
                javascriptBuilder.AppendLine("    signatures_initializeFromSignatureData();");
            }
            // minimum required
            if (_minimumRequiredForSubmit.HasValue)
            {
                javascriptBuilder.AppendLine("    _signatures_MinimumRequired = " + _minimumRequiredForSubmit.Value.ToString() + ";");
            }

            // render the script so that it runs once the window has loaded
            HtmlHelper.RenderScriptElement(writer, @"
window.addEventListener('load', function() {
" + javascriptBuilder.ToString() + @"
});", null);
        }
        /// <summary>
        /// Builds a fresh page instance for the presenter, with event validation off, because an
        /// AJAX post does not go through the normal page postback lifecycle.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            var newPage = new Signatures();
            newPage.EnableEventValidation = false;
            return new SignaturesPresenter(newPage, formData, true);
        }

        public void RegisterStartupScript(string script)
        {
            // The type and key are fixed, and ClientScriptManager keeps only the first script
            // registered under a given pair. Later calls in the same request add nothing.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "md_showstartupmessage", script);
        }

        public void LogAndShowException(Exception ex)
        {
            // Set first so that Render skips the initialization script even if a later step in
            // this method throws.
            _showingExceptionMessage = true;
            Utility.LogException(ex);
            string scriptToShowExceptionMessageBox = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript(ex.Message, ex.InnerException != null ? ex.InnerException.Message : string.Empty);
            RegisterStartupScript(scriptToShowExceptionMessageBox);
            // remove all the UI elements from the page (to make sure the user isn't able to
            // do anything when the exception occurred)
            var submitButton = Utility.FindControlRecursive(this, "_sigSubmit");
            // The clear-all and settings buttons are removed from the submit button's parent, so
            // all three are expected to be in the same container.
            var submitButtonParent = submitButton.Parent;
            submitButtonParent.Controls.Remove(submitButton);
            var clearAllButton = Utility.FindControlRecursive(this, "_sigClearAll");
            submitButtonParent.Controls.Remove(clearAllButton);
            var settingsButton = Utility.FindControlRecursive(this, "_sigSettings");
            submitButtonParent.Controls.Remove(settingsButton);
            var addSignatureButton = Utility.FindControlRecursive(this, "md_contentadd");
            addSignatureButton.Parent.Controls.Remove(addSignatureButton);
        }

        public void SetTitle(string title)
        {
            md_toolbar.SetTitle(title);
        }

        /// <summary>
        /// Each call appends one page container to _docDiv in call order. The zero-based pageIndex
        /// used by AddSignatureControlToPage therefore counts these calls. When _docDiv is missing,
        /// the image is silently dropped.
        /// </summary>
        public void AddPngImage(byte[] pngBytes)
        {
            var docDiv = Utility.FindControlRecursive(this, "_docDiv");
            if (docDiv != null)
            {
                var imageContainer = new HtmlGenericControl("div");
                imageContainer.Attributes["class"] = "_docImageContainer";

                var image = new HtmlImage();
                // The PNG is embedded as a base64 data URI, so no separate image request is made.
                image.Src = "data:image/png;base64," + Convert.ToBase64String(pngBytes);
                image.Attributes["class"] = "_docImage";
            
                imageContainer.Controls.Add(image);

                docDiv.Controls.Add(imageContainer);
            }
        }

        public void AddSignatureControlToPage(Signature signature, int pageIndex)
        {
            var docDiv = Utility.FindControlRecursive(this, "_docDiv");
            // The class attribute must match exactly. Other child controls of _docDiv are not
            // counted toward the page index.
            var imageContainers = (from x in docDiv.Controls.OfType<HtmlControl>()
                                   where x.Attributes["class"] == "_docImageContainer"
                                   select x).ToArray();
            // Example: pageIndex 2 selects the container from the third AddPngImage call. An index
            // past the last page throws IndexOutOfRangeException.
            var pageContainer = imageContainers[pageIndex];
            pageContainer.Controls.Add(signature);
        }

        public void RemoveSettingsButton()
        {
            var settingsButton = Utility.FindControlRecursive(this, "_sigSettings");
            // The null check lets this be called when the button has already been removed or is
            // absent.
            if (settingsButton != null)
            {
                settingsButton.Parent.Controls.Remove(settingsButton);
            }
        }

        #endregion

        #region AJAX Methods

        public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            // if a sssId form key is in the post data, ask the user to reopen the signing link
            if (formData?["__sssId"] != null)
            {
                return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript("Reopen the signing link to continue in the signature page.", "");
            }

            // determine if the target type is the user control that allows editing the session settings
            if (targetTypeOptional == typeof(SignatureSessionSettings).FullName)
            {
                // Settings-dialog requests go to the user control's own handler, with the target
                // type cleared so that it handles them itself.
                var settingsUserControl = (SignatureSessionSettings)Page.LoadControl("~/Signatures/SignatureSessionSettings.ascx");
                return settingsUserControl.Ajax_GetContent(formData, null, exceptionLoggingAction, loginPageRelativeLocation);
            }

            if (formData["_Signatures_Type"] == null)
            {
                // Returns null, not the empty string used below, when the post carries no request
                // type.
                return null;
            }
            // Set inside the Submit case before the presenter is built, so that constructor
            // failures during a submit are shown as well.
            bool isSubmit = false;
            try
            {
                // An unknown name throws ArgumentException, which the catch below handles.
                var requestType = (_Signatures_RequestType)Enum.Parse(typeof(_Signatures_RequestType), formData["_Signatures_Type"]);
                switch (requestType)
                {
                    case _Signatures_RequestType.GetNewSignature:
                        {
                            // Every request type gets a new page and presenter built from the
                            // posted form data. No state is kept between AJAX calls on this
                            // instance.
                            var presenter = new SignaturesPresenter(new Signatures(), formData, true);
                            return presenter.Ajax_GetNewSignature();
                        }
                    case _Signatures_RequestType.SignaturesChanged:
                        {
                            var presenter = new SignaturesPresenter(new Signatures(), formData, true);
                            return presenter.Ajax_SignaturesChanged();
                        }
                    case _Signatures_RequestType.SignaturesRemoved:
                        {
                            var presenter = new SignaturesPresenter(new Signatures(), formData, true);
                            return presenter.Ajax_SignaturesRemoved();
                        }
                    case _Signatures_RequestType.Submit:
                        {
                            isSubmit = true;
                            var presenter = new SignaturesPresenter(new Signatures(), formData, true);
                            return presenter.Ajax_Submit();
                        }
                    case _Signatures_RequestType.RemoveAll:
                        {
                            var presenter = new SignaturesPresenter(new Signatures(), formData, true);
                            return presenter.Ajax_RemoveAll();
                        }
                }
            }
            catch (Exception ex)
            {
                // display exception messages during a submit operation
                if (isSubmit)
                {
                    // Only submit errors are returned to the client as a message-box script.
                    // Errors from other request types fall through and return an empty string.
                    return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript(ex.Message, "");
                }
            }
            // Reached for None, or after a non-submit exception.
            return string.Empty;
        }

        #endregion

        // properties
        public int MinimumRequiredForSubmit
        {
            // Write-only. Render reads it, so a value set after Render has no effect.
            set
            {
                _minimumRequiredForSubmit = value;
            }
        }

        public string WelcomeMessageText
        {
            // Write-only. OnLoad reads it right after creating the presenter, so it must be set by
            // then to show a welcome box.
            set
            {
                _welcomeMessageText = value;
            }
        }
    }
}
