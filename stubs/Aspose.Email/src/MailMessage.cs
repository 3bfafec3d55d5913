// Stand-in for Aspose.Email.MailMessage: .eml read through MimeKit and Outlook .msg through MsgReader; attachments and HTML/MHTML output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
	/// <summary>The kinds of output Save writes.</summary>
	public sealed class MailMessageSaveType
	{
		private MailMessageSaveType()
		{
		}

		public static MailMessageSaveType HtmlFormat { get; } = new MailMessageSaveType();

		public static MailMessageSaveType MHtmlFormat { get; } = new MailMessageSaveType();
	}

	[Flags]
	public enum MhtFormatOptions
	{
		None = 0,
		WriteHeader = 1,
		WriteCompleteEmailAddress = 2
	}

	public abstract class SaveOptions
	{
		public MailMessageSaveType MailMessageSaveType { get; set; }
	}

	public class HtmlSaveOptions : SaveOptions
	{
		public HtmlSaveOptions()
		{
			MailMessageSaveType = MailMessageSaveType.HtmlFormat;
		}
	}

	public class MhtSaveOptions : SaveOptions
	{
		public MhtSaveOptions()
		{
			MailMessageSaveType = MailMessageSaveType.MHtmlFormat;
			MhtFormatOptions = MhtFormatOptions.WriteHeader;
		}

		public bool SkipInlineImages { get; set; }

		public MhtFormatOptions MhtFormatOptions { get; set; }
	}

	public class MsgLoadOptions
	{
		/// <summary>Messages attached to a .msg stay attached as .msg files.</summary>
		public bool PreserveEmbeddedMessageFormat { get; set; }
	}

	public class Attachment
	{
		internal Attachment(string name, byte[] data, string contentType, string contentId)
		{
			Name = name;
			Data = data ?? new byte[0];
			ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
			ContentId = contentId;
		}

		public string Name { get; private set; }

		internal byte[] Data { get; private set; }

		internal string ContentType { get; private set; }

		internal string ContentId { get; private set; }

		public void Save(Stream stream)
		{
			stream.Write(Data, 0, Data.Length);
		}
	}

	public class AttachmentCollection : IEnumerable<Attachment>
	{
		private readonly List<Attachment> _items;

		internal AttachmentCollection(List<Attachment> items)
		{
			_items = items;
		}

		public int Count => _items.Count;

		public Attachment this[int index] => _items[index];

		public IEnumerator<Attachment> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class MailMessage : IDisposable
	{
		private readonly List<Attachment> _inline = new List<Attachment>();

		private MailMessage()
		{
		}

		public string From { get; private set; }

		public string To { get; private set; }

		public string CC { get; private set; }

		public string Subject { get; private set; }

		/// <summary>When the message was sent, in UTC.</summary>
		public DateTime Date { get; private set; }

		/// <summary>Added to Date where the message shows its date.</summary>
		public TimeSpan TimeZoneOffset { get; set; }

		public string HtmlBody { get; private set; }

		public string Body { get; private set; }

		public AttachmentCollection Attachments { get; private set; }

		public static MailMessage Load(string fileName)
		{
			return Load(fileName, new MsgLoadOptions());
		}

		/// <summary>
		/// The options argument is ignored here, unlike Aspose.Email, which reads MsgLoadOptions: a
		/// message embedded in a .msg always comes out as a .msg attachment, and one embedded in a
		/// MIME message always comes out as an .eml attachment.
		/// </summary>
		public static MailMessage Load(string fileName, MsgLoadOptions options)
		{
			return Mapi.MapiMessage.IsMsgFormat(fileName) ? FromMsg(fileName) : FromMime(MimeMessage.Load(fileName));
		}

		/// <summary>
		/// Only two outputs exist in this stub. A save type of MHtmlFormat gives a MIME
		/// multipart/related page. Any other type gives a single UTF-8 HTML page with full
		/// addresses, and inline images are turned into data URIs.
		/// </summary>
		public void Save(Stream stream, SaveOptions options)
		{
			bool header = !(options is MhtSaveOptions mht) || (mht.MhtFormatOptions & MhtFormatOptions.WriteHeader) != 0;
			bool fullAddresses = options is MhtSaveOptions m && (m.MhtFormatOptions & MhtFormatOptions.WriteCompleteEmailAddress) != 0;
			if (options.MailMessageSaveType == MailMessageSaveType.MHtmlFormat)
			{
				bool images = !((MhtSaveOptions)options).SkipInlineImages;
				var related = new Multipart("related");
				related.Add(new TextPart("html") { Text = Html(header, fullAddresses, false) });
				if (images)
					foreach (Attachment image in _inline)
						related.Add(new MimePart(image.ContentType) { ContentId = image.ContentId, Content = new MimeContent(new MemoryStream(image.Data)), ContentTransferEncoding = ContentEncoding.Base64 });
				var page = new MimeMessage();
				page.Subject = Subject ?? string.Empty;
				page.Body = related;
				page.WriteTo(stream);
				return;
			}
			byte[] html = Encoding.UTF8.GetBytes(Html(header, true, true));
			stream.Write(html, 0, html.Length);
		}

		public void Dispose()
		{
		}

		/// <summary>The message as one HTML page: a header block (From, Sent, To, Cc, Subject) and the body.</summary>
		private string Html(bool header, bool fullAddresses, bool inlineImagesAsData)
		{
			var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
				.Append(WebUtility.HtmlEncode(Subject ?? string.Empty)).Append("</title></head><body>");
			if (header)
			{
				html.Append("<div class=\"header\">");
				Row(html, "From", Addresses(From, fullAddresses));
				Row(html, "Sent", Date == DateTime.MinValue ? null : DateTime.SpecifyKind(Date + TimeZoneOffset, DateTimeKind.Unspecified).ToString("f"));
				Row(html, "To", Addresses(To, fullAddresses));
				Row(html, "Cc", Addresses(CC, fullAddresses));
				Row(html, "Subject", Subject);
				html.Append("</div><hr/>");
			}
			string body = HtmlBody ?? "<pre style=\"white-space:pre-wrap\">" + WebUtility.HtmlEncode(Body ?? string.Empty) + "</pre>";
			if (inlineImagesAsData)
				foreach (Attachment image in _inline.Where(i => !string.IsNullOrEmpty(i.ContentId)))
					body = body.Replace("cid:" + image.ContentId, "data:" + image.ContentType + ";base64," + Convert.ToBase64String(image.Data));
			return html.Append(body).Append("</body></html>").ToString();
		}

		private static void Row(StringBuilder html, string label, string value)
		{
			if (!string.IsNullOrEmpty(value))
				html.Append("<b>").Append(label).Append(":</b> ").Append(WebUtility.HtmlEncode(value)).Append("<br/>");
		}

		/// <summary>"Name &lt;address&gt;" lists, or just the names when full addresses are not asked for.</summary>
		private static string Addresses(string list, bool full)
		{
			if (full || string.IsNullOrEmpty(list) || !InternetAddressList.TryParse(list, out InternetAddressList parsed))
				return list;
			return string.Join("; ", parsed.Mailboxes.Select(a => string.IsNullOrEmpty(a.Name) ? a.Address : a.Name));
		}

		private static MailMessage FromMime(MimeMessage mime)
		{
			var message = new MailMessage
			{
				From = mime.From.ToString(),
				To = mime.To.ToString(),
				CC = mime.Cc.ToString(),
				Subject = mime.Subject,
				Date = mime.Date.UtcDateTime,
				HtmlBody = mime.HtmlBody,
				Body = mime.TextBody
			};
			var attachments = new List<Attachment>();
			foreach (MimeEntity entity in mime.BodyParts)
			{
				if (entity is TextPart text && !text.IsAttachment)
					continue;
				var data = new MemoryStream();
				string name = entity.ContentDisposition?.FileName ?? entity.ContentType.Name;
				if (entity is MessagePart embedded)
				{
					embedded.Message.WriteTo(data);
					name = name ?? (embedded.Message.Subject ?? "message") + ".eml";
				}
				else if (entity is MimePart part && part.Content != null)
					part.Content.DecodeTo(data);
				else
					continue;
				var attachment = new Attachment(name ?? "attachment", data.ToArray(), entity.ContentType.MimeType, entity.ContentId);
				if (!entity.IsAttachment && !string.IsNullOrEmpty(entity.ContentId))
					message._inline.Add(attachment);
				else
					attachments.Add(attachment);
			}
			message.Attachments = new AttachmentCollection(attachments);
			return message;
		}

		private static MailMessage FromMsg(string fileName)
		{
			using (var msg = new MsgReader.Outlook.Storage.Message(fileName, FileAccess.Read))
			{
				Func<MsgReader.Outlook.RecipientType, string> recipients = type => string.Join(", ",
					msg.Recipients.Where(r => r.Type == type).Select(r => new MailboxAddress(r.DisplayName ?? string.Empty, r.Email ?? string.Empty).ToString()));
				var message = new MailMessage
				{
					From = msg.Sender == null ? null : new MailboxAddress(msg.Sender.DisplayName ?? string.Empty, msg.Sender.Email ?? string.Empty).ToString(),
					To = recipients(MsgReader.Outlook.RecipientType.To),
					CC = recipients(MsgReader.Outlook.RecipientType.Cc),
					Subject = msg.Subject,
					Date = msg.SentOn?.ToUniversalTime().DateTime ?? DateTime.MinValue,
					HtmlBody = msg.BodyHtml,
					Body = msg.BodyText
				};
				var attachments = new List<Attachment>();
				foreach (object item in msg.Attachments)
				{
					if (item is MsgReader.Outlook.Storage.Attachment file)
					{
						var attachment = new Attachment(file.FileName, file.Data, file.MimeType, file.ContentId);
						if (file.IsInline && !string.IsNullOrEmpty(file.ContentId))
							message._inline.Add(attachment);
						else
							attachments.Add(attachment);
					}
					else if (item is MsgReader.Outlook.Storage.Message embedded)
					{
						var data = new MemoryStream();
						embedded.Save(data);
						attachments.Add(new Attachment((embedded.Subject ?? "message") + ".msg", data.ToArray(), "application/vnd.ms-outlook", null));
					}
				}
				message.Attachments = new AttachmentCollection(attachments);
				return message;
			}
		}
	}
}

namespace Aspose.Email.Mapi
{
	public static class MapiMessage
	{
		/// <summary>True when the file is an Outlook message (an OLE compound file), whatever its extension.</summary>
		public static bool IsMsgFormat(string fileName)
		{
			byte[] signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
			using (var file = File.OpenRead(fileName))
			{
				var head = new byte[signature.Length];
				return file.Read(head, 0, head.Length) == head.Length && head.SequenceEqual(signature);
			}
		}
	}
}
