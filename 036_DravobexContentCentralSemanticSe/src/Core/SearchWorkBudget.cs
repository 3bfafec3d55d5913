/*
 * Bounds one search in time through a linked cancellation token and an independent stopwatch, and
 * hands out shorter child budgets for individual stages.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>Bounds one search with a time limit linked to the caller's cancellation.</summary>
    public sealed class SearchWorkBudget : IDisposable
    {
        private readonly TimeSpan _limit;
        private readonly CancellationTokenSource _cancellation;
        private readonly Stopwatch _clock = Stopwatch.StartNew();

        public SearchWorkBudget(TimeSpan limit, CancellationToken cancellationToken)
        {
            // CancelAfter accepts at most Int32.MaxValue milliseconds, so longer or non-positive
            // limits are rejected up front.
            if (limit <= TimeSpan.Zero || limit.TotalMilliseconds > Int32.MaxValue)
                throw new ArgumentOutOfRangeException("limit");
            _limit = limit;
            // Stage-local timeouts must not cancel the caller's token.
            _cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _cancellation.CancelAfter(limit);
        }

        public CancellationToken Token { get { return _cancellation.Token; } }
        public TimeSpan Remaining
        {
            get
            {
                // Measured by the stopwatch, so expiry shows even before the CancelAfter timer
                // fires.
                var elapsed = _clock.Elapsed;
                return elapsed >= _limit ? TimeSpan.Zero : _limit - elapsed;
            }
        }
        public bool IsExpired
        {
            get { return Token.IsCancellationRequested || Remaining <= TimeSpan.Zero; }
        }

        public void ThrowIfExpired()
        {
            Token.ThrowIfCancellationRequested();
            if (Remaining <= TimeSpan.Zero) throw new OperationCanceledException(
                "Search exceeded its work budget.", Token);
        }

        public int GetTimeoutSeconds()
        {
            ThrowIfExpired();
            // Rounds up with a floor of one: 1.2 s remaining gives 2.
            return Math.Max(1, (int)Math.Ceiling(Remaining.TotalSeconds));
        }

        public SearchWorkBudget CreateStage(TimeSpan maximum)
        {
            ThrowIfExpired();
            // The child takes the smaller of the remaining time and maximum and links to this
            // budget's token, so cancelling the parent cancels the child; the caller must dispose
            // it.
            return new SearchWorkBudget(Remaining < maximum ? Remaining : maximum, Token);
        }

        public void Dispose()
        {
            _cancellation.Dispose();
        }
    }
}
