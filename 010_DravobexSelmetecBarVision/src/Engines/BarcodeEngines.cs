using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// Registry through which classical-decoder bridge adapters attach to
    /// <see cref="Barcodes"/>. Thread-safe; registration is additive and
    /// deduplicated by <see cref="IBarcodeEngineAdapter.Name"/>, ignoring case.
    /// </summary>
    public static class BarcodeEngines
    {
        private static readonly object Gate = new object();
        /// <summary>
        /// Replaced wholesale under the lock and never mutated in place, so readers of Registered
        /// see a consistent array without locking.
        /// </summary>
        private static IBarcodeEngineAdapter[] _adapters = Array.Empty<IBarcodeEngineAdapter>();

        public static void Register(IBarcodeEngineAdapter adapter)
        {
            if (adapter == null)
            {
                throw new ArgumentNullException(nameof(adapter));
            }

            lock (Gate)
            {
                // A second adapter whose name matches an existing one, ignoring case, is silently
                // ignored; the first registration wins.
                foreach (IBarcodeEngineAdapter existing in _adapters)
                {
                    if (string.Equals(existing.Name, adapter.Name,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                }

                // Copy-on-write: a snapshot already handed out through Registered keeps its old
                // contents after a later Register or Clear.
                IBarcodeEngineAdapter[] copy = new IBarcodeEngineAdapter[_adapters.Length + 1];
                Array.Copy(_adapters, copy, _adapters.Length);
                copy[_adapters.Length] = adapter;
                _adapters = copy;
            }
        }

        /// <summary>
        /// Removes every registered adapter.
        /// </summary>
        public static void Clear()
        {
            lock (Gate)
            {
                _adapters = Array.Empty<IBarcodeEngineAdapter>();
            }
        }

        /// <summary>An immutable snapshot of the registered adapters.</summary>
        public static IReadOnlyList<IBarcodeEngineAdapter> Registered => _adapters;
    }

    /// <summary>An adapter made schedulable by the shared pipeline.</summary>
    internal sealed class AdapterEngine : IBarcodeEngine
    {
        private readonly IBarcodeEngineAdapter _adapter;

        internal AdapterEngine(IBarcodeEngineAdapter adapter)
        {
            _adapter = adapter;
        }

        public string Name => _adapter.Name;

        public Symbology Supported => _adapter.Supported;

        public bool IsAvailable => _adapter.IsAvailable;

        public bool RequiresExclusiveAccess => _adapter.RequiresExclusiveAccess;

        public EngineCost Cost => _adapter.Cost;

        /// <summary>
        /// True because the adapter reports its own location or none, so the pipeline does not
        /// locate the symbol for it.
        /// </summary>
        public bool LocatesOwnBarcodes => true;

        internal IBarcodeEngineAdapter Adapter => _adapter;

        public IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context)
        {
            // Intersect here so every adapter is asked only for the requested
            // symbologies, whatever the implementation's own discipline.
            Symbology symbologies = context.Options.Symbologies & _adapter.Supported;
            // When the requested set and the adapter's set share nothing, the adapter is not
            // called at all.
            if (symbologies == Symbology.None)
            {
                return Array.Empty<EngineRead>();
            }

            IReadOnlyList<AdapterRead> results = _adapter.Read(image, symbologies);
            // A null result list is treated the same as no reads.
            if (results == null || results.Count == 0)
            {
                return Array.Empty<EngineRead>();
            }

            var reads = new List<EngineRead>(results.Count);
            foreach (AdapterRead result in results)
            {
                // Null entries and empty values are skipped rather than failing the whole scan.
                if (result is null || string.IsNullOrEmpty(result.Value))
                {
                    continue;
                }

                // Adapter reads always begin at Low. No adapter can self-certify High.
                reads.Add(new EngineRead(
                    result.Value,
                    result.Symbology,
                    result.Region,
                    ConfidenceLevel.Low,
                    _adapter.Name,
                    1,
                    false));
            }

            return reads;
        }
    }
}
