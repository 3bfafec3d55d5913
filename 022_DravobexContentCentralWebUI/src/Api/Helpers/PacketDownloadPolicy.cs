/*
 * Plans a packet download by reducing the visible document ids to those the caller may download,
 * and names the resulting zip archive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public static class PacketDownloadPolicy
    {
        public const string FallbackZipStem = "Packet";
        public const int MaxDocuments = 500;
        public const int MaxReasonLength = 1000;

        public enum Outcome
        {
            Empty,
            NothingDownloadable,
            Ready
        }

        public sealed class Plan
        {
            public Plan(Outcome outcome, IReadOnlyList<Guid> documentIds, int skippedCount)
            {
                Outcome = outcome;
                DocumentIds = documentIds;
                SkippedCount = skippedCount;
            }

            public Outcome Outcome { get; private set; }
            public IReadOnlyList<Guid> DocumentIds { get; private set; }
            public int SkippedCount { get; private set; }
        }

        /// <summary>
        /// Empty ids are removed and duplicates dropped in first-seen order before canDownload runs
        /// once per id. For example [A, A, empty, B] with B denied yields Ready with [A] and
        /// SkippedCount 1; input with no usable ids yields Empty, and input where every id is
        /// denied yields NothingDownloadable.
        /// </summary>
        public static Plan Resolve(IEnumerable<Guid> visibleDocumentIds, Func<Guid, bool> canDownload)
        {
            if (canDownload == null) throw new ArgumentNullException("canDownload");

            var documents = (visibleDocumentIds ?? Enumerable.Empty<Guid>())
                .Where(id => id != Guid.Empty)
                .Distinct()
                .ToList();
            if (documents.Count == 0)
                return new Plan(Outcome.Empty, new List<Guid>(), 0);

            var authorized = documents.Where(canDownload).ToList();
            int skipped = documents.Count - authorized.Count;
            return authorized.Count == 0
                ? new Plan(Outcome.NothingDownloadable, authorized, skipped)
                : new Plan(Outcome.Ready, authorized, skipped);
        }

        /// <summary>
        /// The sanitized stem, with "Packet" as fallback, is followed by a space, the time as
        /// year-month-day and hours-minutes with no separator in the invariant culture, and ".zip".
        /// </summary>
        public static string BuildZipFileName(string packetTemplateName, DateTime preparedAt)
        {
            return DownloadFileNamePolicy.SanitizeStem(packetTemplateName, FallbackZipStem) + " " +
                   preparedAt.ToString("yyyy-MM-dd HHmm", System.Globalization.CultureInfo.InvariantCulture) + ".zip";
        }
    }
}
