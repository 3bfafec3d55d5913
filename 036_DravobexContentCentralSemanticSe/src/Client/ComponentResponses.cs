/*
 * Shapes of the JSON replies read by ComponentLibraryClient: service status, per-operation and
 * installed-component diagnostics, the full diagnostics report, and the error body. Strings
 * default to empty and lists to empty arrays. Because the client's settings skip JSON nulls, those
 * defaults stay when the service sends null, so callers can iterate the lists without null checks.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    /// <summary>
    /// Returned by GetStatusAsync and RefreshCatalogAsync; StatusCode here is a string from the
    /// service, unrelated to HttpStatusCode.
    /// </summary>
    public sealed class ComponentServiceResponse
    {
        public string StatusCode { get; set; } = string.Empty;
        public bool FeedConfigured { get; set; }
        /// <summary>
        /// Nullable catalog fields stay null when the reply carries no value for them.
        /// </summary>
        public long? CatalogSequence { get; set; }
        public System.DateTimeOffset? CatalogPublishedUtc { get; set; }
        public IReadOnlyList<ComponentSummary> Components { get; set; } =
            System.Array.Empty<ComponentSummary>();
        public IReadOnlyList<ComponentOperationResponse> Operations { get; set; } =
            System.Array.Empty<ComponentOperationResponse>();
        public IReadOnlyList<OfflineTransferOperationResponse> OfflineOperations { get; set; } =
            System.Array.Empty<OfflineTransferOperationResponse>();
        public IReadOnlyList<string> OfflineMediaIds { get; set; } =
            System.Array.Empty<string>();
    }

    /// <summary>
    /// One operation row in the diagnostics report; byte counts, rate and the nullable time
    /// estimate are taken as reported, and nothing here derives them.
    /// </summary>
    public sealed class ComponentOperationDiagnosticResponse
    {
        public System.Guid OperationId { get; set; }
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public long BytesCompleted { get; set; }
        public long TotalBytes { get; set; }
        public double BytesPerSecond { get; set; }
        public long? EstimatedSecondsRemaining { get; set; }
        public string ErrorCode { get; set; } = string.Empty;
        public int Attempt { get; set; }
        public System.DateTimeOffset CreatedUtc { get; set; }
        public System.DateTimeOffset UpdatedUtc { get; set; }
        public long Revision { get; set; }
    }

    /// <summary>
    /// Returned by GetDiagnosticsAsync; SchemaVersion is kept as sent and no code here checks it.
    /// </summary>
    public sealed class ComponentDiagnosticsResponse
    {
        public int SchemaVersion { get; set; }
        public System.DateTimeOffset GeneratedUtc { get; set; }
        public string ProductVersion { get; set; } = string.Empty;
        public string StatusCode { get; set; } = string.Empty;
        public bool FeedConfigured { get; set; }
        public string CatalogChannel { get; set; } = string.Empty;
        public long? CatalogSequence { get; set; }
        public System.DateTimeOffset? CatalogPublishedUtc { get; set; }
        public string CatalogSha256 { get; set; } = string.Empty;
        public string SigningKeyId { get; set; } = string.Empty;
        public bool CatalogSignatureVerified { get; set; }
        public long? CatalogAgeSeconds { get; set; }
        public string CatalogSignatureStatusCode { get; set; } = string.Empty;
        public string CatalogAgeStatusCode { get; set; } = string.Empty;
        public IReadOnlyList<InstalledComponentDiagnostic> InstalledComponents { get; set; } =
            System.Array.Empty<InstalledComponentDiagnostic>();
        public IReadOnlyList<ComponentOperationDiagnosticResponse> Operations { get; set; } =
            System.Array.Empty<ComponentOperationDiagnosticResponse>();
        public IReadOnlyList<OfflineTransferOperationDiagnosticResponse> OfflineOperations { get; set; } =
            System.Array.Empty<OfflineTransferOperationDiagnosticResponse>();
    }

    /// <summary>
    /// One installed component with its recorded hashes, file counts and probe result, all as
    /// reported by the service.
    /// </summary>
    public sealed class InstalledComponentDiagnostic
    {
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string ComponentType { get; set; } = string.Empty;
        public string TierId { get; set; } = string.Empty;
        public string Architecture { get; set; } = string.Empty;
        public string ReceiptSha256 { get; set; } = string.Empty;
        public string ArchiveSha256 { get; set; } = string.Empty;
        public string ComponentContractSha256 { get; set; } = string.Empty;
        public int FileCount { get; set; }
        public int ExecutableFileCount { get; set; }
        public long PayloadBytes { get; set; }
        public int DependencyCount { get; set; }
        public string ProbeResultCode { get; set; } = string.Empty;
        public System.DateTimeOffset InstalledUtc { get; set; }
    }

    /// <summary>
    /// Read by ComponentLibraryClient.ReadProblemCodeAsync to pull the code out of a failed reply.
    /// </summary>
    internal sealed class ComponentProblemResponse
    {
        public string Code { get; set; } = string.Empty;
    }
}
