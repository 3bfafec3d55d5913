/*
 * Samples CPU load and committed memory as percentages from performance counters, and disk
 * fullness from DriveInfo. GetMetrics reports 0 for any metric it cannot read. The constructor
 * creates and primes both counters; if that fails, the counters that were not created stay null
 * and their reads return nothing. Every GetMetrics call blocks about 100 ms while the CPU counter
 * samples. Failures are written as Warning entries to the application event log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService.Monitoring {
    public class SystemMetricsMonitor {
        private PerformanceCounter _cpuCounter;
        private PerformanceCounter _memCounter;

        public SystemMetricsMonitor() {
            try {
                // If creating the CPU counter throws, both counters stay null. If only the memory
                // counter fails, the CPU counter is kept.
                _cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                _memCounter = new PerformanceCounter("Memory", "% Committed Bytes In Use");

                // Initial read to warm up counters (first read is always 0)
                _cpuCounter.NextValue();
                _memCounter.NextValue();
            } catch (Exception ex) {
                LogError("Failed to initialize performance counters: " + ex.Message);
            }
        }

        public SystemMetrics GetMetrics() {
            var cpu = GetCpuUsage();
            var mem = GetMemoryUsage();
            var disk = GetDiskUsage();

            // A failed read and a true zero both report 0.
            return new SystemMetrics {
                cpuPct = cpu ?? 0,
                memPct = mem ?? 0,
                diskPct = disk ?? 0
            };
        }

        private double? GetCpuUsage() {
            try {
                if (_cpuCounter != null) {
                    // Need a small delay for accurate reading
                    System.Threading.Thread.Sleep(100);
                    // NextValue on this rate counter averages over the time since the previous
                    // NextValue call, so the value covers whatever interval passed since the last
                    // GetMetrics, at least the 100 ms sleep.
                    return Math.Round(_cpuCounter.NextValue(), 1);
                }
            } catch (Exception ex) {
                LogError("Failed to get CPU usage: " + ex.Message);
            }
            return null;
        }

        private double? GetMemoryUsage() {
            try {
                if (_memCounter != null) {
                    return Math.Round(_memCounter.NextValue(), 1);
                }
            } catch (Exception ex) {
                LogError("Failed to get memory usage: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the fullest fixed, ready drive, for example 80.0 when C: is 80% full and D: is
        /// 45%. A drive at exactly 0% never sets foundDrive, so if every drive is empty the result
        /// is null and GetMetrics reports 0.
        /// </summary>
        private double? GetDiskUsage() {
            try {
                // Find the drive with highest usage percentage
                double maxUsage = 0;
                bool foundDrive = false;

                foreach (var drive in DriveInfo.GetDrives()) {
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.TotalSize > 0) {
                        // AvailableFreeSpace is the space free to the current account and reflects
                        // any disk quota. Example: 500 GB total with 100 GB available gives 80.
                        double usagePercent = (double)(drive.TotalSize - drive.AvailableFreeSpace) / drive.TotalSize * 100;
                        if (usagePercent > maxUsage) {
                            maxUsage = usagePercent;
                            foundDrive = true;
                        }
                    }
                }

                if (foundDrive) {
                    return Math.Round(maxUsage, 1);
                }
            } catch (Exception ex) {
                LogError("Failed to get disk usage: " + ex.Message);
            }
            return null;
        }

        // Get all drive information for API reporting
        public List<DriveData> GetAllDrives() {
            var drives = new List<DriveData>();

            try {
                foreach (var drive in DriveInfo.GetDrives()) {
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.TotalSize > 0) {
                        // Converts with 1024³, so the values are GiB even though the fields say
                        // GB.
                        double totalGB = drive.TotalSize / (1024.0 * 1024.0 * 1024.0);
                        double freeGB = drive.AvailableFreeSpace / (1024.0 * 1024.0 * 1024.0);
                        double usedGB = totalGB - freeGB;
                        double usedPercent = (usedGB / totalGB) * 100;

                        drives.Add(new DriveData {
                            name = drive.Name.TrimEnd('\\'),
                            totalGB = Math.Round(totalGB, 2),
                            freeGB = Math.Round(freeGB, 2),
                            usedGB = Math.Round(usedGB, 2),
                            usedPercent = Math.Round(usedPercent, 1)
                        });
                    }
                }
            } catch (Exception ex) {
                // An exception partway through keeps the drives already added.
                LogError("Failed to get drive information: " + ex.Message);
            }

            return drives;
        }

        /// <summary>
        /// After this call the counters are disposed but not set to null.
        /// </summary>
        public void Dispose() {
            try {
                _cpuCounter?.Dispose();
                _memCounter?.Dispose();
            } catch {
                // Swallow disposal errors - service is shutting down anyway
            }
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
