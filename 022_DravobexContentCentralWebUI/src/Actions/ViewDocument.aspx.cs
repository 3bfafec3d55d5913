/*
 * Opens the document chosen by the query-string id in an iframe, after recording a view entry in
 * the access log for the current user. A DocumentLookup is built from that id and given the PDF
 * page bounds held in session, plus at most one paging action from the query string. Its
 * ViewerType picks the iframe source: the content viewer page, a no-permission page for restricted
 * guests, or the native document page with the paging action added. For a search hit on a PDF, the
 * encoded hit data is saved as a PdfHits record, and a "#xml=" link to it is appended to the
 * iframe source.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using dtSearch.Engine;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public class ViewDocument : SecurityBasePage
	{
		protected HtmlForm form1;
		protected HtmlContainerControl iframeViewDoc;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			List<DocInfo> docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

			// With no document info the page returns before logging, so the iframe gets no src.
			if (docInfoList == null || docInfoList.Count < 1)
			{
				return;
			}

			User user = myUtil.GetCurrentUser(this);

			// get the document
			DocInfo docInfo = docInfoList[0];
			string docPath = docInfo.DocPath;

			// log the access
			LogEntry logEntry = new LogEntry();
			logEntry.AddNew();
			logEntry.UserId = myUtil.GetCurrentUser(this).Id.Value;
			logEntry.DomainUserName = myUtil.GetCurrentUser(this).DomainUserName;
			logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
			logEntry.Action = LogEntry.ActionType.View.ToString();
			logEntry.DocumentPath = docPath;
			// Any exception from saving the log entry is swallowed, so a logging failure never
			// blocks the viewer.
			try
			{
				logEntry.Save();
			}
			catch (Exception) { }

			// create DocumentLookup object to determine
			// which viewer to use and load it properly
			string docInfoListId = myUtil.GetDocInfoIdByQueryString(this).ToString("N");
			// docInfoListId is the GUID in "N" format, which is 32 hex digits with no hyphens. It
			// serves both as the lookup key and as the page name in the native viewer URLs.
			DocumentLookup docLookup = new DocumentLookup(docInfoListId, Context);
			// These page bounds come from session values that are only read here. Each is applied
			// only when present and is cast to int.
			if (Page.Session["parmDocumentResults_CurrentPDFStartPage"] != null)
			{
				docLookup.CurrentPDFStartPage = (int)Page.Session["parmDocumentResults_CurrentPDFStartPage"];
			}
			if (Page.Session["parmDocumentResults_CurrentPDFEndPage"] != null)
			{
				docLookup.CurrentPDFEndPage = (int)Page.Session["parmDocumentResults_CurrentPDFEndPage"];
			}
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "range")
			{
				string pageRange = KeyValueUtility.GetPdfStreamingPageRangeFromCollection(Request.QueryString);
				// check to see if the range passed in is 'undefined' or 'null'
				// can happen when the use closes their link to the document and then clicks on the
				// 'less than 6' when there are more than 5 pages in the PDF		
				if (!string.IsNullOrEmpty(pageRange) && (pageRange != "undefined") && (pageRange != "null"))
				{
					// The range is kept only when it is non-empty and is not the literal text
					// "undefined" or "null".
					docLookup.PDFPageRangesFromUI = pageRange;
				}
			}
			// Every check compares the same query-string action, so at most one of these flags is
			// set per request.
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "nextPage")
			{
				docLookup.ShowPDFNextPage = true;
			}
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "next5")
			{
				docLookup.ShowPDFNext5Pages = true;
			}
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "prevPage")
			{
				docLookup.ShowPDFPrevPage = true;
			}
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "prev5")
			{
				docLookup.ShowPDFPrev5Pages = true;
			}
			if (KeyValueUtility.GetPdfStreamingActionFromCollection(Request.QueryString) == "original")
			{
				docLookup.ShowPDFOriginal = true;
			}


			// A viewer type with no case here leaves the iframe src unset.
			switch (docLookup.ViewerType())
			{
				case DocumentLookup.ViewerTypeEnum.ContentViewer:
					iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ContentViewer/Viewer.aspx?docInfoListId=" + docInfoListId);
					iframeViewDoc.Attributes["scrolling"] = "no";
					break;

				case DocumentLookup.ViewerTypeEnum.NativeViewer:
					ContentViewerSettings contentViewerSettings = new ContentViewerSettings();
					// The guest restriction is tested first, so it overrides any PDF paging
					// action.
					if (user.IsGuest && contentViewerSettings.GuestsViewerOnlyAccess)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/nopermissions.aspx?errorMessage="	+ GetLocalResourceObject("SR_NoPermissionDocs").ToString());
					}
					else if (!string.IsNullOrEmpty(docLookup.PDFPageRangesFromUI))		// im viewing a sub section of pages in a PDF
					{
						// The range branch comes before the flag branches. Because it is only
						// filled for the "range" action, it never competes with a flag.
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/"	+ docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("range") + "&__pdfStreamingPageRange=" + docLookup.PDFPageRangesFromUI);
					}
					else if (docLookup.ShowPDFNextPage)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("nextPage"));
					}
					else if (docLookup.ShowPDFNext5Pages)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("next5"));
					}
					else if (docLookup.ShowPDFPrevPage)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("prevPage"));
					}
					else if (docLookup.ShowPDFPrev5Pages)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("prev5"));
					}
					else if (docLookup.ShowPDFOriginal)
					{
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx" + KeyValueUtility.GetQueryStringForPdfStreamingAction("original"));
					}
					else		// viewing the whole PDF, as always
					{
						// When there is no paging action, the plain document URL is used.
						iframeViewDoc.Attributes["src"] = Page.ResolveUrl("~/ViewDocument/" + docInfoListId + ".aspx");
					}
					break;
			}

			// This step runs after the switch whatever viewer was chosen, adding to whatever src
			// has already been set.
			if (docInfo is SearchDocInfo)
			{

				SearchDocInfo doc = docInfo as SearchDocInfo;
				SearchResults srch = new SearchResults();

				// Only the first decoded search item is examined.
				srch.UrlDecodeItem(doc.EncodedSearchItem);

				if (srch.Count > 0)
				{
					srch.GetNthDoc(0);
					// The extension test ignores case, so "Report.PDF" also qualifies.
					if (srch.CurrentItem.Filename.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
					{
						PdfHits pdfhits = new PdfHits();
						try
						{
							pdfhits.DocSearchEncoded = doc.EncodedSearchItem;
							pdfhits.Save();
						}
						catch
						{
							// If the hits cannot be saved, the page returns and the iframe keeps
							// its src without the fragment.
							return;
						}

						string xmlReturn = "#xml=" + Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) + (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Search/PdfHits.aspx?pdfhitsid=" + pdfhits.Id.Value.ToString();

						iframeViewDoc.Attributes["src"] += xmlReturn;

					}
				}
			}
		}

		/// <summary>
		/// An empty frameset URL is set for this page.
		/// </summary>
		protected override void SetDefaultFramesetUrl()
		{
			_defaultFrameSetUrl = "";
		}
	}
}
