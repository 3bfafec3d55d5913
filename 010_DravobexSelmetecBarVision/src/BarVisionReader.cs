using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.Selmetec.BarVision.Engines;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Selmetec BarVision: decodes barcodes from images without any cloud service,
    /// API key, trained model, or submitted data.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Construct once (normally as a singleton) and reuse. <see cref="Read(GrayImage, CancellationToken)"/>
    /// never throws for image-content problems; inspect <see cref="ReadResult.Status"/>. Only argument
    /// errors (null args, disposed instance) and caller cancellation <i>before</i> a read starts throw.
    /// </para>
    /// <para>
    /// Concurrency: read methods may be called concurrently on the same instance. Engines that are not
    /// thread-safe are synchronized internally; pure-managed engines run fully in parallel.
    /// </para>
    /// </remarks>
    public sealed partial class BarVisionReader : IDisposable
    {
        /// <summary>
        /// One mutex per engine that reports <see cref="IBarcodeEngine.RequiresExclusiveAccess"/>, shared
        /// by every reader in the process. Per-instance locks would be pointless: a native zxing-cpp
        /// instance holds its own decoder state, so two readers calling into it concurrently is as unsafe
        /// as two calls on one instance.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, object>
            ExclusiveLocks = new System.Collections.Concurrent.ConcurrentDictionary<string, object>(
                StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Snapshot taken in the constructor; later changes to the caller's options object never
        /// reach this reader.
        /// </summary>
        private readonly BarVisionOptions _options;
        private readonly SafeLogger _log;
        /// <summary>
        /// Fixed at construction; only engines that reported IsAvailable at that moment are ever
        /// run.
        /// </summary>
        private readonly IBarcodeEngine[] _engines;
        /// <summary>
        /// 0 while live, 1 once Dispose has run; set only through Interlocked.Exchange so a second
        /// Dispose returns at once.
        /// </summary>
        private int _disposed;

        /// <summary>
        /// Count of read operations currently between <see cref="EnterRead"/> and <see cref="ExitRead"/>.
        /// <see cref="Dispose"/> waits for this to drain before releasing engine resources, which closes
        /// the race where Dispose tore resources down under a read that had already passed the
        /// disposed check.
        /// </summary>
        private int _inFlight;

        /// <summary>How long <see cref="Dispose"/> waits for in-flight reads before giving up and warning.</summary>
        private static readonly TimeSpan DisposeDrainTimeout = TimeSpan.FromSeconds(90);

        /// <summary>Downscale factors tried, in order, when decoding a restored crop.</summary>
        private static readonly int[] RestoredDecodeScales = { 1, 2, 4 };

        /// <summary>Preparations applied to a restored crop before decoding: as restored, then sharpened.</summary>
        private static readonly string[] RestoredDecodePreps = { "raw", "unsharp" };

        /// <summary>
        /// Process-wide monotonic counter behind the correlation id assigned to each read.
        /// </summary>
        private static long _readCounter;

        // -----------------------------------------------------------------
        // Async — every read runs on the thread pool and observes the token.
        // Decode work never executes on the caller's synchronization context.
        // -----------------------------------------------------------------

        /// <summary>Asynchronous <see cref="Read(GrayImage, CancellationToken)"/>.</summary>
        public Task<ReadResult> ReadAsync(GrayImage image, CancellationToken cancellationToken = default)
        {
            // The null check and the disposed check run on the calling thread, so those argument
            // errors throw synchronously instead of surfacing through the returned task.
            if (image == null) throw new ArgumentNullException("image");
            ThrowIfDisposed();
            // Passing the token to Task.Run means a token that is already cancelled gives a
            // cancelled task and Read never starts.
            return Task.Run(() => Read(image, cancellationToken), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="Read(string, CancellationToken)"/>; file I/O is awaited too.</summary>
        public async Task<ReadResult> ReadAsync(string path, CancellationToken cancellationToken = default)
        {
            if (path == null) throw new ArgumentNullException("path");
            ThrowIfDisposed();

            byte[] bytes;
            try
            {
                // File I/O is awaited before any thread-pool work, so a slow disk holds no pool
                // thread during the read.
                bytes = await ReadAllBytesAsync(path, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown instead of being turned into a failure result, so the
                // caller's await sees a cancelled task.
                throw;
            }
            catch (Exception ex)
            {
                // Logs the exception type name; the message that may name the path goes into the
                // result.
                _log.Log(BarVisionLogLevel.Warning, "Could not read '" + path + "': " + ex.GetType().Name + ".", ex);
                // A missing or unreadable file becomes an InvalidImage result rather than an
                // exception, keeping the rule that content problems never throw.
                return FailureResult(ReadStatus.InvalidImage, "Could not read '" + path + "': " + ex.Message, ex);
            }

            // The bytes go to the byte-array overload with the path as the file-name hint, so
            // codec selection can still use the extension.
            return await Task.Run(
                () => Read(bytes, path, cancellationToken), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>Asynchronous <see cref="Read(byte[], string, CancellationToken)"/>.</summary>
        public Task<ReadResult> ReadAsync(byte[] imageBytes, string fileNameHint = null,
            CancellationToken cancellationToken = default)
        {
            if (imageBytes == null) throw new ArgumentNullException("imageBytes");
            ThrowIfDisposed();
            return Task.Run(() => Read(imageBytes, fileNameHint, cancellationToken), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="ReadPages(string, CancellationToken)"/>, collecting every page's result.</summary>
        public Task<IReadOnlyList<ReadResult>> ReadPagesAsync(string path, CancellationToken cancellationToken = default)
        {
            if (path == null) throw new ArgumentNullException("path");
            ThrowIfDisposed();
            return Task.Run<IReadOnlyList<ReadResult>>(() =>
            {
                // Capacity 1 matches the usual single-page file; the list grows for multi-page
                // content.
                var results = new List<ReadResult>(1);
                foreach (var page in ReadPages(path, cancellationToken))
                {
                    // Checked before each Add so a cancellation between pages throws instead of
                    // returning a partial list; ReadPages by itself would just stop yielding.
                    cancellationToken.ThrowIfCancellationRequested();
                    results.Add(page);
                }

                return results;
            }, cancellationToken);
        }

        private static async Task<byte[]> ReadAllBytesAsync(string path, CancellationToken cancellationToken)
        {
            // Same-size buffer as Stream.CopyTo's default; useAsync asks for overlapped I/O so the
            // awaits below do not block a thread.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, useAsync: true))
            {
                // Sized from the length at open time; a file that grows afterwards is cut at that
                // length.
                var buffer = new byte[stream.Length];
                int offset = 0;

                while (offset < buffer.Length)
                {
                    int read = await stream.ReadAsync(buffer, offset, buffer.Length - offset, cancellationToken)
                        .ConfigureAwait(false);
                    // A file that shrinks while being read ends early; the rest of the buffer
                    // stays zero-filled.
                    if (read == 0) break;
                    offset += read;
                }

                return buffer;
            }
        }

        /// <summary>Creates a reader with <see cref="BarVisionOptions"/> defaults.</summary>
        public BarVisionReader() : this(new BarVisionOptions())
        {
        }

        /// <summary>Creates a reader, validating and snapshotting <paramref name="options"/>.</summary>
        public BarVisionReader(BarVisionOptions options)
        {
            if (options == null) throw new ArgumentNullException("options");

            // Validate runs before Clone, so an invalid options object throws here and no reader
            // is ever built from it.
            options.Validate();
            _options = options.Clone();
            _log = new SafeLogger(_options.Logger);
            // Built after the logger exists so engines found unavailable can be logged as they are
            // skipped.
            _engines = BuildEngines(_options, _log);

            // Checked first so the engine-name list is only built when Information logging is on.
            if (_log.IsEnabled(BarVisionLogLevel.Information))
            {
                var names = new List<string>(_engines.Length);
                foreach (var engine in _engines)
                    names.Add(engine.Name);

                _log.Log(
                    BarVisionLogLevel.Information,
                    "Selmetec BarVision " + ProductInfo.Version + " ready; profile=" + _options.Profile
                        + "; engines=[" + string.Join(", ", names) + "]",
                    null);
            }
        }

        /// <summary>
        /// Decodes all barcodes found in a grayscale page image.
        /// </summary>
        public ReadResult Read(GrayImage image, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (image == null) throw new ArgumentNullException("image");

            // EnterRead covers the disposed check too; from here until ExitRead, Dispose waits
            // instead of freeing engines.
            EnterRead();
            try
            {
                return ReadCore(image, cancellationToken);
            }
            finally
            {
                // Runs in finally so a read that throws still releases Dispose's drain wait.
                ExitRead();
            }
        }

        private ReadResult ReadCore(GrayImage image, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            // Null when tracing is off; every trace write below uses ?. so this costs nothing.
            var trace = _options.CollectTrace ? new List<StageTrace>(4) : null;

            // Transparency: one correlation id per Read ties every log line of this call together.
            var correlationId = NextCorrelationId();
            var log = _log.ForRead(correlationId);

            // The size limit is checked on the full image before any cropping, so a small region
            // of interest does not excuse an oversized page.
            if (image.PixelCount > _options.MaxImagePixels)
            {
                log.Log(
                    BarVisionLogLevel.Warning,
                    "Image rejected: " + image.Width + "x" + image.Height + " = " + image.PixelCount
                        + " pixels exceeds MaxImagePixels (" + _options.MaxImagePixels + ").",
                    null);

                return Failure(
                    ReadStatus.ImageTooLarge,
                    "Image is " + image.Width + "x" + image.Height + " (" + image.PixelCount + " pixels); "
                        + "the configured limit is " + _options.MaxImagePixels + ". Raise "
                        + "BarVisionOptions.MaxImagePixels if this is expected.",
                    stopwatch, trace, null, correlationId);
            }

            var target = image;

            if (_options.RegionOfInterest.HasValue)
            {
                var roi = _options.RegionOfInterest.Value;
                // Only the far edges are checked here; negative offsets are left to option
                // validation or Crop.
                if (roi.X + roi.Width > image.Width || roi.Y + roi.Height > image.Height)
                {
                    return Failure(
                        ReadStatus.InvalidImage,
                        "RegionOfInterest " + roi + " does not fit inside the " + image.Width + "x"
                            + image.Height + " image.",
                        stopwatch, trace, null, correlationId);
                }

                // Everything after this works in the coordinates of the crop; Arbitrate adds the
                // ROI offset back.
                target = image.Crop(roi.X, roi.Y, roi.Width, roi.Height);
            }

            // Wall-clock deadline shared by every stage; each stage polls it, nothing interrupts
            // an engine already running.
            var deadline = DateTime.UtcNow + _options.PageTimeout;
            var context = new EngineContext(_options, log, cancellationToken, deadline);
            var reads = new List<EngineRead>(8);

            // Six candidates cap the work of engines that do not locate their own barcodes, since
            // each candidate can be a separate engine call.
            var candidates = BarcodeLocator.Locate(target, maxRegions: 6);

            // Guarded so candidate strings are only formatted when Debug is on.
            if (log.IsEnabled(BarVisionLogLevel.Debug))
            {
                var asText = new List<string>(candidates.Count);
                foreach (var region in candidates)
                    asText.Add(region.ToString());

                log.Log(BarVisionLogLevel.Debug,
                    "Locator proposed " + candidates.Count + " region(s): " + string.Join("; ", asText), null);
            }

            try
            {
                // Tiered execution, cheapest first. RunTier records one trace entry per engine.
                RunTier(EngineCost.Fast, target, candidates, context, reads, trace);

                // Heavy engines are skipped in Fast and when the fast tier already settled the
                // page.
                if (_options.Profile != DecodeProfile.Fast && !IsSettled(reads))
                    RunTier(EngineCost.Heavy, target, candidates, context, reads, trace);

                // Corroboration-driven recovery: escalate only when the reads so far are NOT settled, i.e.
                // no value was produced by two different sources and nothing was read above Low
                // confidence. Fast never escalates.
                if (_options.Profile != DecodeProfile.Fast && NeedsRecovery(reads))
                    RunRecoveryLadder(target, candidates, context, reads, trace);
            }
            catch (OperationCanceledException)
            {
                // Cancellation while an engine runs still returns the reads collected so far, as a
                // Cancelled result rather than an exception.
                log.Log(BarVisionLogLevel.Debug, "Read cancelled by caller.", null);

                return Complete(
                    reads,
                    ReadStatus.Cancelled,
                    new ReadError(ReadStatus.Cancelled, "The read was cancelled.", null),
                    stopwatch, trace, image, correlationId);
            }
            catch (Exception ex)
            {
                // Any other failure yields an empty InternalError result; reads gathered before
                // the failure are dropped.
                log.Log(BarVisionLogLevel.Error, "Unexpected failure while reading page.", ex);

                // Only the exception type name goes into the result message; the full exception is
                // attached to the error and the log.
                return Failure(
                    ReadStatus.InternalError,
                    "Unexpected failure: " + ex.GetType().Name + ". Capture a diagnostics bundle and report this.",
                    stopwatch, trace, ex, correlationId);
            }

            // Engines may stop on the token without throwing; this catches that quieter
            // cancellation so it is not reported as Ok.
            if (context.IsCancelled)
            {
                log.Log(BarVisionLogLevel.Debug,
                    "Read cancelled by caller; returning " + reads.Count + " read(s) found before cancellation.", null);

                return Complete(
                    reads,
                    ReadStatus.Cancelled,
                    new ReadError(ReadStatus.Cancelled, "The read was cancelled.", null),
                    stopwatch, trace, image, correlationId);
            }

            // Cancellation is checked before the deadline, so a read that is both cancelled and
            // late reports Cancelled.
            if (context.IsExpired)
            {
                log.Log(BarVisionLogLevel.Warning,
                    "Page timeout (" + _options.PageTimeout.TotalSeconds.ToString("F1")
                        + "s) elapsed; returning " + reads.Count + " read(s) found before the deadline.", null);

                // A timeout is not an error: the reads found before the deadline are arbitrated
                // and returned with no ReadError.
                return Complete(reads, ReadStatus.TimedOut, null, stopwatch, trace, image, correlationId);
            }

            return Complete(reads, ReadStatus.Ok, null, stopwatch, trace, image, correlationId);
        }

        /// <summary>
        /// True when the reads so far did NOT settle the page, so the recovery ladder should run. Nothing
        /// read at all also counts (recovery may still find something). A read above Low confidence, or a
        /// value produced by two different sources, sends the read home with no escalation at all.
        /// </summary>
        private static bool NeedsRecovery(List<EngineRead> reads)
        {
            // Nothing read yet means recovery still has something to find.
            if (reads.Count == 0) return true;

            var engines = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);

            foreach (var r in reads)
            {
                // Empty values never count toward confidence or agreement.
                if (string.IsNullOrEmpty(r.Value)) continue;

                // A single read above Low stops the whole check, even if other values were read
                // only once.
                if (r.Confidence > ConfidenceLevel.Low) return false; // confident enough already

                HashSet<string> set;
                if (!engines.TryGetValue(r.Value, out set))
                {
                    set = new HashSet<string>(StringComparer.Ordinal);
                    engines[r.Value] = set;
                }

                set.Add(r.Source);

                // Source strings are compared whole, so "a" and "a+gamma" count as two sources
                // here, unlike in Arbitrate, where BaseEngine trims the suffix.
                if (set.Count > 1) return false; // same value from two different sources
            }

            // Example: reads ("123", a, Low) and ("456", b, Low) give every value one source, so
            // recovery runs.
            return true;
        }

        /// <summary>Run every available engine in the given tier over the page and its candidate regions.</summary>
        private void RunTier(
            EngineCost tier,
            GrayImage target,
            List<BarcodeRegion> candidates,
            EngineContext context,
            List<EngineRead> reads,
            List<StageTrace> trace)
        {
            foreach (var engine in _engines)
            {
                if (engine.Cost != tier) continue;
                // Symbologies is a flags mask; an engine sharing no symbology with the request is
                // never called.
                if ((engine.Supported & _options.Symbologies) == 0) continue;

                // The deadline is checked between engines only; one engine that overruns the
                // budget is not cut short.
                if (context.IsExpired)
                {
                    context.Logger.Log(
                        BarVisionLogLevel.Warning,
                        "Page timeout (" + _options.PageTimeout.TotalSeconds.ToString("F1")
                            + "s) reached before " + engine.Name + ".",
                        null);
                    // break, not continue: once time is up, no later engine of this tier runs
                    // either.
                    break;
                }

                var engineTimer = Stopwatch.StartNew();
                IReadOnlyList<EngineRead> found;

                try
                {
                    found = RunEngineOverRegions(engine, target, candidates, context);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation passes every engine's error handling so the whole read stops.
                    throw;
                }
                catch (Exception ex)
                {
                    // One engine failing must never sink the others.
                    context.Logger.Log(BarVisionLogLevel.Error,
                        "Engine " + engine.Name + " threw; continuing with remaining engines.", ex);

                    // A failed engine still leaves a trace entry with zero reads and the exception
                    // type.
                    trace?.Add(new StageTrace(engine.Name, engineTimer.Elapsed, 0,
                        "failed: " + ex.GetType().Name));
                    continue;
                }

                if (found != null && found.Count > 0)
                    reads.AddRange(found);

                trace?.Add(new StageTrace(engine.Name, engineTimer.Elapsed,
                    found != null ? found.Count : 0, null));
            }
        }

        /// <summary>
        /// A page is "settled" — no recovery or escalation needed — when there are at least two reads and
        /// every value read was produced by at least two distinct sources (<see cref="EngineRead.Source"/>).
        /// </summary>
        private static bool IsSettled(List<EngineRead> reads)
        {
            // One read can never be settled, since no value could have two sources.
            if (reads.Count < 2) return false;

            // value -> the set of sources that have produced it.
            var corroboratedBy = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);

            foreach (var r in reads)
            {
                if (string.IsNullOrEmpty(r.Value)) continue;

                HashSet<string> owners;
                if (!corroboratedBy.TryGetValue(r.Value, out owners))
                {
                    owners = new HashSet<string>(StringComparer.Ordinal);
                    corroboratedBy[r.Value] = owners;
                }

                owners.Add(r.Source);
            }

            // Reads that all had empty values count as not settled.
            if (corroboratedBy.Count == 0) return false;

            foreach (var owners in corroboratedBy.Values)
            {
                // Every value must have been produced by two separate sources.
                if (owners.Count < 2) return false;
            }

            // Example: "A" from {x, y} and "B" from {x} is not settled, because B lacks a second
            // source.
            return true;
        }

        /// <summary>
        /// Recovery ladder: runs the fast engines over image variants (transforms that can make an
        /// obscured barcode readable). Stops at the first settled result or when the ladder and page
        /// budget are spent; restoration runs only if nothing at all has been read.
        /// </summary>
        private void RunRecoveryLadder(
            GrayImage page,
            List<BarcodeRegion> candidates,
            EngineContext context,
            List<EngineRead> reads,
            List<StageTrace> trace)
        {
            // Taken before the ladder adds anything, so the later log counts only reads that
            // recovery produced.
            int readsBefore = reads.Count;

            // Variant order comes from ImageVariants for the profile; the ladder stops early, so
            // earlier variants have more chance to run.
            foreach (var variant in ImageVariants.Enumerate(page, _options.Profile))
            {
                if (context.IsExpired)
                {
                    context.Logger.Log(BarVisionLogLevel.Debug,
                        "Recovery ladder stopped: page time budget elapsed.", null);
                    return;
                }

                var variantTimer = Stopwatch.StartNew();

                // Rotations and upscales change geometry, so the original candidates no longer apply.
                var regions = ImageVariantsChangeGeometry(variant.Key)
                    ? BarcodeLocator.Locate(variant.Value, maxRegions: 4)
                    : candidates;

                foreach (var engine in _engines)
                {
                    // Only the cheap engines run over every variant.
                    if (engine.Cost != EngineCost.Fast) continue;

                    if ((engine.Supported & _options.Symbologies) == 0) continue;

                    if (context.IsExpired)
                    {
                        context.Logger.Log(BarVisionLogLevel.Debug,
                            "Recovery ladder stopped between engines: page time budget elapsed.", null);
                        return;
                    }

                    try
                    {
                        var found = RunEngineOverRegions(engine, variant.Value, regions, context);

                        if (found != null && found.Count > 0)
                        {
                            foreach (var r in found)
                            {
                                // Geometry computed on a transformed image is mapped back to source space.
                                reads.Add(new EngineRead(
                                    r.Value,
                                    r.Symbology,
                                    ImageVariants.MapRegionToSource(variant.Key, r.Region, page.Width, page.Height),
                                    r.Confidence,
                                    r.Source + "+" + variant.Key,
                                    r.Corroboration,
                                    false));
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Engine failures on variants log at Warning, not Error as in RunTier, and
                        // leave no trace entry.
                        context.Logger.Log(BarVisionLogLevel.Warning,
                            "Engine " + engine.Name + " threw on variant " + variant.Key + ".", ex);
                    }
                }

                // The trace count is the running total of reads, not the reads this variant added.
                trace?.Add(new StageTrace("recovery." + variant.Key, variantTimer.Elapsed, reads.Count, null));

                // Corroboration, not confidence, is what says we have the REAL value: stop once every
                // value read so far was produced by two different sources (see IsSettled).
                if (IsSettled(reads))
                {
                    context.Logger.Log(BarVisionLogLevel.Debug,
                        "Recovered a corroborated read via variant '" + variant.Key + "'.", null);
                    return;
                }
            }

            if (reads.Count > 0)
            {
                // Reads that never agreed with a second reading: kept, and reported by arbitration
                // rather than dropped or promoted.
                if (reads.Count > readsBefore)
                {
                    context.Logger.Log(BarVisionLogLevel.Debug,
                        "Recovery produced " + (reads.Count - readsBefore) +
                        " uncorroborated read(s) across the ladder.", null);
                }

                // Restoration never runs once any read exists, even an uncorroborated one.
                return; // Restoration fires ONLY when nothing at all has been read.
            }

            RunRestorers(page, candidates, context, reads, trace);
        }

        /// <summary>
        /// Consults every registered <see cref="IImageRestorer"/>; runs only when the recovery ladder left
        /// the page without any read.
        /// </summary>
        /// <remarks>
        /// The netstandard2.0 core ships none, so this is a no-op unless another assembly registered one.
        ///
        /// - Targets: at most three padded candidate crops that look like a 1D barcode (see
        ///   <see cref="RestorationTargets"/>).
        /// - Budget: the page deadline and <see cref="BarVisionOptions.RestorationBudget"/> are checked per
        ///   restorer and per crop.
        /// - Result: the first decode of a restored crop is kept, marked
        ///   <see cref="EngineRead.IsRestorationSourced"/>, reported as <see cref="ConfidenceLevel.Low"/>,
        ///   held out of corroboration by <see cref="Arbitrate"/>, and its region mapped back to the page
        ///   (see <see cref="MapRestoredRegion"/>).
        /// </remarks>
        private void RunRestorers(
            GrayImage page,
            List<BarcodeRegion> candidates,
            EngineContext context,
            List<EngineRead> reads,
            List<StageTrace> trace)
        {
            // Built before the opt-out check, which only costs a stopwatch start; with no budget
            // the clock is never exhausted.
            var clock = new RestorationClock(_options.RestorationBudget);
            if (_options.EnableRestoration == false)
            {
                // The caller has explicitly opted out of reconstruction, so the restorers must not run.
                return;
            }

            var restorers = ImageRestorers.Registered;
            if (restorers.Count == 0) return;           // DEFAULT PATH: no assembly registered one.

            var targets = new List<RestorationTarget>(3);
            foreach (var target in RestorationTargets(page, candidates)) targets.Add(target);
            // No usable crop means restorers never run, not even against the whole page.
            if (targets.Count == 0) return;

            foreach (var restorer in restorers)
            {
                // Unavailable restorers are skipped without a trace entry.
                if (!restorer.IsAvailable) continue;

                if (context.IsExpired)
                {
                    context.Logger.Log(BarVisionLogLevel.Debug,
                        "Restoration skipped: page time budget elapsed.", null);
                    return;
                }

                // Checked per restorer as well as per crop, so a restorer that starts after the
                // budget is spent is never called.
                if (clock.IsExhausted)
                {
                    context.Logger.Log(BarVisionLogLevel.Debug,
                        "Restoration stopped: RestorationBudget elapsed; remaining restorers skipped.", null);
                    return;
                }

                var restorerTimer = Stopwatch.StartNew();

                foreach (var target in targets)
                {
                    if (context.IsExpired) break;
                    if (clock.IsExhausted) break;      // ENFORCEMENT: checked per crop, not per restorer.

                    GrayImage restored;
                    try
                    {
                        // Restore runs with no lock and no deadline or token passed; a slow
                        // restorer can run past the page deadline until the next check.
                        restored = restorer.Restore(target.Crop);
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // A restorer must never sink the read; one misbehaving service is skipped.
                        context.Logger.Log(BarVisionLogLevel.Warning,
                            "Restorer " + restorer.Name + " threw; continuing.", ex);
                        // Skips only this crop; the same restorer still gets the remaining crops.
                        continue;
                    }

                    // No reconstruction available: skip this crop.
                    if (restored == null) continue;

                    var decoded = DecodeRestoredCrop(restored, target, restorer, context, clock);
                    if (decoded != null)
                    {
                        reads.Add(decoded);
                        // Elapsed time covers every crop this restorer tried, not only the one
                        // that decoded.
                        trace?.Add(new StageTrace("restore." + restorer.Name, restorerTimer.Elapsed, 1, null));
                        context.Logger.Log(BarVisionLogLevel.Debug,
                            "Recovered 1 read via restorer '" + restorer.Name + "'.", null);
                        // The first successful restored decode ends restoration; remaining crops
                        // and restorers are never tried.
                        return;                         // first restored decode that passes
                    }
                }

                // Reached only when no crop of this restorer decoded; records its time with zero
                // reads.
                trace?.Add(new StageTrace("restore." + restorer.Name, restorerTimer.Elapsed, 0, null));
            }
        }

        /// <summary>
        /// Decodes a restored crop with the adapter engines trusted on restored pixels, trying each
        /// preparation and downscale in turn. Returns the first non-empty read, mapped back to the page
        /// and reported as Low confidence, or null.
        /// </summary>
        private EngineRead DecodeRestoredCrop(GrayImage restored, RestorationTarget target, IImageRestorer restorer,
            EngineContext context, RestorationClock budget)
        {
            foreach (var prep in RestoredDecodePreps)
            {
                if (context.IsExpired || budget.IsExhausted) return null;

                // "raw" uses the restored pixels as-is; any other preparation name falls to the
                // sharpen-and-contrast path.
                var prepared = prep == "raw"
                    ? restored
                    : ImageVariants.AutoContrast(ImageVariants.Unsharp(restored, 2));

                foreach (var scale in RestoredDecodeScales)
                {
                    // Larger scales only get smaller; stop once the view would be too small to decode.
                    if (scale > 1 && Math.Min(prepared.Width, prepared.Height) < scale * 24) break;

                    var decodeView = scale == 1 ? prepared : ImageVariants.BoxDownscale(prepared, scale);

                    foreach (var engine in _engines)
                    {
                        // Built-in managed engines never decode restored pixels; only adapter
                        // engines whose adapter opts in through IRestoredPixelPolicy do.
                        var adapterEngine = engine as AdapterEngine;
                        if (adapterEngine == null) continue;

                        var policy = adapterEngine.Adapter as IRestoredPixelPolicy;
                        if (policy == null || !policy.TrustedOnRestoredPixels) continue;
                        if ((engine.Supported & _options.Symbologies) == 0) continue;

                        // Checked before every engine call, since crop, preparation and scale
                        // together multiply the calls.
                        if (context.IsExpired || budget.IsExhausted) return null;

                        try
                        {
                            // Runs on the whole decode view even for engines that need candidate
                            // regions; the crop already frames one barcode.
                            var found = RunEngine(engine, decodeView, context);
                            if (found == null || found.Count == 0) continue;

                            foreach (var r in found)
                            {
                                if (string.IsNullOrEmpty(r.Value)) continue;

                                // Confidence is forced to Low whatever the engine reported, and
                                // the last argument marks the read as restoration-sourced for
                                // Arbitrate.
                                return new EngineRead(
                                    r.Value,
                                    r.Symbology,
                                    MapRestoredRegion(r.Region, decodeView, target),
                                    ConfidenceLevel.Low,
                                    r.Source + "+" + restorer.Name + (prep == "raw" ? string.Empty : "+" + prep),
                                    r.Corroboration,
                                    true);
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            context.Logger.Log(BarVisionLogLevel.Warning,
                                "Engine " + engine.Name + " threw on a restored crop.", ex);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a region found on a decode view of a restored crop back to page space: scaled per axis by
        /// crop size over view size, offset by the crop's position, and clamped to the crop.
        /// An empty region maps to the whole crop.
        /// </summary>
        private static BarcodeRegion MapRestoredRegion(BarcodeRegion region, GrayImage decodeView, RestorationTarget target)
        {
            // A read with no location is given the whole crop as its region.
            if (region.IsEmpty)
                return new BarcodeRegion(target.X, target.Y, target.Crop.Width, target.Crop.Height, 0d);

            // Example: a 300-pixel crop decoded at scale 2 has a 150-pixel view, so scaleX = 2 and
            // a region at x=40 maps to target.X + 80.
            var scaleX = (double)target.Crop.Width / decodeView.Width;
            var scaleY = (double)target.Crop.Height / decodeView.Height;

            var left = target.X + (int)Math.Round(region.X * scaleX);
            var top = target.Y + (int)Math.Round(region.Y * scaleY);
            var width = Math.Max(1, (int)Math.Round(region.Width * scaleX));
            var height = Math.Max(1, (int)Math.Round(region.Height * scaleY));

            // Clamped to the crop so rounding after upscaling can never reach outside the area
            // that was restored.
            var right = Math.Min(left + width, target.X + target.Crop.Width);
            var bottom = Math.Min(top + height, target.Y + target.Crop.Height);

            // Width and height stay at least 1 even if the clamp leaves no overlap.
            return new BarcodeRegion(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top),
                region.RotationDegrees);
        }

        /// <summary>True for variants (upscales, rotations) whose pixels no longer line up with the page.</summary>
        private static bool ImageVariantsChangeGeometry(string variantName)
        {
            // Ordinal substring match on the variant name; a new geometry-changing variant must
            // contain one of these words or it will reuse stale candidates.
            return variantName.IndexOf("upscale", StringComparison.Ordinal) >= 0
                   || variantName.IndexOf("rotate", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Up to three padded crops around candidate regions (not the whole page, not too small, at most
        /// 500,000 pixels) that look like a 1D barcode.
        /// </summary>
        private static IEnumerable<RestorationTarget> RestorationTargets(GrayImage page, List<BarcodeRegion> candidates)
        {
            int emitted = 0;

            foreach (var candidate in candidates)
            {
                if (emitted >= 3) break;

                var isWholePage = candidate.X == 0 && candidate.Y == 0
                                  && candidate.Width == page.Width && candidate.Height == page.Height;
                // Same size floor as RunEngineOverRegions (16 wide, 6 high); the whole page is
                // never restored, which bounds restorer cost.
                if (isWholePage || candidate.Width < 16 || candidate.Height < 6) continue;

                // Padding is 30% of each side, at least 24 pixels; e.g. a 200x40 candidate gets 60
                // and 24, giving a 320x88 crop before edge clamping.
                var padX = Math.Max(24, (int)Math.Round(candidate.Width * 0.3));
                var padY = Math.Max(24, (int)Math.Round(candidate.Height * 0.3));
                var x = Math.Max(0, candidate.X - padX);
                var y = Math.Max(0, candidate.Y - padY);
                var width = Math.Min(page.Width - x, candidate.Width + 2 * padX);
                var height = Math.Min(page.Height - y, candidate.Height + 2 * padY);

                // Crops over 500,000 pixels are skipped rather than shrunk.
                if ((long)width * height > 500000L) continue;

                var crop = page.Crop(x, y, width, height);
                // The crop is taken first because the stripe test needs the pixels; rejected crops
                // do not count toward the three.
                if (!StripeStructure.LooksLike1DBarcode(crop)) continue;

                // Lazy: targets are found one at a time, and RunRestorers collects them all before
                // any restorer runs.
                emitted++;
                yield return new RestorationTarget(x, y, crop);
            }
        }

        /// <summary>
        /// Runs one engine over the page: whole-page for engines that locate their own barcodes, otherwise
        /// over each candidate region until one yields reads, mapping crop regions back to page space.
        /// </summary>
        private IReadOnlyList<EngineRead> RunEngineOverRegions(IBarcodeEngine engine, GrayImage page,
            List<BarcodeRegion> candidates, EngineContext context)
        {
            var reads = new List<EngineRead>(2);

            if (engine.LocatesOwnBarcodes)
            {
                if (context.IsExpired) return Array.Empty<EngineRead>();
                // Self-locating engines see the whole page once and ignore the candidates; a null
                // result becomes an empty list.
                return RunEngine(engine, page, context) ?? Array.Empty<EngineRead>();
            }

            foreach (var candidate in candidates)
            {
                if (context.IsExpired) break;

                GrayImage view;
                var isWholePage = candidate.X == 0 && candidate.Y == 0
                                  && candidate.Width == page.Width && candidate.Height == page.Height;

                if (isWholePage)
                {
                    view = page;
                }
                else
                {
                    // Regions under 16x6 are skipped as too small to hold a decodable barcode.
                    if (candidate.Width < 16 || candidate.Height < 6) continue;
                    view = page.Crop(candidate.X, candidate.Y, candidate.Width, candidate.Height);
                }

                var found = RunEngine(engine, view, context);
                if (found == null || found.Count == 0) continue;

                foreach (var r in found)
                {
                    // Whole-page reads keep engine coordinates; crop reads are offset into page
                    // space and capped at the candidate's size.
                    var region = isWholePage
                        ? r.Region
                        : new BarcodeRegion(
                            candidate.X + r.Region.X,
                            candidate.Y + r.Region.Y,
                            Math.Min(r.Region.Width, candidate.Width),
                            Math.Min(r.Region.Height, candidate.Height),
                            r.Region.RotationDegrees);

                    reads.Add(new EngineRead(r.Value, r.Symbology, region, r.Confidence, r.Source,
                        r.Corroboration, false));
                }

                // Stops at the first candidate that yields anything, so a page with two barcodes
                // in separate candidates yields at most one per engine here.
                if (reads.Count > 0) break;
            }

            return reads;
        }

        /// <summary>Runs one engine, serialized process-wide when it requires exclusive access.</summary>
        private IReadOnlyList<EngineRead> RunEngine(IBarcodeEngine engine, GrayImage image, EngineContext context)
        {
            // Thread-safe engines run with no lock at all.
            if (!engine.RequiresExclusiveAccess)
                return engine.Read(image, context);

            // Keyed by engine name, case-insensitive, process-wide: two engines sharing a name
            // share a lock, and a null name falls back to a shared key.
            lock (ExclusiveLocks.GetOrAdd(engine.Name ?? string.Empty, _ => new object()))
            {
                return engine.Read(image, context);
            }
        }

        /// <summary>
        /// Elapsed budget for restoration; never exhausted when no budget is configured.
        /// </summary>
        private readonly struct RestorationClock
        {
            private readonly Stopwatch _clock;
            private readonly TimeSpan _budget;

            internal RestorationClock(TimeSpan? budget)
            {
                // With no budget, _budget is zero, but the null stopwatch keeps IsExhausted false.
                _budget = budget.GetValueOrDefault();
                _clock = budget.HasValue ? Stopwatch.StartNew() : null;
            }

            internal bool IsExhausted
            {
                get { return _clock != null && _clock.Elapsed >= _budget; }
            }
        }

        /// <summary>
        /// A crop handed to a restorer, with the page-space offset needed to map a restored-crop region
        /// back to the page afterwards.
        /// </summary>
        private readonly struct RestorationTarget
        {
            internal RestorationTarget(int x, int y, GrayImage crop)
            {
                X = x;
                Y = y;
                Crop = crop;
            }

            internal int X { get; }

            internal int Y { get; }

            internal GrayImage Crop { get; }
        }

        /// <summary>
        /// Arbitrates the collected reads, stops the clock and builds the final result.
        /// </summary>
        private ReadResult Complete(List<EngineRead> reads, ReadStatus status, ReadError error,
            Stopwatch stopwatch, List<StageTrace> trace, GrayImage originalImage, string correlationId = null)
        {
            // Arbitration runs before the stopwatch stops, so its time is included in the reported
            // elapsed time.
            var barcodes = Arbitrate(reads, originalImage);

            stopwatch.Stop();

            // Completions that get no correlation id log through a child logger with a null id.
            var log = _log.ForRead(correlationId);

            if (log.IsEnabled(BarVisionLogLevel.Debug))
            {
                log.Log(BarVisionLogLevel.Debug,
                    "Page read: status=" + status + ", barcodes=" + barcodes.Count + ", " +
                    "elapsed=" + stopwatch.Elapsed.TotalMilliseconds.ToString("F0") + "ms",
                    null);
            }

            return new ReadResult(
                barcodes,
                status,
                error,
                stopwatch.Elapsed,
                _options.Profile,
                trace ?? (IReadOnlyList<StageTrace>)Array.Empty<StageTrace>(),
                correlationId);
        }

        /// <summary>
        /// Used when there are no reads to report; unlike Complete, it never calls Arbitrate.
        /// </summary>
        private ReadResult Failure(ReadStatus status, string message, Stopwatch stopwatch,
            List<StageTrace> trace, Exception exception, string correlationId)
        {
            stopwatch.Stop();

            return new ReadResult(
                Array.Empty<Barcode>(),
                status,
                new ReadError(status, message, exception),
                stopwatch.Elapsed,
                _options.Profile,
                trace ?? (IReadOnlyList<StageTrace>)Array.Empty<StageTrace>(),
                correlationId);
        }

        /// <summary>
        /// Collapses per-engine reads into the final deduplicated set: one entry per distinct value, with
        /// confidence raised when independent engines agree and filtered to the configured floor.
        /// </summary>
        internal IReadOnlyList<Barcode> Arbitrate(List<EngineRead> reads, GrayImage originalImage)
        {
            if (reads.Count == 0) return Array.Empty<Barcode>();

            var byValue = new Dictionary<string, List<EngineRead>>(StringComparer.Ordinal);

            foreach (var r in reads)
            {
                // Empty values are dropped here, so a page where every read is empty returns no
                // barcodes.
                if (string.IsNullOrEmpty(r.Value)) continue;

                List<EngineRead> group;
                if (!byValue.TryGetValue(r.Value, out group))
                {
                    group = new List<EngineRead>(2);
                    byValue[r.Value] = group;
                }

                group.Add(r);
            }

            // ROI offset: read regions are computed on the cropped target; shift them back into page space.
            var offsetX = _options.RegionOfInterest.HasValue ? _options.RegionOfInterest.Value.X : 0;
            var offsetY = _options.RegionOfInterest.HasValue ? _options.RegionOfInterest.Value.Y : 0;

            var results = new List<Barcode>(byValue.Count);

            foreach (var entry in byValue)
            {
                var group = entry.Value;
                // The first read in arrival order supplies the symbology; reads of one value with
                // different symbologies still merge into one entry.
                var representative = group[0];

                var distinctEngines = new HashSet<string>(StringComparer.Ordinal);
                // Independent REAL reads: restoration-sourced reads are excluded, so a reconstruction can
                // never promote the value on its own.
                var independentReads = new HashSet<string>(StringComparer.Ordinal);
                var sources = new List<string>();
                var best = ConfidenceLevel.Low;

                foreach (var read in group)
                {
                    // BaseEngine strips the variant or restorer suffix, so one engine read on the
                    // page and again on a variant counts once.
                    distinctEngines.Add(BaseEngine(read.Source));

                    if (!read.IsRestorationSourced)
                        independentReads.Add(BaseEngine(read.Source));

                    if (!sources.Contains(read.Source)) sources.Add(read.Source);
                    if (read.Confidence > best) best = read.Confidence;
                }

                // Two base engines agreeing gives High whatever each reported; otherwise the best
                // single confidence stands.
                var confidence = independentReads.Count > 1 ? ConfidenceLevel.High : best;

                // Confidence is filtered before the guards, so a value below the floor never
                // reaches suppression logging.
                if (confidence < _options.MinimumConfidence) continue;

                // FALSE-POSITIVE GUARD: the only value on the page, shorter than four characters, read by a
                // single engine at Low confidence, is treated as an artifact and suppressed rather than
                // handed to a consumer as a plausible wrong value.
                if (distinctEngines.Count == 1 && entry.Key.Length < 4 && byValue.Count == 1 && confidence == ConfidenceLevel.Low)
                {
                    _log.Log(BarVisionLogLevel.Debug,
                        "Suppressed a lone uncorroborated read shorter than four characters.", null);
                    continue;
                }

                // HALLUCINATION GUARD: a short, numeric, single-engine read that only appeared on
                // transformed images is what a spurious denoise/threshold artifact looks like, so it
                // never reaches the consumer.
                if (distinctEngines.Count == 1 && IsShortNumeric(entry.Key)
                    && OnlyFromRecoveryVariants(group))
                {
                    _log.Log(BarVisionLogLevel.Debug,
                        "Suppressed an uncorroborated short numeric read found only on a transformed image (hallucination profile).",
                        null);
                    continue;
                }

                // PARTIAL-READ GUARD: a single-engine read that is only the leading or trailing segment of a
                // longer value already read on this page is a partial read, not a distinct barcode — drop
                // it; the fuller read survives.
                if (distinctEngines.Count == 1 && IsTruncationOf(entry.Key, byValue, distinctEngines))
                {
                    _log.Log(BarVisionLogLevel.Debug,
                        "Suppressed '" + entry.Key + "': a partial read of a longer value on the same page.",
                        null);
                    continue;
                }

                var searchedWidth = originalImage?.Width ?? 0;
                var searchedHeight = originalImage?.Height ?? 0;
                // Engines disagree on geometry, so the reported region is chosen to be independent of
                // engine order; it is judged against the area that was actually searched.
                var region = SelectMergedRegion(group,
                    _options.RegionOfInterest.HasValue ? _options.RegionOfInterest.Value.Width : searchedWidth,
                    _options.RegionOfInterest.HasValue ? _options.RegionOfInterest.Value.Height : searchedHeight);

                // Only the merged region is shifted; the per-read regions are left in target
                // space.
                if (offsetX != 0 || offsetY != 0)
                {
                    region = new BarcodeRegion(
                        region.X + offsetX, region.Y + offsetY,
                        region.Width, region.Height, region.RotationDegrees);
                }

                // Alternate notations of the value, when requested. They add no bars, so they count as no
                // corroborating read.
                var alternates = _options.IncludeAlternateValues
                    ? NotationAlternates.For(entry.Key, representative.Symbology)
                    : Array.Empty<string>();

                results.Add(new Barcode(
                    entry.Key,
                    representative.Symbology,
                    region,
                    confidence,
                    string.Join("+", sources),
                    alternates,
                    isUnlocalized: region.CoversMostOf(searchedWidth, searchedHeight)));

                // Results come in dictionary order, so which values survive the cap is not ordered
                // by confidence.
                if (results.Count >= _options.MaxBarcodesPerPage)
                {
                    _log.Log(BarVisionLogLevel.Warning,
                        "Page hit MaxBarcodesPerPage (" + _options.MaxBarcodesPerPage + "); remaining reads discarded.", null);
                    break;
                }
            }

            return results;
        }

        /// <summary>
        /// The one region reported for a merged barcode, chosen to be stable across runs rather than a
        /// function of engine or thread scheduling.
        /// </summary>
        /// <remarks>
        /// Engines that do not locate their own position report <see cref="BarcodeRegion.Empty"/>; those
        /// are skipped, since an empty box is never better than any located one. The first located region
        /// that does not cover most of the searched area wins. When EVERY located region covers most of the
        /// searched area, the first of them is reported; with no located region at all, the first read's.
        /// </remarks>
        private static BarcodeRegion SelectMergedRegion(List<EngineRead> group, int searchedWidth, int searchedHeight)
        {
            var hasFallback = false;
            var fallback = default(BarcodeRegion);

            foreach (var read in group)
            {
                var region = read.Region;
                // Empty regions never win or become the fallback.
                if (region.IsEmpty) continue;

                if (!region.CoversMostOf(searchedWidth, searchedHeight))
                    return region;

                if (!hasFallback)
                {
                    fallback = region;
                    hasFallback = true;
                }
            }

            // Returns the first read's region, possibly empty, only when no read was located at
            // all.
            return hasFallback ? fallback : group[0].Region;
        }

        /// <summary>A short all-digit value: the profile of a denoise/threshold artifact, not a real read.</summary>
        private static bool IsShortNumeric(string value)
        {
            // Values over eight characters are never treated as artifacts, whatever their digits.
            if (string.IsNullOrEmpty(value) || value.Length > 8) return false;
            for (int i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if (c < '0' || c > '9') return false;
            }

            return true;
        }

        /// <summary>
        /// True if <paramref name="value"/> is a partial, digit-window read of a longer value already
        /// decoded on the page: a prefix or suffix of a longer all-digit value that at least as many
        /// distinct sources also read.
        /// </summary>
        private static bool IsTruncationOf(string value, Dictionary<string, List<EngineRead>> byValue,
            HashSet<string> engines)
        {
            if (!IsDigitsOnly(value)) return false;

            foreach (var other in byValue)
            {
                // Only strictly longer values are considered, so a value never counts as a
                // truncation of itself.
                if (other.Key.Length <= value.Length) continue;
                if (!IsDigitsOnly(other.Key)) continue;

                var isPrefixOrSuffix = other.Key.EndsWith(value, StringComparison.Ordinal)
                                       || other.Key.StartsWith(value, StringComparison.Ordinal);

                if (!isPrefixOrSuffix) continue;

                var otherEngines = new HashSet<string>(StringComparer.Ordinal);
                // Whole source strings are counted here, suffixes included, while the caller's set
                // holds base engine names.
                foreach (var r in other.Value) otherEngines.Add(r.Source);

                // "At least as many" sources lets a single-source longer read drop a single-engine
                // shorter one.
                if (otherEngines.Count >= engines.Count) return true;
            }

            return false;
        }

        private static bool IsDigitsOnly(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            for (int i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if (c < '0' || c > '9') return false;
            }

            return true;
        }

        /// <summary>Engine part of a read's source, with any "+method" recovery suffix removed.</summary>
        private static string BaseEngine(string source)
        {
            // Null or empty sources pass through unchanged.
            if (string.IsNullOrEmpty(source)) return source;

            var plus = source.IndexOf('+');
            return plus >= 0 ? source.Substring(0, plus) : source;
        }

        /// <summary>True when every read in <paramref name="group"/> came from a recovery variant (a "method" suffix).</summary>
        private static bool OnlyFromRecoveryVariants(List<EngineRead> group)
        {
            foreach (var read in group)
            {
                // A read with a null source counts as an original read and keeps the value out of
                // this guard.
                if (read.Source == null || read.Source.IndexOf('+') < 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Readable, unique id for one Read call, so every log line and trace step of that call can be
        /// grepped together: a process-wide counter in hex.
        /// </summary>
        private static string NextCorrelationId()
        {
            // Interlocked keeps ids unique across concurrent reads in the process; they restart
            // with each process.
            var counter = Interlocked.Increment(ref _readCounter);
            // At least six lowercase hex digits; e.g. the 255th read is "0000ff".
            return counter.ToString("x6", CultureInfo.InvariantCulture);
        }

        private static IBarcodeEngine[] BuildEngines(BarVisionOptions options, SafeLogger log)
        {
            var engines = new List<IBarcodeEngine>(4);

            // Built-in managed engines, each added only if available.
            AddIfAvailable(engines, new Code39Engine(), log);
            AddIfAvailable(engines, new Code128Engine(), log);
            AddIfAvailable(engines, new Interleaved2Of5Engine(), log);
            // Built-in engines come before adapter engines, so in each tier they run first.
            AddIfAvailable(engines, new TwoWidthEngine(), log);

            // Engines contributed by registered adapters.
            foreach (var adapter in BarcodeEngines.Registered)
                AddIfAvailable(engines, new AdapterEngine(adapter), log);

            return engines.ToArray();
        }

        private static void AddIfAvailable(List<IBarcodeEngine> engines, IBarcodeEngine engine, SafeLogger log)
        {
            // Checked once here; an engine that becomes available later is not picked up by this
            // reader.
            if (engine.IsAvailable)
            {
                engines.Add(engine);
                return;
            }

            log.Log(BarVisionLogLevel.Warning,
                "Engine " + engine.Name + " is unavailable (missing dependency or license) and will be skipped.", null);
        }

        private void ThrowIfDisposed()
        {
            if (Volatile.Read(ref _disposed) != 0)
                throw new ObjectDisposedException(nameof(BarVisionReader));
        }

        private void EnterRead()
        {
            // Incremented before the disposed check: Dispose sets the flag and then waits on the
            // count, so a read either sees the flag or is counted.
            Interlocked.Increment(ref _inFlight);

            if (Volatile.Read(ref _disposed) != 0)
            {
                // Undone before throwing so a rejected read never leaves Dispose waiting on it.
                Interlocked.Decrement(ref _inFlight);
                throw new ObjectDisposedException(nameof(BarVisionReader));
            }
        }

        private void ExitRead()
        {
            Interlocked.Decrement(ref _inFlight);
        }

        /// <summary>
        /// Waits for every admitted read to finish, up to <paramref name="timeout"/>.
        /// </summary>
        /// <returns>True if all reads drained; false if the deadline passed first.</returns>
        private bool WaitForReadsToDrain(TimeSpan timeout)
        {
            // Fast path: no reads running means no clock reading and no spinning.
            if (Volatile.Read(ref _inFlight) == 0) return true;

            var deadline = DateTime.UtcNow + timeout;
            var spinner = new SpinWait();

            while (Volatile.Read(ref _inFlight) != 0)
            {
                if (DateTime.UtcNow >= deadline) return false;
                // SpinWait moves from spinning to yielding and short sleeps, so a long drain does
                // not hold a core busy.
                spinner.SpinOnce();
            }

            return true;
        }

        /// <summary>
        /// Releases engine resources. Idempotent; subsequent read calls throw
        /// <see cref="ObjectDisposedException"/> — except reads that were already running, which are
        /// allowed to finish first.
        /// </summary>
        /// <remarks>
        /// Blocking here for up to <see cref="DisposeDrainTimeout"/> so in-flight reads complete is the
        /// point: tearing an engine down underneath its caller is the bug this prevents.
        /// </remarks>
        public void Dispose()
        {
            // Only the first caller continues; after this, new reads fail in EnterRead.
            if (Interlocked.Exchange(ref _disposed, 1) != 0) return;

            if (!WaitForReadsToDrain(DisposeDrainTimeout))
            {
                _log.Log(BarVisionLogLevel.Warning,
                    "Disposed with " + Volatile.Read(ref _inFlight) + " read(s) still running after " +
                    DisposeDrainTimeout.TotalSeconds.ToString("0") +
                    "s. Engine resources were left alone rather than freed underneath a running read.", null);
                // On timeout, engines are never disposed, and later Dispose calls return at once,
                // so they stay allocated.
                return;
            }

            foreach (var engine in _engines)
            {
                var disposable = engine as IDisposable;
                if (disposable == null) continue;

                try
                {
                    disposable.Dispose();
                }
                catch (Exception ex)
                {
                    // One engine failing to dispose does not stop the others being disposed.
                    _log.Log(BarVisionLogLevel.Warning, "Engine " + engine.Name + " threw during disposal.", ex);
                }
            }

            _log.Log(BarVisionLogLevel.Debug, "Reader disposed.", null);
        }
    }
}
