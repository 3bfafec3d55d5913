using System;
using System.Configuration;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// Times the phases of a bulk document property save. It is off unless the appSetting
    /// BulkPropertySaveTiming is "true"; then every measured phase is logged with its elapsed
    /// milliseconds.
    /// </summary>
    public static class BulkPropertySaveTiming
    {
        private const string Category = "Workflow";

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
        public static IDisposable Measure(BulkPropertySaveStage stage)
        {
            return IsEnabled ? new Measurement(stage) : null;
        }

        private sealed class Measurement : IDisposable
        {
            private readonly BulkPropertySaveStage stage;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();
            private bool disposed;

            internal Measurement(BulkPropertySaveStage stage)
            {
                this.stage = stage;
            }

            public void Dispose()
            {
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                this.stopwatch.Stop();
                try
                {
                    LogHelper.Log(string.Format("Bulk property save {0}: {1} ms", this.stage,
                        this.stopwatch.ElapsedMilliseconds), TraceEventType.Verbose, Category);
                }
                catch
                {
                    // Timing is telemetry only and never fails the save.
                }
            }
        }
    }
}
