/*
 * Imports mail from POP3, IMAP or OAuth2 mailboxes (a Microsoft Graph or Gmail client) into the
 * capture queue as capture items. The nested wrappers adapt each backend to IEmail and
 * IEmailBundle, so one ImportEmails loop serves all of them. For each run it fetches a header-only
 * bundle, sorts it oldest first and fetches each full message. Inside one database transaction per
 * message it adds the MIME as an .eml item and/or each attachment plus an optional content card
 * PDF, then deletes the message or marks it read. Field values come from GetEmailCaptureFields,
 * using either a direct field mapping or regex-based advanced mappings, and every value passes
 * through SanitizeEmailFieldValue. Queue-size throttling and abort checks can stop a run between
 * messages.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Google;
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
    public class EmailItemImporter : ItemImporterBase
    {
        /// <summary>
        /// Backend-neutral view of one message, read by ImportEmails and GetEmailCaptureFields.
        /// Recipient getters take an index from 0 to NumCC-1 or NumTo-1, and attachment getters
        /// take an index from 0 to NumAttachments-1.
        /// </summary>
        public interface IEmail
        {
            DateTime EmailDate { get; }
            DateTime LocalDate { get; }
            int NumAttachments { get; }
            int NumCC { get; }
            string FromAddress { get; }
            string From { get; }
            string FromName { get; }
            string Subject { get; }
            int NumTo { get; }

            int GetImapUid();
            string GetMime();
            /// <summary>
            /// ImportEmails reads a null result with attachmentIgnored set as "skip this
            /// attachment". A null result with the flag clear stops the whole import run.
            /// </summary>
            byte[] GetAttachmentData(int index, out bool attachmentIgnored);
            string GetAttachmentFilename(int index);
            bool HasPlainTextBody();
            string GetPlainTextBody();
            bool HasHtmlBody();
            string GetHtmlBody();
            string GetCcAddr(int i);
            string GetCC(int i);
            string GetCcName(int i);
            string GetToAddr(int i);
            string GetTo(int i);
            string GetToName(int i);
            void SaveAllAttachments(string tmpEmailFolder);
        }

        /// <summary>
        /// Forwards every member straight to a Chilkat.Email. The Email property hands the inner
        /// object back so the POP3 lambdas can pass it to MailMan for full fetch and delete.
        /// </summary>
        internal class ChilkatEmailWrapper : IEmail
        {
            private Chilkat.Email _email;

            public ChilkatEmailWrapper(Chilkat.Email email)
            {
                _email = email;
            }

            public int GetImapUid()
            {
                return _email.GetImapUid();
            }

            public string GetMime()
            {
                return _email.GetMime();
            }

            public byte[] GetAttachmentData(int index, out bool attachmentIgnored)
            {
                // This wrapper always reports attachmentIgnored as false. A null from Chilkat here
                // is therefore always treated as a failure by ImportEmails.
                attachmentIgnored = false;
                return _email.GetAttachmentData(index);
            }

            public string GetAttachmentFilename(int index)
            {
                return _email.GetAttachmentFilename(index);
            }

            public void SaveAllAttachments(string dirPath)
            {
                _email.SaveAllAttachments(dirPath);
            }

            public bool HasPlainTextBody()
            {
                return _email.HasPlainTextBody();
            }

            public string GetPlainTextBody()
            {
                return _email.GetPlainTextBody();
            }

            public bool HasHtmlBody()
            {
                return _email.HasHtmlBody();
            }

            public string GetHtmlBody()
            {
                return _email.GetHtmlBody();
            }

            public string GetCcAddr(int index)
            {
                return _email.GetCcAddr(index);
            }

            public string GetCC(int index)
            {
                return _email.GetCC(index);
            }

            public string GetCcName(int index)
            {
                return _email.GetCcName(index);
            }

            public string GetToAddr(int index)
            {
                return _email.GetToAddr(index);
            }

            public string GetTo(int index)
            {
                return _email.GetTo(index);
            }

            public string GetToName(int index)
            {
                return _email.GetToName(index);
            }

            /// <summary>
            /// Used by ImportPop3Items to hand the header-only Chilkat.Email to GetFullEmail and
            /// DeleteEmail.
            /// </summary>
            public Chilkat.Email Email
            {
                get
                {
                    return _email;
                }
            }

            public DateTime EmailDate
            {
                get { return _email.EmailDate; }
            }

            public DateTime LocalDate
            {
                get { return _email.LocalDate; }
            }

            public int NumAttachments
            {
                get { return _email.NumAttachments; }
            }

            public int NumCC
            {
                get { return _email.NumCC; }
            }

            public string FromAddress
            {
                get { return _email.FromAddress; }
            }

            public string From
            {
                get { return _email.From; }
            }

            public string FromName
            {
                get { return _email.FromName; }
            }

            public string Subject
            {
                get { return _email.Subject; }
            }

            public int NumTo
            {
                get { return _email.NumTo; }
            }
        }

        public interface IEmailBundle
        {
            int MessageCount { get; }
            void SortByDate(bool ascending);
            IEmail GetEmail(int index);
        }

        /// <summary>
        /// Adapts a Chilkat.EmailBundle returned by POP3 GetAllHeaders or IMAP FetchHeaders.
        /// </summary>
        internal class ChilkatEmailBundleWrapper : IEmailBundle
        {
            private Chilkat.EmailBundle _emailBundle;

            public ChilkatEmailBundleWrapper(Chilkat.EmailBundle emailBundle)
            {
                _emailBundle = emailBundle;
            }

            public int MessageCount
            {
                get
                {
                    // A null inner bundle reports zero messages. ImportEmails' MessageCount > 0
                    // test then skips the run instead of dereferencing null.
                    return _emailBundle == null ? 0 : _emailBundle.MessageCount;
                }
            }

            public void SortByDate(bool ascending)
            {
                _emailBundle.SortByDate(ascending);
            }

            public IEmail GetEmail(int index)
            {
                // Creates a new wrapper on each call. Callers hold the returned IEmail rather than
                // calling GetEmail repeatedly.
                return new ChilkatEmailWrapper(_emailBundle.GetEmail(index));
            }
        }

        /// <summary>
        /// Adapts a Microsoft Graph Message. MIME, attachments and recipient formatting are
        /// delegated to the MicrosoftGraph helper with this message or its Id.
        /// </summary>
        public class MicrosoftGraphEmailWrapper : IEmail
        {
            private Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph _msGraph;
            private Message _message;

            public MicrosoftGraphEmailWrapper(Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph msGraph, Message message)
            {
                _msGraph = msGraph;
                _message = message;
            }

            public int GetImapUid()
            {
                throw new NotImplementedException();
            }

            public string GetMime()
            {
                // Task.Run plus .Result blocks until the async Graph call finishes. Any exception
                // surfaces wrapped in an AggregateException.
                return Task.Run(() => _msGraph.GetMessageAsMimeById(_message.Id)).Result;
            }

            public byte[] GetAttachmentData(int index, out bool attachmentIgnored)
            {
                return _msGraph.GetAttachmentData(_message, index, out attachmentIgnored);
            }

            public string GetAttachmentFilename(int index)
            {
                return _msGraph.GetAttachmentFilename(_message, index);
            }

            public void SaveAllAttachments(string dirPath)
            {
                _msGraph.SaveAllAttachments(_message, dirPath);
            }

            /// <summary>
            /// A Graph message carries a single Body with one ContentType, so at most one of
            /// HasPlainTextBody and HasHtmlBody is true. Both body getters return the same Content.
            /// </summary>
            public bool HasPlainTextBody()
            {
                return _message.Body.ContentType == BodyType.Text;
            }

            public string GetPlainTextBody()
            {
                return _message.Body.Content;
            }

            public bool HasHtmlBody()
            {
                return _message.Body.ContentType == BodyType.Html;
            }

            public string GetHtmlBody()
            {
                return _message.Body.Content;
            }

            public string GetCcAddr(int index)
            {
                return _msGraph.GetEmailAddressFromMessageRecipients(_message.CcRecipients, index).Address;
            }

            public string GetCC(int index)
            {
                return _msGraph.GetFullRecipientFromEmailAddress(_msGraph.GetEmailAddressFromMessageRecipients(_message.CcRecipients, index));
            }

            public string GetCcName(int index)
            {
                return _msGraph.GetEmailAddressFromMessageRecipients(_message.CcRecipients, index).Name;
            }

            public string GetToAddr(int index)
            {
                return _msGraph.GetEmailAddressFromMessageRecipients(_message.ToRecipients, index).Address;
            }

            public string GetTo(int index)
            {
                return _msGraph.GetFullRecipientFromEmailAddress(_msGraph.GetEmailAddressFromMessageRecipients(_message.ToRecipients, index));
            }

            public string GetToName(int index)
            {
                return _msGraph.GetEmailAddressFromMessageRecipients(_message.ToRecipients, index).Name;
            }

            public Message Message
            {
                get
                {
                    return _message;
                }
            }

            public DateTime EmailDate
            {
                // Takes DateTimeOffset.DateTime from ReceivedDateTime. Nullable.Value throws
                // InvalidOperationException when the received time is absent.
                get { return _message.ReceivedDateTime.Value.DateTime; }
            }

            public DateTime LocalDate
            {
                // DateTimeOffset.DateTime has Kind Unspecified, which ToLocalTime treats as UTC
                // before converting to the server's local zone.
                get { return EmailDate.ToLocalTime(); }
            }

            public int NumAttachments
            {
                get { return _message.Attachments.Count; }
            }

            public int NumCC
            {
                // The recipient collections are enumerated with LINQ Count(). The indexed getters
                // above then reach the same positions through
                // GetEmailAddressFromMessageRecipients.
                get { return _message.CcRecipients.Count(); }
            }

            public string FromAddress
            {
                get { return _message.From.EmailAddress.Address; }
            }

            public string From
            {
                get { return _msGraph.GetFullRecipientFromEmailAddress(_message.From.EmailAddress); }
            }

            public string FromName
            {
                get { return _message.From.EmailAddress.Name; }
            }

            public string Subject
            {
                get { return _message.Subject; }
            }

            public int NumTo
            {
                get { return _message.ToRecipients.Count(); }
            }
        }

        /// <summary>
        /// Holds the Graph message array returned by a header-only listing. GetEmail indexes into
        /// whatever order SortByDate last left.
        /// </summary>
        public class MicrosoftGraphEmailBundleWrapper : IEmailBundle
        {
            private Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph _msGraph;
            private Message[] _messages;

            public MicrosoftGraphEmailBundleWrapper(Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph msGraph, Message[] messages)
            {
                _msGraph = msGraph;
                _messages = messages;
            }

            public int MessageCount
            {
                get
                {
                    return _messages.Length;
                }
            }

            public void SortByDate(bool ascending)
            {
                // Replaces the array with a copy ordered by ReceivedDateTime, earliest first.
                // Later GetEmail indices follow this new order.
                _messages = _messages.OrderBy(x => x.ReceivedDateTime).ToArray();
            }

            public IEmail GetEmail(int index)
            {
                return new MicrosoftGraphEmailWrapper(_msGraph, _messages[index]);
            }
        }

        /// <summary>
        /// Adapts a GmailMessage. Recipients, names and attachment file names are read from
        /// parallel lists on the message, indexed by position.
        /// </summary>
        public class GmailEmailWrapper : IEmail
        {
            private readonly Gmail _gmail;
            private readonly GmailMessage _message;

            public GmailEmailWrapper(Gmail gmail, GmailMessage message)
            {
                _gmail = gmail;
                _message = message;
            }

            public int GetImapUid()
            {
                throw new NotImplementedException();
            }

            public string GetMime()
            {
                return GetRawMimeMessage();
            }

            // because we are using google's built in importer that doesn't give us the original mime message, nor attachment Ids, we get it
            // from google's API direct via chilkat and simply save the mime directly.
            private  string GetRawMimeMessage()
            {
                // Decodes the message's base64url Raw payload into a UTF-8 MIME string. The using
                // block disposes the Crypt2 object after decoding.
                using (Chilkat.Crypt2 crypt = new Chilkat.Crypt2())
                {
                    string mimeString = crypt.DecodeString(_message.GoogleMessageRaw.Raw, "utf-8", "base64url");
                    return mimeString;
                }
            }

            public byte[] GetAttachmentData(int index, out bool attachmentIgnored)
            {
                return _message.GetAttachmentData(index, out attachmentIgnored);
            }

            public string GetAttachmentFilename(int index)
            {
                return _message.AttachmentFileNames[index];
            }

            public void SaveAllAttachments(string dirPath)
            {
                _message.SaveAllAttachments(dirPath);
            }

            public bool HasPlainTextBody()
            {
                // BodyContentType must equal these exact strings. Any other value reports neither
                // body, and GetEmailCaptureFields then leaves the body field empty.
                return _message.BodyContentType == "Plain Text";
            }

            public string GetPlainTextBody()
            {
                return _message.BodyPlainText;
            }

            public bool HasHtmlBody()
            {
                return _message.BodyContentType == "HTML";
            }

            public string GetHtmlBody()
            {
                return _message.BodyHtml;
            }

            public string GetCcAddr(int index)
            {
                return _message.CcAddresses[index];
            }

            public string GetCC(int index)
            {
                return _message.Ccs[index];
            }

            public string GetCcName(int index)
            {
                return _message.CcNames[index];
            }

            public string GetToAddr(int index)
            {
                return _message.ToAddresses[index];
            }

            public string GetTo(int index)
            {
                return _message.Tos[index];
            }

            public string GetToName(int index)
            {
                return _message.ToNames[index];
            }

            public GmailMessage Message
            {
                get
                {
                    return _message;
                }
            }

            public DateTime EmailDate
            {
                // UtcDate feeds both EmailDate (capture item timestamps) and, converted to local
                // time, LocalDate (file names and date fields).
                get { return _message.UtcDate; }
            }

            public DateTime LocalDate
            {
                get { return _message.UtcDate.ToLocalTime(); }
            }

            public int NumAttachments
            {
                get { return _message.AttachmentFileNames.Length; }
            }

            public int NumCC
            {
                get { return _message.CcAddresses.Count; }
            }

            public string FromAddress
            {
                get { return _message.FromAddress; }
            }

            public string From
            {
                get { return _message.From; }
            }

            public string FromName
            {
                get { return _message.FromName; }
            }

            public string Subject
            {
                get { return _message.Subject; }
            }

            public int NumTo
            {
                get { return _message.ToAddresses.Count; }
            }
        }

        /// <summary>
        /// Gmail counterpart of the Graph bundle. It holds the array from ListMessages and wraps
        /// each entry on demand.
        /// </summary>
        public class GmailEmailBundleWrapper : IEmailBundle
        {
            private Gmail _gmail;
            private GmailMessage[] _messages;

            public GmailEmailBundleWrapper(Gmail gmail, GmailMessage[] messages)
            {
                _gmail = gmail;
                _messages = messages;
            }

            public int MessageCount
            {
                get
                {
                    return _messages.Length;
                }
            }

            public void SortByDate(bool ascending)
            {
                // Reorders by UtcDate, earliest first, and replaces the array, so indices used by
                // ImportEmails follow this order.
                _messages = _messages.OrderBy(x => x.UtcDate).ToArray();
            }

            public IEmail GetEmail(int index)
            {
                return new GmailEmailWrapper(_gmail, _messages[index]);
            }
        }

        public EmailItemImporter(JobProcessor jobProcessor)
        : base(jobProcessor)
        {
        }

        /// <summary>
        /// Dispatches on the job's server type to the matching import routine. A server type with
        /// no case imports nothing but still stamps and saves the job.
        /// </summary>
        public override void ImportNewCaptureItems(bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            switch (_jobProcessor.CaptureJob.EmailServerTypeEnum)
            {
                case EmailServerType.POP3:
                    ImportPop3Items(captureThrottlingEnabled, throttleSizeInMB);
                    break;

                case EmailServerType.IMAP:
                    ImportImapItems(captureThrottlingEnabled, throttleSizeInMB);
                    break;

                case EmailServerType.OAuth2:
                    ImportOAuth2Items(captureThrottlingEnabled, throttleSizeInMB);
                    break;

            }
            // Reached only when the import returns normally. An exception from any import path
            // leaves LastImportTimeUtc and the saved job unchanged.
            _jobProcessor.CaptureJob.LastImportTimeUtc = DateTime.UtcNow;
            _jobProcessor.CaptureJob.Save();
        }

        /// <summary>
        /// POP3 path. Headers are listed first, each full email is fetched through the same
        /// MailMan, and the message is deleted after capture because deleteEmailAfterRetrieval is
        /// passed as true.
        /// </summary>
        private void ImportPop3Items(bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            Chilkat.MailMan mm = _jobProcessor.CaptureJob.CreateMailManPop3();
            // Progress events route to OnPercentDone, which sets Abort on long transfers once the
            // job processor reports an abort.
            mm.EnableEvents = true;
            mm.OnPercentDone += OnPercentDone;

            try
            {
                // The POP3 lambdas cast back to ChilkatEmailWrapper to reach the Chilkat.Email
                // that MailMan expects. No mark-as-read function is passed.
                ImportEmails(
                    captureThrottlingEnabled,
                    throttleSizeInMB,
                    () => new ChilkatEmailBundleWrapper(mm.GetAllHeaders(0)),
                    e => new ChilkatEmailWrapper(mm.GetFullEmail(((ChilkatEmailWrapper)e).Email)),
                    true,
                    e => mm.DeleteEmail(((ChilkatEmailWrapper)e).Email)
                    );
            }
            finally
            {
                // Ends the POP3 session in finally, so it runs whether the import finishes,
                // returns early or throws.
                mm.Pop3EndSession();
            }
        }

        /// <summary>
        /// IMAP path. Only messages matching the UNSEEN search are considered, and neither delete
        /// nor mark-read functions are supplied, so ImportEmails keeps its defaults.
        /// </summary>
        private void ImportImapItems(bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            Chilkat.Imap im = _jobProcessor.CaptureJob.CreateImap();
            im.EnableEvents = true;
            im.OnPercentDone += OnPercentDone;

            try
            {
                // get all (UNSEEN) message uids
                Chilkat.MessageSet messageSet = im.Search("UNSEEN", true);

                // The search asks for UIDs, and FetchSingle is called with the UID flag so
                // GetImapUid from the header values addresses the same message.
                ImportEmails(
                    captureThrottlingEnabled,
                    throttleSizeInMB,
                    () => new ChilkatEmailBundleWrapper(im.FetchHeaders(messageSet)),
                    e => new ChilkatEmailWrapper(im.FetchSingle(e.GetImapUid(), true))
                    );
            }
            finally
            {
                im.Disconnect();
            }
        }

        /// <summary>
        /// OAuth2 path. The job creates either a MicrosoftGraph or a Gmail client, and each gets
        /// its own bundle, fetch, delete and mark-read lambdas over message Ids.
        /// </summary>
        private void ImportOAuth2Items(bool captureThrottlingEnabled, int throttleSizeInMB)
        {
            object client = _jobProcessor.CaptureJob.CreateOAuth2Client(out CaptureJobOAuth2Settings settings);
            // When messages are deleted after capture the listing includes read ones too.
            // Otherwise only unread messages are listed, and each is marked read after capture so
            // the next run skips it.
            bool deleteEmailAfterRetrieval = settings.DeleteEmailAfterCapture;
            bool unreadOnly = !deleteEmailAfterRetrieval;

            // Graph async calls are wrapped in Task.Run(...).Result so they fit the synchronous
            // delegates ImportEmails expects.
            if (client is Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph msGraph)
            {
                ImportEmails(
                    captureThrottlingEnabled,
                    throttleSizeInMB,
                    () => new MicrosoftGraphEmailBundleWrapper(msGraph, Task.Run(() => msGraph.GetAllEmailsHeadersOnly(unreadOnly)).Result),
                    e => new MicrosoftGraphEmailWrapper(msGraph, Task.Run(() => msGraph.GetFullMessageById(((MicrosoftGraphEmailWrapper)e).Message.Id)).Result),
                    deleteEmailAfterRetrieval,
                    e => Task.Run(() => msGraph.DeleteMessageById(((MicrosoftGraphEmailWrapper)e).Message.Id)).Result,
                    e => Task.Run(() => msGraph.MarkMessageAsReadById(((MicrosoftGraphEmailWrapper)e).Message.Id)).Result
                    );
            }
            else if (client is Gmail gmail)
            {
                ImportEmails(
                    captureThrottlingEnabled,
                    throttleSizeInMB,
                    () => new GmailEmailBundleWrapper(gmail, gmail.ListMessages(unreadOnly, false)),
                    e => new GmailEmailWrapper(gmail, gmail.GetMessageById(((GmailEmailWrapper)e).Message.Id, true)),
                    deleteEmailAfterRetrieval,
                    e => gmail.DeleteMessageById(((GmailEmailWrapper)e).Message.Id),
                    e => gmail.MarkMessageAsReadById(((GmailEmailWrapper)e).Message.Id)
                    );
            }
            else
            {
                // Any other client type returned by CreateOAuth2Client throws before anything is
                // imported.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Shared import loop. Each delegate supplies one backend step: a header listing, a full
        /// fetch of one item, and optional delete or mark-read that return false on failure.
        /// </summary>
        private void ImportEmails(bool captureThrottlingEnabled,
                                  int throttleSizeInMB,
                                  Func<IEmailBundle> fetchEmailBundleByHeaders,
                                  Func<IEmail, IEmail> fetchSingleEmail,
                                  bool deleteEmailAfterRetrieval = false,
                                  Func<IEmail, bool> deleteEmailFunction = null,
                                  Func<IEmail, bool> markEmailAsReadFunction = null)
        {
            IEmail email;
            IEmailBundle bundle = null;
            // The header bundle is fetched once per run. Messages arriving during the run wait for
            // the next one.
            IEmailBundle fetchedBundle = fetchEmailBundleByHeaders();
            bundle = fetchedBundle;

            if (fetchedBundle != null && bundle.MessageCount > 0)
            {
                // sort by time rather than id (assuming some records could be deleted) - ascending
                bundle.SortByDate(true);

                bool ok = true;
                // MessageCount is re-read on each pass, and the ok flag lets a failure inside the
                // transaction end the loop with break.
                for (int i = 0; i < bundle.MessageCount; i++)
                {
                    if (ok == false)
                    {
                        break;
                    }

                    if (captureThrottlingEnabled && throttleSizeInMB > 0)
                    {
                        long queueLength = CaptureJobInputItemCollection.GetQueueSize();
                        // Integer division by 1,048,576 truncates, so 104,857,599 bytes count as
                        // 99 MB. With a 100 MB limit, a queue of 157,286,400 bytes (150 MB) stops
                        // the run and leaves the remaining messages for a later import.
                        int lengthInMB = (int)(queueLength / (1024L * 1024L));
                        if (lengthInMB > throttleSizeInMB)
                        {
                            ok = false;
                            return;
                        }
                    }

                    // pull down the next email as lean as possible
                    email = bundle.GetEmail(i);

                    // fetch the full message
                    email = fetchSingleEmail(email);
                    // The header item is replaced by the fully fetched message. A null from the
                    // fetch delegate ends the run before any item for that message is added.
                    if (email == null)
                    {
                        ok = false;
                        return;
                    }

                    // Field values are built once per message, then copied into separate
                    // dictionaries so the message and attachment items can carry different
                    // content-type values.
                    Dictionary<Guid, string> emailCaptureFields = GetEmailCaptureFields(email);

                    // All capture items for a message and its delete or mark-read share this
                    // scope. A break skips transaction.Complete for that message.
                    using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
                    {
                        // The .eml item is written when EmailCaptureMessage or
                        // EmailCaptureMessageAndAttachments is true. With EmailCaptureMessage true
                        // and the combined flag false, only the .eml is captured.
                        if (_jobProcessor.CaptureJob.EmailCaptureMessage == true ||
                            _jobProcessor.CaptureJob.EmailCaptureMessageAndAttachments == true)
                        {
                            Dictionary<Guid, string> emailMessageFields = new Dictionary<Guid, string>(emailCaptureFields);
                            // Dictionary.Add throws ArgumentException if GetEmailCaptureFields has
                            // already filled the content-type field id.
                            if (_jobProcessor.CaptureJob.EmailContentTypeDocTypeFieldId.HasValue)
                            {
                                // then we want to have a content/Type field for email
                                emailMessageFields.Add(_jobProcessor.CaptureJob.EmailContentTypeDocTypeFieldId.Value, "Message");
                            }

                            // The MIME text is stored as UTF-8 bytes and handed on through
                            // AddEmailCaptureItem as a MemoryStream.
                            byte[] mimeBytes = System.Text.Encoding.UTF8.GetBytes(email.GetMime());
                            // The name uses the local receive time to the second (year, month,
                            // day, underscore, hours, minutes, seconds, then .eml). Two messages
                            // from the same second get the same name.
                            string filename = email.LocalDate.ToString("yyyyMMdd_HHmmss") + ".eml";

                            // The message gets its own new group and is flagged last in that
                            // group, with no content card id and no zip extraction.
                            AddEmailCaptureItem(
                                filename,
                                email.EmailDate,
                                _jobProcessor.CaptureJob.Id.Value,
                                Guid.NewGuid(),
                                true,
                                null,
                                false,
                                mimeBytes,
                                emailMessageFields,
                                _jobProcessor.CaptureJob.Priority.Value);
                        }

                        // Attachments are captured when EmailCaptureMessage is false or the
                        // combined flag is true. With both flags true, one message yields the .eml
                        // and its attachments.
                        if (_jobProcessor.CaptureJob.EmailCaptureMessage == false ||
                            _jobProcessor.CaptureJob.EmailCaptureMessageAndAttachments == true)
                        {
                            Dictionary<Guid, string> emailAttachmentFields = new Dictionary<Guid, string>(emailCaptureFields);
                            if (_jobProcessor.CaptureJob.EmailContentTypeDocTypeFieldId.HasValue)
                            {
                                // then we want to have a content/Type field for email
                                emailAttachmentFields.Add(_jobProcessor.CaptureJob.EmailContentTypeDocTypeFieldId.Value, "Attachment");
                            }

                            // Attachments and the optional content card share this group id so
                            // they stay together downstream.
                            var itemGroup = Guid.NewGuid();
                            // The content card PDF is produced only for jobs whose descriptor type
                            // is None.
                            bool createContentCardPdf = _jobProcessor.CaptureJob.DescriptorTypeEnum == CaptureDescriptorType.None;
                            bool attachmentsLastInGroup = true;
                            // attachmentsLastInGroup is passed in the extractZipFiles position of
                            // AddEmailCaptureItem. Zip attachments are therefore expanded except
                            // for OcrOnly jobs.
                            if (_jobProcessor.CaptureJob.ProcessingTypeEnum == CaptureProcessingType.OcrOnly)
                            {
                                attachmentsLastInGroup = false;
                            }

                            // extract/capture attachments first (more useful data), followed by content card PDF with email headers

                            bool atLeastOneAttachmentCaptured = false;
                            for (int attachmentIndex = 0; attachmentIndex < email.NumAttachments; attachmentIndex++)
                            {
                                bool attachmentIgnored;
                                // Skipped attachments add nothing. A hard failure sets ok false
                                // and breaks only this inner loop; the check after the loop then
                                // ends the message loop.
                                byte[] data = email.GetAttachmentData(attachmentIndex, out attachmentIgnored);
                                if (data == null)
                                {
                                    if (attachmentIgnored == true)
                                    {
                                        // then just skip this one
                                        continue;
                                    }
                                    else
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                string filename = email.GetAttachmentFilename(attachmentIndex);

                                // some emails have bad attachment names :/
                                var invalidChars = Path.GetInvalidFileNameChars();
                                // Removes every character Path.GetInvalidFileNameChars reports. On
                                // Windows, for example, a name such as a:b?.pdf becomes ab.pdf.
                                char[] cleanString = filename.Where(x => !invalidChars.Contains(x)).ToArray();

                                filename = new string(cleanString);

                                // Attachments are never flagged last in their group here. Either
                                // the content card or MarkLastItemInGroup closes the group
                                // afterwards.
                                AddEmailCaptureItem(
                                    filename,
                                    email.EmailDate,
                                    _jobProcessor.CaptureJob.Id.Value,
                                    itemGroup,
                                    false,
                                    null,
                                    attachmentsLastInGroup,
                                    data,
                                    emailAttachmentFields,
                                    _jobProcessor.CaptureJob.Priority.Value);

                                atLeastOneAttachmentCaptured = true;
                            }
                            // Leaves the message loop without completing the transaction, so no
                            // delete or mark-read happens for this message.
                            if (ok == false)
                            {
                                // then some failure or abort happened
                                break;
                            }

                            // The card is added only when at least one attachment was captured. If
                            // there is no card, MarkLastItemInGroup flags the most recent
                            // attachment as last; a message with no captured attachments adds
                            // nothing to the group.
                            if (createContentCardPdf == true && atLeastOneAttachmentCaptured == true)
                            {
                                using (MemoryStream memStream = new MemoryStream())
                                {
                                    QCard userDefinedContentCard = new QCard();
                                    bool exists = userDefinedContentCard.LoadCustom(QCardReserved.UserDefinedContentCard);
                                    QCardPdf qcardPdf = new QCardPdf();
                                    qcardPdf.CreateQCardPdf(userDefinedContentCard, memStream, null, AutoPrintQCardOnOpen.NoPrint);
                                    // CreateQCardPdf leaves the stream positioned at its end, so
                                    // it is rewound before AddStreamCaptureItem reads it.
                                    memStream.Position = 0; // move back to the beginning

                                    // The card name uses dashes in the date and time and ends in
                                    // _.pdf, so it does not share the .eml naming pattern. The
                                    // card is added as last in the group with the user-defined
                                    // card's Id and no capture fields.
                                    string filename = email.LocalDate.ToString("yyyy-MM-dd_HH-mm-ss") + "_.pdf";

                                    AddStreamCaptureItem(
                                        filename,
                                        email.EmailDate,
                                        _jobProcessor.CaptureJob.Id.Value,
                                        itemGroup,
                                        true,
                                        userDefinedContentCard.Id,
                                        false,
                                        memStream,
                                        null,
                                        _jobProcessor.CaptureJob.Priority.Value);
                                }
                            }
                            else if (atLeastOneAttachmentCaptured == true)
                            {
                                // mark the last one created 
                                CaptureJobInputItem.MarkLastItemInGroup(_jobProcessor.CaptureJob.Id.Value, itemGroup);
                            }
                        }

                        // Deleting replaces marking read. Asking to delete with no delete function
                        // counts as a failure and stops the run, and a false return from either
                        // function does the same.
                        if (deleteEmailAfterRetrieval == true)
                        {
                            if (deleteEmailFunction == null || deleteEmailFunction(email) == false)
                            {
                                // then something went wrong so discontinue
                                ok = false;
                                break;
                            }
                        }
                        else if (markEmailAsReadFunction != null && markEmailAsReadFunction(email) == false)
                        {
                            // then something went wrong so discontinue
                            ok = false;
                            break;
                        }
                        // Reached only after every item and the delete or mark-read for this
                        // message succeeded.
                        transaction.Complete();
                    }

                    // The abort check runs after each message, so a cancelled job stops between
                    // messages rather than partway through one.
                    if (_jobProcessor.CheckForAbort() == true)
                    {
                        ok = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the doc-type field values for one message. Each email property is routed through
        /// AddEmailFieldIfMapped, where advanced regex mappings for that property take precedence
        /// over the single mapped field id.
        /// </summary>
        protected Dictionary<Guid, string> GetEmailCaptureFields(IEmail e)
        {
            Dictionary<Guid, string> fields = new Dictionary<Guid, string>();
            CaptureJob captureJob = _jobProcessor.CaptureJob;
            // The advanced mapping XML is parsed again for every message.
            CaptureJobAllAdvancedFieldMappings advFieldMappings = CaptureJobAllAdvancedFieldMappings.FromXml(captureJob.EmailAdvancedFieldMapping);

            // get/decide email body value
            string emailBodyVal = "";
            // The preferred body format is tried first, then the other one. If neither body is
            // reported, the body value stays an empty string.
            if (captureJob.EmailBodyPreferredFormatEnum == EmailBodyFormat.PlainText)
            {
                if (e.HasPlainTextBody() == true)
                {
                    emailBodyVal = e.GetPlainTextBody();
                }
                else if (e.HasHtmlBody() == true)
                {
                    emailBodyVal = e.GetHtmlBody();
                }
            }
            else
            {
                if (e.HasHtmlBody() == true)
                {
                    emailBodyVal = e.GetHtmlBody();
                }
                else if (e.HasPlainTextBody() == true)
                {
                    emailBodyVal = e.GetPlainTextBody();
                }
            }

            AddEmailFieldIfMapped(captureJob.EmailBodyDocTypeFieldId, CaptureJobEmailFieldType.Body, emailBodyVal, advFieldMappings, fields);

            // CC and To lists are flattened to comma-joined strings. Each getter runs NumCC or
            // NumTo times, so a message with three CCs makes nine CC getter calls across the three
            // fields.
            string emailField = CombineEmailAddressField(e.NumCC, i => e.GetCcAddr(i));
            AddEmailFieldIfMapped(captureJob.EmailCcAddressDocTypeFieldId, CaptureJobEmailFieldType.CcAddress, emailField, advFieldMappings, fields);

            emailField = CombineEmailAddressField(e.NumCC, i => e.GetCC(i));
            AddEmailFieldIfMapped(captureJob.EmailCcDocTypeFieldId, CaptureJobEmailFieldType.Cc, emailField, advFieldMappings, fields);

            emailField = CombineEmailAddressField(e.NumCC, i => e.GetCcName(i));
            AddEmailFieldIfMapped(captureJob.EmailCcNameDocTypeFieldId, CaptureJobEmailFieldType.CcName, emailField, advFieldMappings, fields);

            // The date is produced per destination field. A Date-typed field uses its own Format
            // string, and a missing field, another data type or a format that throws in ToString
            // falls back to the fixed pattern. The getter also assigns the shared emailField
            // variable, which the To section overwrites before its next use.
            Func<Guid, string> dateGetter = (docTypeFieldId) =>
            {
                emailField = "";
                bool parsedValueSuccessfully = false;

                DocTypeField docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(docTypeFieldId) &&
                    docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    try
                    {
                        // get local time as string
                        emailField = e.LocalDate.ToString(docTypeField.Format);
                        parsedValueSuccessfully = true;
                    }
                    catch { }
                }

                if (parsedValueSuccessfully == false)
                {
                    // get local time as string
                    emailField = e.LocalDate.ToString("yyyy-MM-dd HH:mm:ss");
                }

                return emailField;
            };
            AddEmailFieldIfMapped(captureJob.EmailDateTimeDocTypeFieldId, CaptureJobEmailFieldType.DateTime, dateGetter, advFieldMappings, fields);

            AddEmailFieldIfMapped(captureJob.EmailFromAddressDocTypeFieldId, CaptureJobEmailFieldType.FromAddress, e.FromAddress, advFieldMappings, fields);
            AddEmailFieldIfMapped(captureJob.EmailFromDocTypeFieldId, CaptureJobEmailFieldType.From, e.From, advFieldMappings, fields);
            AddEmailFieldIfMapped(captureJob.EmailFromNameDocTypeFieldId, CaptureJobEmailFieldType.FromName, e.FromName, advFieldMappings, fields);
            AddEmailFieldIfMapped(captureJob.EmailSubjectDocTypeFieldId, CaptureJobEmailFieldType.Subject, e.Subject, advFieldMappings, fields);

            emailField = CombineEmailAddressField(e.NumTo, i => e.GetToAddr(i));
            AddEmailFieldIfMapped(captureJob.EmailToAddressDocTypeFieldId, CaptureJobEmailFieldType.ToAddress, emailField, advFieldMappings, fields);

            emailField = CombineEmailAddressField(e.NumTo, i => e.GetTo(i));
            AddEmailFieldIfMapped(captureJob.EmailToDocTypeFieldId, CaptureJobEmailFieldType.To, emailField, advFieldMappings, fields);

            emailField = CombineEmailAddressField(e.NumTo, i => e.GetToName(i));
            AddEmailFieldIfMapped(captureJob.EmailToNameDocTypeFieldId, CaptureJobEmailFieldType.ToName, emailField, advFieldMappings, fields);

            // Gets a fresh Guid per message, so captures of the same mail on different runs never
            // share this value. Add throws if that field id was already filled by an earlier
            // mapping.
            if (captureJob.EmailUniqueIdDocTypeFieldId.HasValue)
            {
                // mail servers don't provide good consistent unique Ids, so we just give each message a new Unique Id
                fields.Add(captureJob.EmailUniqueIdDocTypeFieldId.Value, Guid.NewGuid().ToString());
            }

            return fields;
        }

        /// <summary>
        /// Joins the values with commas. Values "a", "b", "c" give "a,b,c", and a count of zero
        /// gives "". TrimEnd removes every trailing comma, including one that ends the last value
        /// itself.
        /// </summary>
        private static string CombineEmailAddressField(int count, Func<int, string> valueGetter)
        {
            string combinedValue = "";
            for (int i = 0; i < count; i++)
            {
                combinedValue += valueGetter(i) + ",";
            }
            return combinedValue.TrimEnd(',');
        }

        /// <summary>
        /// Wraps a fixed string in a getter that ignores the field id and turns null into "", so
        /// both overloads share one mapping path.
        /// </summary>
        private static void AddEmailFieldIfMapped(Guid? mappedEmailDocTypeFieldId,
                                                  CaptureJobEmailFieldType fieldType,
                                                  string rawValue,
                                                  CaptureJobAllAdvancedFieldMappings advFieldMappings,
                                                  Dictionary<Guid, string> fields)
        {
            Func<Guid, string> fieldGetter = (docTypeFieldId) =>
            {
                return rawValue ?? "";
            };
            AddEmailFieldIfMapped(mappedEmailDocTypeFieldId, fieldType, fieldGetter, advFieldMappings, fields);
        }

        /// <summary>
        /// When the type has advanced mappings, the simple mapped id is ignored entirely. With
        /// neither, the value is dropped; otherwise it is sanitized and written with the indexer,
        /// overwriting any earlier value for that id.
        /// </summary>
        private static void AddEmailFieldIfMapped(Guid? mappedEmailDocTypeFieldId,
                                                  CaptureJobEmailFieldType fieldType,
                                                  Func<Guid, string> rawValueGetter,
                                                  CaptureJobAllAdvancedFieldMappings advFieldMappings,
                                                  Dictionary<Guid, string> fields)
        {
            if (HandleAdvancedFieldMappingsForType(advFieldMappings, fields, rawValueGetter, fieldType))
            {
                // then advanced field mappings were defined -  let's move on
                return;
            }
            else if (mappedEmailDocTypeFieldId.HasValue == false)
            {
                // then not mapped and no advanced field mappings
                return;
            }
            else
            {
                Guid docTypeFieldId = mappedEmailDocTypeFieldId.Value;

                string val = rawValueGetter(docTypeFieldId);
                val = SanitizeEmailFieldValue(val);
                fields[docTypeFieldId] = val;
            }
        }

        /// <summary>
        /// Takes care of setting field values for advanced field mappings.
        /// </summary>
        private static bool HandleAdvancedFieldMappingsForType(CaptureJobAllAdvancedFieldMappings advFieldMappings,
                                                               Dictionary<Guid, string> fields,
                                                               Func<Guid, string> originalValueGetter,
                                                               CaptureJobEmailFieldType fieldType)
        {
            // Returns false only when no advanced mappings exist for this type. Any mapping set,
            // even one with no entries, returns true and suppresses the simple mapping.
            CaptureJobAdvancedFieldMappings advFieldMappingsForType = advFieldMappings.GetByType(fieldType);
            if (advFieldMappingsForType == null)
            {
                return false;
            }

            // Every mapping writes its own destination field. The getter receives that field id so
            // date values can follow each destination's format.
            foreach (CaptureJobAdvancedFieldMapping mapping in advFieldMappingsForType.Mappings)
            {
                Guid docTypeFieldId = mapping.Regexes.DestinationDocTypeFieldId;

                string val = originalValueGetter(docTypeFieldId);

                // Regexes run in sequence, each on the output of the previous one. A replacement
                // rewrites the string; an extraction keeps only the first match. For example,
                // "Invoice 123 due" with the pattern \d+ becomes "123".
                foreach (var regex in mapping.Regexes.Regexes)
                {
                    if (regex.PerformReplacement == true)
                    {
                        // perform replacements are done on the OUTPUT field ONLY (different to the debug scenario which operates on the full document content,
                        // not the fields)
                        val = Regex.Replace(val, regex.Match, regex.Replacement);
                    }
                    else
                    {
                        // A failed extraction yields "", which every later regex in the chain then
                        // receives.
                        var match = Regex.Match(val, regex.Match);
                        val = match.Success ? match.Value : "";
                    }
                }

                // make sure no illegal strings or characters are in the final value
                val = SanitizeEmailFieldValue(val);
                fields[docTypeFieldId] = val;
            }

            return true;
        }

        /// <summary>
        /// Unsafe values have &lt; and &gt; swapped for ( and ), turning &lt;b&gt; into (b). Only
        /// Environment.NewLine sequences are then removed, so on Windows a lone line feed inside
        /// the text remains. Trim strips whitespace, including tabs, from the ends only.
        /// </summary>
        private static string SanitizeEmailFieldValue(string val)
        {
            // make sure the value does not contain any suspect data
            if (Dravobex.ContentCentral.BusinessObjects.Security.StringIsXssSafe(val) == false)
            {
                // do our best to make this field xss safe
                val = val.Replace("<", "(").Replace(">", ")");
            }

            // remove any newlines or tabs
            val = val.Replace(Environment.NewLine, "").Trim();

            return val;
        }

        /// <summary>
        /// Chilkat progress callback for POP3 and IMAP transfers. Setting Abort asks Chilkat to
        /// stop the operation in progress when the job has been cancelled.
        /// </summary>
        private void OnPercentDone(object sender, Chilkat.PercentDoneEventArgs args)
        {
            if (_jobProcessor.CheckForAbort() == true)
            {
                args.Abort = true;
            }
        }

        /// <summary>
        /// The byte array is wrapped in a MemoryStream that is disposed when this method returns,
        /// so AddStreamCaptureItem must finish reading it before returning.
        /// </summary>
        protected void AddEmailCaptureItem(string name, DateTime lastWriteTimeUtc, Guid captureJobId, Guid itemGroup, bool lastItemInGroup, int? qcardId,
                                           bool extractZipFiles, byte[] data, Dictionary<Guid, string> captureFields, int priority)
        {
            using (MemoryStream memStream = new MemoryStream(data))
            {
                AddStreamCaptureItem(name, lastWriteTimeUtc, captureJobId, itemGroup, lastItemInGroup, qcardId, extractZipFiles, memStream, captureFields, priority);
            }
        }
    }
}
