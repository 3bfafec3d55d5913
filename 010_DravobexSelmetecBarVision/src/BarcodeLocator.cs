using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Finds the regions of a decoded image that are likely to hold a
    /// barcode, so the decoder can search those instead of the whole page.
    ///
    /// This is a gradient-stripe detector for 1D barcodes. Every 1D barcode is
    /// a dense run of equal-contrast vertical stripes, so those zones show
    /// a characteristic burst of horizontal intensity change while page
    /// text shows far less. The image is divided into a grid of 8x8-pixel
    /// cells, each cell is scored by its mean absolute horizontal gradient
    /// minus its mean absolute vertical gradient (which cancels out the
    /// background noise common to both directions, leaving stripe energy),
    /// and connected zones of high-scoring cells become candidate regions.
    ///
    /// 2D codes score much closer to plain text, since they have no single
    /// stripe direction, so they are not reliably picked up this way.
    ///
    /// Only plain BarcodeRegion rectangles are produced.
    /// </summary>
    internal static class BarcodeLocator
    {
        // Cell edge length in pixels.
        private const int CellSize = 8;

        /// <summary>
        /// Scans <paramref name="image"/> for likely barcode zones, strongest first,
        /// at most <paramref name="maxRegions"/> of them. The whole image is always
        /// appended as the last candidate, so a caller that finds nothing in the
        /// located zones falls back to decoding the full frame.
        /// </summary>
        internal static List<BarcodeRegion> Locate(GrayImage image, int maxRegions = 8)
        {
            // Integer division drops any partial cell at the right and bottom edges; those pixels
            // are never scored.
            int cols = image.Width / CellSize;
            int rows = image.Height / CellSize;

            // Fewer than three columns could never pass the three-cells-wide minimum in
            // GrowRegions. For example, a 20x100 image gives 2 columns and takes this path.
            if (cols < 3 || rows < 2)
            {
                // Too small to grid meaningfully — just give back the whole
                // image as a single candidate, which a caller will treat
                // little differently than "don't localize at all".
                return new List<BarcodeRegion>
                       {
                           new BarcodeRegion(0, 0, image.Width, image.Height, 0d),
                       };
            }

            float[] score = BuildScoreMap(image, cols, rows);
            float threshold = ChooseThreshold(score, cols, rows);
            // Every component is at least three cells wide, so it always comes out at least 24
            // pixels wide before padding.
            List<ScoredRegion> regions = GrowRegions(score, cols, rows, threshold, image);
            // Merging runs before the sort and cap, so pieces of one label are counted as a single
            // region rather than filling several slots.
            regions = MergeAdjacent(regions, image);

            // Strongest first, so maxRegions caps the weakest leftovers rather than
            // arbitrary ones.
            regions.Sort((a, b) => b.Score.CompareTo(a.Score));

            // One extra slot for the full-frame entry that is always appended last.
            var result = new List<BarcodeRegion>(Math.Min(maxRegions, regions.Count) + 1);

            // A maxRegions of zero or less still returns just the full frame.
            for (int i = 0; i < regions.Count && result.Count < maxRegions; i++)
            {
                result.Add(regions[i].Region);
            }

            result.Add(new BarcodeRegion(0, 0, image.Width, image.Height, 0d)); // unconditional full-frame fallback.
            return result;
        }

        /// <summary>
        /// Reduces the image to a cols x rows grid of edge response. Horizontal
        /// adjacency (|p[x+1]-p[x]|) captures vertical stripes — a 1D barcode's
        /// dominant edge direction — while vertical adjacency (|p[y+1]-p[y]|)
        /// captures the background noise that stripe cells and blank cells share;
        /// subtracting the means leaves a stripe-specific score, clamped at zero so a
        /// uniformly noisy page (vertical >= horizontal everywhere) simply scores
        /// flat rather than negative.
        ///
        /// Each row of cells is accumulated in one scanline pass: two image rows
        /// are read at a time and the per-column edge responses are folded
        /// straight into that cell row's accumulators. The last image row has no
        /// row below it, so the walk stops one short of it.
        /// </summary>
        private static float[] BuildScoreMap(GrayImage image, int cols, int rows)
        {
            var score = new float[cols * rows];
            var current = new byte[image.Width];
            var next = new byte[image.Width];
            var horizontalSums = new double[cols];
            var verticalSums = new double[cols];
            var gapCounts = new int[cols];

            for (int row = 0; row < rows; row++)
            {
                int yStart = row * CellSize;
                // The cap at Height - 1 keeps y + 1 inside the image; in the bottom cell row this
                // leaves one fewer row of samples.
                int yEndExcl = Math.Min(yStart + CellSize, image.Height - 1);
                Array.Clear(horizontalSums, 0, cols);
                Array.Clear(verticalSums, 0, cols);
                Array.Clear(gapCounts, 0, cols);

                for (int y = yStart; y < yEndExcl; y++)
                {
                    image.CopyRow(y, current);
                    image.CopyRow(y + 1, next);

                    // Runs to Width - 1 because each sample reads x + 1; the last column
                    // contributes no gap.
                    for (int x = 0; x + 1 < image.Width; x++)
                    {
                        int c = x / CellSize;
                        // Pixels past the last whole cell (Width not a multiple of 8) are skipped
                        // instead of spilling out of the accumulators.
                        if (c >= cols)
                        {
                            break;
                        }

                        horizontalSums[c] += Math.Abs(current[x + 1] - current[x]);
                        verticalSums[c] += Math.Abs(next[x] - current[x]);
                        gapCounts[c]++;
                    }
                }

                for (int col = 0; col < cols; col++)
                {
                    // Leaves the cell at score 0 when it got no samples, avoiding a 0/0 mean.
                    if (gapCounts[col] == 0)
                    {
                        continue;
                    }

                    double horizontalMean = horizontalSums[col] / gapCounts[col];
                    double verticalMean = verticalSums[col] / gapCounts[col];
                    double diff = horizontalMean - verticalMean;
                    // For example, a horizontal mean of 40 and a vertical mean of 12 give 28; a
                    // vertical mean of 45 would give 0.
                    score[row * cols + col] = diff > 0 ? (float)diff : 0f;
                }
            }

            return score;
        }

        /// <summary>
        /// Picks a score threshold without assuming any absolute scale: whatever the page's
        /// score distribution, the top ~3% of cells are treated as "likely barcode
        /// material". Returns float.MaxValue when the page has no positive scores
        /// at all, which downstream growth treats as "no candidates".
        /// </summary>
        private static float ChooseThreshold(float[] score, int cols, int rows)
        {
            float max = 0f;

            for (int i = 0; i < score.Length; i++)
            {
                if (score[i] > max)
                {
                    max = score[i];
                }
            }

            // All-zero scores give no usable percentile, so the MaxValue sentinel is returned
            // instead.
            if (max <= 0f)
            {
                return float.MaxValue;
            }

            // Histogram-based percentile over the full [0, max] range
            // rather than sorting a copy of the scores.
            const int binCount = 256;
            var histogram = new int[binCount];
            // Maps the range 0..max onto bins 0..255; the cell at max lands exactly in bin 255.
            double scale = (binCount - 1) / (double)max;

            for (int i = 0; i < score.Length; i++)
            {
                int bin = (int)(score[i] * scale);
                // Scores are never negative, so this clamp only guards float rounding at the ends
                // of the range.
                if (bin < 0)
                {
                    bin = 0;
                }
                else if (bin > binCount - 1)
                {
                    bin = binCount - 1;
                }

                histogram[bin]++;
            }

            // Top 3% quantile: 97th percentile = score.Length * 0.97.
            long target = (long)(score.Length * 0.97);
            long running = 0;
            int thresholdBin = binCount - 1;

            for (int b = 0; b < binCount; b++)
            {
                running += histogram[b];
                if (running >= target)
                {
                    thresholdBin = b;
                    break;
                }
            }

            // Converts back to score units at the lower edge of the bin, so every cell in that bin
            // clears the threshold.
            float threshold = (float)(thresholdBin / scale);

            // A small floor keeps near-empty pages, whose entire score range is
            // tiny, from producing dozens of meaningless candidate zones.
            return Math.Max(threshold, 6f);
        }

        /// <summary>
        /// Connected-component growth (8-connectivity) over cells scoring at or
        /// above threshold, then converts each component's cell bounds back into
        /// pixel coordinates, padded by one cell, and assigns it an aggregate score
        /// for ranking. Every cell visited by any component is marked as seen and
        /// skipped as a seed, so no cell is ever grown twice.
        /// </summary>
        private static List<ScoredRegion> GrowRegions(
            float[] score,
            int cols,
            int rows,
            float threshold,
            GrayImage image)
        {
            var result = new List<ScoredRegion>();

            // Exact comparison against the sentinel from ChooseThreshold; no real threshold can
            // ever equal it.
            if (threshold == float.MaxValue)
            {
                return result;
            }

            var seen = new bool[score.Length];
            var stack = new Stack<int>();

            for (int start = 0; start < score.Length; start++)
            {
                if (seen[start] || score[start] < threshold)
                {
                    continue;
                }

                int minCol = int.MaxValue;
                int maxCol = int.MinValue;
                int minRow = int.MaxValue;
                int maxRow = int.MinValue;
                double sum = 0;
                var gapCells = 0;

                stack.Push(start);
                // Cells are marked seen when pushed, not when popped, so no cell enters the stack
                // twice.
                seen[start] = true;

                while (stack.Count > 0)
                {
                    int cellIndex = stack.Pop();
                    int cellColumn = cellIndex % cols;
                    int cellRow = cellIndex / cols;

                    if (cellColumn < minCol)
                    {
                        minCol = cellColumn;
                    }

                    if (cellColumn > maxCol)
                    {
                        maxCol = cellColumn;
                    }

                    if (cellRow < minRow)
                    {
                        minRow = cellRow;
                    }

                    if (cellRow > maxRow)
                    {
                        maxRow = cellRow;
                    }

                    sum += score[cellIndex];
                    gapCells++;

                    // Four-connectivity would split a diagonally attached stripe
                    // run (barcode tilted about the page-aligned grid) into
                    // separate zones; eight-connectivity keeps the run together.
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            if (dx == 0 && dy == 0)
                            {
                                continue;
                            }

                            int neighborColumn = cellColumn + dx;
                            int neighborRow = cellRow + dy;

                            if (neighborColumn < 0 || neighborRow < 0 || neighborColumn >= cols || neighborRow >= rows)
                            {
                                continue;
                            }

                            int neighborIndex = neighborRow * cols + neighborColumn;

                            if (seen[neighborIndex] || score[neighborIndex] < threshold)
                            {
                                continue;
                            }

                            seen[neighborIndex] = true;
                            stack.Push(neighborIndex);
                        }
                    }
                }

                int widthCells = maxCol - minCol + 1;

                // A real stripe run has at least four cells and is at least three cells wide
                // (a lone above-threshold cell is just noise that happened to clear
                // the percentile cut, not a barcode zone).
                if (gapCells < 4 || widthCells < 3)
                {
                    continue;
                }

                // Pads one cell on each side, clamped to the image. For example, columns 5..9 give
                // x = 32 and a right edge of 88.
                int x = Math.Max(0, (minCol - 1) * CellSize);
                int y = Math.Max(0, (minRow - 1) * CellSize);
                int rightExcl = Math.Min(image.Width, (maxCol + 2) * CellSize);
                int bottomExcl = Math.Min(image.Height, (maxRow + 2) * CellSize);
                var region = new BarcodeRegion(x, y, rightExcl - x, bottomExcl - y, 0d);
                // sum / gapCells * gapCells evaluates left to right, so the ranking score is just
                // the summed cell score; larger zones rank higher.
                result.Add(new ScoredRegion(region, sum / gapCells * gapCells));
            }

            return result;
        }

        /// <summary>
        /// Merges candidates whose bounding boxes are close enough to be one
        /// logical barcode region. A pure "strictly overlapping" criterion
        /// misses pieces of one label separated by a narrow gap, while a pure
        /// distance criterion would fuse anything that happens to sit near
        /// anything else.
        ///
        /// The rule used is: fuse when the two regions share at least half of the
        /// shorter one's vertical extent (so they are roughly in the same row),
        /// and the horizontal gap between them is no wider than
        /// horizontalGapLimit.
        /// </summary>
        private static List<ScoredRegion> MergeAdjacent(List<ScoredRegion> regions, GrayImage image)
        {
            if (regions.Count < 2)
            {
                return regions;
            }

            // Scaled with image width rather than a fixed pixel count,
            // so a larger image gets a proportionally larger merge window.
            int horizontalGapLimit = Math.Max(48, image.Width / 40);
            int safety = 0;
            bool fusedThisPass;

            // Repeat until a full pass fuses nothing (at most 24 passes): fusing two
            // regions grows the survivor, which can newly share vertical
            // overlap with a region partway through the list that it did not
            // before.
            do
            {
                fusedThisPass = false;
                safety++;

                for (var i = 0; i < regions.Count; i++)
                {
                    // j walks downward, so RemoveAt(j) never shifts an index that has not been
                    // visited yet.
                    for (int j = regions.Count - 1; j > i; j--)
                    {
                        if (!ShouldMerge(regions[i].Region, regions[j].Region, horizontalGapLimit))
                        {
                            continue;
                        }

                        BarcodeRegion a = regions[i].Region;
                        BarcodeRegion b = regions[j].Region;
                        int minX = Math.Min(a.X, b.X);
                        int minY = Math.Min(a.Y, b.Y);
                        int maxX = Math.Max(a.X + a.Width, b.X + b.Width);
                        int maxY = Math.Max(a.Y + a.Height, b.Y + b.Height);
                        // The survivor keeps index i with the union box and the combined score, so
                        // merged zones outrank their parts.
                        regions[i] = new ScoredRegion(new BarcodeRegion(minX, minY, maxX - minX, maxY - minY, 0d), regions[i].Score + regions[j].Score);
                        regions.RemoveAt(j);
                        fusedThisPass = true;
                    }
                }
            }
            while (fusedThisPass && safety < 24);

            return regions;
        }

        /// <summary>
        /// Decides whether two candidate bounding boxes should fuse into one logical barcode:
        /// they must overlap vertically by at least half the shorter height, and the
        /// horizontal gap must be small.
        /// </summary>
        private static bool ShouldMerge(BarcodeRegion a, BarcodeRegion b, int horizontalGapLimit)
        {
            int bottomExcl = a.Y + a.Height;
            int otherExcl = b.Y + b.Height;
            // This is negative when the boxes don't touch vertically, and then fails the check
            // below.
            int overlap = Math.Min(bottomExcl, otherExcl) - Math.Max(a.Y, b.Y);
            int shorter = Math.Min(a.Height, b.Height);

            // shorter * 0.5 is a double, so odd heights compare exactly. For example, heights 16
            // and 24 need an overlap of at least 8.
            if (shorter <= 0 || overlap < shorter * 0.5)
            {
                return false;
            }

            int aRight = a.X + a.Width;
            int bRight = b.X + b.Width;

            // The gap is zero whenever the horizontal ranges overlap or touch.
            int horizontalGap = a.X > bRight
                                    ? a.X - bRight
                                    : (b.X > aRight
                                           ? b.X - aRight
                                           : 0);

            return horizontalGap <= horizontalGapLimit;
        }

        private readonly struct ScoredRegion
        {
            internal ScoredRegion(BarcodeRegion region, double score)
            {
                Region = region;
                Score = score;
            }

            internal BarcodeRegion Region
            {
                get;
            }

            internal double Score
            {
                get;
            }
        }
    }
}
