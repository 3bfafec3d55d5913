using System;

namespace Dravobex.Ocr
{
    /// <summary>
    /// An empty temporary file, deleted on Dispose.
    /// </summary>
    internal sealed class TempFile : IDisposable
    {
        public TempFile()
        {
            Path = System.IO.Path.GetTempFileName();
        }

        public string Path { get; }

        public void Dispose()
        {
            FileHandler.RemoveFileSafe(Path);
        }
    }

    internal static class FileHandler
    {
        /// <summary>
        /// Deletes the file if it is there; a file that cannot be deleted is left behind and the failure logged.
        /// </summary>
        public static void RemoveFileSafe(string filePath)
        {
            try
            {
                System.IO.File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Configuration.ExceptionLogger(ex);
            }
        }
    }
}
