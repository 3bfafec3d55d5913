/*
 * Builds per-document outcome records for batch work-queue assignments, plus a
 * one-sentence-per-case summary for a move. Each factory fills a BatchDocumentActionResult through
 * Result with a success flag, a code and a user-facing message. Refused copies the code and
 * message carried by WorkQueueAssignmentRefusedException instead of using a fixed code.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    [Serializable]
    public sealed class BatchDocumentActionResult
    {
        public string DocumentId { get; set; }
        public bool Success { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    // A marked policy refusal keeps its message and its own batch code.
    public sealed class WorkQueueAssignmentRefusedException : ArgumentException
    {
        public WorkQueueAssignmentRefusedException(string code, string message)
            : base(message)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }

    public static class WorkQueueAssignmentResults
    {
        public const string AssignedCode = "ASSIGNED";
        public const string AssignedWithWarningCode = "ASSIGNED_WITH_WARNING";
        public const string NotPermittedCode = "NOT_PERMITTED";
        public const string FailedCode = "ASSIGN_FAILED";
        public const string AssignedMessage = "Assigned";
        public const string AssignedWithWarningMessage = "Assigned. A notification could not be sent; do not resend the assignment.";
        public const string FailedMessage = "Assignment could not be completed. Check the destination before retrying.";
        public const string MoveNotPermittedMessage = "The source changed or you no longer have permission to assign it.";
        public const string SendNotPermittedMessage = "A selected document is unavailable or you do not have permission to assign it.";

        /// <summary>
        /// A notification failure still counts as success, but returns ASSIGNED_WITH_WARNING and a
        /// message telling the user not to resend.
        /// </summary>
        public static BatchDocumentActionResult Assigned(Guid documentId, bool notificationFailed)
        {
            return Result(documentId, true,
                notificationFailed ? AssignedWithWarningCode : AssignedCode,
                notificationFailed ? AssignedWithWarningMessage : AssignedMessage);
        }

        public static BatchDocumentActionResult NotPermitted(Guid documentId,
            string message)
        {
            return Result(documentId, false, NotPermittedCode, message);
        }

        public static BatchDocumentActionResult Refused(Guid documentId,
            WorkQueueAssignmentRefusedException refusal)
        {
            return Result(documentId, false, refusal.Code, refusal.Message);
        }

        public static BatchDocumentActionResult Failed(Guid documentId)
        {
            return Result(documentId, false, FailedCode, FailedMessage);
        }

        /// <summary>
        /// failedCount is the total number of failures, including not-permitted and refused items.
        /// Example: items 10, success 6, failed 4, notPermitted 1, refused 1 gives "Assigned 6 of
        /// 10 items.", both skip sentences and the retry hint, because 4 &gt; 1 + 1. With failed 2
        /// the retry hint is left out.
        /// </summary>
        public static string MoveSummary(int itemCount, int successCount,
            int failedCount, int notPermittedCount, int refusedCount,
            int notificationFailureCount)
        {
            var parts = new List<string>
            {
                string.Format("Assigned {0} of {1} items.", successCount,
                    itemCount)
            };
            if (notPermittedCount > 0)
                parts.Add(string.Format(
                    "{0} were skipped because the source changed or you no longer have permission to assign them.",
                    notPermittedCount));
            if (refusedCount > 0)
                parts.Add(string.Format(
                    "{0} were skipped because the recipients or expiration are invalid for their document type. Reopen the action to review the available choices.",
                    refusedCount));
            if (notificationFailureCount > 0)
                parts.Add("Assignments completed, but a notification could not be sent. Do not repeat the successful assignments.");
            // The retry hint appears only when some failures were neither permission nor policy
            // refusals.
            if (failedCount > notPermittedCount + refusedCount)
                parts.Add("Check the destination queue before retrying failed items.");
            return String.Join(" ", parts.ToArray());
        }

        /// <summary>
        /// The document id is stored as its default Guid string, with hyphens and no braces.
        /// </summary>
        private static BatchDocumentActionResult Result(Guid documentId,
            bool success, string code, string message)
        {
            return new BatchDocumentActionResult
            {
                DocumentId = documentId.ToString(),
                Success = success,
                Code = code,
                Message = message
            };
        }
    }
}
