/*
 * Forwards audit records and SQL diagnostics read from SQL Server, plus Windows event-log records,
 * to a syslog server over TLS. The settings key under the registry decides which sources run.
 * RunAsync starts one RunSourceAsync loop per enabled source. Each loop calls a poll method that
 * reads a batch after a checkpoint, sends it with DeliverAsync, and only then stores the new
 * checkpoint in a registry subkey chosen by OpenCheckpoint. Encode turns each SyslogEvent into an
 * octet-counted RFC 5424 frame with a JSON body, and each batch goes over its own TLS connection.
 * Status and failures go to the Windows event log through WriteStatus, rate-limited per source.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.HealthService.Monitoring
{
    internal static class SyslogForwarder
    {
        /// <summary>
        /// Every entry written by WriteStatus carries this event ID.
        /// </summary>
        internal const int StatusEventId = 27401;
        /// <summary>
        /// Idle wait after a poll that reports nothing more to read; a backlog is re-polled after
        /// 100 ms instead.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(3);
        /// <summary>
        /// One deadline for a whole batch: connect, TLS handshake and every frame write share these
        /// ten seconds.
        /// </summary>
        private static readonly TimeSpan NetworkTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Runs until the token is cancelled. The registry key stays open for the whole run because
        /// every poll opens its checkpoint subkey beneath it, so it must not be disposed before
        /// WhenAll completes.
        /// </summary>
        internal static async Task RunAsync(CancellationToken token)
        {
            try
            {
                // The view follows the OS bitness, so a 32-bit process on 64-bit Windows still
                // reads the 64-bit SOFTWARE hive.
                using (var registry = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine,
                    Environment.Is64BitOperatingSystem
                        ? RegistryView.Registry64
                        : RegistryView.Registry32))
                using (var config = registry.OpenSubKey(@"SOFTWARE\Dravobex\Content Central\Syslog"))
                {
                    // Syslog is optional. Do not touch SQL unless it is enabled.
                    var settings = SyslogSettings.Load(config);
                    if (settings == null) return;
                    var loops = new List<Task>();
                    // Authentication and activity records share one audit loop and one checkpoint;
                    // both flags are part of that checkpoint's fingerprint, so changing either
                    // starts a fresh cursor.
                    if (settings.Authentication || settings.Activity)
                    {
                        loops.Add(RunSourceAsync(
                            "audit",
                            () => PollSqlAsync(registry, settings, true, token),
                            token));
                    }
                    // Diagnostics runs two independent loops, one over SQL and one over the
                    // Windows event log, each with its own checkpoint and backoff.
                    if (settings.Diagnostics)
                    {
                        loops.Add(RunSourceAsync(
                            "SQL diagnostics",
                            () => PollSqlAsync(registry, settings, false, token),
                            token));
                        // Captured by the gap callback and kept across polls, so a log that keeps
                        // losing records yields at most one warning every five minutes.
                        var nextGapWarningUtc = DateTime.MinValue;
                        loops.Add(RunSourceAsync(
                            "Windows diagnostics",
                            () => PollWindowsAsync(registry, settings, () =>
                            {
                                if (DateTime.UtcNow < nextGapWarningUtc) return;
                                nextGapWarningUtc = DateTime.UtcNow.AddMinutes(5);
                                WriteStatus(
                                    "The Content Central Windows event log was cleared or " +
                                    "some records expired before forwarding.",
                                    EventLogEntryType.Warning);
                            }, token),
                            token));
                    }
                    // Each loop runs until it throws, so WhenAll only finishes with an exception,
                    // normally the cancellation caught below.
                    await Task.WhenAll(loops);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (InvalidDataException ex)
            {
                // InvalidDataException messages are written as they are; any other exception is
                // reported only by its type name.
                WriteStatus("Syslog forwarding could not start. " + ex.Message, EventLogEntryType.Warning);
            }
            catch (Exception ex)
            {
                WriteStatus("Syslog forwarding could not start (" + ex.GetType().Name + ").",
                    EventLogEntryType.Warning);
            }
        }

        // A source has an independent retry schedule. One destination or
        // database problem must never stop the other source.
        private static async Task RunSourceAsync(
            string source,
            Func<Task<bool>> poll,
            CancellationToken token)
        {
            // Consecutive failures, capped at six, drive the backoff below: 1 << failures seconds
            // gives 2, 4, 8, 16, 32 and then 60 instead of 64.
            var failures = 0;
            // Failure warnings are throttled to one per five minutes per source; failures inside
            // that window only lengthen the backoff.
            var nextFailureLogAtUtc = DateTime.MinValue;
            // Set once a warning has been written, so the next success writes a matching resumed
            // message.
            var failureLogged = false;
            // The first success writes the ready message and clears failureLogged, so failures
            // before it get no separate resumed message.
            var ready = false;
            while (true)
            {
                token.ThrowIfCancellationRequested();
                var mayHaveMore = false;
                try
                {
                    // A true result shortens the next wait to 100 ms so a backlog drains steadily.
                    mayHaveMore = await poll();
                    if (!ready)
                    {
                        WriteStatus("Syslog forwarding is ready for " + source + ".",
                            EventLogEntryType.Information);
                        ready = true;
                        failureLogged = false;
                    }
                    else if (failureLogged)
                    {
                        WriteStatus("Syslog forwarding resumed for " + source + ".",
                            EventLogEntryType.Information);
                        failureLogged = false;
                    }
                    failures = 0;
                }
                catch (Exception ex) when (!token.IsCancellationRequested)
                {
                    failures = Math.Min(failures + 1, 6);
                    if (DateTime.UtcNow >= nextFailureLogAtUtc)
                    {
                        // Only InvalidDataException text reaches the log; for other exceptions the
                        // type name alone is used.
                        var reason = ex is InvalidDataException ? ex.Message : ex.GetType().Name;
                        WriteStatus(
                            "Syslog forwarding could not send " + source + " (" + reason + ").",
                            EventLogEntryType.Warning);
                        nextFailureLogAtUtc = DateTime.UtcNow.AddMinutes(5);
                        failureLogged = true;
                    }
                }
                // Drain backlog without burst polling and without waiting three seconds
                // after each small batch.
                var delay = failures == 0
                    ? (mayHaveMore ? TimeSpan.FromMilliseconds(100) : PollInterval)
                    : TimeSpan.FromSeconds(Math.Min(60, 1 << failures));
                // Example: after three straight failures the wait is 1 << 3 = 8 s; one success
                // resets failures to 0 and the wait becomes 100 ms or 3 s. Cancellation during the
                // wait throws and ends the loop.
                await Task.Delay(delay, token);
            }
        }

        /// <summary>
        /// One Windows poll reads the log's upper boundary and the stored cursor. If the cursor is
        /// stale it falls back to the oldest record, then reads up to the boundary and delivers.
        /// The cursor is saved only after DeliverAsync succeeds, so a failed send repeats the same
        /// records on the next poll.
        /// </summary>
        private static async Task<bool> PollWindowsAsync(
            RegistryKey registry,
            SyslogSettings settings,
            Action reportGap,
            CancellationToken token)
        {
            // Passing null for SQL keeps server and database out of the fingerprint, so this
            // cursor depends only on the destination.
            using (var checkpoint = OpenCheckpoint(registry, settings, "Windows", null))
            {
                // Item1 is the exclusive upper record ID for this poll, and Item2 the timestamp of
                // the record just below it, checked again after the read.
                var boundary = SyslogEventSource.ReadWindowsBoundary(token);
                // On the first run the boundary itself becomes the cursor, so records already in
                // the log are not sent.
                var stored = ReadWindowsCheckpoint(checkpoint, boundary);
                // With an upper bound of 1 no record lies below it, so the oldest ID is taken as 1
                // without querying the log.
                var first = boundary.Item1 == 1
                    ? 1
                    : SyslogEventSource.ReadWindowsStart(token);
                // Example: stored cursor (500, t), first 450, upper 600. The cursor is in range,
                // so record 499 must still carry timestamp t; if it does not, reading restarts
                // from 450.
                var reset = IsWindowsCursorStale(
                    stored,
                    first,
                    boundary.Item1,
                    (id, ticks) => SyslogEventSource.IsWindowsAnchorCurrent(id, ticks, token));
                var batchFrom = reset ? first : stored.Item1;
                var batch = SyslogEventSource.ReadWindows(batchFrom, boundary.Item1, token);
                // Verify the record just inside the boundary before accepting those IDs.
                if (boundary.Item1 > 1 && !SyslogEventSource.IsWindowsAnchorCurrent(
                    boundary.Item1 - 1,
                    boundary.Item2,
                    token))
                {
                    // Throwing skips delivery and the save, so the same range is read again after
                    // the backoff.
                    throw new InvalidDataException(
                        "The Windows event log changed during the read. The checkpoint was retained.");
                }
                // A gap means the cursor was reset or the first record read lies above where
                // reading began; a FirstWindowsRecord of zero (nothing read) never triggers it.
                if (reset || batch.FirstWindowsRecord > batchFrom) reportGap();
                await DeliverAsync(batch, settings, token);
                // After a reset the cursor is saved even if Next equals the start, so the stale
                // value is replaced; otherwise an unchanged cursor skips the registry write.
                if (reset || batch.Next != batchFrom)
                {
                    SaveWindowsCheckpoint(
                        checkpoint,
                        batch.Next,
                        batch.PreviousRecordUtcTicks);
                }
                return batch.MayHaveMore;
            }
        }

        /// <summary>
        /// One SQL poll for the audit stream or for diagnostics, chosen by audit. The connection is
        /// opened inside the poll and disposed before delivery, so no database connection is held
        /// during network I/O.
        /// </summary>
        private static async Task<bool> PollSqlAsync(
            RegistryKey registry,
            SyslogSettings settings,
            bool audit,
            CancellationToken token)
        {
            // A five-second connect timeout and no automatic reconnect leave retrying to the
            // RunSourceAsync backoff.
            var source = new SqlConnectionStringBuilder(DB.EsDefaultConnectionString)
            {
                ConnectTimeout = 5,
                ConnectRetryCount = 0
            };
            // Server and database are part of the fingerprint, so another database gets a separate
            // checkpoint.
            using (var checkpoint = OpenCheckpoint(
                registry,
                settings,
                audit ? "Audit" : "Sql",
                source))
            {
                SyslogBatch batch;
                ulong next;
                using (var sql = new SqlConnection(source.ConnectionString))
                {
                    await sql.OpenAsync(token);
                    var boundary = await SyslogEventSource.ReadSqlBoundaryAsync(
                        sql,
                        audit,
                        token);
                    // A missing checkpoint starts at Item2, so rows already present are not sent.
                    next = ReadCheckpoint(checkpoint, boundary.Item2);
                    // A stored cursor above the database's current upper value fails with a
                    // readable message, and the checkpoint is kept.
                    if (next > boundary.Item2)
                    {
                        throw new InvalidDataException(
                            "The SQL event checkpoint is ahead of the database. " +
                            "Check for a database restore.");
                    }
                    batch = await SyslogEventSource.ReadSqlAsync(
                        sql,
                        audit,
                        next,
                        boundary.Item1,
                        settings,
                        token);
                }
                // The checkpoint moves only if this delivery succeeds.
                await DeliverAsync(batch, settings, token);
                if (batch.Next != next) SaveCheckpoint(checkpoint, batch.Next);
                return batch.MayHaveMore;
            }
        }

        /// <summary>
        /// Returns a registry subkey, created if absent, named by source plus a SHA-256 hex digest
        /// of the JSON destination fingerprint; the caller disposes it. A change to host (compared
        /// without case), port, server, database or any audit flag gives a new name, and so a new
        /// checkpoint starting at the current boundary.
        /// </summary>
        private static RegistryKey OpenCheckpoint(
            RegistryKey registry,
            SyslogSettings settings,
            string source,
            SqlConnectionStringBuilder sql)
        {
            // Store a fingerprint rather than the raw connection string.
            var destination = new
            {
                source,
                Host = settings.Host.ToUpperInvariant(),
                settings.Port,
                Server = sql == null ? null : sql.DataSource.ToUpperInvariant(),
                Database = sql == null ? null : sql.InitialCatalog.ToUpperInvariant(),
                Audit = source == "Audit" && settings.Authentication,
                AuditRecords = source == "Audit" && settings.Activity,
                Identified = source == "Audit" && settings.IncludeIdentity
            };
            // The anonymous type's property order fixes the JSON text, so equal settings always
            // hash to the same name.
            var identity = JsonConvert.SerializeObject(destination);
            using (var hash = SHA256.Create())
            {
                // The 32-byte digest becomes 64 hex characters once BitConverter's dashes are
                // removed.
                var name = BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(identity)))
                    .Replace("-", "");
                return registry.CreateSubKey(
                    @"SOFTWARE\Dravobex\Content Central\Syslog\Checkpoints\" + source + "-" + name);
            }
        }

        /// <summary>
        /// Example: first 10, upper 20. A cursor of 25 or 5 is stale at once. A cursor of 10 is
        /// never checked against an anchor, since nothing lies below the oldest record. A cursor of
        /// 15 with ticks t is stale only if isCurrentAnchor(14, t) is false, and ticks of zero skip
        /// that check.
        /// </summary>
        internal static bool IsWindowsCursorStale(
            (ulong, long) cursor,
            ulong first,
            ulong upper,
            Func<ulong, long, bool> isCurrentAnchor)
        {
            // A cursor outside the current record range, or whose anchor record
            // no longer carries the stored timestamp, is stale.
            if (cursor.Item1 < first || cursor.Item1 > upper) return true;
            return cursor.Item2 != 0 && cursor.Item1 > first &&
                !isCurrentAnchor(cursor.Item1 - 1, cursor.Item2);
        }

        /// <summary>
        /// Parses the value written by SaveWindowsCheckpoint: 16 hex digits, a colon, then decimal
        /// ticks.
        /// </summary>
        private static (ulong, long) ReadWindowsCheckpoint(
            RegistryKey key,
            (ulong, long) initial)
        {
            var value = key.GetValue("Next");
            if (value == null)
            {
                // A missing value is saved and flushed at once, so the starting point survives a
                // crash before the first delivery.
                SaveWindowsCheckpoint(key, initial.Item1, initial.Item2);
                key.Flush();
                return initial;
            }
            var parts = (value as string)?.Split(':');
            ulong next;
            long ticks;
            // Rejects a zero cursor, signed or non-digit tick text (NumberStyles.None) and ticks
            // past DateTime.MaxValue; such values throw rather than restart silently.
            if (parts != null && parts.Length == 2 &&
                ulong.TryParse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out next) &&
                next > 0 &&
                long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out ticks) &&
                ticks <= DateTime.MaxValue.Ticks)
            {
                return (next, ticks);
            }
            throw new InvalidDataException("Invalid Windows syslog checkpoint.");
        }

        /// <summary>
        /// Example: next 0x1F4 with ticks 12345 is stored as 00000000000001F4:12345.
        /// </summary>
        private static void SaveWindowsCheckpoint(
            RegistryKey key,
            ulong next,
            long previousRecordUtcTicks)
        {
            // Save the record timestamp needed to revalidate the next anchor
            // after an event-log clear.
            var value = next.ToString("X16", CultureInfo.InvariantCulture) + ":" +
                previousRecordUtcTicks.ToString(CultureInfo.InvariantCulture);
            key.SetValue("Next", value, RegistryValueKind.String);
        }

        /// <summary>
        /// Same first-run rule as the Windows reader, but a stored value of zero is accepted.
        /// </summary>
        private static ulong ReadCheckpoint(RegistryKey key, ulong initial)
        {
            var value = key.GetValue("Next");
            if (value == null)
            {
                SaveCheckpoint(key, initial);
                key.Flush();
                return initial;
            }
            ulong next;
            // A value of another registry kind, such as a DWORD, fails this test and throws.
            if (value is string text &&
                ulong.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out next))
            {
                return next;
            }
            throw new InvalidDataException("Invalid syslog checkpoint.");
        }

        private static void SaveCheckpoint(RegistryKey key, ulong next)
        {
            // Fixed-width upper-case hex, e.g. 255 becomes 00000000000000FF, which the HexNumber
            // parse in ReadCheckpoint reads back.
            key.SetValue("Next", next.ToString("X16", CultureInfo.InvariantCulture),
                RegistryValueKind.String);
        }

        /// <summary>
        /// Sends one batch over a fresh TCP connection with TLS 1.2, bounded by one NetworkTimeout
        /// for the whole batch.
        /// </summary>
        private static async Task DeliverAsync(
            SyslogBatch batch,
            SyslogSettings settings,
            CancellationToken token)
        {
            // An empty batch opens no connection; the caller may still move its checkpoint.
            if (batch.Events.Count == 0) return;
            // Keep the cooperative polling token separate from the batch
            // deadline, so a timeout can be told apart from a shutdown.
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                using (var client = new TcpClient(Socket.OSSupportsIPv6
                    ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
                {
                    // A dual-mode IPv6 socket can also reach IPv4 hosts.
                    if (client.Client.AddressFamily == AddressFamily.InterNetworkV6)
                        client.Client.DualMode = true;
                    // The deadline starts once the socket exists and covers connect, handshake and
                    // every write.
                    timeout.CancelAfter(NetworkTimeout);
                    // Closing the socket on deadline cancels the pending destination I/O.
                    using (timeout.Token.Register(client.Close))
                    {
                        try
                        {
                            // This ConnectAsync takes no token, so the deadline wait and the
                            // registered Close are what bound it.
                            await AwaitWithinDeadlineAsync(
                                client.ConnectAsync(settings.Host, settings.Port),
                                timeout.Token);
                            using (var stream = new SslStream(client.GetStream()))
                            {
                                // The server name is checked against settings.Host, no client
                                // certificate is offered, and certificate revocation checking is
                                // on.
                                await AwaitWithinDeadlineAsync(
                                    Task.Run(() => stream.AuthenticateAsClientAsync(
                                        settings.Host,
                                        null,
                                        SslProtocols.Tls12,
                                        true)),
                                    timeout.Token);
                                await WriteFramesAsync(
                                    stream,
                                    batch,
                                    settings.Facility,
                                    Environment.MachineName,
                                    timeout.Token);
                                // A deadline that fires after the last write still fails the
                                // batch, so the checkpoint is not saved and the events are sent
                                // again.
                                timeout.Token.ThrowIfCancellationRequested();
                            }
                        }
                        catch (Exception) when (token.IsCancellationRequested)
                        {
                            // Checked before the timeout filter because the linked source is also
                            // cancelled on shutdown; shutdown therefore surfaces as cancellation,
                            // which RunSourceAsync lets through instead of logging.
                            throw new OperationCanceledException(token);
                        }
                        catch (Exception ex) when (timeout.IsCancellationRequested)
                        {
                            // Any failure after the deadline, including the error from the closed
                            // socket, is reported as a timeout.
                            throw new TimeoutException(
                                "Syslog delivery exceeded the batch deadline.",
                                ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each event as its own frame in batch order and flushes once at the end;
        /// cancellation between events leaves earlier frames already written.
        /// </summary>
        internal static async Task WriteFramesAsync(
            Stream stream,
            SyslogBatch batch,
            int facility,
            string host,
            CancellationToken token)
        {
            foreach (var item in batch.Events)
            {
                token.ThrowIfCancellationRequested();
                var frame = Encode(item, facility, host);
                await stream.WriteAsync(frame, 0, frame.Length, token);
            }
            await stream.FlushAsync(token);
        }

        private static async Task AwaitWithinDeadlineAsync(
            Task operation,
            CancellationToken deadline)
        {
            // The delay of -1 never completes on its own, only through cancellation, so WhenAny
            // returns when the operation finishes or the deadline fires.
            var completed = await Task.WhenAny(operation, Task.Delay(-1, deadline));
            if (!ReferenceEquals(completed, operation))
            {
                // Closing a socket during a Task.Run authentication can surface
                // an exception after the polling loop has already gone away.
                operation.ContinueWith(
                    task => { var _ = task.Exception; },
                    CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously |
                        TaskContinuationOptions.NotOnRanToCompletion |
                        TaskContinuationOptions.NotOnCanceled,
                    TaskScheduler.Default);
            }
            // If the deadline fired this throws OperationCanceledException; otherwise awaiting the
            // finished operation rethrows its own failure.
            deadline.ThrowIfCancellationRequested();
            await operation;
        }

        /// <summary>
        /// Builds one frame: the byte length and a space, then a header with version 1, app name
        /// ContentCentral, no process ID, Kind as message ID and no structured data, then a BOM and
        /// the JSON body.
        /// </summary>
        internal static byte[] Encode(
            SyslogEvent item,
            int facility,
            string host)
        {
            // eventId is always present; string fields appear only when non-empty, and eventCode
            // only when Code has a value.
            var fields = new Dictionary<string, object>
            {
                { "eventId", item.Id }
            };
            AddField(fields, "action", item.Action);
            AddField(fields, "outcome", item.Outcome);
            AddField(fields, "user", item.UserName);
            AddField(fields, "clientIp", item.ClientIp);
            AddField(fields, "component", item.Component);
            if (item.Code.HasValue) fields.Add("eventCode", item.Code.Value);
            // A BOM starts the UTF-8 MSG to comply with RFC 5424.
            var header = string.Format(
                CultureInfo.InvariantCulture,
                "<{0}>1 {1:yyyy-MM-dd'T'HH:mm:ss.fff'Z'} {2} ContentCentral - {3} - ",
                facility * 8 + item.Severity,
                item.Timestamp.ToUniversalTime(),
                HeaderHost(host),
                item.Kind);
            // Example: facility 1 and severity 5 give priority 13, so the header starts with
            // <13>1; the timestamp is converted to UTC with millisecond precision.
            var message = Encoding.UTF8.GetBytes(header + "\uFEFF" +
                JsonConvert.SerializeObject(fields));
            // The prefix counts UTF-8 bytes of the message, including the three BOM bytes, not
            // characters: a 120-byte message gets the prefix "120 ".
            var prefix = Encoding.ASCII.GetBytes(
                message.Length.ToString(CultureInfo.InvariantCulture) + " ");
            var frame = new byte[prefix.Length + message.Length];
            Buffer.BlockCopy(prefix, 0, frame, 0, prefix.Length);
            Buffer.BlockCopy(message, 0, frame, prefix.Length, message.Length);
            return frame;
        }

        /// <summary>
        /// RFC 5424 HOSTNAME allows 1 to 255 printable ASCII characters (codes 33 to 126); anything
        /// else, including a space, becomes the nil value "-".
        /// </summary>
        private static string HeaderHost(string host)
        {
            if (string.IsNullOrWhiteSpace(host) || host.Length > 255) return "-";
            foreach (var c in host)
            {
                if (c < 33 || c > 126) return "-";
            }
            return host;
        }

        /// <summary>
        /// Null or empty values are left out, so the JSON carries no empty keys.
        /// </summary>
        private static void AddField(
            Dictionary<string, object> fields,
            string name,
            string value)
        {
            if (!string.IsNullOrEmpty(value)) fields.Add(name, value);
        }

        /// <summary>
        /// If the event log write fails the message goes to Trace, and a failure there is ignored,
        /// so status reporting never throws into the loops.
        /// </summary>
        private static void WriteStatus(string message, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry("AdmCCHealthSvc", message, type, StatusEventId);
            }
            catch (Exception)
            {
                // Status is secondary. A full service event log must not stop SysLog.
                try { Trace.TraceWarning(message); }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// One record to forward; Encode reads every field.
    /// </summary>
    internal sealed class SyslogEvent
    {
        internal DateTime Timestamp;
        internal string Id;
        internal string Kind;
        internal string Action;
        internal string Outcome;
        internal string UserName;
        internal string ClientIp;
        internal string Component;
        /// <summary>
        /// Null leaves eventCode out of the JSON body.
        /// </summary>
        internal int? Code;
        /// <summary>
        /// Added to facility * 8 to form the syslog priority value.
        /// </summary>
        internal int Severity;
    }

    /// <summary>
    /// Result of one poll: the events to send and the cursor to store once they are delivered.
    /// </summary>
    internal sealed class SyslogBatch
    {
        /// <summary>
        /// Cursor saved after delivery, only when it differs from where reading began or after a
        /// Windows reset.
        /// </summary>
        internal ulong Next;
        /// <summary>
        /// True makes RunSourceAsync poll again after 100 ms instead of three seconds.
        /// </summary>
        internal bool MayHaveMore;
        // The UTC tick value of this batch's last Windows record. It is
        // persisted so a later reset check has its timestamp.
        internal long PreviousRecordUtcTicks;
        // Zero means no Windows record was read; otherwise the lowest record read.
        internal ulong FirstWindowsRecord;
        internal readonly List<SyslogEvent> Events = new List<SyslogEvent>();
    }
}
