/*
 * Gathers read-only SQL Server health evidence for a diagnostics bundle and turns it into a graded
 * section plus a plain-text file. SqlHealthCollector.Collect opens one connection through
 * GuardedSql and then runs a fixed sequence of part collectors. Each query goes through
 * GuardedSql.RunPart, which applies a deadline and turns any failure into a failed SectionPart
 * with a reason code instead of throwing. Parts build up on a SectionResult, whose status and
 * summary are derived from those parts, and selected values are copied into SqlHealthFacts.
 * RenderText then writes every part, in collection order, into the section text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
  /// <summary>
  /// One collection part inside a section.  Parts exist because a section grades several things
  /// that can each independently succeed or fail — they are NOT sub-steps with a single outcome.
  /// A <c>permission-denied</c> or <c>timeout</c> part must never be rendered as though the engine
  /// were healthy.
  /// </summary>
  public sealed class SectionPart
  {
    /// <summary>
    /// Used as the part's heading in the rendered text and as its label in the StatusDetail problem
    /// list.
    /// </summary>
    public string Name { get; set; }
    public string Status { get; set; }      // collected | not-applicable | failed
    public string ReasonCode { get; set; }   // set unless collected
    public string Detail { get; set; }       // exception type or short message, never a secret
    /// <summary>
    /// Projected payload that RenderText writes as indented JSON; it is null for connection,
    /// missing-table and failed parts, which then render only their heading and detail.
    /// </summary>
    public object Data { get; set; }
  }

  /// <summary>One bounded section plus the rendered text for its file.</summary>
  public sealed class SectionResult
  {
    public string Key { get; set; }
    public string Label { get; set; }
    public string FileName { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// Parts keep insertion order, which is also their render order; the private setter fixes the
    /// list instance, but collectors add to it directly as well as through AddPart.
    /// </summary>
    public List<SectionPart> Parts { get; private set; }

    public SectionResult()
    {
      Parts = new List<SectionPart>();
    }

    /// <summary>
    /// Recomputed on every read from the current parts, so the value changes as parts are added.
    /// </summary>
    public string Status
    {
      get
      {
        return BundleGrading.DeriveSectionStatus(Parts.Select(p => p.Status));
      }
    }

    /// <summary>
    /// Counts parts whose normalized status is collected against all parts, then lists failed or
    /// partial ones with their reason code, using "unknown" when none is set. For example, three
    /// parts with one timed-out top-waits part gives "2 of 3 part(s) collected; problems: top-waits
    /// (timeout)."
    /// </summary>
    public string StatusDetail()
    {
      int collected = Parts.Count(p => BundleGrading.NormalizeStatus(p.Status) == "collected");
      var problems = Parts.Where(p => BundleGrading.NormalizeStatus(p.Status) == "failed" || BundleGrading.NormalizeStatus(p.Status) == "partial").Select(p => p.Name + " (" + (p.ReasonCode ?? "unknown") + ")").ToList();
      string detail = collected.ToString() + " of " + Parts.Count.ToString() + " part(s) collected";
      if (problems.Count > 0)
      {
        detail = detail + "; problems: " + string.Join(", ", problems);
      }
      return detail + ".";
    }

    /// <summary>
    /// Used for outcomes where no query ran, such as a missing table or a failed connection; the
    /// stored instance is also returned to the caller.
    /// </summary>
    public SectionPart AddPart(string name, string status, string reasonCode, string detail, object data)
    {
      var part = new SectionPart { Name = name, Status = status, ReasonCode = reasonCode, Detail = detail, Data = data };
      Parts.Add(part);
      return part;
    }
  }

  /// <summary>
  /// Bounded, read-only SQL collection.  Every command carries its own deadline, and a timeout, a
  /// permission denial and a generic query failure are distinct outcomes.  The reason code is
  /// derived from SQL Server's error number, never by reading the exception text.
  /// </summary>
  internal static class GuardedSql
  {
    /// <summary>
    /// Upper bound for both the connect timeout and each command timeout; the value actually used
    /// is lower when the collection clock is close to its end.
    /// </summary>
    public const int CommandTimeoutSeconds = 10;
    /// <summary>
    /// Overall budget, measured from BeginCollection, that all commands on the thread share.
    /// </summary>
    private const int CollectionTimeoutSeconds = 30;

    // One end-to-end collection deadline per thread; without a started clock only the
    // per-command deadline applies.
    [ThreadStatic]
    private static Stopwatch _collectionClock;

    /// <summary>
    /// The clock is thread-static, so this must be called on the same thread that then runs the
    /// queries; calling it again restarts the budget from zero.
    /// </summary>
    public static void BeginCollection()
    {
      _collectionClock = Stopwatch.StartNew();
    }

    /// <summary>
    /// A thread that is reused keeps its thread-static clock, so if this is not called, later
    /// collections on that thread inherit an expired budget and fail with the deadline reached.
    /// </summary>
    public static void EndCollection()
    {
      _collectionClock = null;
    }

    /// <summary>
    /// Returns an open connection with diagnostic session settings applied, and the caller owns and
    /// disposes it. If the collection deadline has already passed, GetRemainingSeconds throws
    /// TimeoutException before any connection attempt. If the settings batch fails, the connection
    /// is disposed and the exception is rethrown.
    /// </summary>
    public static SqlConnection Open()
    {
      var builder = new SqlConnectionStringBuilder(Dravobex.ContentCentral.BusinessObjects.DB.EsDefaultConnectionString)
      {
        // Bounded connection AND per-command deadlines.  The parts below are read-only and short;
        // a hung query engine must not hang the collector.
        ConnectTimeout = Math.Max(1, Math.Min(CommandTimeoutSeconds, GetRemainingSeconds()))
      };

      SqlConnection conn = new SqlConnection(builder.ConnectionString);
      conn.Open();
      try
      {
        // These settings last for the whole connection, so every later part reads without shared
        // locks and gives up on a lock after 5000 ms. That lock timeout surfaces as a SqlException
        // that RunPart grades as query-failed.
        using (SqlCommand cmd = new SqlCommand(
          // Diagnostics must observe the state of the engine without holding its locks or
          // perturbing victim selection.
          "SET LOCK_TIMEOUT 5000; SET DEADLOCK_PRIORITY LOW; SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;",
          conn))
        {
          // Even this setup command is charged against the shared deadline.
          cmd.CommandTimeout = GetCommandTimeout(conn);
          cmd.ExecuteNonQuery();
        }
      }
      catch
      {
        conn.Dispose();
        throw;
      }

      return conn;
    }

    /// <summary>True when <paramref name="twoPartName"/> (e.g. <c>dbo.ServiceCommand</c>) resolves,
    /// which handles schema versions that lack a table outright.</summary>
    public static bool ObjectExists(SqlConnection conn, string twoPartName)
    {
      // OBJECT_ID yields NULL for a name that does not resolve, and ADO.NET returns that as
      // DBNull, so both null and DBNull count as absent. The name is passed as a parameter rather
      // than spliced into the text.
      using (SqlCommand cmd = new SqlCommand("SELECT OBJECT_ID(@name)", conn))
      {
        cmd.CommandTimeout = GetCommandTimeout(conn);
        cmd.Parameters.AddWithValue("@name", twoPartName);
        object found = cmd.ExecuteScalar();
        return found != null && found != DBNull.Value;
      }
    }

    /// <summary>True when a column exists on the given table.</summary>
    public static bool ColumnExists(SqlConnection conn, string twoPartName, string columnName)
    {
      // COL_LENGTH is NULL when either the column or the table is missing, so a missing table also
      // reports false here.
      using (SqlCommand cmd = new SqlCommand("SELECT COL_LENGTH(@name, @col)", conn))
      {
        cmd.CommandTimeout = GetCommandTimeout(conn);
        cmd.Parameters.AddWithValue("@name", twoPartName);
        cmd.Parameters.AddWithValue("@col", columnName);
        object length = cmd.ExecuteScalar();
        return length != null && length != DBNull.Value;
      }
    }

    /// <summary>
    /// Run and project one part, grading any failure into a reason code.  <paramref name="project"/>
    /// should return a JSON-serializable value — never a raw <see cref="SqlDataReader"/>.
    /// </summary>
    public static SectionPart RunPart(SqlConnection conn, string name, string sql, Func<SqlDataReader, object> project)
    {
      // The try covers the timeout calculation, execution and projection, so a spent deadline, a
      // SqlException and any exception thrown by project all become a failed part, and the method
      // itself does not throw. The reader is disposed before the part is returned, which is why
      // project must copy values out.
      try
      {
        using (SqlCommand cmd = new SqlCommand(sql, conn))
        {
          cmd.CommandTimeout = GetCommandTimeout(conn);
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            object data = project(reader);
            return new SectionPart { Name = name, Status = "collected", Data = data };
          }
        }
      }
      catch (SqlException sqlEx)
      {
        // Graded by error number, not the message text: -2 is a timeout; 229, 230, 297 and 300
        // are permission denials.
        string reason = sqlEx.Number == -2
          ? "timeout"
          : (sqlEx.Number == 297 || sqlEx.Number == 300 || sqlEx.Number == 229 || sqlEx.Number == 230)
            ? "permission-denied"
            : "query-failed";

        // Detail carries only the error number and exception type, which keeps server message text
        // out of the bundle.
        return new SectionPart
        {
          Name = name,
          Status = "failed",
          ReasonCode = reason,
          Detail = "SQL error " + sqlEx.Number.ToString() + " (" + sqlEx.GetType().Name + ").",
        };
      }
      catch (TimeoutException timeoutEx)
      {
        // Raised by GetRemainingSeconds once the shared collection budget is spent, before the
        // command runs.
        return new SectionPart
        {
          Name = name,
          Status = "failed",
          ReasonCode = "collection-deadline-reached",
          Detail = timeoutEx.GetType().Name,
        };
      }
      catch (Exception ex)
      {
        // Anything else, such as a cast error inside project when a column has an unexpected type,
        // is graded query-failed.
        return new SectionPart { Name = name, Status = "failed", ReasonCode = "query-failed", Detail = ex.GetType().Name };
      }
    }

    /// <summary>
    /// Clamps the command timeout to between 1 and 10 seconds: with no clock it is 10, and with 6
    /// seconds left in the budget it is 6.
    /// </summary>
    private static int GetCommandTimeout(SqlConnection conn)
    {
      return Math.Max(1, Math.Min(CommandTimeoutSeconds, GetRemainingSeconds()));
    }

    /// <summary>
    /// Remaining seconds are rounded up, so 24.3 s elapsed gives 5.7 and then 6; with no clock the
    /// full 30 is returned, and a spent budget throws instead of returning 0.
    /// </summary>
    private static int GetRemainingSeconds()
    {
      double remaining = CollectionTimeoutSeconds - (_collectionClock == null ? 0d : _collectionClock.Elapsed.TotalSeconds);
      if (remaining <= 0d)
      {
        throw new TimeoutException("The diagnostics SQL collection deadline was reached.");
      }

      return (int)Math.Ceiling(remaining);
    }
  }

  /// <summary>
  /// Structured facts gathered by the SQL health section.  A fact the collector could NOT read
  /// stays <c>null</c>.
  /// </summary>
  public sealed class SqlHealthFacts
  {
    /// <summary>
    /// Copied from database-options even when that part failed, so it is null only when the flag
    /// itself was never read.
    /// </summary>
    public bool? AutoShrinkOn { get; set; }

    /// <summary>
    /// True when at least one ROWS file grows by percent; set only when the database-files part was
    /// collected.
    /// </summary>
    public bool? AnyPercentGrowthDataFile { get; set; }

    public string Edition { get; set; }
    public string ProductVersion { get; set; }

    /// <summary>
    /// Sum of ROWS file sizes only, so log files are excluded.
    /// </summary>
    public double? DbSizeGb { get; set; }

    /// <summary>
    /// Holds one entry per queue table whose part was collected; missing or failed tables add
    /// nothing.
    /// </summary>
    public List<QueueFact> Queues { get; private set; }

    public SqlHealthFacts()
    {
      Queues = new List<QueueFact>();
    }
  }

  /// <summary>Collects the <c>sql-health</c> section and its structured facts.</summary>
  public static class SqlHealthCollector
  {
    /// <summary>The application's own queue tables, with the column to group by.
    /// <c>StalledRuleApplies</c> is OFF for the user work lists and approval steps, where a
    /// backlog is normal operation rather than evidence of stuck work.</summary>
    private sealed class QueueDef
    {
      /// <summary>
      /// Two-part name used for the existence check and also spliced into the query text as is.
      /// </summary>
      public string Table;
      /// <summary>
      /// A SQL expression rather than a bare column, spliced into both the select list and GROUP
      /// BY; the cast on the export queue status makes its groups render as text.
      /// </summary>
      public string GroupBy;
      public bool StalledRuleApplies;
    }

    /// <summary>
    /// Array order sets the order of the queue parts and of the QueueFact entries.
    /// </summary>
    private static readonly QueueDef[] QueueDefs = new QueueDef[]
    {
      new QueueDef { Table = "dbo.ServiceCommand", GroupBy = "[Service]", StalledRuleApplies = true },
      new QueueDef { Table = "dbo.PostScanDocument", GroupBy = "[QueueType]", StalledRuleApplies = true },
      new QueueDef { Table = "dbo.MakeSearchable", GroupBy = "[MakeSearchableAction]", StalledRuleApplies = true },
      new QueueDef { Table = "dbo.WorkflowExportQueueItem", GroupBy = "CAST([Status] AS nvarchar(20))", StalledRuleApplies = true },
      new QueueDef { Table = "dbo.WorkQueueDocument", GroupBy = "[Type]", StalledRuleApplies = false },
      new QueueDef { Table = "dbo.ApprovalProcessStep", GroupBy = "[Direction]", StalledRuleApplies = false },
    };

    /// <summary>
    /// Always returns a section and assigns facts, even when no connection can be opened; in that
    /// case the section holds a single connection part and the facts stay null or empty. All parts
    /// share one connection and run in a fixed order, and because RunPart does not throw, a failed
    /// part does not stop the ones after it.
    /// </summary>
    public static SectionResult Collect(out SqlHealthFacts facts)
    {
      SqlHealthFacts workingFacts = new SqlHealthFacts();
      SectionResult section = new SectionResult { Key = "sql-health", Label = "SQL engine health and application queues", FileName = "sql-health.txt" };

      try
      {
        using (SqlConnection conn = GuardedSql.Open())
        {
          CollectServerIdentity(conn, section, workingFacts);
          CollectDatabaseOptions(conn, section, workingFacts);
          CollectConfiguration(conn, section);
          CollectDatabaseFiles(conn, section, workingFacts);
          CollectWaits(conn, section);
          CollectBlockingAndGrants(conn, section);
          CollectIoLatency(conn, section);
          CollectBackups(conn, section);
          CollectQueues(conn, section, workingFacts);
        }
      }
      catch (Exception ex)
      {
        // Any exception escaping the connection block, including the deadline TimeoutException
        // from Open, is recorded as one connection part; parts already added are kept.
        section.AddPart("connection", "failed", "connection-failed", "Could not open the database connection (" + ex.GetType().Name + ").", null);
      }

      // The text is rendered only after every part exists, so it also reflects a connection
      // failure.
      section.Text = RenderText(section);
      facts = workingFacts;
      return section;
    }

    // -- Parts ------------------------------------------------------------

    private static void CollectServerIdentity(SqlConnection conn, SectionResult section, SqlHealthFacts facts)
    {
      // These are assigned inside the projection and copied to facts whatever the part's status,
      // so they hold what was read before any failure, or null.
      string edition = null;
      string productVersion = null;

      SectionPart part = GuardedSql.RunPart(conn, "server-identity",
        "SELECT CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(50)), CAST(SERVERPROPERTY('Edition') AS nvarchar(100)), CAST(SERVERPROPERTY('ProductLevel') AS nvarchar(50)), CAST(SERVERPROPERTY('ProductUpdateLevel') AS nvarchar(50)), DB_NAME()",
        reader =>
        {
          // A SELECT with no FROM always returns one row; DB_NAME reports the database the
          // connection is using.
          reader.Read();
          productVersion = reader.IsDBNull(0) ? null : reader.GetString(0);
          edition = reader.IsDBNull(1) ? null : reader.GetString(1);
          return new
          {
            product_version = productVersion,
            edition = edition,
            product_level = reader.IsDBNull(2) ? null : reader.GetString(2),
            product_update_level = reader.IsDBNull(3) ? null : reader.GetString(3),
            database_name = reader.IsDBNull(4) ? null : reader.GetString(4),
          };
        });

      section.Parts.Add(part);
      facts.Edition = edition;
      facts.ProductVersion = productVersion;
    }

    private static void CollectDatabaseOptions(SqlConnection conn, SectionResult section, SqlHealthFacts facts)
    {
      // autoShrink is read before the other columns are projected, so the fact can be set even if
      // a later read fails the part.
      bool? autoShrink = null;
      SectionPart part = GuardedSql.RunPart(conn, "database-options",
        "SELECT compatibility_level, recovery_model_desc, is_read_committed_snapshot_on, is_auto_close_on, is_auto_shrink_on, is_auto_create_stats_on, is_auto_update_stats_on FROM sys.databases WHERE database_id = DB_ID()",
        reader =>
        {
          // The filter on DB_ID limits sys.databases to the current database's single row.
          reader.Read();
          autoShrink = reader.GetBoolean(4);
          return new
          {
            compatibility_level = reader.GetByte(0),
            recovery_model = reader.GetString(1),
            is_read_committed_snapshot_on = reader.GetBoolean(2),
            is_auto_close_on = reader.GetBoolean(3),
            is_auto_shrink_on = reader.GetBoolean(4),
            is_auto_create_stats_on = reader.GetBoolean(5),
            is_auto_update_stats_on = reader.GetBoolean(6),
          };
        });
      section.Parts.Add(part);
      facts.AutoShrinkOn = autoShrink;
    }

    private static void CollectConfiguration(SqlConnection conn, SectionResult section)
    {
      // Only four named settings are read; value_in_use is cast to bigint so GetInt64 fits every
      // row.
      section.Parts.Add(GuardedSql.RunPart(conn, "server-configuration",
        "SELECT [name], CAST(value_in_use AS bigint) FROM sys.configurations WHERE [name] IN ('max server memory (MB)','max degree of parallelism','cost threshold for parallelism','optimize for ad hoc workloads') ORDER BY [name]",
        reader =>
        {
          var rows = new List<object>();
          while (reader.Read())
          {
            rows.Add(new { name = reader.GetString(0), value_in_use = reader.GetInt64(1) });
          }
          return rows;
        }));
    }

    private static void CollectDatabaseFiles(SqlConnection conn, SectionResult section, SqlHealthFacts facts)
    {
      // File sizes are in 8 KB pages; reported here in MB.
      double totalMb = 0;
      bool anyPercentData = false;

      // Sizes come in 8 KB pages and are turned into whole MB in SQL: 1,280,000 pages times 8 is
      // 10,240,000 KB, and divided by 1024 gives 10,000 MB.
      SectionPart part = GuardedSql.RunPart(conn, "database-files",
        "SELECT [name], type_desc, CAST(size AS bigint) * 8 / 1024, CAST(FILEPROPERTY([name], 'SpaceUsed') AS bigint) * 8 / 1024, is_percent_growth, CAST(growth AS bigint), CAST(max_size AS bigint) FROM sys.database_files ORDER BY type_desc, [name]",
        reader =>
        {
          var rows = new List<object>();
          while (reader.Read())
          {
            long sizeMb = reader.GetInt64(2);
            bool isPercentGrowth = reader.GetBoolean(4);
            string typeDesc = reader.GetString(1);
            // Only ROWS files count toward the size total and the percent-growth flag.
            if (typeDesc == "ROWS")
            {
              totalMb += sizeMb;
            }
            if (isPercentGrowth && typeDesc == "ROWS")
            {
              anyPercentData = true;
            }

            // growth_raw and max_size_raw are left as SQL Server reports them; growth is a percent
            // when is_percent_growth is true and a page count otherwise.
            rows.Add(new
            {
              name = reader.GetString(0),
              type = typeDesc,
              size_mb = sizeMb,
              used_mb = reader.IsDBNull(3) ? (long?)null : reader.GetInt64(3),
              is_percent_growth = isPercentGrowth,
              growth_raw = reader.GetInt64(5),
              max_size_raw = reader.GetInt64(6),
            });
          }
          return rows;
        });
      section.Parts.Add(part);

      // Facts are updated only on success, so a total summed before a failure never reaches them.
      // For example, data files of 10,000 and 2,288 MB give 12,288 / 1024 = 12 GB.
      if (part.Status == "collected")
      {
        facts.DbSizeGb = totalMb / 1024.0;
        facts.AnyPercentGrowthDataFile = anyPercentData;
      }
    }

    private static void CollectWaits(SqlConnection conn, SectionResult section)
    {
      // Returns the 15 largest cumulative wait types after dropping the listed idle and background
      // waits.
      section.Parts.Add(GuardedSql.RunPart(conn, "top-waits",
        "SELECT TOP (15) wait_type, waiting_tasks_count, wait_time_ms, signal_wait_time_ms FROM sys.dm_os_wait_stats WHERE wait_type NOT IN ('SLEEP_TASK','BROKER_TASK_STOP','BROKER_TO_FLUSH','SQLTRACE_BUFFER_FLUSH','CLR_AUTO_EVENT','CLR_MANUAL_EVENT','LAZYWRITER_SLEEP','SLEEP_SYSTEMTASK','WAITFOR','HADR_FILESTREAM_IOMGR_IOCOMPLETION','CHECKPOINT_QUEUE','REQUEST_FOR_DEADLOCK_SEARCH','XE_TIMER_EVENT','XE_DISPATCHER_WAIT','LOGMGR_QUEUE','FT_IFTS_SCHEDULER_IDLE_WAIT','BROKER_EVENTHANDLER','BROKER_RECEIVE_WAITFOR','ONDEMAND_TASK_QUEUE','DBMIRROR_EVENTS_QUEUE','DBMIRRORING_CMD','DISPATCHER_QUEUE_SEMAPHORE','SQLTRACE_INCREMENTAL_FLUSH_SLEEP','DIRTY_PAGE_POLL','SP_SERVER_DIAGNOSTICS_SLEEP','QDS_PERSIST_TASK_MAIN_LOOP_SLEEP','QDS_CLEANUP_STALE_QUERIES_TASK_MAIN_LOOP_SLEEP','QDS_ASYNC_QUEUE') ORDER BY wait_time_ms DESC",
        reader =>
        {
          var rows = new List<object>();
          while (reader.Read())
          {
            rows.Add(new
            {
              wait_type = reader.GetString(0),
              waiting_tasks_count = reader.GetInt64(1),
              wait_time_ms = reader.GetInt64(2),
              signal_wait_time_ms = reader.GetInt64(3),
            });
          }
          return rows;
        }));
    }

    private static void CollectBlockingAndGrants(SqlConnection conn, SectionResult section)
    {
      // sys.dm_exec_requests and sys.dm_exec_query_memory_grants need VIEW SERVER STATE; the part
      // reports permission-denied rather than masking it as zero blockers.
      section.Parts.Add(GuardedSql.RunPart(conn, "blocking-and-memory-grants",
        "SELECT (SELECT COUNT(*) FROM sys.dm_exec_requests WHERE blocking_session_id <> 0), (SELECT COUNT(*) FROM sys.dm_exec_query_memory_grants WHERE grant_time IS NULL)",
        reader =>
        {
          // Both counts are scalar subqueries in a SELECT without FROM, so exactly one row comes
          // back, and COUNT(*) is int, matching GetInt32. A NULL grant_time marks a query still
          // waiting for its memory grant.
          reader.Read();
          return new
          {
            blocked_sessions = reader.GetInt32(0),
            pending_memory_grants = reader.GetInt32(1),
          };
        }));
    }

    private static void CollectIoLatency(SqlConnection conn, SectionResult section)
    {
      // Average stall per I/O is computed in integer SQL, and the CASE avoids dividing by zero:
      // 5,000 ms of read stall over 1,000 reads gives 5, while a file with no reads gives 0.
      section.Parts.Add(GuardedSql.RunPart(conn, "file-io-latency",
        "SELECT mf.[name], mf.type_desc, vfs.num_of_reads, CASE WHEN vfs.num_of_reads = 0 THEN 0 ELSE vfs.io_stall_read_ms / vfs.num_of_reads END, vfs.num_of_writes, CASE WHEN vfs.num_of_writes = 0 THEN 0 ELSE vfs.io_stall_write_ms / vfs.num_of_writes END FROM sys.dm_io_virtual_file_stats(DB_ID(), NULL) vfs JOIN sys.database_files mf ON vfs.[file_id] = mf.[file_id]",
        reader =>
        {
          var rows = new List<object>();
          while (reader.Read())
          {
            rows.Add(new
            {
              name = reader.GetString(0),
              type = reader.GetString(1),
              num_of_reads = reader.GetInt64(2),
              avg_read_stall_ms = reader.GetInt64(3),
              num_of_writes = reader.GetInt64(4),
              avg_write_stall_ms = reader.GetInt64(5),
            });
          }
          return rows;
        }));
    }

    private static void CollectBackups(SqlConnection conn, SectionResult section)
    {
      // msdb.dbo.backupset needs msdb SELECT; a denial is graded, not swallowed.
      section.Parts.Add(GuardedSql.RunPart(conn, "latest-backups",
        "SELECT [type], MAX(backup_finish_date) FROM msdb.dbo.backupset WHERE database_name = DB_NAME() GROUP BY [type]",
        reader =>
        {
          var rows = new List<object>();
          while (reader.Read())
          {
            rows.Add(new
            {
              backup_type = reader.GetString(0),
              last_backup_utc = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1),
            });
          }
          return rows;
        }));
    }

    private static void CollectQueues(SqlConnection conn, SectionResult section, SqlHealthFacts facts)
    {
      // Each queue becomes its own part, and the try inside the loop keeps one table's failure
      // from stopping the others.
      foreach (QueueDef queue in QueueDefs)
      {
        string partName = "queue " + queue.Table;
        try
        {
          // The existence check runs outside RunPart, so its errors, including a deadline
          // TimeoutException, reach the catch below as query-failed.
          if (!GuardedSql.ObjectExists(conn, queue.Table))
          {
            section.AddPart(partName, "not-applicable", "table-missing", "Table does not exist in this schema version.", null);
            continue;
          }

          // Two result sets: totals with the CreatedUtc range, then the ten largest groups. A
          // table without CreatedUtc or the group column fails in SQL and RunPart grades it
          // query-failed.
          string sql =
            "SELECT COUNT(*), MIN([CreatedUtc]), MAX([CreatedUtc]) FROM " + queue.Table + "; " +
            "SELECT TOP (10) " + queue.GroupBy + ", COUNT(*) FROM " + queue.Table + " GROUP BY " + queue.GroupBy + " ORDER BY COUNT(*) DESC";

          int depth = 0;
          DateTime? oldest = null;
          DateTime? newest = null;
          SectionPart part = GuardedSql.RunPart(conn, partName, sql, reader =>
          {
            // An aggregate with no GROUP BY always returns one row; on an empty table the count is
            // 0 and MIN and MAX are NULL.
            reader.Read();
            depth = reader.GetInt32(0);
            oldest = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1);
            newest = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);

            var breakdown = new List<object>();
            // Moves to the breakdown set; group values are rendered with ToString, and NULL
            // becomes "(null)".
            if (reader.NextResult())
            {
              while (reader.Read())
              {
                breakdown.Add(new { group = reader.IsDBNull(0) ? "(null)" : reader.GetValue(0).ToString(), count = reader.GetInt32(1) });
              }
            }
            return new
            {
              table = queue.Table,
              row_count = depth,
              oldest_created_utc = oldest,
              newest_created_utc = newest,
              top_breakdown = breakdown,
            };
          });
          section.Parts.Add(part);

          // The captured depth and oldest values are trusted only when the projection finished, so
          // a failed queue adds no fact.
          if (part.Status == "collected")
          {
            facts.Queues.Add(new QueueFact
            {
              Name = queue.Table,
              Depth = depth,
              OldestUtc = oldest,
              StalledRuleApplies = queue.StalledRuleApplies,
            });
          }
        }
        catch (Exception ex)
        {
          // Reports only the exception type name, with no message text.
          section.AddPart(partName, "failed", "query-failed", ex.GetType().Name, null);
        }
      }
    }

    /// <summary>
    /// Writes a fixed header, then each part as a heading with its status, an indented detail line
    /// and, when present, its data as indented JSON.
    /// </summary>
    private static string RenderText(SectionResult section)
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("# SQL engine health and application queues");
      sb.AppendLine("# Every query is read-only, bounded, and individually graded.");
      sb.AppendLine("# A part graded permission-denied means the app's SQL login lacks VIEW SERVER STATE");
      sb.AppendLine("# (or msdb access) — that is an evidence gap, not a healthy result.");
      sb.AppendLine();

      foreach (SectionPart part in section.Parts)
      {
        // Status is upper-cased and the reason code appended when present, for example "## queue
        // dbo.ServiceCommand  [NOT-APPLICABLE: table-missing]".
        sb.AppendLine("## " + part.Name + "  [" + part.Status.ToUpperInvariant()
          + (part.ReasonCode != null ? ": " + part.ReasonCode : "") + "]");
        if (!string.IsNullOrEmpty(part.Detail))
        {
          sb.AppendLine("   " + part.Detail);
        }
        if (part.Data != null)
        {
          sb.AppendLine(JsonConvert.SerializeObject(part.Data, Formatting.Indented));
        }
        sb.AppendLine();
      }

      return sb.ToString();
    }
  }
}
