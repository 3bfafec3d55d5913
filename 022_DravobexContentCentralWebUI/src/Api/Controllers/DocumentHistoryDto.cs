/*
 * One history entry for a document. It holds the version both as a display string and as major and
 * minor numbers, the action and its label, when and by whom it happened, notes, the file name, and
 * flags for workflow entries and download.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocumentHistoryDto
    {
        public string Id { get; set; }
        public string Version { get; set; }
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }
        public string Action { get; set; }
        public string ActionLabel { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ActionDate { get; set; }
        public string ActionBy { get; set; }
        public string Notes { get; set; }
        public string FileName { get; set; }
        public bool IsWorkflow { get; set; }
        public bool CanDownload { get; set; }
    }
}
