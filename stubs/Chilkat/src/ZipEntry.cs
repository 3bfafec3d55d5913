// Stand-in for Chilkat.ZipEntry: one file or folder of a Zip.
using System;

namespace Chilkat
{
    public class ZipEntry
    {
        private readonly Zip zip;
        private readonly Func<byte[]> data;

        internal ZipEntry(Zip zip, int id, string fileName, Func<byte[]> data, long length, bool isDirectory)
        {
            this.zip = zip;
            this.data = data;
            EntryID = id;
            FileName = fileName;
            UncompressedLength64 = length;
            IsDirectory = isDirectory;
        }

        /// <summary>The entry's path inside the archive.</summary>
        public string FileName { get; private set; }
        public int EntryID { get; private set; }
        public bool IsDirectory { get; private set; }
        public long UncompressedLength64 { get; private set; }

        /// <summary>The entry's uncompressed content.</summary>
        public byte[] Inflate()
        {
            return data();
        }

        /// <summary>The entry after this one in the archive, or null.</summary>
        public ZipEntry NextEntry()
        {
            int index = zip.Entries.IndexOf(this);
            return index >= 0 && index + 1 < zip.Entries.Count ? zip.Entries[index + 1] : null;
        }
    }
}
