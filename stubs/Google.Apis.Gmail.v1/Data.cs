// Stand-in for Google.Apis.Gmail.v1: the JSON resources that the requests above read and write.
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Gmail.v1.Data
{
    /// <summary>
    /// The library's Message also has a HistoryId property; here nothing receives the historyId
    /// field of a response.
    /// </summary>
    public class Message : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("threadId")]
        public virtual string ThreadId { get; set; }

        [JsonProperty("labelIds")]
        public virtual IList<string> LabelIds { get; set; }

        [JsonProperty("snippet")]
        public virtual string Snippet { get; set; }

        /// <summary>Milliseconds since the Unix epoch at which the message was received.</summary>
        [JsonProperty("internalDate")]
        public virtual long? InternalDate { get; set; }

        [JsonProperty("payload")]
        public virtual MessagePart Payload { get; set; }

        [JsonProperty("sizeEstimate")]
        public virtual int? SizeEstimate { get; set; }

        /// <summary>The whole RFC 2822 message, base64url encoded (format raw, and the body of send).</summary>
        [JsonProperty("raw")]
        public virtual string Raw { get; set; }

        public virtual string ETag { get; set; }
    }

    public class MessagePart : IDirectResponseSchema
    {
        [JsonProperty("partId")]
        public virtual string PartId { get; set; }

        [JsonProperty("mimeType")]
        public virtual string MimeType { get; set; }

        [JsonProperty("filename")]
        public virtual string Filename { get; set; }

        [JsonProperty("headers")]
        public virtual IList<MessagePartHeader> Headers { get; set; }

        [JsonProperty("body")]
        public virtual MessagePartBody Body { get; set; }

        [JsonProperty("parts")]
        public virtual IList<MessagePart> Parts { get; set; }

        public virtual string ETag { get; set; }
    }

    public class MessagePartHeader : IDirectResponseSchema
    {
        [JsonProperty("name")]
        public virtual string Name { get; set; }

        [JsonProperty("value")]
        public virtual string Value { get; set; }

        public virtual string ETag { get; set; }
    }

    public class MessagePartBody : IDirectResponseSchema
    {
        /// <summary>Set when the data is fetched separately through users.messages.attachments.get.</summary>
        [JsonProperty("attachmentId")]
        public virtual string AttachmentId { get; set; }

        /// <summary>The body data, base64url encoded.</summary>
        [JsonProperty("data")]
        public virtual string Data { get; set; }

        [JsonProperty("size")]
        public virtual int? Size { get; set; }

        public virtual string ETag { get; set; }
    }

    public class ListMessagesResponse : IDirectResponseSchema
    {
        /// <summary>Only Id and ThreadId are set on these.</summary>
        [JsonProperty("messages")]
        public virtual IList<Message> Messages { get; set; }

        [JsonProperty("nextPageToken")]
        public virtual string NextPageToken { get; set; }

        [JsonProperty("resultSizeEstimate")]
        public virtual long? ResultSizeEstimate { get; set; }

        public virtual string ETag { get; set; }
    }

    public class ModifyMessageRequest : IDirectResponseSchema
    {
        [JsonProperty("addLabelIds")]
        public virtual IList<string> AddLabelIds { get; set; }

        [JsonProperty("removeLabelIds")]
        public virtual IList<string> RemoveLabelIds { get; set; }

        public virtual string ETag { get; set; }
    }

    /// <summary>
    /// The library's Label also has type, visibility, colour and thread count properties; here only
    /// the id, name, messagesTotal and messagesUnread fields of a response are read.
    /// </summary>
    public class Label : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("name")]
        public virtual string Name { get; set; }

        [JsonProperty("messagesTotal")]
        public virtual int? MessagesTotal { get; set; }

        [JsonProperty("messagesUnread")]
        public virtual int? MessagesUnread { get; set; }

        public virtual string ETag { get; set; }
    }
}
