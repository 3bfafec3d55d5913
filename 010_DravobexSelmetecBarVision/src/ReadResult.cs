using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Immutable outcome of a read. Successful and failed reads may both contain trace data.
    /// </summary>
    public sealed class ReadResult : IReadOnlyList<Barcode>
    {
        private readonly IReadOnlyList<Barcode> _barcodes;

        internal ReadResult(IReadOnlyList<Barcode> barcodes, ReadStatus status, ReadError error,
            TimeSpan elapsed, DecodeProfile profile, IReadOnlyList<StageTrace> trace,
            string correlationId = null)
        {
            // Null inputs become empty collections and strings, so consumers never need null
            // checks on these members.
            _barcodes = barcodes ?? Array.Empty<Barcode>();
            Status = status;
            Error = error;
            Elapsed = elapsed;
            Profile = profile;
            Trace = trace ?? Array.Empty<StageTrace>();
            CorrelationId = correlationId ?? string.Empty;
        }

        /// <summary>Stable identifier for correlating this read with log lines. Empty if none was supplied.</summary>
        public string CorrelationId { get; }
        public ReadStatus Status { get; }
        public ReadError Error { get; }
        public TimeSpan Elapsed { get; }
        public DecodeProfile Profile { get; }
        public IReadOnlyList<StageTrace> Trace { get; }

        /// <summary>True when the read completed; the barcode collection may still be empty.</summary>
        public bool Succeeded => Status == ReadStatus.Ok;

        public int Count => _barcodes.Count;
        public Barcode this[int index] => _barcodes[index];
        public IEnumerator<Barcode> GetEnumerator() => _barcodes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Failed results print the status and error message; the message may be blank when Error
        /// is null.
        /// </summary>
        public override string ToString() => Succeeded
            ? $"{Count} barcode(s) in {Elapsed.TotalMilliseconds:F0} ms"
            : $"{Status}: {Error?.Message}";
    }

    /// <summary>Explains why a read did not produce a successful result.</summary>
    public sealed class ReadError
    {
        internal ReadError(ReadStatus status, string message, Exception exception = null)
        {
            Status = status;
            Message = message ?? string.Empty;
            Exception = exception;
        }

        public ReadStatus Status { get; }
        public string Message { get; }
        public Exception Exception { get; }

        public override string ToString() => $"{Status}: {Message}";
    }

    /// <summary>One stage of the decode pipeline.</summary>
    public sealed class StageTrace
    {
        /// <summary>
        /// Null stage or detail becomes an empty string, which ToString relies on to omit the
        /// parentheses.
        /// </summary>
        internal StageTrace(string stage, TimeSpan elapsed, int barcodesFound, string detail)
        {
            Stage = stage ?? string.Empty;
            Elapsed = elapsed;
            BarcodesFound = barcodesFound;
            Detail = detail ?? string.Empty;
        }

        public string Stage { get; }
        public TimeSpan Elapsed { get; }
        public int BarcodesFound { get; }
        public string Detail { get; }

        public override string ToString() =>
            $"{Stage} {Elapsed.TotalMilliseconds:F0}ms +{BarcodesFound}" + (Detail.Length > 0 ? " (" + Detail + ")" : string.Empty);
    }
}
