/*
 * Records an import pass for a database capture job: it stamps the job's last import time with the
 * current UTC time and saves it, without reading either throttling argument.
 */
using System;

using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
    public class DatabaseItemImporter : ItemImporterBase
    {
        // constructors
        public DatabaseItemImporter(JobProcessor jobProcessor) : base(jobProcessor)
        {
        }

        // public methods
        public override void ImportNewCaptureItems(
            bool captureThrottlingEnabled,
            int throttleSizeInMB)
        {
            // update the last import
            _jobProcessor.CaptureJob.LastImportTimeUtc = DateTime.UtcNow;
            // Saving here stores the new timestamp on the job record.
            _jobProcessor.CaptureJob.Save();
        }
    }
}
