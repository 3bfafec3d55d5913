/*
 * Checks a three-part ES256 token against P-256 public keys fetched as a JSON key set from the
 * licensing server, and classifies it as Authentic, Tampered or Indeterminate. Verify parses the
 * header and asks GetKey for the key named by kid. It then hands the signing input and raw
 * signature to PublicKeyMaterial, which checks the signature with BouncyCastle. GetKey serves keys
 * from a shared dictionary guarded by _sync, lets only one fetch run at a time, and refetches at
 * most once per throttle period. Only a well-formed signature that fails to verify gives Tampered;
 * any parse, lookup or network problem gives Indeterminate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public static class EntitlementVerifier
    {
        /// <summary>
        /// Appended to the base URL from PhoneHomeUrlResolver.GetBaseUrl to form the address of the
        /// key set.
        /// </summary>
        private const string JwksPath = "/.well-known/et/jwks.json";

        /// <summary>
        /// Minimum gap between fetch attempts, so a kid missing from the cache cannot cause a
        /// network request on every Verify call.
        /// </summary>
        private static readonly TimeSpan RefetchThrottle = TimeSpan.FromMinutes(5);
        /// <summary>
        /// One lock guards the key cache, the in-progress fetch, the last fetch time and the last
        /// tamper log time.
        /// </summary>
        private static readonly object _sync = new object();
        private static readonly Dictionary<string, PublicKeyMaterial> _keysByKid =
            new Dictionary<string, PublicKeyMaterial>(StringComparer.Ordinal);
        /// <summary>
        /// Non-null while a fetch runs; cache misses during that time wait on this same task
        /// instead of starting another fetch.
        /// </summary>
        private static Task<Dictionary<string, PublicKeyMaterial>> _fetchInProgress = null;
        /// <summary>
        /// Set when a fetch finishes, whether it succeeded or failed, so failed fetches are
        /// throttled too.
        /// </summary>
        private static DateTime _lastFetchUtc = DateTime.MinValue;
        private static readonly HttpClient _httpClient = CreateHttpClient();

        private static HttpClient CreateHttpClient()
        {
            HttpClient httpClient = new HttpClient();
            // Caps each key set request at five seconds; a timeout surfaces as an exception, which
            // TryFetchJwks turns into null.
            httpClient.Timeout = TimeSpan.FromSeconds(5);
            return httpClient;
        }

        //Rate-limits the tamper log entry so repeated failures do not flood
        //the event log.
        private static DateTime _lastTamperLogUtc = DateTime.MinValue;
        private static readonly TimeSpan TamperLogThrottle = TimeSpan.FromHours(1);

        //Test hooks.
        internal static Func<string, VerificationResult> _verifyOverrideForTests;
        internal static Func<string> _fetchJwksOverrideForTests;
        internal static Action<string> _beforeVerifyForTests;

        //======================================================================
        //SECTION: Public entry point
        //======================================================================
        public static VerificationResult Verify(string jwt)
        {
            // The field is read once into a local, so a concurrent reset between the null check
            // and the call cannot leave a null delegate.
            Func<string, VerificationResult> overrideForTests = _verifyOverrideForTests;
            if (overrideForTests != null)
            {
                return overrideForTests(jwt);
            }

            // Any exception below, including one from key lookup or verification, becomes
            // Indeterminate rather than Tampered.
            try
            {
                if (string.IsNullOrWhiteSpace(jwt))
                {
                    return VerificationResult.Indeterminate;
                }

                // A token must split into exactly header, payload and signature: "a.b" gives 2
                // segments and "a.b.c.d" gives 4, and both are Indeterminate.
                string[] segments = jwt.Trim().Split('.');
                if (segments.Length != 3)
                {
                    return VerificationResult.Indeterminate;
                }

                // Only the header is decoded here; the payload takes part only as signed bytes.
                JObject header = ParseSegment(segments[0]);
                if (header == null)
                {
                    return VerificationResult.Indeterminate;
                }

                //alg and kid are taken from the header; kid selects the
                //verification key via the JWKS cache. alg is checked against the
                //expected value and never trusted as the key source.
                string alg = (string)header["alg"];
                string kid = (string)header["kid"];
                if (!string.Equals(alg, "ES256", StringComparison.Ordinal) || string.IsNullOrEmpty(kid))
                {
                    return VerificationResult.Indeterminate;
                }

                // This call may block on a network fetch when the kid is not cached.
                PublicKeyMaterial key = GetKey(kid);
                if (key == null)
                {
                    return VerificationResult.Indeterminate;
                }

                byte[] signature = Base64UrlDecode(segments[2]);
                //ES256 = ECDSA P-256 = raw IEEE-1363 r||s, fixed 64 bytes for
                //256-bit coordinates - never default ECDSA/DER.
                if (signature == null || signature.Length != 64)
                {
                    return VerificationResult.Indeterminate;
                }

                // The signing input is the header and payload exactly as they appear in the
                // trimmed token, not re-encoded, so the bytes match what the signer hashed.
                byte[] signingInput = Encoding.ASCII.GetBytes(segments[0] + "." + segments[1]);

                // Runs after the key has been resolved and just before the signature check.
                _beforeVerifyForTests?.Invoke(kid);

                bool valid = key.VerifyData(signingInput, signature);
                if (valid)
                {
                    return VerificationResult.Authentic;
                }

                // This is the only path that reports tampering; every rejection above stays
                // Indeterminate and silent.
                LogTamperThrottled(kid);
                return VerificationResult.Tampered;
            }
            catch
            {
                return VerificationResult.Indeterminate;
            }
        }

        //======================================================================
        //SECTION: JWKS cache
        //======================================================================
        private static PublicKeyMaterial GetKey(string kid)
        {
            // Works in three phases: look up the key or start a fetch under the lock, wait for the
            // fetch outside the lock so other callers are not blocked, then publish the result
            // under the lock again.
            Task<Dictionary<string, PublicKeyMaterial>> inProgress;

            lock (_sync)
            {
                PublicKeyMaterial key;
                if (_keysByKid.TryGetValue(kid, out key))
                {
                    return key;
                }

                if (_fetchInProgress == null)
                {
                    // For example, if the last fetch was at 10:00, a miss at 10:03 returns null at
                    // once, while a miss at 10:06 starts a new fetch.
                    if (DateTime.UtcNow - _lastFetchUtc < RefetchThrottle)
                    {
                        return null;
                    }

                    // Task.Run puts the fetch on a thread-pool thread, so it does not run inside
                    // the lock.
                    _fetchInProgress = Task.Run(() => TryFetchJwks());
                }

                inProgress = _fetchInProgress;
            }

            //Callers are synchronous, so the fetch is waited on here. The
            //network work runs on a thread-pool thread, so the wait does not
            //depend on the caller's synchronization context.
            Dictionary<string, PublicKeyMaterial> fetched = inProgress.GetAwaiter().GetResult();

            lock (_sync)
            {
                // Only the first waiter to get here for this task publishes its result. Later
                // waiters on the same task find _fetchInProgress changed and only read the cache.
                // The same holds if ResetForTests cleared the field during the wait.
                if (_fetchInProgress == inProgress)
                {
                    _lastFetchUtc = DateTime.UtcNow;
                    _fetchInProgress = null;

                    if (fetched != null)
                    {
                        // A successful fetch replaces the whole cache, so keys no longer published
                        // are dropped, seeded ones included; a null result leaves the cache
                        // unchanged.
                        _keysByKid.Clear();
                        foreach (KeyValuePair<string, PublicKeyMaterial> entry in fetched)
                        {
                            _keysByKid[entry.Key] = entry.Value;
                        }
                    }
                }

                PublicKeyMaterial found;
                // A fresh key set that lacks the requested kid still yields null here.
                return _keysByKid.TryGetValue(kid, out found) ? found : null;
            }
        }

        //Never throws - a failed fetch leaves the cache untouched (offline /
        //timeout keeps whatever key is already cached).
        private static Dictionary<string, PublicKeyMaterial> TryFetchJwks()
        {
            try
            {
                string url = PhoneHomeUrlResolver.GetBaseUrl() + JwksPath;

                Func<string> fetchOverride = _fetchJwksOverrideForTests;
                string jsonBody = fetchOverride != null
                    ? fetchOverride()
                    : Task.Run(() => _httpClient.GetStringAsync(url)).GetAwaiter().GetResult();
                if (string.IsNullOrWhiteSpace(jsonBody))
                {
                    return null;
                }

                JObject document = JObject.Parse(jsonBody);
                JArray keys = document["keys"] as JArray;
                if (keys == null)
                {
                    return null;
                }

                Dictionary<string, PublicKeyMaterial> result =
                    new Dictionary<string, PublicKeyMaterial>(StringComparer.Ordinal);

                foreach (JToken entry in keys)
                {
                    string entryKid;
                    PublicKeyMaterial material = TryBuildKey(entry as JObject, out entryKid);
                    // Unusable entries are skipped; if two entries share a kid, the later one
                    // wins.
                    if (material != null && !string.IsNullOrEmpty(entryKid))
                    {
                        result[entryKid] = material;
                    }
                }

                // An empty result is reported as null so that GetKey keeps the existing cache
                // instead of clearing it.
                return result.Count > 0 ? result : null;
            }
            catch
            {
                return null;
            }
        }

        //Only EC / P-256 entries with a kid and 32-byte coordinates are
        //accepted as verification keys.
        private static PublicKeyMaterial TryBuildKey(JObject jwk, out string kid)
        {
            kid = null;
            if (jwk == null)
            {
                return null;
            }

            try
            {
                string kty = (string)jwk["kty"];
                string crv = (string)jwk["crv"];
                // kid is assigned before the checks, but a rejected entry returns null material
                // and the caller then ignores the kid.
                kid = (string)jwk["kid"];
                if (!string.Equals(kty, "EC", StringComparison.Ordinal)
                    || !string.Equals(crv, "P-256", StringComparison.Ordinal)
                    || string.IsNullOrEmpty(kid))
                {
                    return null;
                }

                byte[] x = Base64UrlDecode((string)jwk["x"]);
                byte[] y = Base64UrlDecode((string)jwk["y"]);
                // A P-256 coordinate is exactly 32 bytes, so an encoding that drops leading zero
                // bytes is rejected.
                if (x == null || y == null || x.Length != 32 || y.Length != 32)
                {
                    return null;
                }

                // These parameters only carry the coordinates into FromParameters, which does the
                // curve validation.
                ECParameters parameters = new ECParameters
                {
                    Curve = ECCurve.NamedCurves.nistP256,
                    Q = new ECPoint { X = x, Y = y }
                };

                return PublicKeyMaterial.FromParameters(parameters);
            }
            catch
            {
                return null;
            }
        }

        //======================================================================
        //SECTION: Helpers
        //======================================================================
        private static JObject ParseSegment(string base64UrlSegment)
        {
            // Returns null for input that is not valid base64url, and also for decoded text that
            // is not a JSON object, such as "[1]".
            byte[] bytes = Base64UrlDecode(base64UrlSegment);
            if (bytes == null)
            {
                return null;
            }

            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(bytes));
            }
            catch
            {
                return null;
            }
        }

        //base64url = '-'->'+', '_'->'/', '='-padding restored.
        private static byte[] Base64UrlDecode(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            try
            {
                // For example, "ab-_c4" becomes "ab+/c4"; its length of 6 leaves remainder 2, so
                // "==" is appended. A remainder of 1 cannot be valid and makes FromBase64String
                // throw, which yields null.
                string base64 = input.Replace('-', '+').Replace('_', '/');
                switch (base64.Length % 4)
                {
                    case 2: base64 += "=="; break;
                    case 3: base64 += "="; break;
                }

                return Convert.FromBase64String(base64);
            }
            catch
            {
                return null;
            }
        }

        //Writes a Windows event log warning, at most once per throttle period.
        private static void LogTamperThrottled(string kid)
        {
            try
            {
                DateTime now = DateTime.UtcNow;
                lock (_sync)
                {
                    // For example, after a log entry at 12:00, a failure at 12:30 is skipped and
                    // one at 13:00 is logged.
                    if (now - _lastTamperLogUtc < TamperLogThrottle)
                    {
                        return;
                    }
                    _lastTamperLogUtc = now;
                }

                // The entry is written outside the lock, and any exception is swallowed so that
                // logging never changes the Tampered result.
                EventLog.WriteEntry(
                    "ContentCentral",
                    "License integrity check failed: the stored license key's signature did not verify against the licensing authority's published key (kid=" + kid + "). The install is being treated as not licensed.",
                    EventLogEntryType.Warning);
            }
            catch { }
        }

        //======================================================================
        //SECTION: Test hooks (cached-key seeding + throttle reset)
        //======================================================================

        internal static void SeedKeyForTests(string kid, ECDsa publicKey)
        {
            // ExportParameters(false) exports only the public point.
            PublicKeyMaterial material = PublicKeyMaterial.FromParameters(publicKey.ExportParameters(false));
            lock (_sync)
            {
                _keysByKid[kid] = material;
                // Marks the cache as just fetched, so the throttle keeps a real fetch from
                // replacing the seeded key for five minutes.
                _lastFetchUtc = DateTime.UtcNow;
            }
        }

        internal static void ExpireFetchThrottleForTests()
        {
            lock (_sync)
            {
                _lastFetchUtc = DateTime.MinValue;
            }
        }

        internal static void ResetForTests()
        {
            lock (_sync)
            {
                _keysByKid.Clear();
                _fetchInProgress = null;
                _lastFetchUtc = DateTime.MinValue;
                _lastTamperLogUtc = DateTime.MinValue;
            }

            // The delegates are cleared outside the lock; Verify and TryFetchJwks each read their
            // delegate once into a local.
            _verifyOverrideForTests = null;
            _fetchJwksOverrideForTests = null;
            _beforeVerifyForTests = null;
        }

        //======================================================================
        //SECTION: ECDSA P-256 public key holder (BouncyCastle: Mono has no CNG)
        //======================================================================
        private sealed class PublicKeyMaterial
        {
            /// <summary>
            /// Curve domain shared by every key and every verification.
            /// </summary>
            private static readonly ECDomainParameters P256 = new ECDomainParameters(ECNamedCurveTable.GetByName("P-256"));
            private readonly ECPublicKeyParameters _publicKey;

            private PublicKeyMaterial(ECPublicKeyParameters publicKey)
            {
                _publicKey = publicKey;
            }

            //*************************************************************
            internal static PublicKeyMaterial FromParameters(ECParameters parameters)
            {
                // Validate and ValidatePoint throw on inconsistent parameters or a point off the
                // curve, and the caller's catch turns that into a skipped key.
                parameters.Validate();
                // BigInteger(1, bytes) reads each coordinate as unsigned big-endian, so a high
                // first byte is not taken as negative.
                Org.BouncyCastle.Math.EC.ECPoint q = P256.Curve.ValidatePoint(
                    new Org.BouncyCastle.Math.BigInteger(1, parameters.Q.X), new Org.BouncyCastle.Math.BigInteger(1, parameters.Q.Y));
                return new PublicKeyMaterial(new ECPublicKeyParameters(q, P256));
            }

            //*************************************************************
            internal bool VerifyData(byte[] input, byte[] signature)
            {
                ECDsaSigner verifier = new ECDsaSigner();
                verifier.Init(false, _publicKey);
                // Checks the signature against the SHA-256 digest of the input; bytes 0 to 31 are
                // r and bytes 32 to 63 are s, which is why Verify requires exactly 64 bytes.
                return verifier.VerifySignature(DigestUtilities.CalculateDigest("SHA-256", input),
                    new Org.BouncyCastle.Math.BigInteger(1, signature, 0, 32), new Org.BouncyCastle.Math.BigInteger(1, signature, 32, 32));
            }
        }
    }
}
