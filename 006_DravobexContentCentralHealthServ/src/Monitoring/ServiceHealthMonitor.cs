/*
 * Builds a status list for a fixed set of Windows services by combining each service's
 * ServiceController state, one batched WMI query for start mode and account, and database-backed
 * settings for ignored services, diagnostics and semantic search. GetServiceStatuses reads all
 * settings and the WMI details first, then walks the definitions in order; optional services are
 * skipped when WMI did not find them. Uptime comes from the service process creation time read
 * through WMI, with a per-instance dictionary of first-seen times as a fallback. DetectChanges
 * compares two such lists by service name, and failures are written to the Windows Event Log
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using Dravobex.ContentCentral.HealthService.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EventLog = System.Diagnostics.EventLog;

namespace Dravobex.ContentCentral.HealthService.Monitoring
{
	/// <summary>
	/// Monitors the health status of Content Central Windows services
	/// </summary>
	public class ServiceHealthMonitor
	{
		/// <summary>
		/// Pairs a service name with whether it may be absent; optional services missing from the
		/// WMI result are left out of the report, and optional services that are present pass
		/// through ApplySmartSearchServicePolicy.
		/// </summary>
		private sealed class MonitoredServiceDefinition
		{
			public MonitoredServiceDefinition(string name, bool optional = false)
			{
				Name = name;
				Optional = optional;
			}
			public string Name { get; private set; }
			public bool Optional { get; private set; }
		}

		private readonly List<MonitoredServiceDefinition> _servicesToMonitor;
		private const string SemanticServiceName = "DravobexCCSemantic";
		private const string SemanticPostgreSqlServiceName = "DravobexCCSemanticPostgres";
		private const string ComponentServiceName = "DravobexCCComponentSvc";

		/// <summary>
		/// Fallback start time per service, used only when the process creation time cannot be
		/// read; CalculateUptime fills it and GetServiceStatus removes the entry whenever the
		/// service is seen down, so a restart counts from zero.
		/// </summary>
		private readonly Dictionary<string , DateTime> _serviceStartTimes;

		public ServiceHealthMonitor()
		{
			// Initialize the list of services to monitor. Existing stable services remain
			// mandatory for backwards compatibility; Smart Search services are optional.
			_servicesToMonitor = new List<MonitoredServiceDefinition>
			{
				new MonitoredServiceDefinition("AdmCCWorkflowSvc"),
				new MonitoredServiceDefinition("AdmCCCaptureSvc"),
				new MonitoredServiceDefinition("AdmCCCatalogSvc"),
				new MonitoredServiceDefinition("AdmCCIntegrationSvc"),
				new MonitoredServiceDefinition("AdmCCDiagnosticsSvc", true),
				new MonitoredServiceDefinition(SemanticServiceName, true),
				new MonitoredServiceDefinition(SemanticPostgreSqlServiceName, true),
				new MonitoredServiceDefinition(ComponentServiceName, true)
			};

			_serviceStartTimes = new Dictionary<string , DateTime>();
		}

		/// <summary>
		/// Gets the current status of all monitored services
		/// </summary>
		/// <returns>List of service status DTOs</returns>
		public List<ServiceStatus> GetServiceStatuses()
		{
			var statusList = new List<ServiceStatus>();
			// On a database failure this is an empty list, so no service is treated as ignored.
			var ignoredServices = GetIgnoredServices();

			// Batch fetch service metadata from WMI in a single query for better performance
			var serviceDetails = GetServiceDetailsFromWmi();
			// Null when the setting cannot be read; ApplySmartSearchServicePolicy treats null like
			// false.
			var smartSearchEnabled = GetSemanticSearchEnabled();
			bool diagnosticsDisabled = false;
			// If the settings read throws, diagnosticsDisabled stays false and the diagnostics
			// service is checked normally.
			try { diagnosticsDisabled = !new DiagnosticsSettings().Enabled; }
			catch (Exception error) { LogError("Failed to read Diagnostic service setting: " + error.GetType().Name); }

			foreach (var definition in _servicesToMonitor)
			{
				var serviceName = definition.Name;
				try
				{
					// When the WMI query failed the dictionary is empty, so every optional service
					// is skipped while mandatory ones are still checked.
					if (definition.Optional && !serviceDetails.ContainsKey(serviceName))
						continue;
					// Check if service is ignored
					if (ignoredServices.Contains(serviceName, StringComparer.OrdinalIgnoreCase) ||
						(diagnosticsDisabled && serviceName == "AdmCCDiagnosticsSvc"))
					{
						// Ignored services skip the ServiceController query entirely and always
						// report zero uptime, but still carry startup type and account when WMI
						// returned them.
						var statusItem = new ServiceStatus
						{
							name = serviceName,
							status = "ignored",
							uptimeSec = 0
						};
						// Add cached details
						if (serviceDetails.TryGetValue(serviceName, out var details))
						{
							statusItem.startupType = details.StartupType;
							statusItem.serviceAccount = details.Account;
						}
						statusList.Add(statusItem);
						continue;
					}
					// Never returns null; it throws when the service cannot be queried, for
					// example when it is not installed, and the catch below then reports the
					// service as down.
					var status = GetServiceStatus(serviceName);
					if (status != null)
					{
						if (definition.Optional)
						{
							// Only the three semantic-related names are changed by the policy; the
							// optional diagnostics service keeps its observed status.
							status.status = ApplySmartSearchServicePolicy(serviceName, status.status, smartSearchEnabled);
							if (status.status == "ignored") status.uptimeSec = 0;
						}
						// Add cached details from batch fetch
						if (serviceDetails.TryGetValue(serviceName, out var details))
						{
							status.startupType = details.StartupType;
							status.serviceAccount = details.Account;
						}
						statusList.Add(status);
					}
				}
				catch (Exception ex)
				{
					// Entries added here carry no startup type or account, even when WMI returned
					// them.
					LogError($"Failed to get status for service {serviceName}: {ex.Message}");
					// Add a down status if there's an error
					statusList.Add(new ServiceStatus
					{
						name = serviceName,
						status = "down",
						uptimeSec = 0
					});
				}
			}
			return statusList;
		}

		/// <summary>
		/// Rewrites the observed status of the semantic, semantic PostgreSQL and component
		/// services; any other name passes through unchanged. When search is not explicitly enabled
		/// (false or null) those three are "ignored", and a down component service is also
		/// "ignored" while search is enabled. Example: ("DravobexCCComponentSvc", "down", true)
		/// gives "ignored", ("DravobexCCSemantic", "down", true) gives "down".
		/// </summary>
		public static string ApplySmartSearchServicePolicy(string serviceName, string observedStatus, bool? semanticSearchEnabled)
		{
			bool optionalSemanticService = string.Equals(serviceName, SemanticServiceName, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(serviceName, SemanticPostgreSqlServiceName, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(serviceName, ComponentServiceName, StringComparison.OrdinalIgnoreCase);
			if (!optionalSemanticService) return observedStatus;
			if (semanticSearchEnabled != true) return "ignored";
			if (string.Equals(serviceName, ComponentServiceName, StringComparison.OrdinalIgnoreCase) && string.Equals(observedStatus, "down", StringComparison.OrdinalIgnoreCase))
				return "ignored";
			return observedStatus;
		}

		private bool? GetSemanticSearchEnabled()
		{
			try { return new SearchSettings().SemanticSearchEnabled; }
			catch (Exception error) {
				LogError("Failed to read Smart Search enabled state from database: " + error.Message);
				return null;
			}
		}

		private List<string> GetIgnoredServices()
		{
			try
			{
				var settings = new HealthMonitorSettings();
				return settings.IgnoredServices;
			}
			catch (Exception ex)
			{
				LogError($"Failed to read ignored services from database: {ex.Message}");
				return new List<string>();
			}
		}

		/// <summary>
		/// Maps Running to "ok" and Paused, StartPending and ContinuePending to "degraded", both
		/// with uptime; every other state, including Stopped, StopPending and PausePending, becomes
		/// "down" with uptime 0. A failed uptime lookup yields 0 through GetValueOrDefault.
		/// </summary>
		private ServiceStatus GetServiceStatus(string serviceName)
		{
			using (var service = new ServiceController(serviceName))
			{
				service.Refresh();
				string status;
				var uptime = (int?)0;
				// Calculate uptime for running/degraded services
				switch (service.Status)
				{
					case ServiceControllerStatus.Running:
						status = "ok";
						uptime = CalculateUptime(serviceName).GetValueOrDefault();
						break;
					case ServiceControllerStatus.Paused:
					case ServiceControllerStatus.StartPending:
					case ServiceControllerStatus.ContinuePending:
						status = "degraded";
						uptime = CalculateUptime(serviceName).GetValueOrDefault();
						break;
					default:
						status = "down";
						// Reset start time if service is down
						if (_serviceStartTimes.ContainsKey(serviceName))
						{
							_serviceStartTimes.Remove(serviceName);
						}
						uptime = 0;
						break;
				}
				return new ServiceStatus
				{
					name = serviceName,
					status = status,
					uptimeSec = uptime
				};
			}
		}

		/// <summary>
		/// Prefers the real process start time and stores it; negative spans from clock differences
		/// are clamped to 0. Without it, the first call records now and reports 0, and later calls
		/// count from that moment. Any exception returns null.
		/// </summary>
		private int? CalculateUptime(string serviceName)
		{
			try
			{
				var processStartTimeUtc = GetServiceProcessStartTimeUtc(serviceName);
				if (processStartTimeUtc.HasValue)
				{
					_serviceStartTimes[serviceName] = processStartTimeUtc.Value;
					var uptime = DateTime.UtcNow - processStartTimeUtc.Value;
					return Math.Max(0, (int)uptime.TotalSeconds);
				}

				if (!_serviceStartTimes.ContainsKey(serviceName))
				{
					_serviceStartTimes[serviceName] = DateTime.UtcNow;
				}

				var fallbackUptime = DateTime.UtcNow - _serviceStartTimes[serviceName];
				return (int)fallbackUptime.TotalSeconds;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Two WMI lookups: the service's ProcessId, then that process's CreationDate. A stopped
		/// service reports ProcessId 0, which returns null; only the first row of each query is
		/// used.
		/// </summary>
		private DateTime? GetServiceProcessStartTimeUtc(string serviceName)
		{
			try
			{
				uint processId = 0;
				using (var searcher = new ManagementObjectSearcher($"SELECT ProcessId FROM Win32_Service WHERE Name = '{serviceName}'"))
				{
					foreach (ManagementObject service in searcher.Get())
					{
						var value = service["ProcessId"];
						if (value == null) break;
						processId = Convert.ToUInt32(value);
						break;
					}
				}

				if (processId == 0) return null;

				using (var searcher = new ManagementObjectSearcher($"SELECT CreationDate FROM Win32_Process WHERE ProcessId = {processId}"))
				{
					foreach (ManagementObject process in searcher.Get())
					{
						var creationDate = process["CreationDate"]?.ToString();
						if (!string.IsNullOrEmpty(creationDate))
						{
							// CreationDate is a DMTF datetime string; the converter yields local
							// time, which is turned into UTC so CalculateUptime can subtract it
							// from DateTime.UtcNow.
							return ManagementDateTimeConverter.ToDateTime(creationDate).ToUniversalTime();
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogError($"Failed to get process start time for service {serviceName}: {ex.Message}");
			}

			return null;
		}

		/// <summary>
		/// Detects changes between previous and current service statuses
		/// </summary>
		/// <param name="previousStatuses">Previous service statuses</param>
		/// <param name="currentStatuses">Current service statuses</param>
		/// <returns>List of service status changes</returns>
		public List<ServiceStatusChange> DetectChanges(List<ServiceStatus> previousStatuses , List<ServiceStatus> currentStatuses)
		{
			var changes = new List<ServiceStatusChange>();
			// Null or empty previous list (the first poll) reports nothing.
			if (previousStatuses == null || previousStatuses.Count == 0)
			{
				// First run, no changes to report
				return changes;
			}
			// A change is reported only for services present in both lists with different status
			// strings; the name match is case-sensitive and uses the first match. Example:
			// previous "ok", current "down" gives one change stamped with the current UTC time.
			foreach (var current in currentStatuses)
			{
				// Skip ignored services
				if (current.status == "ignored")
					continue;
				var previous = previousStatuses.FirstOrDefault(s => s.name == current.name);
				if (previous != null && previous.status != current.status)
				{
					changes.Add(new ServiceStatusChange
					{
						ServiceName = current.name,
						PreviousStatus = previous.status,
						CurrentStatus = current.status,
						Timestamp = DateTime.UtcNow
					});
				}
			}
			return changes;
		}

		/// <summary>
		/// Gets service details from WMI in a single batch query for better performance
		/// </summary>
		private Dictionary<string , (string StartupType, string Account)> GetServiceDetailsFromWmi()
		{
			// Case-insensitive keys so lookups by definition name succeed whatever case WMI
			// returns.
			var details = new Dictionary<string , (string StartupType, string Account)>(StringComparer.OrdinalIgnoreCase);
			try
			{
				// Build WHERE clause to fetch all monitored services in one query
				if (_servicesToMonitor == null || _servicesToMonitor.Count == 0)
				{
					return details;
				}
				// Produces "Name = 'A' OR Name = 'B' ..." across all eight definitions, so one
				// query covers every monitored service.
				var serviceNames = string.Join(" OR " , _servicesToMonitor.Select(s => $"Name = '{s.Name}'"));

				using (var searcher = new ManagementObjectSearcher($"SELECT Name, StartMode, StartName FROM Win32_Service WHERE {serviceNames}"))
				{
					foreach (ManagementObject service in searcher.Get())
					{
						var name = service["Name"]?.ToString();
						var startMode = service["StartMode"]?.ToString();
						var startName = service["StartName"]?.ToString();
						// WMI's "Auto" is shown as "Automatic", other modes pass through and a
						// missing mode becomes "Unknown"; a missing account also becomes
						// "Unknown".
						var startupType = string.IsNullOrEmpty(startMode) ? "Unknown" : startMode switch
						{
							"Auto" => "Automatic",
							"Manual" => "Manual",
							"Disabled" => "Disabled",
							_ => startMode
						};
						if (!string.IsNullOrEmpty(name))
						{
							details[name] = (startupType, startName ?? "Unknown");
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Rows collected before the failure are still returned.
				LogError($"Failed to get service details from WMI: {ex.Message}");
			}
			return details;
		}

		/// <summary>
		/// Writes under the source name "AdmCCHealthSvc" and swallows any exception, so logging
		/// problems never break a status poll.
		/// </summary>
		private void LogError(string message)
		{
			try
			{
				// Write to Windows Event Log
				EventLog.WriteEntry("AdmCCHealthSvc" , message , EventLogEntryType.Error);
			}
			catch
			{
				// Ignore logging failures
			}
		}

		/// <summary>
		/// Same as LogError, at Information level.
		/// </summary>
		private void LogInfo(string message)
		{
			try
			{
				// Write to Windows Event Log
				EventLog.WriteEntry("AdmCCHealthSvc" , message , EventLogEntryType.Information);
			}
			catch
			{
				// Ignore logging failures
			}
		}
	}

	/// <summary>
	/// Represents a service status change event
	/// </summary>
	public class ServiceStatusChange
	{
		/// <summary>
		/// Filled by DetectChanges; Timestamp is the UTC time the change was detected, not when the
		/// service changed state.
		/// </summary>
		public string ServiceName { get; set; }
		public string PreviousStatus { get; set; }
		public string CurrentStatus { get; set; }
		public DateTime Timestamp { get; set; }
	}
}
