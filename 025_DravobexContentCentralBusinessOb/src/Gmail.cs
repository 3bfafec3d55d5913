using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects.Google.Properties;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using MimeKit;

namespace Dravobex.ContentCentral.BusinessObjects.Google
{
    /// <summary>
    /// Works with one Gmail mailbox through the Gmail API using OAuth2 user tokens. The tokens are
    /// refreshed as needed, and every new pair is handed to the save handler given to the
    /// constructor.
    /// </summary>
    public class Gmail
    {
        #region Constants

        /// <summary>
        /// The Gmail API's name for the signed-in user.
        /// </summary>
        private const string CurrentUserId = "me";

        private const string InboxLabelId = "INBOX";

        private const string UnreadLabelId = "UNREAD";

        #endregion

        #region Static Fields

        /// <summary>
        /// Full mailbox access: reading, marking, permanently deleting and sending.
        /// </summary>
        private static readonly string[] GmailScopes = new[] { GmailService.Scope.MailGoogleCom };

        #endregion

        #region Fields

        private readonly UserCredential _credential;
        private readonly GmailService _gmailService;
        private readonly Action<Exception> _exceptionLoggingHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Without interaction the given tokens are used, and at least one of them must be set.
        /// Interactively the user is asked to sign in through the browser unless the given tokens
        /// can be used.
        /// </summary>
        public Gmail(bool interactive, string clientId, string clientSecret, string userName, Action<string, string> saveTokensHandler, Action<Exception> exceptionLoggingHandler, string accessToken, string refreshToken)
        {
            _exceptionLoggingHandler = exceptionLoggingHandler;

            var tokenStore = new TokenDataStore(accessToken, refreshToken, saveTokensHandler);
            var flow = CreateAuthorizationCodeFlow(clientId, clientSecret, tokenStore);

            if (interactive)
            {
                // Run off the caller's thread, so a UI synchronization context cannot deadlock the
                // wait.
                _credential = Task.Run(() => new AuthorizationCodeInstalledApp(flow, new LocalServerCodeReceiver())
                                                .AuthorizeAsync(userName, CancellationToken.None)).Result;
            }
            else
            {
                if (tokenStore.Token == null)
                {
                    throw new InvalidOperationException(Resources.exception_Google_TokensNotConfigured);
                }

                _credential = new UserCredential(flow, userName, tokenStore.Token);
            }

            _gmailService = new GmailService(new BaseClientService.Initializer
            {
                HttpClientInitializer = _credential,
                ApplicationName = typeof(Gmail).Assembly.GetName().Name
            });
        }

        #endregion

        #region Properties

        public string AccessToken
        {
            get => _credential.Token?.AccessToken;
        }

        public string RefreshToken
        {
            get => _credential.Token?.RefreshToken;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds the consent page URL for a web application and hands it to the launcher. The
        /// browser then returns to redirectUrl with the code for
        /// CompleteWebApplicationAuthorizationAsync.
        /// </summary>
        public static void AuthorizeWebApplication(string clientId, string clientSecret, string redirectUrl, Action<string> launchAuthorizationUrl)
        {
            var flow = CreateAuthorizationCodeFlow(clientId, clientSecret, null);

            launchAuthorizationUrl(flow.CreateAuthorizationCodeRequest(redirectUrl).Build().AbsoluteUri);
        }

        /// <summary>
        /// Exchanges the code returned to the redirect URL for tokens and hands them to the
        /// handler. The redirect URL must be the one the consent page was built with.
        /// </summary>
        public static async Task<bool> CompleteWebApplicationAuthorizationAsync(string clientId, string clientSecret, string userName, string authorizationCode, string redirectUrl, Action<string, string> tokensHandler)
        {
            var flow = CreateAuthorizationCodeFlow(clientId, clientSecret, null);

            var token = await flow.ExchangeCodeForTokenAsync(userName, authorizationCode, redirectUrl, CancellationToken.None);

            tokensHandler(token.AccessToken, token.RefreshToken);

            return !String.IsNullOrEmpty(token.AccessToken);
        }

        private static OfflineAccessGoogleAuthorizationCodeFlow CreateAuthorizationCodeFlow(string clientId, string clientSecret, IDataStore dataStore)
        {
            return new OfflineAccessGoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
            {
                ClientSecrets = new ClientSecrets
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret
                },
                Scopes = GmailScopes,
                DataStore = dataStore
            });
        }

        #endregion

        #region Methods

        public int GetUnreadMessageCount()
        {
            return GetInboxLabel().MessagesUnread.GetValueOrDefault();
        }

        public int GetTotalMessageCount()
        {
            return GetInboxLabel().MessagesTotal.GetValueOrDefault();
        }

        private Label GetInboxLabel()
        {
            return _gmailService.Users.Labels.Get(CurrentUserId, InboxLabelId).Execute();
        }

        /// <summary>
        /// Lists the inbox page by page, optionally unread messages only, and fetches each message
        /// in full. Returns an empty array when the inbox query is empty.
        /// </summary>
        public GmailMessage[] ListMessages(bool unreadOnly, bool loadAttachments)
        {
            var result = new List<GmailMessage>();

            var request = _gmailService.Users.Messages.List(CurrentUserId);
            request.LabelIds = InboxLabelId;
            if (unreadOnly)
            {
                request.Q = "is:unread";
            }

            do
            {
                var response = request.Execute();

                if (response.Messages == null)
                {
                    break;
                }

                foreach (var message in response.Messages)
                {
                    result.Add(GetMessageById(message.Id, loadAttachments));
                }

                request.PageToken = response.NextPageToken;
            } while (!String.IsNullOrEmpty(request.PageToken));

            return result.ToArray();
        }

        /// <summary>
        /// Fetches the message twice: parsed (headers, bodies, parts) and raw (the MIME text).
        /// </summary>
        public GmailMessage GetMessageById(string id, bool loadAttachments)
        {
            var fullRequest = _gmailService.Users.Messages.Get(CurrentUserId, id);
            fullRequest.Format = UsersResource.MessagesResource.GetRequest.FormatEnum.Full;

            var rawRequest = _gmailService.Users.Messages.Get(CurrentUserId, id);
            rawRequest.Format = UsersResource.MessagesResource.GetRequest.FormatEnum.Raw;

            return GmailMessage.FromMessage(fullRequest.Execute(), rawRequest.Execute(), loadAttachments, _gmailService);
        }

        /// <summary>
        /// Deletes the message permanently. Failures are logged and returned as false.
        /// </summary>
        public bool DeleteMessageById(string id)
        {
            try
            {
                _gmailService.Users.Messages.Delete(CurrentUserId, id).Execute();
                return true; // SUCCESS
            }
            catch (Exception ex)
            {
                _exceptionLoggingHandler?.Invoke(ex);
                return false; // FAILED
            }
        }

        /// <summary>
        /// Removes the UNREAD label. Failures are logged and returned as false.
        /// </summary>
        public bool MarkMessageAsReadById(string id)
        {
            try
            {
                _gmailService.Users.Messages.Modify(new ModifyMessageRequest
                {
                    RemoveLabelIds = new[] { UnreadLabelId }
                }, CurrentUserId, id).Execute();
                return true; // SUCCESS
            }
            catch (Exception ex)
            {
                _exceptionLoggingHandler?.Invoke(ex);
                return false; // FAILED
            }
        }

        /// <summary>
        /// Builds the MIME message (HTML body, attachments) and sends it as the signed-in user. On
        /// failure the exception is logged and rethrown.
        /// </summary>
        public async Task SendEmail(string subject, string bodyHtml, string fromAddress, string[] to, string[] cc, SendEmailAttachment[] attachments)
        {
            try
            {
                var message = new MimeMessage();
                message.From.AddRange(ParseAddresses(new[] { fromAddress }));
                message.ReplyTo.AddRange(ParseAddresses(new[] { fromAddress }));
                message.To.AddRange(ParseAddresses(to));
                message.Cc.AddRange(ParseAddresses(cc));
                message.Subject = subject;

                var bodyBuilder = new BodyBuilder { HtmlBody = bodyHtml };
                foreach (var attachment in attachments)
                {
                    var entity = String.IsNullOrEmpty(attachment.ContentType)
                        ? bodyBuilder.Attachments.Add(attachment.FileName, attachment.ContentBytes)
                        : bodyBuilder.Attachments.Add(attachment.FileName, attachment.ContentBytes, ContentType.Parse(attachment.ContentType));

                    if (!String.IsNullOrEmpty(attachment.ContentId))
                    {
                        entity.ContentId = attachment.ContentId.Trim('<', '>');
                    }
                }
                message.Body = bodyBuilder.ToMessageBody();

                using (var mimeStream = new MemoryStream())
                {
                    message.WriteTo(mimeStream);

                    await _gmailService.Users.Messages.Send(new Message
                    {
                        Raw = ToBase64Url(mimeStream.ToArray())
                    }, CurrentUserId).ExecuteAsync();
                }
            }
            catch (Exception ex)
            {
                _exceptionLoggingHandler?.Invoke(ex);
                throw;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Skips null or empty entries.
        /// </summary>
        private static IEnumerable<InternetAddress> ParseAddresses(string[] addresses)
        {
            return (addresses ?? new string[0])
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(x => InternetAddress.Parse(x))
                .ToArray();
        }

        private static string ToBase64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        #endregion

        #region Classes

        /// <summary>
        /// Holds the one token pair of this mailbox for the authorization flow. The flow stores
        /// every new or refreshed token here, and each store is handed to the save handler.
        /// </summary>
        private class TokenDataStore : IDataStore
        {
            private readonly Action<string, string> _saveTokensHandler;

            public TokenDataStore(string accessToken, string refreshToken, Action<string, string> saveTokensHandler)
            {
                _saveTokensHandler = saveTokensHandler;

                // Without an expiry the token counts as stale, so the first request refreshes it.
                if (!String.IsNullOrEmpty(accessToken) || !String.IsNullOrEmpty(refreshToken))
                {
                    Token = new TokenResponse
                    {
                        AccessToken = String.IsNullOrEmpty(accessToken) ? null : accessToken,
                        RefreshToken = String.IsNullOrEmpty(refreshToken) ? null : refreshToken
                    };
                }
            }

            public TokenResponse Token { get; private set; }

            public Task StoreAsync<T>(string key, T value)
            {
                if (value is TokenResponse token)
                {
                    Token = token;
                    _saveTokensHandler?.Invoke(token.AccessToken, token.RefreshToken);
                }
                return Task.CompletedTask;
            }

            public Task DeleteAsync<T>(string key)
            {
                if (typeof(T) == typeof(TokenResponse))
                {
                    Token = null;
                }
                return Task.CompletedTask;
            }

            public Task<T> GetAsync<T>(string key)
            {
                return Task.FromResult(Token is T token ? token : default(T));
            }

            public Task ClearAsync()
            {
                Token = null;
                return Task.CompletedTask;
            }
        }

        #endregion
    }
}
