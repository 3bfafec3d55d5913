/*
 * Keeps this health service supplied with a license access token by exchanging a stored
 * entitlement JWT at the licensing server's /api/license/token endpoint and caching the result in
 * TokenCache. The normal path is InitializeAsync, then EnsureDeviceIdentityPersisted,
 * EnsureActiveCredentialStateAsync, LoadEntitlementFile, RefreshTokenAsync and
 * ExchangeEntitlementAsync; later cycles call RefreshTokenAsync or GetValidTokenAsync directly.
 * Every server answer and transport failure is also reported to LicenseSync through wrappers that
 * swallow their own errors. The shared mutable state is _entitlementKey, which is replaced by the
 * debug override, the database, server rotation, device recovery or the registration hook, and is
 * cleared by install resets, plus a counter of consecutive 401 answers that escalates to device
 * recovery and then a reset. The device identity must be persisted before initialization or
 * install registration can proceed.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.DiagnosticsIntegration;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>
    /// Carries the server's error code and the numeric HTTP status, so RefreshTokenAsync can single
    /// out 401 answers for the invalid-entitlement escalation.
    /// </summary>
    public class LicenseException : Exception
    {
        /// <summary>
        /// Taken from the error body's code field when it parses, otherwise the HttpStatusCode
        /// name, for example "Unauthorized" for a 401 with a non-JSON body.
        /// </summary>
        public string ErrorCode { get; }
        public int HttpStatusCode { get; }

        public LicenseException(string message, string errorCode, int httpStatusCode) : base(message)
        {
            ErrorCode = errorCode;
            HttpStatusCode = httpStatusCode;
        }
    }

    /// <summary>
    /// Owns one HttpClient that is also handed to every InstallRegistration it creates, so Dispose
    /// and CancelPending affect those registrations' requests as well.
    /// </summary>
    public class EtLicenseManager : IDisposable
    {
        /// <summary>
        /// Used whenever the LicenseSyncIntervalMinutes app setting is missing, blank, non-numeric,
        /// zero or negative.
        /// </summary>
        private const int DefaultLicenseSyncIntervalMinutes = 1;

        private readonly string _baseUrl;
        private readonly string _expectedProductId;
        private readonly DeviceIdentityPersistence _deviceIdentity;
        private readonly string _hostId;
        private readonly TokenCache _tokenCache;
        private readonly HttpClient _httpClient;
        private readonly LicenseSync _licenseSync;
        private readonly ActiveLicenseCredentialRecovery _activeCredentialRecovery;
        private readonly int _licenseSyncIntervalMinutes;
        /// <summary>
        /// Entitlement JWT currently in force; every assignment stores a trimmed value or null. A
        /// null or blank value makes RefreshTokenAsync skip the exchange, and
        /// PublishDiagnosticsLicenseHandoff write nothing.
        /// </summary>
        private string _entitlementKey;
        // Emit the diagnostics-license handoff skip warning only once until
        // a handoff succeeds again; the write fires on every token refresh.
        private bool _diagnosticsHandoffWarningLogged;
        /// <summary>
        /// Counts token exchanges answered with 401 in a row; set back to 0 after a successful
        /// exchange, a Tier 2 recovery or a completed reset. Timeouts and other statuses leave it
        /// unchanged.
        /// </summary>
        private int _consecutiveInvalidCount;
        /// <summary>
        /// With 3, the first two consecutive 401s only log a warning; the third calls
        /// TryRecoverByDeviceAsync.
        /// </summary>
        private const int InvalidResetThreshold = 3;

        /// <summary>
        /// _hostId is generated before _deviceIdentity because the persistence object is built from
        /// it. The recovery delegates capture this instance, so device recovery reads
        /// _deviceIdentity and _entitlementKey as they are at call time, not at construction.
        /// </summary>
        public EtLicenseManager()
        {
            _baseUrl = PhoneHomeUrlResolver.GetBaseUrl();
            // A null expected product id turns off the product-id comparison in RefreshTokenAsync
            // for non-production URLs.
            _expectedProductId = PhoneHomeUrlResolver.IsNonProductionUrl() ? null : "YOUR_PRODUCT_ID";
            LogInfo("licensing server licensing endpoint configured.");
            _tokenCache = new TokenCache();
            // The 30-second limit applies to every request on this shared client, including
            // registration traffic; an expiry surfaces as TaskCanceledException without the
            // caller's token being cancelled.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };
            _licenseSync = new LicenseSync(new LocalLicenseStateWriter());
            _licenseSyncIntervalMinutes = ReadLicenseSyncIntervalMinutes();
            _hostId = DeviceIdGenerator.GenerateDeviceId();
            _deviceIdentity = new DeviceIdentityPersistence(new AdmLoaDeviceIdentityStore(), _hostId);
            // The three delegates supply the local state loader, Tier 2 device recovery and the
            // install reset; EnsureActiveCredentialStateAsync turns the recovery outcome into
            // continue or stop.
            _activeCredentialRecovery = new ActiveLicenseCredentialRecovery(
                () => LocalLicenseState.Load(),
                token => TryRecoverByDeviceAsync(token),
                publicCmc => InstallReset.ResetToFresh(publicCmc));
        }

        public int LicenseSyncIntervalMinutes
        {
            get { return _licenseSyncIntervalMinutes; }
        }

        /// <summary>
        /// Any exception while reading configuration is swallowed and the default returned.
        /// Example: "15" yields 15; "0", "-5", "abc" or a missing key yield 1.
        /// </summary>
        private static int ReadLicenseSyncIntervalMinutes()
        {
            try
            {
                var configured = System.Configuration.ConfigurationManager.AppSettings["LicenseSyncIntervalMinutes"];
                if (!string.IsNullOrWhiteSpace(configured) &&
                    int.TryParse(configured, out var minutes) &&
                    minutes > 0)
                {
                    return minutes;
                }
            }
            catch
            {
            }

            return DefaultLicenseSyncIntervalMinutes;
        }

        public Task<bool> InitializeAsync()
        {
            return InitializeAsync(CancellationToken.None);
        }

        /// <summary>
        /// Each gate returns false instead of throwing so the caller can try again on a later
        /// cycle. Cancellation is rethrown only when this token was cancelled; any other exception
        /// is logged by type and returns false.
        /// </summary>
        public async Task<bool> InitializeAsync(CancellationToken token)
        {
            try
            {
                token.ThrowIfCancellationRequested();

                // Runs first because device recovery, token exchange and verification all send
                // _deviceIdentity.DeviceId.
                if (!EnsureDeviceIdentityPersisted())
                {
                    LogWarning("Licensing database identity is not ready; initialization will retry.");
                    return false;
                }

                // Recovery may reset the install and clear _entitlementKey; LoadEntitlementFile
                // then reloads whatever the database or the override now holds.
                if (!await EnsureActiveCredentialStateAsync(token).ConfigureAwait(false))
                    return false;

                if (!LoadEntitlementFile())
                {
                    LogError("Failed to load entitlement file");
                    return false;
                }

                // Now get a fresh token using the entitlement
                return await RefreshTokenAsync(token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogError("License initialization failed; type " + ex.GetType().FullName + ".");
                return false;
            }
        }

        public Task<bool> RefreshTokenAsync()
        {
            return RefreshTokenAsync(CancellationToken.None);
        }

        /// <summary>
        /// Returns true only when the exchange succeeded, the product id matched and the token was
        /// cached. Failures inside the try return false; the initial cancellation check and the
        /// credential-state step sit outside it and can throw.
        /// </summary>
        public async Task<bool> RefreshTokenAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            // Placed before the blank check because a ResetToFresh outcome clears _entitlementKey.
            if (!await EnsureActiveCredentialStateAsync(token).ConfigureAwait(false))
                return false;

            // No entitlement yet (no token to exchange) is not an error — the token is only exchanged after
            // /install/register delivers a JWT entitlement. Skip the call rather than send a request that
            // is certain to fail.
            if (string.IsNullOrWhiteSpace(_entitlementKey))
            {
                LogInfo("RefreshTokenAsync: no entitlement JWT yet — skipping /token call (waiting on /install/register to deliver one).");
                return false;
            }

            try
            {
                // Let the server identify the account from the entitlement JWT.
                var tokenResponse = await ExchangeEntitlementAsync(_entitlementKey, _deviceIdentity.DeviceId, token);
                // Defensive: compute server product id from response or JWT
                string serverProductId = tokenResponse.productId;
                if (string.IsNullOrEmpty(serverProductId))
                {
                    serverProductId = TryExtractProductIdFromJwt(tokenResponse.access_token);
                }
                if (string.IsNullOrEmpty(serverProductId))
                {
                    serverProductId = TryExtractProductIdFromJwt(_entitlementKey);
                }
                // On mismatch the token is not cached and the invalid counter is left as it was.
                if (_expectedProductId != null &&
                    !string.Equals(serverProductId, _expectedProductId, StringComparison.Ordinal))
                {
                    LogError("License product identifier did not match the configured product.");
                    SafeSyncNetworkFailure("product_mismatch");
                    return false;
                }

                // The counter is cleared only after the product check passes.
                _tokenCache.StoreToken(tokenResponse);
                _consecutiveInvalidCount = 0;

                // Auto-update entitlement if server returned a rotated JWT
                TryApplyUpdatedEntitlement(tokenResponse.entitlement);

                // Hand the entitlement and access token to the diagnostics tooling
                PublishDiagnosticsLicenseHandoff(tokenResponse.access_token);

                LogInfo("License token refreshed successfully; maintenance eligible: " +
                        tokenResponse.maintenance_ok + ".");

                return true;
            }
            catch (LicenseException ex)
            {
                if (ex.HttpStatusCode == 401)
                {
                    await HandlePersistentInvalid(token);
                }
                return false;
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                throw;
            }
            catch (TaskCanceledException)
            {
                LogError("Token refresh timed out.");
                SafeSyncNetworkFailure("timeout");
                return false;
            }
            catch (HttpRequestException)
            {
                LogError("Token refresh network failure.");
                SafeSyncNetworkFailure("network_unreachable");
                return false;
            }
            catch (Exception ex)
            {
                LogError("Token refresh failed; type " + ex.GetType().FullName + ".");
                SafeSyncNetworkFailure("unexpected_error");
                return false;
            }
        }

        /// <summary>
        /// Publishes the entitlement JWT and the access token for the diagnostics
        /// setup handoff. Nothing is written when either value is missing.
        /// </summary>
        private void PublishDiagnosticsLicenseHandoff(string accessToken)
        {
            byte[] bytes = null;
            try
            {
                // An early return leaves both the existing handoff and the warning throttle
                // untouched.
                if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(_entitlementKey))
                {
                    // Nothing useful to hand off — don't clobber whatever is already there.
                    return;
                }

                var payload = new
                {
                    version = 1,
                    licenseKey = _entitlementKey,
                    authToken = accessToken,
                    deviceId = _deviceIdentity.DeviceId,
                    userName = Environment.MachineName
                };

                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload));
                DiagnosticsLicenseHandoff.Write(bytes);

                // Reset the throttle so a later failure is logged again.
                _diagnosticsHandoffWarningLogged = false;
            }
            catch (Exception ex) when (
                ex is System.IO.IOException ||
                ex is UnauthorizedAccessException ||
                ex is System.Security.SecurityException ||
                ex is System.Security.Cryptography.CryptographicException ||
                ex is System.ComponentModel.Win32Exception)
            {
                // The handoff is best-effort: the service keeps running for
                // license-token refresh. Log once so a stuck condition surfaces
                // without flooding the event log.
                if (!_diagnosticsHandoffWarningLogged)
                {
                    LogInfo(
                        "Diagnostics automatic setup handoff is unavailable; the next license refresh will retry.");
                    _diagnosticsHandoffWarningLogged = true;
                }
            }
            finally
            {
                if (bytes != null)
                {
                    Array.Clear(bytes, 0, bytes.Length);
                }
            }
        }

        /// <summary>
        /// Continues only for NotNeeded or Recovered. ResetToFresh also clears _entitlementKey, so
        /// later refreshes skip the exchange until registration installs a new entitlement.
        /// </summary>
        private async Task<bool> EnsureActiveCredentialStateAsync(CancellationToken token)
        {
            var recovery = await _activeCredentialRecovery.EnsureRecoverableAsync(token)
                .ConfigureAwait(false);

            switch (recovery)
            {
                case ActiveLicenseCredentialRecoveryResult.NotNeeded:
                    return true;

                case ActiveLicenseCredentialRecoveryResult.Recovered:
                    LogInfo("Recovered an Active license whose local entitlement was missing by using the persisted device identity.");
                    return true;

                case ActiveLicenseCredentialRecoveryResult.RetryLater:
                    LogWarning("Detected Active license state without a local entitlement. Device recovery was transiently unavailable; retrying on the next monitoring cycle.");
                    return false;

                case ActiveLicenseCredentialRecoveryResult.ResetToFresh:
                    _entitlementKey = null;
                    LogWarning("Detected Active license state without a local entitlement. licensing server could not recover the device, so the install was reset to Unactivated for re-registration.");
                    return false;

                default:
                    // Inside InitializeAsync this lands in the general catch and yields false;
                    // from RefreshTokenAsync it reaches the caller, because that call sits outside
                    // the try.
                    throw new InvalidOperationException("Unknown active-license credential recovery result.");
            }
        }

        /// <summary>
        /// Trace: the third consecutive 401 runs device recovery. True clears the counter; null
        /// leaves it at 3, so the next 401 makes it 4 and tries recovery again at once; false
        /// resets the install.
        /// </summary>
        private async Task HandlePersistentInvalid(CancellationToken token)
        {
            _consecutiveInvalidCount++;
            if (_consecutiveInvalidCount < InvalidResetThreshold)
            {
                LogWarning(string.Format(
                    "Token exchange returned invalid_entitlement ({0}/{1} consecutive). Not resetting yet — a transient verification blip self-heals; only a persistent invalid triggers re-onboarding.",
                    _consecutiveInvalidCount, InvalidResetThreshold));
                return;
            }

            // Tier 2 — device-based key recovery. Try to recover the entitlement via the device ID before
            // falling through to the destructive reset.
            var recovered = await TryRecoverByDeviceAsync(token);
            if (recovered == true)
            {
                _consecutiveInvalidCount = 0;
                LogInfo("Persistent invalid_entitlement recovered via Tier 2 device lookup; no reset needed. Next exchange will pick up the recovered entitlement.");
                return;
            }
            if (recovered == null)
            {
                // Tier 2 hit a TRANSIENT failure (network/5xx) — defer; do not escalate to the destructive reset.
                LogWarning("Tier 2 device recovery transiently failed; deferring reset to a later tick so a transient outage can't force a wipe.");
                return;
            }

            // Truly unrecoverable — the licensing server confirmed it cannot recover this device. Reset and
            // self-register.
            LogError(string.Format(
                "Token exchange returned invalid_entitlement {0} times consecutively and Tier 2 device recovery could not recover it — resetting install to a fresh Unactivated state so the customer can re-register (and reappears on the unactivated-installs admin screen).",
                _consecutiveInvalidCount));
            // If the reset throws, the entitlement and counter are kept, so the next 401 repeats
            // recovery and the reset attempt.
            try
            {
                InstallReset.ResetToFresh("invalid_entitlement");
                _entitlementKey = null;
                _consecutiveInvalidCount = 0;
            }
            catch (Exception resetEx)
            {
                LogError("Install reset after persistent invalid entitlement failed; type " + resetEx.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Tier 2 recovery: asks the licensing server to recover the entitlement for the persisted Device ID,
        /// then validates and installs the returned key locally.
        /// Returns true on recover+install, false if the licensing server says it cannot be recovered (authoritative —
        /// caller proceeds to reset), or null on a TRANSIENT failure (network/timeout/5xx — caller defers and retries
        /// later without escalating to the destructive reset). Never throws except on cancellation.
        /// </summary>
        private async Task<bool?> TryRecoverByDeviceAsync(CancellationToken token)
        {
            var url = _baseUrl + "/api/license/recover-by-device";
            // licenseToken carries only a SHA-256 fingerprint of the currently held JWT.
            var payload = new { deviceId = _deviceIdentity.DeviceId, appId = "content-central", appName = Environment.MachineName, hostId = _hostId, licenseToken = Sha256HexOrNull(_entitlementKey) };
            HttpResponseMessage resp;
            string body;
            try
            {
                var req = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
                };
                resp = await _httpClient.SendAsync(req, token);
                // The body is read without the cancellation token, so only the send itself
                // observes cancellation.
                body = resp.Content == null ? string.Empty : await resp.Content.ReadAsStringAsync();
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Transport/timeout — transient; do NOT signal "unrecoverable" (caller must not reset on this).
                LogWarning("Device-based license recovery encountered a transient failure; type " + ex.GetType().FullName + ".");
                return null;
            }

            // JSON parsing sits inside the try, so a 2xx with a malformed body is treated as
            // unrecoverable and the caller proceeds to reset.
            var status = (int)resp.StatusCode;
            if (status >= 200 && status < 300)
            {
                try
                {
                    var jo = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                    var jwt = (string)jo["license_key"];
                    if (string.IsNullOrWhiteSpace(jwt))
                    {
                        LogWarning("Tier 2 recover-by-device returned success with no license_key.");
                        return false;
                    }

                    var license = new UserLicense();
                    // Short-circuits: InstallLicense runs only for a key that passed ValidateKey,
                    // and the in-memory key changes only when both succeed.
                    if (!license.ValidateKey(jwt) || !license.InstallLicense(jwt))
                    {
                        LogError("Tier 2 recover-by-device: returned license_key failed to validate/install.");
                        return false;
                    }

                    // The next RefreshTokenAsync exchanges this recovered entitlement.
                    _entitlementKey = jwt.Trim();
                    LogInfo("Device-based license recovery reinstalled an entitlement locally.");
                    return true;
                }
                catch (Exception ex)
                {
                    LogError("Device-based license recovery could not install the recovered key; type " + ex.GetType().FullName + ".");
                    return false;
                }
            }

            // 404/409 are the licensing server's determinate "this device cannot be recovered" answers →
            // authoritative unrecoverable, caller proceeds to reset. Other statuses are transient → defer (null).
            if (status == 404 || status == 409)
            {
                LogInfo("Tier 2 recover-by-device: licensing server cannot recover this device (HTTP " + status + "). Proceeding to reset.");
                return false;
            }
            LogWarning("Tier 2 recover-by-device: transient status " + status + " — will retry on a later tick rather than reset.");
            return null;
        }

        // Hex-encoded SHA-256 of the given text, or null when there is no text.
        private static string Sha256HexOrNull(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var bytes = System.Text.Encoding.UTF8.GetBytes(text.Trim());
            using var sha = System.Security.Cryptography.SHA256.Create();
            var hash = sha.ComputeHash(bytes);
            var sb = new System.Text.StringBuilder(hash.Length * 2);
            foreach (var b in hash) sb.AppendFormat("{0:x2}", b);
            return sb.ToString();
        }

        /// <summary>
        /// Pull productId claim out of an unverified JWT payload. Returns null if token
        /// is empty, malformed, or contains no recognized product claim.
        /// </summary>
        private string TryExtractProductIdFromJwt(string jwt)
        {
            if (string.IsNullOrWhiteSpace(jwt)) return null;
            try
            {
                var parts = jwt.Split('.');
                // Anything other than exactly three dot-separated segments is not treated as a
                // JWT.
                if (parts.Length != 3) return null;
                var payloadJson = Base64UrlToUtf8(parts[1]);
                if (string.IsNullOrEmpty(payloadJson)) return null;
                var obj = JObject.Parse(payloadJson);
                foreach (var name in new[] { "productId", "product_id", "prd", "product" })
                {
                    var v = obj[name];
                    if (v != null && v.Type != JTokenType.Null)
                    {
                        var s = v.ToString();
                        if (!string.IsNullOrWhiteSpace(s)) return s;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Decode base64url (unpadded, -/_ instead of +/) to a UTF-8 string. Returns null on failure.
        /// </summary>
        private static string Base64UrlToUtf8(string input)
        {
            try
            {
                var s = input.Replace('-', '+').Replace('_', '/');
                switch (s.Length % 4)
                {
                    case 2: s += "=="; break;
                    case 3: s += "="; break;
                }
                var bytes = Convert.FromBase64String(s);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return null;
            }
        }

        public Task<string> GetValidTokenAsync()
        {
            return GetValidTokenAsync(CancellationToken.None);
        }

        /// <summary>
        /// The refresh result is ignored; the answer depends only on what TryGetValidToken accepts
        /// afterwards, and when it accepts nothing an InvalidOperationException is thrown.
        /// </summary>
        public async Task<string> GetValidTokenAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            // Check if we need to refresh
            if (_tokenCache.NeedsRefresh())
            {
                await RefreshTokenAsync(token);
            }
            token.ThrowIfCancellationRequested();

            if (_tokenCache.TryGetValidToken(out var validToken))
                return validToken;

            throw new InvalidOperationException("Failed to obtain valid license token");
        }

        /// <summary>
        /// Cancels every in-flight request on the shared client, including registration calls; the
        /// later request methods see this as TaskCanceledException.
        /// </summary>
        public void CancelPending()
        {
            try { _httpClient.CancelPendingRequests(); } catch { }
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        /// <summary>
        /// Unlike the token path, failures here throw: a timeout becomes TimeoutException, a
        /// transport error a new HttpRequestException, and a non-2xx status
        /// InvalidOperationException. No cancellation token is passed, so only the client timeout
        /// or CancelPending stops the request.
        /// </summary>
        public async Task<VerifyResponse> VerifyLicenseAsync()
        {
            var token = await GetValidTokenAsync();

            var appVersion = GetAppVersion();
            var payload = new
            {
                deviceId = _deviceIdentity.DeviceId,
                appVersion = appVersion
            };

            var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/api/license/verify")
            {
                Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("Authorization", "Bearer " + token);

            HttpResponseMessage response;
            try
            {
                response = await _httpClient.SendAsync(request);
            }
            catch (TaskCanceledException)
            {
                SafeSyncNetworkFailure("timeout");
                throw new TimeoutException("License verification timed out.");
            }
            catch (HttpRequestException)
            {
                SafeSyncNetworkFailure("network_unreachable");
                throw new HttpRequestException("License verification network request failed.");
            }

            var responseContent = await response.Content.ReadAsStringAsync();
            var statusInt = (int)response.StatusCode;

            // LicenseSync hears about every answer before the success check: 5xx as a network
            // failure coded like "server_error_503", anything else with its parsed body.
            if (statusInt >= 500)
            {
                SafeSyncNetworkFailure("server_error_" + statusInt);
            }
            else
            {
                SafeSyncVerifyResponse(statusInt, responseContent);
            }

            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException("License verification failed with HTTP status " + statusInt + ".");
            }

            // Only 2xx responses reach deserialization.
            return JsonConvert.DeserializeObject<VerifyResponse>(responseContent);
        }

        /// <summary>
        /// Wraps <see cref="LicenseSync.HandleVerifyResponse"/> in a defensive shell so a parse or
        /// disk-write failure inside the sync code never surfaces as a verify-call exception.
        /// </summary>
        private void SafeSyncVerifyResponse(int httpStatus, string body)
        {
            try
            {
                JObject parsed;
                try { parsed = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body); }
                catch { parsed = new JObject(); }
                _licenseSync.HandleVerifyResponse(httpStatus, parsed);
            }
            catch (Exception ex)
            {
                LogWarning("License synchronization after verification failed; type " + ex.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Wraps <see cref="LicenseSync.HandleTokenResponse"/> in the same defensive shell as
        /// <see cref="SafeSyncVerifyResponse"/>; the entitlement is passed on UTF-8 encoded.
        /// </summary>
        private void SafeSyncTokenResponse(int httpStatus, string body, string entitlement)
        {
            try
            {
                JObject parsed;
                try { parsed = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body); }
                catch { parsed = new JObject(); }
                var welcomeBytes = string.IsNullOrEmpty(entitlement) ? null : Encoding.UTF8.GetBytes(entitlement);
                _licenseSync.HandleTokenResponse(httpStatus, parsed, welcomeBytes);
            }
            catch (Exception ex)
            {
                LogWarning("License synchronization after token exchange failed; type " + ex.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Codes sent from this class are "timeout", "network_unreachable", "product_mismatch",
        /// "unexpected_error" and "server_error_" followed by the status.
        /// </summary>
        private void SafeSyncNetworkFailure(string failureCode)
        {
            try
            {
                _licenseSync.HandleNetworkFailure(failureCode);
            }
            catch (Exception ex)
            {
                LogWarning("License synchronization after network failure failed; type " + ex.GetType().FullName + ".");
            }
        }

        public LicenseMetadata GetMetadata()
        {
            return _tokenCache.GetMetadata();
        }

        /// <summary>
        /// Checks the cache only; unlike GetValidTokenAsync it never triggers a refresh.
        /// </summary>
        public bool HasValidToken()
        {
            return _tokenCache.TryGetValidToken(out _);
        }

        public string GetDeviceId()
        {
            return _deviceIdentity.DeviceId;
        }

        /// <summary>
        /// The information entry is written only on the transition from not persisted to persisted,
        /// so repeated calls after success stay quiet. Exceptions are reported by type name and
        /// return false, which InitializeAsync treats as retry later.
        /// </summary>
        internal bool EnsureDeviceIdentityPersisted()
        {
            var wasPersisted = _deviceIdentity.IsPersisted;
            try
            {
                var persisted = _deviceIdentity.TryEnsurePersisted();
                if (persisted && !wasPersisted)
                {
                    LogInfo("Device identity is persisted and authoritative. ProcessId=" +
                        System.Diagnostics.Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".");
                }
                return persisted;
            }
            catch (Exception ex)
            {
                LogWarning("Device ID database persistence is not ready (" + ex.GetType().Name + "); it will retry.");
                return false;
            }
        }

        internal bool IsDeviceIdentityPersisted => _deviceIdentity.IsPersisted;

        /// <summary>
        /// Same defensive pattern as the sync wrappers: trial evaluation errors are logged by type
        /// and never reach the caller.
        /// </summary>
        public void EvaluateTrial()
        {
            try
            {
                _licenseSync.EvaluateTrial();
            }
            catch (Exception ex)
            {
                // Same defensive shell as SafeSyncVerifyResponse — a trial-eval error must never
                // surface as an exception from a caller that's just polling status.
                LogWarning("License trial evaluation synchronization failed; type " + ex.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Requires a persisted device id. The registration receives the shared client, base URL,
        /// the fixed product id "content-central" and OnEntitlementInstalledAsync, so a successful
        /// registration feeds its entitlement straight back into this manager.
        /// </summary>
        public InstallRegistration CreateInstallRegistration(IInstallRegistrationDataSource dataSource)
        {
            if (!_deviceIdentity.IsPersisted)
                throw new InvalidOperationException("Install registration cannot start until the device ID is persisted.");

            return new InstallRegistration(
                dataSource: dataSource,
                httpClient: _httpClient,
                baseUrl: _baseUrl,
                deviceId: _deviceIdentity.DeviceId,
                productId: "content-central",
                ccVersion: GetAppVersion(),
                machineHostname: Environment.MachineName,
                licenseSync: _licenseSync,
                onEntitlementInstalled: OnEntitlementInstalledAsync);
        }

        /// <summary>
        /// Post-registration finalize hook. Adopts the newly installed entitlement as the active one and does an
        /// IMMEDIATE token exchange instead of waiting for the next <see cref="LicenseSyncIntervalMinutes"/>
        /// interval. A call with no entitlement does nothing.
        /// </summary>
        internal async Task OnEntitlementInstalledAsync(string entitlement, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(entitlement))
            {
                return;
            }

            // Stored before the refresh so the blank check in RefreshTokenAsync passes; the
            // refresh result is discarded and only exceptions are logged.
            _entitlementKey = entitlement.Trim();
            try
            {
                await RefreshTokenAsync(ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Best-effort: a transient failure here must not fail the caller's flow; the next
                // scheduled cycle exchanges the entitlement again.
                LogWarning("Immediate token refresh after entitlement install failed; type " + ex.GetType().FullName + ".");
            }
        }

        /// <summary>
        /// Precedence: process, then user, then machine environment variable, then the database.
        /// Because ?? only skips null, an empty or whitespace process value stops the chain, fails
        /// the blank check and falls through to the database.
        /// </summary>
        private bool LoadEntitlementFile()
        {
            try
            {
                // Check for environment variable (debug override)
                var debugEntitlement = Environment.GetEnvironmentVariable("CC_DEBUG_ENTITLEMENT") ??
                                       Environment.GetEnvironmentVariable("CC_DEBUG_ENTITLEMENT", EnvironmentVariableTarget.User) ??
                                       Environment.GetEnvironmentVariable("CC_DEBUG_ENTITLEMENT", EnvironmentVariableTarget.Machine);

                if (!string.IsNullOrWhiteSpace(debugEntitlement))
                {
                    _entitlementKey = debugEntitlement.Trim();
                    LogInfo("Using the configured debug entitlement override.");
                    return true;
                }

                // Read user license from database
                var licenseData = new AdmLOAValidation();

                // A false from LoadTop and a blank key each return false with their own error
                // entry, which InitializeAsync follows with another.
                if (!licenseData.LoadTop())
                {
                    LogError("Failed to load license data from database");
                    return false;
                }

                if (string.IsNullOrWhiteSpace(licenseData.UserLicenseKey))
                {
                    LogError("No license key found in database. Please enter a license key in Configuration Manager.");
                    return false;
                }

                _entitlementKey = licenseData.UserLicenseKey.Trim();
                LogInfo("Loaded entitlement from the database.");
                return true;
            }
            catch (Exception ex)
            {
                LogError("Failed to load license entitlement; type " + ex.GetType().FullName + ".");
                return false;
            }
        }

        /// <summary>
        /// Does nothing for a blank key or one ordinally equal to the current key after trimming.
        /// The in-memory key changes only when InstallLicense succeeds, keeping memory and database
        /// in step. Every exception becomes a warning.
        /// </summary>
        private void TryApplyUpdatedEntitlement(string serverEntitlement)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serverEntitlement)) return;
                var newKey = serverEntitlement.Trim();
                if (string.Equals(newKey, _entitlementKey, StringComparison.Ordinal)) return;

                // Validate the JWT is well-formed before persisting
                var license = new UserLicense();
                if (!license.ValidateKey(newKey))
                {
                    LogWarning("Server returned entitlement that failed JWT format validation — skipping update");
                    return;
                }

                // Write to database
                if (license.InstallLicense(newKey))
                {
                    _entitlementKey = newKey;
                    LogInfo("License entitlement auto-updated from server");
                }
                else
                {
                    LogWarning("Failed to persist updated entitlement to database");
                }
            }
            catch (Exception ex)
            {
                LogWarning("Applying an updated entitlement failed; type " + ex.GetType().FullName + ".");
            }
        }


        /// <summary>
        /// The payload carries the entitlement, device id, app version, machine name and host id;
        /// appId is filled with the app version. Exceptions from SendAsync, such as timeouts and
        /// transport errors, propagate to RefreshTokenAsync's catches.
        /// </summary>
        private async Task<TokenResponse> ExchangeEntitlementAsync(string entitlement, string deviceId, CancellationToken token)
        {
            var appVersion = GetAppVersion();
            var url = _baseUrl + "/api/license/token";

            var serverAppId = appVersion;
            var serverAppName = Environment.MachineName;
            var serverHostId = _hostId;

            var payload = new
            {
                entitlement = entitlement,
                deviceId = deviceId,
                appVersion = appVersion,
                appId = serverAppId,
                appName = serverAppName,
                hostId = serverHostId
            };

            LogInfo(string.Format(
                "Token exchange request started (application version {0}; entitlement present {1}).",
                appVersion,
                !string.IsNullOrWhiteSpace(entitlement)));

            var content = new StringContent(
                JsonConvert.SerializeObject(payload),
                Encoding.UTF8,
                "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = content
            };

            var response = await _httpClient.SendAsync(request, token);
            LogInfo(string.Format("Token exchange response: StatusCode={0} {1}", (int)response.StatusCode, response.StatusCode));

            var responseContent = await response.Content.ReadAsStringAsync();
            var statusInt = (int)response.StatusCode;

            // Reported before the success check, so LicenseSync sees failures as well as
            // successes; only non-5xx answers pass the entitlement along.
            if (statusInt >= 500)
            {
                // Stamp a degraded state so status reflects the loss of connectivity.
                SafeSyncNetworkFailure("server_error_" + statusInt);
            }
            else
            {
                SafeSyncTokenResponse(statusInt, responseContent, entitlement);
            }

            if (!response.IsSuccessStatusCode)
            {
                ErrorResponse errorResponse = null;
                try
                {
                    errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(responseContent);
                }
                catch
                {
                    // ignored — fall back to raw body below
                }

                // On 403 locked, the body may carry a rotated JWT — try to apply it
                if (statusInt == 403)
                {
                    try
                    {
                        var body = JObject.Parse(responseContent);
                        var bodyEntitlement = (string)body["entitlement"];
                        TryApplyUpdatedEntitlement(bodyEntitlement);
                    }
                    catch
                    {
                        // body parse failure on a 403 path is not retryable
                    }
                }

                // Falls back to the raw body for the message and to the status name for the code.
                var message = errorResponse?.message ?? responseContent;
                var errorCode = errorResponse?.code ?? response.StatusCode.ToString();

                // Detect the reset signal from the JSON 'code' field, falling back to the 'error' field.
                var resetSignalCode = TryReadErrorCode(responseContent);
                if (IsResetSignal(resetSignalCode))
                {
                    LogInfo("licensing server requested a fresh registration state.");
                    try
                    {
                        InstallReset.ResetToFresh(resetSignalCode);
                        _entitlementKey = null;
                    }
                    catch (Exception resetEx)
                    {
                        LogError("Failed to reset installation licensing state; type " + resetEx.GetType().FullName + ".");
                    }
                }

                throw new LicenseException("Token exchange failed (" + errorCode + "): " + message, errorCode, statusInt);
            }

            return JsonConvert.DeserializeObject<TokenResponse>(responseContent);
        }

        /// <summary>
        /// Comparison is on a lowercase copy, so "DEVICE_REJECTED" and "DeviceRejected" both match;
        /// null or empty never matches.
        /// </summary>
        private static bool IsResetSignal(string code)
        {
            if (string.IsNullOrEmpty(code)) return false;
            var lower = code.ToLowerInvariant();
            return lower == "license_not_found"
                || lower == "device_rejected"
                || lower == "devicerejected"
                || lower == "device_retired";
        }

        /// <summary>
        /// Prefers a non-null, non-empty "code" value, then "error". A body that is not a JSON
        /// object fails JObject.Parse and yields null.
        /// </summary>
        private static string TryReadErrorCode(string responseBody)
        {
            if (string.IsNullOrEmpty(responseBody)) return null;
            try
            {
                var jo = Newtonsoft.Json.Linq.JObject.Parse(responseBody);
                var codeToken = jo["code"];
                if (codeToken != null && codeToken.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    var s = codeToken.ToString();
                    if (!string.IsNullOrEmpty(s)) return s;
                }
                var errToken = jo["error"];
                if (errToken != null && errToken.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    var s = errToken.ToString();
                    if (!string.IsNullOrEmpty(s)) return s;
                }
            }
            catch {}
            return null;
        }

        private string GetAppVersion()
        {
            try
            {
                return TheSystem.GetVersion(4); // Version format
            }
            catch
            {
                return "1.0.0.0";
            }
        }

        // Internal log helper — dual-channel (Event Log + console when interactive)
        private void LogInfo(string message)
        {
            // Event Log failures are swallowed so logging can never throw into the licensing
            // paths.
            try { System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", message, System.Diagnostics.EventLogEntryType.Information); } catch { }
            EchoToConsoleIfInteractive("INFO ", message);
        }

        private void LogWarning(string message)
        {
            try { System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", message, System.Diagnostics.EventLogEntryType.Warning); } catch { }
            EchoToConsoleIfInteractive("WARN ", message);
        }

        private void LogError(string message, Exception ex = null)
        {
            // When an exception is given, only its type name is appended, never its message.
            var detail = ex == null
                ? message
                : message + Environment.NewLine + "Exception type: " + ex.GetType().FullName + ".";
            try { System.Diagnostics.EventLog.WriteEntry("AdmCCHealthSvc", detail, System.Diagnostics.EventLogEntryType.Error); } catch { }
            EchoToConsoleIfInteractive("ERROR", detail);
        }

        /// <summary>
        /// Writes to standard error only when Environment.UserInteractive is true, such as a
        /// console run; a service session writes only to the Event Log.
        /// </summary>
        private static void EchoToConsoleIfInteractive(string level, string message)
        {
            try
            {
                if (Environment.UserInteractive)
                {
                    Console.Error.WriteLine("[" + level + "] " + message);
                }
            }
            catch
            {
                // Console write failures are non-fatal — Event Log is the source of truth
            }
        }
    }
}
