/*
 * Exception for a failed Workday submission that carries a Reason; each shorter constructor chains
 * to the full one, which sets Reason to General and the inner exception to null when they are not
 * given.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// Raised when Workday rejects a submission or the submission cannot be completed.
    /// </summary>
    public class WorkdaySubmissionException : Exception
    {
        public WorkdaySubmissionExceptionReason Reason { get; private set; }

        public WorkdaySubmissionException(string message)
            : this(message, null, WorkdaySubmissionExceptionReason.General)
        {
        }

        public WorkdaySubmissionException(string message, WorkdaySubmissionExceptionReason reason)
            : this(message, null, reason)
        {
        }

        public WorkdaySubmissionException(string message, Exception innerException)
            : this(message, innerException, WorkdaySubmissionExceptionReason.General)
        {
        }

        /// <summary>
        /// The only constructor that assigns Reason; message and innerException go unchanged to the
        /// Exception base.
        /// </summary>
        public WorkdaySubmissionException(string message, Exception innerException, WorkdaySubmissionExceptionReason reason)
            : base(message, innerException)
        {
            Reason = reason;
        }
    }
}
