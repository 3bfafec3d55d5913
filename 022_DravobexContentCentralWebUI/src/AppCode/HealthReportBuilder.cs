using System;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Builds the admin Health tab payload. This class is serializer-agnostic;
    /// it just assembles a JSON-able object graph from the cached startup
    /// validation report, the executing version and the database schema version.
    /// </summary>
    public static class HealthReportBuilder
    {
        /// <summary>
        /// Single source of the health DTO.  Reads the per-process
        /// <see cref="StartupValidator.GetCachedOrRun"/> memo;
        /// <paramref name="maxAgeSeconds"/> bounds its TTL.
        /// </summary>
        public static object Build(int maxAgeSeconds = 60)
        {
            // The report comes from the shared memo, so several calls within maxAgeSeconds see the
            // same timestamp and results instead of rerunning every check.
            StartupValidator.ValidationReport report
                = StartupValidator.GetCachedOrRun(maxAgeSeconds);

            DB db = new DB();
            int? build = null;
            // A failed schema read leaves dbSchemaVersion null so the Health tab still renders;
            // the rest of the payload does not depend on it.
            try { build = DBDAL.ReadDBSchemaVersion(DB.EsDefaultConnectionString); }
            catch { /* non-fatal — read error → null */ }

            // Status enums are lowercased with the invariant culture so the output does not change
            // with the server locale.
            return new
            {
                overallStatus   = report.OverallStatus.ToString().ToLowerInvariant(),
                versionAtLastRun = TheSystem.GetVersion(4),
                versionAtLastStartup = db.SchemaVersion,
                dbSchemaVersion = build,
                checkedAtUtc    = report.TimestampUtc,
                durationMs      = report.DurationMs,
                results         = report.Results.Select(r => new
                {
                    code        = r.Code,
                    name        = r.Name,
                    status      = r.Status.ToString().ToLowerInvariant(),
                    detail      = Diagnostics.SecretScrubber.Scrub(r.Detail),
                    remediation = Diagnostics.SecretScrubber.Scrub(r.Remediation),
                    durationMs  = r.DurationMs,
                }).ToArray(),
            };
        }

    }
}
