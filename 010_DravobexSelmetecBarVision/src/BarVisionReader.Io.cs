using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Dravobex.Selmetec.BarVision.Engines;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Container-level reads: files (every page), streams, and byte arrays. Decoding the bytes is
    /// delegated to the registered <see cref="IImageCodec"/>s — the netstandard2.0 core decodes nothing
    /// itself, so without a codec these entry points return
    /// <see cref="ReadStatus.NoEngineAvailable"/> rather than failing.
    /// </summary>
    public sealed partial class BarVisionReader
    {
        /// <summary>
        /// Reads the first page of the file at <paramref name="path"/>: that page's
        /// <see cref="ReadResult"/>, or an empty result with a failure status if the file cannot be
        /// decoded. The raw file bytes are passed through to the codec unchanged.
        /// </summary>
        /// <param name="path">Path to the image file. Must not be null.</param>
        /// <param name="cancellationToken">Cooperative cancellation, observed per read via
        /// <see cref="BarVisionOptions.PageTimeout"/> as well.</param>
        public ReadResult Read(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (path == null) throw new ArgumentNullException("path");
            ThrowIfDisposed();

            // Only the first page is read; the enumerator's disposal closes the file when the loop
            // exits.
            foreach (var page in ReadPages(path, cancellationToken))
                return page;

            // Empty sequence: cancellation surfaces as an enumerable open without throwing, so check
            // directly and prefer the more specific outcome.
            if (cancellationToken.IsCancellationRequested)
                return CancelledBeforeAnyPage(path);

            // No pages and no cancellation means the content itself was empty.
            return NoPages(path);
        }

        /// <summary>
        /// Decodes every page of the file at <paramref name="path"/>, lazily — one page decodes and
        /// reads before the next is decoded, so a page's PIXEL buffer can be collected while the next
        /// decodes. Retained results are the caller's to hold.
        /// </summary>
        /// <param name="path">Path to the image file. Must not be null.</param>
        /// <param name="cancellationToken">Cooperative cancellation, checked between pages and
        /// observed per read via <see cref="BarVisionOptions.PageTimeout"/>.</param>
        public IEnumerable<ReadResult> ReadPages(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (path == null) throw new ArgumentNullException("path");
            ThrowIfDisposed();
            // The checks above run on the call; the lazy iterator does not open the file until
            // enumeration starts.
            return IterateFile(path, cancellationToken);
        }

        private IEnumerable<ReadResult> IterateFile(string path, CancellationToken cancellationToken)
        {
            FileStream stream = null;
            ReadResult openFailure = null;
            try
            {
                // Synchronous I/O: pages are read on the enumerating thread, and FileShare.Read
                // lets other readers open the file.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read,
                    bufferSize: 64 * 1024, useAsync: false);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException
                                       || ex is System.Security.SecurityException || ex is NotSupportedException)
            {
                // Only I/O, access, security and path-format errors become a result; anything
                // else, such as an invalid path argument, still throws.
                openFailure = FailureResult(ReadStatus.InvalidImage,
                    "Could not open the file: " + ex.GetType().Name + ". " + ex.Message, ex);
            }

            // yield must not sit inside catch; stage the failure, then hand it over on the clean path.
            if (openFailure != null)
            {
                yield return openFailure;
                yield break;
            }

            // ownsStream true makes the iterator's finally close the file, including when the
            // caller stops enumerating early.
            foreach (var page in ReadPagesFromStream(stream, path, ownsStream: true, cancellationToken))
                yield return page;
        }

        /// <summary>
        /// Decodes every page from an already-open stream, lazily (see <see cref="ReadPages(string,
        /// System.Threading.CancellationToken)"/>). The caller owns <paramref name="stream"/> and keeps it
        /// open across iteration.
        /// </summary>
        /// <param name="fileNameHint">Used to disambiguate codecs that cannot recognize their bytes
        /// (TIFF vs DWG, raw, …). May be null.</param>
        public IEnumerable<ReadResult> ReadPages(Stream stream, string fileNameHint = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (stream == null) throw new ArgumentNullException("stream");
            ThrowIfDisposed();
            // ownsStream false: the caller's stream is never disposed here.
            return ReadPagesFromStream(stream, fileNameHint, ownsStream: false, cancellationToken);
        }

        /// <summary>
        /// Decodes the image in <paramref name="imageBytes"/>: the first page's result. The bytes are
        /// passed through to the codec unchanged — no file extension required.
        /// </summary>
        /// <param name="fileNameHint">Used to disambiguate codecs that cannot recognize their bytes
        /// (TIFF vs DWG, raw, …). May be null.</param>
        /// <exception cref="ArgumentNullException"><paramref name="imageBytes"/> is null.</exception>
        public ReadResult Read(byte[] imageBytes, string fileNameHint = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (imageBytes == null) throw new ArgumentNullException("imageBytes");
            ThrowIfDisposed();

            // Non-writable wrapper over the caller's array, with no copy made.
            using (var stream = new MemoryStream(imageBytes, writable: false))
            {
                foreach (var page in ReadPagesFromStream(stream, fileNameHint, ownsStream: false, cancellationToken))
                    return page;
            }

            if (cancellationToken.IsCancellationRequested)
                return CancelledBeforeAnyPage(fileNameHint ?? "<memory>");

            return NoPages(fileNameHint ?? "<memory>");
        }

        /// <summary>Lazy page loop: decode → read → next; yields one failure when undecodable.</summary>
        private IEnumerable<ReadResult> ReadPagesFromStream(Stream stream, string fileNameHint,
            bool ownsStream, CancellationToken cancellationToken)
        {
            if (!ImageCodecs.Any)
            {
                // The early return skips the iterator's finally, so an owned stream must be closed
                // here.
                if (ownsStream) stream.Dispose();
                // Returned eagerly as an array, not lazily, so this check runs when ReadPages is
                // called.
                return new[]
                {
                    FailureResult(ReadStatus.NoEngineAvailable,
                        "No image codec is registered, so files and streams cannot be decoded. Reference the "
                        + "Dravobex.Selmetec.BarVision.Drawing package (or register your own IImageCodec), or "
                        + "pass a GrayImage directly.", null)
                };
            }

            return Iterate(stream, fileNameHint, ownsStream, cancellationToken);
        }

        private IEnumerable<ReadResult> Iterate(Stream stream, string fileNameHint, bool ownsStream,
            CancellationToken cancellationToken)
        {
            try
            {
                // The codec may read the stream to identify it; the hint helps where the bytes
                // alone are not enough.
                var codec = ImageCodecs.Find(stream, fileNameHint);
                if (codec == null)
                {
                    yield return FailureResult(ReadStatus.InvalidImage,
                        "No registered image codec recognized this content. "
                        + (fileNameHint != null ? "Source: " + Path.GetFileName(fileNameHint) + ". " : string.Empty)
                        + "Registered codecs: " + DescribeCodecs() + ".", null);
                    yield break;
                }

                // Cancellation here gives an empty sequence, which single-page callers report as
                // CancelledBeforeAnyPage.
                if (cancellationToken.IsCancellationRequested) yield break;

                // Open the page enumerator lazily so the first page decodes before the second, and
                // dispose it even on early exit or a caller breaking out of iteration

                IEnumerator<GrayImage> pages = null;
                ReadResult openFailure = null;
                try
                {
                    pages = codec.Decode(stream, fileNameHint).GetEnumerator();
                }
                catch (Exception ex)
                {
                    openFailure = FailureResult(ReadStatus.InvalidImage,
                        "Codec " + codec.Name + " could not decode the content: " + ex.Message, ex);
                }

                // yield cannot sit inside a catch, so the failure is staged and returned here.
                if (openFailure != null) { yield return openFailure; yield break; }

                using (pages)
                {
                    var pageNumber = 0;
                    while (true)
                    {
                        // Cancellation is checked between pages only; a page already being read is
                        // stopped by Read's own token checks.
                        if (cancellationToken.IsCancellationRequested) break;

                        GrayImage page = null;
                        bool more = false;
                        ReadResult failure = null;
                        try
                        {
                            more = pages.MoveNext();
                            if (more) page = pages.Current;
                        }
                        catch (Exception ex)
                        {
                            _log.Log(BarVisionLogLevel.Warning,
                                "Codec " + codec.Name + " failed while decoding page " + (pageNumber + 1) + ".", ex);
                            failure = FailureResult(ReadStatus.InvalidImage,
                                "Page " + (pageNumber + 1) + " could not be decoded: " + ex.Message, ex);
                        }

                        // After a decode error no later page is tried, since the codec's state is
                        // unknown.
                        if (failure != null) { yield return failure; break; }   // decode error terminates
                        if (!more) break;

                        pageNumber++;

                        // Null pages are skipped but still counted in pageNumber, so later error
                        // messages keep the codec's page numbers.
                        if (page != null) yield return Read(page, cancellationToken);  // one page at a time
                    }
                }
            }
            finally
            {
                // Runs on normal end, early break or caller disposal of the enumerator.
                if (ownsStream) stream.Dispose();
            }
        }

        private static string DescribeCodecs()
        {
            var registered = ImageCodecs.Registered;
            if (registered.Count == 0) return "none";

            var names = new List<string>(registered.Count);
            foreach (var codec in registered) names.Add(codec.Name);
            return string.Join(", ", names);
        }

        private ReadResult NoPages(string source)
        {
            return FailureResult(ReadStatus.InvalidImage, "The content held no pages: " + source + ".", null);
        }

        /// <summary>
        /// Caller cancellation that lands before the first page surfaces as an iterator that yields
        /// nothing and throws nothing. The empty-sequence return points distinguish that from damaged
        /// content, so they must check cancellation first and report it as such.
        /// </summary>
        private ReadResult CancelledBeforeAnyPage(string source)
        {
            return FailureResult(ReadStatus.Cancelled,
                "The read was cancelled before any page was decoded: " + source + ".", null);
        }

        /// <summary>
        /// Failure result carrying only diagnostics, logged at a level derived from the status.
        /// </summary>
        private ReadResult FailureResult(ReadStatus status, string message, Exception exception = null)
        {
            // Cancelled logs at Information, InvalidImage at Warning, every other status at Error.
            var level = status == ReadStatus.Cancelled ? BarVisionLogLevel.Information
                      : status == ReadStatus.InvalidImage ? BarVisionLogLevel.Warning
                      : BarVisionLogLevel.Error;

            _log.Log(level, message, exception);

            return new ReadResult(
                Array.Empty<Barcode>(),
                status,
                new ReadError(status, message, exception),
                TimeSpan.Zero,
                _options.Profile,
                Array.Empty<StageTrace>(),
                null);
        }
    }
}
