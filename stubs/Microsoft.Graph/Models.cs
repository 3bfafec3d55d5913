// Stand-in for Microsoft.Graph v4: the mail resources 021 and its callers read and write, as plain JSON-mapped classes.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    /// <summary>
    /// Entity here has only Id, unlike Microsoft.Graph v4, whose Entity also has ODataType and an
    /// AdditionalData dictionary, so JSON members without a matching property are dropped when
    /// read.
    /// </summary>
    public class Entity
    {
        public string Id { get; set; }
    }

    public class Message : Entity
    {
        public DateTimeOffset? ReceivedDateTime { get; set; }

        public bool? IsRead { get; set; }

        public bool? IsDraft { get; set; }

        public string Subject { get; set; }

        public ItemBody Body { get; set; }

        public Recipient From { get; set; }

        public Recipient Sender { get; set; }

        public IEnumerable<Recipient> ReplyTo { get; set; }

        public IEnumerable<Recipient> ToRecipients { get; set; }

        public IEnumerable<Recipient> CcRecipients { get; set; }

        public MessageAttachmentsCollectionPage Attachments { get; set; }

        public MessageSingleValueExtendedPropertiesCollectionPage SingleValueExtendedProperties { get; set; }
    }

    public class ItemBody
    {
        public BodyType? ContentType { get; set; }

        public string Content { get; set; }
    }

    public enum BodyType
    {
        Text = 0,
        Html = 1
    }

    public class Recipient
    {
        public EmailAddress EmailAddress { get; set; }
    }

    public class EmailAddress
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }

    public class MailFolder : Entity
    {
        public string DisplayName { get; set; }

        public int? UnreadItemCount { get; set; }

        public int? TotalItemCount { get; set; }
    }

    /// <summary>
    /// The kinds below Attachment are told apart by "@odata.type" when read (see GraphSerializer).
    /// </summary>
    public class Attachment : Entity
    {
        public string Name { get; set; }

        public string ContentType { get; set; }

        public int? Size { get; set; }

        public bool? IsInline { get; set; }
    }

    public class FileAttachment : Attachment
    {
        public byte[] ContentBytes { get; set; }

        public string ContentId { get; set; }
    }

    public class SingleValueLegacyExtendedProperty : Entity
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// Describes the attachment an upload session is opened for.
    /// </summary>
    public class AttachmentItem
    {
        public AttachmentType? AttachmentType { get; set; }

        public string Name { get; set; }

        public long? Size { get; set; }

        public string ContentId { get; set; }

        public string ContentType { get; set; }

        public bool? IsInline { get; set; }
    }

    public enum AttachmentType
    {
        File = 0,
        Item = 1,
        Reference = 2
    }

    public class UploadSession
    {
        public string UploadUrl { get; set; }

        public DateTimeOffset? ExpirationDateTime { get; set; }

        public IEnumerable<string> NextExpectedRanges { get; set; }
    }

    public interface ICollectionPage<T> : IList<T>
    {
        IList<T> CurrentPage { get; }
    }

    /// <summary>
    /// One page of a collection: the items the service returned in a single response.
    /// </summary>
    public class CollectionPage<T> : List<T>, ICollectionPage<T>
    {
        [JsonIgnore]
        public IList<T> CurrentPage => this;
    }

    public class MessageAttachmentsCollectionPage : CollectionPage<Attachment>
    {
    }

    public class MessageSingleValueExtendedPropertiesCollectionPage : CollectionPage<SingleValueLegacyExtendedProperty>
    {
    }

    public interface IUserMailFoldersCollectionPage : ICollectionPage<MailFolder>
    {
    }

    public class UserMailFoldersCollectionPage : CollectionPage<MailFolder>, IUserMailFoldersCollectionPage
    {
    }

    public interface IMailFolderMessagesCollectionPage : ICollectionPage<Message>
    {
        /// <summary>Null on the last page.</summary>
        IMailFolderMessagesCollectionRequest NextPageRequest { get; }
    }

    public class MailFolderMessagesCollectionPage : CollectionPage<Message>, IMailFolderMessagesCollectionPage
    {
        public IMailFolderMessagesCollectionRequest NextPageRequest { get; set; }
    }
}
