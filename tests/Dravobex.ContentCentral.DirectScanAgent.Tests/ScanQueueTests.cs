/*
 * Checks TWAIN_Controller's page queue without a scanner. Pages come from picked files or from
 * files another agent writes into the queue folder, and GetNextImageFromQueue hands them out in
 * order. MarkAcquirePending and EndPendingAcquire bracket each scan, and a cancel or an error
 * given at the end is thrown by the next dequeue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Dravobex.ContentCentral.DirectScanAgent.GDPicture;
using Dravobex.ContentCentral.DirectScanAgent.TWAIN;
using Xunit;

namespace Dravobex.ContentCentral.DirectScanAgent.Tests
{
    public class ScanQueueTests
    {
        public ScanQueueTests()
        {
            AgentHome.Ensure();
        }

        [Fact]
        public void Picked_files_are_queued_as_pages_and_each_handed_out_once()
        {
            string folder = AgentHome.NewFolder();
            AgentHome.SavePage(Path.Combine(folder, "a.png"), Color.White);
            AgentHome.SavePage(Path.Combine(folder, "b.png"), Color.Yellow);
            // The controller's queue folder is separate from the folder the pages are picked from.
            TWAIN_Controller twain = new TWAIN_Controller(AgentHome.NewFolder());

            twain.MarkAcquirePending();
            twain.AcquireFromTWAINSource(
                new TWAIN_Controller.TwainDevice(TWAIN_Controller.FolderDeviceSourceName, false, null, null, null, null, null),
                Guid.NewGuid(), new List<string> { Path.Combine(folder, "a.png"), Path.Combine(folder, "b.png") });

            bool last;
            // last is false until the final page, and one call past the final page throws
            // NoMoreImagesException.
            TWAIN_Controller.Image first = twain.GetNextImageFromQueue(out last);
            Assert.Equal(1, first.PageNumber);
            Assert.False(last);
            Assert.True(File.Exists(first.LocalFilePath));
            Assert.Equal(2, twain.GetNextImageFromQueue(out last).PageNumber);
            Assert.True(last);
            Assert.Throws<TWAIN_Controller.NoMoreImagesException>(() => twain.GetNextImageFromQueue(out last));
        }

        [Fact]
        public void One_scan_at_a_time_and_a_cancel_or_failure_is_reported_after_it()
        {
            TWAIN_Controller twain = new TWAIN_Controller(AgentHome.NewFolder());
            bool last;

            twain.MarkAcquirePending();
            // A second MarkAcquirePending while one is pending throws; the later one that succeeds
            // shows that EndPendingAcquire clears it.
            Assert.Throws<InvalidOperationException>(() => twain.MarkAcquirePending());
            twain.Cancel(Guid.NewGuid());
            twain.EndPendingAcquire(null);
            Assert.Throws<TWAIN_Controller.UserCancelledException>(() => twain.GetNextImageFromQueue(out last));

            twain.MarkAcquirePending();
            twain.EndPendingAcquire("The paper jammed.");
            // Assert.Throws matches the exact type, so the error text must come back in a plain
            // Exception.
            Assert.Equal("The paper jammed.", Assert.Throws<Exception>(() => twain.GetNextImageFromQueue(out last)).Message);
        }

        [Fact]
        public void Pages_the_companion_agent_writes_are_queued_in_name_order_once_finished()
        {
            string queue = AgentHome.NewFolder();
            Guid scan = Guid.NewGuid();
            TWAIN_Controller twain = new TWAIN_Controller(queue);
            twain.MarkAcquirePending();
            // The pages are written out of name order, and the .tmp file is one still being
            // written.
            AgentHome.SavePage(Path.Combine(queue, scan.ToString("N") + "_0002.png"), Color.White);
            AgentHome.SavePage(Path.Combine(queue, scan.ToString("N") + "_0001.png"), Color.White);
            File.WriteAllText(Path.Combine(queue, scan.ToString("N") + "_0003.png.tmp"), "still being written");

            int next = 1;
            // next is passed by ref so page numbering carries over between calls; the second call
            // finds nothing new and returns 0, with the .tmp file still left out.
            Assert.Equal(2, twain.IngestCompanionPages(scan, ref next));
            Assert.Equal(0, twain.IngestCompanionPages(scan, ref next));
            twain.EndPendingAcquire(null);

            bool last;
            TWAIN_Controller.Image first = twain.GetNextImageFromQueue(out last);
            // The first page handed out is _0001 even though _0002 was written first, so pages
            // follow name order and not write order.
            Assert.EndsWith("_0001.png", first.LocalFilePath);
            Assert.Equal(1, first.PageNumber);
            Assert.Equal(GdPictureProcessor.SaveFormatType.PNG, first.Format);
            Assert.Equal(2, twain.GetNextImageFromQueue(out last).PageNumber);
            Assert.True(last);
        }
    }
}
