/*
 * Keeps the Content Central Windows services stopped and disabled while a database update runs,
 * then puts their startup modes back. Before changing anything, the guard records each installed
 * service's original start mode in a journal; it then disables them all, stops them and confirms
 * that none still run. During the update, ReassertQuiescence undoes any outside change.
 * Afterwards, either RestoreAfterSuccessfulUpgrade or RollBackBeforeUpgrade writes the recorded
 * modes back and deletes the journal. Service control and journal storage sit behind two
 * interfaces, with Windows and file implementations here. Restore and reassert throw unless
 * Prepare has succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Dravobex.ContentCentral.Installation;

namespace Dravobex.ContentCentral.ConfigurationManager
{
   /// <summary>
   /// The startup modes the guard can record and reapply; the Windows boot and system start types
   /// have no member.
   /// </summary>
   internal enum DatabaseUpgradeServiceStartMode
   {
      Automatic,
      AutomaticDelayed,
      Manual,
      Disabled
   }

   /// <summary>
   /// The service-control operations the guard relies on; the guard calls IsInstalled before each
   /// other operation on a service.
   /// </summary>
   internal interface IDatabaseUpgradeServicePlatform
   {
      bool IsInstalled(string serviceName);
      bool IsRunning(string serviceName);
      DatabaseUpgradeServiceStartMode ReadStartMode(string serviceName);
      void SetStartMode(string serviceName, DatabaseUpgradeServiceStartMode mode);
      void StopAndWait(string serviceName, TimeSpan timeout);
   }

   /// <summary>
   /// Durable store of the original startup modes. Read returns null when nothing is stored, which
   /// the guard treats as no earlier attempt in progress.
   /// </summary>
   internal interface IDatabaseUpgradeServiceJournal
   {
      IDictionary<string, DatabaseUpgradeServiceStartMode> Read();
      void Write(IDictionary<string, DatabaseUpgradeServiceStartMode> modes);
      void Delete();
   }

   internal sealed class DatabaseUpgradeServiceGuard
   {
      /// <summary>
      /// The only services the guard manages; every loop handles them in this array's order.
      /// </summary>
      internal static readonly string[] ServiceNames = new[] {
         "AdmCCHealthSvc",
         "AdmCCCaptureSvc",
         "AdmCCCatalogSvc",
         "AdmCCWorkflowSvc",
         "AdmCCIntegrationSvc"
      };

      private readonly IDatabaseUpgradeServicePlatform platform;
      private readonly IDatabaseUpgradeServiceJournal journal;
      /// <summary>
      /// Case-insensitive map from service name to the mode to restore; Prepare fills it and every
      /// later call reads it.
      /// </summary>
      private IDictionary<string, DatabaseUpgradeServiceStartMode> originalModes;
      /// <summary>
      /// Set only when Prepare finishes without throwing, including the case where no services are
      /// installed.
      /// </summary>
      private bool prepared;

      internal DatabaseUpgradeServiceGuard()
         : this(new WindowsDatabaseUpgradeServicePlatform(),
                new FileDatabaseUpgradeServiceJournal())
      {
      }

      internal DatabaseUpgradeServiceGuard(
         IDatabaseUpgradeServicePlatform platform,
         IDatabaseUpgradeServiceJournal journal)
      {
         if (platform == null) throw new ArgumentNullException("platform");
         if (journal == null) throw new ArgumentNullException("journal");
         this.platform = platform;
         this.journal = journal;
      }

      /// <summary>
      /// True only when Prepare found no journal. In that case the recorded modes were read from
      /// the live services in this attempt, not carried over from an interrupted one.
      /// </summary>
      internal bool CanRollBackBeforeUpgrade { get; private set; }

      internal void Prepare(Action<string> report)
      {
         if (report == null) report = delegate { };
         // An existing journal wins over the current service state: its modes are copied first, so
         // a service left Disabled by an interrupted run goes back to the mode recorded then, not
         // to Disabled.
         IDictionary<string, DatabaseUpgradeServiceStartMode> saved = journal.Read();
         CanRollBackBeforeUpgrade = saved == null;
         originalModes = saved == null
            ? new Dictionary<string, DatabaseUpgradeServiceStartMode>(StringComparer.OrdinalIgnoreCase)
            : new Dictionary<string, DatabaseUpgradeServiceStartMode>(saved, StringComparer.OrdinalIgnoreCase);
         bool changedJournal = false;
         foreach (string name in ServiceNames)
         {
            // Only installed services missing from the journal are read and added, and adding one
            // marks the journal for rewriting.
            if (platform.IsInstalled(name) && !originalModes.ContainsKey(name)) {
               originalModes.Add(name, platform.ReadStartMode(name));
               changedJournal = true;
            }
         }
         // With no installed and no recorded services, nothing is disabled or stopped and no
         // journal is written.
         if (originalModes.Count == 0) {
            prepared = true;
            report("No installed Content Central services require quiescing.");
            return;
         }
         // The journal is saved before the first start-mode change, so if the process dies
         // afterwards the next Prepare still finds the original modes.
         if (changedJournal || saved == null) journal.Write(originalModes);

         // Every service is disabled before any is stopped, so none can be started while the
         // others are being stopped; each stop waits up to two minutes.
         foreach (string name in ServiceNames.Where(originalModes.ContainsKey)) {
            if (platform.IsInstalled(name)) {
               platform.SetStartMode(name, DatabaseUpgradeServiceStartMode.Disabled);
               report("Temporarily disabled " + name + ".");
            }
         }
         foreach (string name in ServiceNames.Where(originalModes.ContainsKey)) {
            if (platform.IsInstalled(name) && platform.IsRunning(name)) {
               report("Stopping " + name + "…");
               platform.StopAndWait(name, TimeSpan.FromMinutes(2));
            }
         }

         // Rechecks after all the stops. If any service is still running, this aborts with their
         // names and leaves them disabled, the journal in place and the guard unprepared.
         string[] stillRunning = ServiceNames.Where(originalModes.ContainsKey)
            .Where(name => platform.IsInstalled(name) && platform.IsRunning(name))
            .ToArray();
         if (stillRunning.Length != 0) {
            throw new InvalidOperationException(
               "The database update cannot start because these Content Central services are still running: " +
               string.Join(", ", stillRunning));
         }
         prepared = true;
         report("Content Central services are stopped and locked out until the update finishes.");
      }

      internal void RestoreAfterSuccessfulUpgrade(Action<string> report)
      {
         if (!prepared) throw new InvalidOperationException("The service guard was not prepared.");
         if (report == null) report = delegate { };
         // Nothing was recorded, so only the journal is removed.
         if (originalModes == null || originalModes.Count == 0) {
            journal.Delete();
            return;
         }
         foreach (string name in ServiceNames.Where(originalModes.ContainsKey)) {
            if (platform.IsInstalled(name)) {
               // Each installed, recorded service gets its original mode back, but no service is
               // started. A service uninstalled in the meantime is skipped without error.
               platform.SetStartMode(name, originalModes[name]);
               report("Restored the startup mode for " + name + ".");
            }
         }
         journal.Delete();
         report("Service startup settings are restored. Services remain stopped until explicitly started.");
      }

      /// <summary>
      /// Called while the update runs. For each installed, recorded service, it puts Disabled back
      /// if the mode was changed and stops the service if it is running. It then throws, listing
      /// every correction, so the caller learns of outside activity even though it was already
      /// undone.
      /// </summary>
      internal void ReassertQuiescence()
      {
         if (!prepared) throw new InvalidOperationException("The service guard was not prepared.");
         var unexpected = new List<string>();
         foreach (string name in ServiceNames.Where(originalModes.ContainsKey)) {
            if (!platform.IsInstalled(name)) continue;
            if (platform.ReadStartMode(name) != DatabaseUpgradeServiceStartMode.Disabled) {
               platform.SetStartMode(name, DatabaseUpgradeServiceStartMode.Disabled);
               unexpected.Add(name + " startup mode was changed");
            }
            if (platform.IsRunning(name)) {
               platform.StopAndWait(name, TimeSpan.FromMinutes(2));
               unexpected.Add(name + " was started");
            }
         }
         if (unexpected.Count > 0) {
            throw new InvalidOperationException(
               "External service activity was blocked during the database update: " +
               string.Join("; ", unexpected));
         }
      }

      /// <summary>
      /// Allowed only when this attempt created the journal; after an inherited journal it throws
      /// before touching any service. It does not require Prepare to have completed, so it can undo
      /// a Prepare that recorded modes and then threw.
      /// </summary>
      internal void RollBackBeforeUpgrade(Action<string> report)
      {
         if (report == null) report = delegate { };
         if (!CanRollBackBeforeUpgrade) {
            throw new InvalidOperationException(
               "Service settings cannot be rolled back because this journal predates the current update attempt.");
         }
         if (originalModes == null || originalModes.Count == 0) return;
         foreach (string name in ServiceNames.Where(originalModes.ContainsKey)) {
            if (platform.IsInstalled(name)) platform.SetStartMode(name, originalModes[name]);
         }
         journal.Delete();
         report("The database update did not start; original service startup settings were restored.");
      }
   }

   /// <summary>
   /// Windows implementation built on ServiceController, the services registry key and sc.exe.
   /// </summary>
   internal sealed class WindowsDatabaseUpgradeServicePlatform : IDatabaseUpgradeServicePlatform
   {
      /// <summary>
      /// Matches the name case-insensitively against all installed services. Every controller the
      /// enumeration created is disposed, even when the search ends early.
      /// </summary>
      public bool IsInstalled(string serviceName)
      {
         ServiceController[] services = ServiceController.GetServices();
         try {
            return services.Any(service =>
               string.Equals(service.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
         }
         finally {
            foreach (ServiceController service in services) service.Dispose();
         }
      }

      /// <summary>
      /// Any status other than Stopped counts as running, so StartPending, StopPending and Paused
      /// services are reported as running.
      /// </summary>
      public bool IsRunning(string serviceName)
      {
         using (var service = new ServiceController(serviceName)) {
            service.Refresh();
            return service.Status != ServiceControllerStatus.Stopped;
         }
      }

      /// <summary>
      /// Maps the service's registry Start value: 2 is automatic (delayed when DelayedAutoStart is
      /// nonzero), 3 is manual and 4 is disabled. Any other value throws, and so does a missing
      /// Start value, because it converts to 0.
      /// </summary>
      public DatabaseUpgradeServiceStartMode ReadStartMode(string serviceName)
      {
         using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
            @"SYSTEM\CurrentControlSet\Services\" + serviceName, false)) {
            if (key == null)
               throw new InvalidOperationException("Service registry key not found: " + serviceName);
            int start = Convert.ToInt32(key.GetValue("Start"), System.Globalization.CultureInfo.InvariantCulture);
            bool delayed = Convert.ToInt32(key.GetValue("DelayedAutoStart", 0),
               System.Globalization.CultureInfo.InvariantCulture) != 0;
            if (start == 2) return delayed
               ? DatabaseUpgradeServiceStartMode.AutomaticDelayed
               : DatabaseUpgradeServiceStartMode.Automatic;
            if (start == 3) return DatabaseUpgradeServiceStartMode.Manual;
            if (start == 4) return DatabaseUpgradeServiceStartMode.Disabled;
            throw new InvalidOperationException(
               string.Format(System.Globalization.CultureInfo.InvariantCulture,
                  "Unsupported startup mode {0} for {1}.", start, serviceName));
         }
      }

      public void SetStartMode(string serviceName, DatabaseUpgradeServiceStartMode mode)
      {
         // sc.exe needs the space after "start=", as in: config "AdmCCHealthSvc" start=
         // delayed-auto.
         string sc;
         switch (mode) {
         case DatabaseUpgradeServiceStartMode.Automatic: sc = "auto"; break;
         case DatabaseUpgradeServiceStartMode.AutomaticDelayed: sc = "delayed-auto"; break;
         case DatabaseUpgradeServiceStartMode.Manual: sc = "demand"; break;
         case DatabaseUpgradeServiceStartMode.Disabled: sc = "disabled"; break;
         default: throw new ArgumentOutOfRangeException("mode");
         }
         var start = new System.Diagnostics.ProcessStartInfo {
            FileName = Path.Combine(Environment.SystemDirectory, "sc.exe"),
            Arguments = "config \"" + serviceName + "\" start= " + sc,
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
         };
         // The change counts as applied only when the runner reports that the process started, did
         // not time out, had its tree reaped and exited with 0. Otherwise the exception carries
         // the service name and, on a nonzero exit, sc.exe's own output.
         BoundedProcessRunner.Result result = BoundedProcessRunner.Run(
            start, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(10));
         if (!result.Started || result.TimedOut || !result.TreeReaped) {
            throw new InvalidOperationException(string.Format(
               System.Globalization.CultureInfo.CurrentCulture,
               "Could not change the startup mode for {0}; the bounded service-control process did not stop safely.",
               serviceName));
         }
         if (result.ExitCode != 0) {
            throw new InvalidOperationException(string.Format(
               System.Globalization.CultureInfo.CurrentCulture,
               "Could not change the startup mode for {0} (sc.exe exit {1}). {2} {3}",
               serviceName, result.ExitCode, result.StandardOutput, result.StandardError));
         }
      }

      public void StopAndWait(string serviceName, TimeSpan timeout)
      {
         using (var service = new ServiceController(serviceName)) {
            service.Refresh();
            // A service that is already stopping is not sent Stop again. In every case this waits
            // for Stopped, and WaitForStatus throws if the timeout passes first.
            if (service.Status != ServiceControllerStatus.Stopped &&
                service.Status != ServiceControllerStatus.StopPending) {
               if (!service.CanStop)
                  throw new InvalidOperationException("Service cannot be stopped: " + serviceName);
               service.Stop();
            }
            service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
         }
      }
   }

   /// <summary>
   /// File store in the machine-wide application data folder. It holds a version header line
   /// followed by one name|Mode line per service, sorted by name, for example
   /// AdmCCHealthSvc|Manual.
   /// </summary>
   internal sealed class FileDatabaseUpgradeServiceJournal : IDatabaseUpgradeServiceJournal
   {
      private readonly string path;

      internal FileDatabaseUpgradeServiceJournal()
      {
         path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Dravobex", "Content Central", "DatabaseUpgradeServiceGuard.txt");
      }

      public IDictionary<string, DatabaseUpgradeServiceStartMode> Read()
      {
         // No file means no update attempt is pending. A file with a wrong header, a blank or
         // malformed line, or an unknown mode throws instead of being ignored.
         if (!File.Exists(path)) return null;
         var result = new Dictionary<string, DatabaseUpgradeServiceStartMode>(StringComparer.OrdinalIgnoreCase);
         string[] lines = File.ReadAllLines(path);
         if (lines.Length == 0 || lines[0] != "ContentCentralDatabaseUpgradeServiceGuard|1")
            throw new InvalidOperationException("The database-update service recovery journal is invalid: " + path);
         foreach (string line in lines.Skip(1)) {
            string[] fields = line.Split('|');
            DatabaseUpgradeServiceStartMode mode;
            // Enum.TryParse also accepts numbers such as "9", so IsDefined rejects values outside
            // the enum. A repeated name, compared ignoring case, makes Add throw.
            if (fields.Length != 2 ||
                !Enum.TryParse(fields[1], out mode) ||
                !Enum.IsDefined(typeof(DatabaseUpgradeServiceStartMode), mode)) {
               throw new InvalidOperationException(
                  "The database-update service recovery journal is invalid: " + path);
            }
            result.Add(fields[0], mode);
         }
         return result;
      }

      public void Write(IDictionary<string, DatabaseUpgradeServiceStartMode> modes)
      {
         // The full content is written to a .tmp sibling first. It then replaces the journal
         // through File.Replace, or is moved into place when no journal exists yet, instead of the
         // journal being rewritten in place; no backup copy is kept.
         Directory.CreateDirectory(Path.GetDirectoryName(path));
         string temporary = path + ".tmp";
         var lines = new List<string> { "ContentCentralDatabaseUpgradeServiceGuard|1" };
         lines.AddRange(modes.OrderBy(pair => pair.Key, StringComparer.OrdinalIgnoreCase)
            .Select(pair => pair.Key + "|" + pair.Value.ToString()));
         File.WriteAllLines(temporary, lines);
         if (File.Exists(path)) File.Replace(temporary, path, null); else File.Move(temporary, path);
      }

      public void Delete()
      {
         if (File.Exists(path)) File.Delete(path);
      }
   }
}
