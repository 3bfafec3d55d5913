using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;
using System;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Renders either a sub-view's markup or a redirect script, chosen by DestinationType; the
    /// presenter created in OnLoad is expected to fill the view properties before Render runs.
    /// </summary>
    public class ActionRouter : UserControlViewBase, ActionRouterView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new ActionRouterPresenter(this, Request.QueryString, false);
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            switch (this.DestinationType)
            {
                case ActionRouterHelper.ActionRouterDestinationType.UserControl:
                    // Next - use our versions of Httpcontext and render the usercontrol the same way as Anthem
                    using (StringWriter userControlContent = new StringWriter())
                    {
                        string qs = Request.QueryString.ToString();

                        // append any additional form data we want to pass to the UserControl as part of the request body
                        if (!String.IsNullOrEmpty(this.AdditionalFormDataForRender))
                        {
                            qs += ((qs.Length > 0) ? "&" : "") + this.AdditionalFormDataForRender;
                        }

                        // Split into at most two parts, so a path like "x.ascx?a=1&b=2" keeps its
                        // whole query as the second part; a path with no '?' stays one part and is
                        // used unchanged.
                        string[] userControlData = this.UserControlPath.Split(new char[] { '?' }, 2, StringSplitOptions.RemoveEmptyEntries);

                        if (2 == userControlData.Length)
                        {
                            this.UserControlPath = userControlData[0];
                            // Query text embedded in the path is appended after the request's own
                            // query and any extra form data, with no check for duplicate keys.
                            qs = qs + "&" + userControlData[1];
                        }

                        HttpContext newHttpContext = MaterialDesignBaseUtility.CopyHttpContext(HttpContext.Current, qs, userControlContent);
                        // HttpContext.Current is replaced so the loaded control reads the combined
                        // query and writes into userControlContent; nothing here restores the
                        // previous context afterwards.
                        HttpContext.Current = newHttpContext;

                        using (Page temporaryPage = new Page())
                        {
                            // The cast throws if the control at UserControlPath is not a
                            // MaterialDesignUserControl.
                            MaterialDesignUserControl userControl = (MaterialDesignUserControl)temporaryPage.LoadControl(UserControlPath);

                            // set the data onto response and not onto a Control - this is an alternative to the Anthem flush, which APPENDs to the Control data in the result
                            writer.Write(MaterialDesignBaseUtility.Ajax_GetContentByUserControlForFullRender(temporaryPage, userControl));
                        }
                    }
                    break;

                case ActionRouterHelper.ActionRouterDestinationType.Page:
                    // i.e., whatever the redirect script says
                    writer.Write(this.PageRedirectScript);

                    break;
            }
        }

        #region VIEW INTERFACE
        public ActionRouterHelper.ActionRouterDestinationType DestinationType { get; set; }
        public string UserControlPath { get; set; }
        public string PageRedirectScript { get; set; }
        public string AdditionalFormDataForRender { get; set; }
        #endregion
    }
}
