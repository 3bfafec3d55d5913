using System;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// A document the semantic service ranked, as AuthorizedSearchPlanner fuses it: its semantic
    /// rank (lower is better), the passage that ranked it and how many query terms its content
    /// matched completely.
    /// </summary>
    public sealed class SearchSemanticCandidate
    {
        public SearchSemanticCandidate(Guid documentId, int semanticRank)
        {
            DocumentId = documentId;
            SemanticRank = semanticRank;
        }

        public Guid DocumentId { get; private set; }
        public int SemanticRank { get; private set; }
        public Guid PassageId { get; set; }
        public int CompleteMatchTermCount { get; set; }
    }
}
