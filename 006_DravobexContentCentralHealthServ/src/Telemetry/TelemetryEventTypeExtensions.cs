/*
 * Maps each TelemetryEventType value to its snake_case string for the wire, and throws for any
 * value without a mapping.
 */
namespace Dravobex.ContentCentral.HealthService.Telemetry
{
    /// <summary>
    /// Wire-value serialisation for <see cref="TelemetryEventType"/>.
    /// </summary>
    public static class TelemetryEventTypeExtensions
    {
        public static string ToWireValue(this TelemetryEventType t)
        {
            switch (t)
            {
                case TelemetryEventType.ServiceUp: return "service_up";
                case TelemetryEventType.ServiceDown: return "service_down";
                case TelemetryEventType.Error: return "error";
                // Any other value, such as a newly added member or a cast integer outside the
                // enum, throws instead of sending an unmapped string.
                default: throw new System.ArgumentOutOfRangeException(nameof(t), t, "Unsupported TelemetryEventType.");
            }
        }
    }
}
