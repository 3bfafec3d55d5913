using System;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    /// <summary>
    /// Micro-cached "does this install have any retained registration row(s)"
    /// check, so hot per-request guards do not read the database on every
    /// request.
    ///
    /// <para><b>Cache TTL.</b> 30 seconds, measured in-process per worker
    /// via <see cref="DateTime.UtcNow"/>, matching the TTL used by
    /// <see cref="LicenseGate"/>.</para>
    ///
    /// <para><b>Invalidation.</b> <see cref="InvalidateCache"/> evicts the
    /// cached answer so the same worker that just mutated the table
    /// reads the new state on the next call. Other workers converge
    /// within the TTL window.</para>
    /// </summary>
    public static class InstallRegistrationGate
    {
        /// <summary>
        /// Example: a value read at 12:00:00 is served until 12:00:29.999, and the first call at
        /// 12:00:30 reads the source again.
        /// </summary>
        private static readonly TimeSpan CacheTtl = TimeSpan.FromSeconds(30);
        private static readonly object _lock = new object();
        private static bool? _lastResult;
        private static DateTime _lastResultUtc = DateTime.MinValue;

        // _dataSource is the actual DB probe. Tests swap it via
        // SetDataSourceForTests so the TTL and the invalidation hook can
        // be exercised without a reachable database.
        internal static Func<bool> _dataSource = () =>
        {
            var coll = new AdmInstallRegistrationCollection();
            coll.LoadAll();
            return coll.Count > 0;
        };

        /// <summary>
        /// True if the SB_ADM_InstallRegistration table has at least one
        /// row. Cached in-process with a 30s TTL, measured via
        /// <see cref="DateTime.UtcNow"/>. Read inside a lock so parallel
        /// request threads on the same worker coordinate on the cache
        /// evict-then-refresh handoff.
        /// </summary>
        public static bool HasRegistration()
        {
            lock (_lock)
            {
                DateTime now = DateTime.UtcNow;
                if (_lastResult.HasValue && (now - _lastResultUtc) < CacheTtl)
                    return _lastResult.Value;

                // The source is queried while the lock is held, so concurrent callers wait on a
                // single database read rather than each issuing their own.
                bool value = _dataSource();
                _lastResult = value;
                // The timestamp is taken after the read, so a slow query does not shorten the
                // cache window.
                _lastResultUtc = DateTime.UtcNow;
                return value;
            }
        }

        /// <summary>
        /// Evicts the cached result so the next
        /// <see cref="HasRegistration"/> call re-reads the source.
        /// </summary>
        public static void InvalidateCache()
        {
            lock (_lock)
            {
                _lastResult = null;
                _lastResultUtc = DateTime.MinValue;
            }
        }

        // Test-only hook. Swaps the DB-hitting data source with a
        // deterministic fake and clears the cache.
        internal static void SetDataSourceForTests(Func<bool> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            lock (_lock)
            {
                _dataSource = source;
                _lastResult = null;
                _lastResultUtc = DateTime.MinValue;
            }
        }

        // Companion for SetDataSourceForTests: forces the TTL to look
        // expired on the next HasRegistration() call without sleeping.
        internal static void ExpireCacheForTests()
        {
            lock (_lock)
            {
                _lastResultUtc = DateTime.MinValue;
            }
        }
    }
}
