using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using Dravobex.ContentCentral.Installation;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.ServiceProcess;
using Dravobex.NetExt.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

namespace Dravobex.ContentCentral.WorkflowService
{
  internal static class Program
  {
    static void Main(string[] args)
    {
      int commandExitCode;
      // When the runner handles these arguments as a proxy, the process exits with the runner's
      // code and none of the setup below runs.
      if (BoundedProcessRunner.TryRunProxy(args, out commandExitCode))
      {
        Environment.ExitCode = commandExitCode;
        return;
      }

      // Log any failure that reaches the process boundary before it terminates.
      AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
      // Observes task results that nobody awaited; a faulted background task
      // would otherwise go unnoticed, so it is logged.
      TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

      string sHelp = @"
Command Line Parameters

-i              - Install the service
-u              - Uninstall the service
-collectdbstats - Collect database stats now (for testing/diagnostics)

** Examples **
Dravobex.ContentCentral.WorkflowService -u
Dravobex.ContentCentral.WorkflowService -i
Dravobex.ContentCentral.WorkflowService -collectdbstats
";

      if (args.Length > 0)
      {
        CommandLineParser clp = new CommandLineParser(args);

        if (clp.CLPairs.Length > 0)
        {
          // Only the first switch is acted on. Matching ignores case, so -I and -i both install.
          switch (clp.CLPairs[0].sSwitch.ToLower())
          {
            case "i":
              ServiceInstallerEx.InstallService();
              break;
            case "u":
              ServiceInstallerEx.UninstallService();
              break;
            case "collectdbstats":
              // The diagnostics command needs the data-access setup; install and uninstall do not.
              InitializeDataAccess();
              CollectDatabaseStats();
              break;
            default:
              Console.WriteLine(sHelp);
              break;
          }
        }
        else
        {
          Console.WriteLine(sHelp);
        }
      }
      else
      {
        // With no arguments the process runs as a service under the Service Control Manager.
        ServiceBase[] ServicesToRun = new ServiceBase[] { new WorkflowService() };
        ServiceBase.Run(ServicesToRun);
      }
    }

    /// <summary>
    /// Sets up the assembly redirects, the EntitySpaces provider and the SQL
    /// connection for command-line operations.
    /// </summary>
    private static void InitializeDataAccess()
    {
      // The assembly redirects are set up before the provider and connection, which presumably
      // load the redirected assemblies.
      MicrosoftGraphAssemblyRedirects.Initialize();
      EnterpriseLibraryAssemblyRedirects.Initialize();

      esProviderFactory.Factory = new esDataProviderFactory();
      TheSystem.SetupSqlConnection();
    }

    /// <summary>
    /// Logs an unhandled exception with a process state snapshot before the
    /// process terminates. Written straight to the Application event log:
    /// this runs mid-crash, so it must not depend on anything that could
    /// itself throw. CLR termination still proceeds afterward regardless.
    /// </summary>
    /// <param name="sender">The application domain the exception surfaced in.</param>
    /// <param name="e">Carries the unhandled exception object.</param>
    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      try
      {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Fatal unhandled exception; the Workflow Service is terminating.");
        sb.AppendLine();

        // ExceptionObject may not be an Exception, so it falls back to its string form.
        Exception ex = e.ExceptionObject as Exception;
        sb.AppendLine((ex != null) ? ex.ToString() : Convert.ToString(e.ExceptionObject));
        sb.AppendLine();
        sb.AppendLine("State at time of failure:");
        AppendStateSnapshot(sb);

        // The entry is written under the fixed source name "AdmCCWorkflowSvc". If that source is
        // missing or the write fails, the catch below discards the message.
        EventLog.WriteEntry("AdmCCWorkflowSvc", sb.ToString(), EventLogEntryType.Error);
      }
      catch
      {
        // Best-effort logging only; never let the handler itself throw.
      }
    }

    /// <summary>
    /// Logs a fault on a task that was never awaited. Such faults are raised
    /// on the finalizer thread if they remain unobserved, so they are diagnosed
    /// here rather than being swallowed. The exception is not marked as
    /// observed, so the runtime's configured policy still applies.
    /// </summary>
    /// <param name="sender">The task scheduler that observed the fault.</param>
    /// <param name="e">Carries the unobserved exception.</param>
    private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
      try
      {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Unobserved task exception in the Workflow Service; a background task faulted without its result being observed.");
        sb.AppendLine();
        // Flatten unwraps nested AggregateExceptions so every inner fault appears in the entry.
        sb.AppendLine((e.Exception != null) ? e.Exception.Flatten().ToString() : "Exception details unavailable.");
        sb.AppendLine();
        sb.AppendLine("State at time of failure:");
        AppendStateSnapshot(sb);

        EventLog.WriteEntry("AdmCCWorkflowSvc", sb.ToString(), EventLogEntryType.Error);
      }
      catch
      {
        // Best-effort logging only; never let the handler itself throw.
      }
    }

    /// <summary>
    /// Appends a snapshot of this process's and the machine's memory state to
    /// a diagnostic message: thread and handle counts, working set, private
    /// and virtual bytes, the managed heap, and the machine's commit figures.
    /// </summary>
    /// <param name="sb">The message being assembled and logged.</param>
    private static void AppendStateSnapshot(StringBuilder sb)
    {
      using (Process proc = Process.GetCurrentProcess())
      {
        // 1048576 is the number of bytes in a MB, and each figure is truncated by integer
        // division. Example: a working set of 3,145,727 bytes is reported as 2 MB.
        sb.AppendFormat("Process: {0} threads; {1} handles; working set {2} MB; private bytes {3} MB; virtual bytes {4} MB",
          proc.Threads.Count, proc.HandleCount, proc.WorkingSet64 / 1048576, proc.PrivateMemorySize64 / 1048576, proc.VirtualMemorySize64 / 1048576);
        sb.AppendLine();
      }

      // Passing false reads the current heap size without forcing a collection, which would
      // disturb the snapshot taken mid-crash.
      sb.AppendFormat("GC heap: {0} MB", GC.GetTotalMemory(false) / 1048576);
      sb.AppendLine();

      try
      {
        using (PerformanceCounter pcAvail = new PerformanceCounter("Memory", "Available MBytes"))
        using (PerformanceCounter pcCommitted = new PerformanceCounter("Memory", "Committed Bytes"))
        using (PerformanceCounter pcLimit = new PerformanceCounter("Memory", "Commit Limit"))
        {
          // "Available MBytes" is already in MB. The committed figures are in bytes, and dividing
          // by 1.048576e6 converts them to MB.
          sb.AppendFormat("Machine: {0} MB available; {1} MB committed of {2} MB commit limit",
            (long)pcAvail.NextValue(), (long)(pcCommitted.NextValue() / 1.048576e6f), (long)(pcLimit.NextValue() / 1.048576e6f));
          sb.AppendLine();
        }
      }
      catch
      {
        // Performance counters can be unavailable on some installs; the process
        // and heap accounting above is still worth reporting on its own.
      }
    }

    /// <summary>
    /// Collects database stats and outputs locally for testing.
    /// Shows diagnostic info about any errors encountered.
    /// </summary>
    private static void CollectDatabaseStats()
    {
      Console.WriteLine("=== Database Stats Collection ===");
      Console.WriteLine(string.Format("Started at: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
      Console.WriteLine();

      try
      {
        Console.WriteLine("Collecting database statistics...");
        Console.WriteLine("  - Index fragmentation (SAMPLED mode, 30-min timeout)");
        Console.WriteLine("  - SQL Server metadata");
        Console.WriteLine("  - Application log errors (last 30 days)");
        Console.WriteLine("  - Windows Event Log errors (last 30 days)");
        Console.WriteLine();

        if (DatabaseStatsCollector.CollectIndexFragmentation())
        {
          Console.WriteLine("Collection completed successfully.");
          Console.WriteLine();

          // Display what was collected
          var stats = new XmlKeyedSection.HealthMonitorStats();
          Console.WriteLine("=== Results ===");
          // The figures are read back from the stored stats section rather than from the
          // collector's return value.
          Console.WriteLine(string.Format("Collection Date: {0:yyyy-MM-dd HH:mm:ss} UTC", stats.LastCollectionDate));
          Console.WriteLine("Status: " + stats.CollectionStatus);
          Console.WriteLine("SQL Version: " + (stats.SqlVersion ?? "(not available)"));
          Console.WriteLine("Compatibility Level: " + (stats.CompatibilityLevel?.ToString() ?? "(not available)"));
          Console.WriteLine();
          Console.WriteLine(string.Format("Fragmented Indexes: {0}", stats.TopFragmentedIndexes?.Count ?? 0));
          if (stats.TopFragmentedIndexes != null && stats.TopFragmentedIndexes.Count > 0)
          {
            foreach (var idx in stats.TopFragmentedIndexes)
            {
              Console.WriteLine(string.Format("  - {0}.{1}: {2:F1}% ({3:N0} pages)", idx.TableName, idx.IndexName, idx.FragmentationPercent, idx.PageCount));
            }
          }
          Console.WriteLine();
          Console.WriteLine(string.Format("Application Log Errors: {0}", stats.RecentAppErrors?.Count ?? 0));
          if (stats.RecentAppErrors != null && stats.RecentAppErrors.Count > 0)
          {
            foreach (var err in stats.RecentAppErrors)
            {
              Console.WriteLine(string.Format("  - [{0}] {1:HH:mm:ss}: {2}", err.Severity, err.Timestamp, Truncate(err.Message, 60)));
            }
          }
          Console.WriteLine();
          Console.WriteLine(string.Format("Windows Event Log Errors: {0}", stats.RecentEventErrors?.Count ?? 0));
          if (stats.RecentEventErrors != null && stats.RecentEventErrors.Count > 0)
          {
            foreach (var evt in stats.RecentEventErrors)
            {
              Console.WriteLine(string.Format("  - [{0}] {1:HH:mm:ss} ({2}): {3}", evt.Level, evt.Timestamp, evt.Source, Truncate(evt.Message, 50)));
            }
          }
          Console.WriteLine();
          Console.WriteLine("Data stored in XmlKeyedSection. Run HealthService -heartbeat to send to Phone Home.");
        }
        else
        {
          Console.WriteLine("Collection failed. Check Windows Event Log for details.");
          // A non-zero exit code lets scripts detect a failed collection.
          Environment.ExitCode = 1;
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine("Error: " + ex.Message);
        Console.WriteLine(ex.ToString());
        Environment.ExitCode = 1;
      }

      Console.WriteLine();
      Console.WriteLine(string.Format("Finished at: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
    }

    private static string Truncate(string value, int maxLength)
    {
      if (string.IsNullOrEmpty(value)) return "";
      if (value.Length <= maxLength) return value;
      // Precondition: maxLength must be at least 3. The result is exactly maxLength characters
      // including the "...". Example: at 60, the first 57 characters plus "...".
      return value.Substring(0, maxLength - 3) + "...";
    }
  }
}
