// Stand-in for Chilkat.Zip: a zip archive built or read in memory with SharpZipLib (AES-256 when Encryption is 4).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace Chilkat
{
    public class Zip : IDisposable
    {
        internal readonly List<ZipEntry> Entries = new List<ZipEntry>();
        private int nextId = 1;

        public Zip()
        {
            LastErrorText = string.Empty;
        }

        public string FileName { get; private set; }
        public string TempDir { get; set; }
        /// <summary>0: none; 4: AES (256-bit keys).</summary>
        public int Encryption { get; set; }
        public string EncryptPassword { get; set; }
        /// <summary>The folder relative names given to AppendOneFileOrDir start from.</summary>
        public string AppendFromDir { get; set; }
        /// <summary>
        /// LastErrorText is internal here, so code outside this assembly cannot read it; Chilkat's
        /// Zip exposes LastErrorText publicly.
        /// </summary>
        internal string LastErrorText { get; private set; }

        /// <summary>Never accepts a code; the component works on regardless.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = Licence.Refused;
            return false;
        }

        public bool NewZip(string zipFileName)
        {
            Entries.Clear();
            FileName = zipFileName;
            return true;
        }

        /// <summary>
        /// Adds a file, or a folder with everything in it. Without saveExtraPath a file goes in under its own name and
        /// a folder under its own name; with it, under the path as given.
        /// </summary>
        public bool AppendOneFileOrDir(string fileOrDirPath, bool saveExtraPath)
        {
            string full = Path.Combine(AppendFromDir ?? string.Empty, fileOrDirPath);
            string entryName = (saveExtraPath && !Path.IsPathRooted(fileOrDirPath) ? fileOrDirPath : Path.GetFileName(full.TrimEnd('/', '\\'))).Replace('\\', '/');
            if (File.Exists(full))
            {
                Add(entryName, () => File.ReadAllBytes(full), new FileInfo(full).Length, false);
                return true;
            }
            if (!Directory.Exists(full))
            {
                LastErrorText = "File or folder not found: " + full;
                return false;
            }
            Add(entryName + "/", () => new byte[0], 0, true);
            foreach (string file in Directory.EnumerateFiles(full, "*", SearchOption.AllDirectories))
            {
                string path = file;
                string relative = path.Substring(full.TrimEnd('/', '\\').Length + 1).Replace('\\', '/');
                Add(entryName + "/" + relative, () => File.ReadAllBytes(path), new FileInfo(path).Length, false);
            }
            return true;
        }

        public bool AppendData(string fileName, byte[] inData)
        {
            byte[] data = inData ?? new byte[0];
            Add(fileName.Replace('\\', '/'), () => data, data.Length, false);
            return true;
        }

        public bool OpenZip(string zipPath)
        {
            FileName = zipPath;
            // A missing or unreadable file makes File.ReadAllBytes throw out of this method,
            // whereas Chilkat methods return false and record the error in LastErrorText.
            return OpenFromByteData(File.ReadAllBytes(zipPath));
        }

        public bool OpenFromMemory(byte[] inData)
        {
            return OpenFromByteData(inData);
        }

        /// <summary>Reads the archive's entries; their data is read as needed.</summary>
        public bool OpenFromByteData(byte[] byteData)
        {
            Entries.Clear();
            try
            {
                byte[] archive = byteData;
                using (ZipFile zipFile = new ZipFile(new MemoryStream(archive)))
                {
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile)
                    {
                        long index = entry.ZipFileIndex;
                        Add(entry.Name, () => Read(archive, index), entry.Size, entry.IsDirectory);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        private byte[] Read(byte[] archive, long index)
        {
            using (ZipFile zipFile = new ZipFile(new MemoryStream(archive)))
            {
                // Encrypted entries are read with EncryptPassword in this stub; Chilkat takes the
                // password for unzipping from DecryptPassword.
                if (!string.IsNullOrEmpty(EncryptPassword))
                    zipFile.Password = EncryptPassword;
                using (Stream input = zipFile.GetInputStream(index))
                using (MemoryStream output = new MemoryStream())
                {
                    input.CopyTo(output);
                    return output.ToArray();
                }
            }
        }

        public int NumEntries
        {
            get { return Entries.Count; }
        }

        public ZipEntry GetEntryByIndex(int index)
        {
            return index >= 0 && index < Entries.Count ? Entries[index] : null;
        }

        public ZipEntry GetEntryByName(string entryName)
        {
            return Entries.FirstOrDefault(e => e.FileName == entryName);
        }

        public ZipEntry GetEntryByID(int entryID)
        {
            return Entries.FirstOrDefault(e => e.EntryID == entryID);
        }

        public ZipEntry FirstEntry()
        {
            return Entries.FirstOrDefault();
        }

        public bool DeleteEntry(ZipEntry entry)
        {
            return Entries.Remove(entry);
        }

        /// <summary>Writes every entry into the folder, keeping the entries' paths.</summary>
        public bool UnzipInto(string dirPath)
        {
            try
            {
                foreach (ZipEntry entry in Entries)
                {
                    string target = Path.Combine(dirPath, entry.FileName.Replace('/', Path.DirectorySeparatorChar));
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, entry.Inflate());
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        /// <summary>The archive as bytes, its entries encrypted with EncryptPassword when Encryption is 4.</summary>
        public byte[] WriteToMemory()
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (ZipOutputStream zip = new ZipOutputStream(output))
                {
                    bool aes = Encryption == 4 && !string.IsNullOrEmpty(EncryptPassword);
                    if (aes)
                        zip.Password = EncryptPassword;
                    foreach (ZipEntry entry in Entries)
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry written = new ICSharpCode.SharpZipLib.Zip.ZipEntry(entry.FileName) { DateTime = DateTime.Now };
                        // The AES key is always 256 bits here; Chilkat takes the key length from
                        // EncryptKeyLength, which defaults to 128.
                        if (aes && !entry.IsDirectory)
                            written.AESKeySize = 256;
                        zip.PutNextEntry(written);
                        if (!entry.IsDirectory)
                        {
                            byte[] data = entry.Inflate();
                            zip.Write(data, 0, data.Length);
                        }
                        zip.CloseEntry();
                    }
                }
                return output.ToArray();
            }
        }

        public void CloseZip()
        {
            Entries.Clear();
        }

        private void Add(string name, Func<byte[]> data, long length, bool isDirectory)
        {
            Entries.Add(new ZipEntry(this, nextId++, name, data, length, isDirectory));
        }

        public void Dispose()
        {
            CloseZip();
        }
    }
}
