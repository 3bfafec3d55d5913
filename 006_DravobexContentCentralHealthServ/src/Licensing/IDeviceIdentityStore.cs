/*
 * Abstracts reading a stored device id and saving a candidate id only while none is stored.
 */
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Licensing {
    internal interface IDeviceIdentityStore {
        bool TryRead(out string deviceId);
        bool TryPersistIfEmpty(string candidate, out string effectiveDeviceId);
    }

}
