// Stand-in for Microsoft.Graph v4: the requests 021 sends (query options, method, JSON body) and their request builders (URL segments).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public interface IBaseRequest
    {
        IBaseClient Client { get; }

        string RequestUrl { get; }

        HttpRequestMessage GetHttpRequestMessage();
    }

    /// <summary>
    /// A request URL with its query options ($select, $expand, $filter) and HTTP method.
    /// </summary>
    public class BaseRequest : IBaseRequest
    {
        private readonly List<KeyValuePair<string, string>> _queryOptions = new List<KeyValuePair<string, string>>();

        public BaseRequest(string requestUrl, IBaseClient client)
        {
            RequestUrl = requestUrl;
            Client = client;
            Method = "GET";
        }

        public IBaseClient Client { get; private set; }

        public string RequestUrl { get; private set; }

        public string Method { get; set; }

        protected void SetQueryOption(string name, string value)
        {
            _queryOptions.RemoveAll(option => option.Key == name);
            _queryOptions.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// The request URL with its query options appended.
        /// </summary>
        public string GetRequestUrlWithQueryOptions()
        {
            if (_queryOptions.Count == 0)
            {
                return RequestUrl;
            }

            var query = string.Join("&", _queryOptions.Select(option => option.Key + "=" + Uri.EscapeDataString(option.Value)));
            return RequestUrl + (RequestUrl.Contains("?") ? "&" : "?") + query;
        }

        public HttpRequestMessage GetHttpRequestMessage()
        {
            return new HttpRequestMessage(new HttpMethod(Method), GetRequestUrlWithQueryOptions());
        }

        protected async Task<HttpResponseMessage> SendRequestAsync(object body)
        {
            var request = GetHttpRequestMessage();
            if (body != null)
            {
                request.Content = new StringContent(GraphSerializer.Serialize(body), Encoding.UTF8, "application/json");
            }
            else if (Method != "GET" && Method != "DELETE")
            {
                request.Content = new ByteArrayContent(new byte[0]);
            }
            return await Client.HttpProvider.SendAsync(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the request and reads the response body as T; an empty body gives default(T).
        /// </summary>
        protected async Task<T> SendAsync<T>(object body)
        {
            using (var response = await SendRequestAsync(body).ConfigureAwait(false))
            {
                var json = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return string.IsNullOrEmpty(json) ? default(T) : GraphSerializer.Deserialize<T>(json);
            }
        }

        /// <summary>
        /// Turns x => x.Prop or x => new { x.A, x.B } into the $select list "prop" or "a,b".
        /// </summary>
        protected static string GetSelectList(LambdaExpression selector)
        {
            var body = selector.Body;
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            IEnumerable<Expression> members = body is NewExpression newExpression ? newExpression.Arguments : (IEnumerable<Expression>)new[] { body };
            return string.Join(",", members.Select(member =>
            {
                var name = ((MemberExpression)member).Member.Name;
                return char.ToLowerInvariant(name[0]) + name.Substring(1);
            }));
        }
    }

    public interface IUserMailFoldersCollectionRequest : IBaseRequest
    {
        IUserMailFoldersCollectionRequest Select(Expression<Func<MailFolder, object>> selectExpression);

        Task<IUserMailFoldersCollectionPage> GetAsync();
    }

    public class UserMailFoldersCollectionRequest : BaseRequest, IUserMailFoldersCollectionRequest
    {
        public UserMailFoldersCollectionRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public IUserMailFoldersCollectionRequest Select(Expression<Func<MailFolder, object>> selectExpression)
        {
            SetQueryOption("$select", GetSelectList(selectExpression));
            return this;
        }

        public async Task<IUserMailFoldersCollectionPage> GetAsync()
        {
            var response = await SendAsync<GraphSerializer.CollectionResponse<MailFolder>>(null).ConfigureAwait(false);
            var page = new UserMailFoldersCollectionPage();
            // Any next link in the response is dropped, so this page never gets a next page
            // request. The Graph SDK's collection requests set one whenever the service returns
            // @odata.nextLink.
            if (response?.Value != null)
            {
                page.AddRange(response.Value);
            }
            return page;
        }
    }

    public interface IMailFolderMessagesCollectionRequest : IBaseRequest
    {
        IMailFolderMessagesCollectionRequest Filter(string value);

        IMailFolderMessagesCollectionRequest Select(Expression<Func<Message, object>> selectExpression);

        Task<IMailFolderMessagesCollectionPage> GetAsync();

        Task<Message> AddAsync(Message message);
    }

    public class MailFolderMessagesCollectionRequest : BaseRequest, IMailFolderMessagesCollectionRequest
    {
        public MailFolderMessagesCollectionRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public IMailFolderMessagesCollectionRequest Filter(string value)
        {
            SetQueryOption("$filter", value);
            return this;
        }

        public IMailFolderMessagesCollectionRequest Select(Expression<Func<Message, object>> selectExpression)
        {
            SetQueryOption("$select", GetSelectList(selectExpression));
            return this;
        }

        /// <summary>
        /// The next page is requested from the service's next link as it stands.
        /// </summary>
        public async Task<IMailFolderMessagesCollectionPage> GetAsync()
        {
            Method = "GET";
            var response = await SendAsync<GraphSerializer.CollectionResponse<Message>>(null).ConfigureAwait(false);
            var page = new MailFolderMessagesCollectionPage();
            if (response?.Value != null)
            {
                page.AddRange(response.Value);
            }
            if (!string.IsNullOrEmpty(response?.NextLink))
            {
                page.NextPageRequest = new MailFolderMessagesCollectionRequest(response.NextLink, Client);
            }
            return page;
        }

        public Task<Message> AddAsync(Message message)
        {
            Method = "POST";
            return SendAsync<Message>(message);
        }
    }

    public interface IMessageRequest : IBaseRequest
    {
        IMessageRequest Expand(string value);

        IMessageRequest Select(string value);

        IMessageRequest Select(Expression<Func<Message, object>> selectExpression);

        Task<Message> GetAsync();

        Task DeleteAsync();

        Task<Message> UpdateAsync(Message messageToUpdate);
    }

    public class MessageRequest : BaseRequest, IMessageRequest
    {
        public MessageRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public IMessageRequest Expand(string value)
        {
            SetQueryOption("$expand", value);
            return this;
        }

        public IMessageRequest Select(string value)
        {
            SetQueryOption("$select", value);
            return this;
        }

        public IMessageRequest Select(Expression<Func<Message, object>> selectExpression)
        {
            return Select(GetSelectList(selectExpression));
        }

        public Task<Message> GetAsync()
        {
            Method = "GET";
            return SendAsync<Message>(null);
        }

        public async Task DeleteAsync()
        {
            Method = "DELETE";
            using (await SendRequestAsync(null).ConfigureAwait(false))
            {
            }
        }

        public Task<Message> UpdateAsync(Message messageToUpdate)
        {
            Method = "PATCH";
            return SendAsync<Message>(messageToUpdate);
        }
    }

    public class AttachmentCreateUploadSessionRequest : BaseRequest
    {
        private readonly AttachmentItem _attachmentItem;

        public AttachmentCreateUploadSessionRequest(string requestUrl, IBaseClient client, AttachmentItem attachmentItem)
            : base(requestUrl, client)
        {
            _attachmentItem = attachmentItem;
            Method = "POST";
        }

        public Task<UploadSession> PostAsync()
        {
            return SendAsync<UploadSession>(new Dictionary<string, object> { { "AttachmentItem", _attachmentItem } });
        }
    }

    public class MessageSendRequest : BaseRequest
    {
        public MessageSendRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
            Method = "POST";
        }

        public async Task PostAsync()
        {
            using (await SendRequestAsync(null).ConfigureAwait(false))
            {
            }
        }
    }

    public class BatchRequest : BaseRequest
    {
        public BatchRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
            Method = "POST";
        }

        public async Task<BatchResponseContent> PostAsync(BatchRequestContent batchRequestContent)
        {
            var request = GetHttpRequestMessage();
            request.Content = new StringContent(batchRequestContent.ToJson(), Encoding.UTF8, "application/json");
            var response = await Client.HttpProvider.SendAsync(request).ConfigureAwait(false);
            return new BatchResponseContent(response);
        }
    }

    public class BaseRequestBuilder
    {
        public BaseRequestBuilder(string requestUrl, IBaseClient client)
        {
            RequestUrl = requestUrl;
            Client = client;
        }

        public IBaseClient Client { get; private set; }

        public string RequestUrl { get; private set; }

        public string AppendSegmentToRequestUrl(string urlSegment)
        {
            return RequestUrl + "/" + urlSegment;
        }
    }

    public class GraphServiceUsersCollectionRequestBuilder : BaseRequestBuilder
    {
        public GraphServiceUsersCollectionRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// This stub percent-escapes the id before appending it as a path segment. The Graph SDK's
        /// generated indexer appends the id as given.
        /// </summary>
        public IUserRequestBuilder this[string id] => new UserRequestBuilder(AppendSegmentToRequestUrl(Uri.EscapeDataString(id)), Client);
    }

    public interface IUserRequestBuilder
    {
        UserMailFoldersCollectionRequestBuilder MailFolders { get; }

        UserMessagesCollectionRequestBuilder Messages { get; }
    }

    public class UserRequestBuilder : BaseRequestBuilder, IUserRequestBuilder
    {
        public UserRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public UserMailFoldersCollectionRequestBuilder MailFolders => new UserMailFoldersCollectionRequestBuilder(AppendSegmentToRequestUrl("mailFolders"), Client);

        public UserMessagesCollectionRequestBuilder Messages => new UserMessagesCollectionRequestBuilder(AppendSegmentToRequestUrl("messages"), Client);
    }

    public class UserMailFoldersCollectionRequestBuilder : BaseRequestBuilder
    {
        public UserMailFoldersCollectionRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public MailFolderRequestBuilder Inbox => new MailFolderRequestBuilder(AppendSegmentToRequestUrl("inbox"), Client);

        public MailFolderRequestBuilder Drafts => new MailFolderRequestBuilder(AppendSegmentToRequestUrl("drafts"), Client);

        public IUserMailFoldersCollectionRequest Request() => new UserMailFoldersCollectionRequest(RequestUrl, Client);
    }

    public class MailFolderRequestBuilder : BaseRequestBuilder
    {
        public MailFolderRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public MailFolderMessagesCollectionRequestBuilder Messages => new MailFolderMessagesCollectionRequestBuilder(AppendSegmentToRequestUrl("messages"), Client);
    }

    public class MailFolderMessagesCollectionRequestBuilder : BaseRequestBuilder
    {
        public MailFolderMessagesCollectionRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public IMailFolderMessagesCollectionRequest Request() => new MailFolderMessagesCollectionRequest(RequestUrl, Client);
    }

    public class UserMessagesCollectionRequestBuilder : BaseRequestBuilder
    {
        public UserMessagesCollectionRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// This stub escapes the message id here. The Graph SDK's indexer appends the id unescaped.
        /// </summary>
        public MessageRequestBuilder this[string id] => new MessageRequestBuilder(AppendSegmentToRequestUrl(Uri.EscapeDataString(id)), Client);
    }

    public class MessageRequestBuilder : BaseRequestBuilder
    {
        public MessageRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public MessageAttachmentsCollectionRequestBuilder Attachments => new MessageAttachmentsCollectionRequestBuilder(AppendSegmentToRequestUrl("attachments"), Client);

        public IMessageRequest Request() => new MessageRequest(RequestUrl, Client);

        public MessageSendRequestBuilder Send() => new MessageSendRequestBuilder(AppendSegmentToRequestUrl("send"), Client);
    }

    public class MessageAttachmentsCollectionRequestBuilder : BaseRequestBuilder
    {
        public MessageAttachmentsCollectionRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public AttachmentCreateUploadSessionRequestBuilder CreateUploadSession(AttachmentItem attachmentItem)
        {
            return new AttachmentCreateUploadSessionRequestBuilder(AppendSegmentToRequestUrl("createUploadSession"), Client, attachmentItem);
        }
    }

    public class AttachmentCreateUploadSessionRequestBuilder : BaseRequestBuilder
    {
        private readonly AttachmentItem _attachmentItem;

        public AttachmentCreateUploadSessionRequestBuilder(string requestUrl, IBaseClient client, AttachmentItem attachmentItem)
            : base(requestUrl, client)
        {
            _attachmentItem = attachmentItem;
        }

        public AttachmentCreateUploadSessionRequest Request() => new AttachmentCreateUploadSessionRequest(RequestUrl, Client, _attachmentItem);
    }

    public class MessageSendRequestBuilder : BaseRequestBuilder
    {
        public MessageSendRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public MessageSendRequest Request() => new MessageSendRequest(RequestUrl, Client);
    }

    public class BatchRequestBuilder : BaseRequestBuilder
    {
        public BatchRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public BatchRequest Request() => new BatchRequest(RequestUrl, Client);
    }
}
