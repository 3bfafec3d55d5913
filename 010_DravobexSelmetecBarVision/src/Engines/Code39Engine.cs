namespace Dravobex.Selmetec.BarVision.Engines;

using System;
using System.Collections.Generic;

/// <summary>
/// Built-in Code 39 reader.
///
/// Code 39 characters are nine elements wide, three of them wide, and are
/// separated by a one-element inter-character gap. A complete symbol is
/// therefore one element short of a multiple of ten. This segmenter only
/// decodes run windows of that length.
///
/// Several scanlines are read, and a string must be seen on more than one of
/// them before it is accepted.
/// </summary>
internal sealed class Code39Engine : IBarcodeEngine
{
    /// <summary>
    /// Readings of the full run stream required before one barcode string is
    /// accepted.
    /// </summary>
    private const int RequiredAgreement = 2;

    /// <summary>
    /// Readings required for a string that was decoded only from a run stream
    /// trimmed at its start or end. Trimmed windows agree more easily on a
    /// wrong string, so more of them are needed.
    /// </summary>
    private const int RequiredAgreementTrimmed = 4;
    private const int ScanlineCount = 21;

    /// <summary>
    /// Prefix keying readings of a trimmed run stream, kept apart from
    /// identical strings read from the full stream.
    /// </summary>
    private const string TrimmedPrefix = "\u0001";

    /// <summary>
    /// Nine-element Code 39 patterns keyed by their elements — 'N' for a narrow
    /// element, 'W' for a wide one, alternating bar, space, bar, and so on with
    /// the first and last elements always bars. Three wide elements, six narrow.
    /// </summary>
    private static readonly Dictionary<string, char> Patterns =
        new(StringComparer.Ordinal)
        {
            { "NNNWWNWNN", '0' }, { "WNNWNNNNW", '1' }, { "NNWWNNNNW", '2' },
            { "WNWWNNNNN", '3' }, { "NNNWWNNNW", '4' }, { "WNNWWNNNN", '5' },
            { "NNWWWNNNN", '6' }, { "NNNWNNWNW", '7' }, { "WNNWNNWNN", '8' },
            { "NNWWNNWNN", '9' },
            { "WNNNNWNNW", 'A' }, { "NNWNNWNNW", 'B' }, { "WNWNNWNNN", 'C' },
            { "NNNNWWNNW", 'D' }, { "WNNNWWNNN", 'E' }, { "NNWNWWNNN", 'F' },
            { "NNNNNWWNW", 'G' }, { "WNNNNWWNN", 'H' }, { "NNWNNWWNN", 'I' },
            { "NNNNWWWNN", 'J' }, { "WNNNNNNWW", 'K' }, { "NNWNNNNWW", 'L' },
            { "WNWNNNNWN", 'M' }, { "NNNNWNNWW", 'N' }, { "WNNNWNNWN", 'O' },
            { "NNWNWNNWN", 'P' }, { "NNNNNNWWW", 'Q' }, { "WNNNNNWWN", 'R' },
            { "NNWNNNWWN", 'S' }, { "NNNNWNWWN", 'T' }, { "WWNNNNNNW", 'U' },
            { "NWWNNNNNW", 'V' }, { "WWWNNNNNN", 'W' }, { "NWNNWNNNW", 'X' },
            { "WWNNWNNNN", 'Y' }, { "NWWNWNNNN", 'Z' }, { "NWNNNNWNW", '-' },
            { "WWNNNNWNN", '.' }, { "NWWNNNWNN", ' ' }, { "NWNWNWNNN", '$' },
            { "NWNWNNNWN", '/' }, { "NWNNNWNWN", '+' }, { "NNNWNWNWN", '%' },
            { "NWNNWNWNN", '*' },
        };

    private readonly struct Span2<T>
    {
        public Span2(T a, T b)
        {
            _a = a;
            _b = b;
            _distinct = !Equals(a, b);
        }

        private readonly T _a;
        private readonly T _b;
        private readonly bool _distinct;

        public int Count => _distinct ? 2 : 1;

        public T this[int i] => i == 0 ? _a : _b;
    }

    public string Name => "barvision.code39";

    public Symbology Supported => Symbology.Code39;

    public bool IsAvailable => true;

    public bool RequiresExclusiveAccess => false;

    public EngineCost Cost => EngineCost.Fast;

    public bool LocatesOwnBarcodes => false;

    public IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context)
    {
        if (image == null) throw new ArgumentNullException(nameof(image));

        // A string is trusted only when several scanlines decoded to it; a
        // single scanline is evidence, not proof.
        var votes   = new Dictionary<string, int>(StringComparer.Ordinal);
        var extents = new Dictionary<string, ScanBand>(StringComparer.Ordinal);

        var row     = new byte[image.Width];
        var above   = new byte[image.Width];
        var below   = new byte[image.Width];

        int meanThreshold = MeanIntensity(image);
        int otsuThreshold = OtsuThreshold(image);

        // Two global thresholds are tried in turn. Neither is sufficient on its
        // own: Otsu assumes a bimodal histogram with roughly equal class weights,
        // while the mean is easily dragged by any non-barcode dark area. When
        // both thresholds are equal the image is scanned only once.
        var thresholds = new Span2<int>(meanThreshold, otsuThreshold);
        for (int t = 0; t < thresholds.Count; t++)
        {
            int threshold = thresholds[t];
            for (int i = 0; i < ScanlineCount; i++)
            {
                context.ThrowIfCancelled();

                // Spread across the full height but skip the very top and bottom.
                int y = (int)(image.Height * (0.15 + 0.70 * i / (ScanlineCount - 1)));
                if (y < 0 || y >= image.Height) continue;

                image.CopyRow(y, row);
                ReadScanline(votes, extents, row, image.Width, threshold, y);

                // Each scanline is also read against a three-row median of its
                // neighbours, so that noise confined to one row does not break
                // the bars on it.
                if (y > 0 && y < image.Height - 1 && image.Height >= 12)
                {
                    image.CopyRow(y - 1, above);
                    image.CopyRow(y + 1, below);
                    // The median overwrites the raw row in place; the raw row has already been
                    // read, so it is no longer needed.
                    MedianInto(above, row, below, image.Width, row);
                    ReadScanline(votes, extents, row, image.Width, threshold, y);
                }
            }
        }

        if (votes.Count == 0) return Array.Empty<EngineRead>();

        // A string is trusted at the agreement for its own kind. Readings of the
        // full run stream always outrank trimmed ones; within a kind the
        // most-agreed string wins, and on a tie the first one met stays.
        string? best       = null;
        string? bestKey    = null;
        int     bestScore  = 0;
        // Larger than any possible vote count: 2 thresholds × 21 scanlines × 2 rows × up to 16
        // windows × 2 directions stays well under 1000, so a full-stream reading always outranks a
        // trimmed one.
        const int UntrimmedBonus = 1000;
        // Keys are copied so the loop never iterates the live dictionary.
        foreach (string key in new List<string>(votes.Keys))
        {
            // Trimmed keys are the only ones that start with the prefix, since decoded strings are
            // built from the pattern table, which holds no control characters.
            bool trimmed = key.Length > 0 && key[0] == TrimmedPrefix[0];
            int required = trimmed ? RequiredAgreementTrimmed : RequiredAgreement;
            if (votes[key] < required) continue;

            // The trimmed marker is removed from the reported string, so it
            // never leaks into the read value.
            int score = trimmed ? votes[key] : votes[key] + UntrimmedBonus;
            if (score > bestScore)
            {
                best      = trimmed ? key.Substring(1) : key;
                bestKey   = key;
                bestScore = score;
            }
        }

        if (best is null) return Array.Empty<EngineRead>();

        // The bonus only orders full-stream readings above trimmed ones; it is stripped so the
        // reported corroboration is the plain vote count.
        bestScore = bestScore > UntrimmedBonus ? bestScore - UntrimmedBonus : bestScore;
        // Twice the scanline spacing, rounded up and never below 2. With a height of 1000 the
        // spacing is 700/20 = 35 rows, giving a half-height of 70.
        int geometricHalf = 2 * Math.Max(1, (int)Math.Ceiling(image.Height * 0.70 / (ScanlineCount - 1)));
        var region = extents.TryGetValue(bestKey!, out var band)
            ? band.ToRegion(image.Width, image.Height, geometricHalf)
            : new BarcodeRegion(0, 0, image.Width, image.Height, 0.0);

        return new[]
        {
            new EngineRead(best, Symbology.Code39, region,
                           ConfidenceLevel.Medium, Name, bestScore),
        };
    }

    /// <summary>
    /// Decodes one scanline and folds every qualifying reading into <paramref name="votes"/>.
    ///
    /// The row's run stream is read whole and also with up to three runs
    /// dropped from its start and from its end, so that a stray mark beside the
    /// symbol does not spoil the row. Each window is decoded in both reading
    /// directions.
    /// </summary>
    private static void ReadScanline(Dictionary<string, int> votes,
                                     Dictionary<string, ScanBand> extents,
                                     byte[] row, int width, int threshold, int y)
    {
        var runs = RunLengths(row, width, threshold, out int firstInkX);
        if (runs == null || runs.Count < 9) return;

        // Start trimming is capped so at least nine runs remain; end trimming is checked per
        // window instead.
        int maxOffset = Math.Min(3, runs.Count - 9);
        for (int offset = 0; offset <= maxOffset; offset++)
        {
            for (int offsetFromEnd = 0; offsetFromEnd <= 3; offsetFromEnd++)
            {
                int count = runs.Count - offset - offsetFromEnd;
                if (count < 9) continue;
                // Code 39 spans are nine runs per character plus a one-run gap between characters,
                // so a window must hold 10k-1 runs: 9, 19, 29 and so on. Other lengths cannot
                // frame whole characters and are skipped.
                if ((count + 1) % 10 != 0) continue;

                // The untrimmed window reuses the run list itself rather than copying it.
                var window = offset == 0 && offsetFromEnd == 0
                    ? runs
                    : runs.GetRange(offset, count);

                bool trimmed = offset != 0 || offsetFromEnd != 0;
                string? forward  = DecodeRuns(window, reversed: false);
                string? backward = DecodeRuns(window, reversed: true);
                if (forward == null && backward == null) continue;

                int xStart = firstInkX;
                // The window's left edge is the first ink pixel plus the widths of every run
                // dropped from the start.
                for (int i = 0; i < offset; i++) xStart += runs[i];
                // The window ends on the last pixel of its last run.
                int windowWidth = 0;
                for (int i = 0; i < count; i++) windowWidth += window[i];
                int xEnd = xStart + windowWidth - 1;
                // Both directions vote independently, and a null direction is ignored inside
                // Tally. A palindromic run stream can therefore vote twice on one window.
                Tally(votes, extents, forward,  trimmed, y, xStart, xEnd);
                Tally(votes, extents, backward, trimmed, y, xStart, xEnd);
            }
        }
    }

    /// <summary>
    /// Element-wise median of three rows, which is the standard cheap remedy for
    /// rows that are corrupted by block noise while their vertical neighbours are
    /// not; a plain average would smear the edge between bar and space instead.
    /// </summary>
    private static void MedianInto(byte[] a, byte[] b, byte[] c, int width, byte[] destination)
    {
        for (int i = 0; i < width; i++)
        {
            byte x = a[i], y = b[i], z = c[i];
            // Median of three without sorting.
            byte max = x > y ? (x > z ? x : z) : (y > z ? y : z);
            byte min = x < y ? (x < z ? x : z) : (y < z ? y : z);
            // Subtracting the max and min from the sum leaves the middle value. The sum is
            // computed in int, so 3×255 cannot overflow before the byte cast.
            destination[i] = (byte)(x + y + z - max - min);
        }
    }

    private static void Tally(Dictionary<string, int> votes,
                              Dictionary<string, ScanBand> extents,
                              string? text, bool trimmed, int y, int xStart, int xEnd)
    {
        if (text == null) return;
        string key = trimmed ? TrimmedPrefix + text : text;
        votes.TryGetValue(key, out int count);
        votes[key] = count + 1;

        // The band rides in a side table keyed like the votes.
        if (!extents.TryGetValue(key, out var band)) extents[key] = band = new ScanBand();
        band.Add(y, xStart, xEnd);
    }

    /// <summary>
    /// Decodes a sequence of element widths as nine-element Code 39 characters.
    /// </summary>
    /// <remarks>
    /// Returns the symbol's characters with the framing asterisks removed, or
    /// null when the run stream is not a complete, well-framed Code 39 symbol.
    /// </remarks>
    private static string? DecodeRuns(List<int> runs, bool reversed)
    {
        string? elements = Quantize(runs, reversed);
        if (elements == null) return null;

        // Rounds down to the largest 10k-1 length, dropping any trailing runs that cannot complete
        // a character. For example, 25 elements give 19 usable: two characters.
        int usable = ((elements.Length + 1) / 10) * 10 - 1;
        if (usable < 9) return null;

        var characters = new List<char>(usable / 10 + 1);
        // Each step skips the nine character elements and the single gap element. The gap's width
        // is never checked.
        for (int offset = 0; offset + 9 <= usable; offset += 10)
        {
            string pattern = elements.Substring(offset, 9);
            if (!Patterns.TryGetValue(pattern, out char c)) return null;
            characters.Add(c);
        }

        // With fewer than three characters there is no start, data and stop, and an unstarred read
        // would be too short anyway.
        if (characters.Count < 3) return null;

        string all = new string(characters.ToArray());
        if (all.Length >= 3 && all[0] == '*' && all[all.Length - 1] == '*')
        {
            // starred convention: interior is the data, which by construction
            // lacks '*'
            string interior = all.Substring(1, all.Length - 2);
            // Returns an empty string when the symbol is only two asterisks around nothing.
            // Because of the length check, that needs exactly three characters, and an interior
            // asterisk fails the read.
            return interior.IndexOf('*') < 0 ? interior : null;
        }

        // Unstarred symbols must be free of asterisks and at least six
        // characters long.
        if (all.IndexOf('*') >= 0 || all.Length < 6) return null;

        // Unstarred symbols containing a space are rejected.
        if (all.IndexOf(' ') >= 0) return null;

        int alphanumeric = 0;
        foreach (char c in all)
        {
            if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z')) alphanumeric++;
        }

        // At least three quarters of the characters must be letters or digits.
        return alphanumeric * 4 >= all.Length * 3 ? all : null;
    }

    /// <summary>
    /// Maps a run-length sequence onto an 'N'/'W' element string.
    /// </summary>
    /// <remarks>
    /// Narrow and wide runs form two clusters, so the ratio is estimated by
    /// iterating: seed a narrow and a wide reference, assign each run to the
    /// nearer one, recompute the two means, and stop once the assignment is
    /// stable. A mean per cluster is robust against the single badly-rasterised
    /// run that derails a global midpoint threshold.
    /// </remarks>
    private static string? Quantize(List<int> runs, bool reversed)
    {
        int n = runs.Count;
        if (n < 9) return null;

        int min = int.MaxValue, max = 0;
        for (int i = 0; i < n; i++)
        {
            if (runs[i] < min) min = runs[i];
            if (runs[i] > max) max = runs[i];
        }
        // Runs of one flat width, or with a max/min ratio below 1.6, cannot separate into narrow
        // and wide. Such rows are rejected before clustering.
        if (min <= 0 || (double)max / min < 1.6) return null;

        double narrowRef = min;
        double wideRef   = max;

        // At most 12 refinements. The loop stops early once both means are unchanged.
        for (int iteration = 0; iteration < 12; iteration++)
        {
            double narrowSum = 0, wideSum = 0;
            int narrowCount = 0, wideCount = 0;

            for (int i = 0; i < n; i++)
            {
                double r = runs[i];
                bool narrow = Math.Abs(r - narrowRef) <= Math.Abs(r - wideRef);
                if (narrow) { narrowSum += r; narrowCount++; }
                else        { wideSum   += r; wideCount++;   }
            }
            // All runs falling into one cluster means there is no narrow/wide contrast, so the row
            // cannot be decoded.
            if (narrowCount == 0 || wideCount == 0) return null;

            double newNarrow = narrowSum / narrowCount;
            double newWide   = wideSum   / wideCount;
            if (newNarrow == narrowRef && newWide == wideRef) break;
            narrowRef = newNarrow;
            wideRef   = newWide;
        }

        // The labels are assigned by size, not by which seed became which mean, so 'N' is always
        // the smaller cluster.
        double lo = Math.Min(narrowRef, wideRef);
        double hi = Math.Max(narrowRef, wideRef);
        var chars = new char[n];
        for (int i = 0; i < n; i++)
        {
            // A reversed read flips the element order only; run widths and their classification
            // are unchanged.
            int srcIndex = reversed ? n - 1 - i : i;
            double r = runs[srcIndex];
            chars[i] = Math.Abs(r - lo) <= Math.Abs(r - hi) ? 'N' : 'W';
        }
        return new string(chars);
    }

    /// <summary>
    /// Run lengths of alternating bars and spaces across ink columns only.
    /// </summary>
    /// <remarks>
    /// Leading and trailing quiet zones are excluded before run-length extraction:
    /// their whiteness carries no module information. The runs start at the
    /// first dark pixel in left-to-right order, which is returned in
    /// <paramref name="firstInkX"/>.
    /// </remarks>
    private static List<int>? RunLengths(byte[] row, int width, int threshold, out int firstInkX)
    {
        firstInkX = 0;
        int first = -1;
        int last  = -1;
        for (int x = 0; x < width; x++)
        {
            if (row[x] >= threshold) continue;
            if (first < 0) first = x;
            last = x;
        }
        // A row needs at least two ink columns; a single dark pixel gives no runs.
        if (first < 0 || last <= first) return null;
        firstInkX = first;

        var runs = new List<int>(64);
        bool inBar = true;   // the first ink column begins a bar
        int start = first;
        for (int x = first; x <= last; x++)
        {
            bool bar = row[x] < threshold;
            if (bar != inBar)
            {
                runs.Add(x - start);
                start = x;
                inBar = bar;
            }
        }
        // The last run always ends on the last ink pixel, so the stream begins and ends with a
        // bar.
        runs.Add(last + 1 - start);
        return runs;
    }

    private static int MeanIntensity(GrayImage image)
    {
        long sum = 0;
        long count = 0;
        var row = new byte[image.Width];
        // Every fourth row is sampled, matching the Otsu histogram grid. An empty image falls back
        // to 128.
        for (int y = 0; y < image.Height; y += 4)
        {
            image.CopyRow(y, row);
            for (int x = 0; x < image.Width; x++) sum += row[x];
            count += image.Width;
        }
        return count == 0 ? 128 : (int)(sum / count);
    }

    /// <summary>Otsu's threshold over a histogram sampled on a sparse row grid.</summary>
    private static int OtsuThreshold(GrayImage image)
    {
        var histogram = new int[256];
        var row = new byte[image.Width];
        for (int y = 0; y < image.Height; y += 4)
        {
            image.CopyRow(y, row);
            for (int x = 0; x < image.Width; x++) histogram[row[x]]++;
        }

        long total = 0, sumAll = 0;
        for (int i = 0; i < 256; i++)
        {
            total  += histogram[i];
            sumAll += (long)i * histogram[i];
        }
        if (total == 0) return 128;

        long sumBelow = 0, countBelow = 0;
        double best = -1.0;
        // Stays 128 when every sampled pixel has one value, because no threshold ever splits the
        // histogram.
        int bestThreshold = 128;
        for (int t = 0; t < 256; t++)
        {
            countBelow += histogram[t];
            // Thresholds below the darkest sampled value are skipped. The scan stops once no pixel
            // lies above t, since no split remains.
            if (countBelow == 0) continue;
            long countAbove = total - countBelow;
            if (countAbove == 0) break;

            sumBelow += (long)t * histogram[t];
            double meanBelow = (double)sumBelow / countBelow;
            double meanAbove = (double)(sumAll - sumBelow) / countAbove;
            // Between-class variance, scaled by total² and otherwise unnormalised; only the
            // comparison between thresholds matters.
            double between = (double)countBelow * countAbove * (meanBelow - meanAbove) * (meanBelow - meanAbove);
            if (between > best)
            {
                best = between;
                bestThreshold = t;
            }
        }
        return bestThreshold;
    }
}
