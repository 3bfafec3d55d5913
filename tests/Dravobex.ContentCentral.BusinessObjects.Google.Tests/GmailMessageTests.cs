/*
 * Builds Gmail API message objects by hand and checks what GmailMessage.FromMessage reads from
 * them: headers, addresses, date, bodies and attachments. The attachment tests point a real
 * GmailService at FakeGmailServer, so attachment data is fetched over HTTP by message and
 * attachment ID. The server's list of requested paths then shows which attachments were
 * downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Google.Tests
{
    public class GmailMessageTests
    {
        /// <summary>
        /// Base64url as Gmail sends it, padding included.
        /// </summary>
        private static string Base64Url(string text)
        {
            // Only the two alphabet characters are swapped, and the '=' padding is left in place.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).Replace('+', '-').Replace('/', '_');
        }

        private static MessagePartHeader Header(string name, string value)
        {
            return new MessagePartHeader { Name = name, Value = value };
        }

        /// <summary>
        /// A Content-ID header is added only when one is given; the inline image uses it so the
        /// HTML body can reference it by cid.
        /// </summary>
        private static MessagePart AttachmentPart(string fileName, string attachmentId, string contentId = null)
        {
            var headers = new List<MessagePartHeader>();
            if (contentId != null)
                headers.Add(Header("Content-ID", contentId));
            return new MessagePart
            {
                MimeType = "application/octet-stream",
                Filename = fileName,
                Headers = headers,
                Body = new MessagePartBody { AttachmentId = attachmentId }
            };
        }

        [Fact]
        public void HeadersAreReadWhateverTheirCaseAndAddressesAreSplit()
        {
            // Header names differ in case and Subject appears twice, and the asserts show that
            // names are matched ignoring case and the first value wins. InternalDate is in
            // milliseconds since the Unix epoch, so 86400000 is one day and gives 2 January 1970
            // UTC.
            var message = new Message
            {
                Id = "m1",
                InternalDate = 86400000,
                Payload = new MessagePart
                {
                    MimeType = "text/plain",
                    Headers = new[]
                    {
                        Header("FROM", "\"Ann Lee\" <ann@example.com>"),
                        Header("to", "bo@example.com, \"Cy Dee\" <cy@example.com>"),
                        Header("Subject", "Invoice 42"),
                        Header("subject", "ignored second value")
                    }
                }
            };

            // No GmailService is passed, since only headers and the payload matter here.
            var gmailMessage = GmailMessage.FromMessage(message, new Message(), false, null);

            Assert.Equal("Invoice 42", gmailMessage.Subject);
            Assert.Equal("ann@example.com", gmailMessage.FromAddress);
            Assert.Equal("Ann Lee", gmailMessage.FromName);
            // Quoted display names are split from the addresses: the To header yields both
            // addresses, and the second keeps its quoted name.
            Assert.Equal(new[] { "bo@example.com", "cy@example.com" }, gmailMessage.ToAddresses);
            Assert.Equal("Cy Dee", gmailMessage.ToNames[1]);
            Assert.Empty(gmailMessage.Ccs);
            // With no Cc header, the list is empty while the single Cc value is null.
            Assert.Null(gmailMessage.Cc);
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), gmailMessage.UtcDate);
        }

        [Fact]
        public void BodiesAreDecodedFromTheTopLevelParts()
        {
            var message = new Message
            {
                Payload = new MessagePart
                {
                    MimeType = "multipart/alternative",
                    Headers = new MessagePartHeader[0],
                    Parts = new[]
                    {
                        new MessagePart { MimeType = "text/plain", Body = new MessagePartBody { Data = Base64Url("Hello Ann?") } },
                        new MessagePart { MimeType = "text/html", Body = new MessagePartBody { Data = Base64Url("<p>Hello Ann?</p>") } }
                    }
                }
            };

            // Both top-level parts are decoded from base64url, yet the content type still reports
            // plain text.
            var gmailMessage = GmailMessage.FromMessage(message, new Message(), false, null);

            Assert.Equal("Plain Text", gmailMessage.BodyContentType);
            Assert.Equal("Hello Ann?", gmailMessage.BodyPlainText);
            Assert.Equal("<p>Hello Ann?</p>", gmailMessage.BodyHtml);
        }

        /// <summary>
        /// A message with an inline image referenced by the HTML body, a nested attachment and one whose
        /// name climbs out of the target folder.
        /// </summary>
        private static Message MessageWithAttachments()
        {
            // logo.png carries a Content-ID that the HTML body references as cid:logo@x.
            // report.pdf sits one level down inside multipart/related, and ../escape.txt tries to
            // leave the target folder.
            return new Message
            {
                Id = "m1",
                Payload = new MessagePart
                {
                    MimeType = "multipart/mixed",
                    Headers = new MessagePartHeader[0],
                    Parts = new[]
                    {
                        new MessagePart
                        {
                            MimeType = "multipart/related",
                            Parts = new[]
                            {
                                new MessagePart { MimeType = "text/html", Body = new MessagePartBody { Data = Base64Url("<img src=\"cid:logo@x\">") } },
                                AttachmentPart("logo.png", "att-logo", "<logo@x>"),
                                AttachmentPart("report.pdf", "att-report")
                            }
                        },
                        AttachmentPart("../escape.txt", "att-escape"),
                        AttachmentPart("notes.txt", "att-notes")
                    }
                }
            };
        }

        private static FakeGmailServer StartServer()
        {
            // There is no entry for att-logo, so a fetch of the inline image would get a 404.
            return new FakeGmailServer(new Dictionary<string, string>
            {
                { "/gmail/v1/users/me/messages/m1", "{\"id\":\"m1\"}" },
                { "/gmail/v1/users/me/messages/m1/attachments/att-report", "{\"data\":\"" + Base64Url("PDF") + "\"}" },
                { "/gmail/v1/users/me/messages/m1/attachments/att-notes", "{\"data\":\"" + Base64Url("notes") + "\"}" },
                { "/gmail/v1/users/me/messages/m1/attachments/att-escape", "{\"data\":\"" + Base64Url("outside") + "\"}" }
            });
        }

        private static GmailService CreateService(FakeGmailServer server)
        {
            // BaseUri sends every API call to the fake server instead of Google.
            return new GmailService(new BaseClientService.Initializer { BaseUri = server.BaseUri, ApplicationName = "tests" });
        }

        [Fact]
        public void AttachmentsAreFetchedByIdSkippingInlineImages()
        {
            using (var server = StartServer())
            {
                var gmailMessage = GmailMessage.FromMessage(MessageWithAttachments(), new Message(), true, CreateService(server));

                // The inline logo is left out, and the names come back in alphabetical order
                // rather than in the order of the part tree.
                Assert.Equal(new[] { "../escape.txt", "notes.txt", "report.pdf" }, gmailMessage.AttachmentFileNames);
                // Index 2 is report.pdf in that order, and its data is fetched by attachment ID
                // and decoded.
                Assert.Equal("PDF", Encoding.UTF8.GetString(gmailMessage.GetAttachmentData(2, out var ignored)));
                Assert.False(ignored);
                Assert.DoesNotContain("/gmail/v1/users/me/messages/m1/attachments/att-logo", server.RequestedPaths);
            }
        }

        [Fact]
        public void SaveAllAttachmentsWritesNothingOutsideTheFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Saving into a subfolder means a name that climbs one level would land in dir, which
            // is where the last assert looks for it.
            var target = Path.Combine(dir, "out");
            Directory.CreateDirectory(target);
            try
            {
                using (var server = StartServer())
                {
                    var gmailMessage = GmailMessage.FromMessage(MessageWithAttachments(), new Message(), true, CreateService(server));

                    gmailMessage.SaveAllAttachments(target);
                }

                Assert.Equal("notes", File.ReadAllText(Path.Combine(target, "notes.txt")));
                Assert.Equal("PDF", File.ReadAllText(Path.Combine(target, "report.pdf")));
                Assert.False(File.Exists(Path.Combine(dir, "escape.txt")));
            }
            finally
            {
                // Removes the folder and everything written in it, whether or not the asserts
                // passed.
                Directory.Delete(dir, true);
            }
        }
    }
}
