/*
 * Exercises the message helpers of MicrosoftGraph without reaching a server: each test builds the
 * object from fixed credentials and an empty error callback, then feeds it Message and Recipient
 * objects built in memory. Recipients are read by zero-based index, with null past the end. File
 * attachments give their name and bytes, while other attachment kinds return no data and set their
 * ignored flag. Saving attachments is checked to write each one inside the target folder under its
 * bare file name.
 */
using System;
using System.IO;
using Microsoft.Graph;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
    public class MicrosoftGraphTests
    {
        private static MicrosoftGraph CreateGraph()
        {
            // The last argument takes an exception; the empty lambda here does nothing with it.
            return new MicrosoftGraph("tenant", "application", "secret", "mailbox@example.com", ex => { });
        }

        private static Message MessageWithAttachments(params Attachment[] attachments)
        {
            // Attachments on a Message is a collection page, so the given attachments are wrapped
            // in one page in argument order, which is the order the index-based getters count.
            var page = new MessageAttachmentsCollectionPage();
            page.AddRange(attachments);
            return new Message { Attachments = page };
        }

        [Fact]
        public void RecipientsAreReadByIndexAndFormattedAsNameAndAddress()
        {
            var graph = CreateGraph();
            var recipients = new[]
            {
                new Recipient { EmailAddress = new EmailAddress { Name = "Ann Lee", Address = "ann@example.com" } },
                new Recipient { EmailAddress = new EmailAddress { Name = "Bo", Address = "bo@example.com" } }
            };

            var second = graph.GetEmailAddressFromMessageRecipients(recipients, 1);

            Assert.Equal("bo@example.com", second.Address);
            // Index 2 is one past the end of the two recipients, so null is expected rather than
            // an exception.
            Assert.Null(graph.GetEmailAddressFromMessageRecipients(recipients, 2));
            Assert.Equal("\"Ann Lee\" <ann@example.com>", graph.GetFullRecipientFromEmailAddress(recipients[0].EmailAddress));
        }

        [Fact]
        public void FileAttachmentsGiveTheirBytesAndOtherKindsAreIgnored()
        {
            var graph = CreateGraph();
            var message = MessageWithAttachments(
                new FileAttachment { Name = "invoice.pdf", ContentBytes = new byte[] { 1, 2, 3 } },
                new Attachment { Name = "Forwarded message" });

            Assert.Equal("invoice.pdf", graph.GetAttachmentFilename(message, 0));
            Assert.Equal(new byte[] { 1, 2, 3 }, graph.GetAttachmentData(message, 0, out var fileIgnored));
            Assert.False(fileIgnored);
            // A plain Attachment is not a FileAttachment: no bytes come back and the out flag
            // marks it as ignored.
            Assert.Null(graph.GetAttachmentData(message, 1, out var itemIgnored));
            Assert.True(itemIgnored);
        }

        [Fact]
        public void SaveAllAttachmentsKeepsOnlyTheFileNameOfEachAttachment()
        {
            var graph = CreateGraph();
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            try
            {
                var message = MessageWithAttachments(
                    new FileAttachment { Name = "a.txt", ContentBytes = new byte[] { 65 } },
                    new FileAttachment { Name = "../b.txt", ContentBytes = new byte[] { 66 } });

                graph.SaveAllAttachments(message, Path.Combine(dir, "out"));

                Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));
                Assert.Equal("B", File.ReadAllText(Path.Combine(dir, "out", "b.txt")));
                Assert.False(File.Exists(Path.Combine(dir, "b.txt")));
            }
            finally
            {
                // The recursive delete removes the random folder and whatever the save wrote, even
                // when an assert has failed.
                Directory.Delete(dir, true);
            }
        }
    }
}
