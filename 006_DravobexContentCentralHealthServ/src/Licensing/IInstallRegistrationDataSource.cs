/*
 * Abstracts install-registration storage: load the oldest unsynced row, mark a row synced with an
 * install id and time, and ensure a row exists.
 */
using System;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Licensing {
    public interface IInstallRegistrationDataSource {
        InstallRegistrationRow LoadOldestUnsynced();
        void MarkSynced(int id, DateTime syncedAtUtc, string installId);
        void EnsureRegistrationRow(string installId, DateTime syncedAtUtc);
    }

}
