/*
 * Resolves a requested document for the current web session, decides whether the user may see it,
 * and builds the stream a browser viewer receives. It also chooses between the content viewer and
 * the native viewer. Each constructor calls Load, which runs Initialize (utility, current user,
 * thread culture, edition from session) and then FinishLoad (document path, cached viewer
 * settings); every public method relies on that state. GetStream checks permissions, tries a
 * browser conversion, may redirect capture-form documents or return a capture-form stream, and for
 * streamed PDFs builds a trimmed PDF of only the requested pages. The caller drives page
 * navigation through the ShowPDF flags and PDFPageRangesFromUI before calling GetStream.
 */
using System;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using O2S.Components.PDF4NET.PDFFile;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.Graphics;
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Globalization;
using System.Threading;
using Dravobex.ContentCentral.WebUI.Base;
using System.Web;

namespace Dravobex.ContentCentral
{
    /// <summary>
    /// Used to look up a requested document, and decide what viewer of the two should be used to view it.
    /// </summary>
    public class DocumentLookup
    {
        /// <summary>
        /// Created in Initialize; used for session user lookups and for resolving the session-held
        /// DocInfo list.
        /// </summary>
        private WebUI.Base.Utility.Utility myUtil;
        /// <summary>
        /// Set by either Load overload before FinishLoad runs; GetStream and ViewerType branch on
        /// whether it is a PostScanDocInfo or a DocIdDocInfo.
        /// </summary>
        private DocInfo DocInfo;
        /// <summary>
        /// Assigned from the session in Initialize before InitializeCulture runs, because culture
        /// selection reads this user's language option.
        /// </summary>
        public User CurrentUser { get; set; }
        /// <summary>
        /// Defaults to Commercial unless the session holds an edition; passed into the permission
        /// checks made by GetStream.
        /// </summary>
        private ContentCentralEdition edition;
        /// <summary>
        /// Either the instance shared through the application cache or a fresh one stored there by
        /// FinishLoad; ViewerType reads its extension list and UseContentViewer flag.
        /// </summary>
        private ContentViewerSettings cvs;
        public HttpContext Context { get; set; }
        /// <summary>
        /// Starts as the DocInfo path; GetStream replaces it with the converter's output path when
        /// conversion returns a non-empty stream, so later extension checks see the converted file.
        /// </summary>
        public string DocPath { get; private set; }

        /// <summary>
        /// SetNewPDFPageNumbers checks these navigation flags in the order declared here, and the
        /// first true one wins; GetStream also uses them to rewrite PDFPageRangesFromUI.
        /// ShowPDFOriginal skips trimming entirely.
        /// </summary>
        public bool ShowPDFNextPage = false;
        public bool ShowPDFNext5Pages = false;
        public bool ShowPDFPrevPage = false;
        public bool ShowPDFPrev5Pages = false;
        public bool ShowPDFOriginal = false;

        /// <summary>
        /// The Guid constructor throws FormatException on a malformed id string, before any loading
        /// starts.
        /// </summary>
        public DocumentLookup(String docInfoListId, HttpContext context) : this(new Guid(docInfoListId), context) { }
        /// <summary>
        /// Separated list of 1-based pages or ranges such as "3-7,9"; when it is empty and
        /// streaming applies, only the first page is sent.
        /// </summary>
        public String PDFPageRangesFromUI = "";
        /// <summary>
        /// CurrentPDF values describe the pages the caller reports as shown now; NewPDF values are
        /// the 1-based results written by SetNewPDFPageNumbers.
        /// </summary>
        public int CurrentPDFStartPage = 1;
        public int CurrentPDFEndPage = 1;
        public int NewPDFStartPage = 1;
        public int NewPDFEndPage = 1;
        

        /// <summary>
        /// Context must be assigned before Load, because Load reads the session, cookies and cache
        /// through it.
        /// </summary>
        public DocumentLookup(Guid docInfoListId, HttpContext context)
        {
            Context = context;
            Load(docInfoListId);
        }

        /// <summary>
        /// Uses the supplied DocInfo directly, skipping the session-list and primary-key lookups
        /// done by the Guid overload.
        /// </summary>
        public DocumentLookup(DocInfo docInfo, HttpContext context)
        {
            Context = context;
            Load(docInfo);
        }

        /// <summary>
        /// Returns false for a null document or user, or when the limiting-field policy rejects the
        /// document. When the content viewer is on, only a Business edition with download rights,
        /// or a guest not restricted to viewer-only access, gets true. When it is off, any one of
        /// these suffices: view rights, approval-queue download rights, being a signature-session
        /// signatory, or a guest share. A new ContentViewerSettings is built on every call rather
        /// than the cached instance.
        /// </summary>
        public static Boolean CanView(DocIdDocInfo docInfo, DocTypePermission dtp, User currentUser, TypeOfGrid? gridType, ContentCentralEdition edition)
        {
            if (docInfo == null || currentUser == null || !DocumentLimitingFieldAccessPolicy.AllowsDocument(currentUser, docInfo.DocId))
            {
                return false;
            }
            else
            {
                ContentViewerSettings cvs = new ContentViewerSettings();
                if (cvs.UseContentViewer)
                {
                    if (edition == ContentCentralEdition.Business)
                    {
                        if (dtp.AllowDocDownload.Value == true)
                        {
                            return true;
                        }
                    }

                    if (currentUser.IsGuest && !cvs.GuestsViewerOnlyAccess)
                    {
                        return true;
                    }
                }
                else
                {
                    if (dtp.AllowDocView == true)
                    {
                        return true;
                    }

                    // The grid type is matched by its enum name text, so only the
                    // ApprovalQueueSearchResults value reaches the queue-specific download right.
                    if (gridType != null)
                    {
                        if (gridType.ToString() == "ApprovalQueueSearchResults")
                        {
                            if (dtp.AllowAQDocDownload.Value == true)
                            {
                                return true;
                            }
                        }
                    }

                    // Reads currentUser.Id.Value, so this branch needs a user with an id.
                    if (SignatureSessionSignatory.HasDocumentAndUser(docInfo.DocId, currentUser.Id.Value))
                    {
                        return true;
                    }

                    if (currentUser.IsGuestAndDocumentIsShared(docInfo.DocId) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// In an approval-queue grid, the queue-specific edit right is tried first; in every case
        /// the general edit right can still grant access. For example, queue edit false with
        /// AllowDocEdit true returns true.
        /// </summary>
        public static Boolean CanEdit(DocTypePermission dtp, TypeOfGrid? gridType)
        {
            if (gridType != null)
            {
                if (gridType.ToString() == "ApprovalQueueSearchResults")
                {
                    if (dtp.AllowDocEditInApprovalQueue.Value == true)
                    {
                        return true;
                    }
                }
            }

            if (dtp.AllowDocEdit.Value == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialize must run first because it sets myUtil, CurrentUser and the edition that later
        /// calls depend on.
        /// </summary>
        private void Load(DocInfo docInfo)
        {
            Initialize();
            DocInfo = docInfo;
            FinishLoad(docInfo);
        }

        /// <summary>
        /// Tries the session-held DocInfo list keyed by this id first and uses its first entry.
        /// Otherwise it treats the id as a document primary key and builds a DocIdDocInfo from the
        /// current major version. It throws ApplicationException when neither the document nor its
        /// major version exists.
        /// </summary>
        private void Load(Guid docInfoListId)
        {
            Initialize();

            List<DocInfo> tempDocInfo = myUtil.GetDocInfoListByQueryStringId(Context.Session, docInfoListId.ToString());
            if (tempDocInfo != null && tempDocInfo.Count > 0)
            {
                DocInfo = tempDocInfo[0];
            }
            else
            {
                // Maybe this was a direct link to the document ID -- that's handled here.
                // There is no check for permissions here because this code is being used from properties, email, alert notification.
                Document doc = new Document();
                if (doc.LoadByPrimaryKey(docInfoListId))
                {
                    DocumentVersion version = new DocumentVersion();
                    if (!version.LoadCurrentMajor(docInfoListId))
                    {
                        throw new ApplicationException("No document version found");
                    }
                    // Built from the document's type id, its own id and the current major version
                    // id, so the newest major version is what gets viewed.
                    DocInfo = new DocIdDocInfo(doc.DocTypeId.Value, doc.Id.Value, version.Id.Value);
                }
                else
                {
                    throw new ApplicationException("No document found");
                }
            }
            FinishLoad(DocInfo);
        }

        /// <summary>
        /// The order is required: the user must be loaded before InitializeCulture, which reads
        /// that user's saved language.
        /// </summary>
        private void Initialize()
        {
            myUtil = new WebUI.Base.Utility.Utility();
            CurrentUser = myUtil.GetCurrentUser(Context.Session);
            InitializeCulture();

            // Commercial is the fallback edition whenever the session has no edition entry.
            edition = ContentCentralEdition.Commercial;
            if (Context.Session[WebSessionKeys.WebSession_Edition_contentcentraledition] != null)
            {
                edition = (ContentCentralEdition)Context.Session[WebSessionKeys.WebSession_Edition_contentcentraledition];
            }
        }

        /// <summary>
        /// The settings are shared through the application cache for a fixed 30 minutes with no
        /// sliding renewal, so every request in that window reuses the same instance. Cache.Add
        /// leaves an existing entry in place if another request stored one first.
        /// </summary>
        private void FinishLoad(DocInfo docInfo)
        {
            DocPath = docInfo.DocPath;

            cvs = Context.Cache["ContentViewerSettings"] as ContentViewerSettings;
            if (cvs == null)
            {
                cvs = new ContentViewerSettings();
                Context.Cache.Add("ContentViewerSettings", cvs, null, System.DateTime.Now.AddMinutes(30), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }
        }

        /// <summary>
        /// A Language cookie takes precedence over the user's saved language; with neither, the
        /// thread cultures stay unchanged. CreateSpecificCulture forces a specific culture for
        /// formatting, while the UI culture may stay neutral. An unknown culture name makes either
        /// call throw CultureNotFoundException.
        /// </summary>
        protected void InitializeCulture()
        {
            String culture = null;

            HttpCookie browserCookie = Context.Request.Cookies["Language"];
            if (browserCookie != null)
            {
                culture = browserCookie.Value;
            }
            else if (CurrentUser.Id.HasValue)
            {
                if (CurrentUser.UserOptions.LanguageEnum.HasValue)
                {
                    Language language = CurrentUser.UserOptions.LanguageEnum.Value;
                    culture = language.ToCultureString();
                }
            }

            // If we have a culture setting, use it
            if (!string.IsNullOrEmpty(culture))
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            }
        }

        /// <summary>
        /// Acts only on .pdf paths and applies the first true navigation flag, else the range list.
        /// Next 5 resolves to CurrentEnd+1 through CurrentEnd+5, so 1-5 becomes 6-10. Previous 5
        /// resolves to CurrentStart-5 through CurrentStart-1, so 6-10 becomes 1-5. When a five-page
        /// move overruns, the flags are switched permanently to the single-page move and the method
        /// recurses. GetStream later reads those switched flags.
        /// </summary>
        public void SetNewPDFPageNumbers(PDFFile pdfToRead)
        {
            if (Path.GetExtension(DocPath).ToLowerInvariant() != ".pdf")
            {
                return;
            }
            if (ShowPDFNextPage)
            {
                NewPDFEndPage = CurrentPDFEndPage + 1;
                // Clamps to the last page, so from page 10 of 10 the result stays 10.
                if (NewPDFEndPage >= pdfToRead.PagesCount)
                {
                    NewPDFEndPage = pdfToRead.PagesCount;
                }
                NewPDFStartPage = NewPDFEndPage;
            }
            else if (ShowPDFNext5Pages)
            {
                // The arithmetic reduces to CurrentPDFEndPage + 1, which starts the block just
                // after the current one.
                NewPDFStartPage = CurrentPDFStartPage + (((CurrentPDFEndPage - CurrentPDFStartPage + 1) - 5) + 5);
                NewPDFEndPage = CurrentPDFEndPage + 5;
                // With current 6-10 of a 12-page file, end 15 exceeds 12, so the method falls back
                // to a single step and yields 11-11.
                if (NewPDFEndPage > pdfToRead.PagesCount)
                {
                    ShowPDFNext5Pages = false;
                    ShowPDFNextPage = true;
                    SetNewPDFPageNumbers(pdfToRead);
                    return;
                }
            }
            else if (ShowPDFPrevPage)
            {
                // From page 1 the result clamps to 1, so the method never produces page 0.
                NewPDFStartPage = CurrentPDFStartPage - 1;
                if (NewPDFStartPage < 1)
                {
                    NewPDFStartPage = 1;
                }
                NewPDFEndPage = NewPDFStartPage;
            }
            else if (ShowPDFPrev5Pages)
            {
                NewPDFStartPage = CurrentPDFStartPage - 5;
                // The arithmetic reduces to CurrentPDFStartPage - 1, which ends the block just
                // before the current one.
                NewPDFEndPage = CurrentPDFEndPage - (((CurrentPDFEndPage - CurrentPDFStartPage + 1) + 5) - 5);
                // With current 3-7, start -2 is below 1, so the method falls back to a single step
                // and yields 2-2.
                if (NewPDFStartPage < 1)
                {
                    ShowPDFPrev5Pages = false;
                    ShowPDFPrevPage = true;
                    SetNewPDFPageNumbers(pdfToRead);
                    return;
                }
            }
            else if (!String.IsNullOrEmpty(PDFPageRangesFromUI))
            {
                // We have to read out where the start and end pages would be
                int start = -1;
                int end = -1;
                // Takes the lowest start and highest end over all entries. For example, "5-8,2,12"
                // gives 2 through 12. If no entry parses, both values stay -1.
                foreach (String range in GetSplitPageRanges())
                {
                    if (range.Contains("-"))
                    {
                        // Process the range string
                        try
                        {
                            // Entries such as "5-" or "-3" have an empty side, so Parse throws and
                            // the empty catch skips the whole entry.
                            int start2 = Int32.Parse(range.Substring(0, range.IndexOf('-')));
                            int end2 = Int32.Parse(range.Substring(range.IndexOf('-') + 1));
                            if (start == -1)
                            {
                                start = start2;
                            }
                            else if (start2 < start)
                            {
                                start = start2;
                            }
                            if (end == -1)
                            {
                                end = end2;
                            }
                            else if (end2 > end)
                            {
                                end = end2;
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            // A single page widens both bounds, acting as a range of one page.
                            int start2 = Int32.Parse(range);
                            if (start == -1)
                            {
                                start = start2;
                            }
                            else if (start2 < start)
                            {
                                start = start2;
                            }
                            if (end == -1)
                            {
                                end = start2;
                            }
                            else if (start2 > end)
                            {
                                end = start2;
                            }
                        }
                        catch { }
                    }
                }
                NewPDFStartPage = start;
                NewPDFEndPage = end;
            }
        }

        /// <summary>
        /// A hyphen is not a separator, so ranges stay whole. For example, "1-3, 5;7" gives "1-3",
        /// "5" and "7", and empty pieces from doubled separators are dropped.
        /// </summary>
        public String[] GetSplitPageRanges()
        {
            return PDFPageRangesFromUI.Split(new char[] { ',', ';', '|', '\\', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Draws a gray band 30 units high across the page width near the top with one transparency
        /// setting, then two text lines over it with another. The page numbers use the "N0" format
        /// under the thread culture set earlier, so 1234 shows as "1,234" in en-US.
        /// </summary>
        protected void SetStreamingWatermarks(O2S.Components.PDF4NET.PDFPage page, PDFFont font1, PDFFont font2, PDFBrush brush, int pageNumber, int totalPages)
        {
            page.Canvas.SetTransparency(90);
            page.Canvas.DrawRectangle(new PDFBrush(new PDFRgbColor(System.Drawing.Color.Gray)), new System.Drawing.RectangleF(0, 5, (float)page.Width, 30));
            page.Canvas.SetTransparency(50);
            page.Canvas.DrawText(Resources.LocalizedResources.SR_PDFStreamingEnabled, font1, brush, 5, 10);
            page.Canvas.DrawText(string.Format(Resources.LocalizedResources.SR_PDFOriginalPage, pageNumber.ToString("N0"), totalPages.ToString("N0")), font2, brush, 5, 23);
        }

        /// <summary>
        /// Walks the source bookmark tree recursively and copies only go-to bookmarks whose
        /// destination is the source page at the 0-based pageIndex, pointing each copy at
        /// destinationPage. Children of a copied bookmark nest under the copy. Children of an
        /// uncopied bookmark go to the destination document's top level, so the hierarchy flattens
        /// where a parent targets another page. GetStream calls this once for each page it adds.
        /// </summary>
        protected void FindAndAddBookmarks(PDFDocument bookmarkSource, PDFBookmarkCollection sourceBookmarks, PDFBookmarkCollection destBookmarks, PDFPage destinationPage, int pageIndex)
        {
            foreach (PDFBookmark bookmark in sourceBookmarks)
            {
                PDFBookmark newBookmark = null;
                // The exact type comparison excludes subclasses of PDFGoToAction.
                if (bookmark.Action.GetType() == typeof(O2S.Components.PDF4NET.Actions.PDFGoToAction))
                {
                    O2S.Components.PDF4NET.Actions.PDFGoToAction goToAction = bookmark.Action as O2S.Components.PDF4NET.Actions.PDFGoToAction;
                    if (goToAction.Destination != null && goToAction.Destination.Page == bookmarkSource.Pages[pageIndex])
                    {
                        // Non-breaking spaces in titles are replaced with ordinary spaces.
                        newBookmark = destBookmarks.Add(bookmark.Title.Replace('\u00A0', ' '), bookmark.Color, bookmark.Expanded, bookmark.DisplayStyle, destinationPage);
                    }
                }
                if (bookmark.Bookmarks.Count > 0)
                {
                    PDFBookmarkCollection bookmarkCollection = destinationPage.Document.Bookmarks;
                    if (newBookmark != null)
                    {
                        bookmarkCollection = newBookmark.Bookmarks;
                    }
                    FindAndAddBookmarks(bookmarkSource, bookmark.Bookmarks, bookmarkCollection, destinationPage, pageIndex);
                }
            }
        }

        /// <summary>
        /// Returns null when viewing is denied, the file is missing, or a redirect was issued;
        /// otherwise it returns a stream positioned at its start, which the caller must dispose.
        /// </summary>
        public Stream GetStream(TypeOfGrid? gridType = null, Boolean isGetEmailAttachments = false, Boolean isForContentRetrieval = false)
        {
            Boolean allowDocEdit = false;
            // The permission check is skipped for post-scan documents and for the coding queue
            // grid, and allowDocEdit then stays false.
            if (!(DocInfo is PostScanDocInfo) && gridType != TypeOfGrid.CodingQueue)
            {
                DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(DocInfo.DocTypeId, CurrentUser.Id.Value, (DocInfo as DocIdDocInfo).DocId, null, null);
                dtp.Edition = edition;
                if (!CanView((DocInfo as DocIdDocInfo), dtp, CurrentUser, gridType, edition))
                {
                    return null;
                }
                // A null gridType turns into an empty string here, so it falls to the general edit
                // right.
                if (gridType.ToString() == "ApprovalQueueSearchResults")
                {
                    allowDocEdit = dtp.AllowDocEditInApprovalQueue.Value;
                }
                else
                {
                    allowDocEdit = dtp.AllowDocEdit.Value;
                }
            }

            // The original path is checked before conversion, so a missing source file returns
            // null without trying the converter.
            if (!File.Exists(DocPath))
            {
                // Just in case the file was deleted for some reason...
                return null;
            }

            // The application's App_Data folder is passed to the converter as its working
            // location.
            string sharedURL = Path.Combine(Context.Server.MapPath("~/"), "App_Data");
            FileConverter converter = new FileConverter(DocPath, isGetEmailAttachments, false, WebUI.Base.Utility.Utility.LogException);

            Boolean convertedStreamIsPdf = false;

            MemoryStream convertedStream = null;
            // Any conversion exception leaves convertedStream null, so the original file is
            // handled as-is; Dispose runs only when conversion succeeds.
            try
            {
                convertedStream = converter.TryGetConvertedFileStreamForBrowser(sharedURL);
                converter.Dispose();
            }
            catch
            {
                convertedStream = null;
            }

            if (convertedStream != null)
            {
                if (convertedStream.Length > 0)
                {
                    // Later extension checks follow the converted file's path rather than the
                    // original file's path.
                    DocPath = converter.FilePath;
                    convertedStream.Position = 0;
                    convertedStreamIsPdf = Path.GetExtension(converter.FilePath).ToLowerInvariant() == ".pdf";
                    if (!convertedStreamIsPdf)
                    {
                        // Not a PDF, we can forget about any further processing and just return the stream.
                        return convertedStream;
                    }
                }
                else
                {
                    // An empty conversion result is discarded, and DocPath keeps the original
                    // path.
                    convertedStreamIsPdf = false;
                    convertedStream.Close();
                    convertedStream.Dispose();
                }
            }

            // Aha-HA! Check for a CaptureForm revision
            if (allowDocEdit && !convertedStreamIsPdf && DocInfo is DocIdDocInfo)
            {
                try
                {
                    DocIdDocInfo docIdInfo = DocInfo as DocIdDocInfo;
                    // Start by determining whether this user has it checked out
                    DocumentCheckedOut checkedOut = new DocumentCheckedOut();
                    Boolean checkedOutByAnotherUser = false;
                    if (checkedOut.LoadCustom(docIdInfo.DocId))
                    {
                        // This document is checked out. What about this user?
                        checkedOutByAnotherUser = checkedOut.UserId.Value != CurrentUser.Id.Value;
                    }
                    if (!checkedOutByAnotherUser)
                    {
                        Guid userId = myUtil.GetUserId(Context.Session);
                        string baseUri = Context.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped);
                        string virtualDir = Context.Request.ApplicationPath;
                        DocumentVersion docVersion = new DocumentVersion();

                        if (docVersion.LoadByPrimaryKey(docIdInfo.DocVersionId))
                        {
                            if (docVersion.IsCaptureForm.Value == true)
                            {
                                if (docVersion.DocumentVersionForm.AllowSubmitRevisions.Value == true)
                                {
                                    // If there are no signatures in this version, allow viewing via the CaptureFormPdfJs viewer.
                                    if (docVersion.DocumentVersionForm.SignatureCount.GetValueOrDefault(0) == 0)
                                    {
                                        #region Parse User Agent to see if it's a compatible browser version.

                                        String userAgent = this.Context.Request.UserAgent ?? String.Empty;
                                        Boolean isFirefox = userAgent.IndexOf("firefox", StringComparison.InvariantCultureIgnoreCase) > -1;

                                        // Are we using Chrome 142 or greater?  The user agent string contains a token like `Chrome/142` .

                                        int chromeVersion = 0;
                                        try
                                        {
                                            const String chromeToken = "Chrome/";
                                            int chStart = userAgent.IndexOf(chromeToken, StringComparison.InvariantCultureIgnoreCase);
                                            if (chStart >= 0)
                                            {
                                                chStart += chromeToken.Length;
                                                int chEnd = chStart;
                                                while (chEnd < userAgent.Length && char.IsDigit(userAgent[chEnd]))
                                                    chEnd++;
                                                Int32.TryParse(userAgent.Substring(chStart, chEnd - chStart), out chromeVersion);
                                            }
                                            else
                                            {
                                                // Check for Chromium-based Edge
                                                const String edgeToken = "Edg/";
                                                int edgeStart = userAgent.IndexOf(edgeToken, StringComparison.InvariantCultureIgnoreCase);
                                                if (edgeStart >= 0)
                                                {
                                                    edgeStart += edgeToken.Length;
                                                    int edgeEnd = edgeStart;
                                                    while (edgeEnd < userAgent.Length && char.IsDigit(userAgent[edgeEnd]))
                                                        edgeEnd++;
                                                    Int32.TryParse(userAgent.Substring(edgeStart, edgeEnd - edgeStart), out chromeVersion);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            // ignore parsing errors
                                        }

                                        // Firefox of any version qualifies, but Chromium-based
                                        // browsers must report version 142 or higher.
                                        Boolean isChrome142Plus = chromeVersion >= 142;
                                        // Any "download" query parameter, whatever its value,
                                        // counts as a download request and suppresses the
                                        // redirect.
                                        Boolean isDownload = this.Context.Request.QueryString["download"] != null;

                                        #endregion

                                        // Saves a QCard for this user and document, then a
                                        // CaptureFormSession linked to it whose expiry comes from
                                        // the form's multiplier and interval. It then redirects to
                                        // the PdfJs page. The session id goes out in "N" format,
                                        // 32 hex digits without hyphens. Returning null tells the
                                        // caller there is no stream to write.
                                        if ((isFirefox || isChrome142Plus) == true && isDownload == false && isForContentRetrieval == false)
                                        {
                                            QCard qcObject = new QCard();
                                            qcObject.SetReplaceAtomic(userId, docIdInfo.DocTypeId, docIdInfo.DocId, false, null);
                                            qcObject.Save();

                                            CaptureFormSession cfsObject = new CaptureFormSession();
                                            cfsObject.AddNew();
                                            cfsObject.QCardId = qcObject.Id;
                                            cfsObject.CreatedUtc = DateTime.UtcNow;
                                            cfsObject.SetExpiration(cfsObject.CreatedUtc.Value, docVersion.DocumentVersionForm.ExpirationMultiplier.Value, docVersion.DocumentVersionForm.ExpirationIntervalEnum);
                                            cfsObject.Save();

                                            String targetUrl = System.Web.VirtualPathUtility.ToAbsolute("~/Capture/CaptureFormPdfJs.html") + "?cfsid=" + cfsObject.Id.Value.ToString("N") + "&sessionId=" + (Context.Session != null ? Context.Session.SessionID : "");
                                            Context.Response.Redirect(targetUrl);

                                            return null;
                                        }
                                    }
                                }
                            }
                        }

                        // Matches any version containing "chrome", which includes Chromium-based
                        // Edge because its user agent also carries that token.
                        Boolean chrome = (Context.Request.UserAgent ?? string.Empty).IndexOf("chrome", StringComparison.InvariantCultureIgnoreCase) > -1;
                        // A non-null result replaces the document with its capture-form rendering;
                        // null falls through to ordinary viewing.
                        MemoryStream captureFormStream = DocTypeCaptureForm.TryGetCaptureFormStream(docIdInfo.DocPath, docIdInfo.DocTypeId, docIdInfo.DocId, docIdInfo.DocVersionId, userId, baseUri, virtualDir, Context.Session.SessionID, chrome);
                        if (captureFormStream != null)
                        {
                            return captureFormStream;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log("DocumentLookup.GetStream() Error: " + ex.Message, System.Diagnostics.TraceEventType.Error, "Imaging");
                }
            }

            // Viewer settings
            ViewerSettings viewerSetting = new ViewerSettings();
            // Streaming needs both the global viewer setting and the user's option not disabling
            // it.
            Boolean enablePdfStreaming = viewerSetting.EnablePDFStreaming && !CurrentUser.UserOptions.DisablePDFStreaming.Value;
            Boolean addBookmarks = viewerSetting.AddBookmarks;

            FileStream originalFileStream = null;
            // Reached either with a converted PDF or when the original file itself has a .pdf
            // extension.
            if (convertedStreamIsPdf || Path.GetExtension(DocPath).ToLowerInvariant() == ".pdf")
            {
                if (enablePdfStreaming && ShowPDFOriginal == false)
                {
                    PDFDocument originalDocument = null;
                    PDFFile sourceDocument = null;
                    // For converted PDFs originalDocument stays null, so bookmarks are copied only
                    // from original PDF files. The position is reset so the whole stream can still
                    // be returned by the fallback below.
                    if (convertedStreamIsPdf)
                    {
                        sourceDocument = FileConverter.OpenPdfFileWithRepair(convertedStream);
                        convertedStream.Position = 0;
                    }
                    else
                    {
                        if (addBookmarks)
                        {
                            originalDocument = FileConverter.OpenPdfDocumentWithRepair(DocPath);
                        }
                        sourceDocument = FileConverter.OpenPdfFileWithRepair(DocPath);
                    }

                    // Sometimes the viewer will refresh twice: This avoids that situation and sets some vars for us
                    String userAgent = this.Context.Request.UserAgent ?? String.Empty;
                    Boolean isIE11 = userAgent.Contains("Trident/7.0");
                    TimeSpan timeElapsedThreshold = TimeSpan.FromSeconds(1);
                    DateTime lastRequestTime = DateTime.Now.Subtract(timeElapsedThreshold);
                    DateTime now = DateTime.Now;
                    if (Context.Session["parmDocumentResults_LastRequestTime"] != null)
                    {
                        lastRequestTime = (DateTime)Context.Session["parmDocumentResults_LastRequestTime"];
                    }
                    Context.Session.Add("parmDocumentResults_LastRequestTime", now);
                    if (!isIE11 || (now - lastRequestTime) < timeElapsedThreshold)
                    {
                        SetNewPDFPageNumbers(sourceDocument);
                        // The newly chosen pages are stored under these session keys for use as
                        // the current pages on a later request.
                        Context.Session.Add("parmDocumentResults_CurrentPDFStartPage", NewPDFStartPage);
                        Context.Session.Add("parmDocumentResults_CurrentPDFEndPage", NewPDFEndPage);
                    }

                    // Documents with no more pages than the threshold are sent whole: a converted
                    // PDF is returned here, and an original PDF falls through to the plain file
                    // stream at the end.
                    if (viewerSetting.EnablePDFStreamingByPageCount && sourceDocument.PagesCount <= viewerSetting.PDFStreamingPageCount)
                    {
                        // PDF streaming is enabled only for a portion of the document.
                        // Document pages count of the PDF document is less than or 
                        // equals to the the treshold value so fallback is to regular PDF viewer.
                        sourceDocument.Close();
                        sourceDocument.Dispose();
                        if (convertedStreamIsPdf)
                        {
                            return convertedStream;
                        }
                    }
                    else
                    {
                        // The trimmed document is assembled and saved entirely in memory, with
                        // pages laid out continuously.
                        MemoryStream trimmedStream = new MemoryStream();
                        PDFDocument trimmedDocument = new PDFDocument();
                        trimmedDocument.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
                        trimmedDocument.PageLayout = PDFPageLayout.SinglePageContinuous;

                        PDFFont footerFont1 = new PDFFont(PDFFontFace.Helvetica, 10);
                        PDFFont footerFont2 = new PDFFont(PDFFontFace.Helvetica, 8);
                        PDFBrush footerBrush = new PDFBrush(new PDFRgbColor(System.Drawing.Color.Black));

                        // The navigation flags rewrite the range string: single-page moves use
                        // only NewPDFStartPage, and five-page moves use "start-end". For example,
                        // next 5 from 1-5 gives "6-10". Otherwise the caller's range string is
                        // used unchanged.
                        if (ShowPDFNextPage || ShowPDFPrevPage)
                        {
                            PDFPageRangesFromUI = NewPDFStartPage.ToString();
                        }
                        else if (ShowPDFNext5Pages || ShowPDFPrev5Pages)
                        {
                            PDFPageRangesFromUI = string.Format("{0}-{1}", NewPDFStartPage.ToString(), NewPDFEndPage.ToString());
                        }
                        // With no ranges at all, only page index "0", the first page, is sent and
                        // watermarked as page 1.
                        if (String.IsNullOrEmpty(PDFPageRangesFromUI))
                        {
                            PDFImportedPage[] importedPages = sourceDocument.ExtractPages("0");
                            SetStreamingWatermarks(importedPages[0], footerFont1, footerFont2, footerBrush, 1, sourceDocument.PagesCount);
                            trimmedDocument.Pages.Add(importedPages[0]);
                            if (addBookmarks && originalDocument != null)
                            {
                                FindAndAddBookmarks(originalDocument, originalDocument.Bookmarks, trimmedDocument.Bookmarks, trimmedDocument.Pages[trimmedDocument.Pages.Count - 1], 0);
                            }
                        }
                        else
                        {
                            foreach (string range in GetSplitPageRanges())
                            {
                                if (range.Contains("-"))
                                {
                                    // Process the range string
                                    try
                                    {
                                        // Converts the 1-based input to 0-based page indices. A
                                        // start of 0 or past the end becomes the first page, and a
                                        // bad end collapses to the start. On a 20-page file,
                                        // "18-25" becomes 17-17, so only page 18 is sent.
                                        int start = Int32.Parse(range.Substring(0, range.IndexOf('-'))) - 1;
                                        if (start == -1 || start >= sourceDocument.PagesCount) { start = 0; }
                                        int end = Int32.Parse(range.Substring(range.IndexOf('-') + 1)) - 1;
                                        if (end == -1 || end >= sourceDocument.PagesCount) { end = start; }
                                        String impRange = string.Format("{0}-{1}", start.ToString(), end.ToString());


                                        PDFImportedPage[] importedPages = sourceDocument.ExtractPages(impRange);
                                        // Tracks the 1-based original page number for the
                                        // watermark; subtracting one gives the 0-based source
                                        // index used for bookmarks.
                                        int importedPageCount = start + 1;
                                        foreach (PDFImportedPage page in importedPages)
                                        {
                                            SetStreamingWatermarks(page, footerFont1, footerFont2, footerBrush, importedPageCount, sourceDocument.PagesCount);
                                            trimmedDocument.Pages.Add(page);
                                            if (addBookmarks && originalDocument != null)
                                            {
                                                FindAndAddBookmarks(originalDocument, originalDocument.Bookmarks, trimmedDocument.Bookmarks, trimmedDocument.Pages[trimmedDocument.Pages.Count - 1], importedPageCount - 1);
                                            }
                                            importedPageCount++;
                                        }
                                    }
                                    catch
                                    {
                                        // Invalid page range, ignore it
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Uses the same clamping as ranges, so "0" or "99" on a
                                        // 20-page file sends the first page.
                                        int page = Int32.Parse(range) - 1;
                                        if (page == -1 || page >= sourceDocument.PagesCount) { page = 0; }
                                        PDFImportedPage[] importedPages = sourceDocument.ExtractPages(page.ToString());
                                        PDFPage pdfPage = importedPages[0];
                                        SetStreamingWatermarks(pdfPage, footerFont1, footerFont2, footerBrush, page + 1, sourceDocument.PagesCount);
                                        trimmedDocument.Pages.Add(pdfPage);
                                        if (addBookmarks && originalDocument != null)
                                        {
                                            FindAndAddBookmarks(originalDocument, originalDocument.Bookmarks, trimmedDocument.Bookmarks, trimmedDocument.Pages[trimmedDocument.Pages.Count - 1], page);
                                        }
                                    }
                                    catch
                                    {
                                        // Invalid page range, ignore it
                                    }
                                }
                            }
                        }
                        // Once saved, the sources are released; the converted stream is closed
                        // because the trimmed stream replaces it.
                        trimmedDocument.Save(trimmedStream);
                        trimmedDocument.Dispose();
                        sourceDocument.Close();
                        sourceDocument.Dispose();
                        if (convertedStreamIsPdf)
                        {
                            convertedStream.Close();
                            convertedStream.Dispose();
                        }
                        if (addBookmarks && originalDocument != null)
                        {
                            originalDocument.Dispose();
                        }
                        if (originalFileStream != null)
                        {
                            originalFileStream.Close();
                            originalFileStream.Dispose();
                        }
                        // The position is rewound so the reader starts at the first byte of the
                        // saved PDF.
                        trimmedStream.Position = 0;
                        return trimmedStream;
                    }
                }
                else if (convertedStreamIsPdf)
                {
                    return convertedStream;
                }
            }

            if (originalFileStream != null)
            {
                originalFileStream.Close();
                originalFileStream.Dispose();
            }
            // This is reached only when no converted PDF was produced, so DocPath is still the
            // original file. It is opened read-only with shared reads, and the caller owns the
            // stream.
            return new FileStream(DocPath, FileMode.Open, FileAccess.Read, FileShare.Read);

        }

        /// <summary>
        /// Returns the native viewer unless all of these hold: the extension (lowercased, without
        /// the dot) is in the supported list, the edition is Business, and the content viewer is
        /// enabled. Within that case, users with download-without-view rights always get the
        /// content viewer. Editors get the native viewer for a capture form that allows revisions
        /// when no other user has it checked out.
        /// </summary>
        public ViewerTypeEnum ViewerType()
        {
            ViewerTypeEnum type = ViewerTypeEnum.NativeViewer;

            // See if it's a supported file extension (without the '.')
            if (Path.GetExtension(DocPath).Length == 0 || !cvs.SupportedFileExtensions.Contains(Path.GetExtension(DocPath).Remove(0, 1).ToLower()))
            {
                return ViewerTypeEnum.NativeViewer;
            }

            ContentCentralEdition edition = ContentCentralEdition.Commercial;
            if (Context.Session[WebSessionKeys.WebSession_Edition_contentcentraledition] != null)
            {
                edition = (ContentCentralEdition)Context.Session[WebSessionKeys.WebSession_Edition_contentcentraledition];
            }

            // The edition is re-read from the session here instead of using the field set in
            // Initialize.
            Boolean isFree = edition == ContentCentralEdition.Business;

            if (isFree)
            {
                if (cvs.UseContentViewer)
                {
                    // Check for the user-specific setting
                    UserOptions uo = new UserOptions();
                    // A loaded user options row decides the choice; without one the global setting
                    // applies, which is true on this path.
                    if (uo.LoadByPrimaryKey(myUtil.GetCurrentUser(Context.Session).Id.Value) ? uo.UseContentViewer : cvs.UseContentViewer)
                    {
                        type = ViewerTypeEnum.ContentViewer;

                        Boolean canCheckOut = false;

                        if (!(DocInfo is PostScanDocInfo))
                        {
                            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(DocInfo.DocTypeId, CurrentUser.Id.Value, (DocInfo as DocIdDocInfo).DocId, null, null);
                            dtp.Edition = edition;
                            canCheckOut = dtp.AllowDocEdit.Value;

                            // Guests: Content Viewer only

                            if (dtp.AllowDocDownload == true && dtp.AllowDocView != true)
                            {
                                return ViewerTypeEnum.ContentViewer;
                            }

                        }

                        if (canCheckOut && DocInfo is DocIdDocInfo)
                        {
                            DocIdDocInfo docIdInfo = DocInfo as DocIdDocInfo;

                            // Start by determining whether this user has it checked out
                            DocumentCheckedOut checkedOut = new DocumentCheckedOut();
                            Boolean checkedOutByAnotherUser = false;
                            if (checkedOut.LoadCustom(docIdInfo.DocId))
                            {
                                // This document is checked out. What about this user?
                                checkedOutByAnotherUser = checkedOut.UserId.Value != myUtil.GetUserId(Context.Session);
                            }

                            if (!checkedOutByAnotherUser)
                            {
                                // Aha-HA! Check for a CaptureForm revision
                                DocumentVersion docVersion = new DocumentVersion();
                                // The load result is ignored here, so the capture-form flags are
                                // read whether or not a version row was found.
                                docVersion.LoadByPrimaryKey(docIdInfo.DocVersionId);
                                if (docVersion.IsCaptureForm.Value == true)
                                {
                                    if (docVersion.DocumentVersionForm.AllowSubmitRevisions.Value == true)
                                    {
                                        type = ViewerTypeEnum.NativeViewer;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        type = ViewerTypeEnum.NativeViewer;
                    }
                }
                else
                {
                    type = ViewerTypeEnum.NativeViewer;
                }
            }
            else
            {
                type = ViewerTypeEnum.NativeViewer;
            }

            return type;
        }

        /// <summary>
        /// The numeric values are fixed explicitly, with ContentViewer as 0 and NativeViewer as 1.
        /// </summary>
        public enum ViewerTypeEnum { ContentViewer = 0, NativeViewer = 1, };
    }
}
