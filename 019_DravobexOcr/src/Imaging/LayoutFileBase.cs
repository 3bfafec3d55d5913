/*
 * Reads and writes a layout file, a zip archive holding metadata, hOCR text, page layout JSON, PDF
 * bytes and a serialized parsed document. A subclass sets _zipArchive, after which the public
 * properties open the matching entry on every access and decode it as text, raw bytes or a
 * BinaryFormatter object, with nothing cached. Writers add entries with optimal compression
 * through the static helpers, and Dispose releases the archive once.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dravobex.Ocr.Imaging
{
    public abstract class LayoutFileBase : IDisposable
    {
        private protected const string FileNameMetadata = ".metadata";
        private protected const string FileNameHOcr = "HOcr";
        private protected const string FileNamePageLayoutJson = "PageLayoutJson";
        private protected const string FileNamePdf = "Pdf";
        private protected const string FileNameParsedDocument = "ParsedDocument";
        /// <summary>
        /// Entries are found by position, not by name: each value's ordinal indexes the archive's
        /// Entries, so Metadata must be entry 0 and ParsedDocument entry 4, and an archive with
        /// fewer entries makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private protected  enum ZipFileIndex
        {
            Metadata,
            HOcr,
            PageLayoutJson,
            Pdf,
            ParsedDocument
        }

        /// <summary>
        /// Must be set by the subclass before any property is read; Dispose disposes it, so this
        /// object owns it.
        /// </summary>
        private protected ZipArchive _zipArchive;
        private protected bool _disposedValue;

        public string HOcr
            => ReadZipEntryAsString(ZipFileIndex.HOcr);

        public string PageLayoutJson
            => ReadZipEntryAsString(ZipFileIndex.PageLayoutJson);

        public byte[] Pdf
            => ReadZipEntryAsBytes(ZipFileIndex.Pdf);

        public Recognition.DocumentRecognition.Document ParsedDocument
            => ReadZipEntryAs<Recognition.DocumentRecognition.Document>(ZipFileIndex.ParsedDocument);

        private protected LayoutMetadata Metadata
            => DeserializeMetadata(ReadZipEntryAsString(ZipFileIndex.Metadata));

        private protected LayoutFileBase()
        { }

        /// <summary>
        /// Opens a new stream over the entry at the enum's position and closes it when the callback
        /// returns, so the callback must read all it needs before returning.
        /// </summary>
        private T ReadZipEntryInternal<T>(ZipFileIndex zipFileIndex, Func<Stream, T> callback)
        {
            using (var entryStream = _zipArchive.Entries[(int)zipFileIndex].Open())
            {
                return callback(entryStream);
            }
        }

        /// <summary>
        /// The entry must hold a BinaryFormatter stream of a type castable to T; otherwise the cast
        /// throws InvalidCastException.
        /// </summary>
        private T ReadZipEntryAs<T>(ZipFileIndex zipFileIndex)
        {
            return ReadZipEntryInternal<T>(zipFileIndex, (entryStream) =>
            {
                var serializer = new BinaryFormatter();
                return (T)serializer.Deserialize(entryStream);
            });
        }

        private string ReadZipEntryAsString(ZipFileIndex zipFileIndex)
        {
            return ReadZipEntryInternal<string>(zipFileIndex, (entryStream) =>
            {
                using (var sr = new StreamReader(entryStream))
                {
                    return sr.ReadToEnd();
                }
            });
        }

        private byte[] ReadZipEntryAsBytes(ZipFileIndex zipFileIndex)
        {
            return ReadZipEntryInternal<byte[]>(zipFileIndex, (entryStream) =>
            {
                using (var ms = new MemoryStream())
                {
                    entryStream.CopyTo(ms);
                    return ms.ToArray();
                }
            });
        }

        /// <summary>
        /// Each call appends a new entry, and reading back by position works only if callers add
        /// entries in ZipFileIndex order.
        /// </summary>
        private static void WriteFileToArchiveInternal(ZipArchive archive, string fileName, Action<Stream> callback)
        {
            using (var entryStream = archive
                .CreateEntry(fileName, CompressionLevel.Optimal)
                .Open())
            {
                callback(entryStream);
            }
        }

        private protected static void WriteObjectFileToArchive<T>(ZipArchive archive, string fileName, T o)
        {
            WriteFileToArchiveInternal(archive, fileName, (entryStream) =>
            {
                var serializer = new BinaryFormatter();
                serializer.Serialize(entryStream, o);
            });
        }

        private protected static void WriteRawFileToArchive(ZipArchive archive, string fileName, byte[] raw)
        {
            WriteFileToArchiveInternal(archive, fileName, (entryStream) =>
            {
                entryStream.Write(raw, 0, raw.Length);
            });
        }

        private protected static void WriteTextFileToArchive(ZipArchive archive, string fileName, string text)
        {
            WriteFileToArchiveInternal(archive, fileName, (entryStream) =>
            {
                using (var sw = new StreamWriter(entryStream))
                {
                    sw.Write(text);
                }
            });
        }

        /// <summary>
        /// Guarded by _disposedValue, so repeated calls do nothing; with disposing false only the
        /// flag is set and the archive is left alone.
        /// </summary>
        private protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _zipArchive?.Dispose();
                }
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Calls the virtual overload so subclass overrides run too, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stored as JSON in the .metadata entry; GetDefaultMetadata yields {"Version":1}.
        /// </summary>
        private protected class LayoutMetadata
        {
            public int Version = 1;
        }

        private protected static string GetDefaultMetadata()
            => JsonConvert.SerializeObject(new LayoutMetadata());

        private protected static LayoutMetadata DeserializeMetadata(string jsonMetadata)
            => JsonConvert.DeserializeObject<LayoutMetadata>(jsonMetadata);
    }
}
