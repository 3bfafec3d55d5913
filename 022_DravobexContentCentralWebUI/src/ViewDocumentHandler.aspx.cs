/*
 * Serves the bytes behind the document viewer and download links as one HTTP handler that tries a
 * series of request cases in a fixed order, and the first case that matches writes the response
 * and returns. A user who still needs MFA setup gets a 403. A "nopermissions" path echoes an error
 * message back. A psdid query value streams a post-scan file, converting it to PDF where the
 * converter supports the type. A __getPrintPdf flag delivers and then deletes a merged print PDF.
 * Every other request builds a DocumentLookup from the document id, the grid location, the session
 * page range and the streaming action, and sends the stream it returns.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Services;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Provides the content for viewing PDF documents in the browser.  The document ID is specifed as the file name.
    /// For example, http://127.0.0.1/handlers/viewdocument.aspx/{00000000-0000-0000-0000-000000000123}
    /// </summary>
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Services.WebService(Namespace = "http://docs.example/")]
    public class ViewDocumentHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            // Runs before any other case, so no document, print file or error text is written for
            // a user who still has to set up MFA.
            if (Security.Authentication.IsMfaSetupRequired(context))
            {
                context.Response.StatusCode = 403;
                context.Response.StatusDescription = "MFA setup required";
                context.Response.End();
                return;
            }

            // Plain text is the default type for the error and message writes below, and
            // TransmitFile calls are given their own MIME type.
            context.Response.ContentType = "text/plain";

            // Get ID from path
            string docId = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1].Replace(".aspx", "");
            // The check ignores case, so ".../NoPermissions.aspx" also matches. The errorMessage
            // request value is written back as plain text with nosniff set.
            if (docId.ToLower() == "nopermissions")
            {
                context.Response.AddHeader("X-Content-Type-Options", "nosniff");
                context.Response.Write(context.Request["errorMessage"]);
                return;
            }

            // A single Utility instance is shared by every TransmitFile call below.
            Utility u = new Utility();
            Guid id;
            // A path such as ".../viewdocument.aspx/{…}" yields the braced GUID, which parses. A
            // bare ".../viewdocument.aspx" leaves "viewdocument", which does not parse, so the
            // docid query value is used with its hyphens removed. If docid is also empty, docId
            // keeps the unparsed segment.
            if (!Guid.TryParse(docId, out id))
            {
                // try get using query string
                string qsDocId = context.Request.QueryString["docid"];

                if (!string.IsNullOrEmpty(qsDocId))
                {
                    docId = qsDocId.Replace("-", "");
                }
            }

            // Check for PostScanDocument download (before regular document lookup)
            string psdId = context.Request.QueryString["psdid"];
            // The post-scan case is checked before the print and lookup cases, so a request that
            // carries psdid never reaches them. It gives 400 for an id that is not a GUID, and 404
            // when there is no record, no stored path, or no file on disk.
            if (!string.IsNullOrEmpty(psdId))
            {
                Guid psdGuid;
                if (!Guid.TryParse(psdId, out psdGuid))
                {
                    context.Response.StatusCode = 400;
                    context.Response.Write("Invalid PostScanDocument ID");
                    return;
                }

                BusinessObjects.PostScanDocument psd = new BusinessObjects.PostScanDocument();
                if (!psd.LoadByPrimaryKey(psdGuid))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Write("PostScanDocument not found");
                    return;
                }

                string psdPath = psd.DocumentPath;
                if (string.IsNullOrEmpty(psdPath) || !File.Exists(psdPath))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Write("Document file not found");
                    return;
                }

                // Serve PDF inline; convert other supported types to PDF inline.
                // Only serve the original as an attachment if conversion is not supported or fails.
                string psdExt = Path.GetExtension(psdPath).ToLowerInvariant();

                // Only non-PDF files of a type FileConverter supports are converted. PDFs and
                // unsupported types go to the else branch and are sent unchanged under their own
                // file name and MIME type.
                if (psdExt != ".pdf" && FileConverter.IsFileExtensionSupported(psdPath))
                {
                    try
                    {
                        // The two false arguments and the null argument are passed as they stand.
                        // Both the converter and its output stream are disposed once the response
                        // has been written.
                        using (FileConverter converter = new FileConverter(psdPath, false, false, null))
                        {
                            using (MemoryStream convertedStream = converter.TryGetConvertedFileStream())
                            {
                                // A null or zero-length conversion result falls back to sending
                                // the original file. A non-empty one is rewound to position 0
                                // before it is sent as "<name>.pdf".
                                if (convertedStream != null && convertedStream.Length > 0)
                                {
                                    convertedStream.Position = 0;
                                    string pdfFileName = Path.GetFileNameWithoutExtension(psdPath) + ".pdf";
                                    u.TransmitFile(context, convertedStream, pdfFileName, "application/pdf", false, false);
                                }
                                else
                                {
                                    using (FileStream fs = new FileStream(psdPath, FileMode.Open, FileAccess.Read))
                                    {
                                        string psdMime = MimeType.GetMIMEType(psdPath);
                                        u.TransmitFile(context, fs, Path.GetFileName(psdPath), psdMime, false, false);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception from converting or sending lands here, and the original
                        // file is reopened and sent with its own MIME type.
                        using (FileStream fs = new FileStream(psdPath, FileMode.Open, FileAccess.Read))
                        {
                            string psdMime = MimeType.GetMIMEType(psdPath);
                            u.TransmitFile(context, fs, Path.GetFileName(psdPath), psdMime, false, false);
                        }
                    }
                }
                else
                {
                    using (FileStream fs = new FileStream(psdPath, FileMode.Open, FileAccess.Read))
                    {
                        string psdMime = MimeType.GetMIMEType(psdPath);
                        string psdFileName = Path.GetFileName(psdPath);
                        u.TransmitFile(context, fs, psdFileName, psdMime, false, false);
                    }
                }

                return;
            }

            if (context.Request.QueryString["__getPrintPdf"] != null)
            {
                // Merged print files are looked for as App_Data/Print_Temp/<docId>.pdf under the
                // application root.
                string tempFolderPath = Path.Combine(context.Server.MapPath("~/"), "App_Data/Print_Temp");

                string mergedPdfFileName = Path.Combine(tempFolderPath, docId.ToString() + ".pdf");
                // When the file is absent, a resource message is written instead of a PDF.
                if (!File.Exists(mergedPdfFileName))
                {
                    context.Response.Write(Resources.exception_TheMergedPrintFileCouldNotBeFound);
                    return;
                }

                // Deliver the file and then delete it
                using (FileStream fs = new FileStream(mergedPdfFileName, FileMode.Open, FileAccess.Read))
                {
                    // The client always sees the name "print.pdf". The using block closes the
                    // stream before the delete below, because the open handle would otherwise
                    // block deletion.
                    u.TransmitFile(context, fs, "print.pdf", "application/pdf", false, false);
                }

                try
                {
                    // A failed delete is ignored, so the file stays on disk and can be fetched
                    // again.
                    File.Delete(mergedPdfFileName);
                }
                catch { }

                return;
            }



            // The grid location comes first from the referring page's query string. If that gives
            // null, the primary grid type stored in the session is used. locType can still be null
            // after both.
            NameValueCollection nvc = System.Web.HttpContext.Current.Request.UrlReferrer != null ? HttpUtility.ParseQueryString(System.Web.HttpContext.Current.Request.UrlReferrer.Query) : new NameValueCollection();

            Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid? locType = Dravobex.ContentCentral.BusinessObjects.Web.KeyValueUtility.GetContentLocationFromCollection(nvc);
            if (locType == null)
            {
                if (context.Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType] != null)
                {
                    locType = (BusinessObjects.GridColumn.TypeOfGrid?)context.Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType];
                }
            }

            DocumentLookup dh = new DocumentLookup(docId, context);

            // set the current PDF page range, if set
            if (context.Session["parmDocumentResults_CurrentPDFStartPage"] != null)
            {
                // The session page range is applied first, and query-string values override it.
                // For example, a session start of 1 with currentStartPage=6 gives a start page of
                // 6, while a value that does not parse leaves the session value.
                dh.CurrentPDFStartPage = (int)context.Session["parmDocumentResults_CurrentPDFStartPage"];
            }
            if (context.Session["parmDocumentResults_CurrentPDFEndPage"] != null)
            {
                dh.CurrentPDFEndPage = (int)context.Session["parmDocumentResults_CurrentPDFEndPage"];
            }
            string currentStartPage = context.Request.QueryString["currentStartPage"];
            string currentEndPage = context.Request.QueryString["currentEndPage"];

            int overrideCurrentStartPage;
            int overrideCurrentEndPage;

            if (!string.IsNullOrEmpty(currentStartPage) && int.TryParse(currentStartPage, out overrideCurrentStartPage))
            {
                dh.CurrentPDFStartPage = overrideCurrentStartPage;
            }
            if (!string.IsNullOrEmpty(currentEndPage) && int.TryParse(currentEndPage, out overrideCurrentEndPage))
            {
                dh.CurrentPDFEndPage = overrideCurrentEndPage;
            }

            // At most one streaming action is applied. "range" sets PDFPageRangesFromUI, but only
            // if the value is not empty and not the literal text "undefined" or "null". Any action
            // name not listed here sets nothing.
            if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "range")
            {
                string pageRangesFromRequest = KeyValueUtility.GetPdfStreamingPageRangeFromCollection(context.Request.QueryString);
                if (!string.IsNullOrEmpty(pageRangesFromRequest) && pageRangesFromRequest != "undefined" && pageRangesFromRequest != "null")
                {
                    dh.PDFPageRangesFromUI = pageRangesFromRequest;
                }
            }
            else if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "nextPage")
            {
                dh.ShowPDFNextPage = true;
            }
            else if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "next5")
            {
                dh.ShowPDFNext5Pages = true;
            }
            else if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "prevPage")
            {
                dh.ShowPDFPrevPage = true;
            }
            else if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "prev5")
            {
                dh.ShowPDFPrev5Pages = true;
            }
            else if (KeyValueUtility.GetPdfStreamingActionFromCollection(context.Request.QueryString) == "original")
            {
                dh.ShowPDFOriginal = true;
            }

            // The two flags only need to be present in the query string. Their values are never
            // read.
            bool forEmail = (context.Request.QueryString["__getEmailAttachments"] != null);
            bool bypassConversions = (context.Request.QueryString["__forceDownload"] != null);

            // GetStream is called before NewPDFStartPage and NewPDFEndPage are read for the
            // headers below, so those headers reflect the page window GetStream actually chose.
            using (Stream strmFile = dh.GetStream(locType, forEmail))
            {
                if (null != strmFile)
                {
                    context.Response.AddHeader("X-Pdf-Start-Page", dh.NewPDFStartPage.ToString());
                    context.Response.AddHeader("X-Pdf-End-Page", dh.NewPDFEndPage.ToString());

                    string mimeType = MimeType.GetMIMEType(dh.DocPath);

                    // Office MIME types sent to a user agent matching Trident/7 with rv:11 are
                    // transmitted with both flags true and return at once, the same way as a
                    // forced download.
                    if (mimeType.Contains("officedocument") || mimeType.Contains("excel") || mimeType.Contains("msword") || mimeType.Contains("powerpoint"))
                    {
                        if (Regex.IsMatch(context.Request.UserAgent ?? string.Empty, @"Trident/7.*rv:11"))
                        {
                            //// Internet Explorer 11.
                            u.TransmitFile(context, strmFile, Path.GetFileName(dh.DocPath), mimeType, true, true);
                            return;
                        }
                    }
                    // For other files, __forceDownload switches the fourth TransmitFile argument
                    // from false to true. The fifth argument is true on both paths.
                    if (bypassConversions)
                    {
                        u.TransmitFile(context, strmFile, Path.GetFileName(dh.DocPath), mimeType, true, true);
                    }
                    else
                    {
                        u.TransmitFile(context, strmFile, Path.GetFileName(dh.DocPath), mimeType, false, true);
                    }
                }
                else
                {
                    context.Response.Write(" "); // write a space so the <object> in the viewer has proper data (but cannot be empty space)
                }
            }


        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
