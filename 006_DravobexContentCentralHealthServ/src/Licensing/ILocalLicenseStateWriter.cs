/*
 * Abstracts reading and writing the local license state as a whole snapshot.
 */
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Licensing {
    public interface ILocalLicenseStateWriter {
        LicenseStateSnapshot Read();
        void Write(LicenseStateSnapshot snapshot);
    }

}
