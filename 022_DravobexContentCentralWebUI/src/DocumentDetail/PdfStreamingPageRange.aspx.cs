/*
 * Fills the page-range control's hidden inputs with the content location and document GUID taken
 * from the request query string. It then creates a PdfStreamingPageRangePresenter with this
 * control as its view, after base loading and after the hidden fields are set.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public partial class PdfStreamingPageRange: UserControlViewBase, PdfStreamingPageRangeView_I
    {
        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// GET THE CONTENT LOCATION NAME FROM THE QUERY STRING
			string[] contentlocation = Request.QueryString.GetValues("__ccContentLocation");
			// Only the first value of a repeated "__ccContentLocation" parameter is used; if the
			// parameter is missing, the hidden field is left untouched.
			if (contentlocation != null && contentlocation.Length > 0)
			{
				pdfstreamingpagerange_contentlocation.Value = contentlocation[0];
			}

			// GET THE DOCUMENT ID FROM THE QUERY STRING
			Guid? documentGuid = KeyValueUtility.GetDocumentGuidFromCollection(Request.QueryString);
			// If no document GUID can be read from the query string, the document id field stays
			// unset.
			if (documentGuid.HasValue)
			{
            	pdfstreamingpagerange_documentid.Value = documentGuid.Value.ToString();
			}

			_presenter = new PdfStreamingPageRangePresenter(this, false, null);
		}

		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_pagerange;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

		protected System.Web.UI.HtmlControls.HtmlInputHidden pdfstreamingpagerange_contentlocation;
		protected System.Web.UI.HtmlControls.HtmlInputHidden pdfstreamingpagerange_documentid;
		protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
    }
}
