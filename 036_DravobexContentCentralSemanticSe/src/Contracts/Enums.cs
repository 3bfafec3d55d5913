namespace Dravobex.ContentCentral.SemanticSearch.Contracts
{
    public enum SemanticTier
    {
        Fast = 0,
        HigherAccuracy = 1
    }

    public enum SemanticServiceState
    {
        Disabled = 0,
        Starting = 1,
        Ready = 2,
        Indexing = 3,
        Paused = 4,
        Degraded = 5,
        Unavailable = 6,
        /// <summary>
        /// Set by callers, not the service, when the client configuration cannot be used.
        /// </summary>
        InvalidConfiguration = 7
    }

    /// <summary>
    /// Values follow shutdown then startup order: worker, semantic service and PostgreSQL stop,
    /// then start in reverse.
    /// </summary>
    public enum SemanticLifecycleAction
    {
        StopWorker = 0,
        StopSemanticService = 1,
        StopPostgreSqlService = 2,
        StartPostgreSqlService = 3,
        StartSemanticService = 4,
        StartWorker = 5
    }
}
