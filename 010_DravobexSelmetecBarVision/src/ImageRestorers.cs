using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Registry of image restorers — plug-in repair steps built from the
    /// caller's own knowledge of its images, extended by callers rather than
    /// by the library.
    ///
    /// The library ships with no restorers registered. Register them once,
    /// up front, typically at application start.
    /// </summary>
    public static class ImageRestorers
    {
        private static readonly object Gate = new object();
        private static IImageRestorer[] _restorers = Array.Empty<IImageRestorer>();

        /// <summary>
        /// Registers a restorer. Registration order is application order, so
        /// register independent concerns before ones that build on them.
        /// A restorer whose Name matches an already registered one
        /// (ignoring case) is ignored.
        /// </summary>
        public static void Register(IImageRestorer restorer)
        {
            if (restorer == null)
            {
                throw new ArgumentNullException(nameof(restorer));
            }

            lock (Gate)
            {
                // Names are compared while holding the lock, so two concurrent registrations under
                // one name cannot both be added.
                foreach (var existing in _restorers)
                {
                    if (string.Equals(existing.Name, restorer.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                }

                var next = new IImageRestorer[_restorers.Length + 1];
                Array.Copy(_restorers, next, _restorers.Length);
                // Appended at the end, the reverse of ImageCodecs: the earliest registration runs
                // first.
                next[_restorers.Length] = restorer;
                // Copy-on-write, like the codec registry: a reader holding the old array is never
                // affected.
                _restorers = next;
            }
        }

        /// <summary>
        /// Removes every registered restorer. Exists for tests; production
        /// applications register once at startup and leave them.
        /// </summary>
        public static void Clear()
        {
            lock (Gate)
            {
                _restorers = Array.Empty<IImageRestorer>();
            }
        }

        /// <summary>The restorers, in application order.</summary>
        public static IReadOnlyList<IImageRestorer> Registered
        {
            get { return _restorers; }
        }
    }
}
