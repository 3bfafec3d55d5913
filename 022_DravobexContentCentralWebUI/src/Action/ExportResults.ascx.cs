/*
 * Runs an export-results action control. On load it merges query-string and posted form values
 * into one collection, builds a presenter from them, and writes the presenter's async flag into a
 * hidden field on the page. The presenter is also stored in the inherited presenter field so the
 * base view works with it. For Anthem calls, a separate presenter is built on a fresh control
 * instance. A private helper queues an asynchronous export for the current user and grid location.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public class ExportResults : UserControlViewBase, ExportResultsView_I, IUserControlViewBase
    {
        private ExportResultsPresenter _exportPresenter;

        protected HtmlInputHidden hiddenIsAsync;
        protected HtmlInputHidden actionbox_title;
        protected HtmlGenericControl __actionbox_footertext;
        protected ButtonGroup __actionbox_buttons;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Setting Things
            var formData = new System.Collections.Specialized.NameValueCollection();
            // Query string goes in first and form second; a key present in both keeps both values,
            // which Get returns comma-joined.
            formData.Add(this.Request.QueryString);
            formData.Add(this.Request.Form);

            // Creating Presenter
            _exportPresenter = new ExportResultsPresenter(this, formData, false);
            _presenter = _exportPresenter;

            // Setting Display Settings
            hiddenIsAsync.Value = _exportPresenter.IsAsyncExport.ToString().ToLower();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        private void QueueAsyncExportAndShowDialog()
        {
            // Validate Inputs
            var notRealGridLocation = KeyValueUtility.GetContentLocationFromCollection(Request.QueryString);
            // A missing location or user ends the method silently, and nothing is queued.
            if (notRealGridLocation == null)
                return;

            var userRecord = DocumentResultsMd.GetCurrentUser(HttpContext.Current);
            if (userRecord == null)
                return;

            // Defaults to "csv" when the query string has no format parameter.
            var format = Request.QueryString["format"] ?? "csv";
            ExportResultsHandler
                .QueueAsyncExportStatic(
                    HttpContext.Current,
                    notRealGridLocation.Value,
                    _exportPresenter.ResultCount,
                    userRecord,
                    format,
                    true);
        }

        // ANTHEM METHODS
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new ExportResultsPresenter(new ExportResults(), formData, true);
        }
    }
}
