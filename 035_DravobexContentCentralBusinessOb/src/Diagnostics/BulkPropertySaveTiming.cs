using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// Times the phases of a bulk document property save. It is off unless the appSetting
    /// BulkPropertySaveTiming is "true"; then every measured phase is logged with its elapsed
    /// milliseconds, and a batch of saved documents (BeginBatch/BeginItem) logs one summary
    /// with the phase totals of its items.
    /// </summary>
    public static class BulkPropertySaveTiming
    {
        private const string Category = "Workflow";

        /// <summary>
        /// Items of a batch beyond this many are counted but not measured, which bounds the work
        /// done for telemetry on very large batches.
        /// </summary>
        public const int MaxMeasuredItemsPerBatch = 1000;

        /// <summary>
        /// The batch and item being saved on this thread; phases measured while they are open are
        /// added to their totals.
        /// </summary>
        [ThreadStatic]
        private static Batch currentBatch;

        [ThreadStatic]
        private static Item currentItem;

        public static bool IsEnabled
        {
            get
            {
                return string.Equals(ConfigurationManager.AppSettings["BulkPropertySaveTiming"], "true",
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Measures the phase until the returned object is disposed; null (nothing to dispose)
        /// when timing is off.
        /// </summary>
        public static Measurement Measure(BulkPropertySaveStage stage)
        {
            return Measure(stage, false);
        }

        /// <summary>
        /// With startLater the clock runs only from Start() to Dispose, so a phase can end a block
        /// that began earlier (e.g. only the final commit of a transaction).
        /// </summary>
        public static Measurement Measure(BulkPropertySaveStage stage, bool startLater)
        {
            return IsEnabled ? new Measurement(stage, startLater) : null;
        }

        public static Batch BeginBatch()
        {
            return BeginBatch(null);
        }

        /// <summary>
        /// Starts a batch of item saves on this thread. The batch is always returned (it only
        /// counts when timing is off) and ends when disposed.
        /// </summary>
        public static Batch BeginBatch(string correlationId)
        {
            Batch batch = new Batch(correlationId, IsEnabled, currentBatch);
            currentBatch = batch;
            return batch;
        }

        /// <summary>
        /// Starts the save of one item of the current batch; never null.
        /// </summary>
        public static Item BeginItem()
        {
            Item item = new Item(currentBatch, currentItem);
            currentItem = item;
            return item;
        }

        /// <summary>
        /// Logs the timing of one bulk save request. False when timing is off or the entry could
        /// not be written; it never throws.
        /// </summary>
        public static bool TryWriteRequestTiming(BulkPropertySaveRequestTiming timing)
        {
            if (timing == null || !IsEnabled)
            {
                return false;
            }

            try
            {
                LogHelper.Log(timing.ToString(), TraceEventType.Information, Category);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static void Write(string message)
        {
            try
            {
                LogHelper.Log(message, TraceEventType.Verbose, Category);
            }
            catch
            {
                // Timing is telemetry only and never fails the save.
            }
        }

        public sealed class Measurement : IDisposable
        {
            private readonly BulkPropertySaveStage stage;
            private readonly Stopwatch stopwatch = new Stopwatch();
            private bool started;
            private bool disposed;

            internal Measurement(BulkPropertySaveStage stage, bool startLater)
            {
                this.stage = stage;
                if (!startLater)
                {
                    this.Start();
                }
            }

            public void Start()
            {
                this.started = true;
                this.stopwatch.Start();
            }

            public void Dispose()
            {
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                this.stopwatch.Stop();

                // A deferred measurement that never started measured nothing.
                if (!this.started)
                {
                    return;
                }

                long ms = this.stopwatch.ElapsedMilliseconds;
                Item item = currentItem;
                if (item != null && item.Measured)
                {
                    item.Add(this.stage, ms);
                }
                else
                {
                    Write(string.Format("Bulk property save {0}: {1} ms", this.stage, ms));
                }
            }
        }

        public sealed class Batch : IDisposable
        {
            private readonly string correlationId;
            private readonly bool enabled;
            private readonly Batch outer;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();
            private readonly Dictionary<BulkPropertySaveStage, long> stageTotals = new Dictionary<BulkPropertySaveStage, long>();
            private bool disposed;

            internal Batch(string correlationId, bool enabled, Batch outer)
            {
                this.correlationId = correlationId;
                this.enabled = enabled;
                this.outer = outer;
            }

            /// <summary>
            /// Items whose phases were measured.
            /// </summary>
            public int AdmittedItemCount { get; private set; }

            /// <summary>
            /// Items saved without measurement (timing off or over MaxMeasuredItemsPerBatch).
            /// </summary>
            public int DroppedItemCount { get; private set; }

            public int SucceededItemCount { get; private set; }

            internal bool TryAdmit()
            {
                if (!this.disposed && this.enabled && this.AdmittedItemCount < MaxMeasuredItemsPerBatch)
                {
                    this.AdmittedItemCount++;
                    return true;
                }
                this.DroppedItemCount++;
                return false;
            }

            internal void AddItem(Dictionary<BulkPropertySaveStage, long> itemStages, bool succeeded)
            {
                foreach (KeyValuePair<BulkPropertySaveStage, long> pair in itemStages)
                {
                    long total;
                    this.stageTotals.TryGetValue(pair.Key, out total);
                    this.stageTotals[pair.Key] = total + pair.Value;
                }
                if (succeeded)
                {
                    this.SucceededItemCount++;
                }
            }

            public void Dispose()
            {
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                this.stopwatch.Stop();
                if (currentBatch == this)
                {
                    currentBatch = this.outer;
                }

                if (!this.enabled)
                {
                    return;
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Bulk property save batch{0}: {1} ms, {2} items measured ({3} succeeded), {4} not measured",
                    string.IsNullOrEmpty(this.correlationId) ? "" : " " + this.correlationId,
                    this.stopwatch.ElapsedMilliseconds, this.AdmittedItemCount, this.SucceededItemCount, this.DroppedItemCount);
                foreach (KeyValuePair<BulkPropertySaveStage, long> pair in this.stageTotals.OrderBy(p => p.Key))
                {
                    sb.AppendFormat("; {0} {1} ms", pair.Key, pair.Value);
                }
                Write(sb.ToString());
            }
        }

        public sealed class Item : IDisposable
        {
            private readonly Batch batch;
            private readonly Item outer;
            private readonly Dictionary<BulkPropertySaveStage, long> stages = new Dictionary<BulkPropertySaveStage, long>();
            private bool succeeded;
            private bool disposed;

            internal Item(Batch batch, Item outer)
            {
                this.batch = batch;
                this.outer = outer;
                this.Measured = batch != null && batch.TryAdmit();
            }

            /// <summary>
            /// True when the item's phases are added to its batch.
            /// </summary>
            public bool Measured { get; private set; }

            public void SetSucceeded(bool succeeded)
            {
                this.succeeded = succeeded;
            }

            internal void Add(BulkPropertySaveStage stage, long milliseconds)
            {
                long total;
                this.stages.TryGetValue(stage, out total);
                this.stages[stage] = total + milliseconds;
            }

            public void Dispose()
            {
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                if (currentItem == this)
                {
                    currentItem = this.outer;
                }

                if (this.Measured)
                {
                    this.batch.AddItem(this.stages, this.succeeded);
                }
            }
        }
    }
}
