/*
 * Abstracts the upgrade checks and data: whether license state and a registration row exist,
 * reading the legacy user license key, and inserting a synthesized registration with company and
 * contact details.
 */
using System;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Licensing {
    public interface ILegacyUpgradeDataSource {
        bool HasLocalLicenseState();
        bool HasInstallRegistrationRow();
        string ReadLegacyUserLicenseKey();
        void InsertSynthesizedRegistration(string companyName, string contactEmail,
            string contactPhone, DateTime capturedAtUtc);
    }

}
