/*
 * Builds and checks the opaque paging cursors of document search. QueryHash reduces a search to a
 * SHA-256 digest. Encode packs the page boundary and that digest into a fixed payload, protects it
 * with MachineKey under a purpose tied to the client, and URL-token encodes it. TryDecode reverses
 * these steps and returns false for anything malformed, issued to another client or made for
 * another query. The caller must pass the same query hash to Encode and TryDecode for a cursor to
 * be accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public static class IntegrationDocumentSearchCursor
    {
        /// <summary>
        /// TryDecode rejects any payload whose first byte differs, so changing this value makes
        /// every existing cursor invalid.
        /// </summary>
        const byte PayloadVersion = 1;
        const int QueryHashByteCount = 32;
        /// <summary>
        /// Layout is 1 version byte, 8 bytes of snapshot ticks, 8 bytes of boundary modified ticks,
        /// the 16-byte boundary document id, then the 32-byte query hash: 65 bytes.
        /// </summary>
        const int PayloadByteCount = 1 + 8 + 8 + 16 + QueryHashByteCount;
        /// <summary>
        /// Encode enforces this limit on its output, and TryDecode enforces it on its input before
        /// any decoding.
        /// </summary>
        const int MaximumEncodedLength = 512;
        const string ProtectionPurpose = "Dravobex.ContentCentral.IntegrationDocumentSearchCursor.v1";
        /// <summary>
        /// Throws on an unpaired surrogate instead of replacing it, so such text fails rather than
        /// hashing the same as a different string.
        /// </summary>
        static readonly UTF8Encoding StrictUtf8 = new UTF8Encoding(false, true);
        static readonly DateTime MinimumSnapshotUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Hashes catalog, document type and the normalized criteria (ordered by field id, so the
        /// order values were submitted in does not matter).
        /// </summary>
        public static byte[] QueryHash(Guid catalogId, Guid documentTypeId,
            IEnumerable<IntegrationDocumentSearchCriterion> criteria)
        {
            if (criteria == null) throw new ArgumentNullException(nameof(criteria));
            using (var stream = new MemoryStream())
            {
                stream.Write(catalogId.ToByteArray(), 0, 16);
                stream.Write(documentTypeId.ToByteArray(), 0, 16);
                // OrderBy is stable, so two criteria with the same FieldId still hash in the order
                // they were submitted.
                foreach (var criterion in criteria.OrderBy(value => value.FieldId))
                {
                    // Each criterion record starts with this marker byte, followed by the fixed
                    // 16-byte id and then the length-prefixed strings.
                    stream.WriteByte(0xA5);
                    stream.Write(criterion.FieldId.ToByteArray(), 0, 16);
                    AppendString(stream, criterion.ValueType);
                    AppendString(stream, criterion.CanonicalValue);
                }
                using (var hash = SHA256.Create())
                    return hash.ComputeHash(stream.ToArray());
            }
        }

        public static bool TryDecode(string value, Guid clientId, byte[] queryHash,
            out DateTime? snapshotUtc, out DateTime? afterModifiedUtc, out Guid afterDocumentId)
        {
            snapshotUtc = null;
            afterModifiedUtc = null;
            afterDocumentId = Guid.Empty;
            // An absent cursor is valid and means start from the first page.
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }
            // An empty client id is refused here, just as Encode refuses to issue a cursor for
            // one.
            if (clientId == Guid.Empty || value.Length > MaximumEncodedLength ||
                queryHash == null || queryHash.Length != QueryHashByteCount)
            {
                return false;
            }

            try
            {
                // The cursor is only accepted if re-encoding the decoded bytes gives back exactly
                // the same string, so no other spelling of the same bytes is allowed.
                var encoded = HttpServerUtility.UrlTokenDecode(value);
                if (encoded == null || !string.Equals(
                    HttpServerUtility.UrlTokenEncode(encoded), value, StringComparison.Ordinal))
                {
                    return false;
                }
                // The client id is a purpose, so a cursor issued to another client fails to
                // unprotect.
                var payload = MachineKey.Unprotect(encoded, ProtectionPurpose, clientId.ToString("N"));
                if (payload == null || payload.Length != PayloadByteCount ||
                    payload[0] != PayloadVersion)
                {
                    return false;
                }

                // The query hash must match every byte, so a cursor from another search is refused.
                var difference = 0;
                // XOR results are ORed over all 32 bytes with no early exit, so the loop always
                // takes the same number of steps.
                for (var i = 0; i < QueryHashByteCount; i++)
                {
                    difference |= payload[1 + 8 + 8 + 16 + i] ^ queryHash[i];
                }
                if (difference != 0)
                {
                    return false;
                }

                // Offsets 1 and 9 follow the payload layout, and BitConverter reads in the same
                // byte order Encode wrote.
                var snapshotTicks = BitConverter.ToInt64(payload, 1);
                var modifiedTicks = BitConverter.ToInt64(payload, 9);
                // A snapshot before 1970 is refused, and so is one more than five minutes ahead of
                // the current clock.
                if (snapshotTicks < MinimumSnapshotUtc.Ticks ||
                    snapshotTicks > DateTime.UtcNow.AddMinutes(5).Ticks)
                {
                    return false;
                }
                var boundary = new byte[16];
                Buffer.BlockCopy(payload, 17, boundary, 0, boundary.Length);
                afterDocumentId = new Guid(boundary);
                if (afterDocumentId == Guid.Empty)
                {
                    return false;
                }
                snapshotUtc = new DateTime(snapshotTicks, DateTimeKind.Utc);
                // The modified ticks are not range-checked; an out-of-range value makes this
                // constructor throw ArgumentOutOfRangeException, which the catch turns into false.
                afterModifiedUtc = new DateTime(modifiedTicks, DateTimeKind.Utc);
                return true;
            }
            catch (Exception ex)
            {
                // Only decode and cryptographic failures become false; other exceptions propagate.
                if (!(ex is FormatException) && !(ex is ArgumentException) &&
                    !(ex is CryptographicException))
                {
                    throw;
                }
                // The out values are reset because afterDocumentId may already be set when a later
                // step throws.
                afterDocumentId = Guid.Empty;
                snapshotUtc = null;
                afterModifiedUtc = null;
                return false;
            }
        }

        public static string Encode(Guid clientId, byte[] queryHash, DateTime snapshotUtc,
            DateTime afterModifiedUtc, Guid afterDocumentId)
        {
            if (clientId == Guid.Empty)
            {
                throw new ArgumentException("A document search cursor requires a client id.");
            }
            if (afterDocumentId == Guid.Empty)
            {
                throw new ArgumentException("A document search cursor requires a boundary id.");
            }
            if (queryHash == null || queryHash.Length != QueryHashByteCount)
            {
                throw new ArgumentException("A document search cursor requires an exact query hash.");
            }
            // A value whose Kind is Unspecified is treated as local time here; afterModifiedUtc is
            // stored as given, with no conversion.
            var utc = snapshotUtc.ToUniversalTime();
            if (utc < MinimumSnapshotUtc || utc > DateTime.UtcNow.AddMinutes(5))
            {
                throw new ArgumentException("A document search cursor requires a valid server snapshot.");
            }

            var payload = new byte[PayloadByteCount];
            payload[0] = PayloadVersion;
            // Payload layout: byte 0 is the version, bytes 1 to 8 hold the snapshot, 9 to 16 the
            // modified time, 17 to 32 the id, and 33 onward the hash.
            Buffer.BlockCopy(BitConverter.GetBytes(utc.Ticks), 0, payload, 1, 8);
            Buffer.BlockCopy(BitConverter.GetBytes(afterModifiedUtc.Ticks), 0, payload, 9, 8);
            Buffer.BlockCopy(afterDocumentId.ToByteArray(), 0, payload, 17, 16);
            Buffer.BlockCopy(queryHash, 0, payload, 1 + 8 + 8 + 16, queryHash.Length);
            var protectedPayload = MachineKey.Protect(payload, ProtectionPurpose, clientId.ToString("N"));
            if (protectedPayload == null)
            {
                throw new InvalidOperationException("Unable to protect the document search cursor.");
            }
            var encoded = HttpServerUtility.UrlTokenEncode(protectedPayload);
            // Protection makes the 65-byte payload larger, so the encoded length is checked
            // against the limit TryDecode applies.
            if (string.IsNullOrEmpty(encoded) || encoded.Length > MaximumEncodedLength)
            {
                throw new InvalidOperationException("The protected document search cursor is too large.");
            }
            return encoded;
        }

        static void AppendString(Stream stream, string value)
        {
            // Null is a single 0, distinct from an empty string (1 followed by length zero).
            if (value == null)
            {
                stream.WriteByte(0);
                return;
            }
            var bytes = StrictUtf8.GetBytes(value);
            stream.WriteByte(1);
            // The length is written as a 4-byte machine-order integer, which keeps consecutive
            // strings apart in the hashed stream.
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
