/*
 * Base page that serves Material Design content both as a normal page and through static AJAX web
 * methods. Each web method first applies the culture from the "Language" cookie. It then either
 * loads a user control by type name or path and renders it through MaterialDesignBaseUtility, or
 * casts the current request handler back to the page and calls its virtual Ajax_GetNextPage or
 * Ajax_GetContent. Those virtual methods ask the presenter built from the form data for output and
 * turn failures into client script: a login script, or an exception message box after the
 * exception goes to the page's logging action. View state is never persisted.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Routing;
using System.Web.Services;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Base
{
    public partial class MaterialDesignPage : System.Web.UI.Page
    {
        private const string Js_md_core_init_jsRoute = "js/md/core_init_js";

        /// <summary>
        /// Runs once per AppDomain before the type is first used, so the core init script route
        /// exists before any page includes it in OnLoad.
        /// </summary>
        static MaterialDesignPage()
        {
            RegisterMdCoreInitJsRoute(RouteTable.Routes);
        }

        protected MaterialDesignPresenter _presenter { get; set; }

        /// <summary>
        /// Returning null and saving nothing in the override below means no view state round-trips,
        /// so controls get no restored state on postback.
        /// </summary>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            return null;
        }

        protected override void SavePageStateToPersistenceMedium(object state)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // The ts value is the current time to the second, so the URL changes on each load and
            // the browser cannot reuse a cached copy of this generated script.
            ScriptManager.RegisterClientScriptInclude(this, this.GetType(), "mdCoreInitJs", ResolveUrl("~/" + Js_md_core_init_jsRoute + "?ts=" + DateTime.Now.ToString("yyyyMMddHHmmss")));
            // Here ts is a fixed value, so this URL stays the same and the browser can cache the
            // script until the value is changed.
            ScriptManager.RegisterClientScriptInclude(this, this.GetType(), "coreJs", ResolveUrl("~/js/md/core.js?ts=" + "202410181140"));
            ScriptManager.RegisterClientScriptInclude(this, this.GetType(), "serializeJs", ResolveUrl("~/js/md/serialize-0.2-modified.js"));
        }

        protected override void InitializeCulture()
        {
            InitializeCultureInternal();
        }

        internal static void InitializeCultureInternal()
        {
            // Without the cookie the thread keeps its existing cultures and no cookie is written
            // back.
            HttpCookie languageCookie = HttpContext.Current.Request.Cookies["Language"];
            if (languageCookie != null)
            {
                InitCulture(languageCookie.Value);
            }
        }

        private static void InitCulture(string cultureString)
        {
            // set culture strings
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultureString);
            // CurrentCulture uses CreateSpecificCulture so formatting gets a region; for example,
            // "de" gives de-DE, while CurrentUICulture keeps "de" as given. An unknown string
            // throws CultureNotFoundException.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureString);

            // refresh language cookie expiry date to the newly updated cookie
            SetLanguageCookie(cultureString);
        }

        public static void SetLanguageCookie(string cultureString)
        {
            // Each call writes a new cookie expiring 365 days from now, so every request that
            // carries the cookie slides its expiry forward.
            HttpCookie languageCookie = new HttpCookie("Language");
            languageCookie.Expires = DateTime.Now.AddDays(365);
            languageCookie.Value = cultureString;
            HttpContext.Current.Response.Cookies.Add(languageCookie);
        }

        #region Webmethods

        [WebMethod]
        public static string Ajax_GetContentByUserControlType(string userControlTypeString, bool fullRender, string formDataUrlEncoded)
        {
            // An empty type name returns null before any culture setup or type loading.
            if (string.IsNullOrEmpty(userControlTypeString)) return null;

            try
            {
                InitializeCultureInternal();

                // get control type
                Type controlType = null;
                try
                {
                    // Type.GetType returns null for an unknown name; a type outside the calling
                    // assembly and mscorlib needs an assembly-qualified name.
                    controlType = Type.GetType(userControlTypeString);
                }
                catch (TypeLoadException ex)
                {
                    // The rethrown exception names the requested type and is caught by the outer
                    // catch, which returns it as a message box script.
                    throw new Exception("Cannot load control with type " + userControlTypeString, ex.InnerException);
                }
                if (controlType == null) return null;
                // Only MaterialDesignUserControl subclasses are loaded; any other resolvable type
                // yields null.
                if (!typeof(MaterialDesignUserControl).IsAssignableFrom(controlType)) return null;

                // continue
                return MaterialDesignBaseUtility.Ajax_GetContentByUserControl(
                    page => (MaterialDesignUserControl)page.LoadControl(controlType, null),
                    null, // note: target must be defined within the usercontrol
                    fullRender,
                    formDataUrlEncoded
                );
            }
            catch (Exception ex)
            {
                // Newlines become spaces so each message stays on one line in the returned script.
                // This handler does not log the exception.
                return Core.Ajax_GetShowExceptionMessageBoxScript(
                     ex.Message.Replace(Environment.NewLine, " "),
                     ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty
                 );
            }
        }

        [WebMethod]
        public static string Ajax_GetContentByUserControlPath(string userControlPath, string targetTypeOptional, bool fullRender, string formDataUrlEncoded)
        {
            // This method has no try/catch, so a bad culture cookie or a failed control load
            // propagates to the web method caller.
            InitializeCultureInternal();

            if (string.IsNullOrEmpty(userControlPath)) return null;

            // Makes the path app-relative for LoadControl: "/Controls/X.ascx" becomes
            // "~/Controls/X.ascx".
            if (!userControlPath.StartsWith("~")) userControlPath = "~" + userControlPath;

            return MaterialDesignBaseUtility.Ajax_GetContentByUserControl(
                 page => (MaterialDesignUserControl)page.LoadControl(userControlPath),
                 targetTypeOptional,
                 fullRender,
                 formDataUrlEncoded
             );
        }

        [WebMethod]
        public static string Ajax_GetNextPage(string formDataUrlEncoded)
        {
            InitializeCultureInternal();

            // Static web methods have no instance, so the page is taken from the request handler
            // and cast; a handler of another type throws InvalidCastException. Calling the virtual
            // overload lets subclasses replace its behavior and its logging and login settings.
            MaterialDesignPage page = (MaterialDesignPage)HttpContext.Current.Handler;
            return page.Ajax_GetNextPage(
                formData: System.Web.HttpUtility.ParseQueryString(formDataUrlEncoded),
                exceptionLoggingAction: page.GetExceptionLoggingAction(),
                loginPageRelativeLocation: page.GetLoginPageRelativeLocation()
            );
        }

        [WebMethod]
        public static string Ajax_GetContent(string targetTypeOptional, string formDataUrlEncoded)
        {
            InitializeCultureInternal();

            MaterialDesignPage page = (MaterialDesignPage)HttpContext.Current.Handler;
            return page.Ajax_GetContent(
                formData: System.Web.HttpUtility.ParseQueryString(formDataUrlEncoded),
                targetTypeOptional: targetTypeOptional,
                exceptionLoggingAction: page.GetExceptionLoggingAction(),
                loginPageRelativeLocation: page.GetLoginPageRelativeLocation()
            );
        }

        #endregion Webmethods

        #region Routing

        private static void RegisterMdCoreInitJsRoute(RouteCollection routes)
        {
            if (routes["MdCoreInitJsRoute"] == null)
            {
                // The route URL is the same constant that OnLoad includes, so the script request
                // is answered by MdCoreInitJsRouteHandler. The name check keeps a repeated
                // registration from adding a duplicate route name.
                routes.Add("MdCoreInitJsRoute", new Route(Js_md_core_init_jsRoute, new MdCoreInitJsRouteHandler()));
            }
        }

        #endregion Routing

        #region Source implementation

        /// <summary>
        /// A login-session failure returns the login script without logging. Every other exception
        /// is logged and shown in a message box.
        /// </summary>
        public virtual string Ajax_GetNextPage(NameValueCollection formData, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            try
            {
                return Ajax_GetPresenter(formData).Ajax_GetNextPage();
            }
            catch (MaterialDesignLoginSessionException)
            {
                return Core.Ajax_GetLoginScript(loginPageRelativeLocation);
            }
            catch (WrapperExceptionWithCloseFunctionException ex2)
            {
                Exception ex = ex2.InnerException;
                // For example, a close function F yields "function() { <hide message box> (F)();
                // }", so the box is hidden before F runs.
                string closeFunctionCallWithMessageBoxHide = string.Format("function() {{ {0} ({1})(); }}", Core.Ajax_GetHideMessageBoxString(), ex2.CloseFunction);
                // Only the wrapped inner exception is logged and shown; the wrapper itself just
                // carries the close function.
                exceptionLoggingAction(ex);
                return Core.Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(
                    ex.Message.Replace(Environment.NewLine, " "),
                    ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty,
                    closeFunctionCallWithMessageBoxHide
                );
            }
            catch (Exception ex)
            {
                exceptionLoggingAction(ex);
                return Core.Ajax_GetShowExceptionMessageBoxScript(
                    ex.Message.Replace(Environment.NewLine, " "),
                    ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty
                );
            }
        }

        public virtual string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            try
            {
                // The page's app-relative path is passed to the presenter along with the target
                // type, logging action and login location.
                return Ajax_GetPresenter(formData).Ajax_GetContentInternal(targetTypeOptional, this.AppRelativeVirtualPath, exceptionLoggingAction, loginPageRelativeLocation);
            }
            catch (MaterialDesignLoginSessionException)
            {
                return Core.Ajax_GetLoginScript(loginPageRelativeLocation);
            }
            catch (WrapperExceptionWithCloseFunctionException ex2)
            {
                Exception ex = ex2.InnerException;
                string closeFunctionCallWithMessageBoxHide = string.Format("function() {{ {0} ({1})(); }}", Core.Ajax_GetHideMessageBoxString(), ex2.CloseFunction);
                exceptionLoggingAction(ex);
                return Core.Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(
                    ex.Message.Replace(Environment.NewLine, " "),
                    ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty,
                    closeFunctionCallWithMessageBoxHide
                );
            }
            catch (Exception ex)
            {
                exceptionLoggingAction(ex);
                return Core.Ajax_GetShowExceptionMessageBoxScript(
                    ex.Message.Replace(Environment.NewLine, " "),
                    ex.InnerException != null ? ex.InnerException.Message.Replace(Environment.NewLine, " ") : string.Empty
                );
            }
        }

        public virtual Action<Exception> GetExceptionLoggingAction()
        {
            // Exceptions are discarded by default; a subclass overrides this to record them.
            return ex => { };
        }

        public virtual string GetLoginPageRelativeLocation()
        {
            // The default null location is passed as-is to Core.Ajax_GetLoginScript.
            return null;
        }

        #endregion Source implementation
    }
}
