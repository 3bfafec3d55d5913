/*
 * Builds a capture job in memory with fresh ids and the given source, descriptor and processing
 * type, and wraps it in a JobProcessor. The processor then gets two newly created temporary
 * folders of its own: one for work and one for items it cannot process.
 */
using System;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CaptureService.JobProcessors;

namespace Dravobex.ContentCentral.CaptureService.Tests
{
    internal static class TestJobs
    {
        /// <summary>A capture job as the service would load it, and its processor with working folders of the test.</summary>
        internal static JobProcessor Processor(CaptureInputSource source, CaptureDescriptorType descriptor, CaptureProcessingType processing, string folder = null)
        {
            CaptureJob job = new CaptureJob();
            job.AddNew();
            job.Id = Guid.NewGuid();
            job.DocTypeId = Guid.NewGuid();
            job.InputSourceEnum = source;
            job.DescriptorTypeEnum = descriptor;
            job.ProcessingTypeEnum = processing;
            // folder defaults to null; the factory tests in this document never pass one.
            job.Folder = folder;
            job.ProcessSubfolders = false;
            job.Priority = 2;

            // The delegate passed here always returns false, and the message callback ignores
            // everything it receives, so the processor runs with no outside signal and no output.
            JobProcessor processor = new JobProcessor(job, ContentCentralEdition.Enterprise, null, () => false, (message, type) => { }, 0, false);
            processor.WorkingFolder = NewFolder();
            processor.UnprocessableFolderBase = NewFolder();
            return processor;
        }

        /// <summary>
        /// Each call joins the temp path with a random file name and creates that directory before
        /// returning, so callers always get an existing, empty folder.
        /// </summary>
        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "capture-test-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
