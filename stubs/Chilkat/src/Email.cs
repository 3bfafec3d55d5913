// Stand-in for Chilkat.Email: a mail message to build or read, kept as a MimeKit message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Chilkat
{
    public class Email : IDisposable
    {
        private readonly MimeMessage message;
        private readonly List<MimePart> attachments = new List<MimePart>();
        private string plainBody;
        private string htmlBody;
        private readonly bool received;

        public Email()
        {
            message = new MimeMessage();
            message.Date = DateTimeOffset.Now;
        }

        /// <summary>A message read from a server (headers only, or whole); uid is its IMAP UID, or -1.</summary>
        internal Email(MimeMessage fromServer, int uid)
        {
            message = fromServer;
            received = true;
            ImapUid = uid;
            plainBody = fromServer.TextBody;
            htmlBody = fromServer.HtmlBody;
            attachments.AddRange(fromServer.Attachments.OfType<MimePart>());
        }

        internal int ImapUid = -1;
        /// <summary>The message's number in a POP3 session (0-based), or -1.</summary>
        internal int Pop3Index = -1;

        public string Subject
        {
            get { return message.Subject ?? string.Empty; }
            set { message.Subject = value; }
        }

        /// <summary>The plain-text body, or the HTML body when there is no plain text.</summary>
        public string Body
        {
            get { return plainBody ?? htmlBody ?? string.Empty; }
            set { plainBody = value; }
        }

        public string FromName
        {
            get { return FromMailbox().Name ?? string.Empty; }
            set { SetFrom(value, FromMailbox().Address); }
        }

        public string FromAddress
        {
            get { return FromMailbox().Address ?? string.Empty; }
            set { SetFrom(FromMailbox().Name, value); }
        }

        /// <summary>The sender as "Name &lt;address&gt;".</summary>
        public string From
        {
            get { return message.From.Count == 0 ? string.Empty : message.From[0].ToString(); }
        }

        public string ReplyTo
        {
            get { return message.ReplyTo.Count == 0 ? string.Empty : message.ReplyTo[0].ToString(); }
            set
            {
                message.ReplyTo.Clear();
                if (!string.IsNullOrEmpty(value))
                    message.ReplyTo.Add(MailboxAddress.Parse(value));
            }
        }

        public string Sender
        {
            get { return message.Sender == null ? string.Empty : message.Sender.Address; }
            set { message.Sender = string.IsNullOrEmpty(value) ? null : MailboxAddress.Parse(value); }
        }

        /// <summary>The envelope sender (MAIL FROM) used when the message is sent.</summary>
        public string BounceAddress { get; set; }

        /// <summary>The message date, in UTC.</summary>
        public DateTime EmailDate
        {
            get { return message.Date.UtcDateTime; }
            set { message.Date = value.Kind == DateTimeKind.Utc ? new DateTimeOffset(value) : new DateTimeOffset(value.ToLocalTime()); }
        }

        /// <summary>The message date in this machine's time zone.</summary>
        public DateTime LocalDate
        {
            get { return message.Date.LocalDateTime; }
        }

        public bool AddTo(string friendlyName, string emailAddress)
        {
            message.To.Add(new MailboxAddress(friendlyName, emailAddress));
            return true;
        }

        public bool AddCC(string friendlyName, string emailAddress)
        {
            message.Cc.Add(new MailboxAddress(friendlyName, emailAddress));
            return true;
        }

        /// <summary>Adds every address of a comma-separated list; false when the list does not parse.</summary>
        public bool AddMultipleTo(string commaSeparatedAddresses)
        {
            InternetAddressList list;
            if (!InternetAddressList.TryParse(commaSeparatedAddresses ?? string.Empty, out list))
                return false;
            message.To.AddRange(list.Mailboxes);
            return true;
        }

        public int NumTo
        {
            get { return message.To.Mailboxes.Count(); }
        }

        public int NumCC
        {
            get { return message.Cc.Mailboxes.Count(); }
        }

        public string GetTo(int index)
        {
            return message.To.Mailboxes.ElementAt(index).ToString();
        }

        public string GetToName(int index)
        {
            return message.To.Mailboxes.ElementAt(index).Name ?? string.Empty;
        }

        public string GetToAddr(int index)
        {
            return message.To.Mailboxes.ElementAt(index).Address;
        }

        public string GetCC(int index)
        {
            return message.Cc.Mailboxes.ElementAt(index).ToString();
        }

        public string GetCcName(int index)
        {
            return message.Cc.Mailboxes.ElementAt(index).Name ?? string.Empty;
        }

        public string GetCcAddr(int index)
        {
            return message.Cc.Mailboxes.ElementAt(index).Address;
        }

        public void AddPlainTextAlternativeBody(string body)
        {
            plainBody = body;
        }

        public void AddHtmlAlternativeBody(string body)
        {
            htmlBody = body;
        }

        public bool HasPlainTextBody()
        {
            return plainBody != null;
        }

        public string GetPlainTextBody()
        {
            return plainBody;
        }

        public bool HasHtmlBody()
        {
            return htmlBody != null;
        }

        public string GetHtmlBody()
        {
            return htmlBody;
        }

        public bool AddFileAttachment(string path)
        {
            return AddFileAttachment2(path, MimeTypes.GetMimeType(path));
        }

        public bool AddFileAttachment2(string path, string contentType)
        {
            return AddDataAttachment2(path, File.ReadAllBytes(path), contentType);
        }

        public bool AddDataAttachment(string fileName, byte[] content)
        {
            return AddDataAttachment2(fileName, content, MimeTypes.GetMimeType(fileName));
        }

        public bool AddDataAttachment2(string fileName, byte[] content, string contentType)
        {
            MimePart part = new MimePart(ContentType.Parse(contentType))
            {
                Content = new MimeContent(new MemoryStream(content)),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = Path.GetFileName(fileName)
            };
            attachments.Add(part);
            return true;
        }

        public int NumAttachments
        {
            get { return attachments.Count; }
        }

        public string GetAttachmentFilename(int index)
        {
            return attachments[index].FileName ?? string.Empty;
        }

        public string GetAttachmentContentType(int index)
        {
            return attachments[index].ContentType.MimeType;
        }

        public string GetAttachmentContentID(int index)
        {
            return attachments[index].ContentId ?? string.Empty;
        }

        public byte[] GetAttachmentData(int index)
        {
            using (MemoryStream data = new MemoryStream())
            {
                attachments[index].Content.DecodeTo(data);
                return data.ToArray();
            }
        }

        public int GetAttachmentSize(int index)
        {
            return GetAttachmentData(index).Length;
        }

        /// <summary>Writes every attachment into the folder under its file name.</summary>
        public bool SaveAllAttachments(string directory)
        {
            Directory.CreateDirectory(directory);
            for (int index = 0; index < attachments.Count; index++)
                File.WriteAllBytes(Path.Combine(directory, Path.GetFileName(GetAttachmentFilename(index))), GetAttachmentData(index));
            return true;
        }

        public int GetImapUid()
        {
            return ImapUid;
        }

        /// <summary>The whole message in MIME form.</summary>
        public string GetMime()
        {
            return ToMimeMessage().ToString();
        }

        /// <summary>The message with its bodies and attachments put together; a received message as it came.</summary>
        internal MimeMessage ToMimeMessage()
        {
            if (received)
                return message;
            BodyBuilder builder = new BodyBuilder { TextBody = plainBody, HtmlBody = htmlBody };
            foreach (MimePart attachment in attachments)
                builder.Attachments.Add(attachment);
            message.Body = builder.ToMessageBody();
            return message;
        }

        private MailboxAddress FromMailbox()
        {
            return message.From.Mailboxes.FirstOrDefault() ?? new MailboxAddress(string.Empty, string.Empty);
        }

        private void SetFrom(string name, string address)
        {
            message.From.Clear();
            message.From.Add(new MailboxAddress(name ?? string.Empty, address ?? string.Empty));
        }

        public void Dispose()
        {
        }
    }
}
