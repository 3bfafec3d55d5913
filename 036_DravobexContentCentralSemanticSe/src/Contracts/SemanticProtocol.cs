/*
 * Shared protocol constants for the semantic service: version, header names, size and age limits,
 * and the Windows service names.
 */
using System;

namespace Dravobex.ContentCentral.SemanticSearch.Contracts
{
    public static class SemanticProtocol
    {
        public const int Version = 1;
        public const string ApiKeyHeader = "X-CC-Semantic-Key";
        /// <summary>
        /// The admin key travels in its own header, separate from the regular key.
        /// </summary>
        public const string AdminApiKeyHeader = "X-CC-Semantic-Admin-Key";
        /// <summary>
        /// These are the same header strings ComponentLibraryClient uses for its request id and
        /// time.
        /// </summary>
        public const string RequestIdHeader = "X-CC-Request-Id";
        public const string RequestTimestampHeader = "X-CC-Request-Time";
        public const int CapacityBenchmarkMaximumAgeHours = 24;
        public const int MaximumCatalogInventorySize = 10000;
        public const int MaximumRestrictedSearchDocuments = 256;
    }

    public static class SemanticServiceNames
    {
        public const string PostgreSql = "DravobexCCSemanticPostgres";
        public const string Semantic = "DravobexCCSemantic";
    }
}
