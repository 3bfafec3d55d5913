/*
 * Wraps a Gmail API message and exposes its headers, recipients, body text and file attachments.
 * The constructor groups the payload headers into a case-insensitive lookup, and the header
 * properties read from it. When asked, the constructor also walks the MIME part tree and downloads
 * and caches attachments that are not inline, using the Gmail service. Recipient properties pass
 * header text to a Chilkat email object, which splits it into names and addresses. The attachment
 * members read that cache, so they depend on attachments having been loaded at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Util;

namespace Dravobex.ContentCentral.BusinessObjects.Google
{
    public class GmailMessage
    {
        /// <summary>
        /// Throws ArgumentNullException for a null message or raw message. It throws for a null
        /// service only when attachments are to be loaded. Attachment loading runs before the
        /// header lookup is built.
        /// </summary>
        private GmailMessage(Message message, Message messageRaw, bool loadAttachments,
            GmailService gmailService)
        {
            _message = message ?? throw new ArgumentNullException(nameof(message));
            _messageRaw = messageRaw ?? throw new ArgumentNullException(nameof(messageRaw));

            if (loadAttachments)
            {
                gmailService = gmailService ?? throw new ArgumentNullException(nameof(gmailService));

                var request = gmailService.Users.Messages.Get("me", message.Id);
                request.Format = UsersResource.MessagesResource.GetRequest.FormatEnum.Full;
                request.MetadataHeaders = new Repeatable<String>(new string[] { "Content-Disposition" });

                request.Execute();

                // Creates and fills _cachedAttachments; when loadAttachments is false, that field
                // stays null.
                LoadMessageAttachments(gmailService);
            }

            // Groups headers by name ignoring case, so "to" and "To" share one key holding every
            // value in payload order; the single-value properties then take only the first of
            // them.
            _headers = message.Payload.Headers
                .GroupBy(header => header.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.Select(header => header.Value).ToArray(),
                    StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only way to build an instance; all arguments pass straight through to the private
        /// constructor.
        /// </summary>
        public static GmailMessage FromMessage(Message message, Message messageRaw, bool loadAttachments,
            GmailService gmailService)
        {
            return new GmailMessage(message, messageRaw, loadAttachments, gmailService);
        }

        public string Id
        {
            get => _message.Id;
        }

        public string ThreadId
        {
            get => _message.ThreadId;
        }

        public string Snippet
        {
            get => _message.Snippet;
        }

        public string From
        {
            get
            {
                // Returns null when the message has no From header; To, Cc, Bcc and Subject follow
                // the same pattern.
                if (!_headers.TryGetValue("From", out var headerValues))
                    return null;
                return headerValues.FirstOrDefault();
            }
        }

        public string To
        {
            get
            {
                if (!_headers.TryGetValue("To", out var headerValues))
                    return null;
                return headerValues.FirstOrDefault();
            }
        }

        public string Cc
        {
            get
            {
                if (!_headers.TryGetValue("Cc", out var headerValues))
                    return null;
                return headerValues.FirstOrDefault();
            }
        }

        public string Bcc
        {
            get
            {
                if (!_headers.TryGetValue("Bcc", out var headerValues))
                    return null;
                return headerValues.FirstOrDefault();
            }
        }

        public string Subject
        {
            get
            {
                if (!_headers.TryGetValue("Subject", out var headerValues))
                    return null;
                return headerValues.FirstOrDefault();
            }
        }
 
        public List<String> Tos
        {
            get => GetEmailAddressesFromHeader("To").ToList();
        }

        public List<String> Ccs
        {
            get => GetEmailAddressesFromHeader("Cc").ToList();
        }

        public List<String> Bccs
        {
            get => GetEmailAddressesFromHeader("Bcc").ToList();
        }

        /// <summary>
        /// Skips parsing and yields an empty sequence when the header is missing or its first value
        /// is null or empty; otherwise only that first value is parsed.
        /// </summary>
        private IEnumerable<string> GetEmailAddressesFromHeader(string headerName)
        {
            if (_headers.TryGetValue(headerName, out var headerValues))
            {
                var headerValue = headerValues.FirstOrDefault();

                if (!String.IsNullOrEmpty(headerValue))
                    return ExtractEmails(headerValue);
            }

            return Enumerable.Empty<string>();
        }

        public DateTime UtcDate
        {
            get
            {
                // InternalDate holds milliseconds since the Unix epoch. A missing value counts as
                // 0 and yields 1970-01-01 00:00 UTC, while 90000 yields 00:01:30 on that day.
                var EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                var ts = TimeSpan.FromMilliseconds(_message.InternalDate ?? 0);
                return EPOCH + ts;
            }
        }

        public string FromAddress
        {
            get => ExtractEmail(From);
        }

        public string FromName
        {
            get => ExtractName(From);
        }

        public List<String> ToAddresses
        {
            get => ExtractEmails(To);
        }

        public List<String> ToNames
        {
            get => ExtractNames(To);
        }

        public List<String> CcAddresses
        {
            get => ExtractEmails(Cc);
        }

        public List<String> CcNames
        {
            get => ExtractNames(Cc);
        }

        public List<String> BccAddresses
        {
            get => ExtractEmails(Bcc);
        }

        public List<String> BccNames
        {
            get => ExtractNames(Bcc);
        }

        public Message GoogleMessage
        {
            get => _message;
        }

        public Message GoogleMessageRaw
        {
            get => _messageRaw;
        }

        /// <summary>
        /// Parses the whole header text and keeps the first address, so a list of two recipients
        /// gives only the first one's address; null input gives null.
        /// </summary>
        private string ExtractEmail(string input)
        {
            if (input != null)
                return ExtractEmails(input)?.FirstOrDefault();
            return null;
        }

        private string ExtractName(string input)
        {
            if (input != null)
                return ExtractNames(input)?.FirstOrDefault();
            return null;
        }

        /// <summary>
        /// The lambda keeps the address from each parsed name/address pair; ExtractNames runs the
        /// same parse and keeps the name instead.
        /// </summary>
        private List<String> ExtractEmails(string input)
        {
            if (input != null)
                return new List<string>(ParseEmailRecipientsNameAndAddress(input, (name, address) => address));
            return new List<String>();
        }

        private List<String> ExtractNames(string input)
        {
            if (input != null)
                return new List<string>(ParseEmailRecipientsNameAndAddress(input, (name, address) => name));
            return new List<string>();
        }

        public string BodyContentType
        {
            get
            {
                // Checks only the top-level payload type, so a multipart/alternative message that
                // holds an HTML part still reports "Plain Text".
                if (_message.Payload.MimeType.ToLowerInvariant().Contains("html"))
                    return "HTML";
                else
                    return "Plain Text";
            }
        }

        public string BodyPlainText
        {
            get => GetBodyPart(_message, "text/plain");
        }

        public string BodyHtml
        {
            get => GetBodyPart(_message, "text/html");
        }

        private string GetBodyPart(Message message, string mimeType)
        {
            if (message?.Payload?.Parts != null)
            {
                // Searches only the direct children of the payload and takes the first part whose
                // MIME type matches exactly; parts nested inside a further multipart are not
                // reached, and null is returned.
                var htmlPart = message.Payload.Parts.FirstOrDefault(p => p.MimeType == mimeType);
                if (htmlPart != null)
                {
                    // The body data uses the URL-safe Base64 alphabet, so '-' and '_' are mapped
                    // back to '+' and '/' before decoding the bytes as UTF-8 text.
                    var body = System.Convert.FromBase64String(htmlPart.Body.Data.Replace("-", "+").Replace("_", "/"));
                    return System.Text.Encoding.UTF8.GetString(body);
                }
            }
            return null;
        }

        public string[] AttachmentFileNames
        {
            // Names come back in the dictionary's sorted order, which is the same order
            // GetAttachmentData indexes into.
            get => _cachedAttachments.Keys.ToArray();
        }

        private void LoadMessageAttachments(GmailService gmailService)
        {
            // A fresh dictionary keyed by file name. The HTML body is read first so that inline
            // images can be recognised and left out.
            _cachedAttachments = new SortedDictionary<string, byte[]>();
            // Get the email body to check for CID references
            var emailBody = GetEmailBody(_message.Payload.Parts);

            // Process each part to find attachments and resolve their filenames.
            ProcessMessagePayloadParts(_message.Payload.Parts, gmailService, _message.Id, emailBody, _cachedAttachments);
        }

        /// <summary>
        /// Descends into multipart containers depth-first. A leaf counts as an attachment only when
        /// it has a file name, is not referenced from the HTML body by its Content-ID, and carries
        /// an attachment id to fetch.
        /// </summary>
        private void ProcessMessagePayloadParts(IList<MessagePart> parts, GmailService gmailService, String messageId, String emailBody, SortedDictionary<String, byte[]> attachments)
        {
            if (parts == null) return;

            foreach (var p in parts)
            {
                // Recursively process multipart parts.
                if (p.MimeType.StartsWith("multipart/"))
                {
                    ProcessMessagePayloadParts(p.Parts, gmailService, messageId, emailBody, attachments);
                }
                // If the part has a filename, it's an attachment.
                else if (!String.IsNullOrEmpty(p.Filename))
                {
                    // Check if the attachment is used in the email body (embedded)
                    var contentIdHeader = p.Headers.FirstOrDefault(h => h.Name.ToLower() == "content-id")?.Value;
                    // Angle brackets are trimmed because a Content-ID header such as <logo> is
                    // referenced in HTML as cid:logo.
                    if (!string.IsNullOrEmpty(contentIdHeader) && emailBody.Contains("cid:" + contentIdHeader.Trim('<', '>')))
                    {
                        // This attachment is embedded in the body, so it is skipped
                        continue;
                    }

                    var attId = p.Body.AttachmentId;
                    if (!String.IsNullOrEmpty(attId))
                    {
                        var attachmentRequest = gmailService.Users.Messages.Attachments.Get("me", messageId, attId);
                        // Makes one blocking API call per attachment; the returned data is
                        // URL-safe Base64 and is decoded below.
                        var attachmentData = attachmentRequest.Execute().Data;  // This will give you the attachment data
                        var decodedData = FromBase64Url(attachmentData);
                        // Keyed by file name, so a later part with the same name replaces an
                        // earlier one.
                        attachments[p.Filename] = decodedData;  // Save the actual filename
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first text/html part found depth-first, decoded as UTF-8, or an empty string
        /// when there is none. With an empty string, every Content-ID check fails, so all named
        /// parts are kept.
        /// </summary>
        private string GetEmailBody(IList<MessagePart> parts)
        {
            if (parts == null) return string.Empty;

            foreach (var part in parts)
            {
                if (part.MimeType.StartsWith("multipart/"))
                {
                    var body = GetEmailBody(part.Parts);
                    if (!string.IsNullOrEmpty(body)) return body;
                }
                else if (part.MimeType.Equals("text/html"))
                {
                    return part.Body.Data != null ? System.Text.Encoding.UTF8.GetString(FromBase64Url(part.Body.Data)) : string.Empty;
                }
            }

            return string.Empty;
        }

        private static byte[] FromBase64Url(string base64Url)
        {
            var padded = base64Url.Replace('-', '+').Replace('_', '/');
            // Restores the padding that the URL-safe form drops: a length of 6 gets "==", 7 gets
            // "=", and 8 gets none. A remainder of 1 is left as is, and FromBase64String then
            // throws FormatException. For example, "YWI" becomes "YWI=" and decodes to the bytes
            // of "ab".
            switch (padded.Length % 4)
            {
                case 2:
                    padded += "==";
                    break;
                case 3:
                    padded += "=";
                    break;
            }
            return System.Convert.FromBase64String(padded);
        }

        public byte[] GetAttachmentData(int index, out bool attachmentIgnored)
        {
            // Always set to false here.
            attachmentIgnored = false;
            // The index follows the sorted order of AttachmentFileNames; an out-of-range index
            // makes ElementAt throw ArgumentOutOfRangeException.
            return _cachedAttachments.ElementAt(index).Value;
        }

        public void SaveAllAttachments(string dirPath)
        {
            if (string.IsNullOrEmpty(dirPath))
                throw new ArgumentNullException(nameof(dirPath));

            var baseDir = System.IO.Path.GetFullPath(dirPath);
            // The trailing separator stops the prefix check from accepting a sibling folder; for
            // example, base C:\out\ rejects C:\out2\a.txt.
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseDir += System.IO.Path.DirectorySeparatorChar;

            foreach (var attachment in _cachedAttachments)
            {
                var filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, attachment.Key));
                // Any file name that resolves outside the target directory, such as one containing
                // "..\", is skipped rather than written.
                if (!filePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    continue;
                // Existing files are overwritten, and the directory is not created here.
                System.IO.File.WriteAllBytes(filePath, attachment.Value);
            }
        }

        /// <summary>
        /// Formats each parsed recipient as the bare address when it has no name, otherwise as
        /// "name" &lt;address&gt; followed by a space.
        /// </summary>
        private static string[] GetEmailRecipientsNamesAndAddresses(string input)
        {
            using (var emailForParsing = new Chilkat.Email())
            {
                if (!emailForParsing.AddMultipleTo(input))
                    return new string[0];

                return Enumerable.Range(0, emailForParsing.NumTo)
                    .Select(x =>
                    {
                        var name = emailForParsing.GetToName(x);
                        var email = emailForParsing.GetToAddr(x);
                        return string.IsNullOrEmpty(name) ? email : $"\"{name}\" <{email}> ";
                    })
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns an empty array when Chilkat cannot parse the list. Otherwise it calls handler
        /// once per parsed recipient with its name and address, in parse order, and the array is
        /// built before the email object is disposed.
        /// </summary>
        private static string[] ParseEmailRecipientsNameAndAddress(string input, Func<string, string, string> handler)
        {
            using (var emailForParsing = new Chilkat.Email())
            {
                if (!emailForParsing.AddMultipleTo(input))
                    return new string[0];

                return Enumerable.Range(0, emailForParsing.NumTo)
                    .Select(x => handler.Invoke(emailForParsing.GetToName(x), emailForParsing.GetToAddr(x)))
                    .ToArray();
            }
        }

        private readonly Message _message;
        private readonly Message _messageRaw;
        private readonly Dictionary<string, string[]> _headers;
        /// <summary>
        /// Stays null unless the constructor loaded attachments; AttachmentFileNames,
        /// GetAttachmentData and SaveAllAttachments read it directly.
        /// </summary>
        private SortedDictionary<String, byte[]> _cachedAttachments;
    }
}
