/*
 * Fakes a mail item and its recipients with small classes over the Outlook interop interfaces,
 * then checks how MailUtility turns the mail into document fields. GetMailRelatedFieldValues reads
 * values from the mail. AddOutlookFieldValuesToDocumentFields then adds the mapped fields that the
 * mail has a value for, and keeps values already entered for unmapped fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace KoiOutlook2010AddIn.Tests
{
    public class MailUtilityTests
    {
        private class Person : Recipient
        {
            public string Name { get; set; }
            public string Address { get; set; }
            /// <summary>
            /// Type holds an OlMailRecipientType cast to int, and the test expects it to decide
            /// whether a recipient counts as To, CC or BCC.
            /// </summary>
            public int Type { get; set; }
        }

        private class RecipientList : List<Recipient>, Recipients
        {
        }

        private class Mail : MailItem
        {
            public string Subject { get; set; }
            public string Body { get; set; }
            public string SenderName { get; set; }
            public string SenderEmailAddress { get; set; }
            public Recipients Recipients { get; set; }
            public DateTime SentOn { get; set; }
            public DateTime ReceivedTime { get; set; }
            public UserProperties UserProperties { get { return null; } }
            public void SaveAs(string Path, object Type) { }
            public void Save() { }
            public void Delete() { }
        }

        /// <summary>
        /// Each field gets a fresh Id so its value can be found in the result, and it is flagged as
        /// mapped to the given Outlook field.
        /// </summary>
        private static DocTypeField Mapped(DocTypeFieldOutlookFieldType outlookField)
        {
            return new DocTypeField { Id = Guid.NewGuid(), MapToOutlookField = true, OutlookField = outlookField };
        }

        [Fact]
        public void MappedFieldsGetTheMailValuesInTheFormsTheServerReads()
        {
            var mail = new Mail
            {
                Subject = "Invoice 4711",
                SenderName = "Ann Smith",
                SenderEmailAddress = "ann@example.com",
                SentOn = new DateTime(2024, 3, 5, 14, 7, 9),
                Recipients = new RecipientList
                {
                    new Person { Name = "Bob", Address = "bob@example.com", Type = (int)OlMailRecipientType.olTo },
                    new Person { Name = "Carl", Address = "carl@example.com", Type = (int)OlMailRecipientType.olCC },
                    new Person { Name = "Dora", Address = "dora@example.com", Type = (int)OlMailRecipientType.olTo }
                }
            };
            // SentOn at 14:07:09 is expected as 02:07:09 PM, using the hh and tt parts of the
            // format.
            DocTypeField sent = Mapped(DocTypeFieldOutlookFieldType.SentDateTime);
            DocTypeField to = Mapped(DocTypeFieldOutlookFieldType.RecipientAddress);
            DocTypeField bcc = Mapped(DocTypeFieldOutlookFieldType.BCCName);
            // This field is not mapped, so its value can come only from the entered list.
            DocTypeField typed = new DocTypeField { Id = Guid.NewGuid() };
            var entered = new List<DocumentField> { new DocumentField { DocTypeFieldId = typed.Id, Value = "typed" } };

            // The field definitions are passed in the order typed, sent, to, bcc. The lookups
            // below go by Id, so that order is not checked.
            List<DocumentField> fields = MailUtility.AddOutlookFieldValuesToDocumentFields(
                MailUtility.GetMailRelatedFieldValues(mail), entered, new[] { typed, sent, to, bcc });

            // The value typed for the unmapped field comes through unchanged.
            Assert.Equal("typed", fields.Single(f => f.DocTypeFieldId == typed.Id).Value);
            // Content Central reads Outlook dates as "yyyy/MM/dd hh:mm:ss tt" in the invariant culture.
            Assert.Equal("2024/03/05 02:07:09 PM", fields.Single(f => f.DocTypeFieldId == sent.Id).Value);
            // Only the two olTo recipients are joined, in list order, with a semicolon and a
            // space. The olCC recipient is left out.
            Assert.Equal("bob@example.com; dora@example.com", fields.Single(f => f.DocTypeFieldId == to.Id).Value);
            // No recipient is BCC, so the mapped BCC name field gets no entry at all rather than
            // an empty one.
            Assert.DoesNotContain(fields, f => f.DocTypeFieldId == bcc.Id);
        }
    }
}
