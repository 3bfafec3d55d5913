/*
 * Builds and reads opaque paging cursors for a catalog list. Encode packs a snapshot time, the
 * last catalog id returned and a 32-byte hash of the list state into a fixed 57-byte payload,
 * protects it with MachineKey under purposes tied to the client id and the normalized query, and
 * URL-token-encodes the result. TryDecode reverses each step and rejects a cursor issued for
 * another client or query, a cursor with the wrong shape, and one with an out-of-range time.
 * IsStateCurrent then compares a decoded hash with a freshly computed one. NormalizeQuery is
 * applied the same way on both sides so that the purposes match.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public static class IntegrationCatalogCursor
    {
        const byte PayloadVersion = 2;
        const int StateHashByteCount = 32;
        /// <summary>
        /// Layout: one version byte, eight bytes of UTC ticks at offset 1, sixteen Guid bytes at
        /// offset 9 and the state hash at offset 25, giving 1 + 8 + 16 + 32 = 57 bytes.
        /// </summary>
        const int PayloadByteCount = 1 + 8 + 16 + StateHashByteCount;
        /// <summary>
        /// TryDecode checks this limit against incoming text before any decoding, and Encode checks
        /// it against its own encoded result.
        /// </summary>
        const int MaximumEncodedLength = 512;
        const string ProtectionPurpose = "Dravobex.ContentCentral.IntegrationCatalogCursor.v2";
        const string EmptyQueryPurpose = "empty-query";
        static readonly UTF8Encoding StrictUtf8 = new UTF8Encoding(false, true);
        static readonly DateTime MinimumSnapshotUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string NormalizeQuery(string query)
        {
            // Null, empty and whitespace-only queries all become null, so they share one
            // protection purpose; other queries lose surrounding whitespace, so " abc " and "abc"
            // match.
            return string.IsNullOrWhiteSpace(query) ? null : query.Trim();
        }

        public static bool TryDecode(string value, string query, Guid clientId,
            out DateTime? snapshotUtc, out Guid afterCatalogId, out byte[] stateHash)
        {
            snapshotUtc = null;
            afterCatalogId = Guid.Empty;
            stateHash = null;
            // A blank cursor means the first page: the call succeeds with a null snapshot, an
            // empty boundary and a null hash, even when the client id is empty.
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }
            if (clientId == Guid.Empty || value.Length > MaximumEncodedLength)
            {
                return false;
            }

            try
            {
                var encoded = HttpServerUtility.UrlTokenDecode(value);
                // Re-encoding and comparing ordinally accepts only the canonical spelling of each
                // token, so variant spellings that decode to the same bytes are rejected.
                if (encoded == null || !string.Equals(
                    HttpServerUtility.UrlTokenEncode(encoded), value, StringComparison.Ordinal))
                {
                    return false;
                }
                // Unprotect succeeds only when the client id in "N" form and the query purpose
                // equal those used by Encode, so a cursor cannot be reused with another client or
                // other search text.
                var payload = MachineKey.Unprotect(encoded, ProtectionPurpose,
                    clientId.ToString("N"), QueryPurpose(NormalizeQuery(query)));
                if (payload == null || payload.Length != PayloadByteCount ||
                    payload[0] != PayloadVersion)
                {
                    return false;
                }

                var ticks = BitConverter.ToInt64(payload, 1);
                // Accepts snapshots from 1970 up to five minutes past the current clock, the same
                // window Encode enforces, which leaves room for small clock differences.
                if (ticks < MinimumSnapshotUtc.Ticks ||
                    ticks > DateTime.UtcNow.AddMinutes(5).Ticks)
                {
                    return false;
                }
                var boundary = new byte[16];
                Buffer.BlockCopy(payload, 9, boundary, 0, boundary.Length);
                afterCatalogId = new Guid(boundary);
                // Encode never writes an empty boundary, so one here marks a payload that did not
                // come from Encode.
                if (afterCatalogId == Guid.Empty)
                {
                    return false;
                }
                stateHash = new byte[StateHashByteCount];
                Buffer.BlockCopy(payload, 1 + 8 + 16, stateHash, 0, stateHash.Length);
                snapshotUtc = new DateTime(ticks, DateTimeKind.Utc);
                return true;
            }
            catch (Exception ex)
            {
                // Malformed input, purpose mismatches, altered ciphertext and query text that
                // strict UTF-8 cannot encode all end as false; every other exception type is
                // rethrown unchanged.
                if (!(ex is FormatException) && !(ex is ArgumentException) &&
                    !(ex is EncoderFallbackException) &&
                    !(ex is System.Security.Cryptography.CryptographicException))
                {
                    throw;
                }
                return false;
            }
        }

        public static string Encode(string query, Guid clientId, DateTime snapshotUtc,
            Guid afterCatalogId, byte[] stateHash)
        {
            if (clientId == Guid.Empty)
            {
                throw new ArgumentException("A catalog cursor requires a client id.");
            }
            if (afterCatalogId == Guid.Empty)
            {
                throw new ArgumentException("A catalog cursor requires a boundary id.");
            }
            if (stateHash == null || stateHash.Length != StateHashByteCount)
            {
                throw new ArgumentException("A catalog cursor requires an exact state hash.");
            }
            // Local and Unspecified times are converted to UTC before the range check, so the
            // stored ticks are always UTC.
            var utc = snapshotUtc.ToUniversalTime();
            if (utc < MinimumSnapshotUtc || utc > DateTime.UtcNow.AddMinutes(5))
            {
                throw new ArgumentException("A catalog cursor requires a valid server snapshot.");
            }

            var payload = new byte[PayloadByteCount];
            payload[0] = PayloadVersion;
            Buffer.BlockCopy(BitConverter.GetBytes(utc.Ticks), 0, payload, 1, 8);
            Buffer.BlockCopy(afterCatalogId.ToByteArray(), 0, payload, 9, 16);
            Buffer.BlockCopy(stateHash, 0, payload, 1 + 8 + 16, stateHash.Length);
            // Uses the same three purpose strings, in the same order, as TryDecode; changing any
            // of them makes every issued cursor undecodable.
            var protectedPayload = MachineKey.Protect(payload, ProtectionPurpose,
                clientId.ToString("N"), QueryPurpose(NormalizeQuery(query)));
            if (protectedPayload == null)
            {
                throw new InvalidOperationException("Unable to protect the catalog cursor.");
            }
            var encoded = HttpServerUtility.UrlTokenEncode(protectedPayload);
            // This length cap mirrors the first check in TryDecode, so every cursor Encode returns
            // passes that check.
            if (string.IsNullOrEmpty(encoded) || encoded.Length > MaximumEncodedLength)
            {
                throw new InvalidOperationException("The protected catalog cursor is too large.");
            }
            return encoded;
        }

        public static bool IsStateCurrent(byte[] expected, byte[] actual)
        {
            if (expected == null || actual == null || expected.Length != StateHashByteCount ||
                actual.Length != StateHashByteCount)
            {
                return false;
            }
            // Every byte pair is XORed and ORed into one accumulator with no early exit, so all 32
            // iterations run whether the first byte differs or none do; null or wrongly sized
            // arrays are never current.
            var difference = 0;
            for (var i = 0; i < StateHashByteCount; i++)
            {
                difference |= expected[i] ^ actual[i];
            }
            return difference == 0;
        }

        static string QueryPurpose(string normalizedQuery)
        {
            // Strict UTF-8 throws EncoderFallbackException on unpaired surrogates instead of
            // substituting characters; Base64 turns any query into purpose text, so "abc" gives
            // "YWJj" and a null query gives "empty-query".
            var bytes = StrictUtf8.GetBytes(normalizedQuery ?? string.Empty);
            return bytes.Length == 0 ? EmptyQueryPurpose : Convert.ToBase64String(bytes);
        }
    }
}
