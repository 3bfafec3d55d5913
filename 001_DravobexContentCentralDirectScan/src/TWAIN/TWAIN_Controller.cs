using Dravobex.ContentCentral.DirectScanAgent.GDPicture;
using Dravobex.ContentCentral.DirectScanAgent.Properties;
using GdPicture14;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Twain;

namespace Dravobex.ContentCentral.DirectScanAgent.TWAIN
{
    /// <summary>
    /// Scanned pages pass through the queue folder: each page is written there as a file, queued, and
    /// handed out once by GetNextImageFromQueue. One acquisition runs at a time; its slot is claimed by
    /// MarkAcquirePending and released by EndPendingAcquire. Calls come from several threads, so the
    /// state is guarded by _sync.
    /// </summary>
    public class TWAIN_Controller
    {
        /// <summary>
        /// Not a scanner: image files the person picks from disk.
        /// </summary>
        public const string FolderDeviceSourceName = "___Folder_Device___";

        #region Nested Types

        public class TwainDevice
        {
            public TwainDevice(string sourceName, bool useDeviceSoftware, string deviceResolution, string deviceSize,
                               string devicePixelType, string deviceInputSource, string deviceDuplexType)
            {
                SourceName = sourceName;
                UseDeviceSoftware = useDeviceSoftware;
                DeviceResolution = deviceResolution;
                DeviceSize = deviceSize;
                DevicePixelType = devicePixelType;
                DeviceInputSource = deviceInputSource;
                DeviceDuplexType = deviceDuplexType;
            }

            public string SourceName { get; private set; }
            public bool UseDeviceSoftware { get; private set; }
            public string DeviceResolution { get; private set; }
            public string DeviceSize { get; private set; }
            public string DevicePixelType { get; private set; }
            public string DeviceInputSource { get; private set; }
            public string DeviceDuplexType { get; private set; }
        }

        /// <summary>
        /// Each dictionary maps a value the scan request may send back to the name shown for it.
        /// </summary>
        public class TwainDeviceCapabilities
        {
            public Dictionary<string, string> DeviceResolutions { get; set; }
            public Dictionary<string, string> DeviceSizes { get; set; }
            public Dictionary<string, string> DevicePixelTypes { get; set; }
            public Dictionary<string, string> DeviceInputSources { get; set; }
            public Dictionary<string, string> DeviceDuplexTypes { get; set; }
        }

        public class Image
        {
            public string LocalFilePath { get; set; }
            public int PageNumber { get; set; }
            public GdPictureProcessor.SaveFormatType Format { get; set; }
        }

        public class UserCancelledException : Exception
        {
            public UserCancelledException() : base(Resources.TWAIN_ScanningCancelled) { }
        }

        public class NoMoreImagesException : Exception
        {
            public NoMoreImagesException() : base(Resources.Exception_ThereAreNoImagesInTheQueue) { }
        }

        #endregion

        #region Private Declarations

        private readonly object _sync = new object();
        private readonly Queue<Image> _queue = new Queue<Image>();
        private readonly HashSet<string> _ingested = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly GdPictureProcessor _processor = new GdPictureProcessor();
        private readonly string _queuePath;
        private bool _pending;
        private bool _cancelled;
        private string _failure;

        #endregion

        public TWAIN_Controller(string localQueuePath)
        {
            _queuePath = localQueuePath;
            Directory.CreateDirectory(_queuePath);
        }

        #region Sources

        /// <summary>
        /// Scanners of this process first, then those only the companion of the other bitness reaches,
        /// then the folder device. Keys are source names, values the names shown.
        /// </summary>
        public Dictionary<string, string> GetSourceNameItems()
        {
            Dictionary<string, string> items = new Dictionary<string, string>();

            foreach (string name in GetLocalSourceNames().Concat(TwainBitnessBridge.GetSourceNames()))
            {
                if (!items.ContainsKey(name))
                    items.Add(name, name);
            }

            items[FolderDeviceSourceName] = Resources.NetworkFileDeviceFriendlyName;
            return items;
        }

        public string[] GetLocalSourceNames()
        {
            return DataSourceManager.GetSourceNames();
        }

        public bool IsSourceLocal(string sourceName)
        {
            return sourceName == FolderDeviceSourceName || GetLocalSourceNames().Contains(sourceName);
        }

        public TwainDeviceCapabilities GetDeviceCapabilities(string sourceName)
        {
            if (sourceName == FolderDeviceSourceName)
            {
                return new TwainDeviceCapabilities
                {
                    DeviceResolutions = new Dictionary<string, string>(),
                    DeviceSizes = new Dictionary<string, string>(),
                    DevicePixelTypes = new Dictionary<string, string>(),
                    DeviceInputSources = new Dictionary<string, string>(),
                    DeviceDuplexTypes = new Dictionary<string, string>()
                };
            }

            DataSource source = OpenSource(sourceName);

            return new TwainDeviceCapabilities
            {
                DeviceResolutions = source.Resolutions.ToDictionary(r => r.ToString(), r => r.ToString()),
                DeviceSizes = Named(source.Sizes, "DeviceSizeType_"),
                DevicePixelTypes = Named(source.PixelTypes, "DevicePixelTypeType_"),
                DeviceInputSources = Named(source.InputSources, "DeviceInputSourceType_"),
                DeviceDuplexTypes = Named(source.DuplexTypes, "DeviceDuplexTypeType_")
            };
        }

        private static Dictionary<string, string> Named(string[] values, string resourcePrefix)
        {
            return values.ToDictionary(v => v, v => Resources.ResourceManager.GetString(resourcePrefix + v, Resources.Culture) ?? v);
        }

        private static DataSource OpenSource(string sourceName)
        {
            try
            {
                return DataSourceManager.OpenSource(sourceName);
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.TWAIN_CannotOpenTwainSource + " " + ex.Message, ex);
            }
        }

        #endregion

        #region Acquisition

        /// <summary>
        /// Claims the one acquisition slot and drops what an earlier scan left in the queue.
        /// </summary>
        public void MarkAcquirePending()
        {
            lock (_sync)
            {
                if (_pending)
                    throw new InvalidOperationException(Resources.TWAIN_ActivePleaseWait);

                DeleteQueuedPages();
                _ingested.Clear();
                _pending = true;
                _cancelled = false;
                _failure = null;
            }
        }

        /// <summary>
        /// Releases the slot. A message says the acquisition failed; the next GetNextImageFromQueue
        /// reports it once the pages before it have been handed out.
        /// </summary>
        public void EndPendingAcquire(string errorMessage)
        {
            lock (_sync)
            {
                _pending = false;
                if (errorMessage != null)
                    _failure = errorMessage;
                Monitor.PulseAll(_sync);
            }
        }

        /// <summary>
        /// Scans every page into the queue, then releases the slot. Exceptions are left to the caller,
        /// which releases the slot with their message.
        /// </summary>
        public void AcquireFromTWAINSource(TwainDevice device, Guid uniqueId, List<string> filePathsForNetworkFolderDevice)
        {
            int pageNumber = 0;

            foreach (int imageId in device.SourceName == FolderDeviceSourceName
                ? ReadFiles(filePathsForNetworkFolderDevice ?? new List<string>())
                : Scan(device))
            {
                try
                {
                    lock (_sync)
                    {
                        if (_cancelled)
                            break;
                    }

                    GdPictureProcessor.SaveFormatType format;
                    GdPictureStatus status = GdPictureStatus.OK;
                    byte[] bytes = _processor.GetImageBytes(imageId, out format, ref status);

                    if (bytes == null || status != GdPictureStatus.OK)
                        throw new Exception(Resources.TWAIN_CannotConvertImage);

                    pageNumber++;
                    string path = WritePage(uniqueId, pageNumber, bytes, format);

                    lock (_sync)
                    {
                        _queue.Enqueue(new Image { LocalFilePath = path, PageNumber = pageNumber, Format = format });
                        Monitor.PulseAll(_sync);
                    }
                }
                finally
                {
                    _processor.GDI.ReleaseGdPictureImage(imageId);
                }
            }

            EndPendingAcquire(null);
        }

        private IEnumerable<int> Scan(TwainDevice device)
        {
            DataSource source = OpenSource(device.SourceName);

            int resolution;
            int.TryParse(device.DeviceResolution, out resolution);

            foreach (System.Drawing.Bitmap page in source.Acquire(resolution, device.DevicePixelType, device.DeviceInputSource))
            {
                using (page)
                {
                    yield return _processor.GDI.CreateGdPictureImageFromBitmap(page);
                }
            }
        }

        /// <summary>
        /// The folder device: each picked file gives its pages, a PDF each of its pages.
        /// </summary>
        private IEnumerable<int> ReadFiles(List<string> filePaths)
        {
            foreach (string filePath in filePaths)
            {
                if (Path.GetExtension(filePath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    if (_processor.GDPDF.LoadFromFile(filePath, false) != GdPictureStatus.OK)
                        throw new Exception(Resources.TWAIN_CannotLoadCurrentPage + " " + filePath);

                    int pageCount = _processor.GDPDF.GetPageCount();
                    for (int page = 1; page <= pageCount; page++)
                    {
                        _processor.GDPDF.SelectPage(page);
                        yield return _processor.GDPDF.RenderPageToGdPictureImage(200, true);
                    }
                    _processor.GDPDF.CloseDocument();
                    continue;
                }

                int imageId = _processor.GDI.CreateGdPictureImageFromFile(filePath);
                if (imageId == 0)
                    throw new Exception(Resources.TWAIN_CannotLoadCurrentPage + " " + filePath);

                try
                {
                    int pageCount = _processor.GDI.TiffIsMultiPage(imageId) ? _processor.GDI.TiffGetPageCount(imageId) : 1;
                    for (int page = 1; page <= pageCount; page++)
                    {
                        if (pageCount > 1)
                            _processor.GDI.TiffSelectPage(imageId, page);
                        yield return _processor.GDI.CreateClonedGdPictureImage(imageId);
                    }
                }
                finally
                {
                    _processor.GDI.ReleaseGdPictureImage(imageId);
                }
            }
        }

        /// <summary>
        /// Written under a temporary name and then renamed, so a page is never seen half written.
        /// </summary>
        private string WritePage(Guid uniqueId, int pageNumber, byte[] bytes, GdPictureProcessor.SaveFormatType format)
        {
            string path = Path.Combine(_queuePath, uniqueId.ToString("N") + "_" + pageNumber.ToString("D4") + _processor.GetExtensionForFormat(format));

            try
            {
                File.WriteAllBytes(path + ".tmp", bytes);
                File.Delete(path);
                File.Move(path + ".tmp", path);
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.Exception_CannotWriteImageFileToLocalQueuePath, ex);
            }

            return path;
        }

        /// <summary>
        /// Queues the pages the companion agent has written for this scan since the last call, in name
        /// order, numbering them on from nextPageNumber. Returns how many were queued.
        /// </summary>
        public int IngestCompanionPages(Guid uniqueId, ref int nextPageNumber)
        {
            int count = 0;

            foreach (FileInfo file in new DirectoryInfo(_queuePath).GetFiles(uniqueId.ToString("N") + "_*").OrderBy(f => f.Name, StringComparer.Ordinal))
            {
                string extension = file.Extension.ToLowerInvariant();
                GdPictureProcessor.SaveFormatType[] formats = ((GdPictureProcessor.SaveFormatType[])Enum.GetValues(typeof(GdPictureProcessor.SaveFormatType)))
                    .Where(f => _processor.GetExtensionForFormat(f) == extension).ToArray();

                // Pages still being written end in .tmp
                if (formats.Length == 0)
                    continue;

                lock (_sync)
                {
                    if (_cancelled || !_ingested.Add(file.FullName))
                        continue;

                    _queue.Enqueue(new Image { LocalFilePath = file.FullName, PageNumber = nextPageNumber++, Format = formats[0] });
                    Monitor.PulseAll(_sync);
                }
                count++;
            }

            return count;
        }

        #endregion

        #region Handing Out

        /// <summary>
        /// The next page; while the scan is still running and none is ready, this waits for one.
        /// isLastImage is true when the scan has ended and nothing is left after this page. An empty
        /// queue after the scan ends throws: UserCancelledException after a cancel, the failure's
        /// message after a failure, else NoMoreImagesException.
        /// </summary>
        public Image GetNextImageFromQueue(out bool isLastImage)
        {
            lock (_sync)
            {
                while (_queue.Count == 0 && _pending)
                    Monitor.Wait(_sync);

                isLastImage = true;

                if (_queue.Count > 0)
                {
                    Image image = _queue.Dequeue();
                    isLastImage = _queue.Count == 0 && !_pending;
                    return image;
                }

                if (_cancelled)
                {
                    _cancelled = false;
                    throw new UserCancelledException();
                }

                if (_failure != null)
                {
                    string failure = _failure;
                    _failure = null;
                    throw new Exception(failure);
                }

                throw new NoMoreImagesException();
            }
        }

        /// <summary>
        /// Stops the running scan after its current page and drops the pages not yet handed out. There is
        /// one scan at a time, so the session only names the caller's.
        /// </summary>
        public void Cancel(Guid sessionId)
        {
            lock (_sync)
            {
                _cancelled = true;
                DeleteQueuedPages();
                Monitor.PulseAll(_sync);
            }
        }

        private void DeleteQueuedPages()
        {
            while (_queue.Count > 0)
            {
                try { File.Delete(_queue.Dequeue().LocalFilePath); }
                catch { }
            }
        }

        #endregion
    }
}
