/*
 * Tests ServiceHealthMonitor's status query for the core services, its comparison of two polls to
 * find status changes, and the policy that turns smart-search service statuses into "ignored"
 * unless that feature is on. The comparison takes plain lists of name/status pairs, so those tests
 * build them directly.
 */
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.HealthService.Licensing;
using Dravobex.ContentCentral.HealthService.Monitoring;
using Xunit;

namespace Dravobex.ContentCentral.HealthService.Tests
{
    public class ServiceMonitoringTests
    {
        /// <summary>
        /// Sets only name and status; uptime and other fields keep their defaults.
        /// </summary>
        private static ServiceStatus Status(string name, string status)
        {
            return new ServiceStatus { name = name, status = status };
        }

        [Fact]
        public void CoreServicesThatCannotBeQueriedAreReportedDownAndOptionalOnesLeftOut()
        {
            // Here no Content Central service is installed (and Mono has no service control manager).
            var statuses = new ServiceHealthMonitor().GetServiceStatuses();

            // Assert.Equal compares the sequences element by element, so exactly these four core
            // services must come back, in this order, with no optional ones added.
            Assert.Equal(
                new[] { "AdmCCWorkflowSvc", "AdmCCCaptureSvc", "AdmCCCatalogSvc", "AdmCCIntegrationSvc" },
                statuses.Select(s => s.name));
            Assert.All(statuses, s => Assert.Equal("down", s.status));
            Assert.All(statuses, s => Assert.Equal(0, s.uptimeSec));
        }

        [Fact]
        public void OnlyStatusChangesOfKnownNonIgnoredServicesAreDetected()
        {
            var monitor = new ServiceHealthMonitor();
            var current = new List<ServiceStatus>
            {
                Status("AdmCCWorkflowSvc", "down"),
                Status("AdmCCCaptureSvc", "ok"),
                Status("AdmCCCatalogSvc", "ignored"),
                Status("AdmCCIntegrationSvc", "degraded")
            };

            // The first poll has no baseline.
            Assert.Empty(monitor.DetectChanges(null, current));
            // An empty previous list counts as no baseline, the same as null.
            Assert.Empty(monitor.DetectChanges(new List<ServiceStatus>(), current));

            // Trace: Workflow ok→down is the only change reported; Capture stays ok; Catalog
            // down→ignored is skipped because ignored services do not count; Integration has no
            // previous entry, so it is not reported.
            var previous = new List<ServiceStatus>
            {
                Status("AdmCCWorkflowSvc", "ok"),
                Status("AdmCCCaptureSvc", "ok"),
                Status("AdmCCCatalogSvc", "down")
            };
            var change = Assert.Single(monitor.DetectChanges(previous, current));
            Assert.Equal("AdmCCWorkflowSvc", change.ServiceName);
            Assert.Equal("ok", change.PreviousStatus);
            Assert.Equal("down", change.CurrentStatus);
        }

        [Fact]
        public void SmartSearchServicesCountOnlyWhenSmartSearchIsEnabled()
        {
            // A null or false flag turns any smart-search status into ignored; with true the
            // status passes through, except that a down component service becomes ignored while
            // degraded stays. Other service names pass through even with null.
            Assert.Equal("ignored", ServiceHealthMonitor.ApplySmartSearchServicePolicy("DravobexCCSemantic", "down", null));
            Assert.Equal("ignored", ServiceHealthMonitor.ApplySmartSearchServicePolicy("DravobexCCSemanticPostgres", "ok", false));
            Assert.Equal("down", ServiceHealthMonitor.ApplySmartSearchServicePolicy("DravobexCCSemanticPostgres", "down", true));
            // The component service may be stopped on purpose.
            Assert.Equal("ignored", ServiceHealthMonitor.ApplySmartSearchServicePolicy("DravobexCCComponentSvc", "down", true));
            Assert.Equal("degraded", ServiceHealthMonitor.ApplySmartSearchServicePolicy("DravobexCCComponentSvc", "degraded", true));
            Assert.Equal("down", ServiceHealthMonitor.ApplySmartSearchServicePolicy("AdmCCWorkflowSvc", "down", null));
        }
    }
}
