/*
 * Server-side code of a dashboard widget that shows per-stage totals for an approval process. On a
 * normal load it builds a presenter from the request query string and attaches a click handler to
 * the widget's primary container. The presenter works through the members this view exposes:
 * AddStageTotal, ProcessName and ShowNoDocsMessage. For Ajax requests, Ajax_GetPresenter builds a
 * presenter around a new, detached widget instance and the posted form data. Render appends a
 * script that gives client code the URL and user-control path to call back.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class ApprovalProcessStageTotalsWidget : Widget, ApprovalProcessStageTotalsWidgetView_I
    {
        #region Controls
        protected Literal literalNoDocsMsg;
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Built after base.OnLoad, with this control as its view and the request query string
            // as its input.
            _presenter = new ApprovalProcessStageTotalsWidgetPresenter(this, Request.QueryString);

            HtmlGenericControl hgc_primary = GetPrimaryContainer();
            if (hgc_primary != null)
            {
                ApprovalProcessStageTotalsWidgetPresenter.AddOnClickHandler(hgc_primary);
            }
        }
        #endregion
        #region Ajax
        public override Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // A new, unattached widget instance serves as the view, and the third argument marks
            // the presenter as serving an Ajax call.
            return new ApprovalProcessStageTotalsWidgetPresenter(new ApprovalProcessStageTotalsWidget(), formData, true);
        }
        #endregion
        #region Methods

        public void AddStageTotal(Control stageTotal)
        {
            HtmlGenericControl hgc_primary = GetPrimaryContainer();
            if (hgc_primary != null)
            {
                // Totals go into the element with class "stages" inside the primary container; if
                // either element is missing, the control is dropped without error.
                HtmlGenericControl hgcTotals = HtmlHelper.GetGenericControlByClassName(hgc_primary.Controls, "stages");
                if(hgcTotals != null) { hgcTotals.Controls.Add(stageTotal); }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // Keeps RawUrl up to and including ".aspx" and appends the page-method name. For
            // example, "/Dashboard/Home.aspx?id=1" has ".aspx" at index 15, so the first 20
            // characters give "/Dashboard/Home.aspx/Ajax_GetContent", and the query string is
            // dropped.
            string serverUrl = Page.Request.RawUrl.Substring(0, Page.Request.RawUrl.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) + 5) + "/Ajax_GetContent";
            // Written after the widget markup as two global script variables, each inside a
            // double-quoted string literal.
            HtmlHelper.RenderScriptElement(writer, "_ApprProcStageTotals_ServerUrl = \"" + serverUrl + "\"; _ApprProcStageTotals_UserControlPath = \"" + AppRelativeVirtualPath + "\";");
        }
        #endregion
        #region Helper Properties

        public string ProcessName { set {
                HtmlGenericControl hgc_primary = GetPrimaryContainer();
                if (hgc_primary != null)
                {
                    HtmlGenericControl hgc = HtmlHelper.GetGenericControlByClassName(hgc_primary.Controls, "tileTitleSecondary");
                    // Write-only: the value replaces the inner HTML of the element with class
                    // tileTitleSecondary, and only when both that element and the primary
                    // container exist.
                    if (hgc != null) { hgc.InnerHtml = value; }
                }
            } }

        public bool ShowNoDocsMessage { set => literalNoDocsMsg.Visible = value; }

        #endregion
    }
}
