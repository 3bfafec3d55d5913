/*
 * Turns a MaterialDesignUserControl into a string for an Ajax response, either by asking the
 * control's presenter for content or by running a complete page render on a copied HttpContext and
 * putting the script blocks that render registered in front of its markup.
 * Ajax_GetContentByUserControl picks the path. On the full-render path it swaps
 * HttpContext.Current for a copy built by CopyHttpContext, then
 * Ajax_GetContentByUserControlForFullRender executes the page and GetOnlyNewAndUniqueScriptsText
 * collects the newly registered scripts. MaterialDesignPresenter and MaterialDesignUserControl
 * form the other path: the control obtains a presenter for the form data and turns its exceptions
 * into client scripts for a login redirect or a message box. The two exception types carry that
 * signalling, one for an invalid login session and one for an error with a client close function.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Collections.Specialized;
using System.IO;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Base
{
    /// <summary>
    /// Contains utility method for MaterialDesignUserControl
    /// </summary>
    public static class MaterialDesignBaseUtility
    {
        /// <summary>
        /// Renders MaterialDesignUserControl to Ajax content according to userControlGetter
        /// </summary>
        public static String Ajax_GetContentByUserControl(
            Func<Page, MaterialDesignUserControl> userControlGetter,
            String targetTypeOptional = null,
            Boolean fullRender = false,
            String formDataUrlEncoded = "")
        {
            // Any exception from either path, including one from the control getter, ends up in
            // the catch below as a message-box script, so the caller receives a script string
            // rather than an exception.
            try
            {
                HttpContext currentHttpContext = HttpContext.Current;

                if (fullRender)
                {
                    // Perform a render of the full UserSite based on copies of the current request/response/httpContext objects.
                    //  This is needed because some controls such as TimeLine need to be able to access localStorage and other such
                    //  from the client to perform their rendering, and only full renders have access to the tools they need to do
                    //  this on the client.
                    try
                    {
                        // This writer backs the canned response of the copied context. The
                        // returned text comes from a separate writer inside
                        // Ajax_GetContentByUserControlForFullRender.
                        using (StringWriter fullRenderStringWriter = new StringWriter())
                        {
                            // The handler is cast directly here, so a handler that is not a Page
                            // throws InvalidCastException, which the outer catch reports. The
                            // other path uses as instead.
                            Page page = (Page)currentHttpContext.Handler;

                            // Replace current HttpContext with our new copy
                            HttpContext.Current = CopyHttpContext(currentHttpContext, formDataUrlEncoded, fullRenderStringWriter);

                            // The fresh Page takes the virtual path and template directory of the
                            // real page, so relative and app-relative paths in the user control
                            // resolve the same way.
                            using (Page fullRenderPage = new Page()
                            {
                                AppRelativeTemplateSourceDirectory = page.AppRelativeTemplateSourceDirectory,
                                AppRelativeVirtualPath = page.AppRelativeVirtualPath
                            })
                            {
                                MaterialDesignUserControl userSite =
                                    userControlGetter.Invoke(fullRenderPage);

                                // Returning from inside the using blocks still disposes the page
                                // and the writer and then runs the finally, so HttpContext.Current
                                // is restored last.
                                return
                                    Ajax_GetContentByUserControlForFullRender(
                                        fullRenderPage,
                                        userSite
                                    );
                            }
                        }
                    }
                    finally
                    {
                        // Restore current HttpContext
                        HttpContext.Current = currentHttpContext;
                    }
                }
                else
                {
                    // On this path the real context is used, and a handler that is not a Page
                    // reaches the getter as null.
                    MaterialDesignUserControl userSite =
                        userControlGetter.Invoke(currentHttpContext.Handler as Page);

                    // The url-encoded string is parsed into a NameValueCollection, e.g.
                    // "a=1&b=x%20y" gives a=1 and b="x y", and an empty string gives an empty
                    // collection. The logging action and the login location come from the
                    // control's overridable defaults.
                    return
                        userSite
                            .Ajax_GetContent(
                                HttpUtility.ParseQueryString(formDataUrlEncoded),
                                targetTypeOptional,
                                userSite.GetExceptionLoggingAction(),
                                userSite.GetLoginPageRelativeLocation()
                            );
                }
            }
            catch (Exception ex)
            {
                // Newlines are flattened to spaces so each message stays on one line in the
                // generated script. The inner message is added only when an inner exception
                // exists.
                return
                    Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript(
                        ex.Message.Replace(Environment.NewLine, " "),
                        ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty
                    );
            }
        }

        /// <summary>
        /// Makes a copy of a HttpContext, substituting a new canned request and response
        /// </summary>
        public static HttpContext CopyHttpContext(HttpContext httpContext, String formDataUrlEncoded, StringWriter responseWriter)
        {
            String absoluteAspxPageUri = GetCleanedPageUrl(httpContext);
            // HttpRequest's third constructor argument is the query string, so the form data
            // reaches the copied request as query string values on the cleaned page URL.
            HttpRequest cannedRequest =
                new HttpRequest(
                    "", // filename
                    absoluteAspxPageUri,
                    formDataUrlEncoded
                );
            // The canned response writes into the caller's writer instead of to the client.
            HttpResponse cannedResponse = new HttpResponse(responseWriter);
            HttpContext newHttpContext = new HttpContext(cannedRequest, cannedResponse);

            // Set session state on new HttpContext
            var currentSessionState = SessionStateUtility.GetHttpSessionStateFromContext(httpContext);
            // Sharing the current session object lets controls rendered under the copy read and
            // change the same session data as the real request.
            SessionStateUtility.AddHttpSessionStateToContext(newHttpContext, currentSessionState);

            return newHttpContext;
        }

        private static String GetCleanedPageUrl(HttpContext httpContext)
        {
            Uri uri = httpContext.Request.Url;
            Int32 aspxIndex = uri.AbsolutePath.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase);
            String targetAbsoluteUri;

            if (aspxIndex == -1)
            {
                targetAbsoluteUri = uri.ToString();
            }
            else
            {
                targetAbsoluteUri = uri.GetLeftPart(UriPartial.Authority) + uri.AbsolutePath.Substring(0, aspxIndex + ".aspx".Length) + uri.Query;
            }

            return targetAbsoluteUri;
        }

        /// <summary>
        /// Renders MaterialDesignUserControl to Ajax content
        /// </summary>
        public static String Ajax_GetContentByUserControlForFullRender(Page page, MaterialDesignUserControl userControl)
        {
            // Variables
            HttpContext currentHttpContext = HttpContext.Current;

            // Any failure, including one raised during Server.Execute, is turned into a client
            // script here instead of propagating.
            try
            {
                // Make sure there's a script manager so widgets using it (like DatePicker2) work
                var scriptManager = ScriptManager.GetCurrent(page);
                // ScriptManager.GetCurrent looks in page.Items under typeof(ScriptManager).
                // Storing a new manager there lets lookups during the render find it without it
                // being in the control tree.
                if (scriptManager == null)
                {
                    scriptManager = new ScriptManager();
                    page.Items.Add(typeof(ScriptManager), scriptManager);
                }

                // Order matters here. The script snapshot is taken before the control is added and
                // executed, so only blocks registered during this render count as new.
                using (StringWriter fullRenderStringWriter = new StringWriter())
                {
                    // Before rendering, get the scripts that will be already be included because we don't want to include those twice
                    System.Collections.Generic.HashSet<RegisteredScript> preRenderScripts =
                        new System.Collections.Generic.HashSet<RegisteredScript>(
                            scriptManager.GetRegisteredClientScriptBlocks()
                        );

                    // Add UserSite to page
                    page.Controls.Add(userControl);

                    //  Render - Server.Execute fills the StringWriter with the full page render
                    currentHttpContext.Server.Execute(page, fullRenderStringWriter, true);

                    // The new scripts come first, followed by the rendered markup. For example,
                    // one new block "A" and markup "<div>" give "A<div>".
                    return
                        GetOnlyNewAndUniqueScriptsText(
                            scriptManager,
                            preRenderScripts
                        )
                        +
                        fullRenderStringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                // Server.Execute wraps errors in HttpException. This loop peels those layers until
                // it reaches a non-HttpException or an HttpException with no inner one. For
                // HttpException around HttpException around MaterialDesignLoginSessionException,
                // ex ends as the login exception, so the check below can see it.
                for (; ex is HttpException && ex.InnerException != null; ex = ex.InnerException) ;

                if (ex is MaterialDesignLoginSessionException)
                {
                    // An invalid login session becomes a redirect script to the control's login
                    // page instead of an error box.
                    return
                        Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoginScript(userControl.GetLoginPageRelativeLocation());
                }
                else
                {
                    return
                        Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScript(
                            ex.Message.Replace(Environment.NewLine, " "),
                            ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty
                        );
                }
            }
        }

        /// <summary>
        /// Gets the entire text of the scripts in scriptManager that weren't already included
        /// </summary>
        private static String GetOnlyNewAndUniqueScriptsText(ScriptManager scriptManager, System.Collections.Generic.HashSet<RegisteredScript> scriptsToExclude)
        {
            // After rendering, get the newly added scripts from the full page render (presumably only the scripts needed
            //  for this control
            String scriptsText = String.Empty;

            // A block counts as already present if it is the same object as a snapshot entry or
            // has the same Type and Key as one, so a block re-registered under an existing key is
            // left out.
            foreach (RegisteredScript currScript in scriptManager.GetRegisteredClientScriptBlocks())
            {
                if (!scriptsToExclude.Any(x =>
                    (Object)x == currScript || // Match by reference
                    (x.Type == currScript.Type && x.Key == currScript.Key) // Match by content
                ))
                {
                    // Script texts are joined with no separator, in the order the manager returns
                    // them.
                    scriptsText += currScript.Script;
                }
            }

            return scriptsText;
        }
    }

    /// <summary>
    /// Thrown for an invalid login session. The Ajax methods in this file turn it into a login-page
    /// script instead of an error message.
    /// </summary>
    public class MaterialDesignLoginSessionException : Exception
    {
        public MaterialDesignLoginSessionException(String message) : base(message) { }
    }

    /// <summary>
    /// Pairs an underlying exception with client script for a close function. Its own message is
    /// empty, so the catch blocks show and log InnerException and run the close function after
    /// hiding the message box.
    /// </summary>
    public class WrapperExceptionWithCloseFunctionException : Exception
    {
        public WrapperExceptionWithCloseFunctionException(Exception ex, String closeFunction) : base("", ex)
        {
            _closeFunction = closeFunction;
        }

        private String _closeFunction;
        public String CloseFunction => _closeFunction;
    }

    /// <summary>
    /// Base for presenters that produce Ajax content for a view from posted form data. Subclasses
    /// supply the login check, the content, the next page and, optionally, combo-box data.
    /// </summary>
    public abstract class MaterialDesignPresenter
    {
        #region Private and Protected
        protected abstract Boolean VerifyLogin();

        protected Object _view { get; set; }
        protected Boolean _isAjax { get; set; }
        protected NameValueCollection _formData { get; set; }
        #endregion

        #region Public
        /// <summary>
        /// With isAjax true the abstract VerifyLogin runs during construction, and a false result
        /// throws MaterialDesignLoginSessionException, so no Ajax presenter is created for an
        /// invalid session.
        /// </summary>
        public MaterialDesignPresenter(Object view, NameValueCollection formData, Boolean isAjax)
        {
            _view = view;
            _formData = formData;
            _isAjax = isAjax;

            if (_isAjax)
            {
                // Verify login
                if (!VerifyLogin())
                {
                    throw new MaterialDesignLoginSessionException("MaterialDesignPresenter: Login session invalid");
                }
            }
        }

        /// <summary>
        /// Returns string of page contents
        /// </summary>
        public String Ajax_GetContentInternal(String targetTypeOptional, String appRelativeVirtualPath, Action<Exception> exceptionLoggingAction, String loginPageRelativeLocation)
        {
            // Cater for some specific cases
            if (targetTypeOptional == typeof(Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox).FullName)
            {
                // When the target type is OnDemandComboBox, a standalone combo box is built from
                // the form data and bound to the data source for its ID, then asked for its own
                // content. Any other target, including null, goes to the subclass's
                // Ajax_GetContent.
                var oackb = new Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox(
                    null,
                    appRelativeVirtualPath,
                    _formData
                );
                // The source may be null, since the base GetOnDemandComboBoxDataSource returns
                // null unless overridden.
                oackb.DataSource = GetOnDemandComboBoxDataSource(oackb.ID);
                oackb.DataBind();
                return oackb.Ajax_GetContent(_formData, null, exceptionLoggingAction, loginPageRelativeLocation);
            }
            else
            {
                return Ajax_GetContent(targetTypeOptional);
            }
        }

        public abstract String Ajax_GetContent(String targetTypeOptional);
        public abstract String Ajax_GetNextPage();
        public virtual Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(String id)
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// A user control that wraps another user control and exposes it through InnerUserControl.
    /// </summary>
    public abstract class MaterialDesignUserControlWrapper : UserControl
    {
        /// <summary>
        /// Loads the wrapper from its virtual path and returns its inner control as T. The cast
        /// goes through Object, so any T compiles and a mismatched T fails at run time with
        /// InvalidCastException.
        /// </summary>
        public static T GetMaterialDesignUserControlByPageAndWrapperVirtualPath<T>(Page page, String appVirtualPath) =>
            (T)(Object)(page.LoadControl(appVirtualPath) as MaterialDesignUserControlWrapper).InnerUserControl;
        public abstract UserControl InnerUserControl { get; }

        protected MaterialDesignUserControlWrapper() { }
    }

    /// <summary>
    /// A naming container used as the instantiation target for ITemplate properties, which scopes
    /// the IDs of the template's children under it.
    /// </summary>
    public class UserControlTemplateContainer : Control, INamingContainer { }

    public abstract partial class MaterialDesignUserControl : UserControl, IMaterialDesignAjaxSource
    {
        #region Private and Protected
        /// <summary>
        /// Set by the base SetControlAttributesFromLocalProperties, so that OnLoad and Render apply
        /// the properties only once. An override that does not call the base never sets it and runs
        /// again at Render.
        /// </summary>
        private Boolean ControlAttributesAreSetFromLocalProperties;
        #endregion

        #region Public
        public virtual void SetControlAttributesFromLocalProperties()
        {
            ControlAttributesAreSetFromLocalProperties = true;
        }

        protected MaterialDesignPresenter _presenter { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            if (!ControlAttributesAreSetFromLocalProperties)
            {
                SetControlAttributesFromLocalProperties();
            }
        }

        /// <summary>
        /// Render gives a second chance to apply the properties before output when OnLoad has not
        /// done so.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (!ControlAttributesAreSetFromLocalProperties)
            {
                SetControlAttributesFromLocalProperties();
            }

            base.Render(writer);
        }

        /// <summary>
        /// Returns Ajax-friendly string of the next page contents, to run on the frontend
        /// </summary>
        public virtual String Ajax_GetNextPage(NameValueCollection formData, Action<Exception> exceptionLoggingAction, String loginPageRelativeLocation)
        {
            // Ajax_GetNextPage and Ajax_GetContent map errors the same way. Login exceptions
            // become a login script and are not logged. Wrapper exceptions are logged by their
            // inner exception and shown with a close function. Anything else is logged and shown
            // in a message box.
            try
            {
                return Ajax_GetPresenter(formData).Ajax_GetNextPage();
            }
            catch (MaterialDesignLoginSessionException ex)
            {
                return Core.Ajax_GetLoginScript(loginPageRelativeLocation);
            }
            catch (WrapperExceptionWithCloseFunctionException wrapperEx) // A wrapper exception that includes a close function
            {
                Exception ex = wrapperEx.InnerException;
                // Doubled braces are literal braces in String.Format, so the result is a
                // JavaScript function that first hides the message box and then calls the close
                // function. For example, close function "f" gives "function() { <hide code> (f)();
                // }".
                String closeFunctionString = String.Format("function() {{ {0} ({1})(); }}", Core.Ajax_GetHideMessageBoxString(), wrapperEx.CloseFunction);

                // exceptionLoggingAction is invoked without a null check, so callers pass an
                // action. The default from GetExceptionLoggingAction does nothing.
                exceptionLoggingAction.Invoke(ex);
                return
                    Core.Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(
                        ex.Message.Replace(Environment.NewLine, " "),
                        ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty,
                        closeFunctionString
                    );
            }
            catch (Exception ex)
            {
                exceptionLoggingAction.Invoke(ex);
                return
                    Core.Ajax_GetShowExceptionMessageBoxScript(
                        ex.Message.Replace(Environment.NewLine, " "),
                        ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty
                    );
            }
        }

        /// <summary>
        /// Returns Ajax-friendly string of the page contents, to run on the frontend
        /// </summary>
        public virtual String Ajax_GetContent(NameValueCollection formData, String targetTypeOptional, Action<Exception> exceptionLoggingAction, String loginPageRelativeLocation)
        {
            try
            {
                // The control's own AppRelativeVirtualPath is passed so the combo-box branch
                // builds its control against the same path.
                return Ajax_GetPresenter(formData).Ajax_GetContentInternal(
                    targetTypeOptional,
                    AppRelativeVirtualPath,
                    exceptionLoggingAction,
                    loginPageRelativeLocation
                );
            }
            catch (MaterialDesignLoginSessionException ex)
            {
                return Core.Ajax_GetLoginScript(loginPageRelativeLocation);
            }
            catch (WrapperExceptionWithCloseFunctionException wrapperEx) // A wrapper exception that includes a close function
            {
                Exception ex = wrapperEx.InnerException;
                String closeFunctionString = String.Format("function() {{ {0} ({1})(); }}", Core.Ajax_GetHideMessageBoxString(), wrapperEx.CloseFunction);

                exceptionLoggingAction.Invoke(ex);
                return
                    Core.Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(
                        ex.Message.Replace(Environment.NewLine, " "),
                        ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty,
                        closeFunctionString
                    );
            }
            catch (Exception ex)
            {
                exceptionLoggingAction.Invoke(ex);
                return
                    Core.Ajax_GetShowExceptionMessageBoxScript(
                        ex.Message.Replace(Environment.NewLine, " "),
                        ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : String.Empty
                    );
            }
        }

        /// <summary>
        /// The default discards exceptions. Override it to record them.
        /// </summary>
        public virtual Action<Exception> GetExceptionLoggingAction() => (ex) => { }; // Default implementation = no automatic logging

        /// <summary>
        /// This null is what the login script receives unless a subclass overrides it.
        /// </summary>
        public virtual String GetLoginPageRelativeLocation() => null; // Default implementation
        #endregion
    }
}
