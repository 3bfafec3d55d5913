/*
 * Reads and manages one mailbox through Microsoft Graph with app-only credentials: every request
 * starts from GetUserRequestBuilder, which builds a fresh client from a client-secret credential
 * and scopes it to the configured user. Public methods count items across mail folders, list inbox
 * messages with one batch call per message, fetch a message with attachments expanded or as raw
 * MIME, delete messages or mark them read, and send mail by creating a draft, uploading its
 * attachments and then sending it. The attachment helpers read the first page of attachments on a
 * message fetched by GetFullMessageById. Delete and mark-read report failure by returning false
 * after passing the exception to the logging callback, while SendEmail logs, removes its draft and
 * rethrows.
 */
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using Azure.Identity;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using EmailAddress = Microsoft.Graph.EmailAddress;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Mail;

namespace Dravobex.ContentCentral.BusinessObjects
{
    internal static class EnumerableExtensions
    {
        #region Methods

        /// <summary>
        /// Splits a sequence into consecutive slices of at most chunkSize items, the last one
        /// holding the remainder; for example 10 items with chunkSize 4 give slices of 4, 4 and 2,
        /// and an empty sequence gives none.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> ToChunks<T>(this IEnumerable<T> enumerable, int chunkSize)
        {
            int itemsReturned = 0;
            // The source is materialized once so its count is fixed and GetRange can copy each
            // slice out of the list.
            var list = enumerable.ToList();

            var count = list.Count;

            while (itemsReturned < count)
            {
                var currentChunkSize = Math.Min(chunkSize, count - itemsReturned);
                yield return list.GetRange(itemsReturned, currentChunkSize);
                itemsReturned += currentChunkSize;
            }
        }

        #endregion
    }
}

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class MicrosoftGraph
    {
        #region Constants

        /// <summary>
        /// Used as the slice size when GetAllEmailsHeadersOnly walks a page of inbox messages.
        /// </summary>
        private const int OutlookServiceLimit_Concurrent = 4;

        /// <summary>
        /// Equals 150 × 1024 × 1024 bytes, matching the 150 MB figure noted at the attachment
        /// upload.
        /// </summary>
        public const int AttachmentFileSizeLimit = 157286400;

        #endregion

        #region Static Fields

        /// <summary>
        /// The one scope handed to the token provider each time a client is created.
        /// </summary>
        private static readonly string[] AzureScopes = new[] { "https://graph.microsoft.com/.default" };

        #endregion

        #region Fields

        /// <summary>
        /// The credential values and mailbox name are stored unchanged and read on every request,
        /// because a new credential and client are built per call.
        /// </summary>
        private string _azureDirectoryId;
        private string _azureApplicationId;
        private string _azureClientSecret;
        private string _userName;
        private Action<Exception> _exceptionLoggingHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the type is first used, so the assembly resolve handlers are registered
        /// before any Graph or Azure type is loaded; each call hooks AppDomain.AssemblyResolve so
        /// that a request for that short assembly name gets the already loaded copy or a load of
        /// the version shipped with this code.
        /// </summary>
        static MicrosoftGraph()
        {
            RedirectAssembliesToCurrentVersions.RedirectSystemMemory();
            RedirectAssembliesToCurrentVersions.RedirectSystemThreadingTasksExtensions();
            RedirectAssembliesToCurrentVersions.RedirectAzureCore();
            RedirectAssembliesToCurrentVersions.RedirectMicrosoftIdentityClient();
            RedirectAssembliesToCurrentVersions.RedirectSystemDiagnosticsDiagnosticsSource();
            RedirectAssembliesToCurrentVersions.RedirectSystemNetHttpWinHttpHandler();
            RedirectAssembliesToCurrentVersions.RedirectSystemJsonText();
            RedirectAssembliesToCurrentVersions.RedirectMicrosoftBclAsyncInterfaces();
            RedirectAssembliesToCurrentVersions.RedirectSystemRuntimeCompilerServicesUnsafe();
            RedirectAssembliesToCurrentVersions.RedirectSystemTextEncodingsWeb();
        }

        public MicrosoftGraph(string azureDirectoryId, string azureApplicationId, string azureClientSecret, string userName, Action<Exception> exceptionLoggingHandler)
        {
            _azureDirectoryId = azureDirectoryId;
            _azureApplicationId = azureApplicationId;
            _azureClientSecret = azureClientSecret;
            _userName = userName;
            _exceptionLoggingHandler = exceptionLoggingHandler;
        } 

        #endregion

        #region Methods

        /// <summary>
        /// Asks only for the unread counter of each folder and sums them; Sum skips null counters
        /// and gives 0 for no folders, and only the single page returned by GetAsync is counted,
        /// since no next-page link is followed.
        /// </summary>
        public async Task<int> GetUnreadMessageCount()
        {
            return (await GetMailFoldersRequest()
                .Select(f => f.UnreadItemCount)
                .GetAsync()).Sum(folder =>
                {
                    return folder.UnreadItemCount;
                })
                .GetValueOrDefault();
        }

        /// <summary>
        /// Same summing as the unread count, over each folder's total counter.
        /// </summary>
        public async Task<int> GetTotalMessageCount()
        {
            return (await GetMailFoldersRequest()
                .Select(f => f.TotalItemCount)
                .GetAsync()).Sum(folder =>
                {
                    return folder.TotalItemCount;
                })
                .GetValueOrDefault();
        }

        private IUserMailFoldersCollectionRequest GetMailFoldersRequest()
        {
            return GetUserRequestBuilder()
                .MailFolders.Request();
        }

        private IMailFolderMessagesCollectionRequest GetInboxMessagesRequestBuilder()
        {
            return GetUserRequestBuilder()
                .MailFolders.Inbox.Messages.Request();
        }

        private IMailFolderMessagesCollectionRequest GetDraftsMessagesRequestBuilder()
        {
            return GetUserRequestBuilder()
                .MailFolders.Drafts.Messages.Request();
        }

        private IMessageRequest GetMessageRequestBuilder(string messageId)
        {
            return GetUserRequestBuilder()
                .Messages[messageId].Request();
        }

        /// <summary>
        /// Each call creates its own GraphServiceClient, so request builders from separate calls
        /// never share a client or token cache.
        /// </summary>
        private IUserRequestBuilder GetUserRequestBuilder()
        {
            var graphClient = CreateGraphClient();

            return graphClient.Users[_userName];
        }

        private GraphServiceClient CreateGraphClient()
        {
            var clientSecretCredential = GetClientSecretCredential();

            var authenticationProvider = new TokenCredentialAuthProvider(clientSecretCredential, AzureScopes);

            // The default handler chain includes the authentication provider, so requests sent
            // through this client carry a token from the client-secret credential.
            var handlers = GraphClientFactory.CreateDefaultHandlers(authenticationProvider);
            var graphClient = GraphClientFactory.Create(handlers);

            return new GraphServiceClient(graphClient);
        }

        private Azure.Identity.ClientSecretCredential GetClientSecretCredential()
        {
            var options = new TokenCredentialOptions
            {
                AuthorityHost = AzureAuthorityHosts.AzurePublicCloud
            };

            return new ClientSecretCredential(_azureDirectoryId, _azureApplicationId, _azureClientSecret, options);
        }

        /// <summary>
        /// One GET returns the message with its attachments and one extended property expanded; the
        /// attachment helpers below depend on this expansion to find Attachments.CurrentPage filled
        /// in.
        /// </summary>
        public async Task<Microsoft.Graph.Message> GetFullMessageById(string id)
        {
            string[] expandList = new string[] { "attachments",
                    "singleValueExtendedProperties($filter=id eq 'String 0x007D')"
                };

            var result = await this.GetMessageRequestBuilder(id)
                                    .Expand(string.Join(",", expandList))
                                    .GetAsync();

            return result;
        }

        /// <summary>
        /// Failure is reported only through the return value; the exception goes to the logging
        /// callback and is not rethrown.
        /// </summary>
        public async Task<bool> DeleteMessageById(string id)
        {
            try
            {
                await this.GetMessageRequestBuilder(id).DeleteAsync();
                return true; // SUCCESS
            }
            catch (Exception ex)
            {
                _exceptionLoggingHandler.Invoke(ex);
                return false; // FAILED
            }
        }

        public async Task<bool> MarkMessageAsReadById(string id)
        {
            try
            {
                // Sends a PATCH carrying only IsRead, so no other message property is changed, and
                // asks for just that field back.
                await this.GetMessageRequestBuilder(id)
                                    .Select("IsRead")
                                    .UpdateAsync(new Microsoft.Graph.Message
                                    {IsRead = true });

                return true; // SUCCESS
            }
            catch (Exception ex)
            {
                _exceptionLoggingHandler.Invoke(ex);
                return false; // FAILED
            }
        }

        /// <summary>
        /// Creates a draft in Drafts, adds each attachment through its own upload session and then
        /// sends the draft; if any step fails after the draft exists, the draft is deleted before
        /// the exception is rethrown.
        /// </summary>
        public async Task SendEmail(string subject, string bodyHtml, string fromAddress, string[] to, string[] cc, SendEmailAttachment[] attachments)
        {
            // Stays null until the draft exists, which tells the catch block whether there is
            // anything to clean up.
            string createdDraftMessageId = null;

            try
            {
                // The sender string sets From, Sender and ReplyTo; an unparsable string becomes a
                // name with no address, and a null or empty one gives an empty array, leaving From
                // and Sender null.
                var emailReplyTo = ConvertToRecipients(
                                        (new string[]
                                        {
                                        fromAddress
                                        }));


                // CREATE THE MESSAGE USING THE "DRAFTS" MESSAGE BUILDER
                var messageCreateResponse = await GetDraftsMessagesRequestBuilder().AddAsync(
                    new Microsoft.Graph.Message
                    {
                        From = emailReplyTo?.FirstOrDefault(),
                        ReplyTo = emailReplyTo,
                        Sender = emailReplyTo?.FirstOrDefault(),
                        ToRecipients = ConvertToRecipients(to),
                        CcRecipients = ConvertToRecipients(cc),
                        Subject = subject,
                        Body = new ItemBody
                        {
                            Content = bodyHtml,
                            ContentType = Microsoft.Graph.BodyType.Html
                        },
                        IsDraft = true
                    }
                );

                // Later steps address the draft by this id through new builders rather than
                // through the create response.
                createdDraftMessageId = messageCreateResponse.Id;

                var userRequestBuilder = GetUserRequestBuilder();
                var msgReqBldr = userRequestBuilder.Messages[createdDraftMessageId];
                var attachmentColReqBldr = msgReqBldr.Attachments;

                // foreach attachment, upload it to the new message
                foreach (var attachment in attachments)
                {
                    // The upload session is declared with the full byte length, so ContentBytes
                    // must already hold the whole file.
                    var attachmentRequest = attachmentColReqBldr.CreateUploadSession(
                        new AttachmentItem
                        {
                            AttachmentType = AttachmentType.File,
                            Name = attachment.FileName,
                            Size = attachment.ContentBytes.Length,
                            ContentId = attachment.ContentId,
                            ContentType = attachment.ContentType,
                            IsInline = false
                        }
						).Request();

                    // create the upload session
                    var uploadSession = await attachmentRequest.PostAsync();

                    // Upload an attachment from a file that is up to 150 MB in size.
                    using (var memStrm = new MemoryStream(attachment.ContentBytes))
                    {
                        // 320 × 1024 = 327,680 bytes per chunk; a 1,048,576-byte file goes up as
                        // three full chunks and a final 65,536-byte one.
                        var chunkSize = 320 * 1024; // 320 kb 
                        var uploadTask = new LargeFileUploadTask<FileAttachment>(uploadSession, memStrm, chunkSize);

                        var result = await uploadTask.UploadAsync();

                        // A failed upload is turned into an exception so the catch block deletes
                        // the draft instead of sending it without the file.
                        if (!result.UploadSucceeded)
                        {
                            throw new Exception(String.Format(Resources.exception_MicrosoftGraph_ErrorSendingEmailUploadErrorFormat, attachment.FileName));
                        }
                    }
                }

                // SEND THE DRAFT MESSAGE
                await msgReqBldr.Send().Request().PostAsync();
            }
            catch (Exception ex)
            {
                // The error is logged before cleanup, so the logging callback sees the original
                // failure even though the exception is rethrown afterwards.
                _exceptionLoggingHandler.Invoke(ex);

                if (createdDraftMessageId != null)
                {
                    // if deleting the message FAILS, it means either
                    // 1) the message doesn't still exist (since it was successfully sent)
                    // 2) an error code means we can't communicate with Microsoft anymore
                    try
                    {
                        var userRequestBuilder = GetUserRequestBuilder();
                        var msgReqBldr = userRequestBuilder.Messages[createdDraftMessageId];
                        await msgReqBldr.Request().DeleteAsync();
                    }
                    catch { /* do not use the exception handler for this */ }
                }

                // The original exception is rethrown with its stack intact, whether or not the
                // draft deletion worked.
                throw;
            }
        }

        /// <summary>
        /// Pages through the inbox asking only for ids, optionally only unread ones, then fetches
        /// ReceivedDateTime and the filtered extended property of each message; the returned
        /// objects hold just those fields, in the order the pages list them.
        /// </summary>
        public async Task<Microsoft.Graph.Message[]> GetAllEmailsHeadersOnly(bool unreadOnly)
        {
            var messageQueryBuilder = this.GetInboxMessagesRequestBuilder();
            // The builder's own client is reused for the batch calls.
            var graphClient = (GraphServiceClient)messageQueryBuilder.Client;
            var resp = new List<Microsoft.Graph.Message>();

            IMailFolderMessagesCollectionRequest request = ((unreadOnly)
                                    ? messageQueryBuilder
                                        .Filter("isRead ne true")
                                    : messageQueryBuilder)
                                        .Select(e => e.Id);

            IMailFolderMessagesCollectionPage messages;
            do
            {
                messages = await request.GetAsync();

                // An empty page ends paging at once.
                if (messages.Count == 0)
                {
                    break;
                }

                foreach (var batchSublistItems in messages.ToChunks(MicrosoftGraph.OutlookServiceLimit_Concurrent))
                {
                    // Each message gets its own batch request with a single step, posted and read
                    // before the next message starts.
                    foreach (var batchItem in batchSublistItems)
                    {
                        var batchContent = new BatchRequestContent();
                        var batchStepIds = new List<string>();

                        var batchRequest = GetMessageRequestBuilder(batchItem.Id)
                                            .Select(p => new
                                            {
                                                p.ReceivedDateTime,
                                                p.SingleValueExtendedProperties
                                            })
                                            .Expand("singleValueExtendedProperties($filter=id eq 'String 0x007D')");

                        // The step id is kept so the matching response can be pulled out of the
                        // batch reply by id.
                        batchStepIds.Add(batchContent.AddBatchRequestStep(batchRequest));

                        var returnedResponse = await graphClient.Batch.Request().PostAsync(batchContent);

                        foreach (var requestId in batchStepIds)
                        {
                            var returnedMessage = await returnedResponse.GetResponseByIdAsync<Microsoft.Graph.Message>(requestId);
                            resp.Add(returnedMessage);
                        }
                    }
                }

                // A null next-page request means the last page has been read and ends the loop.
                request = messages.NextPageRequest;
            } while (request != null);

            return resp.ToArray();
        }

        /// <summary>
        /// Appending "/$value" to the message URL asks Graph for the raw MIME content, which is
        /// returned as one string.
        /// </summary>
        public async Task<string> GetMessageAsMimeById(string id)
        {
            var graphClient = CreateGraphClient();
            var requestMessage = (HttpRequestMessage)GetMessageRequestBuilder(id).GetHttpRequestMessage();
            // Plain concatenation works because this builder carries no query options, so the URL
            // ends with the message id.
            requestMessage.RequestUri = new Uri(requestMessage.RequestUri.OriginalString + "/$value");
            var response = await graphClient.HttpProvider.SendAsync(requestMessage);

            return await response.Content.ReadAsStringAsync();
        }

        public string GetAttachmentFilename(Microsoft.Graph.Message message, int index)
        {
            // Expects a message fetched with attachments expanded; an index outside the first page
            // throws.
            return message.Attachments.CurrentPage[index].Name;
        }

        /// <summary>
        /// Reads the bytes of a first-page attachment. Item and reference attachments carry no
        /// bytes: they give null and are marked ignored, so the caller skips them.
        /// </summary>
        public byte[] GetAttachmentData(Microsoft.Graph.Message message, int index, out bool attachmentIgnored)
        {
            var fileAttachment = message.Attachments.CurrentPage[index] as FileAttachment;
            attachmentIgnored = fileAttachment == null;
            return fileAttachment?.ContentBytes;
        }

        /// <summary>
        /// The foreach casts each attachment to FileAttachment, so an item or reference attachment
        /// throws InvalidCastException here, whereas GetAttachmentData marks it ignored.
        /// </summary>
        public void SaveAllAttachments(Microsoft.Graph.Message message, string dirPath)
        {
            foreach (FileAttachment attachment in message.Attachments.CurrentPage)
            {
                // Path.GetFileName drops any directory part of the attachment name so the file
                // lands directly in dirPath; two attachments with the same name overwrite each
                // other.
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(dirPath, System.IO.Path.GetFileName(attachment.Name)), attachment.ContentBytes);
            }
        }

        public EmailAddress GetEmailAddressFromMessageRecipients(
            IEnumerable<Recipient> recipients,
            int index)
        {
            // Skip and Take return null for an index past the end instead of throwing; with 2
            // recipients, index 2 gives an empty array and so null.
            Recipient[] itemAttempt = recipients.Skip(index).Take(1).ToArray();
            return itemAttempt.Length == 0 ? null : itemAttempt[0].EmailAddress;
        }

        public string GetFullRecipientFromEmailAddress(EmailAddress emailAddress)
        {
            // A name N and address A give "N" <A>.
            return "\"" + emailAddress.Name + "\" <" + emailAddress.Address + ">";
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Drops null and empty entries; a string MailAddress can parse supplies its display name
        /// and address, with an empty name when the input is a bare address, and one it rejects is
        /// kept whole as the name with a null address.
        /// </summary>
        internal static Recipient[] ConvertToRecipients(string[] recips)
        {
            return recips
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x =>
                {
                    string name;
                    string address;

                    try
                    {
                        var ma = new MailAddress(x);
                        name = ma.DisplayName;
                        address = ma.Address;
                    }
                    catch
                    {
                        name = x;
                        address = null;
                    }
                    return new Recipient
                    {
                        EmailAddress = new EmailAddress
                        {
                            Name = name,
                            Address = address
                        }
                    };
                }).ToArray();
        }

        #endregion

        #region Classes

        /// <summary>
        /// Holds one attachment for SendEmail; its values are fixed at construction, and
        /// ContentBytes supplies both the declared upload size and the uploaded stream.
        /// </summary>
        public class SendEmailAttachment
        {
            #region Constructors

            public SendEmailAttachment(string fileName, byte[] contentBytes, string contentType, string contentId)
            {
                FileName = fileName;
                ContentBytes = contentBytes;
                ContentType = contentType;
                ContentId = contentId;
            }

            #endregion

            #region Properties

            public string FileName { get; private set; }

            public byte[] ContentBytes { get; private set; }

            public string ContentType { get; private set; }

            public string ContentId { get; private set; }

            #endregion
        }

        #endregion
    }
}
