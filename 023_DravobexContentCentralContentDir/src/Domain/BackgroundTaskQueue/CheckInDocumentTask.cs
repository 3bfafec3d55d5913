/*
 * Runs a document check-in on a BackgroundWorker thread. OnDoWork creates a server client for the
 * local document and sends its file, passing ReportProgress and a cancellation probe as callbacks.
 * Reported progress is stored in PercentComplete before listeners are notified. A cancellation
 * request still pending after the call marks the work as cancelled.
 */
using System.ComponentModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.BackgroundTaskQueue
{
    public class CheckInDocumentTask : BackgoundTask
    {
        #region Constructors

        public CheckInDocumentTask(LocalDocument localDocument)
        {
            LocalDocument = localDocument;
            // Both flags are required: without them, ReportProgress and CancelAsync throw
            // InvalidOperationException.
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }

        #endregion

        #region Public Members

        public int PercentComplete { get; private set; }

        public LocalDocument LocalDocument { get; private set; }

        #endregion

        #region Protected Members

        #region OnDoWork

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Check in the document
            ContentCentralServer
                .Create(LocalDocument)
                .CheckInDocument(
                    LocalDocument.DocumentId,
                    LocalDocument.LocalFilePath,
                    ReportProgress,
                    CheckCancelRequested);

            // If cancellation was requested, mark the task as cancelled
            if (CancellationPending)
            {
                // Cancelled is set whenever a cancel was requested, even if the check-in call had
                // already finished its work.
                e.Cancel = true;
            }
        }


        #endregion

        #region OnProgressChanged

        protected override void OnProgressChanged(ProgressChangedEventArgs e)
        {
            // The value is stored before the base call, so ProgressChanged handlers already read
            // the new percentage.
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
    }
}
