/*
 * Describes the host once (name, operating system, CPU, manufacturer, model, memory), caches that
 * description, and on each later call refreshes only the uptime from a boot time read once at the
 * same moment. Each WMI query runs in its own try, so a failed query leaves its fields at their
 * defaults while the others still fill in. Failures are written as Warning entries to the
 * application event log.
 */
using System;
using System.Diagnostics;
using System.Management;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService.Monitoring {
    public class ServerInfoCollector {
        /// <summary>
        /// The same instance is returned on every call, and its uptime is changed in place, so all
        /// callers see one shared object.
        /// </summary>
        private ServerInfo _cachedInfo;
        private DateTime? _lastBootTime;

        public ServerInfoCollector() { }

        public ServerInfo GetServerInfo() {
            try {
                // The cache is filled only once; if the boot-time lookup returned null, it is
                // never retried and uptime stays at its default.
                if (_cachedInfo == null) {
                    _cachedInfo = CollectStaticInfo();
                    _lastBootTime = GetLastBootTime();
                }

                // Always update uptime (dynamic)
                if (_lastBootTime.HasValue) {
                    double uptimeDays = (DateTime.UtcNow - _lastBootTime.Value).TotalDays;
                    // Example: a boot 3.456 days ago gives 3.46. A negative span, as after the
                    // clock moves backwards, gives 0.
                    _cachedInfo.uptimeDays = uptimeDays >= 0 ? Math.Round(uptimeDays, 2) : 0;
                }

                return _cachedInfo;
            } catch (Exception ex) {
                LogError("Failed to collect server info: " + ex.Message);
                // Null is returned only for errors outside the inner try blocks, since
                // CollectStaticInfo handles its own WMI failures.
                return null;
            }
        }

        private ServerInfo CollectStaticInfo() {
            // First collect what we can with .NET
            var info = new ServerInfo {
                hostname = Environment.MachineName,
                osVersion = Environment.OSVersion.VersionString,
                osArchitecture = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"
            };

            // Try to get detailed info via WMI
            try {
                // Only the first processor instance is read, so on a machine with several sockets
                // the core counts of the other sockets are not included.
                using (var searcher = new ManagementObjectSearcher("SELECT Name, NumberOfCores, NumberOfLogicalProcessors FROM Win32_Processor")) {
                    foreach (ManagementObject obj in searcher.Get()) {
                        info.cpuModel = obj["Name"]?.ToString()?.Trim();
                        var cores = obj["NumberOfCores"];
                        var logical = obj["NumberOfLogicalProcessors"];
                        // A missing or DBNull value becomes 0.
                        info.cpuCores = (cores != null && cores != DBNull.Value) ? Convert.ToInt32(cores) : 0;
                        info.logicalProcessors = (logical != null && logical != DBNull.Value) ? Convert.ToInt32(logical) : 0;
                        break; // Just use first processor
                    }
                }
            } catch (Exception ex) {
                LogError("Failed to get CPU info via WMI: " + ex.Message);
            }

            // Get system/computer system info
            try {
                using (var searcher = new ManagementObjectSearcher("SELECT Manufacturer, Model, TotalPhysicalMemory FROM Win32_ComputerSystem")) {
                    foreach (ManagementObject obj in searcher.Get()) {
                        info.manufacturer = obj["Manufacturer"]?.ToString()?.Trim();
                        info.model = obj["Model"]?.ToString()?.Trim();
                        var mem = obj["TotalPhysicalMemory"];
                        if (mem != null && mem != DBNull.Value) {
                            ulong bytes = Convert.ToUInt64(mem);
                            // Converts bytes to GiB: 17,179,869,184 bytes gives 16.0.
                            info.totalMemoryGB = Math.Round(bytes / (1024.0 * 1024.0 * 1024.0), 2);
                        }
                        break;
                    }
                }
            } catch (Exception ex) {
                LogError("Failed to get system info via WMI: " + ex.Message);
            }

            return info;
        }

        /// <summary>
        /// ManagementDateTimeConverter turns the CIM datetime, offset included, into local time,
        /// which is then converted to UTC. No rows or an empty value give null.
        /// </summary>
        private DateTime? GetLastBootTime() {
            try {
                using (var searcher = new ManagementObjectSearcher("SELECT LastBootUpTime FROM Win32_OperatingSystem")) {
                    foreach (ManagementObject obj in searcher.Get()) {
                        var bootTimeStr = obj["LastBootUpTime"]?.ToString();
                        if (!string.IsNullOrEmpty(bootTimeStr)) {
                            // WMI returns time in format: 20231201120000.000000-000
                            var bootTime = ManagementDateTimeConverter.ToDateTime(bootTimeStr);
                            return bootTime.ToUniversalTime();
                        }
                    }
                }
            } catch (Exception ex) {
                LogError("Failed to get boot time via WMI: " + ex.Message);
            }
            return null;
        }

        private void LogError(string message) {
            try {
                EventLog.WriteEntry("AdmCCHealthSvc", message, EventLogEntryType.Warning);
            } catch {
                // If we can't log, don't crash
            }
        }
    }
}
