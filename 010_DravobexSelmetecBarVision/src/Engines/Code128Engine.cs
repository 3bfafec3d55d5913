using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// Built-in Code 128 reader.
    ///
    /// Every symbol character is six elements (bar, space, bar, space, bar, space) eleven modules
    /// wide, each element one to four modules; the stop adds a seventh element, a two-module
    /// termination bar. Each character is scaled to its own eleven modules and matched on the
    /// distances between like edges (an element plus the next one), which ink spread and the
    /// choice of threshold leave unchanged, so a stretched or smudged page still reads. A symbol is kept
    /// only when its modulo-103 check character agrees, and a value only when two scanlines read it.
    /// </summary>
    internal sealed class Code128Engine : IBarcodeEngine
    {
        private const int ScanlineCount = 21;
        private const int RequiredAgreement = 2;

        /// <summary>
        /// Largest mean and largest single distance, in modules, between the edge-to-like-edge
        /// widths of a measured character and of its table pattern.
        /// </summary>
        private const double MaxMeanDeviation = 0.4;
        private const double MaxElementDeviation = 0.9;

        // The space before the start and after the stop must be at least this many modules wide.
        private const double MinQuietZone = 5.0;

        // Start A, B, C, then the stop (whose table entry holds its first six elements).
        private const int StartA = 103;
        private const int StartC = 105;
        private const int Stop = 106;
        private const int Shift = 98;
        private const int CodeC = 99;
        private const int CodeB = 100;
        private const int CodeA = 101;
        private const int Fnc1 = 102;

        /// <summary>
        /// Module widths of the six elements of each symbol character, indexed by its value.
        /// </summary>
        private static readonly int[][] Patterns = BuildPatterns(
            "212222 222122 222221 121223 121322 131222 122213 122312 132212 221213 " +
            "221312 231212 112232 122132 122231 113222 123122 123221 223211 221132 " +
            "221231 213212 223112 312131 311222 321122 321221 312212 322112 322211 " +
            "212123 212321 232121 111323 131123 131321 112313 132113 132311 211313 " +
            "231113 231311 112133 112331 132131 113123 113321 133121 313121 211331 " +
            "231131 213113 213311 213131 311123 311321 331121 312113 312311 332111 " +
            "314111 221411 431111 111224 111422 121124 121421 141122 141221 112214 " +
            "112412 122114 122411 142112 142211 241211 221114 413111 241112 134111 " +
            "111242 121142 121241 114212 124112 124211 411212 421112 421211 212141 " +
            "214121 412121 111143 111341 131141 114113 114311 411113 411311 113141 " +
            "114131 311141 411131 211412 211214 211232 233111");

        public string Name => "barvision.code128";

        public Symbology Supported => Symbology.Code128;

        public bool IsAvailable => true;

        public bool RequiresExclusiveAccess => false;

        public EngineCost Cost => EngineCost.Fast;

        public bool LocatesOwnBarcodes => false;

        private static int[][] BuildPatterns(string table)
        {
            string[] entries = table.Split(' ');
            var patterns = new int[entries.Length][];
            for (int value = 0; value < entries.Length; value++)
            {
                patterns[value] = new int[6];
                for (int i = 0; i < 6; i++)
                {
                    patterns[value][i] = entries[value][i] - '0';
                }
            }

            return patterns;
        }

        public IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            var votes = new Dictionary<string, int>(StringComparer.Ordinal);
            var extents = new Dictionary<string, ScanBand>(StringComparer.Ordinal);
            var row = new byte[image.Width];
            var above = new byte[image.Width];
            var below = new byte[image.Width];

            // The page mean and the Otsu value, as in the sibling engines; the second pass is
            // skipped when both are the same.
            int meanThreshold = ScanlineMath.MeanIntensity(image);
            int otsuThreshold = ScanlineMath.OtsuThreshold(image);
            for (int pass = 0; pass < 2; pass++)
            {
                int threshold = pass == 0 ? meanThreshold : otsuThreshold;
                if (pass == 1 && otsuThreshold == meanThreshold)
                {
                    break;
                }

                for (int i = 0; i < ScanlineCount; i++)
                {
                    context.ThrowIfCancelled();
                    int y = (int)(image.Height * (0.15 + (0.7 * i / (ScanlineCount - 1))));
                    if (y < 0 || y >= image.Height)
                    {
                        continue;
                    }

                    image.CopyRow(y, row);
                    ReadScanline(votes, extents, row, image.Width, threshold, y);

                    // The three-row median keeps noise confined to one row from breaking the bars.
                    if (y > 0 && y < image.Height - 1 && image.Height >= 12)
                    {
                        image.CopyRow(y - 1, above);
                        image.CopyRow(y + 1, below);
                        ScanlineMath.MedianInto(above, row, below, image.Width, row);
                        ReadScanline(votes, extents, row, image.Width, threshold, y);
                    }
                }
            }

            int padding = 2 * Math.Max(1, (int)Math.Ceiling(image.Height * 0.7 / (ScanlineCount - 1)));
            List<EngineRead> reads = null;
            foreach (KeyValuePair<string, int> vote in votes)
            {
                if (vote.Value < RequiredAgreement)
                {
                    continue;
                }

                BarcodeRegion region = extents.TryGetValue(vote.Key, out ScanBand band)
                    ? band.ToRegion(image.Width, image.Height, padding)
                    : new BarcodeRegion(0, 0, image.Width, image.Height, 0);
                (reads ?? (reads = new List<EngineRead>(2))).Add(new EngineRead(
                    vote.Key, Symbology.Code128, region, ConfidenceLevel.Medium, Name, vote.Value));
            }

            if (reads == null)
            {
                return Array.Empty<EngineRead>();
            }

            // Most-corroborated reads come first.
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
            List<int> runList = ScanlineMath.RunLengths(row, width, threshold, out int firstInkX);
            // 25 runs is the shortest symbol: start, one data character, check and the 7-run stop.
            if (runList == null || runList.Count < 25)
            {
                return;
            }

            int[] elements = runList.ToArray();
            Scan(votes, extents, elements, false, firstInkX, y);
            // Reading the reversed runs decodes a symbol printed upside down.
            Array.Reverse(elements);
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
            int total = 0;
            foreach (int element in elements)
            {
                total += element;
            }

            // Even indices are bars, and every symbol starts on a bar.
            for (int index = 0; index + 25 <= elements.Length; index += 2)
            {
                string text = Decode(elements, index, out int end);
                if (text == null)
                {
                    continue;
                }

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

                // A reversed row is mirrored back to left-to-right x.
                int xStart = reversed
                    ? firstInkX + total - start - symbolWidth
                    : firstInkX + start;

                votes.TryGetValue(text, out int count);
                votes[text] = count + 1;
                if (!extents.TryGetValue(text, out ScanBand band))
                {
                    extents[text] = band = new ScanBand();
                }

                band.Add(y, xStart, xStart + symbolWidth - 1);
                // The loop step lands on the first bar after the symbol's trailing space.
                index = end - 1;
            }
        }

        /// <summary>
        /// Decodes the symbol whose start character begins at <paramref name="start"/>, or returns
        /// null. <paramref name="end"/> is the index just past the termination bar.
        /// </summary>
        private static string Decode(int[] elements, int start, out int end)
        {
            end = 0;
            int startCode = Match(elements, start, out double module);
            if (startCode < StartA || startCode > StartC)
            {
                return null;
            }

            // A start at index 0 has the image edge, or the ink-free row start, as its quiet zone.
            if (start > 0 && elements[start - 1] < module * MinQuietZone)
            {
                return null;
            }

            var values = new List<int>(16) { startCode };
            int index = start + 6;
            while (true)
            {
                if (index + 6 > elements.Length)
                {
                    return null;
                }

                int value = Match(elements, index, out module);
                if (value < 0 || (value >= StartA && value < Stop))
                {
                    return null;
                }

                if (value == Stop)
                {
                    break;
                }

                values.Add(value);
                index += 6;
                // Longer candidates are rejected to bound runaway decoding.
                if (values.Count > 80)
                {
                    return null;
                }
            }

            // The stop's seventh element is a two-module termination bar, followed by quiet zone.
            int termination = index + 6;
            if (termination >= elements.Length)
            {
                return null;
            }

            double bar = elements[termination] / module;
            if (bar < 1.3 || bar > 3.0)
            {
                return null;
            }

            if (termination + 1 < elements.Length && elements[termination + 1] < module * MinQuietZone)
            {
                return null;
            }

            // Start, at least one data character and the check character.
            if (values.Count < 3)
            {
                return null;
            }

            // The check character is the start value plus each data value times its position,
            // modulo 103.
            int checksum = values[0];
            for (int i = 1; i < values.Count - 1; i++)
            {
                checksum += i * values[i];
            }

            if (checksum % 103 != values[values.Count - 1])
            {
                return null;
            }

            string text = ToText(values);
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            end = termination + 1;
            return text;
        }

        /// <summary>
        /// Interprets the data characters through code sets A, B and C, with code changes and
        /// the one-character shift. A leading FNC1 (the GS1 marker) is dropped and any later one
        /// becomes the GS separator; FNC2, FNC3 and FNC4 carry no text.
        /// </summary>
        private static string ToText(List<int> values)
        {
            var text = new StringBuilder(values.Count * 2);
            // 0 is code set A, 1 is B and 2 is C.
            int set = values[0] - StartA;
            bool shifted = false;
            for (int i = 1; i < values.Count - 1; i++)
            {
                int value = values[i];
                int current = shifted ? 1 - set : set;
                shifted = false;

                if (value == Fnc1)
                {
                    if (i > 1)
                    {
                        text.Append('\u001d');
                    }

                    continue;
                }

                if (current == 2)
                {
                    if (value < 100)
                    {
                        text.Append(value.ToString("00", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        set = value == CodeB ? 1 : 0;
                    }

                    continue;
                }

                if (value < 96)
                {
                    // Set A holds space to underscore and then the control characters; set B
                    // holds space to DEL.
                    text.Append(current == 0 && value >= 64 ? (char)(value - 64) : (char)(value + 32));
                }
                else if (value == Shift)
                {
                    shifted = true;
                }
                else if (value == CodeC)
                {
                    set = 2;
                }
                else if (value == CodeB && current == 0)
                {
                    set = 1;
                }
                else if (value == CodeA && current == 1)
                {
                    set = 0;
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// The value whose pattern lies nearest the six elements at <paramref name="index"/> once
        /// they are scaled to eleven modules, or -1 when none is near enough. The four sums of
        /// neighbouring elements are compared; they tell all 107 patterns apart.
        /// </summary>
        private static int Match(int[] elements, int index, out double module)
        {
            int width = 0;
            for (int i = 0; i < 6; i++)
            {
                width += elements[index + i];
            }

            module = width / 11.0;
            // Below one pixel per module the widths cannot be told apart.
            if (module < 1.0)
            {
                return -1;
            }

            int best = -1;
            double bestDeviation = double.MaxValue;
            for (int value = 0; value < Patterns.Length; value++)
            {
                double deviation = 0;
                bool near = true;
                for (int i = 0; i < 4; i++)
                {
                    double measured = (elements[index + i] + elements[index + i + 1]) / module;
                    double distance = Math.Abs(measured - Patterns[value][i] - Patterns[value][i + 1]);
                    if (distance > MaxElementDeviation)
                    {
                        near = false;
                        break;
                    }

                    deviation += distance;
                }

                if (near && deviation < bestDeviation)
                {
                    bestDeviation = deviation;
                    best = value;
                }
            }

            return bestDeviation / 4 <= MaxMeanDeviation ? best : -1;
        }
    }
}
