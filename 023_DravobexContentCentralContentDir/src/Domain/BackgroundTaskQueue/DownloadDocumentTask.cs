using System;
using System.IO;
using System.ComponentModel;
using Dravobex.ContentCentral.OfficeIntegration.CCTransferService;

namespace Dravobex.ContentCentral.ContentDirector.Domain.BackgroundTaskQueue
{
    /// <summary>
    /// Downloads a document to a temporary file and adds it to the local library. The Result is the
    /// new LocalDocument.
    /// </summary>
    public class DownloadDocumentTask : BackgoundTask
    {
        #region Constructors

        public DownloadDocumentTask(
            Guid userId,
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.Document document,
            ContentCentralServer ccServer)
        {
            CCServer = ccServer;
            Document = document;
            _userId = userId;
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }

        #endregion

        #region Public Members

        public ContentCentralServer CCServer { get; private set; }

        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.Document Document { get; private set; }

        public int PercentComplete { get; private set; }

        #endregion

        #region Protected Members

        #region OnDoWork

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Download the document
            string downloadedFilePath;
            // downloadedFilePath is used by the final delete even after a failed or cancelled
            // download.
            DownloadDocumentResult result = CCServer.DownloadDocument(Document.Id, out downloadedFilePath, ReportProgress, CheckCancelRequested);

            // If cancellation was requested, end now
            if (CancellationPending)
            {
                // A download cancelled after the server returned Success is still not added to the
                // library.
                e.Cancel = true;
            }

            // The download succeeded add it to the library
            if (!e.Cancel && result == DownloadDocumentResult.Success)
            {
                // Open a stream to the downloaded file
                using (var downloadedFile = new FileStream(downloadedFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Add the document to the database and local disk store
                    LocalDocument localDocument = Program.LocalDocumentRepository.Add(
                        CCServer.CCServerInfo.BaseUrl,
                        _userId,
                        Document.Id,
                        Document.MajorVersionId,
                        Document.Name,
                        downloadedFile);

                    // An error occurred while adding the document to the library
                    if (localDocument == null)
                    {
                        // A failed add is reported as Cancelled. Reading Result on a cancelled
                        // completion throws, so handlers must check Cancelled first.
                        e.Cancel = true;
                    }
                    // The document was added successfully store the authentication token used to check out the file
                    else
                    {
                        // The token is set after Add, so the document has to be saved a second
                        // time to persist it.
                        localDocument.AuthenticationToken = CCServer.AuthenticationToken;
                        Program.LocalDocumentRepository.Save(localDocument, null);
                    }

                    e.Result = localDocument;
                }
            }

            // Delete the downloaded file (no need to deal with errors)
            try
            {
                // This runs after the using block has closed the stream, because the file cannot
                // be deleted while it is open. Any failure, including an unset path, is swallowed.
                File.Delete(downloadedFilePath);
            }
            catch {}
        }

        #endregion

        #region OnProgressChanged

        protected override void OnProgressChanged(ProgressChangedEventArgs e)
        {
            PercentComplete = e.ProgressPercentage;

            base.OnProgressChanged(e);
        }

        #endregion

        #endregion

        #region Private Members

        #region CheckCancelRequested

        private bool CheckCancelRequested()
        {
            return CancellationPending;
        }


        #endregion

        #endregion

        #region Private Fields

        // A reference to the current user
        private readonly Guid _userId;

        #endregion
    }
}
