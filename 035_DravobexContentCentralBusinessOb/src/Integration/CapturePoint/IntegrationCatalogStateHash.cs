/*
 * Produces a 32-byte SHA-256 fingerprint of an ordered list of catalog entries, fed to a builder
 * one item at a time and finalized once with the item count. The paging cursor carries this
 * fingerprint so that a later page can tell whether the list it continues has changed. A dedicated
 * exception type reports such a change.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationCatalogState
    {
        public Guid CatalogId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int DocumentTypeCount { get; set; }
        public bool CanAddDocuments { get; set; }
    }

    /// <summary>
    /// Holds one incremental hash: call Append for each item in list order, call Complete exactly
    /// once, then dispose; the same items in a different order give a different result.
    /// </summary>
    public sealed class IntegrationCatalogStateHashBuilder : IDisposable
    {
        static readonly UTF8Encoding StrictUtf8 = new UTF8Encoding(false, true);
        readonly HashAlgorithm _hash = SHA256.Create();
        int _itemCount;
        bool _completed;

        public void Append(Guid catalogId, string name, string description,
            int documentTypeCount, bool canAddDocuments)
        {
            if (_completed) { throw new InvalidOperationException("The catalog state hash is complete."); }
            if (catalogId == Guid.Empty) { throw new ArgumentException("A catalog id is required."); }
            if (name == null) { throw new ArgumentNullException("name"); }
            // Each item starts with a fixed marker byte, followed by the 16 Guid bytes, two framed
            // strings, four count bytes and one flag byte.
            AppendBytes(new byte[] { 0xA5 });
            AppendBytes(catalogId.ToByteArray());
            AppendString(name);
            AppendString(description);
            AppendBytes(BitConverter.GetBytes(documentTypeCount));
            AppendBytes(new[] { (byte)(canAddDocuments ? 1 : 0) });
            // The checked addition throws once the count would pass int.MaxValue instead of
            // wrapping to a negative number.
            _itemCount = checked(_itemCount + 1);
        }

        public byte[] Complete()
        {
            if (_completed) { throw new InvalidOperationException("The catalog state hash is complete."); }
            // The builder is marked complete before finalizing, so even a finish that throws
            // leaves it closed to further Append or Complete calls.
            _completed = true;
            var encodedCount = BitConverter.GetBytes(_itemCount);
            // The item count is hashed last, so an empty list still hashes four zero bytes and
            // differs from any non-empty list.
            _hash.TransformFinalBlock(encodedCount, 0, encodedCount.Length);
            // A copy is returned so that callers cannot alter the algorithm's own Hash array.
            return (byte[])_hash.Hash.Clone();
        }

        public static byte[] Compute(IEnumerable<IntegrationCatalogState> items)
        {
            if (items == null) { throw new ArgumentNullException("items"); }
            using (var builder = new IntegrationCatalogStateHashBuilder())
            {
                foreach (var item in items)
                {
                    if (item == null) { throw new ArgumentException("Catalog state contains a null item."); }
                    builder.Append(item.CatalogId, item.Name, item.Description,
                        item.DocumentTypeCount, item.CanAddDocuments);
                }
                return builder.Complete();
            }
        }

        void AppendString(string value)
        {
            if (value == null)
            {
                // A null string writes tag 0 and an empty one writes tag 1 with length 0, so the
                // two hash differently; the length prefix keeps ("ab", "c") distinct from ("a",
                // "bc").
                AppendBytes(new byte[] { 0 });
                return;
            }
            var bytes = StrictUtf8.GetBytes(value);
            AppendBytes(new byte[] { 1 });
            AppendBytes(BitConverter.GetBytes(bytes.Length));
            AppendBytes(bytes);
        }

        void AppendBytes(byte[] bytes)
        {
            // Only feeds data; the hash is not final until Complete calls TransformFinalBlock.
            _hash.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
        }

        public void Dispose()
        {
            _hash.Dispose();
        }
    }

    public sealed class IntegrationCatalogSnapshotChangedException : InvalidOperationException
    {
        public IntegrationCatalogSnapshotChangedException()
            : base("The catalog list changed while it was being paged.")
        {
        }
    }
}
