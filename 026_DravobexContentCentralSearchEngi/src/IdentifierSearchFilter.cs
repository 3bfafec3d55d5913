using System;
using System.Collections.Specialized;
using System.Threading;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.SearchEngine
{
    /// <summary>
    /// Creates a resource-owned dtSearch filter from a generated identifier query.
    /// </summary>
    public static class IdentifierSearchFilter
    {
        /// <summary>
        /// Executes a generated dtSearch query and returns its result as a filter.
        /// </summary>
        /// <param name="indexPaths">dtSearch index directories to query.</param>
        /// <param name="request">A generated dtSearch query string.</param>
        /// <returns>A caller-owned filter; dispose it before using another search filter.</returns>
        /// <exception cref="ArgumentException">The request is null or empty.</exception>
        /// <exception cref="TimeoutException">dtSearch could not finish the query.</exception>
        public static SearchFilter Create(
            StringCollection indexPaths,
            string request)
        {
            return Create(indexPaths, request, (SearchJob job) => { });
        }

        /// <summary>
        /// Executes a generated dtSearch query with an index-cache callback.
        /// </summary>
        /// <param name="indexPaths">dtSearch index directories to query.</param>
        /// <param name="request">A generated dtSearch query string.</param>
        /// <param name="attachIndexCache">Attaches shared index handles to the job.</param>
        /// <returns>A caller-owned filter; dispose it before using another search filter.</returns>
        public static SearchFilter Create(
            StringCollection indexPaths,
            string request,
            Action<SearchJob> attachIndexCache)
        {
            return Create(
                indexPaths,
                request,
                attachIndexCache,
                1,
                CancellationToken.None);
        }

        /// <summary>
        /// Executes a generated dtSearch query and exposes cancellation at both managed and native boundaries.
        /// </summary>
        /// <param name="indexPaths">dtSearch index directories to query.</param>
        /// <param name="request">A generated dtSearch query string.</param>
        /// <param name="attachIndexCache">Attaches shared index handles to the job.</param>
        /// <param name="timeoutSeconds">Positive search time limit in seconds.</param>
        /// <param name="cancellationToken">Cooperative cancellation for callers that support it.</param>
        /// <returns>A caller-owned filter; dispose it before using another search filter.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The timeout is not positive.</exception>
        /// <exception cref="TimeoutException">dtSearch could not finish the query.</exception>
        public static SearchFilter Create(
            StringCollection indexPaths,
            string request,
            Action<SearchJob> attachIndexCache,
            int timeoutSeconds,
            CancellationToken cancellationToken)
        {
            // Rejected before any work; the Math.Max below therefore never changes the value.
            if (timeoutSeconds < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(timeoutSeconds));
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (string.IsNullOrEmpty(request))
            {
                throw new ArgumentException(
                    "A generated identifier filter is required.",
                    nameof(request));
            }

            if (attachIndexCache == null)
            {
                throw new ArgumentNullException(nameof(attachIndexCache));
            }

            using (var job = new SearchJob())
            {
                // Runs before the job settings below, so the callback cannot override the index
                // list, request or flags.
                attachIndexCache(job);
                job.IndexesToSearch = indexPaths;
                job.Request = request;
                // Requests only the matching-document filter; no result list is built, and
                // MaxFilesToRetrieve 0 with AutoStopLimit 0 leaves the match count unlimited.
                job.SearchFlags = SearchFlags.dtsSearchFastSearchFilterOnly;
                job.WantResultsAsFilter = true;
                job.TimeoutSeconds = Math.Max(1, timeoutSeconds);
                // Lets the native search observe cancellation during Execute through
                // CheckForAbort.
                job.StatusHandler = new CancellationStatusHandler(cancellationToken);
                job.AutoStopLimit = 0;
                job.MaxFilesToRetrieve = 0;

                cancellationToken.ThrowIfCancellationRequested();
                var completed = job.Execute();
                // Read before error checks so the catch can dispose the filter on every failure
                // path.
                var filter = job.ResultsAsFilter;
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var retryableInterrupt = false;
                    for (var index = 0; index < job.Errors.Count; index++)
                    {
                        var code = job.Errors.Code(index);
                        // Error 122 is tolerated and lets an incomplete job still return its
                        // filter. Error 13 becomes a TimeoutException, and any other code fails.
                        if (code == 122) retryableInterrupt = true;
                        else if (code == 13)
                        {
                            throw new TimeoutException(
                                "Search could not finish. Please try again or select a catalog.");
                        }
                        else throw new InvalidOperationException(
                            "The identifier search filter could not be completed.");
                    }

                    // An incomplete run is accepted only when interrupted by code 122.
                    if (!completed && !retryableInterrupt)
                    {
                        throw new InvalidOperationException(
                            "The identifier search filter could not be completed.");
                    }
                    return filter ??
                        throw new InvalidOperationException(
                            "The identifier search filter was not returned.");
                }
                catch
                {
                    // Ownership passes to the caller only on a successful return; every thrown
                    // path disposes the filter here.
                    filter?.Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Bridges the CancellationToken into dtSearch; the other callbacks are intentionally empty
        /// because only abort polling is needed.
        /// </summary>
        private sealed class CancellationStatusHandler : ISearchStatusHandler
        {
            private readonly CancellationToken token;

            internal CancellationStatusHandler(CancellationToken token)
            {
                this.token = token;
            }

            public void OnFound(SearchResultsItem item)
            {
            }

            public void OnSearchingIndex(string index)
            {
            }

            public void OnSearchingFile(string file)
            {
            }

            public AbortValue CheckForAbort()
            {
                return token.IsCancellationRequested ?
                    AbortValue.CancelImmediately : AbortValue.Continue;
            }
        }
    }
}
