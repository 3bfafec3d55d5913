/*
 * Checks seven command-line arguments, builds an ImageSplitter for one page and writes its bytes
 * to the output path, reporting the outcome as the exit code. The page work runs on a
 * BackgroundWorker while Main sleeps in 250 ms steps; the worker ends the process itself, and if
 * it has not done so within 90 seconds Main exits with an error. Exit code 1 means the requested
 * page was the last page of the PDF, 0 means it was not, and 2 means an error written to standard
 * error.
 */
using System;
using System.Threading;
using System.IO;
using System.ComponentModel;

namespace Dravobex.ContentCentral.CCImageSplitter
{
    class Program
    {
        /// <summary>
        /// Static so that DoWork, on the worker thread, can reach it; it is set before the worker
        /// starts.
        /// </summary>
        private static string _outputFilePath = null;
        
        static void Main(string[] args)
        {
            int argLength = args.Length;
            // Fewer than seven arguments, or any empty one, exits with code 2 and the usage text.
            if (argLength < 7) { ExitWithError(GetArgumentError()); }
            for (int i = 0; i < argLength; i++)
            {
                if (String.IsNullOrEmpty(args[i])) { ExitWithError(GetArgumentError()); }
            }
            // 1st argument must be full path to a valid file
            // 2nd argument must be full path to output file
            // 3rd argument must be a page number >= 1 (required for PDF)
            // 4th argument must be bw or color
            // 5th argument must be PDF 1-bit splitting threshold (0 to 765, 50+ recommended)
            // 6th argument must be PDF 1-bit splitting dpi (200.0 to 600.0)
            // 7th argument must be advanced image preparation enabled (true or false)
            string filePath;
            int pageNumber;
            ImageSplitter.BitDepth bitDepth;
            int oneBitPDFSplitThreshold = 0;
            float ccittGroup4PDFSplitDPI = 0;
            bool advancedImagePreparationEnabled;
            // A parse failure, such as "abc" for the page or "grey" for the depth, exits with code
            // 2 and the parser's message; Enum.Parse is case-sensitive here, so "BW" fails.
            try
            {
                filePath = args[0];
                _outputFilePath = args[1];
                pageNumber = Int32.Parse(args[2]);
                bitDepth = (ImageSplitter.BitDepth)Enum.Parse(typeof(ImageSplitter.BitDepth), args[3]);
                oneBitPDFSplitThreshold = Int32.Parse(args[4]);
                ccittGroup4PDFSplitDPI = Single.Parse(args[5]);
                advancedImagePreparationEnabled = Boolean.Parse(args[6]);
            }
            catch (Exception ex)
            {
                ExitWithError(ex.Message);
                // Only satisfies definite assignment; ExitWithError ends the process and never
                // returns.
                return;
            }
            // Constructor exceptions such as a failed load are not caught here, so they leave Main
            // instead of going through ExitWithError.
            ImageSplitter imgSplitter = new ImageSplitter(filePath, pageNumber, bitDepth, oneBitPDFSplitThreshold, ccittGroup4PDFSplitDPI, advancedImagePreparationEnabled);
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(DoWork);
            bw.RunWorkerAsync(imgSplitter);
            int secondsUntilTimeOut = 90;
            DateTime timeoutTime = DateTime.Now.AddSeconds(secondsUntilTimeOut);
            // This loop only waits; on the normal path DoWork calls Environment.Exit before the
            // deadline.
            while (DateTime.Now < timeoutTime)
            {
                Thread.Sleep(250);
            }
            ExitWithError(String.Format("Image-splitting process took longer than {0} seconds on {1}", secondsUntilTimeOut.ToString(), filePath));
        }

        private static string GetArgumentError()
        {
            return Environment.NewLine +
                "1st argument must be full path to a valid file" + Environment.NewLine +
                "2nd argument must be full path to output file" + Environment.NewLine +
                "3rd argument must be a page number >= 1" + Environment.NewLine +
                "4th argument must be bw or color" + Environment.NewLine +
                "5th argument must be PDF 1-bit splitting threshold (0 to 765, 50+ recommended)" + Environment.NewLine +
                "6th argument must be PDF 1-bit splitting dpi (200.0 to 600.0)" + Environment.NewLine +
                "7th argument must be advanced image preparation enabled (true or false)";
        }

        // operation runs asynchronously (in another thread)
        private static void DoWork(object sender, DoWorkEventArgs e)
        {
            // Main always passes the splitter as the worker argument.
            ImageSplitter imgSplitter = e.Argument as ImageSplitter;
            try
            {
                byte[] bytes = imgSplitter.GetPage();
                // A null or empty result writes no file, but the process still exits with 0 or 1.
                if (bytes != null && bytes.Length > 0)
                {
                    File.WriteAllBytes(_outputFilePath, bytes);
                }
            }
            catch (Exception ex)
            {
                // Errors leave with code 2 before the last-page check.
                ExitWithError(ex.Message);
            }
            int exitCode = 0;
            if (imgSplitter.CurrentPageIsLastPage) { exitCode = 1; }
            // Disposed before Exit, because Environment.Exit ends the process.
            imgSplitter.Dispose();
            System.Environment.Exit(exitCode);
        }

        /// <summary>
        /// Called from both the main and the worker thread.
        /// </summary>
        public static void ExitWithError(string errorMessage)
        {
            // return exit code 2
            Console.Error.WriteLine(errorMessage);
            Environment.Exit(2);
        }
    }
}
