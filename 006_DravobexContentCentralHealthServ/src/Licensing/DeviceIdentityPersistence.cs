/*
 * Keeps the device identifier this process should use. It starts from a freshly generated value
 * and switches to the store's value once persistence succeeds. A value already in the store wins
 * over the generated one, so callers sharing the store converge on the first identifier written.
 */
using System;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    internal sealed class DeviceIdentityPersistence
    {
        private readonly IDeviceIdentityStore _store;
        private readonly object _sync = new object();
        private string _deviceId;

        internal DeviceIdentityPersistence(IDeviceIdentityStore store, string generatedDeviceId)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));

            if (string.IsNullOrWhiteSpace(generatedDeviceId))
            {
                throw new ArgumentException("A generated device ID is required.", nameof(generatedDeviceId));
            }

            _deviceId = generatedDeviceId;
        }

        internal string DeviceId
        {
            get
            {
                lock (_sync)
                {
                    return _deviceId;
                }
            }
        }

        internal bool IsPersisted { get; private set; }

        internal bool TryEnsurePersisted()
        {
            // The lock makes the read, the claim and the update of _deviceId one step for this
            // instance; races between processes are left to the store's transaction.
            lock (_sync)
            {
                if (!_store.TryRead(out string persisted))
                {
                    IsPersisted = false;
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(persisted))
                {
                    _deviceId = persisted;
                    IsPersisted = true;
                    return true;
                }

                // The store may hand back an id that was already stored instead of the candidate,
                // and adopting that returned value keeps this instance in line with the table.
                if (!_store.TryPersistIfEmpty(_deviceId, out string persistedOrExisting)
                    || string.IsNullOrWhiteSpace(persistedOrExisting))
                {
                    IsPersisted = false;
                    return false;
                }

                _deviceId = persistedOrExisting;
                IsPersisted = true;
                return true;
            }
        }
    }
}
