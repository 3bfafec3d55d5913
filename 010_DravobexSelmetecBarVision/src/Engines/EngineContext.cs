/*
 * Carries one scan's options and logger together with a cancellation token and a UTC deadline, so
 * engines can poll between units of work. IsExpired combines both stop conditions, while
 * IsCancelled and ThrowIfCancelled look only at the token, so a passed deadline never throws.
 */
using System;
using System.Threading;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>Per-scan state handed to every engine: options, logging, cancellation and deadline.</summary>
    internal sealed class EngineContext
    {
        private readonly CancellationToken _cancellationToken;
        /// <summary>
        /// Compared with DateTime.UtcNow, so the caller must pass a UTC time; a local time would
        /// shift the deadline by the zone offset.
        /// </summary>
        private readonly DateTime _deadlineUtc;

        internal EngineContext(BarVisionOptions options, SafeLogger logger,
            CancellationToken cancellationToken, DateTime deadlineUtc)
        {
            Options = options;
            Logger = logger;
            _cancellationToken = cancellationToken;
            _deadlineUtc = deadlineUtc;
        }

        internal BarVisionOptions Options { get; }

        internal SafeLogger Logger { get; }

        /// <summary>True once cancellation was requested or the deadline has passed.</summary>
        internal bool IsExpired =>
            _cancellationToken.IsCancellationRequested || DateTime.UtcNow >= _deadlineUtc;

        internal bool IsCancelled => _cancellationToken.IsCancellationRequested;

        internal void ThrowIfCancelled()
        {
            _cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
