/*
 * Carries one install registration record as plain settable properties with no validation.
 */
using System;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>
    /// Plain field bundle for an install registration record.
    /// </summary>
    public sealed class InstallRegistrationRow
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }

        public string ContactEmail { get; set; }

        public string ContactPhone { get; set; }

        /// <summary>
        /// Both timestamps are nullable, so an unset time reads as null, not DateTime.MinValue.
        /// </summary>
        public DateTime? CapturedAtUtc { get; set; }
        public DateTime? SyncedToPhoneHomeUtc { get; set; }
        public string InstallId { get; set; }
    }
}
