using System;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Builds and splits the paths of document files. A path that is made unique gets " (n)" before
    /// its extension, counting up from the start value until nothing exists at that path; the file of
    /// major version n (n above 1) is named "name.vn.ext".
    /// </summary>
    public static class FilePath
    {
        /// <summary>
        /// The folder part of a path, without a trailing separator; null for a root.
        /// </summary>
        public static string GetDirectory(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// The folder of a full file path in the stored DocFolder form: everything before the file
        /// name, ending with its separator.
        /// </summary>
        public static string GetDocFolderFromFullPath(string fullPath)
        {
            return fullPath.Substring(0, fullPath.Length - Path.GetFileName(fullPath).Length);
        }

        /// <summary>
        /// The part of folder below rootFolder (compared case-insensitively), without leading
        /// separators; folder itself when it does not lie below rootFolder.
        /// </summary>
        public static string GetRelativePath(string rootFolder, string folder)
        {
            if (!folder.StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase))
            {
                return folder;
            }
            return folder.Substring(rootFolder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// A folder path where nothing exists yet: the given one, or it with " (n)" appended.
        /// </summary>
        public static string CheckForExistingFolder(string folderPath)
        {
            string folder = folderPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string candidate = folder;
            for (int n = 1; Exists(candidate); n++)
            {
                candidate = string.Format("{0} ({1})", folder, n);
            }
            return candidate;
        }

        /// <summary>
        /// The full path of fileName in folder, made unique.
        /// </summary>
        public static string CheckForExistingFile(string folder, string fileName)
        {
            return MakeUnique(Path.Combine(folder, fileName), 1);
        }

        public static string ConstructFilePath(string filePath)
        {
            return ConstructFilePath(filePath, true);
        }

        public static string ConstructFilePath(string filePath, bool makeUnique)
        {
            return ConstructFilePath(filePath, null, 1, makeUnique);
        }

        public static string ConstructFilePath(string filePath, int start)
        {
            return ConstructFilePath(filePath, null, start, true);
        }

        /// <summary>
        /// The path of the file of the given major version.
        /// </summary>
        public static string ConstructFilePath(string filePath, int versionMajor, bool makeUnique)
        {
            if (versionMajor > 1)
            {
                filePath = Path.Combine(Path.GetDirectoryName(filePath),
                    Path.GetFileNameWithoutExtension(filePath) + ".v" + versionMajor + Path.GetExtension(filePath));
            }
            return makeUnique ? MakeUnique(filePath, 1) : filePath;
        }

        public static string ConstructFilePath(string filePath, string basePath)
        {
            return ConstructFilePath(filePath, basePath, 1, true);
        }

        public static string ConstructFilePath(string filePath, string basePath, int start)
        {
            return ConstructFilePath(filePath, basePath, start, true);
        }

        /// <summary>
        /// A relative path is taken as lying under basePath (the catalog's capture base).
        /// </summary>
        public static string ConstructFilePath(string filePath, string basePath, int start, bool makeUnique)
        {
            if (!string.IsNullOrEmpty(basePath) && !Path.IsPathRooted(filePath))
            {
                filePath = Path.Combine(basePath, filePath);
            }
            return makeUnique ? MakeUnique(filePath, start) : filePath;
        }

        private static string MakeUnique(string filePath, int start)
        {
            string folder = Path.GetDirectoryName(filePath) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            string candidate = filePath;
            for (int n = start; Exists(candidate); n++)
            {
                candidate = Path.Combine(folder, string.Format("{0} ({1}){2}", name, n, extension));
            }
            return candidate;
        }

        private static bool Exists(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }
    }
}
