using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Carries out a deferred folder cleanup: the vacated folder, its empty subfolders when the
    /// request asks for them, and its empty ancestors up to the doc type's catalog folder, the
    /// same removal DocumentFolder.DeleteEmptyFolder does at once for an ordinary move.
    /// </summary>
    internal static class DeferredFolderCleanupProcessor
    {
        internal sealed class Outcome
        {
            internal Outcome(DeferredFolderCleanupResult result, DeferredFolderCleanupRequest request, bool madeProgress)
            {
                Result = result;
                Request = request;
                MadeProgress = madeProgress;
            }

            internal DeferredFolderCleanupResult Result { get; private set; }

            internal DeferredFolderCleanupRequest Request { get; private set; }

            internal bool MadeProgress { get; private set; }
        }

        /// <summary>
        /// The whole request runs in one pass, so it completes or throws (the job then retries).
        /// </summary>
        internal static Outcome Execute(DeferredFolderCleanupRequest request, Guid catalogId)
        {
            DocumentFolder.DeleteEmptyFolder(request.FolderPath, request.ProcessSubfolders, false, request.DocTypeId);
            return new Outcome(DeferredFolderCleanupResult.Complete, request, true);
        }
    }
}
