/*
 * Decodes Interleaved 2 of 5 barcodes by thresholding evenly spaced image rows into bar and space
 * run lengths, then matching start, digit-pair and stop patterns in both directions. Read uses up
 * to three thresholds: the global mean, Otsu and a sliding-window adaptive one. It feeds each
 * sampled row, plus a three-row median of that row on the global passes, through ReadScanline and
 * Scan into Decode and Classify. Each decoded string gets a vote in a shared dictionary and widens
 * a ScanBand of the rows and columns where it was seen. Strings with enough votes become
 * Medium-confidence reads, sorted by vote count.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// Reads Interleaved 2 of 5 symbols directly from horizontal scanlines.
    /// </summary>
    internal sealed class Interleaved2Of5Engine : IBarcodeEngine
    {
        /// <summary>
        /// This is the nominal pixel gap between sampled rows. The count it yields, Height / 8, is
        /// clamped to the range MinScanlines to MaxScanlines.
        /// </summary>
        private const int ScanlineSpacing = 8;
        /// <summary>
        /// Images shorter than 168 pixels still get 21 scanlines, so several scanlines can land on
        /// the same row, and each of them votes.
        /// </summary>
        private const int MinScanlines = 21;
        private const int MaxScanlines = 512;
        /// <summary>
        /// This is the width in pixels of the sliding mean used by the adaptive pass. A pixel must
        /// be more than LocalBias below that mean to count as ink.
        /// </summary>
        private const int LocalWindow = 41;
        private const int LocalBias = 10;
        /// <summary>
        /// This is the number of votes a decoded string needs before it is reported. Decoded
        /// strings are always even in length, so a 4- or 6-digit string needs ShortSymbolAgreement
        /// (five) votes instead.
        /// </summary>
        private const int RequiredAgreement = 2;
        private const int ShortSymbolDigits = 8;
        private const int ShortSymbolAgreement = 5;

        // Minimum ratio between the narrowest wide element and the widest narrow one.
        private const double MinWideRatio = 1.45;
        /// <summary>
        /// The space before a start pattern must be at least this many average narrow widths.
        /// Decode applies the same factor to the space after the stop.
        /// </summary>
        private const double MinQuietZone = 5.0;
        /// <summary>
        /// Digits come in pairs, so the smallest accepted symbol is a start, two pairs and a stop:
        /// 4 + 20 + 3 = 27 runs.
        /// </summary>
        private const int MinDigits = 4;

        public string Name => "barvision.i2of5";

        public Symbology Supported => Symbology.Interleaved2Of5 | Symbology.Itf14;

        public bool IsAvailable => true;

        public bool RequiresExclusiveAccess => false;

        public EngineCost Cost => EngineCost.Fast;

        public bool LocatesOwnBarcodes => false;

        /// <summary>
        /// Maps a two-bit wide-element mask to a digit. Entries left at 0xFF mark masks that no
        /// digit uses.
        /// </summary>
        private static readonly byte[] DigitByPattern = BuildDigitTable();

        private static byte[] BuildDigitTable()
        {
            // I2/5 codes each digit in five elements, two of which are wide. Indexing
            // by the two wide-position bits gives a 32-entry lookup.
            byte[] table = new byte[32];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = 0xFF;
            }

            // Each row lists the two wide positions, out of five, for the digit equal to its
            // index. For example, positions 2 and 3 give mask 4 + 8 = 12, so table[12] = 0.
            int[][] patterns =
            {
                new[] { 2, 3 },
                new[] { 0, 4 },
                new[] { 1, 4 },
                new[] { 0, 1 },
                new[] { 2, 4 },
                new[] { 0, 2 },
                new[] { 1, 2 },
                new[] { 3, 4 },
                new[] { 0, 3 },
                new[] { 1, 3 }
            };
            for (int digit = 0; digit < patterns.Length; digit++)
            {
                int mask = 0;
                foreach (int bit in patterns[digit])
                {
                    mask |= 1 << bit;
                }

                table[mask] = (byte)digit;
            }

            return table;
        }

        public IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context)
        {
            if (image == null)
            {
                throw new System.ArgumentNullException(nameof(image));
            }

            // votes counts how many row readings produced each string, and extents collects the
            // rows and columns those readings covered. Both are keyed by the exact digit string.
            var votes = new Dictionary<string, int>(System.StringComparer.Ordinal);
            var extents = new Dictionary<string, ScanBand>(System.StringComparer.Ordinal);
            // The row buffers are allocated once and reused for every scanline. The median step
            // writes its result back into row.
            var row = new byte[image.Width];
            var above = new byte[image.Width];
            var below = new byte[image.Width];
            var adaptive = new byte[image.Width];

            // Both global thresholds sample every fourth row of the whole frame.
            int meanIntensity = ScanlineMath.MeanIntensity(image);
            int otsuThreshold = ScanlineMath.OtsuThreshold(image);
            int scanlines = image.Height / ScanlineSpacing;
            if (scanlines < MinScanlines)
            {
                scanlines = MinScanlines;
            }
            else if (scanlines > MaxScanlines)
            {
                scanlines = MaxScanlines;
            }

            // Three passes: mean intensity, Otsu (skipped when it equals the mean),
            // and a local adaptive threshold.
            for (int pass = 0; pass < 3; pass++)
            {
                bool adaptivePass = pass == 2;
                int threshold = pass == 0 ? meanIntensity : otsuThreshold;
                if (pass == 1 && otsuThreshold == meanIntensity)
                {
                    continue;
                }

                for (int scanline = 0; scanline < scanlines; scanline++)
                {
                    context.ThrowIfCancelled();

                    // Spreads the scanlines from 2% to 98% of the height. For height 100 with 21
                    // scanlines, scanline 0 is row 2 and scanline 20 is row 98. Because scanlines
                    // is at least 21, the divisor is never zero.
                    int y = (int)(image.Height *
                        (0.02 + (0.96 * scanline / (scanlines - 1))));
                    // For positive heights y stays below Height, so this catches a zero-height
                    // image, where y is 0 and no row exists.
                    if (y < 0 || y >= image.Height)
                    {
                        continue;
                    }

                    image.CopyRow(y, row);
                    if (adaptivePass)
                    {
                        // The adaptive output is already 0 or 255, so a fixed threshold of 128
                        // splits ink from background. This pass gets no median step.
                        ScanlineMath.AdaptiveInto(row, image.Width, LocalWindow,
                            LocalBias, adaptive);
                        ReadScanline(votes, extents, adaptive, image.Width, 128, y);
                        continue;
                    }

                    // The raw row votes first. The median-filtered copy of the same row can then
                    // add a second vote for the same string.
                    ReadScanline(votes, extents, row, image.Width, threshold, y);
                    // A three-row median needs a row on each side.
                    if (y > 0 && y < image.Height - 1 && image.Height >= 12)
                    {
                        image.CopyRow(y - 1, above);
                        image.CopyRow(y + 1, below);
                        // Overwrites row with the median of rows y - 1, y and y + 1, which damps
                        // single-row specks that would split or merge runs.
                        ScanlineMath.MedianInto(above, row, below, image.Width, row);
                        ReadScanline(votes, extents, row, image.Width, threshold, y);
                    }
                }
            }

            // Vertical padding is twice the scanline step in pixels, and at least 2. For height
            // 800 with 100 scanlines, ceil(768 / 99) = 8, so each band grows by 16 rows in each
            // direction.
            int padding = 2 * Math.Max(1, (int)System.Math.Ceiling(image.Height * 0.96 / (scanlines - 1)));
            List<EngineRead> reads = null;
            foreach (KeyValuePair<string, int> vote in votes)
            {
                // A 4- or 6-digit string needs five votes; a string of 8 or more digits needs two.
                int needed = vote.Key.Length < ShortSymbolDigits
                    ? ShortSymbolAgreement : RequiredAgreement;
                if (vote.Value >= needed)
                {
                    BarcodeRegion region;
                    // Scan records a vote and a band together, so every counted string has a band;
                    // the whole-frame region is only a fallback.
                    if (extents.TryGetValue(vote.Key, out ScanBand band))
                    {
                        region = band.ToRegion(image.Width, image.Height, padding);
                    }
                    else
                    {
                        region = new BarcodeRegion(0, 0, image.Width, image.Height, 0);
                    }

                    (reads ?? (reads = new List<EngineRead>(2))).Add(new EngineRead(
                        vote.Key,
                        Symbology.Interleaved2Of5,
                        region,
                        ConfidenceLevel.Medium,
                        Name,
                        vote.Value,
                        false));
                }
            }

            if (reads == null)
            {
                return Array.Empty<EngineRead>();
            }

            // Places the most-corroborated strings first.
            reads.Sort((a, b) => b.Corroboration.CompareTo(a.Corroboration));
            return reads;
        }

        private static void ReadScanline(
            Dictionary<string, int> votes,
            Dictionary<string, ScanBand> extents,
            byte[] row,
            int width,
            int threshold,
            int y)
        {
            // Runs start and end with ink, so even indices are bars and odd indices are spaces.
            // Seventeen runs is the floor for one start (4), one digit pair (10) and one stop (3).
            List<int> runList = ScanlineMath.RunLengths(
                row, width, threshold, out int firstInkX);
            if (runList == null || runList.Count < 17)
            {
                return;
            }

            int[] elements = runList.ToArray();
            // The reversed pass reads a symbol whose start pattern sits at the right end. The run
            // count is odd, so the reversed array also begins with a bar. The in-place reverse
            // comes after the forward Scan has finished with the array.
            Scan(votes, extents, elements, false, firstInkX, y);
            System.Array.Reverse(elements);
            Scan(votes, extents, elements, true, firstInkX, y);
        }

        private static void Scan(
            Dictionary<string, int> votes,
            Dictionary<string, ScanBand> extents,
            int[] elements,
            bool reversed,
            int firstInkX,
            int y)
        {
            int width = -1;
            // Candidates begin only at even indices, that is, on bars, matching the
            // bar-space-bar-space start pattern.
            for (int index = 0; index + 17 <= elements.Length; index += 2)
            {
                int end;
                string text = Decode(elements, index, out end);
                if (text == null)
                {
                    continue;
                }

                // start is the candidate's pixel offset from the first ink pixel. symbolWidth
                // spans from the start pattern through the stop bar, because end is exclusive.
                int start = 0;
                for (int n = 0; n < index; n++)
                {
                    start += elements[n];
                }

                int symbolWidth = 0;
                for (int n = index; n < end; n++)
                {
                    symbolWidth += elements[n];
                }

                int xStart;
                if (!reversed)
                {
                    xStart = firstInkX + start;
                }
                else
                {
                    // In the reversed array, offsets count from the right, so the total run width,
                    // computed once per call, mirrors them. For example, a total of 100 with start
                    // 10 and symbolWidth 50 gives xStart = firstInkX + 40.
                    if (width < 0)
                    {
                        width = start + symbolWidth;
                        for (int n = end; n < elements.Length; n++)
                        {
                            width += elements[n];
                        }
                    }

                    xStart = firstInkX + width - start - symbolWidth;
                }

                Tally(votes, text);
                if (!extents.TryGetValue(text, out ScanBand band))
                {
                    extents[text] = band = new ScanBand();
                }

                // Records the symbol's first and last pixel columns on this row.
                band.Add(y, xStart, xStart + symbolWidth - 1);
                // Together with the loop step this advances four runs. Following candidates
                // overlap the decoded symbol and count only if they pass the quiet-zone and start
                // checks.
                index += 2;
            }
        }

        private static string Decode(int[] elements, int start, out int end)
        {
            // The start pattern is four narrow runs, and their mean becomes the unit against which
            // every later width is measured.
            end = 0;
            double narrow = 0;
            for (int i = 0; i < 4; i++)
            {
                narrow += elements[start + i];
            }

            narrow /= 4.0;
            if (narrow < 0.75)
            {
                return null;
            }

            // Each start run must lie within 0.6 to 1.55 narrow widths. With a mean of 2, runs of
            // 2 or 3 pixels pass and a 1-pixel run fails.
            for (int i = 0; i < 4; i++)
            {
                double ratio = elements[start + i] / narrow;
                if (ratio < 0.6 || ratio > 1.55)
                {
                    return null;
                }
            }

            // start - 1 is a space. At start 0 the margin lies before the first ink pixel and is
            // not checked. With narrow 2, the space must be 10 pixels or wider.
            if (start > 0 && elements[start - 1] < narrow * MinQuietZone)
            {
                return null;
            }

            var text = new StringBuilder(16);
            int index = start + 4;
            while (true)
            {
                // The stop test runs before each pair. A symbol ends at the first stop that has a
                // quiet zone after it (five narrow widths of space, or the end of the runs) and at
                // least four digits so far. A stop-like triple that fails those tests is tried as
                // a digit pair instead.
                if (index + 3 <= elements.Length && IsStop(elements, index, narrow))
                {
                    int stop = index + 3;
                    if ((stop >= elements.Length || elements[stop] >= narrow * 5.0) &&
                        text.Length >= MinDigits && text.Length % 2 == 0)
                    {
                        end = stop;
                        return text.ToString();
                    }
                }

                // A pair needs ten runs: five bars for the first digit, interleaved with five
                // spaces for the second.
                if (index + 10 > elements.Length)
                {
                    return null;
                }

                // Offset 0 takes the bars at index, index + 2, through index + 8; offset 1 takes
                // the spaces between them.
                int odd = Classify(elements, index, 0, narrow);
                int even = Classify(elements, index, 1, narrow);
                if (odd < 0 || even < 0)
                {
                    return null;
                }

                byte oddDigit = DigitByPattern[odd];
                byte evenDigit = DigitByPattern[even];
                if (oddDigit == 0xFF || evenDigit == 0xFF)
                {
                    return null;
                }

                // The digit from the bars is written before the digit from the spaces.
                text.Append((char)('0' + oddDigit));
                text.Append((char)('0' + evenDigit));
                index += 10;
                // Strings longer than 80 digits are rejected outright.
                if (text.Length > 80)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a 2-of-5 wide/narrow mask, or -1 unless the symbol has exactly
        /// two elements materially wider than the three narrow elements.
        /// </summary>
        private static int Classify(int[] elements, int index, int offset, double narrow)
        {
            // Tracks the indices of the two largest of the five widths. Comparisons are strict, so
            // when widths are equal the earlier index ranks higher.
            int widestIndex = -1;
            int secondIndex = -1;
            for (int i = 0; i < 5; i++)
            {
                int value = elements[index + offset + i * 2];
                if (widestIndex < 0 || value > elements[index + offset + widestIndex * 2])
                {
                    secondIndex = widestIndex;
                    widestIndex = i;
                }
                else if (secondIndex < 0 || value > elements[index + offset + secondIndex * 2])
                {
                    secondIndex = i;
                }
            }

            int lowestWide = Math.Min(
                elements[index + offset + widestIndex * 2],
                elements[index + offset + secondIndex * 2]);
            int highestNarrow = 0;
            for (int i = 0; i < 5; i++)
            {
                if (i == widestIndex || i == secondIndex)
                {
                    continue;
                }

                int value = elements[index + offset + i * 2];
                if (value > highestNarrow)
                {
                    highestNarrow = value;
                }
            }

            // The wide pair must be at least 1.45 times the widest narrow element. The narrow
            // elements may be at most 1.8 narrow widths, and the wide ones must be at least 1.3.
            // Example with narrow 2 and widths 2, 5, 2, 6, 2: widest is 3 and second is 1; 5 >=
            // 2.9, 2 <= 3.6 and 5 >= 2.6 all hold, so the mask is 8 | 2 = 10.
            if (highestNarrow <= 0 ||
                lowestWide < highestNarrow * MinWideRatio ||
                highestNarrow > narrow * 1.8 || lowestWide < narrow * 1.3)
            {
                return -1;
            }

            return (1 << widestIndex) | (1 << secondIndex);
        }

        private static bool IsStop(int[] elements, int index, double narrow)
        {
            // A stop is a wide bar of 1.45 to 3.6 narrow widths, followed by a narrow space and
            // then a narrow bar.
            double bar = elements[index] / narrow;
            double space = elements[index + 1] / narrow;
            double final = elements[index + 2] / narrow;
            return bar >= MinWideRatio && bar <= 3.6 &&
                space >= 0.6 && space <= 1.55 &&
                final >= 0.6 && final <= 1.55;
        }

        private static void Tally(Dictionary<string, int> votes, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // A missing key leaves agreement at 0, so the first sighting stores 1.
            votes.TryGetValue(text, out int agreement);
            votes[text] = agreement + 1;
        }
    }

    /// <summary>
    /// Keeps a running bounding box of every row and column span where one string was decoded. The
    /// extremes start inverted so that the first Add sets all four.
    /// </summary>
    internal sealed class ScanBand
    {
        private int _minY = int.MaxValue;
        private int _maxY = int.MinValue;
        private int _minX = int.MaxValue;
        private int _maxX = int.MinValue;

        internal void Add(int y, int xStart, int xEnd)
        {
            AddRow(y);
            // An empty span, where xStart is greater than xEnd, still widens the vertical band.
            if (xStart <= xEnd)
            {
                if (xStart < _minX) _minX = xStart;
                if (xEnd > _maxX) _maxX = xEnd;
            }
        }

        /// <summary>Records a row without horizontal data.</summary>
        internal void AddRow(int y)
        {
            if (y < _minY) _minY = y;
            if (y > _maxY) _maxY = y;
        }

        internal BarcodeRegion ToRegion(int imageWidth, int imageHeight, int verticalPad)
        {
            if (_maxY < _minY)
            {
                // No row held the symbol — fall back to whole frame rather than
                // emitting a wrong bound.
                return new BarcodeRegion(0, 0, imageWidth, imageHeight, 0);
            }

            // Padding applies only vertically and is clamped to the frame. For example, rows 40 to
            // 120 with pad 16 in a 200-row image give top 24, bottom 136 and height 113. Columns
            // are clamped but not padded.
            int top = System.Math.Max(0, _minY - verticalPad);
            int bottom = System.Math.Min(imageHeight - 1, _maxY + verticalPad);

            int left, right;
            if (_maxX >= _minX)
            {
                left = System.Math.Max(0, _minX);
                right = System.Math.Min(imageWidth - 1, _maxX);
            }
            else
            {
                // Rows were recorded without horizontal extent: keep the vertical
                // band and span the whole width.
                left = 0;
                right = imageWidth - 1;
            }

            return new BarcodeRegion(left, top, right - left + 1, bottom - top + 1, 0);
        }
    }
    /// <summary>
    /// Shared one-dimensional scanline primitives for classical barcode engines.
    /// </summary>
    internal static class ScanlineMath
    {
        /// <summary>
        /// Converts a row into ordered bar/space run lengths bounded by ink.
        /// </summary>
        internal static List<int> RunLengths(byte[] row, int width, int threshold)
        {
            // Runs the same scan and discards the first ink column.
            return RunLengths(row, width, threshold, out _);
        }

        /// <summary>
        /// Converts a row into ordered bar/space run lengths bounded by ink, also
        /// returning the x-coordinate of the first ink pixel.
        /// </summary>
        internal static List<int> RunLengths(byte[] row, int width, int threshold,
            out int firstInkX)
        {
            // A pixel counts as ink when it is strictly below threshold. A row with no ink, or
            // with a single ink pixel, returns null and leaves firstInkX at 0.
            firstInkX = 0;
            int first = -1;
            int last = -1;
            for (int x = 0; x < width; x++)
            {
                if (row[x] >= threshold)
                {
                    continue;
                }

                if (first < 0) first = x;
                last = x;
            }

            if (first < 0 || last <= first)
            {
                return null;
            }

            // Runs alternate, starting with ink at first and ending at the last ink pixel, so the
            // count is always odd. For example, pixels 255, 0, 0, 255, 0 at threshold 128 give
            // first 1, last 4 and runs [2, 1, 1].
            firstInkX = first;
            var runs = new List<int>(64);
            bool ink = true;
            int start = first;
            for (int x = first; x <= last; x++)
            {
                bool current = row[x] < threshold;
                if (current == ink)
                {
                    continue;
                }

                runs.Add(x - start);
                start = x;
                ink = current;
            }

            // Closes the final ink run, which includes the pixel at last.
            runs.Add(last + 1 - start);
            return runs;
        }

        /// <summary>
        /// Classifies each run width as narrow ('N') or wide ('W'), or returns null
        /// when the widths do not form a plausible two-width linear code.
        /// </summary>
        internal static string QuantizeTwoWidth(List<int> runs, double wideRatioFloor)
        {
            int count = runs.Count;
            // Returns null for fewer than four runs, any zero width, or a widest-to-narrowest
            // ratio below wideRatioFloor.
            if (count < 4)
            {
                return null;
            }

            int minimum = int.MaxValue;
            int maximum = 0;
            for (int i = 0; i < count; i++)
            {
                int value = runs[i];
                if (value < minimum) minimum = value;
                if (value > maximum) maximum = value;
            }

            if (minimum <= 0 || (double)maximum / minimum < wideRatioFloor)
            {
                return null;
            }

            // Two-means on run widths: narrow runs cluster low, wide cluster high.
            double low = minimum;
            double high = maximum;
            // The centres start at the extremes and move to their clusters' means, for up to 12
            // rounds or until both stop changing. An empty cluster yields null. With floor 2, runs
            // 2, 2, 5, 2, 6 settle at 2 and 5.5 and give NNWNW.
            for (int iteration = 0; iteration < 12; iteration++)
            {
                double lowSum = 0;
                double highSum = 0;
                int lowCount = 0;
                int highCount = 0;
                for (int i = 0; i < count; i++)
                {
                    double value = runs[i];
                    if (System.Math.Abs(value - low) <= System.Math.Abs(value - high))
                    {
                        lowSum += value;
                        lowCount++;
                    }
                    else
                    {
                        highSum += value;
                        highCount++;
                    }
                }

                if (lowCount == 0 || highCount == 0)
                {
                    return null;
                }

                double newLow = lowSum / lowCount;
                double newHigh = highSum / highCount;
                if (newLow == low && newHigh == high)
                {
                    break;
                }

                low = newLow;
                high = newHigh;
            }

            double narrow = System.Math.Min(low, high);
            double wide = System.Math.Max(low, high);
            var bits = new char[count];
            for (int i = 0; i < count; i++)
            {
                // Each run goes to the nearer cluster centre; ties count as narrow.
                double value = runs[i];
                bool wideRun = System.Math.Abs(value - narrow) > System.Math.Abs(value - wide);
                bits[i] = wideRun ? 'W' : 'N';
            }

            return new string(bits);
        }

        /// <summary>
        /// Median of three rows.
        /// </summary>
        internal static void MedianInto(byte[] a, byte[] b, byte[] c, int width,
            byte[] destination)
        {
            for (int x = 0; x < width; x++)
            {
                byte va = a[x];
                byte vb = b[x];
                byte vc = c[x];
                byte maximum = va > vb ? (va > vc ? va : vc) : (vb > vc ? vb : vc);
                byte minimum = va < vb ? (va < vc ? va : vc) : (vb < vc ? vb : vc);
                // The sum minus the largest and smallest value leaves the middle one. Each index
                // is read before it is written, so destination may be one of the inputs, as it is
                // in Read.
                destination[x] = (byte)(va + vb + vc - maximum - minimum);
            }
        }

        /// <summary>Binary adaptive threshold using a sliding-window mean.</summary>
        internal static void AdaptiveInto(byte[] row, int width, int window, int bias,
            byte[] destination)
        {
            if (width <= 0)
            {
                return;
            }

            // Windows smaller than 3 are raised to 3. The window is centred, so a window of 41
            // gives half 20.
            if (window < 3)
            {
                window = 3;
            }

            int half = window / 2;
            long sum = 0;
            int count = 0;
            // Preloads the window for x = 0, which covers columns 0 to half, clipped at the end of
            // the row.
            int right = System.Math.Min(width - 1, half);
            for (int x = 0; x <= right; x++)
            {
                sum += row[x];
                count++;
            }

            for (int x = 0; x < width; x++)
            {
                // The mean covers columns x - half to x + half, clipped to the row. A pixel more
                // than bias below that mean becomes 0 (ink); anything else becomes 255.
                int local = (int)(sum / System.Math.Max(1, count));
                destination[x] = row[x] < local - bias ? (byte)0 : (byte)255;

                // Slides the window: after x is written, it gains x + half + 1 and loses x - half.
                // With half 20, x = 20 uses columns 0 to 40 and x = 21 uses 1 to 41.
                int add = x + half + 1;
                int remove = x - half;
                if (add < width)
                {
                    sum += row[add];
                    count++;
                }

                if (remove >= 0)
                {
                    sum -= row[remove];
                    count--;
                }
            }
        }


        /// <summary>Mean image intensity used as one high-gain threshold candidate.</summary>
        internal static int MeanIntensity(GrayImage image)
        {
            long total = 0;
            long samples = 0;
            var row = new byte[image.Width];
            // Sums every fourth row; a zero-height image falls back to 128.
            for (int y = 0; y < image.Height; y += 4)
            {
                image.CopyRow(y, row);
                for (int x = 0; x < image.Width; x++)
                {
                    total += row[x];
                }
                samples += image.Width;
            }

            return samples == 0 ? 128 : (int)(total / samples);
        }

        /// <summary>
        /// Otsu threshold over every fourth row of the frame: the level that
        /// maximises the between-class variance.
        /// </summary>
        internal static int OtsuThreshold(GrayImage image)
        {
            int[] histogram = new int[256];
            var row = new byte[image.Width];
            // The histogram samples every fourth row, as MeanIntensity does.
            for (int y = 0; y < image.Height; y += 4)
            {
                image.CopyRow(y, row);
                for (int x = 0; x < image.Width; x++)
                {
                    histogram[row[x]]++;
                }
            }

            long total = 0;
            long totalMean = 0;
            for (int level = 0; level < 256; level++)
            {
                total += histogram[level];
                totalMean += (long)level * histogram[level];
            }

            if (total == 0)
            {
                return 128;
            }

            // Levels up to and including threshold form the lower class. The score, weight_low *
            // weight_high * (mean_low - mean_high)^2, is the between-class variance times total
            // squared, so it has the same maximiser. The strict comparison keeps the lowest level
            // among ties.
            long backWeight = 0;
            long backMean = 0;
            double best = -1;
            int threshold = 128;
            for (int level = 0; level < 256; level++)
            {
                backWeight += histogram[level];
                // Skipping empty leading levels loses nothing from backMean, because their
                // histogram count is zero.
                if (backWeight == 0)
                {
                    continue;
                }

                long foreWeight = total - backWeight;
                // Once every sample is in the lower class no split remains, so the scan stops.
                if (foreWeight == 0)
                {
                    break;
                }

                backMean += (long)level * histogram[level];
                double a = (double)backMean / backWeight;
                double b = (double)(totalMean - backMean) / foreWeight;
                double between = (double)backWeight * foreWeight * (a - b) * (a - b);
                if (between > best)
                {
                    best = between;
                    threshold = level;
                }
            }

            return threshold;
        }
    }
}
