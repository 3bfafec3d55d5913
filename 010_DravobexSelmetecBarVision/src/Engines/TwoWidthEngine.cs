/*
 * Decodes linear symbols made of narrow and wide runs by classifying run lengths along horizontal
 * rows and matching them against per-symbology patterns. Read thresholds 21 sampled rows, first at
 * the page mean and then, if it differs, at the Otsu value. Each row is read as sampled and again
 * as a three-row median, and both readings go to ReadScanline. ReadScanline tries each enabled
 * TwoWidthSpec in both directions. Every successful parse adds a vote under a key made of the spec
 * index and the value, and widens that key's ScanBand. Afterwards Read returns the single
 * most-voted value, if it reached RequiredAgreement votes, with a region taken from its band.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// Two-width linear barcodes (Industrial 2 of 5, MSI and Code 11), decoded from the run
    /// lengths along horizontal scanlines.
    ///
    /// <para>A value is reported only when at least two scanlines read it. Each scanline is
    /// read twice: once as sampled, and once as the median of itself and its two neighbours.</para>
    /// </summary>
    internal sealed class TwoWidthEngine : IBarcodeEngine
    {
        /// <summary>
        /// Rows are spread evenly from 15% to 85% of the image height.
        /// </summary>
        private const int ScanlineCount = 21;
        // A value must be read on at least this many scanlines before it is reported.
        private const int RequiredAgreement = 2;

        /// <summary>
        /// Each entry's array index is written as one digit into the vote keys and read back in
        /// Read. The table therefore works only while it holds at most ten entries.
        /// </summary>
        private static readonly TwoWidthSpec[] Specs =
        {
            new TwoWidthSpec(Symbology.Msi,
                start: new[] { 2, 1 }, stop: new[] { 1, 2, 1 },
                separator: Array.Empty<int>(),
                characters: new Dictionary<char, int[]>
                {
                    ['0'] = new[] { 1, 2, 1, 2, 1, 2, 1, 2 },
                    ['1'] = new[] { 1, 2, 1, 2, 1, 2, 2, 1 },
                    ['2'] = new[] { 1, 2, 1, 2, 2, 1, 1, 2 },
                    ['3'] = new[] { 1, 2, 1, 2, 2, 1, 2, 1 },
                    ['4'] = new[] { 1, 2, 2, 1, 1, 2, 1, 2 },
                    ['5'] = new[] { 1, 2, 2, 1, 1, 2, 2, 1 },
                    ['6'] = new[] { 1, 2, 2, 1, 2, 1, 1, 2 },
                    ['7'] = new[] { 1, 2, 2, 1, 2, 1, 2, 1 },
                    ['8'] = new[] { 2, 1, 1, 2, 1, 2, 1, 2 },
                    ['9'] = new[] { 2, 1, 1, 2, 1, 2, 2, 1 },
                }),
            new TwoWidthSpec(Symbology.Code11,
                start: new[] { 1, 1, 3, 3, 1, 1 }, stop: new[] { 1, 1, 1, 3, 3, 1 },
                separator: new[] { 1 },
                characters: new Dictionary<char, int[]>
                {
                    ['0'] = new[] { 1, 1, 1, 1, 3 }, ['1'] = new[] { 3, 1, 1, 1, 3 },
                    ['2'] = new[] { 1, 3, 1, 1, 3 }, ['3'] = new[] { 3, 3, 1, 1, 1 },
                    ['4'] = new[] { 1, 1, 3, 1, 3 }, ['5'] = new[] { 3, 1, 3, 1, 1 },
                    ['6'] = new[] { 1, 3, 3, 1, 1 }, ['7'] = new[] { 1, 1, 1, 3, 3 },
                    ['8'] = new[] { 3, 1, 1, 3, 1 }, ['9'] = new[] { 3, 1, 1, 1, 1 },
                    ['-'] = new[] { 1, 1, 3, 1, 1 },
                }),
            new TwoWidthSpec(Symbology.Industrial2Of5,
                start: new[] { 3, 1, 3, 1, 1, 1 }, stop: new[] { 1, 3, 1, 1, 1, 3 },
                separator: new[] { 1 },
                characters: new Dictionary<char, int[]>
                {
                    ['0'] = new[] { 1, 1, 1, 1, 3, 1, 3, 1, 1 }, ['1'] = new[] { 3, 1, 1, 1, 1, 1, 1, 1, 3 },
                    ['2'] = new[] { 1, 1, 3, 1, 1, 1, 1, 1, 3 }, ['3'] = new[] { 3, 1, 3, 1, 1, 1, 1, 1, 1 },
                    ['4'] = new[] { 1, 1, 1, 1, 3, 1, 1, 1, 3 }, ['5'] = new[] { 3, 1, 1, 1, 3, 1, 1, 1, 1 },
                    ['6'] = new[] { 1, 1, 3, 1, 3, 1, 1, 1, 1 }, ['7'] = new[] { 1, 1, 1, 1, 1, 1, 3, 1, 3 },
                    ['8'] = new[] { 3, 1, 1, 1, 1, 1, 3, 1, 1 }, ['9'] = new[] { 1, 1, 3, 1, 1, 1, 3, 1, 1 },
                }),
        };

        /// <summary>
        /// Classes are tried forward and reversed, so runs that appear in reverse order along the
        /// row can still parse.
        /// </summary>
        private static readonly bool[] Directions = { false, true };

        public string Name => "barvision.twowidth";

        /// <summary>
        /// These are exactly the three symbologies with entries in Specs; ReadScanline narrows them
        /// further by the requested options.
        /// </summary>
        public Symbology Supported =>
            Symbology.Industrial2Of5 | Symbology.Msi | Symbology.Code11;

        public bool IsAvailable => true;

        public bool RequiresExclusiveAccess => false;

        public EngineCost Cost => EngineCost.Fast;

        public bool LocatesOwnBarcodes => false;

        public IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context)
        {
            // Only the image is checked here; context is used later without a null check.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            // Both dictionaries are shared by every ReadScanline call for this image and exist
            // only for this call, so votes never carry over between pages.
            var votes = new Dictionary<string, int>(StringComparer.Ordinal);
            var extents = new Dictionary<string, ScanBand>(StringComparer.Ordinal);
            // The three row buffers are reused for every sample row, and row also receives the
            // median output.
            var row = new byte[image.Width];
            var above = new byte[image.Width];
            var below = new byte[image.Width];

            // Two thresholds: the page mean and the Otsu value. The second pass is skipped
            // when both are the same.
            int meanThreshold = ScanlineMath.MeanIntensity(image);
            // Both thresholds are computed once for the whole page before any row is read.
            int otsu = ScanlineMath.OtsuThreshold(image);
            for (int pass = 0; pass < 2; pass++)
            {
                int threshold = pass == 0 ? meanThreshold : otsu;
                // Only equality skips the second pass. An Otsu value that differs by 1 still
                // triggers a full second pass.
                if (pass == 1 && otsu == meanThreshold)
                    break;

                for (int i = 0; i < ScanlineCount; i++)
                {
                    // Cancellation is checked once per sample row, before either reading of that
                    // row.
                    context.ThrowIfCancelled();
                    // For a 200-row image, i = 10 gives 200 × 0.5, which is row 100. The 21 rows
                    // run from about row 30 to about row 170.
                    int y = (int)(image.Height * (0.15 + (0.7 * i / (ScanlineCount - 1))));
                    // Guards against a computed row falling outside the image, for example a
                    // zero-height image.
                    if (y < 0 || y >= image.Height)
                        continue;

                    image.CopyRow(y, row);
                    ReadScanline(votes, extents, row, image.Width, threshold, y, context);

                    // The sample row is read again as the pixel-wise median of itself and the rows
                    // either side, so a hairline broken on one row is still seen.
                    if (y > 0 && y < image.Height - 1 && image.Height >= 12)
                    {
                        // The median needs a row above and a row below, and an image of at least
                        // 12 rows. The raw reading has already finished, so overwriting row next
                        // loses nothing.
                        image.CopyRow(y - 1, above);
                        image.CopyRow(y + 1, below);
                        ScanlineMath.MedianInto(above, row, below, image.Width, row);
                        ReadScanline(votes, extents, row, image.Width, threshold, y, context);
                    }
                }
            }

            // Picks the key with the most votes across both passes, raw and median readings, and
            // both directions.
            string best = null;
            int bestCount = 0;
            foreach (KeyValuePair<string, int> pair in votes)
            {
                // The comparison is strict, so a tie keeps whichever key the enumeration reached
                // first.
                if (pair.Value > bestCount)
                {
                    best = pair.Key;
                    bestCount = pair.Value;
                }
            }
            // No winner, or fewer than two votes, yields an empty array rather than null.
            if (best == null || bestCount < RequiredAgreement)
                return Array.Empty<EngineRead>();

            // Keys look like "1:123-4", so the digit before the colon selects Specs[1], which is
            // Code11, and the value is "123-4".
            int separator = best.IndexOf(':');
            // The band is widened by twice the spacing between scanlines.
            Symbology symbology = Specs[best[0] - '0'].Symbology;
            string value = best.Substring(separator + 1);
            // The row spacing is 0.7 × Height / 20, rounded up and at least 1. For a 20-row image
            // that is 1, so the allowance is 2.
            int allowance = 2 * Math.Max(1, (int)Math.Ceiling(image.Height * 0.7 / (ScanlineCount - 1)));
            // Falls back to the whole image when the winning key has no band.
            BarcodeRegion region = extents.TryGetValue(best, out ScanBand band)
                ? band.ToRegion(image.Width, image.Height, allowance)
                : new BarcodeRegion(0, 0, image.Width, image.Height);
            // At most one read is returned, always at Medium confidence, with the vote count
            // passed alongside.
            return new[] { new EngineRead(value, symbology, region, ConfidenceLevel.Medium, Name, bestCount) };
        }

        private static void ReadScanline(
            Dictionary<string, int> votes, Dictionary<string, ScanBand> extents, byte[] row, int width,
            int threshold, int y, EngineContext context)
        {
            // firstStart is the column where the first run begins. Rows with fewer than eight runs
            // cannot hold a start, a character and a stop, and are ignored.
            List<int> runs = ScanlineMath.RunLengths(row, width, threshold, out int firstStart);
            if (runs == null || runs.Count < 8)
                return;

            // A row whose runs cannot be split into two width classes gives no votes.
            string classes = ScanlineMath.QuantizeTwoWidth(runs, 1.6);
            if (classes == null)
                return;

            // The value -1 means the extent has not been computed; it is computed at most once per
            // row, and only if some spec parses.
            int lineExtent = -1;

            for (int i = 0; i < Specs.Length; i++)
            {
                // Specs whose symbology is not requested are skipped. If none of the three is
                // requested, the row gives no votes.
                if ((Specs[i].Symbology & context.Options.Symbologies) == 0)
                    continue;

                foreach (bool reversed in Directions)
                {
                    // Parse expects a string of one letter per run, built the same way as the
                    // patterns from Encode.
                    string c = reversed ? Reverse(classes) : classes;
                    string value = Specs[i].Parse(c);
                    if (value == null)
                        continue;

                    // The spec index goes into the key, so equal values from two symbologies are
                    // counted separately.
                    string key = string.Concat(((char)('0' + i)).ToString(), ":", value);
                    // TryGetValue leaves count at 0 for a new key, so the first vote stores 1.
                    votes.TryGetValue(key, out int count);
                    votes[key] = count + 1;

                    // The first run's start plus the total of all runs covers the whole line read.
                    if (lineExtent < 0)
                    {
                        int extent = 0;
                        for (int r = 0; r < runs.Count; r++)
                            extent += runs[r];
                        // Gives the last column covered. With firstStart 10 and runs totalling
                        // 200, lineExtent is 209.
                        lineExtent = firstStart + extent - 1;
                    }
                    // A band is created on a key's first vote and then widened by every later read
                    // of that key.
                    if (!extents.TryGetValue(key, out ScanBand band))
                        extents[key] = band = new ScanBand();
                    band.Add(y, firstStart, lineExtent);
                }
            }
        }

        /// <summary>
        /// Reverses the class string so the same spec can match runs read in the opposite
        /// direction.
        /// </summary>
        private static string Reverse(string value)
        {
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// One symbology of the two-width family: its start, stop and separator patterns and its
        /// character table, with every run classed as narrow or wide.
        /// </summary>
        private sealed class TwoWidthSpec
        {
            /// <summary>
            /// Each field holds N/W letter strings produced by Encode, one letter per run.
            /// </summary>
            private readonly string _start, _stop, _separator;
            // A stop with an even number of runs ends on a space, which may merge with the quiet zone.
            private readonly bool _stopEndsOnSpace;
            /// <summary>
            /// The Code11 stop {1,1,1,3,3,1} has six runs and encodes as "NNNWWN", so this field is
            /// "NNNWW".
            /// </summary>
            private readonly string _stopWithoutTrailingSpace;
            /// <summary>
            /// Maps each character's N/W pattern back to its character. A duplicate pattern would
            /// overwrite the earlier entry.
            /// </summary>
            private readonly Dictionary<string, char> _byPattern;
            /// <summary>
            /// Every pattern in a table is expected to have this one length; Parse slices the body
            /// in steps of it.
            /// </summary>
            private readonly int _characterLength;

            internal TwoWidthSpec(
                Symbology symbology, int[] start, int[] stop, int[] separator,
                Dictionary<char, int[]> characters)
            {
                Symbology = symbology;
                _start = Encode(start);
                _stop = Encode(stop);
                _stopEndsOnSpace = stop.Length % 2 == 0;
                // Only an even-length stop gets a shortened form; otherwise both fields hold the
                // same string.
                _stopWithoutTrailingSpace = _stopEndsOnSpace && _stop.Length > 1
                    ? _stop.Substring(0, _stop.Length - 1) : _stop;
                _separator = Encode(separator);
                _byPattern = new Dictionary<string, char>(StringComparer.Ordinal);
                foreach (KeyValuePair<char, int[]> pair in characters)
                {
                    string pattern = Encode(pair.Value);
                    _byPattern[pattern] = pair.Key;
                    // Overwritten on each entry, so this keeps the last pattern's length, which
                    // matches all the others in each shown table.
                    _characterLength = pattern.Length;
                }
            }

            internal Symbology Symbology { get; }

            internal string Parse(string classes)
            {
                // The start must match in full at the very beginning; no leading runs are skipped.
                if (!classes.StartsWith(_start, StringComparison.Ordinal))
                    return null;

                int stopLength;
                // The full stop is tried first, then the stop without its final space.
                if (classes.EndsWith(_stop, StringComparison.Ordinal))
                    stopLength = _stop.Length;
                else if (_stopEndsOnSpace
                    && classes.EndsWith(_stopWithoutTrailingSpace, StringComparison.Ordinal))
                    // The quiet zone merges with the stop's trailing space.
                    stopLength = _stopWithoutTrailingSpace.Length;
                else
                    return null;

                int position = _start.Length;
                // Body is what lies between the start and the matched stop; a body shorter than
                // one character is rejected.
                int body = classes.Length - _start.Length - stopLength;
                if (body < _characterLength)
                    return null;
                string content = classes.Substring(position, body);

                // The body must be a sequence of characters with the required separator between each.
                var builder = new System.Text.StringBuilder(content.Length / _characterLength);
                int p = 0;
                while (p < content.Length)
                {
                    // A leftover shorter than a character fails the whole parse.
                    if (p + _characterLength > content.Length)
                        return null;
                    string pattern = content.Substring(p, _characterLength);
                    if (!_byPattern.TryGetValue(pattern, out char value))
                        return null;
                    builder.Append(value);
                    p += _characterLength;

                    // A separator is required between characters but not after the last one. Four
                    // Code11 characters therefore need 4 × 5 + 3 = 23 classes.
                    if (_separator.Length > 0 && p < content.Length)
                    {
                        if (string.CompareOrdinal(content, p, _separator, 0, _separator.Length) != 0)
                            return null;
                        p += _separator.Length;
                    }
                }
                // Fewer than four decoded characters gives null, even when every pattern matched.
                return builder.Length >= 4 ? builder.ToString() : null;
            }

            private static string Encode(int[] widths)
            {
                // A null or empty array gives the empty string, as for the MSI separator, which
                // makes its separator check skip.
                if (widths == null || widths.Length == 0)
                    return string.Empty;
                var chars = new char[widths.Length];
                for (int i = 0; i < widths.Length; i++)
                    chars[i] = widths[i] <= 1 ? 'N' : 'W';
                return new string(chars);
            }
        }
    }
}
