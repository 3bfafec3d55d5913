namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// One key's place in the fused lexical and semantic ranking; FrozenAuthorizedPage pages
    /// these by Key.
    /// </summary>
    public sealed class FusedRank<T>
    {
        public FusedRank(T key, double score)
        {
            Key = key;
            Score = score;
        }

        /// <summary>
        /// Rank is the 1-based place in the fused order; the lane ranks are null for a key the
        /// lane did not return.
        /// </summary>
        public FusedRank(T key, double score, int rank, int? lexicalRank, int? semanticRank)
            : this(key, score)
        {
            Rank = rank;
            LexicalRank = lexicalRank;
            SemanticRank = semanticRank;
        }

        public T Key { get; private set; }
        public double Score { get; private set; }
        public int Rank { get; private set; }
        public int? LexicalRank { get; private set; }
        public int? SemanticRank { get; private set; }
    }
}
