/*
 * Notifies members of the Administrators group that a captured file could not be processed, for
 * the given reason. It loads the group's users once, then builds a plain-text and an HTML body
 * from a localized reason text plus any extra reason. It emails the admins who enabled both
 * unprocessed notifications and email copies, and finally saves an in-product message for every
 * admin with notifications enabled. Failures of the email send and of the message save are logged
 * and swallowed, so a failed email never stops the in-product messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.Common;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class UnprocessedFileMessenger
    {
		/// <summary>
		/// Event log source handed to SendEmailAsync, along with a log prefix naming the file.
		/// </summary>
		private const string EventLogSource = "AdmCCCaptureSvc";

		public static void SendMessage(UnprocessedType reason,
			string destinationFilePath, string additionalReason)
		{
			UserCollection users = new UserCollection();
			Group adminGroup = new Group();
			// Without the group, or with a group lacking an id, nothing is emailed or posted; only
			// an error is logged.
			if (!adminGroup.LoadCustom("Administrators") || !adminGroup.Id.HasValue)
			{
				LogHelper.Log(
					"Unprocessed-file notification for '" + destinationFilePath +
					"' could not be sent: the 'Administrators' group was not found.",
					TraceEventType.Error, "Capture Service");
				return;
			}
			users.Query.Select(users.Query.Id);
			users.LoadCustom(adminGroup.Id.Value);

			// 'NotifyUnprocessed' is the per-user gate; 'SendCopyToEmail' decides
			// whether that notification also goes out as an email.
			List<Guid> recipientAdmins = new List<Guid>();
			// Counts everyone who wants notifications, not only email recipients, so the warning
			// below can tell the two groups apart.
			int recipientsWithNotificationsEnabled = 0;
			foreach (User admin in users)
			{
				// GetValueOrDefault makes an unset option count as false.
				bool notifyUnprocessed = admin.UserOptions.NotifyUnprocessed.GetValueOrDefault();
				if (notifyUnprocessed)
				{
					recipientsWithNotificationsEnabled++;
					if (admin.UserOptions.SendCopyToEmail.GetValueOrDefault())
					{
						recipientAdmins.Add(admin.Id.Value);
					}
				}
			}

			// Example: 3 admins with notifications on but none with email copies yields a log
			// naming 3 administrator(s), and only in-product messages follow.
			if (recipientsWithNotificationsEnabled > 0 && recipientAdmins.Count == 0)
			{
				LogHelper.Log(
					"Unprocessed-file notification for '" + destinationFilePath +
					"': " + recipientsWithNotificationsEnabled.ToString() +
					" administrator(s) have unprocessed-file notifications enabled" +
					" but none has 'send a copy to my email address' enabled, so an" +
					" in-product message was posted and no email was sent.",
					TraceEventType.Error, "Capture Service");
			}

			// HTML counterpart of reasonText; it differs only for NoQCard, and a reason with no
			// case below leaves both strings empty.
			string emailReasonText = "";

			string reasonText = "";
			switch(reason)
			{
				case UnprocessedType.CheckedOut:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonCheckedOutText;
					emailReasonText = reasonText;
				break;

				case UnprocessedType.InvalidEOD:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidEodText;
					emailReasonText = reasonText;
				break;

				case UnprocessedType.NoQCard:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardText + Environment.NewLine +
						Environment.NewLine + LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteText;
					// The HTML note format takes the opening and closing strong tags as its {0}
					// and {1} arguments.
					emailReasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardText +
						"<p>" + string.Format(LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNoQCardNoteHtml, "<strong>", "</strong>") + "</p>";
				break;

				case UnprocessedType.InvalidFileType:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonInvalidFileTypeText;
					emailReasonText = reasonText;
				break;

				case UnprocessedType.NotPDF:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNotPdfText;
					emailReasonText = reasonText;
				break;

				case UnprocessedType.NoZonal:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_ReasonNoZonal;
					emailReasonText = reasonText;
					break;

				case UnprocessedType.EmptyPDF:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_EmptyPDF;
					emailReasonText = reasonText;
					break;

				case UnprocessedType.InvalidFieldLookup:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_InvalidFieldLookup;
					emailReasonText = reasonText;
					break;

                case UnprocessedType.PDFBuildError:
                    reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_PDFBuildError;
                    emailReasonText = reasonText;
                    break;

                case UnprocessedType.XmlDescriptorError:
                    reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_XmlDescriptorError;
                    emailReasonText = reasonText;
                    break;

				case UnprocessedType.CannotFindExistingFileForAppendOrReplace:
					reasonText = LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_CannotFindExistingDocumentForAppendOrReplaceError;
					emailReasonText = reasonText;
					break;	
			}

			if (!string.IsNullOrEmpty(additionalReason))
			{
				reasonText = reasonText + Environment.NewLine + Environment.NewLine + additionalReason;
				// The extra reason is HTML-encoded for the email body but appended raw to the
				// plain text.
				emailReasonText = emailReasonText + "<p>" + WebUtility.HtmlEncode(additionalReason) + "</p>";
			}

			string emailSubject = "Content Central - " + LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_Subject;
			// {0} and {1} are filled by the string.Format below; braces in the formatted reason
			// are doubled first, so text such as {x} in it comes out literally instead of being
			// read as a placeholder.
			string emailBodyPlainText =
				"{0}:" + Environment.NewLine + Environment.NewLine +
				LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_Body + Environment.NewLine + Environment.NewLine +
				"{1}" + Environment.NewLine + Environment.NewLine +
				string.Format(LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_BodyReason, reasonText).Replace("{", "{{").Replace("}", "}}") + Environment.NewLine + Environment.NewLine +
				LocalizedResources.SR_AutomatedMessage + Environment.NewLine + Environment.NewLine + "--Content Central";

			// {0} becomes the admin salutation and {1} the destination path.
			emailBodyPlainText = string.Format(
				emailBodyPlainText, LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_Admin, destinationFilePath);

			string emailBodyHtml =
				"<p>{0}:</p>" +
				"<p>" + LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_Body + "</p>" +
				"<p><strong>{1}</strong></p>" +
				"<p>" + string.Format(LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_BodyReason, emailReasonText).Replace("{", "{{").Replace("}", "}}") + "</p>" +
				"<p>" + LocalizedResources.SR_AutomatedMessage + "</p>" +
				"<p>--Content Central</p>";

			// Same fill as the plain body, but the path is HTML-encoded because it lands inside
			// markup.
			emailBodyHtml = string.Format(
				emailBodyHtml, LocalizedResources.SR_UnprocessedFileMessenger_SendMessage_Admin, WebUtility.HtmlEncode(destinationFilePath));

            // The email gets a complete XHTML document, while the in-product messages below use
            // the bare emailBodyHtml fragment.
            string fullEmailBody =
                "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' " +
                "'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                "<html xmlns='http://www.w3.org/1999/xhtml'>" +
                "<head>" +
                "	<title>" + emailSubject + "</title>" +
                "	<style type='text/css'>" +
                "	<!--" +
                "		p {" +
                "			color: #303030;" +
                "		}" +
                "	-->" +
                "	</style>" +
                "</head>" +
                "<body>" +
                emailBodyHtml +
                "</body></html>";

			// Email goes only to admins who opted into copies; if none did, this block is skipped
			// and only in-product messages are posted.
			if (recipientAdmins.Count > 0)
			{
				try
				{
					Chilkat.Email email = Messaging.CreateEmail(recipientAdmins, null, null,
						emailSubject, fullEmailBody, emailBodyPlainText);
					Messaging.SendEmailAsync(email, EventLogSource,
						"Unprocessed-file notification for '" + destinationFilePath + "':");
				}
				catch (Exception sendException)
				{
					// Logging sits in its own try so a logging failure cannot escape and skip the
					// in-product messages.
					try
					{
						LogHelper.Log(
							"Unprocessed-file notification email for '" + destinationFilePath +
							"' failed to send to " + recipientAdmins.Count.ToString() +
							" administrator(s): " + (sendException == null ? null : sendException.ToString()),
							TraceEventType.Error, "Capture Service");
					}
					catch { }
				}
			}

			try
			{
				UserMessageCollection messages = new UserMessageCollection();
				// Reuses the loaded users; each admin with notifications enabled gets a message
				// whatever their email setting.
				foreach (User admin in users)
				{
					bool notifyUnprocessed = admin.UserOptions.NotifyUnprocessed.GetValueOrDefault();
					if (notifyUnprocessed)
					{
						UserMessage message = messages.AddNew();
						message.AddNew();
						message.UserId = admin.Id.Value;
						message.FromName = "Content Central Capture Service";
						message.Subject = emailSubject;
						message.BodyHtml = emailBodyHtml;
					}
				}
				// One save writes all new messages; with no qualifying admins nothing has been
				// added to the collection.
				messages.Save();	
			}
			catch(Exception e) 
			{
				// Swallowed so the method returns normally even when posting fails.
				try
				{
					LogHelper.Log(
						"Unprocessed-file in-product notification for '" + destinationFilePath +
						"' could not be posted: " + (e == null ? null : e.ToString()),
						TraceEventType.Error, "Capture Service");
				}
				catch { }
			}
		}
	}
}
