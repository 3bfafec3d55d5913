/*
 * Add is the only way data comes in, and each call updates three tallies at once: the two keyword
 * counters, DailyCounts keyed by the invariant yyyy-MM-dd text of the timestamp, and one LogShape
 * found by the text GetShape produces. The tallies build up over the life of the instance, and no
 * shown code clears them. TopShapes ranks the shapes and BuildSummaryText reads all three tallies,
 * so each reflects every Add made so far.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// Groups diagnostic log messages by shape: the first line with ids, numbers and quoted values
    /// replaced, so the same error with different values counts as one. Also counts messages per day
    /// and those that read like timeouts or deadlocks.
    /// </summary>
    public sealed class LogShapeAggregator
    {
        /// <summary>
        /// There is one entry per distinct shape text. Count totals every message that produced
        /// that text, and LastSeen holds the latest timestamp given for it.
        /// </summary>
        public sealed class LogShape
        {
            public string Shape { get; set; }
            public int Count { get; set; }
            /// <summary>The severity of the most recent message of this shape.</summary>
            public string Severity { get; set; }
            public DateTime LastSeen { get; set; }
        }

        private const int MaxShapeLength = 200;

        /// <summary>
        /// GUIDs are replaced before numbers. Otherwise each digit run inside a GUID would become #
        /// while its letters stayed, so two GUIDs would still give two different shapes.
        /// </summary>
        private static readonly Regex Guids = new Regex(@"\b[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}\b", RegexOptions.Compiled);
        /// <summary>
        /// Quoted values are also replaced before numbers, so 'row 42' collapses whole to '…'
        /// rather than becoming 'row #'.
        /// </summary>
        private static readonly Regex Quoted = new Regex("'[^']*'|\"[^\"]*\"", RegexOptions.Compiled);
        private static readonly Regex Numbers = new Regex(@"\d+", RegexOptions.Compiled);
        private static readonly Regex Spaces = new Regex(@"\s+", RegexOptions.Compiled);

        private readonly Dictionary<string, LogShape> _shapes = new Dictionary<string, LogShape>(StringComparer.Ordinal);

        public int TimeoutLikeCount { get; private set; }
        public int DeadlockLikeCount { get; private set; }

        /// <summary>Messages per day (yyyy-MM-dd).</summary>
        public SortedDictionary<string, int> DailyCounts { get; private set; }

        public LogShapeAggregator()
        {
            DailyCounts = new SortedDictionary<string, int>(StringComparer.Ordinal);
        }

        public void Add(string message, string severity, DateTime timestamp)
        {
            string text = message ?? string.Empty;
            // Both tests are case-insensitive substring matches. A message that contains both
            // phrases counts once, and one message can count as both timeout-like and
            // deadlock-like.
            if (text.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0 || text.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                TimeoutLikeCount++;
            }
            if (text.IndexOf("deadlock", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DeadlockLikeCount++;
            }

            string day = timestamp.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            int dayCount;
            DailyCounts.TryGetValue(day, out dayCount);
            DailyCounts[day] = dayCount + 1;

            string shapeText = GetShape(text);
            LogShape shape;
            if (!_shapes.TryGetValue(shapeText, out shape))
            {
                shape = new LogShape { Shape = shapeText, LastSeen = timestamp, Severity = severity };
                _shapes.Add(shapeText, shape);
            }
            shape.Count++;
            // Because the test is >=, a later Add with an equal timestamp replaces the severity.
            // An older message added afterwards raises Count but leaves LastSeen and Severity
            // unchanged.
            if (timestamp >= shape.LastSeen)
            {
                shape.LastSeen = timestamp;
                shape.Severity = severity;
            }
        }

        /// <summary>The most frequent shapes, most frequent first.</summary>
        public List<LogShape> TopShapes(int count)
        {
            // Ties in Count fall back to ordinal shape text, so the ranking is stable. A count
            // larger than the number of shapes returns them all, and zero or a negative count
            // returns none.
            return _shapes.Values.OrderByDescending(s => s.Count).ThenBy(s => s.Shape, StringComparer.Ordinal).Take(count).ToList();
        }

        public string BuildSummaryText(int topCount)
        {
            var sb = new StringBuilder();
            sb.AppendLine("## Summary");
            sb.AppendLine("Timeout-like messages: " + TimeoutLikeCount);
            sb.AppendLine("Deadlock-like messages: " + DeadlockLikeCount);
            sb.AppendLine("Messages per day:");
            foreach (KeyValuePair<string, int> day in DailyCounts)
            {
                sb.AppendLine("  " + day.Key + "  " + day.Value);
            }
            sb.AppendLine("Most frequent message shapes:");
            foreach (LogShape shape in TopShapes(topCount))
            {
                sb.AppendLine("  " + shape.Count.ToString(CultureInfo.InvariantCulture).PadLeft(6) + "  [" + shape.Severity + "] " + shape.Shape);
            }
            sb.AppendLine();
            return sb.ToString();
        }

        private static string GetShape(string message)
        {
            string firstLine = message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
            string shape = Guids.Replace(firstLine, "{guid}");
            shape = Quoted.Replace(shape, "'…'");
            shape = Numbers.Replace(shape, "#");
            shape = Spaces.Replace(shape, " ").Trim();
            // For example, "Deadlock on row 42 for 'abc'" becomes "Deadlock on row # for '…'". The
            // 200-character cut is applied after all replacements.
            return shape.Length > MaxShapeLength ? shape.Substring(0, MaxShapeLength) : shape;
        }
    }
}
