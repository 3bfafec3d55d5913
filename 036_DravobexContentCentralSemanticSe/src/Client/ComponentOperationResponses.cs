namespace Dravobex.ContentCentral.SemanticSearch.Client
{
    /// <summary>
    /// One catalog entry as the component service lists it, installed or available.
    /// </summary>
    public sealed class ComponentSummary
    {
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string ComponentType { get; set; } = string.Empty;
        public string TierId { get; set; } = string.Empty;
        public string Architecture { get; set; } = string.Empty;
        public bool Installed { get; set; }
        public long PayloadBytes { get; set; }
    }

    /// <summary>
    /// An install operation as returned by the install, pause, resume and cancel calls.
    /// </summary>
    public sealed class ComponentOperationResponse
    {
        public System.Guid OperationId { get; set; }
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public long BytesCompleted { get; set; }
        public long TotalBytes { get; set; }
        public string ErrorCode { get; set; } = string.Empty;
        public System.DateTimeOffset CreatedUtc { get; set; }
        public System.DateTimeOffset UpdatedUtc { get; set; }
    }

    /// <summary>
    /// An offline media import or export; ComponentId and Version are empty for an import.
    /// </summary>
    public sealed class OfflineTransferOperationResponse
    {
        public System.Guid OperationId { get; set; }
        public string MediaId { get; set; } = string.Empty;
        public string Direction { get; set; } = string.Empty;
        public string ComponentId { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public long BytesCompleted { get; set; }
        public long TotalBytes { get; set; }
        public string ErrorCode { get; set; } = string.Empty;
        public System.DateTimeOffset CreatedUtc { get; set; }
        public System.DateTimeOffset UpdatedUtc { get; set; }
    }

    /// <summary>
    /// The diagnostics view of an offline transfer, with the rate, estimate, attempt and revision
    /// that ComponentOperationDiagnosticResponse carries for installs.
    /// </summary>
    public sealed class OfflineTransferOperationDiagnosticResponse
    {
        public System.Guid OperationId { get; set; }
        public string MediaId { get; set; } = string.Empty;
        public string Direction { get; set; } = string.Empty;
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
}
