using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    /// <summary>
    /// Mail helpers of the ribbon: where a mail is saved for upload, the mail values that document
    /// type fields can be mapped to, and deleting a captured mail.
    /// </summary>
    public static class MailUtility
    {
        /// <summary>
        /// The form Content Central reads the dates of Outlook-mapped date fields in.
        /// </summary>
        public const string OUTLOOKDATEFORMAT = "yyyy/MM/dd hh:mm:ss tt";

        public static string GetTempFilePathFromMessageName(string temporaryDirectory, string messageName)
        {
            return Path.Combine(temporaryDirectory, messageName + ".msg");
        }

        /// <summary>
        /// The mail's value for each Outlook field type; several recipients are joined with "; ".
        /// </summary>
        public static Dictionary<DocTypeFieldOutlookFieldType, string> GetMailRelatedFieldValues(MailItem mail)
        {
            List<Recipient> recipients = mail.Recipients.Cast<Recipient>().ToList();

            return new Dictionary<DocTypeFieldOutlookFieldType, string>
            {
                { DocTypeFieldOutlookFieldType.SenderName, mail.SenderName },
                { DocTypeFieldOutlookFieldType.SenderAddress, mail.SenderEmailAddress },
                { DocTypeFieldOutlookFieldType.RecipientName, JoinRecipients(recipients, OlMailRecipientType.olTo, r => r.Name) },
                { DocTypeFieldOutlookFieldType.RecipientAddress, JoinRecipients(recipients, OlMailRecipientType.olTo, r => r.Address) },
                { DocTypeFieldOutlookFieldType.CCName, JoinRecipients(recipients, OlMailRecipientType.olCC, r => r.Name) },
                { DocTypeFieldOutlookFieldType.CCAddress, JoinRecipients(recipients, OlMailRecipientType.olCC, r => r.Address) },
                { DocTypeFieldOutlookFieldType.BCCName, JoinRecipients(recipients, OlMailRecipientType.olBCC, r => r.Name) },
                { DocTypeFieldOutlookFieldType.BCCAddress, JoinRecipients(recipients, OlMailRecipientType.olBCC, r => r.Address) },
                { DocTypeFieldOutlookFieldType.Subject, mail.Subject },
                { DocTypeFieldOutlookFieldType.Body, mail.Body },
                { DocTypeFieldOutlookFieldType.SentDateTime, mail.SentOn.ToString(OUTLOOKDATEFORMAT, CultureInfo.InvariantCulture) },
                { DocTypeFieldOutlookFieldType.ReceivedDateTime, mail.ReceivedTime.ToString(OUTLOOKDATEFORMAT, CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Adds a value for every field of the document type that is mapped to an Outlook field
        /// and has a value in the mail.
        /// </summary>
        public static List<DocumentField> AddOutlookFieldValuesToDocumentFields(Dictionary<DocTypeFieldOutlookFieldType, string> outlookFieldValues,
            List<DocumentField> documentFields, DocTypeField[] docTypeFields)
        {
            var fields = new List<DocumentField>(documentFields);

            foreach (DocTypeField docTypeField in docTypeFields.Where(f => f.MapToOutlookField && f.OutlookField.HasValue))
            {
                string value;
                if (outlookFieldValues.TryGetValue(docTypeField.OutlookField.Value, out value) && !string.IsNullOrEmpty(value))
                {
                    fields.Add(new DocumentField { DocTypeFieldId = docTypeField.Id, Value = value });
                }
            }

            return fields;
        }

        public static void DeleteMail(MailItem mail)
        {
            mail.Delete();
        }

        private static string JoinRecipients(List<Recipient> recipients, OlMailRecipientType type, Func<Recipient, string> value)
        {
            return string.Join("; ", recipients.Where(r => r.Type == (int)type).Select(value));
        }
    }
}
