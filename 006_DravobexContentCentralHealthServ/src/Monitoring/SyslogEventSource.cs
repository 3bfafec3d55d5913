/*
 * Reads forwardable log events in bounded batches from two kinds of source: the audit table
 * dbo.LogEntry or diagnostic table dbo.Log, ordered by an 8-byte ForwardingVersion rowversion, and
 * the "ContentCentral" Windows event log, ordered by record id. A caller first obtains a boundary
 * (upper limit and start), then calls ReadSqlAsync or ReadWindows with a half-open range [next,
 * upper) and feeds each returned batch.Next back in, repeating while MayHaveMore is set. Rows are
 * turned into SyslogEvent values with normalized kind, action, outcome and severity; rows dropped
 * by settings or severity still advance the cursor. The Windows anchor helpers let a caller check
 * that a saved record id still names the same event.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Monitoring
{
	internal static class SyslogEventSource
	{
		private const int BatchSize = 128;
		/// <summary>
		/// Longest single ReadEvent wait.
		/// </summary>
		private static readonly TimeSpan WindowsReadTimeout = TimeSpan.FromSeconds(2);
		private const string AuditQuery = @"
SELECT TOP (128) ForwardingVersion, CreatedUtc, Id, Action, LoginStatus,
    CASE WHEN @identity = 1 THEN DomainUserName END,
    CASE WHEN @identity = 1 THEN IPAddress END
FROM dbo.LogEntry
WHERE ForwardingVersion >= @next AND ForwardingVersion < @upper
ORDER BY ForwardingVersion;";
		private const string DiagnosticQuery = @"
SELECT TOP (128) ForwardingVersion, [Timestamp], LogID, Severity, EventID, ProcessName
FROM dbo.Log
WHERE ForwardingVersion >= @next AND ForwardingVersion < @upper
ORDER BY ForwardingVersion;";

		internal static async Task<(ulong Upper, ulong Start)> ReadSqlBoundaryAsync(
			SqlConnection connection, bool audit, CancellationToken token)
		{
			string schemaQuery = audit
				? "SELECT TOP (0) ForwardingVersion, CreatedUtc, Id, Action, LoginStatus, DomainUserName, IPAddress FROM dbo.LogEntry;"
				: "SELECT TOP (0) ForwardingVersion, [Timestamp], LogID, Severity, EventID, ProcessName FROM dbo.Log;";
			const string anchorQuery = @"
SELECT MIN_ACTIVE_ROWVERSION(), @@DBTS
FROM dbo.admLOAValidation
WHERE ID = 1 AND Version >= 354 AND COL_LENGTH(@source, 'ForwardingVersion') = 8;";
			using (var command = new SqlCommand(anchorQuery + schemaQuery, connection))
			{
				command.Parameters.Add("@source", SqlDbType.NVarChar, BatchSize).Value = audit ? "dbo.LogEntry" : "dbo.Log";
				command.CommandTimeout = 5;
				using (var reader = await command.ExecuteReaderAsync(token))
				{
					if (!await reader.ReadAsync(token))
						throw new InvalidDataException("The syslog database schema is not ready. Complete the Content Central upgrade.");
					// Rowversions are big-endian; bytes 00 00 00 00 00 00 01 2C read as 300. The
					// checked add throws on overflow instead of wrapping.
					ulong upper = ReadVersion((byte[])reader.GetValue(0));
					ulong nextVersion = checked(ReadVersion((byte[])reader.GetValue(1)) + 1);
					if (!await reader.NextResultAsync(token))
						throw new InvalidDataException("Could not verify read access to the syslog source.");
					return (upper, nextVersion);
				}
			}
		}
		/// <summary>
		/// Returns an empty batch with Next unchanged when the range is empty.
		/// </summary>
		internal static async Task<SyslogBatch> ReadSqlAsync(SqlConnection connection, bool audit, ulong next, ulong upper,
			SyslogSettings settings, CancellationToken token)
		{
			var batch = new SyslogBatch { Next = next };
			if (next >= upper) return batch;
			int scanned = 0;
			using (var command = new SqlCommand(audit ? AuditQuery : DiagnosticQuery, connection))
			{
				command.CommandTimeout = 5;
				command.Parameters.Add("@next", SqlDbType.Binary, 8).Value = WriteVersion(next);
				command.Parameters.Add("@upper", SqlDbType.Binary, 8).Value = WriteVersion(upper);
				if (audit) command.Parameters.Add("@identity", SqlDbType.Bit).Value = settings.IncludeIdentity;
				using (var reader = await command.ExecuteReaderAsync(token))
				{
					while (await reader.ReadAsync(token))
					{
						// Next moves past every scanned row, including rows filtered out below, so
						// they are not read again.
						scanned++; batch.Next = checked(ReadVersion((byte[])reader.GetValue(0)) + 1);
						var entry = new SyslogEvent { Timestamp = DateTime.SpecifyKind(reader.GetDateTime(1), DateTimeKind.Utc) };
						if (audit)
						{
							entry.Id = reader.GetGuid(2).ToString("D");
							string action = reader.GetString(3);
							bool isLogin = IsLoginAction(action);
							// Login rows are dropped when Authentication is off, all other actions
							// when Activity is off.
							if (isLogin ? !settings.Authentication : !settings.Activity) continue;
							entry.Kind = isLogin ? "authentication" : "activity";
							entry.Action = isLogin ? "Login" : ClassifyAction(action);
							entry.Outcome = isLogin ? ClassifyOutcome(reader.IsDBNull(4) ? null : reader.GetString(4)) : null;
							// Any login outcome other than success, including "unknown", gets
							// warning severity 4; everything else 6.
							entry.Severity = isLogin && entry.Outcome != "success" ? 4 : 6;
							if (settings.IncludeIdentity)
							{
								entry.UserName = reader.GetString(5);
								// The address is kept only when it parses, in IPAddress's
								// normalized text form.
								IPAddress address; if (IPAddress.TryParse(reader.GetString(6), out address)) entry.ClientIp = address.ToString();
							}
						}
						else
						{
							entry.Id = "sql-" + reader.GetInt32(2).ToString(CultureInfo.InvariantCulture);
							entry.Kind = "diagnostic"; entry.Component = ClassifyProcess(reader.GetString(5));
							// Only Critical, Error and Warning rows (2 to 4) are forwarded.
							entry.Severity = ClassifySeverity(reader.GetString(3)); if (entry.Severity > 4) continue;
							if (!reader.IsDBNull(4)) entry.Code = reader.GetInt32(4);
						}
						batch.Events.Add(entry);
					}
				}
			}
			// Fewer than 128 rows means the range is exhausted, so Next jumps to upper. Example:
			// next 100, upper 500, rows at 120, 130 and 140 give Next 141, then 500 with
			// MayHaveMore false.
			batch.MayHaveMore = scanned == BatchSize; if (!batch.MayHaveMore) batch.Next = upper; return batch;
		}
		/// <summary>
		/// "Edit" passes straight through; otherwise the first enum in this order that names the
		/// action supplies its canonical spelling, and anything unmatched becomes "Other".
		/// </summary>
		private static string ClassifyAction(string action)
		{
			if (action == "Edit") return action;
			return KnownAction<LogEntry.ActionType>(action)
				?? KnownAction<LogEntry.CaptureActionType>(action)
				?? KnownAction<LogEntry.PreCaptureActionType>(action)
				?? KnownAction<LogEntry.CheckInActionType>(action)
				?? KnownAction<LogEntry.SignatureActionType>(action)
				?? "Other";
		}
		/// <summary>
		/// Case-insensitive parse; the round-trip check rejects numeric or combined input that maps
		/// onto a member, and IsDefined rejects numbers with no member, so only real member names
		/// return.
		/// </summary>
		private static string KnownAction<T>(string action) where T : struct
		{
			T parsed;
			if (!Enum.TryParse(action, true, out parsed) ||
				!string.Equals(parsed.ToString(), action, StringComparison.OrdinalIgnoreCase) ||
				!Enum.IsDefined(typeof(T), parsed)) return null;
			return parsed.ToString();
		}
		private static string ClassifyProcess(string value)
		{
			// Keeps the text after the last slash or backslash; with neither, Max(-1, -1) + 1 is 0
			// and the whole value is kept. Example: "C:\inetpub\w3wp.exe" becomes "w3wp", then
			// "website".
			string name = value.Substring(Math.Max(value.LastIndexOf('/'), value.LastIndexOf('\\')) + 1);
			if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) name = name.Substring(0, name.Length - 4);
			switch (name.ToUpperInvariant())
			{
				case "IIS EXPRESS": case "IISEXPRESS": case "W3WP": return "website";
				case "DRAVOBEX.CONTENTCENTRAL.CAPTURESERVICE": return "capture-service";
				case "DRAVOBEX.CONTENTCENTRAL.CATALOGSERVICE": return "catalog-service";
				case "DRAVOBEX.CONTENTCENTRAL.INTEGRATIONSERVICE": return "integration-service";
				case "DRAVOBEX.CONTENTCENTRAL.WORKFLOWSERVICE": return "workflow-service";
				case "DRAVOBEX.CONTENTCENTRAL.HEALTHSERVICE": return "health-service";
				default: return "database-log";
			}
		}
		private static bool IsLoginAction(string action)
		{
			var parsed = action.ToUpperInvariant();
			// Case-insensitive match against several spellings of the login action.
			return parsed == "LOGIN" || parsed == "INLOGGEN" || parsed == "INICIAR SESIÓN" || parsed == "CONNEXION";
		}
		private static string ClassifyOutcome(string outcome)
		{
			// Null outcome falls to the default and yields "unknown".
			switch (outcome?.ToUpperInvariant())
			{
				case "SUCCESS": case "SUCCES": case "SUCCÈS": case "ÉXITO": return "success";
				case "FAILURE": case "MISLUKT": case "INVALID": case "FALLA": case "ÉCHEC": return "failure";
				case "LOCKED": return "locked";
				case "EXPIRED": return "expired";
				case "MFAFAIL": return "mfa_failed";
				case "MFARECV": return "mfa_recovery_failed";
				case "SSOUSER": return "sso_user_unknown";
				case "SSODENY": return "sso_user_disabled";
				default: return "unknown";
			}
		}
		/// <summary>
		/// Numbers follow syslog severities: critical 2, error 3, warning 4, informational 6 for
		/// anything else, including null.
		/// </summary>
		private static int ClassifySeverity(string severity)
		{
			if (String.Equals(severity, "Critical", StringComparison.OrdinalIgnoreCase)) return 2;
			if (String.Equals(severity, "Error", StringComparison.OrdinalIgnoreCase)) return 3;
			if (String.Equals(severity, "Warning", StringComparison.OrdinalIgnoreCase)) return 4;
			return 6;
		}
		/// <summary>
		/// Reads the newest record (reverse order); upper is its id + 1 and its creation ticks
		/// serve as the anchor. An empty log gives (1, 0).
		/// </summary>
		internal static (ulong Upper, long UtcTicks) ReadWindowsBoundary(CancellationToken token)
		{
			using (var reader = OpenWindowsReader("*", true))
			using (EventRecord record = ReadWindowsRecord(reader, token))
				return record == null ? (1, 0) : (checked((ulong)record.RecordId.Value + 1), ReadCreationTicks(record));
		}
		/// <summary>
		/// True only when the record with that id still exists and has the same creation time.
		/// </summary>
		internal static bool IsWindowsAnchorCurrent(ulong recordId, long expectedUtcTicks, CancellationToken token)
		{
			using (var reader = OpenWindowsReader("*[System[EventRecordID = " + recordId.ToString(CultureInfo.InvariantCulture) + "]]"))
			using (EventRecord record = ReadWindowsRecord(reader, token))
				return record != null && ReadCreationTicks(record) == expectedUtcTicks;
		}
		private static long ReadCreationTicks(EventRecord record)
		{
			return record.TimeCreated == null ? 0 : record.TimeCreated.Value.ToUniversalTime().Ticks;
		}
		/// <summary>
		/// Oldest record id, or 1 when the log is empty.
		/// </summary>
		internal static ulong ReadWindowsStart(CancellationToken token)
		{
			using (var reader = OpenWindowsReader("*"))
			using (EventRecord record = ReadWindowsRecord(reader, token)) return record == null ? 1 : (ulong)record.RecordId.Value;
		}
		internal static SyslogBatch ReadWindows(ulong next, ulong upper, CancellationToken token)
		{
			var batch = new SyslogBatch { Next = next };
			if (next >= upper) return batch;
			var query = string.Format(CultureInfo.InvariantCulture,
				"*[System[EventRecordID >= {0} and EventRecordID < {1}]]", next, upper);
			using (var reader = OpenWindowsReader(query))
			{
				// MayHaveMore ends true only when the 128th record was read; unlike the SQL path,
				// Next stays just past the last record read.
				for (int scanned = 0; scanned < BatchSize; scanned++)
				{
					token.ThrowIfCancellationRequested();
					using (EventRecord record = ReadWindowsRecord(reader, token))
					{
						if (record == null) break;
						ulong ordinal = (ulong)record.RecordId.Value; if (scanned == 0) batch.FirstWindowsRecord = ordinal;
						batch.Next = checked(ordinal + 1);
						batch.PreviousRecordUtcTicks = ReadCreationTicks(record);
						batch.MayHaveMore = scanned == BatchSize - 1;
						// Windows levels 1 to 3 (critical, error, warning) become severities 2 to
						// 4, matching the SQL mapping; records without a time or level still
						// advance the cursor.
						if (record.TimeCreated == null || record.Level == null || record.Level < 1 || record.Level > 3) continue;
						// Event 27401 from the health service's own source is never forwarded.
						if (record.ProviderName == "AdmCCHealthSvc" && record.Id == 27401) continue;
						batch.Events.Add(new SyslogEvent {
							Id = "windows-" + record.RecordId.Value.ToString(CultureInfo.InvariantCulture),
							Timestamp = record.TimeCreated.Value.ToUniversalTime(), Kind = "diagnostic",
							Component = record.ProviderName, Severity = record.Level.Value + 1, Code = record.Id
						});
					}
				}
			}
			return batch;
		}
		/// <summary>
		/// Cancellation calls CancelReading so a blocked read returns; the resulting
		/// EventLogException becomes OperationCanceledException, while other EventLogExceptions
		/// propagate.
		/// </summary>
		private static EventRecord ReadWindowsRecord(EventLogReader reader, CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			using (token.Register(() => { try { reader.CancelReading(); } catch (EventLogException) { } }))
				try { return reader.ReadEvent(WindowsReadTimeout); }
				catch (EventLogException) when (token.IsCancellationRequested) { throw new OperationCanceledException(token); }
		}
		/// <summary>
		/// Reverse direction returns the newest records first.
		/// </summary>
		private static EventLogReader OpenWindowsReader(string filter, bool reverse = false)
		{
			return new EventLogReader(new EventLogQuery("ContentCentral", PathType.LogName, filter) { ReverseDirection = reverse });
		}
		private static ulong ReadVersion(byte[] bytes)
		{
			ulong value = 0; foreach (byte item in bytes) value = (value << 8) | item; return value;
		}
		private static byte[] WriteVersion(ulong value)
		{
			// Inverse of ReadVersion, filled from the last byte: 300 becomes 00 00 00 00 00 00 01
			// 2C.
			var bytes = new byte[8]; for (int index = bytes.Length - 1; index >= 0; index--) { bytes[index] = (byte)value; value >>= 8; }
			return bytes;
		}
	}
}
