/*
 * Tells a user that zonal recognition needs their attention for a document, pointing them to the
 * coding queue. The user is loaded first, and nothing is sent unless their NotifyZonalRecognition
 * option is true. The subject, a plain-text body and an HTML body are built from localized
 * strings. If the user asked for copies by email, the full XHTML page is emailed. An in-app
 * UserMessage holding only the HTML fragment is then saved in every case. Errors from the email
 * and the in-app message are swallowed, but loading the user is not guarded.
 */
using System;
using Dravobex.ContentCentral.CaptureService.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    public class ZonalRecognitionMessenger
    {
        public ZonalRecognitionMessenger()
        {
        }

        public void SendMessage(Guid toUser, string documentName)
        {
            User user = new User();
            user.LoadByPrimaryKey(toUser);

            // Compared with != true, so null as well as false skips the notification.
            if (user.UserOptions.NotifyZonalRecognition != true)
                return;

            //** Subject
            string subject = "Content Central - " + LocalizedResources.SR_ZonalRecognitionMessenger_SendMessage_Subject;

            //** PlainText
            string plainText = "{0}:" + System.Environment.NewLine + System.Environment.NewLine +
                               LocalizedResources.SR_ZonalRecognitionMessenger_SendMessage_Body + System.Environment.NewLine + System.Environment.NewLine +
                               "{1}" + System.Environment.NewLine + System.Environment.NewLine +
                               LocalizedResources.SR_ZonalRecognitionMessenger_SendMessage_BodyCheckCodingQueue + System.Environment.NewLine + System.Environment.NewLine +
                               LocalizedResources.SR_AutomatedMessage + System.Environment.NewLine + System.Environment.NewLine +
                               "--Content Central";
            // {0} becomes the greeting name and {1} the document name. The resource strings are
            // part of the format text, so they must not hold unescaped braces or Format throws.
            plainText = string.Format(plainText, user.DomainUserName, documentName);

            //** HTML
            string htmlBody = "<p>{0}:</p>" + 
                              "<p>" + LocalizedResources.SR_ZonalRecognitionMessenger_SendMessage_Body + "</p>" +
                              "<p><strong>{1}</strong></p>" +
                              "<p>" + LocalizedResources.SR_ZonalRecognitionMessenger_SendMessage_BodyCheckCodingQueue + "</p>" +
                              "<p>" + LocalizedResources.SR_AutomatedMessage + "</p>" +
                              "<p>--Content Central</p>";
            // Only the two inserted values are HTML-encoded; the localized text goes into the
            // markup as it is.
            htmlBody = string.Format(htmlBody, System.Net.WebUtility.HtmlEncode(user.DomainUserName), System.Net.WebUtility.HtmlEncode(documentName));

            // The full document, with the subject as its title, is used only for the email; the
            // in-app message stores just htmlBody.
            string messageHtml = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                       "<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
                       "\t<title>" + subject + "</title>" +
                       "\t<style type='text/css'>" +
                       "\t<!--" +
                       "\t\tp {" +
                       "\t\t\tcolor: #303030;" +
                       "\t\t}" +
                       "\t-->" +
                       "\t</style></head>" +
                       "<body>" + htmlBody + "</body></html>";

            //** Email
            if (user.UserOptions.SendCopyToEmail == true)
            {
                // An email failure is swallowed so the in-app message below is still saved.
                try
                {
                    Chilkat.Email email = Messaging.CreateEmail(toUser, Guid.Empty, (EmailRecipient)null, subject, messageHtml, plainText);
                    Messaging.SendEmailAsync(email);
                }
                catch { }
            }

            //** Ouput Message - Want output messages to go ALWAYS

            try
            {
                // Runs whether or not the email was sent, because the user's notify option alone
                // decides whether this method gets this far.
                UserMessage message = new UserMessage();
                message.AddNew();
                message.UserId = toUser;
                message.FromName = "Content Central Capture Service";
                message.Subject = subject;
                message.BodyHtml = htmlBody;
                message.Save();
            }
            catch { }
        }
    }
}
