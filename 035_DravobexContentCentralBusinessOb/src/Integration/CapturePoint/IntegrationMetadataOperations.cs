/*
 * Declares the record of one idempotent document-metadata update, holding its state, whether its
 * outcome is known, a JSON result and its timestamps. It also declares exceptions for an
 * idempotency key that is reused for a different request, is over quota, has expired, has already
 * completed, or awaits reconciliation. Setters are internal, so code outside this assembly can
 * read an operation but not change it.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationMetadataOperation
    {
        public Guid OperationId { get; internal set; }
        /// <summary>
        /// The same constant for every instance; it is not stored.
        /// </summary>
        public string Kind { get { return "document-metadata-update"; } }
        public string State { get; internal set; }
        public bool OutcomeKnown { get; internal set; }
        public string ResultJson { get; internal set; }
        public DateTime CreatedAtUtc { get; internal set; }
        public DateTime UpdatedAtUtc { get; internal set; }
    }

    public sealed class IntegrationMetadataIdempotencyConflictException : InvalidOperationException
    {
        public IntegrationMetadataIdempotencyConflictException()
            : base("The idempotency key was already used for a different metadata request.")
        {
        }
    }

    public sealed class IntegrationMetadataOperationQuotaException : InvalidOperationException
    {
        public IntegrationMetadataOperationQuotaException()
            : base("This connection has reached its active metadata replay-window limit. Retry after older keys expire; existing operations remain available for reconciliation.")
        {
        }
    }

    public sealed class IntegrationMetadataOperationExpiredException : InvalidOperationException
    {
        public IntegrationMetadataOperationExpiredException()
            : base("This metadata idempotency key has expired. Expired keys never execute again.")
        {
        }
    }

    /// <summary>
    /// Derives from Exception rather than InvalidOperationException, so handlers for
    /// InvalidOperationException do not catch it; Operation carries the completed record.
    /// </summary>
    public sealed class IntegrationMetadataReplayException : Exception
    {
        public IntegrationMetadataOperation Operation { get; private set; }
        internal IntegrationMetadataReplayException(IntegrationMetadataOperation operation)
            : base("This metadata operation already completed.")
        {
            Operation = operation;
        }
    }

    public sealed class IntegrationMetadataOutcomeUnknownException : InvalidOperationException
    {
        public IntegrationMetadataOperation Operation { get; private set; }
        /// <summary>
        /// This constructor and the replay exception's constructor are internal, so only this
        /// assembly raises them, each time with the retained operation attached.
        /// </summary>
        internal IntegrationMetadataOutcomeUnknownException(
            IntegrationMetadataOperation operation)
            : base("The retained metadata operation requires reconciliation; do not repeat the mutation.")
        {
            Operation = operation;
        }
    }
}
