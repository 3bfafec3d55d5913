/*
 * Times three React POST routes: smart search, folder search and focused-grid search. Begin stores
 * a State holding the normalized route when the path matches. Mark records elapsed milliseconds
 * under named milestones. End adds a "total" mark, emits every mark as a Server-Timing header, and
 * writes an EventLog entry when the request ran for 10000 ms or more. Each method swallows its own
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Request-scoped monotonic timing for the mounted React smart, browse and
    /// focused-grid POST endpoints. It adds a Server-Timing response header and
    /// writes an EventLog entry when a request takes ten seconds or longer.
    /// </summary>
    internal static class SearchRequestTiming
    {
        private static readonly object Key = new object();
        private sealed class State
        {
            internal string Route;
            internal readonly Stopwatch Clock = Stopwatch.StartNew();
            internal readonly Dictionary<string, long> Marks
                = new Dictionary<string, long>();
        }
        internal static void Begin(HttpContext context)
        {
            try
            {
                // The comparison with "POST" is exact and case-sensitive.
                if (context == null || context.Request.HttpMethod != "POST")
                    return;
                // The path is lowercased and cut down to the part starting at "/api/react/", which
                // drops any application prefix. For example, "/App/API/React/Search/Smart" becomes
                // "/api/react/search/smart".
                string path = context.Request.Path.ToLowerInvariant();
                int apiIndex = path.IndexOf("/api/react/", StringComparison.Ordinal);
                if (apiIndex < 0)
                    return;
                path = path.Substring(apiIndex);
                if (path != "/api/react/search/smart" &&
                    path != "/api/react/folders/search" &&
                    path != "/api/react/search/focused-grid")
                    return;
                context.Items[Key] = new State { Route = path };
            }
            catch { /* timing must never affect a request */ }
        }
        internal static void Mark(HttpContext context, string milestone)
        {
            try
            {
                State state = context?.Items[Key] as State;
                if (state == null)
                    return;
                // Dictionary is not thread-safe, so every read and write of Marks takes this lock.
                lock (state.Marks)
                    state.Marks[milestone] = state.Clock.ElapsedMilliseconds;
            }
            catch { /* timing must never affect a request */ }
        }
        internal static void End(HttpContext context)
        {
            try
            {
                State state = context?.Items[Key] as State;
                if (state == null)
                    return;
                // The "total" mark is added before the header is built, so it appears in the
                // header. For example, marks db=120 and total=450 produce "cc_db;dur=120,
                // cc_total;dur=450".
                Mark(context, "total");
                string header;
                lock (state.Marks)
                    header = string.Join(", ", state.Marks.Select(
                        pair => "cc_" + pair.Key + ";dur=" + pair.Value.ToString(
                            System.Globalization.CultureInfo.InvariantCulture)));
                context.Response.AppendHeader("Server-Timing", header);
                // Total is read again after the header is built, so it can be slightly larger than
                // the "total" mark.
                long total = state.Clock.ElapsedMilliseconds;
                if (total >= 10000)
                {
                    // A correlation id is obtained only when the log entry is written.
                    string correlationId = CorrelationId.EnsureAssigned(context);
                    EventLog.WriteEntry("CyvaVo", "Search request timing (cumulative ms). " +
                        "Route: " + state.Route + "; status: " +
                        context.Response.StatusCode.ToString() + "; " + header +
                        "; CorrelationId: " + correlationId, EventLogEntryType.Information);
                }
            }
            catch { /* timing must never affect a response */ }
        }
    }
}
