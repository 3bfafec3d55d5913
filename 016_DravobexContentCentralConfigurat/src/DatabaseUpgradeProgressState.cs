/*
 * Converts a raw schema-update progress report into values ready for display. It clamps the
 * counts, cleans the phase text and bounds the activity time against the current clock. When any
 * version migrations exist, they drive the step counters; otherwise a single step is shown, and
 * its completion depends on the phase text. Long-running repairs, and reports that carry item
 * counts, then override the item fields.
 */
using System;
using System.Globalization;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.ConfigurationManager
{
 sealed class DatabaseUpgradeProgressState
 {
  internal int TotalSteps { get; private set; }
  internal int CompletedSteps { get; private set; }
  internal string VersionText { get; private set; }
  internal string StepText { get; private set; }
  internal string Phase { get; private set; }
  internal bool HasDeterminateItems { get; private set; }
  /// <summary>
  /// Item progress in thousandths, from 0 to 1000; it means something only when HasDeterminateItems
  /// is true.
  /// </summary>
  internal int ItemPermille { get; private set; }
  internal string ItemText { get; private set; }
  internal DateTime ActivityUtc { get; private set; }

  internal static DatabaseUpgradeProgressState Create(
   DB.SchemaUpdateProgress progress, DateTime nowUtc)
  {
   if (progress == null) throw new ArgumentNullException("progress");
   if (nowUtc.Kind != DateTimeKind.Utc) nowUtc = nowUtc.ToUniversalTime();
   // With zero migration steps, total becomes 1, and completed is 1 only when the phase equals
   // "Database upgrade complete" ignoring case, else 0. With migrations, completed is clamped into
   // 0..total, so 7 of 5 becomes 5.
   bool migrations = progress.TotalSteps > 0;
   int total = Math.Max(1, progress.TotalSteps);
   int completed = migrations
    ? Math.Min(total, Math.Max(0, progress.CompletedSteps))
    : (string.Equals(NormalizePhase(progress.Phase),
       "Database upgrade complete", StringComparison.OrdinalIgnoreCase)
       ? 1 : 0);
   string phase = NormalizePhase(progress.Phase);
   if (phase.Length > 240) phase = phase.Substring(0, 240);
   DateTime activity = progress.ActivityUtc;
   // A missing activity time takes the current time, and a time more than a minute in the future
   // is pulled back to now; local or unspecified kinds are converted to UTC first.
   if (activity == DateTime.MinValue) activity = nowUtc;
   else {
    if (activity.Kind != DateTimeKind.Utc) activity = activity.ToUniversalTime();
    if (activity > nowUtc.AddMinutes(1)) activity = nowUtc;
   }
   var result = new DatabaseUpgradeProgressState {
    TotalSteps = total,
    CompletedSteps = completed,
    VersionText = string.Format(CultureInfo.CurrentCulture,
     "Version {0}  →  {1}", progress.StartingVersion, progress.TargetVersion),
    StepText = migrations
     ? (completed >= total
      ? string.Format(CultureInfo.CurrentCulture, "All {0:N0} version steps complete", total)
      : string.Format(CultureInfo.CurrentCulture,
       "Step {0:N0} of {1:N0}: database version {2} → {3}",
       completed + 1, total, progress.CurrentVersion, progress.CurrentVersion + 1))
     : (completed == total
      ? "Database schema verification complete."
      : "No version migrations are required; checking required physical schema."),
    Phase = phase,
    ActivityUtc = activity,
    HasDeterminateItems = false,
    ItemPermille = 0,
    ItemText = "This step is actively running. Some database operations do not expose an item count."
   };
   // A long-running repair keeps the indeterminate item state and moves the cleaned phase text
   // into ItemText under a fixed phase title; any item counts are skipped.
   if (progress.IsLongRunningRepair) {
    result.Phase = "Preparing document search data";
    result.ItemText = phase;
    return result;
   }
   // Item counts are used only when both are present, completed is not negative and total is
   // positive. For example, 250 of 1000 gives ItemPermille 250 and 25 percent, and a completed
   // count above the total is capped at the total.
   if (progress.CompletedItems.HasValue && progress.TotalItems.HasValue &&
       progress.CompletedItems.Value >= 0 && progress.TotalItems.Value > 0) {
    long itemTotal = progress.TotalItems.Value;
    long itemCompleted = Math.Min(progress.CompletedItems.Value, itemTotal);
    result.HasDeterminateItems = true;
    result.ItemPermille = (int)Math.Min(1000,
     Math.Max(0, ((double)itemCompleted / itemTotal) * 1000));
    result.ItemText = string.Format(CultureInfo.CurrentCulture,
     "{0:N0} of {1:N0} records completed ({2:P0})",
     itemCompleted, itemTotal, (double)itemCompleted / itemTotal);
   }
   return result;
  }

  /// <summary>
  /// Replaces every control character, including newlines and tabs, with a space and then trims.
  /// Null, blank or all-control text falls back to "Updating database".
  /// </summary>
  private static string NormalizePhase(string phase)
  {
   if (string.IsNullOrWhiteSpace(phase)) return "Updating database";
   char[] chars = phase.ToCharArray();
   for (int index = 0; index < chars.Length; index++) {
    if (char.IsControl(chars[index])) chars[index] = ' ';
   }
   string normalized = new string(chars).Trim();
   return normalized.Length == 0 ? "Updating database" : normalized;
  }
 }
}
