/*
 * Serves dtSearch PDF hit-highlighting data for a stored search record named by the pdfhitsid
 * query value, or answers a probe request with a fixed marker. The record is loaded by GUID and
 * its saved search results are URL-decoded. The highlight XML for the first document is then
 * written as an uncached text/xml response.
 */
using System;
using System.Web;
using Infragistics.WebUI;

using dtSearch.Engine;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Search
{
    public class PdfHits : BasePage
    {


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The test matches anywhere in the raw query string, so either a parameter name or a
            // value containing IsPdfHighlighter triggers the marker reply.
            if (Request.QueryString.ToString().Contains("IsPdfHighlighter") == true)
            {
                Response.Write("YesPdfHighlighter");
                Response.Flush();
                Response.End();
                return;
            }
            // Exit immediately if pdfhitsid not passed
            if (Request.QueryString.ToString().Contains("pdfhitsid") == false) return;
            
            try
            {
                Dravobex.ContentCentral.BusinessObjects.PdfHits dlPdfHits = new Dravobex.ContentCentral.BusinessObjects.PdfHits();
                // A pdfhitsid that is not a valid GUID throws here and goes to the catch, which
                // returns without writing a body.
                if (dlPdfHits.LoadByPrimaryKey(new Guid(Request.QueryString["pdfhitsid"])))
                {
                    // Decode the dtSearch results
                    string Results = "";
                    SearchResults results = new SearchResults();
                    results.UrlDecodeItem(dlPdfHits.DocSearchEncoded);
                    // Only the first hit document is highlighted; with no results an empty body
                    // goes out with Content-Length 0.
                    if (results.Count > 0)
                    {
                        results.GetNthDoc(0);
                        Results = results.MakePdfWebHighlightFile();
                    }

                    Response.Clear();
                    Response.ClearHeaders();
                    Response.Expires = -1;
                    // No caching Ever
                    Response.AppendHeader("Accept-Ranges", "none");
                    Response.AppendHeader("Accept-Header", Results.Length.ToString("D"));
                    Response.AppendHeader("Content-Length", Results.Length.ToString("D"));
                    Response.ContentType = "text/xml";
                    Response.Write(Results);
                    Response.Flush();
                    Response.End();
                }
            }
            catch (Exception ex) { }
        }
    }
}
