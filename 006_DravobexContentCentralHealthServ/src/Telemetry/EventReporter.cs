using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.HealthService.Licensing;
using Dravobex.ContentCentral.HealthService.Monitoring;

namespace Dravobex.ContentCentral.HealthService.Telemetry
{
    /// <summary>
    /// POSTs telemetry events (service_up, service_down, error) to the cloud under the licence
    /// token. Only sanitized wire values are sent; the message text stays in the local event log.
    /// </summary>
    public class EventReporter : IDisposable
    {
        private readonly EtLicenseManager _licenseManager;
        private readonly HttpClient _httpClient;
        private readonly string _baseUrl;

        public EventReporter(EtLicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
            _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            _baseUrl = PhoneHomeUrlResolver.GetBaseUrl();
        }

        /// <summary>
        /// Sends one event. Without a valid licence token (first start, or still pending
        /// activation) nothing is sent. A non-2xx answer throws, so the caller can retry.
        /// </summary>
        public async Task SendAsync(
            TelemetryEventType type,
            string component,
            string severity,
            string message,
            Dictionary<string, object> details,
            CancellationToken token)
        {
            if (!_licenseManager.HasValidToken()) return;

            var tokenValue = await _licenseManager.GetValidTokenAsync(token);

            var telemetryEvent = new TelemetryEvent
            {
                deviceId = _licenseManager.GetDeviceId(),
                ts = DateTime.UtcNow.ToString("o"),
                type = type.ToWireValue(),
                component = PhoneHomeTelemetrySanitizer.CanonicalizeComponent(component),
                severity = PhoneHomeTelemetrySanitizer.NormalizeEventSeverity(severity),
                details = details
            };

            var request = new HttpRequestMessage(HttpMethod.Post, $"{_baseUrl}/api/telemetry/events")
            {
                Content = new StringContent(JsonConvert.SerializeObject(telemetryEvent), System.Text.Encoding.UTF8, "application/json")
            };
            request.Headers.Add("Authorization", $"Bearer {tokenValue}");

            var response = await _httpClient.SendAsync(request, token);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException(
                    "Telemetry event failed with HTTP status " + ((int)response.StatusCode) + ".");

            LogInfo("Telemetry event " + telemetryEvent.type + " sent: " + message);
        }

        /// <summary>
        /// Reports a service that went down (service_down) or degraded (error).
        /// </summary>
        public Task ReportServiceChangeAsync(ServiceStatusChange change, CancellationToken token)
        {
            bool down = change.CurrentStatus == "down";
            return SendAsync(
                down ? TelemetryEventType.ServiceDown : TelemetryEventType.Error,
                change.ServiceName,
                down ? "high" : "medium",
                change.ServiceName + " changed from " + change.PreviousStatus + " to " + change.CurrentStatus,
                new Dictionary<string, object>
                {
                    { "service", PhoneHomeTelemetrySanitizer.CanonicalizeComponent(change.ServiceName) },
                    { "previousStatus", PhoneHomeTelemetrySanitizer.NormalizeServiceStatus(change.PreviousStatus) },
                    { "currentStatus", PhoneHomeTelemetrySanitizer.NormalizeServiceStatus(change.CurrentStatus) }
                },
                token);
        }

        /// <summary>
        /// Cancels any in-flight event request, so a slow endpoint cannot hold up the stop.
        /// </summary>
        public void CancelPending()
        {
            try { _httpClient.CancelPendingRequests(); } catch { }
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }

        private void LogInfo(string message)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(
                    "AdmCCHealthSvc",
                    message,
                    System.Diagnostics.EventLogEntryType.Information);
            }
            catch { }
        }
    }
}
