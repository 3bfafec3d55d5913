using System;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Picks the item a custom menu action runs against: a document, or else a coding form
    /// (queued capture) with that id, and only one the user may see.
    /// </summary>
    public static class CustomMenuItemTargetPolicy
    {
        public enum Status
        {
            Resolved,
            InvalidId,
            NotFound,
            PermissionDenied
        }

        /// <summary>
        /// A looked-up item: whether it exists and whether the user may act on it.
        /// </summary>
        public sealed class Candidate
        {
            public static readonly Candidate Missing = new Candidate(null, false, false);

            public Candidate(object target, bool permitted)
                : this(target, target != null, permitted)
            {
            }

            private Candidate(object target, bool found, bool permitted)
            {
                Target = target;
                Found = found;
                Permitted = permitted;
            }

            public object Target { get; private set; }
            public bool Found { get; private set; }
            public bool Permitted { get; private set; }
        }

        public sealed class RunOutcome
        {
            public RunOutcome(bool success, string message)
            {
                Success = success;
                Message = message;
            }

            public bool Success { get; private set; }
            public string Message { get; private set; }
        }

        public static Status Resolve(
            string documentId,
            Func<Guid, Candidate> fetchDocument,
            Func<Guid, Candidate> fetchCodingForm,
            out object resolved)
        {
            resolved = null;
            Guid id;
            if (!Guid.TryParse(documentId, out id))
            {
                return Status.InvalidId;
            }
            Candidate candidate = fetchDocument(id) ?? Candidate.Missing;
            if (!candidate.Found && fetchCodingForm != null)
            {
                candidate = fetchCodingForm(id) ?? Candidate.Missing;
            }
            if (!candidate.Found)
            {
                return Status.NotFound;
            }
            if (!candidate.Permitted)
            {
                return Status.PermissionDenied;
            }
            resolved = candidate.Target;
            return Status.Resolved;
        }

        /// <summary>
        /// Runs the external application for one id and reports the outcome; a failure is logged
        /// and reported, never thrown, so the other ids of a batch still run.
        /// </summary>
        public static RunOutcome RunExternalApplication(
            string documentId,
            Func<Guid, Candidate> fetchDocument,
            Func<Guid, Candidate> fetchCodingForm,
            Func<object, RunOutcome> run,
            Action<Exception> log)
        {
            try
            {
                object target;
                switch (Resolve(documentId, fetchDocument, fetchCodingForm, out target))
                {
                    case Status.InvalidId:
                        return new RunOutcome(false, "Invalid document ID");
                    case Status.NotFound:
                        return new RunOutcome(false, "Document not found");
                    case Status.PermissionDenied:
                        return new RunOutcome(false, "You do not have permission to view this document");
                }
                return run(target);
            }
            catch (Exception ex)
            {
                if (log != null)
                {
                    log(ex);
                }
                return new RunOutcome(false, "The application request could not be accepted.");
            }
        }
    }
}
