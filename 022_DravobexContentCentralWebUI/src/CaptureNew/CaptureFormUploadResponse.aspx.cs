/*
 * Renders the confirmation page shown after a capture form upload. OnInit passes the shared CSS
 * version to the content container. OnLoad sets the toolbar title and may add a client script to
 * postScript. The query string chooses what happens next: postResponseRedirectToCapturePage=1
 * sends the browser to the form capture page after three seconds; otherwise
 * postResponseRedirectBack=1 steps back one history entry after three seconds. Any other value, or
 * neither flag, leaves the browser on this page.
 */
using System;
using System.Web;
using System.Web.UI;
using Dravobex.ContentCentral.WebUI.MaterialDesign;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using System.Web.UI.HtmlControls;
using System.Net.Http;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public class CaptureFormUploadResponse : Page
    {
        #region Protected members that are automatically bound

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm masterform;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core md_core;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ToolBar md_toolbar;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.InfoBar md_infobar;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer md_contentcontainer;
        protected System.Web.UI.HtmlControls.HtmlGenericControl loadScript;
        protected System.Web.UI.HtmlControls.HtmlGenericControl postScript;

        #endregion //Protected members that are automatically bound


        #region Public methods

        /// <summary>
        /// CssVersion is copied during init, before load runs, so the container has it before
        /// anything in OnLoad.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ((ContentContainer)md_contentcontainer).CssVersion = ViewBase.CssVersion;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ((ToolBar)md_toolbar).SetTitle(Properties.Resources.captureformupload_title);

            // The null test adds nothing to the equality test, because only the exact string "1"
            // matches. If both flags are 1, only the capture-page redirect is emitted, since this
            // branch is tested first.
            if(Request.QueryString["postResponseRedirectToCapturePage"] != null
            && Request.QueryString["postResponseRedirectToCapturePage"] == "1")
            {
                // VirtualPathUtility.ToAbsolute turns the app-relative path into a root-relative
                // URL, so the redirect works under any virtual directory. The 3000 ms timeout
                // keeps this page on screen for three seconds first.
                postScript.Controls.Add(
                    HtmlHelper.GetScriptAsControl(
                        "setTimeout(function () { md_redirectTo(\"" + VirtualPathUtility.ToAbsolute("~/Capture/CapturePage.aspx?captureType=Form") + "\"); }, 3000);"
                    ));
            }
            else if(Request.QueryString["postResponseRedirectBack"] != null
            && Request.QueryString["postResponseRedirectBack"] == "1")
            {
                // history.back() returns to the previous browser history entry rather than to a
                // fixed URL, so the destination depends on how the user reached this page.
                postScript.Controls.Add(
                    HtmlHelper.GetScriptAsControl(
                        "setTimeout(function () { history.back(); }, 3000);"
                    ));
            }
        }

        #endregion //Public methods
    }
}
