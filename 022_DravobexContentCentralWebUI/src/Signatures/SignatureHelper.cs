/*
 * Manages the on-disk page images for signature sessions under App_Data/Signature_Temp, with one
 * folder per session id. When LoadOrCreateSignatureSession reports a new session, GenerateImages
 * converts the document into numbered PNG pages and a background cleanup is started.
 * GetRegularSessionPageFiles builds or reuses a preview cached for one document version and
 * content revision. It checks the session and version before taking a per-document signing lock
 * and again inside it, renders into a scratch folder, and publishes by moving that folder into
 * place with a completion marker. A lock and a volatile flag let only one thread-pool cleanup
 * sweep run at a time, and the minor-version methods record a signature submission as a new
 * document version.
 */
using System;
using System.IO;
using System.Threading;
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Stateless helpers; the only shared state is the cleanup flag and its lock, which are
    /// process-wide for the application domain.
    /// </summary>
    public static class SignatureHelper
    {
        #region Private Member Variables

        /// <summary>
        /// Guards the check-and-set of the in-progress flag so two requests cannot both queue a
        /// cleanup sweep.
        /// </summary>
        private static readonly object _cleanUpCompletedSignatureSessionFilesLockObject = new object();

        /// <summary>
        /// Root folder for all session folders; only the cleanup path resolves it through this
        /// constant.
        /// </summary>
        private const string _unresolvedAppDataDirectoryForSignatureSessions = "~/App_Data/Signature_Temp";

        /// <summary>
        /// Set to true under the lock by CleanUpSignatureSessionsAsync and reset without the lock
        /// by the worker's finally block, so volatile keeps that write visible to later readers.
        /// </summary>
        private static volatile bool _cleanUpCompletedSignatureSessionFilesInProgress;

        #endregion

        #region Static Functions

        /// <summary>
        /// Maps the session id, in the default hyphenated Guid format, to a folder under the root
        /// and creates it on demand. Cleanup later recognises these folders by parsing their names
        /// back with Guid.TryParse.
        /// </summary>
        public static string GetAppDataDirectoryForSignatureSession(Guid signatureSessionId)
        {
            string appDataDirectoryForSigSession = HttpContext.Current.Server.MapPath("~/App_Data/Signature_Temp/" + signatureSessionId.ToString());
            if (string.IsNullOrEmpty(appDataDirectoryForSigSession))
            {
                // An empty mapped path is treated like a failed directory creation.
                throw new Exception(Resources.exception_CannotCreateWorkFolderForSignatureSession);
            }
            
            if (!Directory.Exists(appDataDirectoryForSigSession))
            {
                try
                {
                    Directory.CreateDirectory(appDataDirectoryForSigSession);
                }
                catch (Exception e)
                {
                    // The original error is logged, and callers only see the resource message.
                    Utility.LogException(e);
                    throw new Exception(Resources.exception_CannotCreateWorkFolderForSignatureSession);
                }
            }

            return appDataDirectoryForSigSession;
        }

        /// <summary>
        /// Resolves and creates the shared root folder; used only to hand the sweep its starting
        /// directory.
        /// </summary>
        private static string GetAppDataDirectoryForSignatureSessions()
        {
            string appDataDirectoryForSigSession = HttpContext.Current.Server.MapPath(_unresolvedAppDataDirectoryForSignatureSessions);
            if (!Directory.Exists(appDataDirectoryForSigSession))
            {
                try
                {
                    Directory.CreateDirectory(appDataDirectoryForSigSession);
                }
                catch (Exception e)
                {
                    Utility.LogException(e);
                    throw new Exception(Resources.exception_CannotCreateWorkFolderForSignatureSession);
                }
            }

            return appDataDirectoryForSigSession;
        }

        /// <summary>
        /// Requires both DocumentId and Id to have values, since .Value throws otherwise. Pages are
        /// written straight into the session folder, and any existing files with the same names are
        /// overwritten.
        /// </summary>
        public static void GenerateImages(SignatureSession sigSession)
        {
            string docPath = Document.GetDocPathByDocId(sigSession.DocumentId.Value);
            string appDataDirectoryForSigSession = GetAppDataDirectoryForSignatureSession(sigSession.Id.Value);
            PdfSplitter.HandlePageDelegate handlePageDelegate = (imgBytes, pageIndex, isTiff) =>
            {
                // Pads the page index to eight digits, so page 7 becomes 00000007.png and file
                // names sort in page order. The isTiff flag is ignored here.
                string pageFilePath = Path.Combine(appDataDirectoryForSigSession, pageIndex.ToString().PadLeft(8, '0') + ".png");
                File.WriteAllBytes(pageFilePath, imgBytes);
            };

            try
            {
                // Only the unsupported-type exception is translated below; every other conversion
                // error propagates unchanged.
                FileConverter.ConvertFileToPngs(sigSession.Id.Value.ToString(), docPath, appDataDirectoryForSigSession, handlePageDelegate, Utility.LogException);
            }
            catch (FileConverter.FileTypeNotSupportedException)
            {
                throw new Exception(Resources.exception_FileTypeNotSupportedForSignatures);
            }
        }

        /// <summary>
        /// Returns full paths to the preview PNGs, in page order, for exactly the document version
        /// and content revision the caller viewed. Failures surface as
        /// RegularSignatureSubmissionException with a conflict or bad-request status, or as
        /// IOException when rendering is incomplete.
        /// </summary>
        public static string[] GetRegularSessionPageFiles(
            SignatureSession session,
            Guid? expectedDocumentVersionId,
            string expectedContentRevision)
        {
            // This first check runs on the caller's possibly stale instance and serves only to
            // reject obviously unusable sessions cheaply.
            EnsureRegularPreviewSession(session);

            // Falls back to loading the document when the navigation property has no current major
            // version id.
            Document viewedDoc = session.UpToDocumentByDocumentId;
            if (viewedDoc?.CurrentVersionMajor?.Id == null)
                viewedDoc = session.LoadCurrentDocumentForSigning();
            EnsureViewedPreviewVersion(viewedDoc, expectedDocumentVersionId);

            // The revision is validated before it becomes part of the cache key.
            if (!SignatureSourceContent.IsValidRevision(expectedContentRevision))
                throw new RegularSignatureSubmissionException("SIGNING_DOCUMENT_CHANGED",
                    "Reload the document and review it before signing.",
                    HttpStatusCode.Conflict);

            string sessionDirectory = GetAppDataDirectoryForSignatureSession(session.Id.Value);
            // The key joins the version id as 32 hex digits with the revision, for example "<32
            // hex>:<revision>". The folder name and the completion marker are both derived from
            // it.
            string key = expectedDocumentVersionId.Value.ToString("N") + ":" + expectedContentRevision;
            string directory = Path.Combine(sessionDirectory, PreviewDirectoryName(key));
            // Fast path with no lock: a fully published preview for this key is returned
            // immediately.
            if (TryReadPreviewPages(directory, key, out string[] cached)) return cached;

            // Everything is rechecked under the per-document lock, because the session or document
            // may have changed while this request waited.
            using (SignatureSession.AcquireDocumentSigningLock(session.DocumentId.Value))
            {
                // A fresh instance on the same named connection reads the current record instead
                // of relying on the caller's copy.
                var lockedSession = new SignatureSession();
                lockedSession.es.Connection.Name = session.es.Connection.Name;
                if (!lockedSession.LoadByPrimaryKey(session.Id.Value))
                    throw new RegularSignatureSubmissionException(
                        "SIGNATURE_SESSION_UNAVAILABLE",
                        "This signature session is no longer available.",
                        HttpStatusCode.BadRequest);
                EnsureRegularPreviewSession(lockedSession);
                Document lockedDoc = lockedSession.LoadCurrentDocumentForSigning();
                EnsureViewedPreviewVersion(lockedDoc, expectedDocumentVersionId);
                if (lockedSession.DocumentId != session.DocumentId)
                    throw new RegularSignatureSubmissionException(
                        "SIGNING_DOCUMENT_CHANGED",
                        "The document changed. Reload it before signing.",
                        HttpStatusCode.Conflict);

                directory = Path.Combine(sessionDirectory, PreviewDirectoryName(key));
                // Another request may have published this preview while this one waited for the
                // lock.
                if (TryReadPreviewPages(directory, key, out cached)) return cached;

                // A unique scratch folder per attempt keeps concurrent or failed builds from
                // touching the published folder.
                string buildRoot = Path.Combine(sessionDirectory, ".building-" + Guid.NewGuid().ToString("N"));
                string pagesDirectory = Path.Combine(buildRoot, "pages");
                Directory.CreateDirectory(pagesDirectory);
                try
                {
                    string contentPath = lockedDoc.CurrentVersionMajor.GetDocPath();
                    string snapshotPath = Path.Combine(buildRoot,
                        "source" + Path.GetExtension(contentPath));
                    // The revision is computed from the copied snapshot, and that same snapshot is
                    // rendered. The pages therefore come from exactly the bytes whose revision was
                    // compared.
                    string freshRevision = SignatureSourceContent.CopySnapshot(contentPath, snapshotPath);
                    if (!SignatureSourceContent.MatchesRevision(expectedContentRevision, freshRevision))
                        throw new RegularSignatureSubmissionException(
                            "SIGNING_DOCUMENT_CHANGED",
                            "The document changed. Reload it before signing.",
                            HttpStatusCode.Conflict);

                    string pdfPath = FileConverter.ConvertFileToPdf(
                        "render", snapshotPath, buildRoot, Utility.LogException);
                    // The page count read from the PDF is the reference for checking what the
                    // splitter produces.
                    int expectedPages = SignatureDefinitionLayout.ReadPageSizes(pdfPath).Count;
                    var pageNumbers = new HashSet<int>();
                    using (var splitter = new PdfSplitter(pdfPath, null, null, null))
                        splitter.SplitToColorPng((bytes, page, isTiff) =>
                        {
                            // An out-of-range, TIFF, empty or repeated page aborts the whole
                            // build. The finally block then removes the scratch folder, so no
                            // partial preview is published.
                            if (page < 0 || page >= expectedPages || isTiff || bytes == null ||
                                bytes.Length == 0 || pageNumbers.Contains(page))
                                throw new IOException("The signature preview did not produce a complete page set.");
                            File.WriteAllBytes(
                                Path.Combine(pagesDirectory, PreviewPageName(page)), bytes);
                            pageNumbers.Add(page);
                        }, true);
                    if (!SignatureSubmissionPolicy.HasCompletePreviewPages(
                        expectedPages, pageNumbers))
                        throw new IOException("The signature preview did not produce a complete page set.");

                    // A third load just before publishing catches a session that completed or a
                    // version that changed during the slow rendering step.
                    var idLockedSession = new SignatureSession();
                    idLockedSession.es.Connection.Name = lockedSession.es.Connection.Name;
                    if (!idLockedSession.LoadByPrimaryKey(lockedSession.Id.Value))
                        throw new RegularSignatureSubmissionException(
                            "SIGNATURE_SESSION_UNAVAILABLE",
                            "This signature session is no longer available.",
                            HttpStatusCode.BadRequest);
                    EnsureRegularPreviewSession(idLockedSession);
                    EnsureViewedPreviewVersion(
                        idLockedSession.LoadCurrentDocumentForSigning(),
                        expectedDocumentVersionId);

                    // The marker holds the key and the page count, for example the key followed by
                    // "3" for three pages. It is written before the move so the published folder
                    // always carries it.
                    File.WriteAllLines(Path.Combine(pagesDirectory, "complete.txt"),
                        new[] { key, pageNumbers.Count.ToString(CultureInfo.InvariantCulture) });
                    // A folder already at the target lacked a valid marker, or the cache read
                    // would have succeeded. It is moved aside rather than deleted, because
                    // Directory.Move fails when the destination exists.
                    if (Directory.Exists(directory))
                        Directory.Move(directory, Path.Combine(sessionDirectory,
                            ".invalid-" + Guid.NewGuid().ToString("N")));
                    Directory.Move(pagesDirectory, directory);
                    // Rereads through the same validation, so the returned list matches what a
                    // later cached read would return.
                    if (!TryReadPreviewPages(directory, key, out cached))
                        throw new IOException("The signature preview could not be published.");
                    return cached;
                }
                finally
                {
                    // After a successful move only the snapshot and the PDF remain under
                    // buildRoot. Delete errors are logged rather than thrown so they cannot
                    // replace the result or the original exception.
                    try
                    {
                        if (Directory.Exists(buildRoot))
                            Directory.Delete(buildRoot, true);
                    }
                    catch (Exception ex)
                    {
                        Utility.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// A usable session needs an Id, a DocumentId, the Regular purpose and Complete equal to
        /// false. A null Complete is rejected because null != false is true for bool?.
        /// </summary>
        private static void EnsureRegularPreviewSession(SignatureSession session)
        {
            if (session == null || session.Id == null || session.DocumentId == null ||
                session.SessionPurpose != (int)SignatureSession.SessionPurposeType.Regular ||
                session.Complete != false)
                throw new RegularSignatureSubmissionException(
                    "SIGNATURE_SESSION_UNAVAILABLE",
                    "This signature session is no longer available.",
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// A null document or version is passed through as a null id, and SignatureSubmissionPolicy
        /// decides whether it matches.
        /// </summary>
        private static void EnsureViewedPreviewVersion(
            Document document,
            Guid? expectedDocumentVersionId)
        {
            if (!SignatureSubmissionPolicy.MatchesViewedVersion(
                expectedDocumentVersionId,
                document?.CurrentVersionMajor?.Id))
                throw new RegularSignatureSubmissionException(
                    "SIGNING_DOCUMENT_CHANGED",
                    "The document changed. Reload it before signing.",
                    HttpStatusCode.Conflict);
        }

        /// <summary>
        /// Hashes the UTF-8 key with SHA-256 and keeps the first 16 bytes as 32 uppercase hex
        /// characters. This gives a fixed-length folder name that contains no characters taken from
        /// the revision string.
        /// </summary>
        private static string PreviewDirectoryName(string key)
        {
            using (SHA256 sha = SHA256.Create())
                return "pages-" + BitConverter.ToString(
                    sha.ComputeHash(Encoding.UTF8.GetBytes(key)), 0, 16).Replace("-", "");
        }

        /// <summary>
        /// Uses the same eight-digit padding as GenerateImages, with invariant culture so the
        /// digits never vary by locale.
        /// </summary>
        private static string PreviewPageName(int page)
        {
            return page.ToString("D8", CultureInfo.InvariantCulture) + ".png";
        }

        /// <summary>
        /// Succeeds only when complete.txt has exactly two lines, the first equal to the key and
        /// the second a positive plain integer. NumberStyles.None rejects signs and whitespace, and
        /// every page file from 0 to count-1 must exist and be non-empty.
        /// </summary>
        private static bool TryReadPreviewPages(
            string directory,
            string key,
            out string[] pages)
        {
            pages = null;
            try
            {
                string[] marker = File.ReadAllLines(Path.Combine(directory, "complete.txt"));
                if (marker.Length != 2 || marker[0] != key ||
                    !int.TryParse(
                        marker[1],
                        NumberStyles.None,
                        CultureInfo.InvariantCulture,
                        out int pageCount) || pageCount <= 0)
                    return false;

                // Page names come from the marker's count rather than a directory listing, so
                // stray files in the folder are ignored.
                string[] candidates = Enumerable.Range(0, pageCount)
                    .Select(page => Path.Combine(directory, PreviewPageName(page)))
                    .ToArray();
                if (candidates.Any(path => !File.Exists(path) ||
                    new FileInfo(path).Length == 0))
                    return false;
                pages = candidates;
                return true;
            }
            catch (IOException)
            {
                // A missing folder or marker raises an IOException subclass, so the absence of a
                // preview simply reads as a cache miss.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        // This method kicks off a thread that cleans up completed/expired Signature Session file folders from the app data directory.
        // The method is called when a session is loaded or created if images need to be generated.
        public static void CleanUpSignatureSessionsAsync()
        {
            // Check-and-set under the lock: only the caller that flips the flag schedules work,
            // and the rest return at once.
            lock (_cleanUpCompletedSignatureSessionFilesLockObject)
            {
                if (_cleanUpCompletedSignatureSessionFilesInProgress)
                {
                    // cleanup is already in progress
                    return;
                }

                // Cleanup is not already in progress, so kick off cleanup process and set variable so that subsequent calls to this function
                // know that cleanup is in progress (Further calls to this method will exit if _cleanUpCompletedSignatureSessionFilesInProgress is true.)

                _cleanUpCompletedSignatureSessionFilesInProgress = true;
                // If resolving the root folder or queueing fails, the flag is reset so a later
                // call can try again, and the error is rethrown.
                try
                {
                    var directory = GetAppDataDirectoryForSignatureSessions();
                    // A false return from QueueUserWorkItem would otherwise leave the flag stuck
                    // at true with no worker to reset it.
                    if (!ThreadPool.QueueUserWorkItem(
                        CleanUpSignatureSessionFilesInternal,
                        directory))
                        throw new InvalidOperationException("Signature cleanup could not be scheduled.");
                }
                catch
                {
                    _cleanUpCompletedSignatureSessionFilesInProgress = false;
                    throw;
                }
            }
        }

        // This method does the work for cleaning up expired/completed Signature Session file folders from the app data directory.
        private static void CleanUpSignatureSessionFilesInternal(object state)
        {
            // The whole sweep is wrapped, so an error is logged instead of escaping on a
            // thread-pool thread, where an unhandled exception ends the process.
            try
            {
                // First delete expired signature session records... this is a good time to do so since this method is already spun up in the background.
                var signatureSessions = new SignatureSessionCollection();
                signatureSessions.DeleteExpiredSessions();

                // Determine and gather the list of completed/expired Signature Session file folders to be deleted
                var directory = new DirectoryInfo((string)state);
                List<DirectoryInfo> directoriesToDelete = new List<DirectoryInfo>();
                // Subfolders whose names are not Guids are skipped.
                foreach (var subDir in directory.EnumerateDirectories())
                {
                    if (Guid.TryParse(subDir.Name, out Guid sigSessionId))
                    {
                        // Ge the signature session for the sub directory that we're looking at
                        var sigSession = new SignatureSession();
                        // A session whose Complete is null or false keeps its folder.
                        if (!sigSession.LoadByPrimaryKey(sigSessionId) || (sigSession.Complete.HasValue && sigSession.Complete.Value))
                        {
                            // add folder to be deleted if the session is completed or its record no longer exists
                            directoriesToDelete.Add(subDir);
                        }
                    }
                }

                // Delete the focused signature session directories
                foreach (var dir in directoriesToDelete)
                {
                    try
                    {
                        // Each folder's failure is swallowed so one locked folder does not stop
                        // the rest of the sweep.
                        dir.Delete(true);
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                Utility.LogException(e);
            }
            finally
            {
                // This block will only execute after this thread's work is complete. We can safely set this flag to false now so that the methods kicks off the next time a user loads a Signature Session.
                _cleanUpCompletedSignatureSessionFilesInProgress = false;
            }
        }


        /// <summary>
        /// This function loads or creates a Signature Session for the given document id (logic of whether it creates new or old sessions varies depending on the parameters passed in... see SignatureSession.LoadOrCreateSignatureSession)
        /// and generates the image files needed for the Signature Session (creates images for the document if the session is new).
        /// </summary>
        public static SignatureSession LoadOrCreateSignatureSession(SignatureSession.SessionPurposeType sessionPurpose, Guid documentId, Guid currentUserId, int? minimumSignaturesRequiredPerSignatory, bool sendDocToRecipientsWhenSigningComplete,
            PredefinedSignatureLocationsSourceType predefinedSignatureLocationsSource, Guid? predefinedSignatureLocationsSourceId, string customRequestEmailSubject_AlwaysSet, string customRequestEmailBody_AlwaysSet, Guid? requestEmailMessageTemplateId_AlwaysSet)
        {
            // Same as the overload below with createNewSession set to false.
            return LoadOrCreateSignatureSession(
                sessionPurpose, documentId, currentUserId, minimumSignaturesRequiredPerSignatory, sendDocToRecipientsWhenSigningComplete,
                predefinedSignatureLocationsSource, predefinedSignatureLocationsSourceId, customRequestEmailSubject_AlwaysSet, customRequestEmailBody_AlwaysSet, requestEmailMessageTemplateId_AlwaysSet,
                createNewSession: false);
        }


        /// <summary>
        /// This function loads or creates a Signature Session for the given document id (logic of whether it creates new or old sessions varies depending on the parameters passed in... see SignatureSession.LoadOrCreateSignatureSession)
        /// and generates the image files needed for the Signature Session (creates images for the document if the session is new).
        /// </summary>
        public static SignatureSession LoadOrCreateSignatureSession(SignatureSession.SessionPurposeType sessionPurpose, Guid documentId, Guid currentUserId, int? minimumSignaturesRequiredPerSignatory, bool sendDocToRecipientsWhenSigningComplete,
            PredefinedSignatureLocationsSourceType predefinedSignatureLocationsSource, Guid? predefinedSignatureLocationsSourceId, string customRequestEmailSubject_AlwaysSet, string customRequestEmailBody_AlwaysSet, Guid? requestEmailMessageTemplateId_AlwaysSet,
            bool createNewSession)
        {
            // The server URL is passed along, and the call reports through newSessionCreated
            // whether a record was created.
            var sigSession = SignatureSession.LoadOrCreateSignatureSession(
                sessionPurpose,
                documentId,
                currentUserId,
                minimumSignaturesRequiredPerSignatory, 
                sendDocToRecipientsWhenSigningComplete, 
                predefinedSignatureLocationsSource, 
                predefinedSignatureLocationsSourceId, 
                customRequestEmailSubject_AlwaysSet, 
                customRequestEmailBody_AlwaysSet, 
                requestEmailMessageTemplateId_AlwaysSet,
                Utility.ServerUrl,
                out bool newSessionCreated,
                createNewSession);

            // Images are generated only for new sessions, and loaded sessions reuse their existing
            // folder. If GenerateImages throws, the cleanup is skipped and the exception reaches
            // the caller.
            if(newSessionCreated)
            {
                GenerateImages(sigSession);

                // Now a good time to wipe out old expired sigatures files and Signature Session Records since we're here generating an image for a new doc...
                CleanUpSignatureSessionsAsync();
            }

            return sigSession;
        }


        /// <summary>
        /// Best-effort variant: any exception from the required variant is discarded, so callers
        /// get no signal when no version was added.
        /// </summary>
        public static void AddDocumentMinorVersionForSignatureSubmission(SignatureSession sigSession, SignatureSessionSignatory sigSessionSignatory)
        {
            try
            {
                AddRequiredDocumentMinorVersionForSignatureSubmission(sigSession, sigSessionSignatory);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The optional expectations are all skipped when they are left null, which gives the plain
        /// best-effort behaviour.
        /// </summary>
        public static void AddRequiredDocumentMinorVersionForSignatureSubmission(
            SignatureSession sigSession,
            SignatureSessionSignatory sigSessionSignatory,
            int? expectedMajor = null,
            Guid? expectedDocumentVersionId = null,
            string expectedContentRevision = null)
        {
            var user = new User();
            // The new version is attributed to the session's originating user, not the signer.
            if (!sigSession.OriginatingUserId.HasValue || !user.LoadByPrimaryKey(sigSession.OriginatingUserId.Value))
                throw new InvalidOperationException(
                    "The signature session's originating user is unavailable.");
            var docVer = sigSession.UpToDocumentByDocumentId.AddVersionMinor(user.DomainUserName, DocumentVersion.ActionEnum.SignatureSubmission, false);
            // Compares the new minor version's major number with the one the caller expected, and
            // throws a conflict before this method's Save call.
            if (expectedMajor.HasValue && docVer.VersionMajor != expectedMajor)
                throw new RegularSignatureSubmissionException(
                    "SIGNING_DOCUMENT_CHANGED",
                    "The document changed. Reload it before signing.",
                    HttpStatusCode.Conflict);
            var sigs = new SignatureSessionSignatorySignatureCollection();
            string signatureDetails;
            // Details take the form "<email> (v1;v2)", joining the signatory's signature values
            // with semicolons. A resource message is used instead when they cannot be loaded.
            if (sigs.LoadForSignatoryOrderedWithoutRespectForWorkflow(sigSessionSignatory.Id.Value))
                signatureDetails = sigSessionSignatory.Email + " (" + string.Join(";", sigs.Select(x => x.Value)) + ")";
            else
                signatureDetails = Resources.signatures_UnableToLoadSignatureDetails;
            docVer.XmlKeyValuePairs = Document.DetailsToXml(signatureDetails);
            // The receipt is added on top of the details XML only when a viewed version id was
            // supplied. It records the document, session, signatory, version and revision.
            if (expectedDocumentVersionId.HasValue)
                docVer.XmlKeyValuePairs = SignaturePublicationReceipt.AddSubmission(
                    docVer.XmlKeyValuePairs,
                    sigSession.DocumentId.Value,
                    sigSession.Id.Value,
                    sigSessionSignatory.Id.Value,
                    expectedDocumentVersionId.Value,
                    expectedContentRevision);
            docVer.Save();
        }

        #endregion
    }
}
