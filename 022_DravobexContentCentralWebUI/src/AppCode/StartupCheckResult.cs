namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Result snapshot for one startup check.
    /// </summary>
    public sealed class StartupCheckResult
    {
        /// <summary>Check identifier.</summary>
        public string Code { get; set; }

        /// <summary>Display label.</summary>
        public string Name { get; set; }

        /// <summary>
        /// Outcome of the check; its values are defined by StartupCheckStatus.
        /// </summary>
        public StartupCheckStatus Status { get; set; }

        /// <summary>What was found.</summary>
        public string Detail { get; set; }

        /// <summary>How to fix it.</summary>
        public string Remediation { get; set; }

        /// <summary>Milliseconds the check took.</summary>
        public long DurationMs { get; set; }
    }
}
