/*
 * Runs a folder capture job against the InMemoryDatabase. Import must empty the watched and
 * working folders and save one CaptureJobInputItem row per file in last-write order, with the file
 * bytes in a separate data table and the job's import time recorded. A second test checks how
 * GetLengthCompliantPath shortens an over-long path and when it gives up.
 */
using System;
using System.IO;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.Importers;
using Dravobex.ContentCentral.Tests;
using Xunit;

namespace Dravobex.ContentCentral.CaptureService.Tests
{
    public class FolderImportTests
    {
        [Fact]
        public void TheFilesOfAFolderJobGoIntoTheCaptureQueueOldestFirst()
        {
            InMemoryDatabase database = InMemoryDatabase.Install();
            string folder = TestJobs.NewFolder();
            File.WriteAllBytes(Path.Combine(folder, "second.pdf"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(folder, "first.tif"), new byte[] { 4, 5 });
            // The file named first is two minutes old and the other one minute, so it must be
            // imported first even though it was written second.
            File.SetLastWriteTimeUtc(Path.Combine(folder, "second.pdf"), DateTime.UtcNow.AddMinutes(-1));
            File.SetLastWriteTimeUtc(Path.Combine(folder, "first.tif"), DateTime.UtcNow.AddMinutes(-2));
            var processor = TestJobs.Processor(CaptureInputSource.Folder, CaptureDescriptorType.None, CaptureProcessingType.Image, folder);

            ItemImporterBase.CreateInstance(processor).ImportNewCaptureItems(false, 0);

            // Import leaves no file behind in either the watched folder or the processor's working
            // folder.
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Empty(Directory.GetFiles(processor.WorkingFolder));
            var items = database.Saved("CaptureJobInputItem");
            Assert.Equal(new[] { "first.tif", "second.pdf" }, items.Select(row => (string)row["Name"]));
            Assert.All(items, row => Assert.Equal(processor.CaptureJob.Id.Value, (Guid)row["CaptureJobId"]));
            // The first saved data row holds the older file's bytes, so data rows follow the same
            // order as the item rows.
            Assert.Equal(new byte[] { 4, 5 }, (byte[])database.Saved("CaptureJobInputItemData")[0]["ItemData"]);
            // The single job row is saved with its last import time set.
            Assert.NotNull(database.Saved("CaptureJob").Single()["LastImportTimeUtc"]);
        }

        [Fact]
        public void OnlyTheFileNameIsShortenedToThePathLimit()
        {
            // A 100-character directory under the temp path is joined to a 204-character file
            // name, so the path is well over the limit.
            string directory = Path.Combine(Path.GetTempPath(), new string('d', 100));
            string longPath = Path.Combine(directory, new string('n', 200) + ".pdf");

            string shortened = ItemImporterBase.GetLengthCompliantPath(longPath);

            // The result is 259 characters long. The directory is kept whole and only the name is
            // cut, still ending in the .pdf extension.
            Assert.Equal(259, shortened.Length);
            Assert.Equal(directory, Path.GetDirectoryName(shortened));
            Assert.EndsWith("nnn.pdf", shortened);
            // When the directory alone is too long, cutting the name cannot help, so
            // PathTooLongException is thrown.
            Assert.Throws<PathTooLongException>(() => ItemImporterBase.GetLengthCompliantPath(Path.Combine(new string('d', 300), "a.pdf")));
        }
    }
}
