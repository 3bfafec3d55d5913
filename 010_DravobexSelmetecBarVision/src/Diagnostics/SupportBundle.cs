/*
 * Builds a plain-text support report from a read result, the options in use, and the registered
 * engine adapters and image codecs, and can write that report to disk. Write checks its arguments,
 * calls Describe for the text, and writes it as UTF-8 to the caller's path. When a page is given,
 * Write also puts the page's packed pixels in a sibling file. Describe appends fixed sections in
 * order: header, environment, result, barcodes, stage trace, options, engines and codecs.
 * AppendEngines, Shape and SafeWorkingSet each supply one part of that text. Barcode values appear
 * only as a length and a run-length shape of character kinds.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Dravobex.Selmetec.BarVision.Engines;

namespace Dravobex.Selmetec.BarVision.Diagnostics
{
    /// <summary>
    /// A plain-text report for support cases, assembled from pieces the engine already
    /// produces. There is no bundle format to learn and nothing
    /// to install in order to read one.
    ///
    /// <para>Barcode payloads are described, never quoted: these reports are routinely
    /// attached to tickets.</para>
    /// </summary>
    public static class SupportBundle
    {
        /// <param name="destinationPath">Where to write. The caller chooses the name and,
        /// importantly, the location: this writes nothing to directories of its own.</param>
        /// <param name="options">The options in effect, if the caller kept them.</param>
        /// <param name="page">The preprocessed page, written beside the report in packed form
        /// when supplied.</param>
        public static string Write(
            ReadResult result, BarVisionOptions options, string destinationPath,
            GrayImage page = null, string notes = null)
        {
            // A null result throws ArgumentNullException before any file is created.
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            // An empty path is rejected with the same exception as a null one, so nothing is
            // written under an unnamed path.
            if (string.IsNullOrEmpty(destinationPath))
                throw new ArgumentNullException(nameof(destinationPath));

            // The whole report is built in memory first, so an exception inside Describe leaves no
            // partial file behind.
            string text = Describe(result, options, notes);
            // WriteAllText replaces any existing file at this path rather than appending to it.
            File.WriteAllText(destinationPath, text, Encoding.UTF8);

            // The image sits beside the report under the same base name.
            if (page != null)
                File.WriteAllBytes(Path.ChangeExtension(destinationPath, ".gray"), page.ToPackedPixels());
            // Returns the report path, not the image path. For "case.txt" the image goes to
            // "case.gray", and a path with no extension simply gets ".gray" added.
            return destinationPath;
        }

        /// <summary>
        /// Needs no disk access and can be called on its own. A null options prints a placeholder
        /// and a null or empty notes is left out.
        /// </summary>
        public static string Describe(ReadResult result, BarVisionOptions options, string notes = null)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // The invariant culture keeps the timestamp and numbers in one format whatever the
            // machine's locale is.
            CultureInfo c = CultureInfo.InvariantCulture;
            // 2048 is only the starting capacity; the builder grows as sections are added.
            var text = new StringBuilder(2048);
            text.AppendLine("Selmetec BarVision — support diagnostics");
            text.AppendLine("=======================================");
            text.AppendLine();
            text.AppendLine("Generated      : " + DateTime.UtcNow.ToString("u", c));
            text.AppendLine("Product        : " + ProductInfo.FullName);
            // A null or empty correlation id prints "(none)" so the line is always present.
            text.AppendLine("Correlation id : " + (string.IsNullOrEmpty(result.CorrelationId)
                ? "(none)" : result.CorrelationId));
            // Host notes are written verbatim and only when non-empty; unlike barcode values, they
            // are not reduced to a shape.
            if (!string.IsNullOrEmpty(notes))
                text.AppendLine("Host notes     : " + notes);
            text.AppendLine();

            text.AppendLine("Environment");
            text.AppendLine("-----------");
            // The pointer size gives the bitness: 8 bytes is reported as 64-bit and any other size
            // as 32-bit.
            text.AppendLine("Process        : " + (IntPtr.Size == 8 ? "64-bit" : "32-bit"));
            text.AppendLine($"OS             : {Environment.OSVersion}");
            text.AppendLine($"CLR            : {Environment.Version}");
            text.AppendLine($"Processors     : {Environment.ProcessorCount}");
            text.AppendLine("Working set    : " + SafeWorkingSet());
            text.AppendLine();

            text.AppendLine("Result");
            text.AppendLine("------");
            text.AppendLine($"Status         : {result.Status}");
            // "F0" rounds the elapsed milliseconds to a whole number, so 12.6 ms prints as "13
            // ms".
            text.AppendLine("Elapsed        : " + result.Elapsed.TotalMilliseconds.ToString("F0", c) + " ms");
            text.AppendLine($"Profile        : {result.Profile}");
            text.AppendLine($"Barcodes       : {result.Count}");
            // The exception line uses the exception's full string form, which includes its stack
            // trace, not only the message.
            if (result.Error != null)
            {
                text.AppendLine("Error          : " + result.Error.Message);
                if (result.Error.Exception != null)
                    text.AppendLine($"Exception      : {result.Error.Exception}");
            }

            text.AppendLine();
            text.AppendLine("Barcodes (described, not quoted — these are customer documents)");
            text.AppendLine("---------------------------------------------------------------");
            // Count decides whether the placeholder is printed; the loop below enumerates the
            // result itself.
            if (result.Count == 0)
            {
                text.AppendLine("(none)");
            }
            else
            {
                foreach (Barcode barcode in result)
                {
                    // Pads the symbology to 16 columns and the length to 4. A null Value counts as
                    // length 0 and its shape is "(empty)".
                    text.AppendLine(
                        $"  {barcode.Symbology,-16} length={(barcode.Value?.Length ?? 0),-4} " +
                        $"shape={Shape(barcode.Value)} confidence={barcode.Confidence} " +
                        $"source={barcode.Source} region={barcode.Region}");
                }
            }

            text.AppendLine();
            text.AppendLine("Stage trace");
            text.AppendLine("-----------");
            // An empty trace is shown as "not collected" and points to the CollectTrace option.
            if (result.Trace.Count == 0)
            {
                text.AppendLine("(not collected — set BarVisionOptions.CollectTrace to capture this)");
            }
            else
            {
                foreach (StageTrace stage in result.Trace)
                    text.AppendLine("  " + stage);
            }

            text.AppendLine();
            text.AppendLine("Options");
            text.AppendLine("-------");
            // Options are optional for this report; without them only a placeholder line is
            // printed.
            if (options == null)
            {
                text.AppendLine("(not supplied)");
            }
            else
            {
                text.AppendLine($"Profile           : {options.Profile}");
                text.AppendLine($"Symbologies       : {options.Symbologies}");
                text.AppendLine($"PageTimeout       : {options.PageTimeout}");
                text.AppendLine($"MaxImagePixels    : {options.MaxImagePixels}");
                text.AppendLine($"CollectTrace      : {options.CollectTrace}");
                text.AppendLine($"AllowValuesInLogs : {options.AllowValuesInLogs}");
            }

            text.AppendLine();
            text.AppendLine("Engines");
            text.AppendLine("-------");
            AppendEngines(text);

            text.AppendLine();
            text.AppendLine("Image codecs");
            text.AppendLine("------------");
            var codecs = ImageCodecs.Registered;
            // With no codecs the report says that no file or byte-array read can succeed.
            if (codecs.Count == 0)
                text.AppendLine("(none registered — no file or byte-array read can succeed)");
            else
                foreach (IImageCodec codec in codecs)
                    text.AppendLine("  " + codec.Name);

            return text.ToString();
        }

        /// <summary>
        /// Writes one line per registered adapter with its name, availability, cost and
        /// symbologies. An unavailable adapter gets a second line with its reason.
        /// </summary>
        private static void AppendEngines(StringBuilder text)
        {
            var adapters = BarcodeEngines.Registered;
            if (adapters.Count == 0)
            {
                // Returns early, so the adapter loop below never runs on an empty registry.
                text.AppendLine("  (no adapters registered — built-in decoders only)");
                return;
            }

            foreach (Dravobex.Selmetec.BarVision.Engines.IBarcodeEngineAdapter adapter in adapters)
            {
                string availability = adapter.IsAvailable ? "available" : "UNAVAILABLE";
                text.AppendLine($"  {adapter.Name,-14} {availability,-12} cost={adapter.Cost} symbologies={adapter.Supported}");
                if (!adapter.IsAvailable)
                {
                    // An adapter may report why it is unavailable; the property is read by name,
                    // so this diagnostics class has no dependency on any adapter type.
                    string reason = adapter.GetType().GetProperty("UnavailableReason")?.GetValue(adapter) as string;
                    // GetProperty returns null when the type has no public property of that name,
                    // and "as string" turns a non-string value into null. Both cases print "(not
                    // reported)".
                    text.AppendLine("                 reason: " + (string.IsNullOrEmpty(reason) ? "(not reported)" : reason));
                }
            }
        }

        /// <summary>Runs of digits, letters and other characters — never the characters themselves.</summary>
        private static string Shape(string value)
        {
            // Null and empty values share the "(empty)" shape.
            if (string.IsNullOrEmpty(value))
                return "(empty)";
            var shape = new StringBuilder(16);
            char last = '\0';
            int run = 0;
            foreach (char c in value)
            {
                // Only ASCII digits count as N and only ASCII letters as A. Everything else,
                // including spaces, punctuation and accented letters, counts as S.
                char kind = c >= '0' && c <= '9' ? 'N'
                    : (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') ? 'A' : 'S';
                // A character of the same kind only lengthens the current run.
                if (kind == last)
                {
                    run++;
                    continue;
                }
                // The run > 0 test skips the first character, when nothing is pending yet. The
                // '\0' start value never equals a kind.
                if (run > 0)
                    shape.Append(run).Append(last);
                last = kind;
                run = 1;
            }
            // Flushes the last run, which the loop never reaches. For example, "AB12-3" becomes
            // "2A2N1S1N".
            if (run > 0)
                shape.Append(run).Append(last);
            return shape.ToString();
        }

        private static string SafeWorkingSet()
        {
            try
            {
                // The using block releases the process handle once the size has been read.
                using (Process process = Process.GetCurrentProcess())
                {
                    // Integer division truncates: 157,286,400 bytes prints "150 MB", and anything
                    // below 1 MiB prints "0 MB".
                    return (process.WorkingSet64 / (1024 * 1024)).ToString(CultureInfo.InvariantCulture) + " MB";
                }
            }
            catch (Exception)
            {
                // Any exception while reading the process turns into this text, so the rest of the
                // report is still produced.
                return "(unavailable)";
            }
        }
    }
}
