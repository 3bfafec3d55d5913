using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Transformed versions of a decoded image, tried when the straight
    /// read fails: rescaled, contrast-stretched, inverted, despeckled,
    /// thresholded and rotated copies. Which variants are produced depends
    /// on the decode profile.
    /// </summary>
    internal static class ImageVariants
    {
        /// <summary>
        /// Candidate images, each paired with its variant key. The key
        /// drives region mapping back to the source (MapRegionToSource), and matching on the key — rather than
        /// tracking scale factors — means every variant, including upscales,
        /// participates in coordinate mapping.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, GrayImage>> Enumerate(GrayImage source, DecodeProfile profile)
        {
            // Upscale first: a soft, low-resolution frame often reads once each
            // module spans more pixels.
            var upscaled = Scale(source, 2);

            // Scale hands back the source itself when it refuses to grow it, so that case yields
            // nothing rather than a duplicate.
            if (!ReferenceEquals(upscaled, source))
            {
                yield return Pair("upscale2x", upscaled);
            }

            // Then the cheap normalisations, run on the unscaled source.
            yield return Pair("autocontrast", AutoContrast(source));

            // White-on-black labels.
            yield return Pair("invert", Invert(source));

            // The median filter needs a few rows above and below; short crops skip it.
            if (source.Height >= 12)
            {
                yield return Pair("despeckle", VerticalMedian(source));
            }

            // Fast stops here; the profile check happens after the first variants so every profile
            // still gets them.
            if (profile == DecodeProfile.Fast)
            {
                yield break;
            }

            // Hard re-binarisation at mid-grey.
            yield return Pair("threshold", HardThreshold(source, 128));

            // 3x only for smaller images; larger ones already reach enough
            // resolution at 2x.
            if (Math.Max(source.Width, source.Height) < 1400)
            {
                var tripled = Scale(source, 3);

                // Scale can still refuse on its pixel limit, so the reference check is repeated
                // here.
                if (!ReferenceEquals(tripled, source))
                {
                    yield return Pair("upscale3x", tripled);
                }
            }

            // Exact rotations for codes that are turned on the page.
            yield return Pair("rotate90", Rotate90(source, clockwise: true));
            yield return Pair("rotate270", Rotate90(source, clockwise: false));
            yield return Pair("rotate180", Rotate180(source));

            if (profile != DecodeProfile.Accurate)
            {
                yield break;
            }

            // Accurate profile only: combinations of the single-step variants above.
            var despeckled = VerticalMedian(source);
            var despeckled2x = Scale(despeckled, 2);

            if (!ReferenceEquals(despeckled2x, despeckled))
            {
                yield return Pair("despeckle-upscale2x", despeckled2x);
            }

            // Computed again here instead of reusing the earlier autocontrast result, because the
            // enumerator yields lazily.
            var normalised = AutoContrast(source);
            var normalised2x = Scale(normalised, 2);

            if (!ReferenceEquals(normalised2x, normalised))
            {
                yield return Pair("autocontrast-upscale2x", normalised2x);
            }
        }

        /// <summary>Exact 180-degree rotation, built by walking rows backwards and mirroring each one — no trig, no interpolation, so every decision downstream sees exact source pixels.</summary>
        private static GrayImage Rotate180(GrayImage source)
        {
            var width = source.Width;
            var height = source.Height;
            var pixels = source.ToPackedPixels(); // .Pixels may have stride padding; the variant is packed.
            var rotated = new byte[width * height];

            for (var y = 0; y < height; y++)
            {
                // The output row y takes source row height-1-y, read right to left.
                var from = ((height - 1 - y) * width);
                var to = (y * width);

                for (var x = 0; x < width; x++)
                {
                    rotated[to + x] = pixels[from + (width - 1 - x)];
                }
            }

            return new GrayImage(rotated, width, height, 0);
        }

        /// <summary>
        /// Maps a region found in a variant image back into the source image's
        /// coordinate space, given which variant it was found in. Upscaled variants divide by their factor;
        /// the contrast, inversion, despeckle and threshold variants keep the source's coordinates exactly;
        /// rotated variants invert the rotation. Empty regions and unknown keys give an empty region.
        /// </summary>
        internal static BarcodeRegion MapRegionToSource(string variantKey, BarcodeRegion region, int sourceWidth, int sourceHeight)
        {
            // An empty region short-circuits before the key lookup, so even a known key gives the
            // default.
            if (region.IsEmpty || string.IsNullOrEmpty(variantKey))
            {
                return default;
            }

            switch (variantKey)
            {
                case "autocontrast":
                case "invert":
                case "despeckle":
                case "threshold":
                    // These variants keep the source's geometry one to one.
                    return region;

                case "upscale2x":
                case "despeckle-upscale2x":
                case "autocontrast-upscale2x":
                    return Downscale(region, 2);

                case "upscale3x":
                    return Downscale(region, 3);

                case "rotate90":
                    // Inverts the clockwise rotation: variant (x, y) came from source (y,
                    // sourceHeight-1-x), and width and height swap.
                    return new BarcodeRegion(region.Y, sourceHeight - region.X - region.Width, region.Height, region.Width, region.RotationDegrees);

                case "rotate270":
                    // Inverts the counter-clockwise rotation: variant (x, y) came from source
                    // (sourceWidth-1-y, x).
                    return new BarcodeRegion(sourceWidth - region.Y - region.Height, region.X, region.Height, region.Width, region.RotationDegrees);

                case "rotate180":
                    return new BarcodeRegion(sourceWidth - region.X - region.Width, sourceHeight - region.Y - region.Height, region.Width, region.Height, region.RotationDegrees);

                default:
                    // Any key not listed above, including a new variant, maps to an empty region
                    // until it is added here.
                    return default;
            }
        }

        private static BarcodeRegion Downscale(BarcodeRegion region, int factor)
        {
            // Integer division truncates; for example, a width of 5 at factor 2 gives 2, and Max
            // keeps a 1-pixel region from shrinking to 0.
            return new BarcodeRegion(region.X / factor, region.Y / factor, Math.Max(1, region.Width / factor), Math.Max(1, region.Height / factor), region.RotationDegrees);
        }

        private static KeyValuePair<string, GrayImage> Pair(string name, GrayImage image)
        {
            return new KeyValuePair<string, GrayImage>(name, image);
        }

        /// <summary>
        /// Integer nearest-neighbour upscale. Returns the source unchanged for factors
        /// below 2 or when the result would exceed 80 million pixels.
        /// </summary>
        internal static GrayImage Scale(GrayImage source, int factor)
        {
            if (factor < 2)
            {
                return source;
            }

            // Bail rather than allocate a huge image from a malformed header.
            if ((long)source.Width * factor * source.Height * factor > 80_000_000L)
            {
                return source;
            }

            var newWidth = source.Width * factor;
            var newHeight = source.Height * factor;
            var pixels = new byte[newWidth * newHeight];
            var row = new byte[source.Width];

            // Each source row is widened once, then the widened row is
            // block-copied for the remaining output rows.
            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);
                var firstRowStart = y * factor * newWidth;

                for (var x = 0; x < source.Width; x++)
                {
                    var value = row[x];
                    var start = firstRowStart + (x * factor);

                    for (var xx = 0; xx < factor; xx++)
                    {
                        pixels[start + xx] = value;
                    }
                }

                for (var yy = 1; yy < factor; yy++)
                {
                    // Source and destination ranges in the same buffer never overlap, because the
                    // copies land on rows below the one already filled.
                    Buffer.BlockCopy(pixels, firstRowStart, pixels, firstRowStart + (yy * newWidth), newWidth);
                }
            }

            return new GrayImage(pixels, newWidth, newHeight, 0);
        }

        /// <summary>
        /// Exact integer-box reduction: each target pixel is the rounded mean
        /// of a factor x factor source block. Returns the source unchanged for
        /// factors below 2 or images smaller than one block.
        /// </summary>
        internal static GrayImage BoxDownscale(GrayImage source, int factor)
        {
            if (factor < 2 || source.Width < factor || source.Height < factor)
            {
                return source;
            }

            // Remainder columns and rows that don't fill a whole block are dropped.
            var width = source.Width / factor;
            var height = source.Height / factor;
            var pixels = new byte[width * height];
            var row = new byte[source.Width];
            var sums = new int[width];

            for (var y = 0; y < height; y++)
            {
                Array.Clear(sums, 0, width);
                var sourceTop = y * factor;

                for (var yy = 0; yy < factor; yy++)
                {
                    source.CopyRow(sourceTop + yy, row);

                    for (var x = 0; x < width; x++)
                    {
                        var sourceLeft = x * factor;
                        var sum = 0;

                        for (var xx = 0; xx < factor; xx++)
                        {
                            sum += row[sourceLeft + xx];
                        }

                        sums[x] += sum;
                    }
                }

                var denominator = factor * factor;
                var destinationRow = y * width;

                for (var x = 0; x < width; x++)
                {
                    // Adding half the denominator rounds to nearest. For example, a sum of 10 over
                    // 4 gives 3, not 2.
                    pixels[destinationRow + x] = (byte)((sums[x] + (denominator / 2)) / denominator);
                }
            }

            return new GrayImage(pixels, width, height, 0);
        }

        /// <summary>
        /// Whole-image unsharp mask: the low-pass term is two passes of a
        /// 1-2-1 binomial blur, and the difference from it is added back
        /// <paramref name="amount"/> times, clamped to 0..255. Flat regions
        /// stay unchanged. Images smaller than 3x3 are returned as they are.
        /// </summary>
        internal static GrayImage Unsharp(GrayImage source, int amount = 2)
        {
            var width = source.Width;
            var height = source.Height;

            if (width < 3 || height < 3)
            {
                return source;
            }

            var packed = source.ToPackedPixels();
            var blurred = Binomial121(packed, width, height);
            blurred = Binomial121(blurred, width, height);
            var output = new byte[width * height];

            for (var i = 0; i < output.Length; i++)
            {
                // For example, a pixel of 100 whose blur is 90, with amount 2, becomes 120.
                var value = packed[i] + (amount * (packed[i] - blurred[i]));
                output[i] = (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
            }

            return new GrayImage(output, width, height, 0);
        }

        private static byte[] Binomial121(byte[] pixels, int width, int height)
        {
            var horizontal = new byte[width * height];

            for (var row = 0; row < height; row++)
            {
                var rowStart = row * width;

                for (var x = 0; x < width; x++)
                {
                    // Edge pixels repeat themselves as their missing neighbour, so the border does
                    // not darken.
                    var left = (int)pixels[rowStart + (x > 0 ? x - 1 : 0)];
                    var center = pixels[rowStart + x];
                    var right = (int)pixels[rowStart + (x < width - 1 ? x + 1 : width - 1)];
                    // The +2 rounds the divide by 4 to nearest; the weights 1+2+1 keep a flat area
                    // unchanged.
                    horizontal[rowStart + x] = (byte)((left + (2 * center) + right + 2) / 4);
                }
            }

            var output = new byte[width * height];

            for (var y = 0; y < height; y++)
            {
                var aboveRow = (y > 0 ? y - 1 : 0) * width;
                var rowStart = y * width;
                var belowRow = (y < height - 1 ? y + 1 : height - 1) * width;

                for (var x = 0; x < width; x++)
                {
                    var above = (int)horizontal[aboveRow + x];
                    var center = horizontal[rowStart + x];
                    var below = (int)horizontal[belowRow + x];
                    output[rowStart + x] = (byte)((above + (2 * center) + below + 2) / 4);
                }
            }

            return output;
        }

        /// <summary>
        /// Photographic negative. Gives dark-background, light-module barcodes
        /// the usual polarity for the decoder.
        /// </summary>
        internal static GrayImage Invert(GrayImage source)
        {
            var pixels = new byte[source.Width * source.Height];
            var row = new byte[source.Width];

            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);
                var destinationRow = y * source.Width;

                for (var x = 0; x < source.Width; x++)
                {
                    pixels[destinationRow + x] = (byte)(255 - row[x]);
                }
            }

            return new GrayImage(pixels, source.Width, source.Height, 0);
        }

        internal static GrayImage AutoContrast(GrayImage source)
        {
            var histogram = new int[256];
            var row = new byte[source.Width];

            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);

                for (var x = 0; x < source.Width; x++)
                {
                    histogram[row[x]]++;
                }
            }

            var total = (long)source.Width * source.Height;

            // 1% tails at each end are clipped before stretching.
            var clip = Math.Max(1, total / 100);
            var lowEnd = 0;
            var highEnd = 255;
            long running = 0;

            for (var v = 0; v < 256; v++)
            {
                running += histogram[v];

                if (running >= clip)
                {
                    lowEnd = v;
                    break;
                }
            }

            running = 0;

            for (var v = 255; v >= 0; v--)
            {
                running += histogram[v];

                if (running >= clip)
                {
                    highEnd = v;
                    break;
                }
            }

            // Equal ends mean a flat image; stretching would divide by zero.
            if (highEnd <= lowEnd)
            {
                return source; // nothing to stretch
            }

            var lut = new byte[256];
            var span = (double)(highEnd - lowEnd);

            for (var v = 0; v < 256; v++)
            {
                // For example, with lowEnd 50 and highEnd 200, a value of 125 maps to 127.5 and
                // truncates to 127.
                var value = ((v - lowEnd) / span) * 255.0;
                lut[v] = (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
            }

            var pixels = new byte[source.Width * source.Height];

            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);
                var destinationRow = y * source.Width;

                for (var x = 0; x < source.Width; x++)
                {
                    pixels[destinationRow + x] = lut[row[x]];
                }
            }

            return new GrayImage(pixels, source.Width, source.Height, 0);
        }

        /// <summary>
        /// Every pixel below the threshold becomes black, at or above it white.
        /// </summary>
        internal static GrayImage HardThreshold(GrayImage source, byte threshold)
        {
            var pixels = new byte[source.Width * source.Height];
            var row = new byte[source.Width];

            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);
                var destinationRow = y * source.Width;

                for (var x = 0; x < source.Width; x++)
                {
                    pixels[destinationRow + x] = row[x] >= threshold ? (byte)255 : (byte)0;
                }
            }

            return new GrayImage(pixels, source.Width, source.Height, 0);
        }

        /// <summary>
        /// Median of three along each column, with the edge rows repeated. The
        /// median is the sum of the three values minus their maximum and minimum.
        /// </summary>
        internal static GrayImage VerticalMedian(GrayImage source)
        {
            var pixels = new byte[source.Width * source.Height];
            var previous = new byte[source.Width];
            var current = new byte[source.Width];
            var next = new byte[source.Width];

            for (var y = 0; y < source.Height; y++)
            {
                // The edge rows repeat themselves, so the first and last rows are a median with
                // one duplicated input.
                source.CopyRow(Math.Max(0, y - 1), previous);
                source.CopyRow(y, current);
                source.CopyRow(Math.Min(source.Height - 1, y + 1), next);
                var destinationRow = y * source.Width;

                for (var x = 0; x < source.Width; x++)
                {
                    var a = previous[x];
                    var b = current[x];
                    var c = next[x];
                    var max = a > b ? (a > c ? a : c) : (b > c ? b : c);
                    var min = a < b ? (a < c ? a : c) : (b < c ? b : c);
                    // Sum minus max and min leaves the middle value, and it always stays within
                    // 0..255.
                    pixels[destinationRow + x] = (byte)(a + b + c - max - min);
                }
            }

            return new GrayImage(pixels, source.Width, source.Height, 0);
        }

        /// <summary>
        /// Exact 90-degree rotation. Clockwise takes source (x, y) to output
        /// (height - 1 - y, x). All coordinates are integers and no resampling
        /// happens, so every rotated module stays sharp for the decoder to judge honestly.
        /// </summary>
        internal static GrayImage Rotate90(GrayImage source, bool clockwise)
        {
            var width = source.Height;
            var height = source.Width;
            var pixels = new byte[width * height];
            var row = new byte[source.Width];

            for (var y = 0; y < source.Height; y++)
            {
                source.CopyRow(y, row);

                for (var x = 0; x < source.Width; x++)
                {
                    // The output is Height wide, so a source row becomes an output column.
                    var outX = clockwise ? (source.Height - 1 - y) : y;
                    var outY = clockwise ? x : source.Width - 1 - x;
                    pixels[(outY * width) + outX] = row[x];
                }
            }

            return new GrayImage(pixels, width, height, 0);
        }
    }
}
