using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.HealthService.Monitoring;
using Xunit;

namespace Dravobex.ContentCentral.HealthService.Tests
{
    public class DiagnosticsSwitchTests
    {
        [Fact]
        public async Task SwitchThatCannotReachTheServiceLogsTheFailureTypeAndStopsOnCancel()
        {
            // Mono has no service control manager: the switch fails on every tick, and the failure
            // must neither end the loop nor be logged with its message text.
            var logged = new List<string>();
            using (var cts = new CancellationTokenSource())
            {
                var loop = DiagnosticsServiceSettings.RunAsync(cts.Token, message => { lock (logged) logged.Add(message); });
                await Task.Delay(500);
                Assert.False(loop.IsCompleted);
                cts.Cancel();
                await loop;
            }

            var entry = Assert.Single(logged);
            Assert.Equal("Diagnostic service setting could not be applied; type System.NotImplementedException.", entry);
        }
    }
}
