/*
 * Stores or removes a theme's logo file on disk and keeps it in step with a theme archive that the
 * caller builds, persists and verifies through delegates. Save checks the upload's length and
 * leading bytes before any lock is taken. Under a lock keyed by theme id, Save and Remove then
 * call load, make sure the theme folder exists and hand the change to Replace. Replace keeps the
 * old logo files in memory and deletes them before the change. If the change, the archive build,
 * the persist or the verify throws or fails, it deletes any new logo, writes the old files back
 * and rethrows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// The logo file of a theme (GeneralLogo.&lt;ext&gt; in the theme folder under ~/Themes) and
    /// the stored theme archive, changed together under a per-theme lock. When the archive cannot
    /// be stored and read back, the previous logo files are put back.
    /// </summary>
    public static class ThemeLogoStorage
    {
        public const string LogoFilePrefix = "GeneralLogo";
        public const int MaximumLogoBytes = 2 * 1024 * 1024;

        /// <summary>
        /// One lock object per theme id, created on first use and kept for the life of the process,
        /// so different themes do not block each other.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, object> Locks = new ConcurrentDictionary<Guid, object>();

        /// <summary>
        /// Only the theme id picks the lock. A C# lock may be re-entered by the thread that holds
        /// it, so a caller already inside ExecuteLocked can call it again.
        /// </summary>
        public static T ExecuteLocked<T>(string themesRoot, Guid themeId, Func<T> action)
        {
            lock (Locks.GetOrAdd(themeId, id => new object()))
            {
                return action();
            }
        }

        /// <summary>
        /// Deletes the theme's folder; the caller already holds the theme lock.
        /// </summary>
        public static void DeleteThemeFolderWhileLocked(string themesRoot, Guid themeId)
        {
            string folder = ThemeFolder(themesRoot, themeId);
            if (Directory.Exists(folder))
            {
                // Deletes recursively: the logo files and everything else in the theme folder.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Stores an uploaded logo: it must be a PNG, JPEG, GIF or BMP image of at most 2 MiB,
        /// otherwise InvalidDataException says why.
        /// </summary>
        public static void Save(Stream input, int contentLength, string themesRoot, Guid themeId,
            System.Action load, Func<byte[]> buildArchive, Action<byte[]> persist, Func<byte[], bool> verify)
        {
            // These checks run before the lock, so a rejected upload never touches the theme
            // folder.
            if (input == null || contentLength <= 0)
            {
                throw new InvalidDataException("The logo file is empty.");
            }
            if (contentLength > MaximumLogoBytes)
            {
                throw new InvalidDataException("The logo must be at most 2 MB.");
            }
            // Stream.Read may return fewer bytes than asked for. The loop keeps reading until
            // contentLength bytes have arrived or Read returns 0 at the end of the stream.
            byte[] bytes = new byte[contentLength];
            int read = 0;
            while (read < contentLength)
            {
                int count = input.Read(bytes, read, contentLength - read);
                if (count == 0)
                {
                    break;
                }
                read += count;
            }
            // A stream shorter than the declared length is rejected. Bytes past the declared
            // length are never read.
            if (read != contentLength)
            {
                throw new InvalidDataException("The logo upload was incomplete.");
            }
            // The image type comes from the leading bytes, not from a client-supplied name. It
            // also decides the stored extension.
            string extension = ImageExtension(bytes);
            if (extension == null)
            {
                throw new InvalidDataException("The logo must be a PNG, JPEG, GIF or BMP image.");
            }

            ExecuteLocked(themesRoot, themeId, () =>
            {
                // load runs first, inside the lock, before any logo file changes.
                load();
                string folder = ThemeFolder(themesRoot, themeId);
                Directory.CreateDirectory(folder);
                // The file is GeneralLogo plus the detected extension. Replace has already deleted
                // logos with any other extension, so a PNG upload over GeneralLogo.jpg leaves only
                // GeneralLogo.png.
                Replace(folder, () => File.WriteAllBytes(Path.Combine(folder, LogoFilePrefix + extension), bytes),
                    buildArchive, persist, verify);
                return true;
            });
        }

        /// <summary>
        /// Removes the theme's logo files.
        /// </summary>
        public static void Remove(string themesRoot, Guid themeId,
            System.Action load, Func<byte[]> buildArchive, Action<byte[]> persist, Func<byte[], bool> verify)
        {
            ExecuteLocked(themesRoot, themeId, () =>
            {
                load();
                string folder = ThemeFolder(themesRoot, themeId);
                Directory.CreateDirectory(folder);
                // Removing is a Replace whose write does nothing: the old logos are deleted and
                // the archive is rebuilt without them.
                Replace(folder, () => { }, buildArchive, persist, verify);
                return true;
            });
        }

        private static void Replace(string folder, System.Action write,
            Func<byte[]> buildArchive, Action<byte[]> persist, Func<byte[], bool> verify)
        {
            // Every file named GeneralLogo, with any extension and in any letter case, is read
            // into memory for the rollback before it is deleted.
            var previous = Directory.GetFiles(folder)
                .Where(file => string.Equals(Path.GetFileNameWithoutExtension(file), LogoFilePrefix, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(file => file, File.ReadAllBytes);
            foreach (string file in previous.Keys)
            {
                File.Delete(file);
            }
            try
            {
                write();
                byte[] archive = buildArchive();
                persist(archive);
                // verify gets the same bytes that were persisted. A false result is treated like
                // an exception.
                if (!verify(archive))
                {
                    throw new InvalidOperationException("The theme could not be stored.");
                }
            }
            catch
            {
                // The rollback first clears any logo the write left behind, then writes each saved
                // file back under its old name.
                foreach (string file in Directory.GetFiles(folder)
                    .Where(file => string.Equals(Path.GetFileNameWithoutExtension(file), LogoFilePrefix, StringComparison.OrdinalIgnoreCase)))
                {
                    File.Delete(file);
                }
                foreach (KeyValuePair<string, byte[]> file in previous)
                {
                    File.WriteAllBytes(file.Key, file.Value);
                }
                // After the restore, the original exception reaches the caller.
                throw;
            }
        }

        private static string ThemeFolder(string themesRoot, Guid themeId)
        {
            // The folder is named by the theme id as 32 hex digits without hyphens.
            return Path.Combine(themesRoot, themeId.ToString("N"));
        }

        private static string ImageExtension(byte[] bytes)
        {
            // Each test checks the leading signature bytes together with a minimum length. Bytes
            // that match none of them get null, which Save rejects.
            if (bytes.Length >= 8 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
                return ".png";
            if (bytes.Length >= 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF)
                return ".jpg";
            if (bytes.Length >= 6 && bytes[0] == (byte)'G' && bytes[1] == (byte)'I' && bytes[2] == (byte)'F')
                return ".gif";
            if (bytes.Length >= 2 && bytes[0] == (byte)'B' && bytes[1] == (byte)'M')
                return ".bmp";
            return null;
        }
    }
}
