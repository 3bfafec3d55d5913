/*
 * Tests run install registration, licence sync and the heartbeat against a local HTTP server that
 * refuses every call, with in-memory fakes for the stored licence snapshot and the queue of
 * registration rows. Registration reports resets through a callback and checks for an existing
 * registration through a delegate, so each test records resets in a list and fixes that answer.
 * The tests check which refusals reset an install, when a queued row is marked synced, how 401
 * bodies change the stored licence status, and that no heartbeat goes out without a token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.HealthService.Licensing;
using Dravobex.ContentCentral.HealthService.Monitoring;
using Dravobex.ContentCentral.HealthService.Telemetry;
using EntitySpaces.Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dravobex.ContentCentral.HealthService.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// Keeps the snapshot in a public field so a test can seed it before a run and read back
        /// what LicenseSync wrote.
        /// </summary>
        private sealed class MemoryLicenseState : ILocalLicenseStateWriter
        {
            public LicenseStateSnapshot Stored;
            public LicenseStateSnapshot Read() { return Stored; }
            public void Write(LicenseStateSnapshot snapshot) { Stored = snapshot; }
        }

        /// <summary>
        /// Holds at most one row: LoadOldestUnsynced returns Queued until MarkSynced clears it, and
        /// each mark is logged as "id:installId", so an empty install id shows as "7:".
        /// EnsureRegistrationRow throws on every call.
        /// </summary>
        private sealed class RegistrationRows : IInstallRegistrationDataSource
        {
            public InstallRegistrationRow Queued;
            public readonly List<string> Marked = new List<string>();
            public InstallRegistrationRow LoadOldestUnsynced() { return Queued; }
            public void MarkSynced(int id, DateTime syncedAtUtc, string installId) { Marked.Add(id + ":" + installId); Queued = null; }
            public void EnsureRegistrationRow(string installId, DateTime syncedAtUtc) { throw new InvalidOperationException("No entitlement was issued."); }
        }

        /// <summary>
        /// Every registration here uses the same device, product, version and host values against
        /// the refusing server; resetToFresh appends each reset reason to the given list, and
        /// hasRegistration returns the fixed flag.
        /// </summary>
        private static InstallRegistration NewRegistration(
            RefusingLicensingServer server,
            RegistrationRows rows,
            MemoryLicenseState state,
            List<string> resets,
            bool hasRegistration)
        {
            return new InstallRegistration(
                rows, new HttpClient(), server.BaseUrl, "device-1", "content-central", "2.5.0.0", "host-1",
                new LicenseSync(state), resetToFresh: resets.Add, hasRegistration: () => hasRegistration);
        }

        [Fact]
        public async Task RefusedActivationPollResetsOnlyAnInstallThatWasRegistered()
        {
            using (var server = new RefusingLicensingServer())
            {
                var state = new MemoryLicenseState();
                var neverRegistered = new List<string>();
                var forgotten = new List<string>();

                // Both runs share one state object and each gets its own empty row queue; only the
                // flag saying whether a registration exists differs between them.
                await NewRegistration(server, new RegistrationRows(), state, neverRegistered, false).RunAsync(CancellationToken.None);
                await NewRegistration(server, new RegistrationRows(), state, forgotten, true).RunAsync(CancellationToken.None);

                // The server answers 404 not_registered both times, yet only the install that
                // reported a registration was reset, with reason "install_forgotten".
                Assert.Empty(neverRegistered);
                Assert.Equal(new[] { "install_forgotten" }, forgotten);
                var polls = server.Requests;
                // One request per run, so the refusal did not trigger a second call within either
                // run.
                Assert.Equal(2, polls.Count);
                Assert.Equal("/api/install/register", polls[0].Key);
                var poll = JObject.Parse(polls[0].Value);
                Assert.Equal("device-1", (string)poll["device_id"]);
                Assert.Equal("content-central", (string)poll["product_id"]);
                // With no queued row the poll body has no company_name, and the refusal never
                // wrote a snapshot, so Stored stays null.
                Assert.Null(poll["company_name"]);
                Assert.Null(state.Stored);
            }
        }

        [Fact]
        public async Task RefusedRegistrationRowIsMarkedSynchronizedAndNoPollFollowsWhileLicenceIsSettled()
        {
            using (var server = new RefusingLicensingServer())
            {
                // Row 7 carries company details, and the stored licence status is already
                // Suspended before either run.
                var rows = new RegistrationRows { Queued = new InstallRegistrationRow { Id = 7, CompanyName = "Acme", ContactEmail = "it@acme.test" } };
                var state = new MemoryLicenseState { Stored = new LicenseStateSnapshot.Builder { LicenseStatus = LicenseStatus.Suspended }.Build() };
                var registration = NewRegistration(server, rows, state, new List<string>(), true);

                // The first run sends row 7, and its 404 still marks the row synced with an empty
                // install id; the second run finds no row, and with the status Suspended it sends
                // no poll.
                await registration.RunAsync(CancellationToken.None);
                await registration.RunAsync(CancellationToken.None);

                Assert.Equal(new[] { "7:" }, rows.Marked);
                var requests = server.Requests;
                Assert.Single(requests);
                Assert.Equal("Acme", (string)JObject.Parse(requests[0].Value)["company_name"]);
                Assert.Equal(LicenseStatus.Suspended, state.Stored.LicenseStatus);
            }
        }

        [Fact]
        public void RefusalsAndTrialExpiryAreRecordedInTheLocalLicenceState()
        {
            // The trial started exactly seven days before the fixed clock.
            var now = new DateTime(2025, 1, 10, 0, 0, 0, DateTimeKind.Utc);
            var state = new MemoryLicenseState
            {
                Stored = new LicenseStateSnapshot.Builder { LicenseStatus = LicenseStatus.TrialActive, TrialStartedUtc = now.AddDays(-7) }.Build()
            };
            // The clock lambda captures the local variable now, so reassigning it below moves
            // LicenseSync's time without building a new instance.
            var sync = new LicenseSync(state, () => now);

            // A transient refusal only records the failure; the trial is still inside its 7 days.
            sync.HandleTokenResponse(401, JObject.Parse("{\"error\":\"unauthorized\"}"), null);
            Assert.Equal(LicenseStatus.TrialActive, sync.EvaluateTrial().LicenseStatus);
            Assert.Equal("unauthorized", state.Stored.LastPhoneHomeFailureCode);
            Assert.Equal(now, state.Stored.LastPhoneHomeFailureUtc);

            // One minute past seven days the trial reads as expired, so the exact seven-day point
            // still counted as active.
            now = now.AddMinutes(1);
            Assert.Equal(LicenseStatus.TrialExpired, sync.EvaluateTrial().LicenseStatus);

            // A refused entitlement is a licence verdict.
            sync.HandleTokenResponse(401, JObject.Parse("{\"code\":\"invalid_entitlement\"}"), null);
            // Only the invalid_entitlement code changed the stored status; the earlier
            // unauthorized error left it as the trial status.
            Assert.Equal(LicenseStatus.Invalid, state.Stored.LicenseStatus);
        }

        [Fact]
        public async Task NoHeartbeatIsSentWithoutALicenceToken()
        {
            using (var server = new RefusingLicensingServer())
            {
                // The phone-home URL is read from a process-wide environment variable pointed at
                // the refusing server, so any heartbeat would appear in server.Requests.
                Environment.SetEnvironmentVariable(PhoneHomeUrlResolver.EnvVarName, server.BaseUrl);
                // The service's runtime init points EntitySpaces at SQL Server; nothing listens on this port.
                if (esConfigSettings.DefaultConnection == null)
                {
                    // A connection is added only when none is configured, so an existing default
                    // connection is never replaced.
                    esConfigSettings.ConnectionInfo.Connections.Add(new esConnectionElement
                    {
                        Name = "HealthServiceTests",
                        ConnectionString = "Data Source=127.0.0.1,9;Initial Catalog=ContentCentral;User ID=cc;Connect Timeout=1",
                        Provider = "EntitySpaces.SqlClientProvider",
                        ProviderClass = "DataProvider"
                    });
                }
                try
                {
                    using (var licenseManager = new EtLicenseManager())
                    using (var heartbeat = new HeartbeatService(licenseManager, new ServiceHealthMonitor(), new DatabaseQueueMonitor(), new SystemMetricsMonitor()))
                    {
                        // With no valid token, SendHeartbeatIfDueAsync returns false and the
                        // server records nothing.
                        Assert.False(licenseManager.HasValidToken());
                        Assert.False(await heartbeat.SendHeartbeatIfDueAsync(CancellationToken.None));
                    }
                    Assert.Empty(server.Requests);
                }
                finally
                {
                    // The variable is process-wide, so it is cleared even when an assertion fails,
                    // keeping it out of other tests in the same process.
                    Environment.SetEnvironmentVariable(PhoneHomeUrlResolver.EnvVarName, null);
                }
            }
        }
    }
}
