/*
 * Checks Messaging.CreateEmail by storing users in the FakeDatabase and turning the returned
 * Chilkat mail into MIME text. That text is parsed with MimeKit, and the test asserts its
 * recipients, sender, subject and bodies.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class MessagingTests
	{
		/// <summary>
		/// Sets both the user name and the domain user name to the same value, so either could
		/// supply the display name. Returns the new Id.
		/// </summary>
		private static Guid StoreUser(FakeDatabase database, string domainUserName, string email)
		{
			User user = new User();
			user.AddNew();
			user.Id = Guid.NewGuid();
			user.UserName = domainUserName;
			user.DomainUserName = domainUserName;
			user.Email = email;
			database.Add(user);
			return user.Id.Value;
		}

		/// <summary>
		/// The mail is round-tripped through its MIME text so the assertions see what a mail client
		/// would parse.
		/// </summary>
		private static MimeMessage Parse(Chilkat.Email mail)
		{
			return MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(mail.GetMime())));
		}

		[Fact]
		public void A_notification_to_users_is_a_MIME_message_with_html_and_text_bodies()
		{
			FakeDatabase database = FakeDatabase.Install();
			Guid carol = StoreUser(database, @"CORP\carol", "carol@example.com");
			Guid dave = StoreUser(database, "dave", "dave@example.com");

			MimeMessage message = Parse(Messaging.CreateEmail(carol, dave, new EmailRecipient("Content Central", "cc@example.com"),
				"Invoice 42 approved", "<p>Invoice <b>42</b> approved</p>", "Invoice 42 approved"));

			// The recipient's display name keeps the domain prefix of the stored name.
			Assert.Equal(@"CORP\carol", message.To.Mailboxes.Single().Name);
			Assert.Equal("carol@example.com", message.To.Mailboxes.Single().Address);
			Assert.Equal("dave@example.com", message.Cc.Mailboxes.Single().Address);
			Assert.Equal("Content Central", message.From.Mailboxes.Single().Name);
			Assert.Equal("cc@example.com", message.From.Mailboxes.Single().Address);
			Assert.Equal("Invoice 42 approved", message.Subject);
			// The HTML and plain-text bodies are alternatives in one multipart/alternative part.
			// The HTML is checked by fragment, and the text is trimmed of surrounding line breaks.
			Assert.Equal("multipart/alternative", message.Body.ContentType.MimeType);
			Assert.Contains("<b>42</b>", message.HtmlBody);
			Assert.Equal("Invoice 42 approved", message.TextBody.Trim());
		}

		[Fact]
		public void Recipients_that_cannot_be_found_or_have_no_address_are_left_out()
		{
			FakeDatabase database = FakeDatabase.Install();
			Guid noAddress = StoreUser(database, "erin", "");

			// A random Guid matches no stored user and a user with an empty address is dropped, so
			// both address lists stay empty; a null sender is also accepted.
			MimeMessage message = Parse(Messaging.CreateEmail(Guid.NewGuid(), noAddress, null, "s", "<p>h</p>", "t"));
			Assert.Empty(message.To.Mailboxes);
			Assert.Empty(message.Cc.Mailboxes);

			// The string overload puts the given address in To as is, with Guid.Empty passed for
			// the second recipient.
			message = Parse(Messaging.CreateEmail("frank@example.com", Guid.Empty, null, "s", "<p>h</p>", "t"));
			Assert.Equal("frank@example.com", message.To.Mailboxes.Single().Address);
		}
	}
}
