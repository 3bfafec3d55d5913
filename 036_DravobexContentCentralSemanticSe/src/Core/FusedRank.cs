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

        public T Key { get; private set; }
        public double Score { get; private set; }
    }
}
