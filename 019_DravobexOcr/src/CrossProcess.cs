/*
 * Runs one OCR request in a separate worker executable and carries the request and its reply
 * across a named pipe with BinaryFormatter. On the host side, RunExternalOcr starts the worker
 * with a fresh pipe name and waits for it to connect. It then writes one request and reads one
 * result under a watchdog thread that kills a worker that stays silent too long. Failures to read
 * the reply become typed failure results marked as retryable, so the host can try once more with a
 * new worker. The worker uses the two client-stream methods, and the nested serializable classes
 * define the message shapes both processes share.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Dravobex.Ocr.Imaging.Recognition;
using static Dravobex.Ocr.Imaging.Recognition.DocumentRecognition;

namespace Dravobex.Ocr;

/// <summary>
/// Contains all data structures used to communicate between the process executing the OCR request and the external EXE that
/// actually performs OCR operations.
/// </summary>
public static class CrossProcess
{
    /// <summary>
    /// Chosen once at type initialization from the bitness of the operating system, not of the
    /// current process. With an assembly named X, the worker is X64.exe on a 64-bit OS and X.exe
    /// otherwise.
    /// </summary>
    private static readonly string OcrExeName =
            Environment.Is64BitOperatingSystem
                    ? Assembly.GetExecutingAssembly().GetName().Name + "64.exe"
                    : Assembly.GetExecutingAssembly().GetName().Name + ".exe";

    /// <summary>
    /// Applies only to the host's wait for the worker to connect. Program uses the same 15000 ms
    /// for the worker's own Connect call.
    /// </summary>
    private const int PipeServerStreamConnectTimeoutMs = 15000;

    /// <summary>
    /// After the worker sends its (single) reply it waits for the host to close the pipe before exiting, so the
    /// reply delivery must be followed by a bounded wait for the child to exit, killing it if it doesn't.
    /// </summary>
    private const int ChildExitGraceMs = 5000;

    /// <summary>
    /// Upper bound on a single request, to turn a pathological recognition into an error instead of a
    /// permanently occupied worker. On timeout the wedged worker is killed.
    /// </summary>
    private const int ResultTimeoutMs = 30 * 60 * 1000;

    /// <summary>
    /// Always prefix .Net pipe names appropriately.
    /// </summary>
    private const string PipeNameFormat = @"Dravobex.Ocr.CrossProcess.{0}";

    /// <summary>
    /// Returns the worker's reply as T, or a typed failure result when the reply cannot be read. At
    /// most two workers are started. A second attempt happens only when the first result failed and
    /// has RetryMaySucceed set, which in the shown code means a result made by
    /// NewTypedFailureResult after a broken or unreadable reply. Connection timeouts and other
    /// exceptions are not retried; they propagate once the finally block has ended the worker.
    /// </summary>
    internal static T RunExternalOcr<T>(Dravobex.Ocr.CrossProcess.MessageBase message,
            string substituteEndOfStreamErrorMessage=null) where T : Dravobex.Ocr.CrossProcess.ResultBase
    {
        // Holds the latest attempt's result. The second attempt overwrites the first, so two
        // failures return the second failure.
        T result = default(T);

        // attempt takes only the values 0 and 1, so the worst case is two full worker runs, each
        // with its own pipe and process.
        for (int attempt = 0; attempt <= 1; attempt++)
        {
            Process pipeClientProc = null;
            try
            {
                pipeClientProc = new Process();

                // Always specify the work directory & filename.
                ProcessStartInfo procInfo = pipeClientProc.StartInfo;
                // The worker executable is expected in the instance working folder, which is also
                // used as its working directory.
                procInfo.FileName = Path.Combine(Session.InstanceWorkingFolderPath, OcrExeName);
                procInfo.WorkingDirectory = Session.InstanceWorkingFolderPath;

                // A new GUID per attempt, formatted as 32 hex digits without dashes, keeps the two
                // attempts from sharing a pipe name.
                string pipeName = string.Format(PipeNameFormat, Guid.NewGuid().ToString("N"));
                // The server is created before the worker starts, so the pipe already exists when
                // the worker tries to connect. Asynchronous mode lets WaitForConnectionWithTimeout
                // wait with a timeout.
                using (NamedPipeServerStream pipeServerStream = new NamedPipeServerStream(pipeName,
                        PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    // Program.Main strips the leading slash and splits on '=', so these become psn
                    // with value '.' (the local machine) and pn with the pipe name. Together they
                    // select the worker's interprocess mode.
                    procInfo.Arguments = "/psn=. /pn=" + pipeName;
                    // Starts the executable as a direct child process rather than through the
                    // shell, so the process object refers to the worker itself.
                    procInfo.UseShellExecute = false;

                    pipeClientProc.Start();

                    // The worker has usually not connected yet right after Start. The second
                    // IsConnected check covers a wait that returned without throwing and without a
                    // connection.
                    if (!pipeServerStream.IsConnected)
                    {
                        WaitForConnectionWithTimeout(pipeServerStream, PipeServerStreamConnectTimeoutMs);
                        if (!pipeServerStream.IsConnected)
                        {
                            throw new OperationFailedException("There was an unknown error connecting to the client.");
                        }
                    }

                    try
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        // Exactly one message is written; the worker reads exactly one and answers
                        // once.
                        bf.Serialize(pipeServerStream, message);
                        // Mono has no pipe drain on Linux; the reply read below waits for the worker there.
                        try { pipeServerStream.WaitForPipeDrain(); } catch (PlatformNotSupportedException) { }
                    }
                    catch (IOException)
                    {
                        throw;
                    }

                    // The watchdog covers only the reply read. Leaving the using block disposes
                    // it, which signals the watchdog thread to stop.
                    using (StartWedgedWorkerWatchdog(pipeClientProc))
                    {
                        result = ReceiveMessageViaNamedPipeServerStream<T>(pipeServerStream, substituteEndOfStreamErrorMessage);
                    }

                    // Normal results built by the worker pass retryMaySucceed false, so they end
                    // the loop whether or not they succeeded.
                    if (result.Success || !result.RetryMaySucceed)
                    {
                        break;
                    }
                }  // end of using
            } // end of try
            finally
            {
                // Runs after every attempt, whether it succeeded, failed, or is propagating an
                // exception.
                if (pipeClientProc != null)
                {
                    // The child must always get a bounded wait and be killed on overrun before letting go of
                    // the process handle.
                    InvokeIgnoringErrors(() => EndWorkerProcess(pipeClientProc));
                    // Close releases the Process object's resources but does not stop the worker,
                    // which is why EndWorkerProcess runs first.
                    InvokeIgnoringErrors(pipeClientProc.Close);
                }
            }
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void InvokeIgnoringErrors(Action action)
    {
        try
        {
            action();
        }
        catch { }
    }

    /// <summary>
    /// Gives the worker up to ChildExitGraceMs (5000 ms) to exit on its own, then kills it and
    /// waits up to another 5000 ms, so the worst case is about 10 seconds. A kill or a failed kill
    /// is logged through Configuration.ExceptionLogger; nothing is thrown to the caller.
    /// </summary>
    private static void EndWorkerProcess(Process worker)
    {
        if (worker.WaitForExit(ChildExitGraceMs))
        {
            return;
        }

        // -1 is the pid shown in the log when Id could not be read.
        int workerId = -1;
        // The child may have disappeared while we're here.
        InvokeIgnoringErrors(() => { workerId = worker.Id; });
        try
        {
            worker.Kill();
            // The return value is not checked. The log below reports a kill whenever Kill itself
            // did not throw.
            worker.WaitForExit(ChildExitGraceMs);
        }
        catch (Exception ex)
        {
            Dravobex.Ocr.Configuration.ExceptionLogger(new OperationFailedException(
                    $"The OCR worker process (pid {workerId}) did not exit within {ChildExitGraceMs} ms " +
                    "and could not be killed.",
                    ex));
            return;
        }

        Dravobex.Ocr.Configuration.ExceptionLogger(new OperationFailedException(
                $"The OCR worker process (pid {workerId}) did not exit within {ChildExitGraceMs} ms " +
                "and was killed. Recognition for this request did not complete."));
    }

    /// <summary>
    /// The request has already been written to the pipe, so a deadlocked worker would keep the read blocked
    /// forever. Killing the process breaks the pipe, which wakes the read with an exception.
    /// </summary>
    private static IDisposable StartWedgedWorkerWatchdog(Process worker)
    {
        // Set through the Disposer when the reply read ends. The watchdog thread returns as soon
        // as it is set.
        ManualResetEventSlim finished = new ManualResetEventSlim();
        Thread watchdog = new Thread(() =>
        {
            // Wait returns true once finished is set, or false after ResultTimeoutMs, which is
            // 1,800,000 ms (30 minutes).
            if (finished.Wait(ResultTimeoutMs))
            {
                return;
            }

            int workerId = -1;
            InvokeIgnoringErrors(() => { workerId = worker.Id; });
            InvokeIgnoringErrors(() =>
            {
                // A worker that already exited on its own is neither killed nor logged.
                if (worker.HasExited)
                {
                    return;
                }
                worker.Kill();
                // ResultTimeoutMs / 60000 evaluates to 30, giving "30 minutes" in the message.
                Dravobex.Ocr.Configuration.ExceptionLogger(new OperationFailedException(
                        $"The OCR worker process (pid {workerId}) accepted a request but sent no " +
                        $"reply within {ResultTimeoutMs / 60000} minutes, so it was killed."));
            });
        })
                   { IsBackground = true };
        watchdog.Start();
        // Disposing the returned object releases the thread early. If it is never disposed, the
        // thread still ends after at most 30 minutes.
        return new Disposer(() => finished.Set());
    }

    /// <summary>
    /// Wraps an action as IDisposable. Interlocked.Exchange hands the action to exactly one caller,
    /// so repeated or concurrent Dispose calls run it at most once.
    /// </summary>
    private sealed class Disposer : IDisposable
    {
        private Action _onDispose;

        public Disposer(Action onDispose)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            Action onDispose = Interlocked.Exchange(ref _onDispose, null);
            if (onDispose != null)
            {
                onDispose();
            }
        }
    }

    /// <summary>
    /// Waits for the worker to connect for up to millisecondsTimeout. A timeout throws
    /// OperationFailedException wrapping a TimeoutException. An IOException closes the server
    /// stream before being rethrown.
    /// </summary>
    private static void WaitForConnectionWithTimeout(NamedPipeServerStream serverStream, int millisecondsTimeout)
    {
        try
        {
            IAsyncResult ar = serverStream.BeginWaitForConnection(null, null);
            WaitHandle[] waitHandles = { ar.AsyncWaitHandle };
            // With a single handle, WaitAny returns 0 when the connection completed or
            // WaitHandle.WaitTimeout when the time ran out.
            switch (WaitHandle.WaitAny(waitHandles, millisecondsTimeout))
            {
                case 0: // connected
                    // EndWaitForConnection completes the asynchronous operation and raises any
                    // error it hit, such as an IOException, as an exception.
                    serverStream.EndWaitForConnection(ar);
                    break;
                case WaitHandle.WaitTimeout:
                    throw new OperationFailedException(new TimeoutException(
                            $"The client did not respond within {millisecondsTimeout} ms."));
                default:
                    break;
            }
        }
        catch (IOException)
        {
            serverStream.Close();
            throw;
        }
    }

    /// <summary>
    /// Reads one reply and casts it to T. A SerializationException (for example, the worker closed
    /// the pipe without writing) or an IOException from a broken pipe becomes a failure result of
    /// type T with RetryMaySucceed set. When substituteEndOfStreamErrorMessage is not null, it
    /// replaces the exception text in both cases. Other exceptions, including an
    /// InvalidCastException from a reply of another type, propagate.
    /// </summary>
    private static T ReceiveMessageViaNamedPipeServerStream<T>(NamedPipeServerStream pipeServerStream,
            string substituteEndOfStreamErrorMessage) where T : Dravobex.Ocr.CrossProcess.ResultBase
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            return (T)bf.Deserialize(pipeServerStream);
        }
        catch (SerializationException ex)
        {
            return Dravobex.Ocr.CrossProcess.ResultBase.NewTypedFailureResult<T>(substituteEndOfStreamErrorMessage ?? ex.ToString());
        }
        catch (IOException ex)
        {
            return Dravobex.Ocr.CrossProcess.ResultBase.NewTypedFailureResult<T>(substituteEndOfStreamErrorMessage ?? ex.ToString());
        }
    }

    // The two methods below are for the child process
    internal static T ReceiveMessageViaNamedPipeClientStream<T>(NamedPipeClientStream pipeClientStream)
        where T : Dravobex.Ocr.CrossProcess.MessageBase
    {
        // Worker side. Unlike the host's read, failures here are not caught and propagate to
        // Program.
        BinaryFormatter bf = new BinaryFormatter();
        return (T)bf.Deserialize(pipeClientStream);
    }

    internal static void SendMessageViaNamedPipeClientStream(NamedPipeClientStream pipeClientStream,
            Dravobex.Ocr.CrossProcess.ResultBase message)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Writes the single reply. Program handles the exceptions that a closed host pipe
        // produces.
        bf.Serialize(pipeClientStream, message);
    }

    /// <summary>
    /// Common root of every type sent over the pipe. BinaryFormatter needs [Serializable] on each
    /// class in the hierarchy, and host and worker must resolve the same types for a reply to
    /// deserialize.
    /// </summary>
    [Serializable]
    public abstract class MessageBase
    {
        protected MessageBase() { }  // Inhibit instantiation of this class except from derived classes
    }

    [Serializable]
    public abstract class RequestBase : MessageBase
    {
        protected RequestBase() { }  // Inhibit instantiation of this class except from derived classes
    }

    /// <summary>
    /// Holds the shared result fields. The public constructors of the derived results here always
    /// pass false for RetryMaySucceed; in the shown code it becomes true only through
    /// NewTypedFailureResult.
    /// </summary>
    [Serializable]
    public abstract class ResultBase : MessageBase
    {
        public readonly bool Success;

        public readonly bool RetryMaySucceed;

        public readonly string ErrorMessage;

        protected ResultBase(bool success, bool retryMaySucceed, string errorMessage)
        {
            Success = success;
            RetryMaySucceed = retryMaySucceed;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// This is used to manufacture an instance of this type for situations such as when the child process has
        /// to be killed due to a timeout or an unknown (to this host process) exception happens while in the child.
        /// </summary>
        internal static T NewTypedFailureResult<T>(string errorMessage) where T : Dravobex.Ocr.CrossProcess.ResultBase
        {
            // Binds by argument types to an instance constructor of T taking (bool, bool, string),
            // public or not, and calls it with (false, true, errorMessage). A T without such a
            // constructor makes CreateInstance throw MissingMethodException, which is why each
            // result type declares one.
            return (T)Activator.CreateInstance(typeof(T),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null,
                    new object[] { false, true, errorMessage }, null);
        }
    }

    [Serializable]
    public class PagedResultBase<T> : ResultBase
    {
        public readonly T[] Pages;

        /// <summary>
        /// Never retryable: passes false for RetryMaySucceed.
        /// </summary>
        public PagedResultBase(bool success, string errorMessage, T[] pages) : base(success, false, errorMessage)
        {
            Pages = pages;
        }
    }

    /// <summary>
    /// A result that is itself a read-only view over per-item results. Success means every item
    /// succeeded and AtLeastPartialSuccess means at least one did; derived collections compute both
    /// with GetSuccessRelatedValues.
    /// </summary>
    [Serializable]
    public abstract class ResultCollectionBase<T> : ResultBase, System.Collections.ICollection,
            System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<T> where T : ResultBase
    {
        /// <summary>
        /// Null for instances built by the three-argument failure constructor; Count treats that
        /// case as empty.
        /// </summary>
        private readonly T[] _results;

        public readonly bool AtLeastPartialSuccess;

        public ResultCollectionBase(bool success, bool atLeastPartialSuccess, string errorMessage, T[] results)
                : base(success, false, errorMessage)
        {
            _results = results;
            AtLeastPartialSuccess = atLeastPartialSuccess;
        }

        /// <summary>
        /// Failure-only constructor reached through NewTypedFailureResult. It leaves _results null
        /// and AtLeastPartialSuccess false.
        /// </summary>
        internal ResultCollectionBase(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }

        #region ICollection interface

        public int Count
        {
            get { return _results?.Length ?? 0; }
        }

        public object SyncRoot
        {
            get { return _results.SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return _results.IsSynchronized; }
        }

        public void CopyTo(Array array, int index)
        {
            _results.CopyTo(array, index);
        }

        public bool Contains(T item)
        {
            // Uses the default equality of T. For the result classes shown, which do not override
            // Equals, that is reference equality.
            return _results.Contains(item);
        }

        #endregion

        #region IEnumerable interface

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        /// <summary>
        /// Explicit implementation: foreach directly on the collection type binds to the public
        /// non-generic method and yields object, while typed items come through
        /// IEnumerable&lt;T&gt; or LINQ.
        /// </summary>
        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<T>)_results).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Enables usage in ways as if the results (pages) members are just elements of this class, just as with the
        /// MemberWise properties defined in the derived classes that are defined as arrays.
        /// </summary>
        public T this[int i] => _results[i];

        /// <summary>
        /// Computes the three values shared by every result collection. For example, three results
        /// where two succeeded give allSucceeded false, someSucceeded true, and the message "Only 2
        /// out of 3 succeeded." followed by the numbered failures.
        /// </summary>
        protected static void GetSuccessRelatedValues(T[] results, out bool allSucceeded,
                out bool someSucceeded, out string errorMessage)
        {
            int numSucceeded = results.Count(x => x.Success);
            int numResults = results.Length;

            allSucceeded = numSucceeded == numResults;
            // The allSucceeded term makes an empty array count as both full and partial success,
            // since 0 succeeded out of 0 equals numResults, and the message is null.
            someSucceeded = allSucceeded || numSucceeded > 0;

            if (allSucceeded)
            {
                errorMessage = null;
            }
            else
            {
                // Failures are numbered from 1 among failed items only. With results [ok, fail A,
                // fail B], the text is "1) A" and "2) B" joined by CRLF.
                string allFailuresString = string.Join("\r\n",
                        results.Where(x => !x.Success).Select((x, i) => (i + 1) + ") " + x.ErrorMessage));
                if (someSucceeded)
                {
                    errorMessage = $"Only {numSucceeded} out of {numResults} succeeded." +
                            "  Failures were as follows:\r\n" + allFailuresString;
                }
                else
                {
                    // A single failed item reads "Failure for all items."; four failed items read
                    // "Failure for all 4 items."
                    errorMessage = $"Failure for all " + (numResults == 1 ? "" : numResults + " ") +
                            "items.  Failures were as follows:\r\n" + allFailuresString;
                }
            }
        }
    }

    [Serializable]
    public abstract class OcrRequestBase : RequestBase
    {
        /// <summary>
        /// Fields shared by all OCR requests. The worker reads them directly after deserializing
        /// the request.
        /// </summary>
        public readonly OcrInput[] OcrInputs;

        public readonly TesseractConfiguration TesseractConfiguration;

        public readonly bool CorrectSkew;

        public OcrRequestBase(OcrInput[] ocrInputs, TesseractConfiguration tesseractConfiguration, bool correctSkew)
        {
            OcrInputs = ocrInputs;
            TesseractConfiguration = tesseractConfiguration;
            CorrectSkew = correctSkew;
        }
    }

    [Serializable]
    public sealed class UnknownRequestResult : ResultBase
    {
        /// <summary>
        /// With a null request, the ?. yields null, which interpolates as empty text between "type"
        /// and "is".
        /// </summary>
        public UnknownRequestResult(RequestBase request) : base(false, false,
                $"The request type {request?.GetType()} is unknown.") { }

        internal UnknownRequestResult(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }

    #region Supported OCR operations

    #region CreateLayoutFiles method

    [Serializable]
    public class CreateLayoutFilesRequest : OcrRequestBase
    {
        public readonly string[] OutputFilePaths;

        public CreateLayoutFilesRequest(Input[] inputs, TesseractConfiguration tesseractConfiguration = null,
                bool correctSkew = false) : base(inputs.Select(x => x.OcrInput).ToArray(),
                tesseractConfiguration, correctSkew)
        {
            // Parallel to OcrInputs by index. Entries are null for plain Input objects and for
            // InputWithOutput without a path; for example, [Input(a), InputWithOutput(b, "p")]
            // gives OcrInputs [a, b] and OutputFilePaths [null, "p"].
            OutputFilePaths = inputs.Select(x => (x as InputWithOutput)?.OutputFilePath).ToArray();
        }

        [Serializable]
        public class Input
        {
            public readonly OcrInput OcrInput;

            public Input(OcrInput ocrInput)
            {
                OcrInput = ocrInput;
            }
        }

        [Serializable]
        public sealed class InputWithOutput : Input
        {
            public readonly string OutputFilePath;

            public InputWithOutput(OcrInput ocrInput, string outputFilePath = null) : base(ocrInput)
            {
                OutputFilePath = outputFilePath;
            }
        }
    }

    [Serializable]
    public class CreateLayoutFilesResult : ResultBase
    {
        public readonly string FilePath;

        public CreateLayoutFilesResult(bool success, string errorMessage, string filePath)
                : base(success, false, errorMessage)
        {
            FilePath = filePath;
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal CreateLayoutFilesResult(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }

    [Serializable]
    public class CreateLayoutFilesResultCollection : ResultCollectionBase<CreateLayoutFilesResult>
    {
        private CreateLayoutFilesResultCollection(bool success, bool atLeastPartialSuccess, string errorMessage,
                CreateLayoutFilesResult[] results) : base(success, atLeastPartialSuccess, errorMessage, results) { }

        internal static CreateLayoutFilesResultCollection FromCreateLayoutFilesResults(CreateLayoutFilesResult[] results)
        {
            // results must be non-null, since GetSuccessRelatedValues enumerates it. Success,
            // AtLeastPartialSuccess and the combined message all come from the items.
            GetSuccessRelatedValues(results, out bool succeeded, out bool atLeastPartialSuccess, out string msg);

            return new CreateLayoutFilesResultCollection(succeeded, atLeastPartialSuccess, msg, results);
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal CreateLayoutFilesResultCollection(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }
    #endregion

    #region ExtractText method

    [Serializable]
    public class ExtractTextRequest : OcrRequestBase
    {
        public ExtractTextRequest(OcrInput[] ocrInputs, TesseractConfiguration tesseractConfiguration = null,
                bool correctSkew = false) : base(ocrInputs, tesseractConfiguration, correctSkew) { }
    }

    [Serializable]
    public class ExtractTextResult : ResultBase
    {
        public readonly Document[] Results;

        /// <summary>
        /// Copies success, message and documents out of the worker's StandardRequestResult, which
        /// is not marked serializable, so only this object crosses the pipe.
        /// </summary>
        internal ExtractTextResult(StandardRequestResult<Document[]> result)
                : base(result.Success, false, result.ErrorMessage)
        {
            Results = result.Result;
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal ExtractTextResult(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }
    #endregion

    #region ExtractBarcodes method

    [Serializable]
    public class ExtractBarcodesRequest : OcrRequestBase
    {
        public BarcodeTypeAgnosticType[] BarcodeTypes;

        public ExtractBarcodesRequest(OcrInput[] ocrInputs, BarcodeTypeAgnosticType[] barcodeTypes,
                TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
                : base(ocrInputs, tesseractConfiguration, correctSkew)
        {
            BarcodeTypes = barcodeTypes;
        }
    }

    [Serializable]
    public class ExtractBarcodesResult : ResultBase
    {
        public readonly Document[] Results;

        /// <summary>
        /// Same copy as ExtractTextResult: the worker's outcome is moved into this serializable
        /// result before it is sent.
        /// </summary>
        internal ExtractBarcodesResult(StandardRequestResult<Document[]> result)
                : base(result.Success, false, result.ErrorMessage)
        {
            Results = result.Result;
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal ExtractBarcodesResult(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }
    #endregion

    #region GetImageOrientation_InternalUseOnly method

    [Serializable]
    public class GetImageOrientationRequest : OcrRequestBase
    {
        public GetImageOrientationRequest(OcrInput[] ocrInputs, TesseractConfiguration tesseractConfiguration = null,
                bool correctSkew = false) : base(ocrInputs, tesseractConfiguration, correctSkew) { }
    }

    [Serializable]
    public class GetImageOrientationResult : ResultBase
    {
        public readonly OrientationDocument Result;

        public GetImageOrientationResult(bool success, string errorMessage, OrientationDocument result)
                : base(success, false, errorMessage)
        {
            Result = result;
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal GetImageOrientationResult(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage) { }
    }

    [Serializable]
    public class GetImageOrientationResultCollection : ResultCollectionBase<GetImageOrientationResult>
    {
        private GetImageOrientationResultCollection(bool success, bool atLeastPartialSuccess, string errorMessage,
                GetImageOrientationResult[] results) : base(success, atLeastPartialSuccess, errorMessage, results) { }

        internal static GetImageOrientationResultCollection FromGetImageOrientationResults(
                GetImageOrientationResult[] results)
        {
            // Same derivation as the layout-file collection. An empty results array yields a
            // collection that reports success with no error message.
            GetSuccessRelatedValues(results, out bool succeeded, out bool atLeastPartialSuccess, out string msg);

            return new GetImageOrientationResultCollection(succeeded, atLeastPartialSuccess, msg, results);
        }

        /// <inheritdoc />
        /// <summary> This is used by NewTypedFailureResult. </summary>
        internal GetImageOrientationResultCollection(bool success, bool retryMaySucceed, string errorMessage)
                : base(success, retryMaySucceed, errorMessage)
        { }
    }
    #endregion

    #endregion

}
