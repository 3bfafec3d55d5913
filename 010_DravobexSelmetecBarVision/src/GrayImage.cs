using System;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// A decoded grayscale image: 8 bits per pixel, rows top-down,
    /// intensity 0 (black) through 255 (white).
    ///
    /// This is an input surface, so it validates everything. The constructor
    /// checks that the buffer is actually large enough for the claimed
    /// dimensions, and the indexer checks that x and y are inside them, so a
    /// bad input fails at construction or at the access itself with an
    /// attributable error.
    ///
    /// Pixel layout is row-major: the pixel for (x, y) lives at
    /// Pixels[y * Stride + x]. Stride may exceed Width — decoder output frequently
    /// pads rows to a 4-byte boundary.
    /// </summary>
    public sealed class GrayImage
    {
        private readonly byte[] _pixels;

        public GrayImage(byte[] pixels, int width, int height, int stride = 0)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException(nameof(pixels));
            }

            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width", width, "Width must be positive.");
            }

            if (height <= 0)
            {
                throw new ArgumentOutOfRangeException("height", height, "Height must be positive.");
            }

            // Zero is read as "tightly packed", so a stride of 0 can never be stored.
            if (stride == 0)
            {
                // Default and the common case: tightly packed rows.
                stride = width;
            }

            if (stride < width)
            {
                throw new ArgumentOutOfRangeException("stride", stride, "Stride (" + stride + ") must be at least width (" + width + ").");
            }

            // The last row only needs to reach width bytes, not a full stride — there
            // is no row after it to pad against.
            long required = (long)stride * (height - 1) + width;

            if (pixels.Length < required)
            {
                throw new ArgumentException("Pixel buffer holds " + pixels.Length + " bytes but " + required + " are required " + "for " + width + "x" + height + " at stride " + stride + ".", nameof(pixels));
            }

            _pixels = pixels;
            Width = width;
            Height = height;
            Stride = stride;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Bytes per row in Pixels, which is at least Width. When it is greater the
        /// trailing bytes of each row are padding, not image data: never read them
        /// as pixels, and never assume Pixels.Length equals Width * Height.
        /// </summary>
        public int Stride { get; }

        public long PixelCount
        {
            get { return (long)Width * Height; }
        }

        /// <summary>
        /// The raw buffer. Expect Stride * Height bytes, with (Stride - Width)
        /// bytes of padding at the end of every row when those differ.
        /// </summary>
        public byte[] Pixels
        {
            get { return _pixels; }
        }

        /// <summary>
        /// Intensity of the pixel at (x, y). Throws ArgumentOutOfRangeException
        /// outside the image — a bad coordinate is a caller error and gets a clear
        /// exception rather than an opaque IndexOutOfRangeException from inside the
        /// flat buffer.
        /// </summary>
        public byte this[int x, int y]
        {
            get
            {
                // The unsigned cast sends negatives to very large values, so a single comparison
                // rejects both ends.
                if ((uint)x >= (uint)Width)
                {
                    throw new ArgumentOutOfRangeException("x", x, "x must be in [0," + Width + ").");
                }

                if ((uint)y >= (uint)Height)
                {
                    throw new ArgumentOutOfRangeException("y", y, "y must be in [0," + Height + ").");
                }

                return _pixels[(y * Stride) + x];
            }
        }

        /// <summary>
        /// Copies row y into destination (which must be at least Width long),
        /// skipping any stride padding.
        /// The allocation-free way to walk rows: callers that work in scanlines
        /// keep one destination buffer instead of allocating per row. Index that
        /// buffer 0..Width only - its tail is stale from the previous row.
        /// </summary>
        public void CopyRow(int y, byte[] destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            if ((uint)y >= (uint)Height)
            {
                throw new ArgumentOutOfRangeException("y", y, "y must be in [0," + Height + ").");
            }

            if (destination.Length < Width)
            {
                throw new ArgumentException("Destination holds " + destination.Length + " bytes, need " + Width + ".", nameof(destination));
            }

            // Copies exactly Width bytes; any longer destination keeps its old tail.
            Buffer.BlockCopy(_pixels, y * Stride, destination, 0, Width);
        }

        /// <summary>
        /// Returns the image as Width * Height bytes with no row padding,
        /// copying only when the stride actually needs re-packing. For callers
        /// that want one contiguous buffer without having to check
        /// <see cref="Stride"/>.
        /// </summary>
        public byte[] ToPackedPixels()
        {
            // The buffer itself is returned with no copy, so writes to the result change this
            // image.
            if (Stride == Width && _pixels.Length == Width * Height)
            {
                return _pixels;
            }

            // Packing is needed either for padded rows or for a tight buffer longer than Width *
            // Height.
            var packed = new byte[Width * Height];

            for (var y = 0; y < Height; y++)
            {
                Buffer.BlockCopy(_pixels, y * Stride, packed, y * Width, Width);
            }

            return packed;
        }

        /// <summary>
        /// A sub-image as its own tightly packed image, with the rectangle
        /// validated against this one: out-of-bounds coordinates are a caller
        /// error and throw rather than reading past the buffer. The natural way
        /// to hand a located barcode (BarcodeRegion) to an external decoder as
        /// its own image.
        /// </summary>
        public GrayImage Crop(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > Width || y + height > Height)
            {
                throw new ArgumentOutOfRangeException("x", "Crop (" + x + "," + y + ") " + width + "x" + height + " does not fit inside " + Width + "x" + Height + ".");
            }

            // Checked before allocating, so width * height cannot overflow int.
            if ((long)width * height > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "Crop is too large to allocate.");
            }

            var pixels = new byte[width * height];

            for (var row = 0; row < height; row++)
            {
                // Reads only the rectangle's bytes from each padded row; the validation above
                // keeps every read inside the buffer.
                Buffer.BlockCopy(_pixels, ((y + row) * Stride) + x, pixels, row * width, width);
            }

            return new GrayImage(pixels, width, height, 0);
        }

        /// <summary>
        /// Converts a colour pixel buffer (BGR or BGRA) to grayscale with the
        /// fixed BT.601 integer weights (77r + 150g + 29b)/256, so the same
        /// image reads the same no matter which decoder supplied it.
        /// </summary>
        public static GrayImage FromColor(byte[] bgr, int width, int height, int bytesPerPixel, int stride = 0)
        {
            if (bgr == null)
            {
                throw new ArgumentNullException("bgr");
            }

            if (bytesPerPixel != 3 && bytesPerPixel != 4)
            {
                throw new ArgumentOutOfRangeException("bytesPerPixel", bytesPerPixel, "Only 3 (BGR) and 4 (BGRA) bytes per pixel are supported.");
            }

            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException("width", "Width and height must be positive.");
            }

            if (stride == 0)
            {
                // Here stride is counted in bytes of the colour buffer, not in pixels.
                stride = width * bytesPerPixel;
            }

            long required = ((long)stride * (height - 1)) + ((long)width * bytesPerPixel);

            if (bgr.Length < required)
            {
                throw new ArgumentException("Color buffer holds " + bgr.Length + " bytes but " + required + " are required.", nameof(bgr));
            }

            if ((long)width * height > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "Image is too large to allocate.");
            }

            var pixels = new byte[width * height];

            for (var row = 0; row < height; row++)
            {
                var src = row * stride;
                var dst = row * width;

                for (var col = 0; col < width; col++)
                {
                    var b = bgr[src];
                    var g = bgr[src + 1];
                    var r = bgr[src + 2];
                    // The weights sum to 256, so white (255,255,255) maps to 255 and the byte cast
                    // never truncates.
                    pixels[dst + col] = (byte)((77 * r) + (150 * g) + (29 * b) >> 8);
                    src += bytesPerPixel;
                }
            }

            return new GrayImage(pixels, width, height, 0);
        }
    }
}
