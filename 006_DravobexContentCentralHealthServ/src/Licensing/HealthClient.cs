/*
 * Plain data types for the licensing and health-reporting exchange. TokenResponse and
 * VerifyResponse are read from JSON by Newtonsoft.Json, and each has private write-only alias
 * properties so that several spellings of the same field end up in one public property. The
 * remaining classes have no JsonProperty attributes, so their property names are used as the JSON
 * names as written. HeartbeatData nests the service, queue, system, database, activity, drive,
 * server and configuration types into one object. The file holds no logic beyond the alias
 * setters.
 */
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>
    /// Result of a token request. A field missing from the JSON keeps its default: null for
    /// strings, 0 for expires_in and false for maintenance_ok.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string access_token { get; set; }

        [JsonProperty("expires_in")]
        public int expires_in { get; set; }

        [JsonProperty("licenseId")]
        public string licenseId { get; set; }

        [JsonProperty("productId")]
        public string productId { get; set; }

        [JsonProperty("maintenance_ok")]
        public bool maintenance_ok { get; set; }

        [JsonProperty("maintenance_end")]
        public string maintenance_end { get; set; }

        /// <summary>
        /// Newtonsoft fills an object-typed value with a primitive (long, double, string, bool) or
        /// with a JObject or JArray for nested JSON, not with a nested Dictionary.
        /// </summary>
        [JsonProperty("features")]
        public Dictionary<string, object> features { get; set; }

        [JsonProperty("entitlement")]
        public string entitlement { get; set; }

        /// <summary>
        /// Newtonsoft reads this private member because it carries JsonProperty, and skips it when
        /// writing because it has no getter. If a payload has both "license_id" and "licenseId",
        /// whichever appears later in the JSON decides licenseId.
        /// </summary>
        [JsonProperty("license_id")]
        private string license_id_alias { set { licenseId = value; } }

        [JsonProperty("license")]
        private string license_alias { set { licenseId = value; } }

        [JsonProperty("product_id")]
        private string product_id_alias { set { productId = value; } }

        [JsonProperty("product")]
        private string product_alias { set { productId = value; } }

        /// <summary>
        /// A payload with "expires_in": 3600 followed by "expiresIn": 60 leaves expires_in at 60,
        /// because the alias is applied last.
        /// </summary>
        [JsonProperty("expiresIn")]
        private int expiresIn_alias { set { expires_in = value; } }

        [JsonProperty("maintenanceOk")]
        private bool maintenanceOk_alias { set { maintenance_ok = value; } }

        [JsonProperty("maintenanceEnd")]
        private string maintenanceEnd_alias { set { maintenance_end = value; } }
    }

    /// <summary>
    /// Verification result. It uses the same alias scheme as TokenResponse, but only for the two
    /// maintenance fields.
    /// </summary>
    public class VerifyResponse
    {
        [JsonProperty("valid")]
        public bool valid { get; set; }

        [JsonProperty("maintenance_ok")]
        public bool maintenance_ok { get; set; }

        [JsonProperty("maintenance_end")]
        public string maintenance_end { get; set; }

        [JsonProperty("features")]
        public Dictionary<string, object> features { get; set; }

        /// <summary>
        /// A false here overwrites a true set earlier by "maintenance_ok", because the last key in
        /// the JSON wins.
        /// </summary>
        [JsonProperty("maintenanceOk")]
        private bool maintenanceOk_alias { set { maintenance_ok = value; } }

        [JsonProperty("maintenanceEnd")]
        private string maintenanceEnd_alias { set { maintenance_end = value; } }
    }

    public class ServiceStatus
    {
        public string name { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Nullable, so an unknown uptime can stay null instead of reading as 0 seconds.
        /// </summary>
        public int? uptimeSec { get; set; }
        public string startupType { get; set; }
        public string serviceAccount { get; set; }
    }

    public class QueueStatus
    {
        public string name { get; set; }
        public int depth { get; set; }
    }

    public class ActivityData
    {
        public int totalUsers { get; set; }
        public int enabledUsers { get; set; }
        public string lastUserActivity { get; set; }
        public string lastDocumentActivity { get; set; }
        public int totalDocuments { get; set; }
    }

    /// <summary>
    /// The GB and percent values are stored as given. Nothing here checks that usedGB plus freeGB
    /// equals totalGB.
    /// </summary>
    public class DriveData
    {
        public string name { get; set; }
        public double totalGB { get; set; }
        public double freeGB { get; set; }
        public double usedGB { get; set; }
        public double usedPercent { get; set; }
    }

    public class ServerInfo
    {
        public string hostname { get; set; }
        public string cpuModel { get; set; }
        public int cpuCores { get; set; }
        public int logicalProcessors { get; set; }
        public double totalMemoryGB { get; set; }
        public string manufacturer { get; set; }
        public string model { get; set; }
        public string osVersion { get; set; }
        public string osArchitecture { get; set; }
        /// <summary>
        /// Nullable for the same reason as uptimeSec: a missing value is not the same as 0 days.
        /// </summary>
        public double? uptimeDays { get; set; }
    }

    public class ConfigSummary
    {
        public int catalogCount { get; set; }
        public int captureJobCount { get; set; }
        public int externalDataSourceCount { get; set; }
    }

    /// <summary>
    /// Each percentage is nullable, so a metric that could not be measured stays null.
    /// </summary>
    public class SystemMetrics
    {
        public double? cpuPct { get; set; }
        public double? memPct { get; set; }
        public double? diskPct { get; set; }
    }

    /// <summary>
    /// Top-level heartbeat payload. Any nested list or object that is left unset stays null instead
    /// of empty.
    /// </summary>
    public class HeartbeatData
    {
        public string deviceId { get; set; }
        public string appVersion { get; set; }
        public string ts { get; set; }

        public List<ServiceStatus> services { get; set; }

        public List<QueueStatus> queues { get; set; }

        public SystemMetrics system { get; set; }

        public DatabaseStats database { get; set; }

        public ActivityData activity { get; set; }

        public List<DriveData> drives { get; set; }

        public ServerInfo serverInfo { get; set; }

        public ConfigSummary configSummary { get; set; }
    }

    /// <summary>
    /// The error lists hold application-log entries and event-log entries as separate types, since
    /// their fields differ.
    /// </summary>
    public class DatabaseStats
    {
        public string instanceName { get; set; }
        public string databaseName { get; set; }
        public string lastCollectionDate { get; set; }
        public string collectionStatus { get; set; }
        public List<IndexFragmentation> topFragmentedIndexes { get; set; }
        public string sqlVersion { get; set; }
        public int? compatibilityLevel { get; set; }
        public List<AppLogError> recentAppErrors { get; set; }
        public List<EventLogError> recentEventErrors { get; set; }
    }

    public class IndexFragmentation
    {
        public string indexName { get; set; }
        public string tableName { get; set; }
        public double fragmentationPct { get; set; }
        public long pageCount { get; set; }
    }

    public class AppLogError
    {
        public string ts { get; set; }
        public string severity { get; set; }
        public string message { get; set; }
        public string source { get; set; }
        public string stackTrace { get; set; }
    }

    public class EventLogError
    {
        public string ts { get; set; }
        public string level { get; set; }
        public int eventId { get; set; }
        public string source { get; set; }
        public string message { get; set; }
        public string logName { get; set; }
    }

    /// <summary>
    /// Single telemetry event. details is an open map, so its values follow the same Newtonsoft
    /// typing rules as the features field.
    /// </summary>
    public class TelemetryEvent
    {
        public string deviceId { get; set; }
        public string ts { get; set; }
        public string type { get; set; }
        public string component { get; set; }
        public string severity { get; set; }
        public Dictionary<string, object> details { get; set; }
    }

    /// <summary>
    /// Error body with three strings. Any field missing from the JSON stays null.
    /// </summary>
    public class ErrorResponse
    {
        public string error { get; set; }
        public string message { get; set; }
        public string code { get; set; }
    }
}
