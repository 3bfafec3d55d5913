// Stand-in for Google.Apis.Gmail.v1: users.messages (get, list, delete, modify, send), users.messages.attachments.get and users.labels.get.
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util;

namespace Google.Apis.Gmail.v1
{
    /// <summary>
    /// Unlike the library's UsersResource, only the messages and labels resources exist here: there
    /// are no drafts, threads, history or settings resources, and no getProfile, watch or stop
    /// requests.
    /// </summary>
    public class UsersResource
    {
        public UsersResource(IClientService service)
        {
            Messages = new MessagesResource(service);
            Labels = new LabelsResource(service);
        }

        public virtual MessagesResource Messages { get; }

        public virtual LabelsResource Labels { get; }

        /// <summary>
        /// Unlike the library, only get, list, delete, modify and send are offered here; trash,
        /// untrash, insert, import, batchModify and batchDelete have no request class.
        /// </summary>
        public class MessagesResource
        {
            private readonly IClientService _service;

            public MessagesResource(IClientService service)
            {
                _service = service;
                Attachments = new AttachmentsResource(service);
            }

            public virtual AttachmentsResource Attachments { get; }

            public virtual GetRequest Get(string userId, string id) => new GetRequest(_service, userId, id);

            public virtual ListRequest List(string userId) => new ListRequest(_service, userId);

            public virtual DeleteRequest Delete(string userId, string id) => new DeleteRequest(_service, userId, id);

            public virtual ModifyRequest Modify(ModifyMessageRequest body, string userId, string id) => new ModifyRequest(_service, body, userId, id);

            /// <summary>
            /// The library also has a Send overload that takes a stream and a content type for
            /// media upload; here the message can only go base64url encoded in the body's Raw.
            /// </summary>
            public virtual SendRequest Send(Message body, string userId) => new SendRequest(_service, body, userId);

            /// <summary>GET gmail/v1/users/{userId}/messages/{id}</summary>
            public class GetRequest : GmailBaseServiceRequest<Message>
            {
                public GetRequest(IClientService service, string userId, string id)
                    : base(service)
                {
                    UserId = userId;
                    Id = id;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                [RequestParameter("id", RequestParameterType.Path)]
                public virtual string Id { get; private set; }

                [RequestParameter("format", RequestParameterType.Query)]
                public virtual FormatEnum? Format { get; set; }

                [RequestParameter("metadataHeaders", RequestParameterType.Query)]
                public virtual Repeatable<string> MetadataHeaders { get; set; }

                public enum FormatEnum
                {
                    [StringValue("minimal")]
                    Minimal = 0,
                    [StringValue("full")]
                    Full = 1,
                    [StringValue("raw")]
                    Raw = 2,
                    [StringValue("metadata")]
                    Metadata = 3,
                }

                public override string MethodName => "get";

                public override string HttpMethod => "GET";

                public override string RestPath => "gmail/v1/users/{userId}/messages/{id}";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                    AddPathParameter("id");
                    AddQueryParameter("format");
                    AddQueryParameter("metadataHeaders");
                }
            }

            /// <summary>GET gmail/v1/users/{userId}/messages</summary>
            public class ListRequest : GmailBaseServiceRequest<ListMessagesResponse>
            {
                /// <summary>
                /// Unlike the library's list request, this one has no maxResults or
                /// includeSpamTrash properties, so the server's defaults for page size and for
                /// leaving out spam and trash always apply.
                /// </summary>
                public ListRequest(IClientService service, string userId)
                    : base(service)
                {
                    UserId = userId;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                [RequestParameter("labelIds", RequestParameterType.Query)]
                public virtual Repeatable<string> LabelIds { get; set; }

                [RequestParameter("q", RequestParameterType.Query)]
                public virtual string Q { get; set; }

                [RequestParameter("pageToken", RequestParameterType.Query)]
                public virtual string PageToken { get; set; }

                public override string MethodName => "list";

                public override string HttpMethod => "GET";

                public override string RestPath => "gmail/v1/users/{userId}/messages";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                    AddQueryParameter("labelIds");
                    AddQueryParameter("q");
                    AddQueryParameter("pageToken");
                }
            }

            /// <summary>DELETE gmail/v1/users/{userId}/messages/{id} (permanent, not to the trash)</summary>
            public class DeleteRequest : GmailBaseServiceRequest<string>
            {
                public DeleteRequest(IClientService service, string userId, string id)
                    : base(service)
                {
                    UserId = userId;
                    Id = id;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                [RequestParameter("id", RequestParameterType.Path)]
                public virtual string Id { get; private set; }

                public override string MethodName => "delete";

                public override string HttpMethod => "DELETE";

                public override string RestPath => "gmail/v1/users/{userId}/messages/{id}";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                    AddPathParameter("id");
                }
            }

            /// <summary>POST gmail/v1/users/{userId}/messages/{id}/modify</summary>
            public class ModifyRequest : GmailBaseServiceRequest<Message>
            {
                public ModifyRequest(IClientService service, ModifyMessageRequest body, string userId, string id)
                    : base(service)
                {
                    Body = body;
                    UserId = userId;
                    Id = id;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                [RequestParameter("id", RequestParameterType.Path)]
                public virtual string Id { get; private set; }

                private ModifyMessageRequest Body { get; set; }

                protected override object GetBody() => Body;

                public override string MethodName => "modify";

                public override string HttpMethod => "POST";

                public override string RestPath => "gmail/v1/users/{userId}/messages/{id}/modify";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                    AddPathParameter("id");
                }
            }

            /// <summary>POST gmail/v1/users/{userId}/messages/send with the whole message in Raw</summary>
            public class SendRequest : GmailBaseServiceRequest<Message>
            {
                public SendRequest(IClientService service, Message body, string userId)
                    : base(service)
                {
                    Body = body;
                    UserId = userId;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                private Message Body { get; set; }

                protected override object GetBody() => Body;

                public override string MethodName => "send";

                public override string HttpMethod => "POST";

                public override string RestPath => "gmail/v1/users/{userId}/messages/send";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                }
            }

            public class AttachmentsResource
            {
                private readonly IClientService _service;

                public AttachmentsResource(IClientService service)
                {
                    _service = service;
                }

                public virtual GetRequest Get(string userId, string messageId, string id) => new GetRequest(_service, userId, messageId, id);

                /// <summary>GET gmail/v1/users/{userId}/messages/{messageId}/attachments/{id}</summary>
                public class GetRequest : GmailBaseServiceRequest<MessagePartBody>
                {
                    public GetRequest(IClientService service, string userId, string messageId, string id)
                        : base(service)
                    {
                        UserId = userId;
                        MessageId = messageId;
                        Id = id;
                        InitParameters();
                    }

                    [RequestParameter("userId", RequestParameterType.Path)]
                    public virtual string UserId { get; private set; }

                    [RequestParameter("messageId", RequestParameterType.Path)]
                    public virtual string MessageId { get; private set; }

                    [RequestParameter("id", RequestParameterType.Path)]
                    public virtual string Id { get; private set; }

                    public override string MethodName => "get";

                    public override string HttpMethod => "GET";

                    public override string RestPath => "gmail/v1/users/{userId}/messages/{messageId}/attachments/{id}";

                    protected override void InitParameters()
                    {
                        base.InitParameters();
                        AddPathParameter("userId");
                        AddPathParameter("messageId");
                        AddPathParameter("id");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the library, labels offer only get here; list, create, update, patch and delete
        /// are absent.
        /// </summary>
        public class LabelsResource
        {
            private readonly IClientService _service;

            public LabelsResource(IClientService service)
            {
                _service = service;
            }

            public virtual GetRequest Get(string userId, string id) => new GetRequest(_service, userId, id);

            /// <summary>GET gmail/v1/users/{userId}/labels/{id}</summary>
            public class GetRequest : GmailBaseServiceRequest<Label>
            {
                public GetRequest(IClientService service, string userId, string id)
                    : base(service)
                {
                    UserId = userId;
                    Id = id;
                    InitParameters();
                }

                [RequestParameter("userId", RequestParameterType.Path)]
                public virtual string UserId { get; private set; }

                [RequestParameter("id", RequestParameterType.Path)]
                public virtual string Id { get; private set; }

                public override string MethodName => "get";

                public override string HttpMethod => "GET";

                public override string RestPath => "gmail/v1/users/{userId}/labels/{id}";

                protected override void InitParameters()
                {
                    base.InitParameters();
                    AddPathParameter("userId");
                    AddPathParameter("id");
                }
            }
        }
    }
}
