using System;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Checks whether a cropped image shows the one-dimensional regularity of
    /// a linear barcode: many bar/space transitions along either its column
    /// profile or its row profile.
    /// </summary>
    internal static class StripeStructure
    {
        /// <summary>
        /// Minimum separation, in intensity levels, between the 5th and 95th
        /// percentiles of a profile for it to count as containing real
        /// bar/space transitions rather than a blank margin or a block of
        /// uniform print.
        /// </summary>
        private const double MinimumContrast = 40.0;

        /// <summary>
        /// Minimum bar/space transition count for one profile, counted against
        /// the profile's own midpoint rather than any fixed brightness threshold.
        /// </summary>
        private const int MinimumTransitions = 14;

        /// <summary>
        /// Whether <paramref name="crop"/> has at least MinimumTransitions
        /// transitions along its column-mean profile or its row-mean profile,
        /// so both upright and rotated linear barcodes qualify.
        /// </summary>
        internal static bool LooksLike1DBarcode(GrayImage crop)
        {
            // One-pixel profiles cannot have transitions; the percentile step also needs at least
            // one value.
            if (crop == null || crop.Width < 2 || crop.Height < 2)
            {
                return false;
            }

            // Row and column-mean profiles, not individual pixels: thin
            // anti-aliased stripes and a little compression noise make a single
            // pixel an unstable sample, but an average across the crop's other
            // dimension is crisp exactly when real parallel stripes are lined
            // up along that profile's axis.
            var columnSums = new long[crop.Width];
            var rowSums = new long[crop.Height];
            var scratchRow = new byte[crop.Width];

            for (var y = 0; y < crop.Height; y++)
            {
                crop.CopyRow(y, scratchRow);
                long rowSum = 0;

                for (var x = 0; x < crop.Width; x++)
                {
                    var value = scratchRow[x];
                    rowSum += value;
                    columnSums[x] += value;
                }

                rowSums[y] = rowSum;
            }

            var columnMeans = new double[crop.Width];

            for (var x = 0; x < crop.Width; x++)
            {
                // Column means average down the rows, so vertical bars show up as alternating
                // values along this profile.
                columnMeans[x] = columnSums[x] / (double)crop.Height;
            }

            var rowMeans = new double[crop.Height];

            for (var y = 0; y < crop.Height; y++)
            {
                rowMeans[y] = rowSums[y] / (double)crop.Width;
            }

            // Either axis may qualify, so bars running either way pass the check.
            return Math.Max(Transitions(columnMeans), Transitions(rowMeans)) >= MinimumTransitions;
        }

        /// <summary>
        /// Edge transitions along one profile, or 0 when the profile's overall
        /// spread is too small to contain both a dark and a light run (a blank
        /// margin or a uniform block of text — the common false-detection case
        /// this check exists to reject).
        ///
        /// The cut is placed at the profile's own midpoint between its 5th
        /// and 95th percentiles, which separates bars from spaces without
        /// assuming any absolute threshold value or letting one isolated
        /// outlier move the cut (percentiles, not min/max). Transitions are
        /// then counted over the resulting two-level sequence.
        /// </summary>
        private static int Transitions(double[] profile)
        {
            var low = Percentile(profile, 5);
            var high = Percentile(profile, 95);

            // For example, percentiles of 80 and 110 are only 30 apart, so the profile counts no
            // transitions at all.
            if (high - low < MinimumContrast)
            {
                return 0;
            }

            var cut = (low + high) / 2.0;
            var count = 0;
            // "Dark" here means brighter than the cut; only the changes are counted, so which
            // polarity is called dark doesn't matter.
            var previousDark = profile[0] > cut;

            for (var i = 1; i < profile.Length; i++)
            {
                var dark = profile[i] > cut;

                if (dark != previousDark)
                {
                    count++;
                    previousDark = dark;
                }
            }

            return count;
        }

        /// <summary>
        /// Linear-interpolation percentile over <paramref name="values"/> (sorted copy).
        /// Used for the 5/95 midpoint above instead of min/max specifically
        /// so one isolated dark or light pixel cannot move that cut far
        /// enough to corrupt the count.
        /// </summary>
        private static double Percentile(double[] values, double percentile)
        {
            var copy = (double[])values.Clone();
            Array.Sort(copy);
            // For example, 21 values at 5% give a rank of 1.0, which is exactly the second-lowest
            // value.
            var rank = (percentile / 100.0) * (copy.Length - 1);
            var lower = (int)rank;

            // Covers the 100th percentile and single-element arrays, where lower + 1 would be out
            // of range.
            if (lower >= copy.Length - 1)
            {
                return copy[copy.Length - 1];
            }

            var remainder = rank - lower;
            return copy[lower] + ((copy[lower + 1] - copy[lower]) * remainder);
        }
    }
}
