/*
 * Manages the on-disk working folders of direct-scan sessions and the image formats used to save
 * and return scanned pages. Each session gets a folder named by its Guid under one App_Data root,
 * created the first time it is asked for, and page files inside it are named by zero-padded page
 * number and card id. Both folder lookups map paths through HttpContext.Current, so they must run
 * on a request thread. Cleanup runs on at most one background thread at a time: it deletes old
 * session rows from the database first, then deletes Guid-named folders whose row is missing or
 * too old. The format helpers map SaveFormatType to extensions, save calls and data URI headers,
 * and treat any unmatched value as JPEG.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System;
using System.IO;
using System.Threading;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Helper methods for direct scan functionality
    /// </summary>
    internal static class DirectScanHelper
    {
        /// <summary>
        /// Both cleanup steps use this limit: a session created more than 12 hours before a cleanup
        /// run loses its database row and its folder.
        /// </summary>
        private const int _directScanSessionTimeLimitInHours = 12; // Remove TWAIN session after this time

        /// <summary>
        /// Member names are the text GetEnumFromDirectScanImageFormatString accepts. JPEG is the
        /// first member, so it is also default(SaveFormatType).
        /// </summary>
        public enum SaveFormatType
        {
            JPEG
            , PNG
            , BMP
            , TIFF_G4
        }

        #region Directory Methods
        /// <summary>
        /// This virtual root is turned into a physical path with the current request's
        /// Server.MapPath.
        /// </summary>
        private const string _unresolvedAppDataDirectoryForDirectScanSessions = "~/App_Data/DirectScan_Temp";

        /// <summary>
        /// Returns the physical folder for one session and creates it if needed, so callers can
        /// write into the result right away.
        /// </summary>
        public static string GetAppDataDirectoryForDirectScanSession(Guid directScanSessionId)
        {
            string unresolvedAppDataDirectoryForCurrentDirectScanSession = _unresolvedAppDataDirectoryForDirectScanSessions + @"/" + directScanSessionId;
            string appDataDirectoryForCurrentDirectScanSession = System.Web.HttpContext.Current.Server.MapPath(unresolvedAppDataDirectoryForCurrentDirectScanSession);

            if (!Directory.Exists(appDataDirectoryForCurrentDirectScanSession))
            {
                try
                {
                    Directory.CreateDirectory(appDataDirectoryForCurrentDirectScanSession);
                }
                catch (Exception ex)
                {
                    // Log it
                    Base.Utility.Utility.LogException(ex);

                    // The original exception only goes to the log. Callers get a new exception
                    // with the resource message and no inner exception.
                    throw new Exception(Resources.exception_DirectScanCannotCreateWorkFolderForSession);
                }
            }

            return appDataDirectoryForCurrentDirectScanSession;
        }

        /// <summary>
        /// Resolves and creates the shared root the same way as the per-session method. Only the
        /// cleanup starter uses it.
        /// </summary>
        private static string GetAppDataDirectoryForDirectScanSessions()
        {

            string unresolvedAppDataDirectoryForDirectScanSessions = _unresolvedAppDataDirectoryForDirectScanSessions;
            string appDataDirectoryForDirectScanSessions = System.Web.HttpContext.Current.Server.MapPath(unresolvedAppDataDirectoryForDirectScanSessions);

            if (!Directory.Exists(appDataDirectoryForDirectScanSessions))
            {
                try
                {
                    Directory.CreateDirectory(appDataDirectoryForDirectScanSessions);
                }
                catch (Exception ex)
                {
                    // Log it
                    Base.Utility.Utility.LogException(ex);

                    throw new Exception(Resources.exception_DirectScanCannotCreateWorkFolderForSession);
                }
            }

            return appDataDirectoryForDirectScanSessions;
        }

        /// <summary>
        /// Guards the check-and-set of the in-progress flag, so two requests cannot both start a
        /// cleanup thread.
        /// </summary>
        private static object _cleanUpCompletedDirectScanSessionFilesLockObject = new object();

        /// <summary>
        /// Set under the lock when a thread is scheduled and cleared by that thread's finally
        /// block. It is volatile because the worker clears it without taking the lock.
        /// </summary>
        private static volatile bool _cleanUpCompletedDirectScanSessionFilesInProgress;

        /// <summary>
        /// Returns at once. If a cleanup is still running, the call does nothing.
        /// </summary>
        public static void CleanUpCompletedDirectScanSessionFilesAsync()
        {
            // Do nothing if we're already doing this
            lock (_cleanUpCompletedDirectScanSessionFilesLockObject)
            {
                if (_cleanUpCompletedDirectScanSessionFilesInProgress) return;
                _cleanUpCompletedDirectScanSessionFilesInProgress = true;

                // The root is resolved here, on the calling thread where HttpContext.Current is
                // set, and passed as the thread's start state. The worker uses only that string.
                string appDataDirectoryForDirectScanSessions = GetAppDataDirectoryForDirectScanSessions();
                ParameterizedThreadStart threadStart = new ParameterizedThreadStart(CleanUpCompletedDirectScanSessionFilesInternal);
                System.Threading.Thread cleanUpThread = new System.Threading.Thread(threadStart);
                cleanUpThread.Priority = System.Threading.ThreadPriority.BelowNormal;
                // A background thread does not keep the process alive. Below-normal priority keeps
                // cleanup behind request work.
                cleanUpThread.IsBackground = true;
                cleanUpThread.Start(appDataDirectoryForDirectScanSessions);
            }
        }

        /// <summary>
        /// Enumeration and database errors are logged rather than allowed to escape the thread. The
        /// finally block clears the flag on every path, so a later call can start a new cleanup.
        /// </summary>
        private static void CleanUpCompletedDirectScanSessionFilesInternal(object state)
        {
            try
            {
                // First, remove any no longer valid DirectScanSessions from the DB
                CleanUpDirectScanSessionsInDB();

                string appDataDirectoryForDirectScanSessions = (string)state;

                DirectoryInfo dirInfoForAppDataDirectoryForDirectScanSessions = new DirectoryInfo(appDataDirectoryForDirectScanSessions);

                System.Collections.Generic.List<DirectoryInfo> dirsToDelete = new System.Collections.Generic.List<DirectoryInfo>();

                // Example: a run at 20:00 UTC has a cutoff of 08:00 UTC. A session created at
                // 09:00 is kept and one created at 07:59 is deleted.
                DateTime invalidBefore = DateTime.UtcNow.Subtract(TimeSpan.FromHours(_directScanSessionTimeLimitInHours));

                foreach (DirectoryInfo subDir in dirInfoForAppDataDirectoryForDirectScanSessions.EnumerateDirectories())
                {
                    // Delete any session folder that no longer represents a valid, ongoing DirectScanSession
                    Guid subDirGuid;
                    // Folders whose names do not parse as Guids are never touched.
                    if (Guid.TryParse(subDir.Name, out subDirGuid))
                    {
                        DirectScan ds = new DirectScan();
                        // A folder is kept only if its row loads and has a creation time at or
                        // after the cutoff. A folder is deleted if its row is gone, for example
                        // after the database step, or if its creation time is null.
                        if (ds.LoadByPrimaryKey(subDirGuid))
                        {
                            if (ds.CreatedUtc.HasValue)
                            {
                                if (ds.CreatedUtc.Value >= invalidBefore)
                                {
                                    // The session is still valid
                                    continue;
                                }
                            }
                        }

                        // Deletion waits for a second loop, so the directory enumeration finishes
                        // before any folder is removed.
                        dirsToDelete.Add(subDir);
                    }
                }

                // Now delete whatever's left
                foreach (DirectoryInfo dir in dirsToDelete)
                {
                    try
                    {
                        dir.Delete(true);
                    }
                    catch
                    {
                        // We'll try again next time to clean up session files
                    }
                }
            }
            catch (Exception ex)
            {
                // Log it
                Base.Utility.Utility.LogException(ex);
            }
            finally
            {
                _cleanUpCompletedDirectScanSessionFilesInProgress = false;
            }
        }

        /// <summary>
        /// Runs before the folder pass, so rows past the limit already count as missing there. Its
        /// errors are logged and swallowed so the folder pass still runs.
        /// </summary>
        private static void CleanUpDirectScanSessionsInDB()
        {
            try
            {
                DateTime invalidBefore = DateTime.UtcNow.Subtract(TimeSpan.FromHours(_directScanSessionTimeLimitInHours));

                DirectScanCollection.DeleteOlderThan(invalidBefore);
            }
            catch (Exception ex)
            {
                // Log it
                Base.Utility.Utility.LogException(ex);
            }
        }

        /// <summary>
        /// The path lookup creates the folder if it is missing, so the Exists check is normally
        /// true and a recursive delete follows. When throwExceptions is false, any failure is only
        /// logged, including a failed lookup.
        /// </summary>
        public static void CleanImagesForSession(Guid sessionId, bool throwExceptions)
        {
            try
            {
                string appDataDirectoryForCurrentDirectScanSession = GetAppDataDirectoryForDirectScanSession(sessionId);

                DirectoryInfo info = new DirectoryInfo(appDataDirectoryForCurrentDirectScanSession);
                if (info.Exists)
                {
                    info.Delete(true);
                }
            }
            catch (Exception ex)
            {
                // Log it
                Base.Utility.Utility.LogException(ex);

                if (throwExceptions)
                {
                    throw ex;
                }
            }
        }
        #endregion

        #region Filename Methods

        // Temp DirectScan Image File Format:    {pageNumber}_{cardImageId}.jpg
        private const string FileNameFormat = "{0}_{1}.{2}";

        public static string GetFullFileNameForPageNumber(Guid sessionId, int pageNumber, Guid cardId, string fileExtension)
        {
            string sessionTempDir = GetAppDataDirectoryForDirectScanSession(sessionId);
            // Padding makes plain string order follow page order. Page 7 becomes 00000007 and page
            // 12 becomes 00000012, so 7 sorts first; unpadded, "12" would sort before "7".
            string pageNumString = pageNumber.ToString().PadLeft(8, '0');
            // Example result: 00000012_{cardId}.jpg, with cardId in the Guid's default hyphenated
            // form.
            string fileName = string.Format(FileNameFormat, pageNumString, cardId.ToString(), fileExtension);

            return Path.Combine(sessionTempDir, fileName);
        }

        /// <summary>
        /// Returns *_{cardId}.*, a search pattern that matches every page file of that card with
        /// any page number and extension.
        /// </summary>
        public static string GetWildcardFileNameForCardId(Guid cardId)
        {
            return string.Format(FileNameFormat, "*", cardId.ToString(), "*");
        }

        #endregion

        #region File Formats

        public static SaveFormatType GetEnumFromDirectScanImageFormatString(string directScanImageFormat)
        {
            SaveFormatType retVal = SaveFormatType.JPEG;
            // Matching is case-sensitive. "PNG" gives PNG, but "png", null or other unmatched text
            // gives JPEG, because a failed TryParse sets the out value to default. Numeric text
            // also parses, so "2" gives BMP.
            Enum.TryParse(directScanImageFormat, out retVal);

            return retVal;
        }

        /// <summary>
        /// Inverse of GetFormatFromFileExtension for the four members. An undefined numeric value
        /// falls to "jpg".
        /// </summary>
        public static string GetFileExtensionFromFormat(SaveFormatType imageFormat)
        {
            string retVal;

            switch (imageFormat)
            {
                case SaveFormatType.BMP:
                    retVal = "bmp";
                    break;
                case SaveFormatType.TIFF_G4:
                    retVal = "tif";
                    break;
                case SaveFormatType.PNG:
                    retVal = "png";
                    break;
                case SaveFormatType.JPEG:
                default: // Default to JPEG
                    retVal = "jpg";
                    break;
            }

            return retVal;
        }

        public static SaveFormatType GetFormatFromFileExtension(string fileNameOrPath)
        {
            SaveFormatType retVal;

            // Grab everything after the final '.' in the filename, converted to lower case
            switch (fileNameOrPath.Substring(fileNameOrPath.LastIndexOf(".") + 1).ToLowerInvariant())
            {
                case "bmp":
                    retVal = SaveFormatType.BMP;
                    break;
                case "tif":
                    retVal = SaveFormatType.TIFF_G4;
                    break;
                case "png":
                    retVal = SaveFormatType.PNG;
                    break;
                case "jpg":
                default: // Default to JPEG
                    retVal = SaveFormatType.JPEG;
                    break;
            }

            return retVal;
        }

        public static void SaveGdPictureImageAccordingToFormat(GdImage gdImage, Int32 imageId, string filePath, SaveFormatType imageFormat)
        {
            // Saves the image held under imageId to filePath with the save call for the chosen
            // format. Unmatched values are saved as JPEG.
            switch (imageFormat)
            {
                case SaveFormatType.BMP:
                    gdImage.SaveAsBMP(imageId, filePath);
                    break;
                case SaveFormatType.TIFF_G4:
                    gdImage.SaveAsTIFF(imageId, filePath, 75);
                    break;
                case SaveFormatType.PNG:
                    gdImage.SaveAsPNG(imageId, filePath, 6); // A value of 6 compresses to medium size
                    break;
                case SaveFormatType.JPEG:
                default: // Default to JPEG
                    gdImage.SaveAsJPG(imageId, filePath, 75);
                    break;
            }
        }

        public static string GetBase64DataUriStartForFormat(SaveFormatType imageFormat)
        {
            string imageFormatString;
            switch (imageFormat)
            {
                case SaveFormatType.BMP:
                    imageFormatString = "image/bmp";
                    break;
                case SaveFormatType.TIFF_G4:
                    imageFormatString = "image/tiff";
                    break;
                case SaveFormatType.PNG:
                    imageFormatString = "image/png";
                    break;
                case SaveFormatType.JPEG:
                default: // Default to JPEG
                    imageFormatString = "image/jpeg";
                    break;
            }

            // Returns only the header, for example data:image/png;base64, for PNG. The caller
            // appends the Base64 payload.
            return string.Format("data:{0};base64,", imageFormatString);
        }
        #endregion

        public static string GetScriptContentToCancelTwainCapturing(Guid sessionId)
        {
            // Embeds the session Guid in quotes, giving one dsCancelScan call.
            return string.Format("dsCancelScan('{0}');", sessionId);
        }

        public static string GetScriptContentToCancelTwainCaptureAndShowError(Guid sessionId, string errorMessage)
        {
            string retVal = GetScriptContentToCancelTwainCapturing(sessionId);

            // The cancel call comes first in the returned script, ahead of the message-box call.
            retVal += Core.Ajax_GetShowExceptionMessageBoxScriptContent(errorMessage, "");

            return retVal;
        }
    }
}
