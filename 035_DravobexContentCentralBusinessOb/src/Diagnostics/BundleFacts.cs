using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// One version reading from a source (application, registry, uninstall entry, service file).
    /// Only comparable readings count when the product versions are checked for agreement.
    /// </summary>
    public sealed class VersionFact
    {
        public string Source { get; set; }
        public string Version { get; set; }
        public bool Comparable { get; set; }
    }

    /// <summary>
    /// Depth and oldest entry of one of the application's queue tables.
    /// </summary>
    public sealed class QueueFact
    {
        public string Name { get; set; }
        public int Depth { get; set; }
        public DateTime? OldestUtc { get; set; }
        /// <summary>
        /// Off for work lists where a backlog is normal operation.
        /// </summary>
        public bool StalledRuleApplies { get; set; }
    }

    /// <summary>
    /// Index path state and pending indexing backlog of one catalog.
    /// </summary>
    public sealed class CatalogIndexFact
    {
        public string Name { get; set; }
        public bool IndexPathConfigured { get; set; }
        public bool IndexPathAccessible { get; set; }
        public int BacklogCount { get; set; }
        public DateTime? OldestPendingUtc { get; set; }
    }

    /// <summary>
    /// One start-up check result; Status is "ok", "warn" or "fail".
    /// </summary>
    public sealed class HealthCheckFact
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string Detail { get; set; }
    }

    /// <summary>
    /// A recurring diagnostic log message (its shape) and how often it was seen.
    /// </summary>
    public sealed class ErrorShapeFact
    {
        public string Shape { get; set; }
        public int Count { get; set; }
        public string Severity { get; set; }
    }

    /// <summary>
    /// Everything the findings rules look at. A fact the collectors could not read stays null
    /// (or empty), and the rules that need it stay silent.
    /// </summary>
    public sealed class BundleFindingsInput
    {
        public DateTime NowUtc { get; set; }
        public List<HealthCheckFact> HealthChecks { get; private set; }
        public DateTime? PhoneHomeLastSuccessUtc { get; set; }
        public List<VersionFact> Versions { get; private set; }
        public List<QueueFact> Queues { get; private set; }
        public List<CatalogIndexFact> Catalogs { get; private set; }
        public Dictionary<string, int> DtsErrorCounts { get; private set; }
        public int EmptyFullTextCount { get; set; }
        public bool EmptyFullTextCountCapped { get; set; }
        public bool? AutoShrinkOn { get; set; }
        public bool? AnyPercentGrowthDataFile { get; set; }
        public string SqlEdition { get; set; }
        public string SqlProductVersion { get; set; }
        public double? DbSizeGb { get; set; }
        public List<ErrorShapeFact> TopErrorShapes { get; private set; }

        public BundleFindingsInput()
        {
            HealthChecks = new List<HealthCheckFact>();
            Versions = new List<VersionFact>();
            Queues = new List<QueueFact>();
            Catalogs = new List<CatalogIndexFact>();
            DtsErrorCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            TopErrorShapes = new List<ErrorShapeFact>();
        }
    }

    /// <summary>
    /// A plain-language finding: Severity is "fail" (critical) or "warn"; Section names the bundle
    /// section holding the detail.
    /// </summary>
    public sealed class BundleFinding
    {
        public string RuleId { get; set; }
        public string Severity { get; set; }
        public string Section { get; set; }
        public string Summary { get; set; }
    }
}
