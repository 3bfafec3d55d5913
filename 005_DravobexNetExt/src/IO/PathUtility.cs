using System;
using System.IO;
using System.Text;

namespace Dravobex.NetExt.IO {
  public static class PathUtility {
    #region Private Constants

    private const int defaultBufferSize = 4096;

    #endregion

    #region Public Temporary File Methods

    /// <summary>
    /// Creates a temporary file stream and sets the Temporary attribute on the
    /// file.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The file will be delete when you call the Close method of the returned
    /// stream, when you call Dispose on the stream, or when the garbage
    /// collector reclaims the file stream object. Unless garbage collection is
    /// explicitly suppressed for the file stream, it is preferred to call the
    /// Close or Dispose methods of the stream when you are finished with it so
    /// that your program can manage critical system resources efficiently.
    /// </para>
    /// <para>
    /// Because the temporary file is deleted when the stream is closed or
    /// disposed it is important to note that if the temporary file is deleted
    /// using the File.Delete method or if the containing directory is deleted
    /// the stream object will still exist and you will get unexpected results
    /// when you use it.  Therefore, if you have deleted the underlying file
    /// make sure to close or dispose of the stream object.
    /// </para>
    /// </remarks>
    public static FileStream GetDeleteOnCloseTempFileStream() {
      return GetDeleteOnCloseTempFileStream(
          defaultBufferSize, FileOptions.DeleteOnClose);
    }

    public static FileStream GetDeleteOnCloseTempFileStream(int bufferSize) {
      return GetDeleteOnCloseTempFileStream(
          bufferSize, FileOptions.DeleteOnClose);
    }

    public static FileStream GetDeleteOnCloseTempFileStream(
        int bufferSize, FileOptions options) {
      FileStream result = GetFileStream(
          Path.GetTempPath(), bufferSize, options | FileOptions.DeleteOnClose);

      File.SetAttributes(result.Name,
          File.GetAttributes(result.Name) | FileAttributes.Temporary);

      return result;
    }

    /// <summary>
    /// Creates a temporary file stream and sets the Temporary and
    /// NotContentIndexed attributes on the file.
    /// </summary>
    /// <remarks>
    /// The file will remain on the file system until deleted after being closed.
    /// </remarks>
    public static FileStream GetTempFileStream() {
      return GetTempFileStream(defaultBufferSize, FileOptions.None);
    }

    public static FileStream GetTempFileStream(int bufferSize) {
      return GetTempFileStream(bufferSize, FileOptions.None);
    }

    public static FileStream GetTempFileStream(
        int bufferSize, FileOptions options) {
      FileStream result = GetFileStream(
          Path.GetTempPath(), bufferSize, options);

      File.SetAttributes(result.Name,
          File.GetAttributes(result.Name)
              | FileAttributes.NotContentIndexed
              | FileAttributes.Temporary);

      return result;
    }

    /// <summary>
    /// Gets a random, uniquely named, temporarily used, zero byte file on disk
    /// and returns the full path to that file.
    /// </summary>
    /// <returns>The full path to the temporary file.</returns>
    /// <remarks>
    /// The file already has the Temporary and NotContentIndexed attributes set.
    /// The file will remain on the file system until deleted after being closed.
    /// </remarks>
    public static string GetTempFileName() {
      return GetTempFileName(false);
    }

    /// <summary>
    /// Gets a random, uniquely named, temporarily used, zero byte file on disk
    /// and returns the full path to that file.
    /// </summary>
    /// <param name="encrypted">
    /// Indicates whether or not the file should be encrypted to prevent others
    /// from reading it.
    /// </param>
    /// <returns>The full path to the temporary file.</returns>
    /// <remarks>
    /// The file already has the Temporary and NotContentIndexed attributes set.
    /// The file will remain on the file system until deleted after being closed.
    /// </remarks>
    public static string GetTempFileName(bool encrypted) {
      using (FileStream fileStream = GetFileStream(
          Path.GetTempPath(), defaultBufferSize,
          encrypted ? FileOptions.Encrypted : FileOptions.None)) {

        File.SetAttributes(fileStream.Name,
            File.GetAttributes(fileStream.Name)
                | FileAttributes.NotContentIndexed
                | FileAttributes.Temporary);

        return fileStream.Name;
      }
    }

    /// <summary>
    /// Gets a random, uniquely named, temporarily used, zero byte file on disk
    /// in the specified folder and returns the full path to that file.
    /// </summary>
    /// <param name="path">
    /// The path of the folder in which to create the file.
    /// </param>
    /// <returns>The full path to the temporary file.</returns>
    public static string GetFileName(string path) {
      return GetFileName(path, false);
    }

    /// <summary>
    /// Gets a random, uniquely named, temporarily used, zero byte file on disk
    /// in the specified folder and returns the full path to that file.
    /// </summary>
    /// <param name="path">
    /// The path of the folder in which to create the file.
    /// </param>
    /// <param name="encrypted">
    /// Indicates whether or not the file should be encrypted to prevent others
    /// from reading it.
    /// </param>
    /// <returns>The full path to the temporary file.</returns>
    public static string GetFileName(string path, bool encrypted) {
      using (FileStream fileStream = GetFileStream(
          path, defaultBufferSize,
          encrypted ? FileOptions.Encrypted : FileOptions.None)) {
        return fileStream.Name;
      }
    }

    /// <summary>
    /// Returns a unique, read-write file stream on a random file in the folder
    /// specified.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The folder you specify must already exist, otherwise you'll get an
    /// exception.
    /// </para>
    /// </remarks>
    /// <param name="path">
    /// The path into which the randomly named file will be placed.
    /// </param>
    public static FileStream GetFileStream(string path) {
      return GetFileStream(path, defaultBufferSize, FileOptions.None);
    }

    /// <summary>
    /// Returns a unique, read-write file stream on a random file in the folder
    /// specified.
    /// </summary>
    /// <param name="path">
    /// The path into which the randomly named file will be placed.
    /// </param>
    /// <param name="bufferSize">
    /// The desired buffer size for the file stream.
    /// </param>
    public static FileStream GetFileStream(string path, int bufferSize) {
      return GetFileStream(path, bufferSize, FileOptions.None);
    }

    /// <summary>
    /// Returns a unique, read-write file stream on a random file in the folder
    /// specified.
    /// </summary>
    /// <param name="path">
    /// The path into which the randomly named file will be placed.
    /// </param>
    /// <param name="bufferSize">
    /// The desired buffer size for the file stream.
    /// </param>
    /// <param name="options">Additional options for the file stream.</param>
    public static FileStream GetFileStream(
        string path, int bufferSize, FileOptions options) {

      #region Input Validation

      if (path == null) {
        throw new ArgumentNullException("path");
      }

      if (bufferSize <= 0) {
        throw new ArgumentOutOfRangeException("bufferSize");
      }

      if ((options & ~(FileOptions.WriteThrough
          | FileOptions.Asynchronous
          | FileOptions.RandomAccess
          | FileOptions.DeleteOnClose
          | FileOptions.SequentialScan
          | FileOptions.None
          | FileOptions.Encrypted)) != 0) {
        throw new ArgumentOutOfRangeException("options");
      }

      #endregion Input Validation

      const int maxTries = 3;

      for (int x = 0; x < maxTries; x++) {
        // rethrow errors on the last try
        try {
          return new FileStream(
            path: Path.Combine(path, Path.GetRandomFileName()),
            mode: FileMode.CreateNew,
            access: FileAccess.ReadWrite,
            share: FileShare.None,
            bufferSize: bufferSize,
            options: options
          );
        } catch (IOException) {
          if (x == (maxTries - 1)) {
            throw;
          }
        }
      }

      // should never reach here.
      throw new IOException();
    }

    #endregion BEGIN Temporary File Methods

    #region BEGIN String Cleaning Method

    /// <summary>
    /// Substitutes invalid characters in a potential file path with the specified
    /// substitute text.
    /// </summary>
    /// <param name="path">The potential file path.</param>
    /// <param name="replacement">
    /// The text to substitute in place of invalid characters.
    /// </param>
    /// <returns>
    /// An empty string if the path is null or empty; otherwise, a potential
    /// path with invalid characters substituted by the replacement text.
    /// </returns>
    public static string SubstituteInvalidPathChars(
        string path, string replacement) {
      if (String.IsNullOrEmpty(path)) {
        return String.Empty;
      }

      // first replace the invalid file name chars with the desired replacement
      string tempReplace = replacement ?? String.Empty;

      StringBuilder tempPath = new StringBuilder(path);
      foreach (char invalidChar in Path.GetInvalidPathChars()) {
        tempPath = tempPath.Replace(invalidChar.ToString(), tempReplace);
      }

      // now step through the folders and eliminate any that are single or
      // trailing periods
      string[] folders = tempPath.ToString().Split(Path.DirectorySeparatorChar);

      for (int x = 1, cnt = folders.Length; x < cnt; x++) {
        string currFolder = folders[x];

        if (currFolder == ".") {
          currFolder = replacement;
        } else if (currFolder.EndsWith(".")) {
          // step through the folder name from the end and count the periods
          int strLen = currFolder.Length, perCount = strLen - 1;

          for (int y = perCount - 1; y >= 0; y--) {
            if (currFolder[y] != '.') {
              strLen = perCount - y;
              break;
            }
          }

          if (currFolder.Length == strLen) {
            currFolder = replacement;
          } else {
            currFolder = currFolder.Substring(0, currFolder.Length - strLen);
          }
        }

        folders[x] = currFolder;
      }

      return String.Join(Path.DirectorySeparatorChar.ToString(), folders);
    }

    /// <summary>
    /// Substitutes invalid characters in a potential file name with the specified
    /// substitute text.
    /// </summary>
    /// <param name="fileName">The potential file name.</param>
    /// <param name="replacement">
    /// The text to substitute in place of invalid characters.
    /// </param>
    /// <returns>
    /// An empty string if the file name is null or empty; otherwise, a
    /// potential file name with invalid characters substituted by the
    /// replacement text.
    /// </returns>
    public static string SubstituteInvalidFileNameChars(
        string fileName, string replacement) {
      if (String.IsNullOrEmpty(fileName)) {
        return String.Empty;
      }

      // first replace the invalid file name chars with the desired replacement
      string tempReplace = replacement ?? String.Empty;

      StringBuilder tempPath = new StringBuilder(fileName);
      foreach (char invalidChar in Path.GetInvalidFileNameChars()) {
        tempPath = tempPath.Replace(invalidChar.ToString(), tempReplace);
      }

      return tempPath.ToString();
    }

    /// <summary>
    /// Gets the last subfolder or file from the specified potential path string.
    /// </summary>
    /// <param name="path">
    /// The potential or virtual file path string from which to retrieve the last
    /// folder or file.
    /// </param>
    /// <param name="returnIfRoot">
    /// The string to return if <paramref name="path"/> is a drive root (e.g. 'X:'
    /// or '\').
    /// </param>
    /// <returns>
    /// <para>
    /// The specified potential or virtual file path string or substitute value
    /// if <paramref name="path"/> indicates a root drive.
    /// </para>
    /// <para>
    /// 1. If <paramref name="path"/> is a folder, the folder name is returned
    /// without a trailing directory separator.
    /// </para>
    /// <para>
    /// 2. If <paramref name="path"/> is a file name, the file name is returned
    /// without a path.
    /// </para>
    /// <para>
    /// 3. If <paramref name="path"/> is a drive root, the value of
    /// <paramref name="returnIfRoot"/> is returned.
    /// </para>
    /// </returns>
    public static string GetLastFolderOrFile(string path, string returnIfRoot) {
      string temp = returnIfRoot;

      string workingPath = path.TrimEnd(Path.DirectorySeparatorChar,
          Path.AltDirectorySeparatorChar);

      int index = workingPath.LastIndexOfAny(new char[] { 
          Path.DirectorySeparatorChar,
          Path.AltDirectorySeparatorChar });

      if ((index > -1) && (workingPath.Length > (index + 1))) {
        temp = workingPath.Substring(index + 1);
      }

      return temp;
    }

    #endregion BEGIN String Cleaning Method
  }
}
