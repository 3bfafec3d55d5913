/*
 * Enumerates the three telemetry event kinds: service up, service down, error.
 */
using System.Net.Http;

namespace Dravobex.ContentCentral.HealthService.Telemetry {
    public enum TelemetryEventType {
        ServiceUp,
        ServiceDown,
        Error
    }

}
