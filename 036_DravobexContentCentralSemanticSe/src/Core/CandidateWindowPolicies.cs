using System;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// How far a literal (identifier or title) full-text search may widen its candidate window
    /// while looking for a matching title among the permitted documents.
    /// </summary>
    public static class LiteralCandidateWindowPolicy
    {
        /// <summary>
        /// The window never shrinks below the requested count: the ceiling is the larger of it
        /// and the bound.
        /// </summary>
        public static int GetExpansionCeiling(int requestedCandidateCount, int maximumCandidateCount)
            => Math.Max(requestedCandidateCount, maximumCandidateCount);

        /// <summary>
        /// A literal search stops at its ceiling unless the folder scope still needs candidates.
        /// </summary>
        public static bool ShouldStopAtSupplementalCeiling(bool exactCandidateSearchOnly, int requestedCandidateCount,
            int candidateCeiling, bool needsMoreFolderCandidates)
            => exactCandidateSearchOnly && !needsMoreFolderCandidates && requestedCandidateCount >= candidateCeiling;

        /// <summary>
        /// Adds one step; a search widened only for the title is held to the ceiling, one the folder
        /// scope needs is not.
        /// </summary>
        public static int GetNextCandidateCount(int requestedCandidateCount, int candidateCeiling, int step,
            bool needsMoreFolderCandidates)
        {
            var next = checked(requestedCandidateCount + Math.Max(1, step));
            return needsMoreFolderCandidates ? next : Math.Min(next, Math.Max(candidateCeiling, requestedCandidateCount));
        }
    }

    /// <summary>
    /// Folder-scoped full-text searches filter the engine's candidates afterwards, so they widen
    /// the window until enough documents inside the folder are found.
    /// </summary>
    public static class FolderScopedCandidateWindowPolicy
    {
        /// <summary>
        /// Enough means the end of the requested page, or the configured target when a specific
        /// number of results is wanted and that is more; only folder-scoped searches expand.
        /// </summary>
        public static bool ShouldExpand(bool hasFolderScope, bool targetsSpecificResultCount, int targetResultCount,
            int foundCount, int pageIndex, int pageSize)
        {
            if (!hasFolderScope)
                return false;
            var needed = (pageIndex + 1L) * pageSize;
            if (targetsSpecificResultCount)
                needed = Math.Max(needed, targetResultCount);
            return foundCount < needed;
        }
    }
}
