using System;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Discards every entry. Used when no logger is supplied, so callers can
    /// invoke unconditionally without a null check on every call site.
    /// </summary>
    public sealed class NullLogger : IBarVisionLogger
    {
        /// <summary>
        /// Shared singleton; the private constructor below keeps every fallback pointing at this
        /// one instance.
        /// </summary>
        public static readonly NullLogger Instance = new NullLogger();

        private NullLogger()
        {
        }

        /// <summary>
        /// Always false, so callers that check first skip building the message entirely.
        /// </summary>
        public bool IsEnabled(BarVisionLogLevel level)
        {
            return false;
        }

        public void Log(BarVisionLogLevel level, string message, Exception exception)
        {
        }
    }

    /// <summary>
    /// Adapts a delegate to the logger contract. Primarily for hosting
    /// processes that already own a logging pipeline: rather than rewrite
    /// that pipeline to implement an interface, the caller hands us a
    /// delegate that forwards into it.
    /// </summary>
    public sealed class DelegateLogger : IBarVisionLogger
    {
        /// <summary>
        /// Entries strictly below this level are dropped; equal levels pass, since the check is
        /// &gt;=.
        /// </summary>
        private readonly BarVisionLogLevel _minimum;
        private readonly Action<BarVisionLogLevel, string, Exception> _sink;

        public DelegateLogger(
            BarVisionLogLevel minimum,
            Action<BarVisionLogLevel, string, Exception> sink)
        {
            _minimum = minimum;
            // A null sink fails here at construction rather than on the first logged entry.
            _sink = sink ?? throw new ArgumentNullException("sink");
        }

        public bool IsEnabled(BarVisionLogLevel level)
        {
            return level >= _minimum;
        }

        public void Log(BarVisionLogLevel level, string message, Exception exception)
        {
            // Checked again here because a caller may call Log without asking IsEnabled first.
            if (level >= _minimum)
            {
                _sink(level, message, exception);
            }
        }
    }

    /// <summary>
    /// Wraps whatever logger a caller supplied so a misbehaving one cannot
    /// take the library down:
    ///
    ///  - Every call is wrapped in try/catch. The library promises never to
    ///    throw, and a logger exception would be the easiest way to break
    ///    that promise.
    ///  - IsEnabled can be consulted before building an expensive message, so a
    ///    disabled level costs a comparison rather than a format.
    ///  - The first failure poisons the wrapper (IsEnabled then returns
    ///    false), so a logger that throws on every call is asked exactly
    ///    once instead of once per entry. Retrying would reintroduce the
    ///    exception cost precisely when logging is failing.
    /// </summary>
    internal sealed class SafeLogger
    {
        private readonly IBarVisionLogger _inner;
        private readonly PoisonFlag _poison;
        private readonly string _prefix;

        internal SafeLogger(IBarVisionLogger inner)
        {
            // A null logger becomes the discarding instance, so every later call can skip a null
            // check.
            _inner = inner ?? NullLogger.Instance;
            _poison = new PoisonFlag();
            _prefix = string.Empty;
        }

        private SafeLogger(IBarVisionLogger inner, PoisonFlag poison, string prefix)
        {
            _inner = inner;
            _poison = poison;
            _prefix = prefix;
        }

        /// <summary>
        /// Returns a logger that tags every message from one read with a
        /// correlation identifier.
        ///
        /// The tag is part of the message rather than a structured field on
        /// purpose: plenty of consumers (plain log files, piped console
        /// output) will never see a structured property, but every one of
        /// them shows the text. A grep for the identifier then reconstructs
        /// everything logged for that one read, including the library's own
        /// internal events which would otherwise be anonymous.
        /// </summary>
        internal SafeLogger ForRead(string correlationId)
        {
            // Null or empty gives back this same wrapper, so no empty "[] " tag is ever added.
            return string.IsNullOrEmpty(correlationId)
                ? this
                : new SafeLogger(_inner, _poison, "[" + correlationId + "] ");
        }

        internal bool IsEnabled(BarVisionLogLevel level)
        {
            // Once tripped, the inner logger is never consulted again, not even for IsEnabled.
            if (_poison.Tripped)
            {
                return false;
            }

            try
            {
                return _inner.IsEnabled(level);
            }
            catch
            {
                _poison.Tripped = true;
                return false;
            }
        }

        internal void Log(BarVisionLogLevel level, string message, Exception exception = null)
        {
            if (_poison.Tripped)
            {
                return;
            }

            try
            {
                // The tag is added inside the try so a failure while building the message poisons
                // the wrapper too, rather than escaping.
                if (_prefix.Length > 0)
                {
                    message = _prefix + message;
                }

                // The inner logger's own level check runs here as well, so callers that skip
                // IsEnabled still get filtered.
                if (_inner.IsEnabled(level))
                {
                    _inner.Log(level, message, exception);
                }
            }
            catch
            {
                // The exception is swallowed on purpose: logging must never throw into the
                // library.
                _poison.Tripped = true;
            }
        }

        /// <summary>One flag shared by a logger and its correlated children, so a failure in one poisons them all.</summary>
        private sealed class PoisonFlag
        {
            /// <summary>
            /// A plain field with no synchronization; several threads may each see it unset and
            /// each call the inner logger once before it trips.
            /// </summary>
            internal bool Tripped;
        }
    }
}
