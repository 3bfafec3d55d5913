using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Web.SessionState;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using EntitySpaces.Core;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Action {
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Static helper for the two-step download. PrepareDownload validates the selection and stores
    /// a ticket in the session, and ProcessDownload redeems that ticket once and streams the file
    /// or ZIP.
    /// </summary>
    internal static class DownloadHelper {
        [Serializable]
        private class DownloadEntry {
            public DateTime DateAdded {
                get { return _dateAdded; }
            }

            public GridColumn.TypeOfGrid ContentLocation {
                get { return _contentLocation; }
            }

            public Guid[] DocVersionIds {
                get { return _docVersionIds; }
            }

            public Guid UserId {
                get { return _userId; }
            }

            // Non-null means "produce a ZIP even for 1 file"; null means the legacy
            // single-response flow.
            public string ZipFileName {
                get { return _zipFileName; }
            }

            public string PacketReason {
                get { return _packetReason; }
            }

            public DownloadEntry(GridColumn.TypeOfGrid contentLocation,
                Guid[] docVersionIds, Guid userId, string zipFileName, string packetReason) {
                // UTC, because RemoveExpiredEntries compares against DateTime.UtcNow.
                _dateAdded = DateTime.UtcNow;
                _contentLocation = contentLocation;
                _docVersionIds = docVersionIds;
                _userId = userId;
                _zipFileName = zipFileName;
                _packetReason = packetReason;
            }

            private DateTime _dateAdded;
            private GridColumn.TypeOfGrid _contentLocation;
            private Guid[] _docVersionIds;
            private Guid _userId;
            /// <summary>
            /// When an entry is deserialized without this field it stays null, so that entry takes
            /// the legacy non-packet flow.
            /// </summary>
            [OptionalField]
            private string _zipFileName = null;
            [OptionalField]
            private string _packetReason = null;
        }

        /// <summary>
        /// One lock shared by every session, so all ticket reads and writes in the app domain are
        /// serialized.
        /// </summary>
        private static object _availableDownloadsLockObject = new object();

        /// <summary>
        /// Adds the download action to a card. Clicking it loads the ActionRouter box with the
        /// download action for this content item.
        /// </summary>
        public static void AddDownloadDynamicActionToCard(ContentCard contentCard, Guid contentItemId) {
            string compositeFormDataForContentItemId = KeyValueUtility.GetFormDataForContentItemId(contentItemId);
            string onClickScript = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlString("~/Action/ActionRouter.ascx" + ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.download), compositeFormDataForContentItemId);
            contentCard.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_download.svg", Resources.md_ContentCard_Action_Download, onClickScript));
        }

        /// <summary>
        /// Validate additional info specific to global search results. Then adds
        /// all available downloads to the session and returns the generated downloadId
        /// </summary>       
        public static bool PrepareDownload(GridColumn.TypeOfGrid contentLocation,
            List<Guid> contentItemIds, User currentUser, HttpSessionState session, NameValueCollection formData,
            out string downloadIdForDownloadHandler, out string errorMessage, out string[] erroredFileList) {
            // Passing null for zipFileName and packetReason selects the legacy flow: a single file
            // goes out as a plain file, and only several files become a ZIP.
            return PrepareDownload(contentLocation, contentItemIds, currentUser, session, formData, null,
                null, out downloadIdForDownloadHandler, out errorMessage, out erroredFileList);
        }

        // zipFileName: non-null (even "") forces a ZIP download regardless of file count; a
        //   non-empty name overrides the default ZIP name. Null zipFileName = legacy
        //   Action-box / single-row content list behavior.
        // packetReason: stored as the reason for access on the LogEntry row for every doc
        //   in the redeemed download.
        public static bool PrepareDownload(GridColumn.TypeOfGrid contentLocation,
            List<Guid> contentItemIds, User currentUser, HttpSessionState session, NameValueCollection formData,
            string zipFileName, string packetReason,
            out string downloadIdForDownloadHandler, out string errorMessage, out string[] erroredFileList) {
            // Set first so that every failure return leaves it null.
            downloadIdForDownloadHandler = null;

            var contentItemIdDocVersionIdDict = new Dictionary<Guid, Guid>();
            var docVersionIds = new List<Guid>();
            // Capture HttpContext once — Current.Request / .Response each do a TLS lookup.
            var ctx = HttpContext.Current;
            HttpRequest request = ctx.Request;
            HttpResponse response = ctx.Response;

            // Iterate over the content item IDs, obtaining the current document (version) ID for each one
            foreach (var contentItemId in contentItemIds) {
                // Items that resolve to no document are dropped here and show up only in the count
                // check below.
                Guid? docVersionId = MaterialDesign.Base.ContentItemHelper.GetDocumentIdForContentItem(contentItemId, formData, session, contentLocation);
                // A duplicate content item id is kept once, so the dictionary can be smaller than
                // contentItemIds.
                if (docVersionId != null && contentItemIdDocVersionIdDict.ContainsKey(contentItemId) == false) {
                    contentItemIdDocVersionIdDict.Add(contentItemId, docVersionId.Value);
                }
            }

            if (contentItemIdDocVersionIdDict.Count == 0) {
                errorMessage = Resources.action_download_NoDocsSelected;
                erroredFileList = null;
                return false;
            }
            // A packet download requires every selected item to still resolve to a document.
            if (zipFileName != null && contentItemIdDocVersionIdDict.Count != contentItemIds.Count) {
                errorMessage = "The packet changed while preparing the download. Open the packet again and retry.";
                erroredFileList = null;
                return false;
            }

            // Check that all of the DocVersions that the user wants to download exist (once for confidential, once for regular)
            bool checkDocVersionDir = contentLocation.ToString() == "ConfidentialContentList" ||
                                      contentLocation.ToString() == "ConfidentialContentListWithMetadata";

            // A multi-doc download always produces a ZIP; so does a single-doc download
            // when zipFileName is non-null.
            bool isZipDownload = contentItemIdDocVersionIdDict.Count > 1 || zipFileName != null;

            // Confidential lists hold PostScanDocument ids. Only file existence is checked here,
            // and ids that don't load are silently left out.
            if (checkDocVersionDir) {
                List<string> erroredFileNameList = new List<string>();
                foreach (var kvp in contentItemIdDocVersionIdDict) {
                    var postScanDocument = new PostScanDocument();
                    if (postScanDocument.LoadByPrimaryKey(kvp.Value)) {
                        string docPath = postScanDocument.DocumentPath;
                        if (File.Exists(docPath) == false) {
                            erroredFileNameList.Add(Path.GetFileName(docPath));
                        } else {
                            docVersionIds.Add(kvp.Value);
                        }
                    }
                }
                if (erroredFileNameList.Count > 0) {
                    errorMessage = Resources.action_download_MissingDocs;
                    erroredFileList = erroredFileNameList.ToArray();
                    return false;
                }
            } else if (isZipDownload) {
                var erroredPermissionNames = new List<string>();
                var erroredFileNameList = new List<string>();
                // Memoize the unified permission lookup via the (docTypeId, isCurrentUser) key.
                var permMemo = new Dictionary<Tuple<Guid, bool>, DocTypePermission>();
                // Compute substitute user IDs once instead of for every document.
                HashSet<Guid> substituteUserIds = null;
                foreach (var kvp in contentItemIdDocVersionIdDict) {
                    Guid contentItemId = kvp.Key;
                    Guid docVersionId = kvp.Value;
                    var currentDocument = new Document();
                    if (currentDocument.LoadByPrimaryKey(docVersionId) == false) {
                        if (zipFileName == null) {
                            // Legacy Action-box path: skip items that no longer load.
                            continue;
                        }
                        // Packet path: the document changed after the packet was assembled.
                        errorMessage = "The packet changed while preparing the download. Open the packet again and retry.";
                        erroredFileList = null;
                        return false;
                    }

                    // Filled lazily, so a selection where no document loads never queries
                    // substitutes.
                    if (substituteUserIds == null) {
                        substituteUserIds = new HashSet<Guid>(
                            UserSubstitute.GetUserIdsForWhichUserIsSubstitute(currentUser.Id.Value));
                    }
                    // True when the creator is any user the current user substitutes for, which is
                    // the set returned by the substitute lookup.
                    bool isCurrentUser = currentDocument.CreatedByUserId.HasValue &&
                                         substituteUserIds.Contains(currentDocument.CreatedByUserId.Value);

                    Tuple<Guid, bool> permKey = Tuple.Create(currentDocument.DocTypeId.Value, isCurrentUser);
                    DocTypePermission permissions;
                    if (!permMemo.TryGetValue(permKey, out permissions)) {
                        permissions = DocTypePermission.GetUnifiedPermissions(currentDocument.DocTypeId.Value,
                            currentUser.Id.Value, isCurrentUser ? (Guid?)docVersionId : null, null);
                        permMemo[permKey] = permissions;
                    }

                    // Double-check that the user has permission to view the document,
                    // before checking that the file exists.
                    Guid docVersionIdForLookup = contentLocation == GridColumn.TypeOfGrid.Search
                        ? contentItemId
                        : currentDocument.CurrentVersionMajor.Id.Value;
                    string docPathForLookup = DocumentVersion.GetDocPathByDocVersionId(docVersionIdForLookup);
                    string fileNameForLookup = Path.GetFileName(docPathForLookup);
                    if (!DocumentLookup.CanView(new DocIdDocInfo(currentDocument.DocTypeId.Value,
                            docVersionId, docVersionIdForLookup),
                        permissions, currentUser, contentLocation, permissions.Edition)) {
                        erroredFileNameList.Add(fileNameForLookup);
                    } else if (!File.Exists(docPathForLookup)) {
                        (zipFileName == null ? erroredFileNameList : erroredPermissionNames).Add(fileNameForLookup);
                    } else {
                        docVersionIds.Add(docVersionIdForLookup);
                    }
                }
                // Permission failures are reported before missing files, so only one list ever
                // reaches the caller.
                if (erroredFileNameList.Count > 0) {
                    errorMessage = Resources.action_download_NoPermissionDocs;
                    erroredFileList = erroredFileNameList.ToArray();
                    return false;
                }
                if (erroredPermissionNames.Count > 0) {
                    errorMessage = Resources.action_download_MissingDocs;
                    erroredFileList = erroredPermissionNames.ToArray();
                    return false;
                }
            } else {
                // Only reached with exactly one resolved item and zipFileName null.
                Guid contentItemId = contentItemIdDocVersionIdDict.First().Key;
                Guid docVersionId = contentItemIdDocVersionIdDict.First().Value;

                var currentDocument = new Document();
                if (currentDocument.LoadByPrimaryKey(docVersionId) == false) {
                    errorMessage = Resources.action_download_DownloadFailed;
                    // The document failed to load, so no path exists and the id is reported
                    // instead of a file name.
                    erroredFileList = new string[] { docVersionId.ToString() };
                    return false;
                }

                DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                    currentDocument.DocTypeId.Value, currentUser.Id.Value, docVersionId, null);

                // Double-check that the user has permission to view the document
                Guid docVersionIdForLookup = contentLocation == GridColumn.TypeOfGrid.Search
                    ? contentItemId : currentDocument.CurrentVersionMajor.Id.Value;
                string docPathForLookup = DocumentVersion.GetDocPathByDocVersionId(docVersionIdForLookup);
                string fileNameForLookup = Path.GetFileName(docPathForLookup);
                if (!DocumentLookup.CanView(new DocIdDocInfo(currentDocument.DocTypeId.Value,
                        docVersionId, docVersionIdForLookup),
                    permissions, currentUser, contentLocation, permissions.Edition)) {
                    errorMessage = Resources.action_download_NoPermissionDocs;
                    erroredFileList = new string[] { Path.GetFileName(docPathForLookup) };
                    return false;
                }

                // Check that the document version exists
                if (File.Exists(docPathForLookup) == false) {
                    errorMessage = Resources.action_download_MissingDocs;
                    erroredFileList = new string[] { Path.GetFileName(docPathForLookup) };
                    return false;
                }

                // Valid download, store in session and wait for AJAX post to trigger download to client
                docVersionIds.Add(docVersionIdForLookup);
            }

            // The stored ids are PostScanDocument ids for confidential lists and version ids
            // otherwise. ProcessDownload tells them apart using the stored content location.
            downloadIdForDownloadHandler = AddAvailableDownloadToSession(session, contentLocation, docVersionIds.ToArray(),
                currentUser.Id.Value, zipFileName, packetReason);
            errorMessage = null;
            erroredFileList = null;
            return true;
        }

        /// <summary>
        /// Gets the download request details from the session. Logs the access in the DMS Log.
        /// Then transmits the response and completes the response.
        /// </summary>       
        public static bool ProcessDownload(string downloadId, User currentUser, HttpSessionState session,
            NameValueCollection formData, string reasonForAccess_optional = null) {
            var ctx = HttpContext.Current;
            HttpRequest request = ctx.Request;
            HttpResponse response = ctx.Response;

            // Redeeming removes the ticket, so a retry after any failure below needs a new
            // PrepareDownload.
            DownloadEntry entry = GetDownloadEntryFromAvailableDownloads(session, downloadId, currentUser.Id.Value);
            // Every failure after this point returns 500 with the generic download-failed
            // description.
            Func<bool> fail = () => {
                response.StatusCode = 500;
                response.StatusDescription = Resources.action_download_DownloadFailed;
                return false;
            };

            if (entry == null) {
                return fail();
            }

            // Packet downloads re-verify access at redeem time and log the packet's reason.
            // Other downloads use the reasonForAccess passed in.
            if (entry.ZipFileName != null) {
                // Access is checked again because permissions or versions may have changed since
                // the ticket was made.
                if (!CanRedeemPacketDownload(entry, currentUser)) {
                    response.StatusCode = 409;
                    // Without this flag IIS could replace the 409 body with its own error page,
                    // and the plain-text message would be lost.
                    response.TrySkipIisCustomErrors = true;
                    response.ContentType = "text/plain";
                    response.Write("The packet or your access changed. Return to the packet, refresh it, and try the download again.");
                    return false;
                }
                // The packet reason replaces the caller's reason even when the packet reason is
                // null.
                reasonForAccess_optional = entry.PacketReason;
            }

            bool isConfidentialContentList =
                entry.ContentLocation.ToString() == "ConfidentialContentList" ||
                entry.ContentLocation.ToString() == "ConfidentialContentListWithMetadata";

            // Must follow the same rule as PrepareDownload, or a one-file packet would be sent
            // unzipped.
            bool isZipDownload = entry.DocVersionIds.Length > 1 || entry.ZipFileName != null;

            // Packet ZIPs (entry.ZipFileName != null) always go through the per-doc logic
            // below, even for a 1-file packet. Entries created by the legacy single-response
            // flow keep ZipFileName == null and take the single-file path for 1 file.
            if (isZipDownload) {
                // An empty zipFileName still forces a ZIP but gets the default localized name.
                string fileName = string.IsNullOrEmpty(entry.ZipFileName)
                    ? Resources.action_download_DocumentsZip + ".zip"
                    : entry.ZipFileName;
                response.Clear();
                response.ContentType = "application/zip";
                // Sanitize the caller-supplied packet filename for the Content-Disposition header.
                response.AppendHeader("Content-Disposition",
                    Api.Helpers.DownloadFileNamePolicy.AttachmentContentDisposition(fileName));
                // Unbuffered, so ZIP bytes stream to the client as they are produced instead of
                // being held in memory.
                response.BufferOutput = false;
                // ZIP downloads can stream for a long time; raise the script timeout so the
                // response isn't cut off.
                if (HttpContext.Current?.Server != null)
                    HttpContext.Current.Server.ScriptTimeout = 60 * 60 * 24;
                // Read once per ZIP instead of once per entry.
                var captureUiSettings = new XmlKeyedSection.CaptureUISettings();
                try { using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream =
                    new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(response.OutputStream)) {
                    // Deflate level 5 on SharpZipLib's 0–9 scale, a middle setting between speed
                    // and size.
                    zipStream.SetLevel(5);
                    var zipEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // After headers have been sent, fail() can no longer change the status the
                    // client sees, and the archive is simply cut short.
                    foreach (var docVersionId in entry.DocVersionIds) {
                        // Track the DocumentVersion (null only for Confidential, where the
                        // id is a PostScanDocument id instead).
                        DocumentVersion docVersion = null;

                        string docPath;
                        if (isConfidentialContentList) {
                            var postScanDocument = new PostScanDocument();
                            if (postScanDocument.LoadByPrimaryKey(docVersionId) == false) {
                                return fail();
                            }
                            docPath = postScanDocument.DocumentPath;
                        } else {
                            docVersion = new DocumentVersion();
                            if (docVersion.LoadByPrimaryKey(docVersionId) == false) {
                                return fail();
                            }
                            docPath = docVersion.GetDocPath();
                        }

                        if (File.Exists(docPath) == false) {
                            return fail();
                        }

                        string fileNameForZip = Path.GetFileName(docPath);
                        string uniqueFileNameForZip = fileNameForZip;
                        int i = 1;
                        // Names are compared case-insensitively. Three files called "a.pdf" become
                        // "a.pdf", "a (1).pdf" and "a (2).pdf".
                        while (zipEntries.Contains(uniqueFileNameForZip)) {
                            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileNameForZip);
                            string extension = Path.GetExtension(fileNameForZip);
                            uniqueFileNameForZip = string.Format("{0} ({1}){2}", fileNameWithoutExtension, i, extension);
                            i++;
                        }
                        zipEntries.Add(uniqueFileNameForZip);

                        ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry =
                            new ICSharpCode.SharpZipLib.Zip.ZipEntry(uniqueFileNameForZip);
                        // Stamp the entry with the source file's last-write time.
                        zipEntry.DateTime = File.GetLastWriteTime(docPath);
                        zipStream.PutNextEntry(zipEntry);

                        // Capture forms with CaptureUIIncludeSubmitButtonOnDownloadAction set are
                        // read through DocumentLookup.GetStream; the stored copy is untouched.
                        if (docVersion?.IsCaptureForm == true
                            && captureUiSettings.CaptureUIIncludeSubmitButtonOnDownloadAction) {
                            var docLookup = new DocumentLookup(
                                new DocIdDocInfo(docVersion.UpToDocumentByDocumentId.DocTypeId.Value,
                                    docVersion.DocumentId.Value, docVersionId), HttpContext.Current);
                            System.IO.Stream strippedStream =
                                docLookup.GetStream(null, false, true);
                            // A null or empty stripped stream falls back to the file on disk,
                            // which may still get PDF metadata scrubbing.
                            if (strippedStream == null || strippedStream.Length == 0) {
                                CopyDocPathToZip(docPath, zipStream);
                            } else {
                                strippedStream.CopyTo(zipStream);
                            }
                        } else {
                            CopyDocPathToZip(docPath, zipStream);
                        }
                        zipStream.CloseEntry();

                        // Logged per file, after its entry is closed, so a file aborted mid-stream
                        // is not logged.
                        WriteLogEntry(currentUser, docPath, reasonForAccess_optional);
                    }
                    // Finish writes the ZIP central directory. Without it the archive cannot be
                    // opened. The using block then also closes the response stream.
                    zipStream.Finish();
                } } catch (HttpException ex) when (ex.ErrorCode == unchecked((int)0x800703E3)
                    || !response.IsClientConnected) {
                    // Client vanished mid-stream — nothing left to flush or status-set.
                    return true;
                }
            } else {
                // Check against the doc/post-scan doc version to see if it exists
                Guid docVersionId = entry.DocVersionIds.First();

                string docPath;
                DocumentVersion docVersion = null;
                if (isConfidentialContentList) {
                    var postScanDocument = new PostScanDocument();
                    if (postScanDocument.LoadByPrimaryKey(docVersionId) == false) {
                        return fail();
                    }
                    docPath = postScanDocument.DocumentPath;
                } else {
                    docVersion = new DocumentVersion();
                    if (docVersion.LoadByPrimaryKey(docVersionId) == false) {
                        return fail();
                    }
                    docPath = docVersion.GetDocPath();
                }

                if (File.Exists(docPath) == false) {
                    return fail();
                }

                // Transmit the response and complete the response
                // Capture forms with CaptureUIIncludeSubmitButtonOnDownloadAction set are
                // read through DocumentLookup.GetStream; the stored copy is untouched.
                try {
                    if (docVersion?.IsCaptureForm == true
                        && new XmlKeyedSection.CaptureUISettings().CaptureUIIncludeSubmitButtonOnDownloadAction) {
                        var docLookup = new DocumentLookup(
                            new DocIdDocInfo(docVersion.UpToDocumentByDocumentId.DocTypeId.Value,
                                docVersion.DocumentId.Value, docVersionId), HttpContext.Current);
                        System.IO.Stream strippedStream = docLookup.GetStream(null, false, true);
                        if (strippedStream == null || strippedStream.Length == 0)
                            TransmitFileOrStripped(ctx, docPath);
                        else
                            new Utility().TransmitFile(ctx, strippedStream, Path.GetFileName(docPath),
                                "application/octet-stream", true);
                    } else {
                        TransmitFileOrStripped(ctx, docPath);
                    }

                    // Logged only after transmission returned without an exception.
                    WriteLogEntry(currentUser, docPath, reasonForAccess_optional);
                } catch (HttpException ex) when (ex.ErrorCode == unchecked((int)0x800703E3)
                    || !response.IsClientConnected) {
                    return true;
                }
            }

            // On .NET Framework, Response.End aborts the request thread, so the return below is
            // not normally reached.
            response.Flush();
            response.End();

            return true;
        }

        /// <summary>
        /// Legacy single-response path.
        /// </summary>       
        private static void TransmitFile(HttpContext httpContext, string docPath) {
            // Sends the file from disk with no metadata scrubbing.
            new Utility().TransmitFile(httpContext, docPath, "application/octet-stream", true);
        }

        /// <summary>
        /// Stream-transmit the file to the client. When the PDF-metadata-scrub Login/Logout
        /// settings are enabled, the PDF is piped through PdfMetadataStripper first and the
        /// scrubbed bytes are what ship over the wire; the file on disk is never
        /// touched. Falls back to the raw file if scrubbing is disabled, the extension isn't
        /// .pdf, or the stripper can't parse the file.
        /// </summary>
        private static void TransmitFileOrStripped(HttpContext httpContext, string docPath) {
            // The using block disposes the scrubbed MemoryStream after TransmitFile returns.
            using (var strippedStream = TryGetStrippedPdfStream(docPath)) {
                if (strippedStream != null) {
                    new Utility().TransmitFile(httpContext, strippedStream, Path.GetFileName(docPath),
                        "application/octet-stream", true);
                    return;
                }
            }
            // Reached when scrubbing is off, the file isn't a PDF, or stripping failed.
            TransmitFile(httpContext, docPath);
        }

        /// <summary>
        /// Copies a version file into the response zip stream, optionally stripping PDF metadata.
        /// Falls back to a raw copy when scrub is disabled or the file isn't a readable PDF.
        /// </summary>
        private static void CopyDocPathToZip(string docPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream) {
            using (var strippedStream = TryGetStrippedPdfStream(docPath)) {
                if (strippedStream != null) {
                    strippedStream.CopyTo(zipStream);
                    return;
                }
            }
            // Raw copy of the file from disk.
            using (var fs = File.OpenRead(docPath)) {
                fs.CopyTo(zipStream);
            }
        }

        /// <summary>
        /// Null when scrubbing is disabled, file isn't a PDF, or the scrubber can't parse it
        /// (e.g. encrypted PDF). CALLER MUST DISPOSE.
        /// </summary>
        private static System.IO.MemoryStream TryGetStrippedPdfStream(string docPath) {
            if (string.IsNullOrEmpty(docPath)) return null;
            // Decided by extension only. A PDF saved under another extension is never scrubbed.
            if (!docPath.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase)) return null;

            var loginLogout = new XmlKeyedSection.LoginLogoutSettings();
            bool removeDocInfo = loginLogout.RemoveCustomMetadataFromPdfDownloads;
            bool removeStandardProps = loginLogout.RemoveStandardPropertiesFromPdfDownloads;
            // Both settings off means nothing to strip, so the file is not read here.
            if (!removeDocInfo && !removeStandardProps) return null;

            // The whole scrubbed PDF is held in memory.
            var ms = new System.IO.MemoryStream();
            try {
                using (var src = File.OpenRead(docPath)) {
                    if (PdfMetadataStripper.TryStrip(src, ms, removeDocInfo, removeStandardProps)) {
                        ms.Position = 0;
                        return ms;
                    }
                }
                ms.Dispose();
                return null;
            } catch {
                ms.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Reads from the start when the stream can seek. A non-seekable stream is read from its
        /// current position.
        /// </summary>
        public static byte[] ReadStreamToEndAndReturnByteArray(Stream stream) {
            long originalPosition = 0;
            if (stream.CanSeek) {
                // Save and restore stream's original position — caller may still be reading
                originalPosition = stream.Position;
                stream.Position = 0;
            }
            try {
                // Starts at 4096 bytes and doubles as needed, so a 5000-byte stream grows to 8192
                // and is then trimmed to 5000.
                byte[] readBuffer = new byte[4096];
                int totalBytesRead = 0;
                int bytesRead;
                // Each read fills the rest of the current buffer, starting at totalBytesRead.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0) {
                    totalBytesRead += bytesRead;
                    if (totalBytesRead == readBuffer.Length) {
                        // One byte is probed to tell a buffer that is exactly full at end of
                        // stream from one that needs to grow.
                        int lastByte = stream.ReadByte();
                        if (lastByte != -1) {
                            // Double the buffer size
                            byte[] readBufferCopy = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, readBufferCopy, 0, readBuffer.Length);
                            Buffer.SetByte(readBufferCopy, totalBytesRead, (byte)lastByte);
                            readBuffer = readBufferCopy;
                            totalBytesRead++;
                        }
                    }
                }
                byte[] result = readBuffer;
                // An exactly 4096-byte stream leaves the buffer full, so it is returned as is
                // without a copy.
                if (readBuffer.Length != totalBytesRead) {
                    // Buffer not full — copy to trimmed array
                    result = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, result, 0, totalBytesRead);
                }
                return result;
            } finally {
                if (stream.CanSeek) {
                    stream.Position = originalPosition;
                }
            }
        }

        private static void WriteLogEntry(User currentUser, string docPath, string reasonForAccess_optional = null) {
            var entryLog = new LogEntry();
            entryLog.AddNew();
            entryLog.UserId = currentUser.Id.Value;
            entryLog.DomainUserName = currentUser.DomainUserName;
            entryLog.IPAddress = HttpContext.Current.Request.UserHostAddress;
            entryLog.Action = LogEntry.ActionType.DownloadDoc.ToString();
            entryLog.DocumentPath = docPath;
            entryLog.ReasonForAccess = reasonForAccess_optional;

            // Errors that do not stop the download
            try {
                // A failed log write is swallowed so that the download still completes.
                entryLog.Save();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Redeem-time check for a packet-download ZIP. For each document version: it must
        /// still load, still be the document's current version and its file must exist; the
        /// user must be allowed to download and view it. Unless the packet carries a reason
        /// for access, the download must also not require one.
        /// </summary>
        private static bool CanRedeemPacketDownload(DownloadEntry entry, User user) {
            var docVersionIdsForReasonCheck = new List<Guid>(entry.DocVersionIds.Length);
            foreach (var docVersionId in entry.DocVersionIds) {
                var docVersion = new DocumentVersion();
                var document = new Document();
                // Each condition short-circuits. Any version that no longer loads, no longer has
                // its document, is no longer the current major version, or has no file fails the
                // whole packet.
                if (!docVersion.LoadByPrimaryKey(docVersionId) || !docVersion.DocumentId.HasValue
                    || !document.LoadByPrimaryKey(docVersion.DocumentId.Value)
                    || !document.DocTypeId.HasValue
                    || document.CurrentVersionMajor.Id != docVersionId
                    || !File.Exists(docVersion.GetDocPath()))
                    return false;

                var docTypeId = document.DocTypeId.Value;
                var documentId = document.Id.Value;

                DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(docTypeId,
                    user.Id.Value, documentId, null);
                // Requires explicit download permission as well as view rights. A null permission
                // set fails.
                if (permissions == null || permissions.AllowDocDownload != true
                    || !DocumentLookup.CanView(new DocIdDocInfo(docTypeId, documentId, docVersionId),
                        permissions, user, entry.ContentLocation, permissions.Edition))
                    return false;

                // This list holds document ids, not version ids.
                docVersionIdsForReasonCheck.Add(documentId);
            }

            // A packet-level reason for access satisfies the reason requirement; without one,
            // fall back to the per-action reason check.
            if (!string.IsNullOrWhiteSpace(entry.PacketReason)) {
                return true;
            }
            return !ActionRouterHelper.IsReasonForAccessRequired(entry.ContentLocation,
                ActionRouterHelper.ActionRouterAction.download, docVersionIdsForReasonCheck, false);
        }

        private static string AddAvailableDownloadToSession(HttpSessionState session, GridColumn.TypeOfGrid gridType, Guid[] contentItemIds, Guid userId,
            string zipFileName = null, string packetReason = null) {
            // The lookup and the Add run under the same lock as redemption, so a concurrent redeem
            // never sees a half-updated dictionary.
            lock (_availableDownloadsLockObject) {
                Dictionary<string, DownloadEntry> availableDownloads = GetAvailableDownloadsDictionary(session);

                // A new GUID per entry, so ticket ids do not collide within a session.
                string downloadId = Guid.NewGuid().ToString();
                availableDownloads.Add(downloadId, new DownloadEntry(gridType, contentItemIds, userId, zipFileName, packetReason));
                return downloadId;
            }
        }

        private static DownloadEntry GetDownloadEntryFromAvailableDownloads(HttpSessionState session, string downloadId, Guid userId) {
            if (session == null || string.IsNullOrEmpty(downloadId))
                return null;

            lock (_availableDownloadsLockObject) {
                Dictionary<string, DownloadEntry> availableDownloads = GetAvailableDownloadsDictionary(session);
                // A ticket is redeemed only by the user who created it. For any other user it is
                // left in place and null is returned.
                if (availableDownloads.TryGetValue(downloadId, out var entry) && entry.UserId == userId) {
                    // Remove on retrieval so each download id is redeemed only once.
                    availableDownloads.Remove(downloadId);
                    return entry;
                }

                return null;
            }
        }

        private static Dictionary<string, DownloadEntry> GetAvailableDownloadsDictionary(HttpSessionState session) {
            // Expired tickets are pruned on every access, both when adding and when redeeming.
            if (session[WebSessionKeys.WebSession_Download_AvailableDownloadsStringDownloadEntryDict] is Dictionary<string, DownloadEntry> availableDownloads) {
                RemoveExpiredEntries(availableDownloads);
            } else {
                availableDownloads = new Dictionary<string, DownloadEntry>();
                session[WebSessionKeys.WebSession_Download_AvailableDownloadsStringDownloadEntryDict] = availableDownloads;
            }
            return availableDownloads;
        }

        /// <summary>
        /// Removes available downloads that have been in the dictionary for more than the allow amount of time.
        /// This ensures that entries are removed when the ProcessDownload method is not called or does not
        /// get the downloadId.
        /// </summary>
        private static void RemoveExpiredEntries(Dictionary<string, DownloadEntry> availableDownloads) {
            // Tickets live for two minutes. After that, ProcessDownload fails with 500 and the
            // user must prepare the download again.
            DateTime expiredDate = DateTime.UtcNow.AddMinutes(-2);

            // The keys are copied with ToArray first, because removing from a Dictionary while
            // enumerating it throws.
            foreach (var key in availableDownloads.Where(x => x.Value.DateAdded < expiredDate).Select(x => x.Key).ToArray()) {
                availableDownloads.Remove(key);
            }
        }
    }
}
