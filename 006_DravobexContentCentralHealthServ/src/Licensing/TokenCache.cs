/*
 * Holds the most recently issued access token and its license metadata behind a single lock, so
 * one caller can store a token while others read it. Expiry is computed from the local time at
 * which StoreToken ran plus the expires_in seconds, with a five-minute margin. Clear wipes
 * everything so that NeedsRefresh reports true again.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    public class TokenCache
    {
        private readonly object _lock = new object();
        private string _accessToken;
        private DateTime _tokenIssuedAt;
        private int _tokenExpiresIn;
        private string _licenseId;
        private bool _maintenanceOk;
        private string _maintenanceEnd;
        private Dictionary<string, object> _features;

        /// <summary>
        /// Issue time is the local UTC time of storing rather than a value from the response, so
        /// any delay before this call is not counted against the token.
        /// </summary>
        public void StoreToken(TokenResponse response)
        {
            lock (_lock)
            {
                _accessToken = response.access_token;
                _tokenIssuedAt = DateTime.UtcNow;
                _tokenExpiresIn = response.expires_in;
                _licenseId = response.licenseId;
                _maintenanceOk = response.maintenance_ok;
                _maintenanceEnd = response.maintenance_end;
                _features = response.features;
            }
        }

        public bool TryGetValidToken(out string token)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(_accessToken))
                {
                    token = null;
                    return false;
                }

                if (IsTokenExpired())
                {
                    token = null;
                    return false;
                }

                token = _accessToken;
                return true;
            }
        }

        public bool NeedsRefresh()
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(_accessToken))
                {
                    return true;
                }

                return IsTokenExpired();
            }
        }

        public LicenseMetadata GetMetadata()
        {
            lock (_lock)
            {
                // TokenExpiresAt is the raw issue time plus expires_in, without the five-minute
                // margin used by IsTokenExpired. Before any store, or after Clear, it is
                // DateTime.MinValue.
                return new LicenseMetadata
                {
                    LicenseId = _licenseId,
                    MaintenanceOk = _maintenanceOk,
                    MaintenanceEnd = _maintenanceEnd,
                    TokenExpiresAt = _tokenIssuedAt.AddSeconds(_tokenExpiresIn),
                    Features = _features
                };
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _accessToken = null;
                _tokenIssuedAt = DateTime.MinValue;
                _tokenExpiresIn = 0;
                _licenseId = null;
                _maintenanceOk = false;
                _maintenanceEnd = null;
                _features = null;
            }
        }

        private bool IsTokenExpired()
        {
            DateTime now = DateTime.UtcNow;
            double elapsedSeconds = (now - _tokenIssuedAt).TotalSeconds;
            // A token counts as expired 300 seconds early. With expires_in 3600 it is treated as
            // expired after 3300 seconds, and with expires_in of 300 or less it is expired as soon
            // as it is stored.
            return elapsedSeconds >= (_tokenExpiresIn - 300);
        }
    }

    public class LicenseMetadata
    {
        public string LicenseId { get; set; }
        public bool MaintenanceOk { get; set; }
        public string MaintenanceEnd { get; set; }
        public DateTime TokenExpiresAt { get; set; }
        public Dictionary<string, object> Features { get; set; }
    }
}
