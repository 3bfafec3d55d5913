using System;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// Backfill work may only be created while the semantic service has an active index
    /// generation.
    /// </summary>
    public static class SemanticBackfillStartPolicy
    {
        public static bool HasActiveGeneration(string activeGenerationId)
            => !string.IsNullOrWhiteSpace(activeGenerationId);

        /// <summary>
        /// Runs create only when both the generation read before the start checks and the one
        /// read again after them are active, so the work belongs to the revalidated generation.
        /// </summary>
        public static T ExecuteAfterActiveGenerationRevalidated<T>(string initialActiveGenerationId,
            string revalidatedActiveGenerationId, Func<T> create)
        {
            if (create == null)
                throw new ArgumentNullException(nameof(create));
            if (!HasActiveGeneration(initialActiveGenerationId) || !HasActiveGeneration(revalidatedActiveGenerationId))
                throw new InvalidOperationException("Backfill needs an active Search generation.");
            return create();
        }
    }
}
