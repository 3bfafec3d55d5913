using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;

namespace Dravobex.Selmetec.BarVision.Restoration
{
    /// <summary>
    /// Restores greyscale images with an image-to-image network run on ONNX Runtime.
    /// The grey input is fed as three identical channels, and the colour output is reduced
    /// back to grey.
    /// </summary>
    public sealed class OnnxRestorer : IImageRestorer, IDisposable
    {
        private readonly InferenceSession? _session;
        private readonly string? _inputName;

        /// <summary>
        /// The largest side the network is given in one piece; anything larger is tiled.
        /// </summary>
        private readonly int _tile;

        /// <summary>
        /// A lower bound on each side of what is given to the network; a smaller patch is padded
        /// up to it and the output cropped back down. Zero asks for no more than the patch needs.
        /// </summary>
        private readonly int _minSide;

        /// <summary>
        /// The factor by which an image is box-downscaled before it is restored; 1 leaves it as is.
        /// </summary>
        private readonly int _inputDownscale;

        /// <summary>
        /// An image whose longer side stays at or below this is run at full resolution whatever
        /// <see cref="_inputDownscale"/> says. Zero disables the cut.
        /// </summary>
        private readonly int _nativeMaxSide;

        /// <summary>
        /// Border, in pixels, cropped away from every tile side that meets a neighbour, but not
        /// from the image's own edge. Neighbouring tiles therefore overlap by twice this.
        /// </summary>
        private const int Overlap = 16;

        /// <summary>
        /// The smallest tile allowed. It has to be more than twice the overlap, or the cropped
        /// tiles leave nothing of each other between them.
        /// </summary>
        private const int MinimumTile = 64;

        private readonly int _scale;
        private readonly int _padMultiple;
        private int _disposed;

        // Limits how many inferences run at once across all restorers.
        private static readonly SemaphoreSlim Gate =
            new SemaphoreSlim(Math.Max(2, Math.Min(8, Environment.ProcessorCount / 4)));

        public OnnxRestorer(
            string name, string modelPath, int scale, int padMultiple, int tile,
            int minSide = 0, int inputDownscale = 1, int nativeMaxSide = 0)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A restorer needs a name.", nameof(name));
            }

            if (scale < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(scale), "Scale must be at least 1.");
            }

            if (padMultiple < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(padMultiple));
            }

            // The tile must exceed both rims together, or the step between tiles would be zero or
            // negative.
            if (tile < MinimumTile)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(tile),
                    "Tile must be at least " + MinimumTile +
                    " pixels, so that the " + Overlap * 2 + " pixels of discarded border still leave " +
                    "enough of each tile to tile the image without gaps.");
            }

            if (inputDownscale < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(inputDownscale),
                    "InputDownscale must be at least 1 (1 means no downscaling).");
            }

            if (nativeMaxSide < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(nativeMaxSide));
            }

            Name = name;
            _scale = scale;
            _padMultiple = padMultiple;
            _tile = tile;
            _minSide = minSide;
            _inputDownscale = inputDownscale;
            _nativeMaxSide = nativeMaxSide;

            try
            {
                // A missing model is not an error: the restorer is still built, just unavailable,
                // with the reason recorded.
                if (string.IsNullOrEmpty(modelPath) || !File.Exists(modelPath))
                {
                    UnavailableReason = "Model file not found: " + modelPath;
                    return;
                }

                // Each session runs on a single thread. Concurrency comes only from the shared
                // gate, which keeps the total thread count bounded.
                SessionOptions options = new SessionOptions
                {
                    IntraOpNumThreads = 1,
                    InterOpNumThreads = 1,
                };

                _session = new InferenceSession(modelPath, options);

                // Only the first declared input is fed. The network is expected to take a single
                // image tensor.
                foreach (KeyValuePair<string, NodeMetadata> input in _session.InputMetadata)
                {
                    _inputName = input.Key;
                    break;
                }

                if (string.IsNullOrEmpty(_inputName))
                {
                    UnavailableReason = "The model exposes no inputs.";
                }
            }
            catch (Exception ex)
            {
                UnavailableReason = ex.GetType().Name + ": " + ex.Message;
                // A null session makes the restorer report itself unavailable rather than throw on
                // each call.
                _session = null;
            }
        }

        public string Name { get; }

        public string? UnavailableReason { get; private set; }

        public bool IsAvailable
        {
            // This turns false once Dispose has started, so new calls return null before touching
            // the session.
            get { return _session != null && !string.IsNullOrEmpty(_inputName) && Volatile.Read(ref _disposed) == 0; }
        }

        public GrayImage? Restore(GrayImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            if (!IsAvailable)
            {
                return null;
            }

            // Images above four megapixels are left unrestored.
            if ((long)image.Width * image.Height > 4000000)
            {
                return null;
            }

            // An image this small is given to the network at full resolution.
            int inputDownscale = _inputDownscale;
            if (inputDownscale > 1 && _nativeMaxSide > 0
                && Math.Max(image.Width, image.Height) <= _nativeMaxSide)
            {
                inputDownscale = 1;
            }

            // Downscaling is skipped unless each side is at least twice the factor, so the result
            // keeps at least two pixels per side. Integer division drops the rows and columns that
            // do not fill a whole block; for example, a width of 101 with factor 2 becomes 50.
            if (inputDownscale > 1 && Math.Min(image.Width, image.Height) >= inputDownscale * 2)
            {
                image = BoxDownscale(image, inputDownscale);
            }

            // The count is raised before the disposed flag is read. Either Dispose then sees this
            // call in flight and waits for it, or this call sees the flag and backs out. Swapping
            // the two steps would let a Run start on a session being disposed.
            Interlocked.Increment(ref _inFlight);
            try
            {
                if (Volatile.Read(ref _disposed) != 0)
                {
                    return null;
                }

                // The wait has no timeout, so a call may block here until a slot frees up.
                Gate.Wait();
                try
                {
                    return Infer(image);
                }
                finally
                {
                    Gate.Release();
                }
            }
            catch (Exception)
            {
                // Any failure during inference yields null, the same result as an unavailable
                // restorer or an oversized image.
                return null;
            }
            finally
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        private static GrayImage BoxDownscale(GrayImage source, int factor)
        {
            int width = source.Width / factor;
            int height = source.Height / factor;
            byte[] pixels = new byte[width * height];
            byte[] row = new byte[source.Width];
            int[] sums = new int[width];

            for (int y = 0; y < height; y++)
            {
                Array.Clear(sums, 0, width);
                int sourceTop = y * factor;
                for (int dy = 0; dy < factor; dy++)
                {
                    source.CopyRow(sourceTop + dy, row);
                    for (int x = 0; x < width; x++)
                    {
                        int sourceLeft = x * factor;
                        int sum = 0;
                        for (int dx = 0; dx < factor; dx++)
                        {
                            sum += row[sourceLeft + dx];
                        }

                        sums[x] += sum;
                    }
                }

                int area = factor * factor;
                int target = y * width;
                for (int x = 0; x < width; x++)
                {
                    // Adding half the area rounds to the nearest value. With factor 2, a sum of 5
                    // gives (5 + 2) / 4 = 1.
                    pixels[target + x] = (byte)((sums[x] + (area) / 2) / area);
                }
            }

            return new GrayImage(pixels, width, height);
        }

        /// <summary>
        /// Runs the network over the whole image, tile by tile where it is larger than a tile.
        /// </summary>
        private GrayImage? Infer(GrayImage image)
        {
            int width = image.Width;
            int height = image.Height;

            if (width <= _tile && height <= _tile)
            {
                // An image that fits in one tile is run whole and kept whole, with no cropping.
                return InferPatch(image, 0, 0, width, height, width, height);
            }

            int outWidth = width * _scale;
            int outHeight = height * _scale;
            byte[] accumulated = new byte[outWidth * outHeight];
            // Advancing by the tile minus both cropped rims makes the kept parts of neighbours
            // meet exactly. The smallest allowed tile, 64, gives a step of 32.
            int step = _tile - Overlap * 2;
            int top = 0;

            while (true)
            {
                // The last tile in a column is pulled back so it ends flush with the bottom edge
                // rather than running past it. With height 300, tile 128 and step 96, the tops
                // come out as 0, 96 and 172, not 192. The last tile therefore repeats more rows
                // than the others.
                int y = Math.Min(top, Math.Max(0, height - _tile));
                int y1 = Math.Min(y + _tile, height);

                int left = 0;
                while (true)
                {
                    int x = Math.Min(left, Math.Max(0, width - _tile));
                    int x1 = Math.Min(x + _tile, width);

                    // The whole patch is kept here; the rims are discarded below, against the
                    // tile's position.
                    GrayImage? patch = InferPatch(image, x, y, x1 - x, y1 - y, x1 - x, y1 - y);
                    if (patch == null)
                    {
                        return null;
                    }

                    byte[] patchPixels = patch.ToPackedPixels();

                    // The rim is discarded everywhere except at the image's own edge.
                    int cropTop = y == 0 ? 0 : Overlap;
                    int cropLeft = x == 0 ? 0 : Overlap;
                    // Tiles are written in order, so a later tile overwrites the pixels it shares
                    // with an earlier one. With tile 128, the tiles at 0, 96 and 172 keep source
                    // rows 0–112, 112–208 and 188–300, which cover every row.
                    int cropBottom = y1 == height ? y1 - y : y1 - y - Overlap;
                    int cropRight = x1 == width ? x1 - x : x1 - x - Overlap;

                    for (int py = cropTop; py < cropBottom; py++)
                    {
                        for (int dy = 0; dy < _scale; dy++)
                        {
                            // Each kept source pixel maps to a scale-by-scale block of output
                            // pixels, at the tile's offset times the scale.
                            int targetRow = ((y + py) * _scale + dy) * outWidth;
                            int sourceRow = (py * _scale + dy) * patch.Width;

                            for (int px = cropLeft; px < cropRight; px++)
                            {
                                for (int dx = 0; dx < _scale; dx++)
                                {
                                    accumulated[targetRow + (x + px) * _scale + dx] =
                                        patchPixels[sourceRow + px * _scale + dx];
                                }
                            }
                        }
                    }

                    if (x1 == width)
                    {
                        break;
                    }

                    left += step;
                }

                if (y1 == height)
                {
                    break;
                }

                top += step;
            }

            return new GrayImage(accumulated, outWidth, outHeight);
        }

        /// <summary>
        /// Runs one patch, which already fits in a tile, through the network. The patch is taken
        /// from <paramref name="image"/> at (<paramref name="left"/>, <paramref name="top"/>) and
        /// is of the given size; <paramref name="keepWidth"/> and <paramref name="keepHeight"/>
        /// are the region of its output the caller actually wants.
        /// </summary>
        private GrayImage? InferPatch(
            GrayImage image, int left, int top, int width, int height,
            int keepWidth, int keepHeight)
        {
            // Each side is raised to the minimum side and then to a multiple of the pad multiple;
            // the padding repeats the patch's last row and column.
            int padded = Math.Max(width, _minSide);
            int paddedHeight = Math.Max(height, _minSide);
            // The trailing % keeps a side that is already a multiple unchanged. With a multiple of
            // 8, 100 becomes 104 and 96 stays 96.
            padded += (_padMultiple - padded % _padMultiple) % _padMultiple;
            paddedHeight += (_padMultiple - paddedHeight % _padMultiple) % _padMultiple;

            DenseTensor<float> tensor = new DenseTensor<float>(
                new ReadOnlySpan<int>(new[] { 1, 3, paddedHeight, padded }));

            int plane = paddedHeight * padded;
            Span<float> values = tensor.Buffer.Span;
            byte[] patchPixels = image.ToPackedPixels();

            for (int y = 0; y < paddedHeight; y++)
            {
                // Clamping to the last row and column repeats the patch's edge into the padding,
                // and reads never leave the patch.
                int sourceRow = (top + Math.Min(y, height - 1)) * image.Width;
                int targetRow = y * padded;

                for (int x = 0; x < padded; x++)
                {
                    int sourceColumn = left + Math.Min(x, width - 1);
                    // Pixels are scaled to 0–1 and repeated into all three channels.
                    float value = patchPixels[sourceRow + sourceColumn] / (float)255;

                    values[targetRow + x] = value;
                    values[plane + targetRow + x] = value;
                    values[2 * plane + targetRow + x] = value;
                }
            }

            List<NamedOnnxValue> feeds = new List<NamedOnnxValue>(1)
            {
                NamedOnnxValue.CreateFromTensor(_inputName, tensor),
            };

            using IDisposableReadOnlyCollection<DisposableNamedOnnxValue> outputs = _session!.Run(feeds);

            foreach (DisposableNamedOnnxValue output in outputs)
            {
                Tensor<float>? result = output.AsTensor<float>();
                if (result == null)
                {
                    return null;
                }

                // Only the kept region, scaled by the model's factor, is read back, so the padding
                // added above is cut away again.
                return ToGray(result, keepWidth * _scale, keepHeight * _scale, padded * _scale);
            }

            return null;
        }

        /// <summary>
        /// Reads NCHW float output in 0-1 as a grey image truncated to the region wanted of it.
        /// Colour outputs are reduced with the Rec. 601 luma weights.
        /// </summary>
        private static GrayImage? ToGray(Tensor<float> output, int width, int height, int stride)
        {
            ReadOnlySpan<int> dims = output.Dimensions;
            // Only four-dimensional NCHW output is accepted; any other shape makes the whole
            // restore return null.
            if (dims.Length != 4)
            {
                return null;
            }

            int outHeight = dims[2];
            int outWidth = dims[3];

            // If the network returns less than expected, the result is truncated to what it gave
            // rather than read out of range.
            if (width > outWidth) width = outWidth;
            if (height > outHeight) height = outHeight;

            byte[] pixels = new byte[width * height];
            int plane = outHeight * outWidth;

            Span<float> values = output.ToDenseTensor().Buffer.Span;

            for (int y = 0; y < height; y++)
            {
                int sourceRow = y * outWidth;
                int targetRow = y * width;

                for (int x = 0; x < width; x++)
                {
                    float red = values[sourceRow + x];
                    float green = values[plane + sourceRow + x];
                    float blue = values[2 * plane + sourceRow + x];

                    float luma = (0.299f * red + 0.587f * green + 0.114f * blue) * 255;

                    // The value is clamped to 0–255 and rounded half up, so output slightly
                    // outside 0–1 saturates instead of wrapping.
                    pixels[targetRow + x] = luma <= 0
                        ? (byte)0
                        : luma >= 255 ? (byte)255 : (byte)(luma + 0.5f);
                }
            }

            return new GrayImage(pixels, width, height);
        }

        /// <summary>
        /// How long Dispose waits for restorations running when it is called to finish.
        /// </summary>
        private static readonly TimeSpan DisposeDrainTimeout = TimeSpan.FromSeconds(90);

        private int _inFlight;

        /// <summary>
        /// Waits for the restorations running at the time it is called before disposing the
        /// session - disposing an InferenceSession under a live Run can crash natively - but never
        /// waits on new ones, which are turned away by <see cref="Restore"/>. The wait is bounded
        /// by <see cref="DisposeDrainTimeout"/>; if it runs out, the session is left undisposed.
        /// </summary>
        public void Dispose()
        {
            // Exchange lets only the first caller go on to drain and dispose. Later calls return
            // at once.
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
            {
                return;
            }

            DateTime drainUntil = DateTime.UtcNow.Add(DisposeDrainTimeout);
            SpinWait spin = new SpinWait();

            // Only calls that raised the count before the flag was set can keep it above zero.
            // Calls arriving after that drop out without running, so this wait ends once those
            // earlier calls finish or the deadline passes.
            while (Volatile.Read(ref _inFlight) != 0)
            {
                if (DateTime.UtcNow >= drainUntil)
                {
                    return;
                }

                spin.SpinOnce();
            }

            try
            {
                // Errors from disposing the session are swallowed, so Dispose itself never throws.
                _session?.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
