/*
 * Checks two parts of document editing without a server. MonitoringDocumentLauncher reports each
 * change of a watched file's last write time to the item's handler until that handler clears
 * ContinueMonitoring. CheckInLocalDocumentPrompt maps its radio buttons to a result.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Forms;
using Dravobex.ContentCentral.ContentDirector.Domain;
using Dravobex.ContentCentral.ContentDirector.UI.Forms;
using Xunit;

namespace Dravobex.ContentCentral.ContentDirector.Tests
{
    /// <summary>
    /// What happens to a document being edited, short of the server: each save asks the user, who checks it in,
    /// discards it or keeps editing.
    /// </summary>
    public class EditDocumentRulesTests
    {
        public EditDocumentRulesTests()
        {
            // Calling the empty Ensure runs DirectorHome's static constructor first, so the
            // profile folder is set before any program type reads it.
            DirectorHome.Ensure();
        }

        [Fact]
        public void Each_save_is_reported_until_the_handler_is_done_with_the_document()
        {
            string path = Path.Combine(DirectorHome.Root, Guid.NewGuid().ToString("N") + ".docx");
            File.WriteAllText(path, "draft");
            var item = new MonitoringDocumentLauncher.LaunchItem(new LocalDocument { LocalFilePath = path, UserId = Guid.NewGuid(), DocumentMajorId = Guid.NewGuid() });
            var saves = new BlockingCollection<MonitoringDocumentLauncher.LastWriteTimeChangedEventArgs>();
            bool keepEditing = true;
            // The event may be raised on another thread, so each one goes into a
            // BlockingCollection that the test waits on with a timeout.
            item.LastWriteTimeChanged += (sender, e) => { e.ContinueMonitoring = keepEditing; saves.Add(e); };
            new MonitoringDocumentLauncher().Add(item, false);

            MonitoringDocumentLauncher.LastWriteTimeChangedEventArgs save;
            // Each change moves the time a further minute ahead, so every write differs from the
            // one before it.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
            Assert.True(saves.TryTake(out save, 5000));
            keepEditing = false;
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(2));
            Assert.True(saves.TryTake(out save, 5000));
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(3));
            // The second save was answered with ContinueMonitoring false, so the third must not
            // arrive; the shorter wait only bounds that check.
            Assert.False(saves.TryTake(out save, 2500));
        }

        [Fact]
        public void The_check_in_prompt_answers_check_in_unless_discard_or_keep_is_chosen()
        {
            using (var prompt = new CheckInLocalDocumentPrompt(false, "Quote.docx"))
            {
                prompt.Show();
                // With no radio button changed, the prompt answers CheckIn.
                Assert.Equal(CheckInLocalDocumentPromptResult.CheckIn, prompt.CheckInLocalDocumentPromptResult);
                ((RadioButton)prompt.Controls.Find("uxDiscardLocalRadio", true)[0]).Checked = true;
                Assert.Equal(CheckInLocalDocumentPromptResult.Delete, prompt.CheckInLocalDocumentPromptResult);
                ((RadioButton)prompt.Controls.Find("uxKeepLocalRadio", true)[0]).Checked = true;
                Assert.Equal(CheckInLocalDocumentPromptResult.Keep, prompt.CheckInLocalDocumentPromptResult);
                prompt.Close();
            }
        }
    }
}
