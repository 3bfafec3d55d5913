/*
 * Entry point of the OCR worker executable. Main turns arguments such as /psn=. and /pn=name into
 * a lowercase key/value map and initializes the OCR library. When both psn and pn are present, it
 * connects to the host's named pipe, reads one request, and dispatches it by type to the matching
 * internal recognition call. It then wraps the outcome in the matching result type and writes a
 * single reply before disposing the pipe.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using Dravobex.Ocr.Imaging.Recognition;
using static Dravobex.Ocr.Imaging.Recognition.DocumentRecognition;

namespace Dravobex.Ocr
{
    internal static class Program
    {
        const int PipeClientStreamConnectTimeoutMs = 15000;

        [STAThread]
        static void Main(string[] args)
        {
            Dictionary<string, string> argsDictionary = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                // "/pn=abc" gives tokens [pn, abc], and a bare "/x" gives [x] with an empty value.
                // Text after a second '=' is dropped.
                string[] tokens = arg.TrimStart('-', '/').Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                {
                    continue;
                }

                string value = tokens.Length > 1 ? tokens[1] : "";
                // Dictionary.Add throws ArgumentException when the same key appears twice, for
                // example /PN=a and /pn=b.
                argsDictionary.Add(tokens[0].ToLower(), value);
            }

            // With no arguments, Main does nothing and returns.
            if (argsDictionary.Count > 0)
            {
                // Runs whenever any argument is present, before the mode is chosen.
                Imaging.Recognition.IronOcrUtil.Init();

                if (argsDictionary.TryGetValue("psn", out string serverName) && argsDictionary.TryGetValue("pn", out string pipeName))
                {
                    RunAppInInterprocessMode(serverName, pipeName);
                }
                else if (argsDictionary.ContainsKey("i") && argsDictionary.ContainsKey("o"))
                {
                    Console.WriteLine("This feature has not been implemented yet.  If it is needed, it will need to be developed first.");
                }
                else
                {
                    WriteOutCommandLineHelp();
                    // Exit code -1 marks an argument set that matches no mode.
                    Environment.Exit(-1);
                }
            }
        }

        private static void RunAppInInterprocessMode(string serverName, string pipeName)
        {
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut))
            {
                if (!pipeClientStream.IsConnected)
                {
                    // Connect throws TimeoutException when the host does not accept within 15000
                    // ms.
                    pipeClientStream.Connect(PipeClientStreamConnectTimeoutMs);

                    if (!pipeClientStream.IsConnected)
                    {
                        return;
                    }
                }

                // Exactly one request is read per worker run. A deserialization error here
                // propagates out of Main without a reply.
                CrossProcess.RequestBase r = CrossProcess.ReceiveMessageViaNamedPipeClientStream<CrossProcess.RequestBase>(pipeClientStream);

                CrossProcess.ResultBase resultBase;
                if (r is CrossProcess.ExtractBarcodesRequest reqTyped1)
                {
                    // Barcode and text extraction go through HandleStandardRequest, so their
                    // exceptions become failure results instead of ending the worker.
                    resultBase = new CrossProcess.ExtractBarcodesResult(HandleStandardRequest(() =>
                            DocumentRecognitionInternal.ExtractBarcodes_InternalUseOnly(reqTyped1.OcrInputs,
                                    reqTyped1.CorrectSkew, reqTyped1.BarcodeTypes)));
                }
                else if (r is CrossProcess.ExtractTextRequest reqTyped2)
                {
                    resultBase = new CrossProcess.ExtractTextResult(HandleStandardRequest(() =>
                            DocumentRecognitionInternal.ExtractText_InternalUseOnly(reqTyped2.OcrInputs,
                                    reqTyped2.CorrectSkew)));
                }
                else if (r is CrossProcess.CreateLayoutFilesRequest reqTyped3)
                {
                    // Layout files and orientation are called without HandleStandardRequest, and
                    // only the layout call receives the TesseractConfiguration. An exception from
                    // either call leaves the host without a reply, and its read then fails.
                    DocumentRecognitionInternal.CreateLayoutFiles_InternalUseOnly(reqTyped3.OcrInputs,
                            reqTyped3.CorrectSkew, reqTyped3.OutputFilePaths, reqTyped3.TesseractConfiguration,
                            out CrossProcess.CreateLayoutFilesResultCollection resultCollection);
                    resultBase = resultCollection;
                }
                else if (r is CrossProcess.GetImageOrientationRequest reqTyped4)
                {
                    resultBase = CrossProcess.GetImageOrientationResultCollection.FromGetImageOrientationResults(
                            DocumentRecognitionInternal.GetImageOrientation_InternalUseOnly(reqTyped4.OcrInputs));
                }
                else
                {
                    resultBase = new CrossProcess.UnknownRequestResult(r);
                }

                try
                {
                    // A failed write is swallowed when the host has already gone, since nobody is
                    // left to report to.
                    CrossProcess.SendMessageViaNamedPipeClientStream(pipeClientStream, resultBase);
                }
                catch (System.IO.IOException)
                {
                    // The host dropped the connection without reading the reply.
                }
                catch (ObjectDisposedException)
                {
                    // The host closed the pipe while the reply was being flushed - a benign shutdown race.
                }
                catch (InvalidOperationException)
                {
                    // Pipe stream broken or closed mid-write - same situation as IOException.
                    if (pipeClientStream.IsConnected)
                    {
                        // Rethrown only while the pipe still reports a connection, since then the
                        // host has not gone away.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs callback and returns its value with Success true. On any exception, it returns a
        /// null Result, Success false and only the exception's Message, so no stack trace reaches
        /// the host.
        /// </summary>
        private static StandardRequestResult<T> HandleStandardRequest<T>(Func<T> callback)
                where T : class
        {
            StandardRequestResult<T> retval;
            try
            {
                retval = new StandardRequestResult<T>(callback(), true, null);
            }
            catch (Exception ex)
            {
                retval = new StandardRequestResult<T>(null, false, ex.Message);
            }

            return retval;
        }

        private static void WriteOutCommandLineHelp()
        {
            Console.WriteLine(
"\r\nUSAGE:\r\n    Currently, this app only OCRs when used as a referenced library in a .NET project.  If command line usage is needed, it will need to be developed.");
        }
    }

    /// <summary>
    /// Worker-side holder. It is not serializable; its fields are copied into ExtractTextResult or
    /// ExtractBarcodesResult before anything is sent.
    /// </summary>
    class StandardRequestResult<T>
    {
        public readonly T Result;
        public readonly bool Success;
        public readonly string ErrorMessage;

        public StandardRequestResult(T result, bool success, string errorMessage)
        {
            Result = result;
            Success = success;
            ErrorMessage = errorMessage;
        }
    }
}
