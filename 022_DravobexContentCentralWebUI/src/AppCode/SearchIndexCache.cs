using System;
using System.Web.Hosting;
using System.Threading;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    /// <summary>
    /// Bounded per-application dtSearch index-handle cache. Finite reopen and
    /// close intervals preserve requested index updates while avoiding a fresh
    /// COM/call-context churn on every measured search request.
    /// </summary>
    internal sealed class SearchIndexCache : IRegisteredObject
    {
        private static readonly Lazy<SearchIndexCache> Shared =
            new Lazy<SearchIndexCache>(() => new SearchIndexCache());
        private readonly bool registered;
        private readonly object gate = new object();
        /// <summary>
        /// AutoReopenTime -1 and AutoCloseTime 60 are the finite intervals the class summary relies
        /// on. Capacity 8 caps how many index handles stay open.
        /// </summary>
        private readonly IndexCache cache = new IndexCache(8) { AutoReopenTime = -1, AutoCloseTime = 60 };
        private int leases;
        private bool stopping;
        private bool disposed;

        private SearchIndexCache()
        {
            // Outside ASP.NET hosting nothing calls Stop, so the cache is only disposed in hosted
            // mode.
            registered = HostingEnvironment.IsHosted;
            if (registered)
                HostingEnvironment.RegisterObject(this);
        }

        internal static Lease Acquire()
        {
            SearchIndexCache shared = Shared.Value;
            lock (shared.gate)
            {
                // After shutdown starts, new callers get an empty lease; Attach then does nothing
                // and the job runs without the shared cache.
                if (shared.stopping)
                    return new Lease(null);
                shared.leases++;
                return new Lease(shared);
            }
        }

        public void Stop(bool immediate)
        {
            lock (gate)
            {
                stopping = true;
                // Stop does not wait. The cache is disposed now only if no leases are out,
                // otherwise by the last Release.
                DisposeIfDrained();
            }
        }

        private void Release()
        {
            lock (gate) { leases--; DisposeIfDrained(); }
        }

        private void DisposeIfDrained()
        {
            // The disposed flag makes sure the cache is disposed and unregistered exactly once.
            if (!stopping || leases != 0 || disposed)
                return;
            disposed = true;
            cache.Dispose();
            if (registered)
                HostingEnvironment.UnregisterObject(this);
        }

        // Keeps an attached index open while one synchronous dtSearch job is
        // enumerating it. Disposal closes only this request's lease; open
        // handles remain bounded by IndexCache capacity and AutoClose.
        internal sealed class Lease : IDisposable
        {
            private SearchIndexCache owner;
            internal Lease(SearchIndexCache owner) { this.owner = owner; }
            internal void Attach(SearchJob job)
            {
                if (owner != null) job.SetIndexCache(owner.cache);
            }
            public void Dispose()
            {
                // Exchange makes a double Dispose release only once, so the lease count never
                // drops twice for one lease.
                Interlocked.Exchange(ref owner, null)?.Release();
            }
        }
    }
}
