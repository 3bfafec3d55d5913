/*
 * Shapes for the message template endpoints: a list envelope with a total count, a detail record,
 * id/name recipient items, the recipient options, create and update bodies, and the type choices.
 * Recipients travel two ways. One is the free-text RecipientList and CopyRecipientList strings.
 * The other is user and group ids, which requests send as bare id lists and responses return as
 * id/name pairs.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class MessageTemplateListResponse
    {
        public List<MessageTemplateListItemResponse> Templates { get; set; }
        /// <summary>
        /// Set separately from Templates, so nothing here keeps it equal to Templates.Count.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class MessageTemplateDetailResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool Enabled { get; set; }
        public string Visibility { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// DocTypeId is the only such link a request sends. DocTypeName, CatalogId and CatalogName
        /// appear only in the response.
        /// </summary>
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string Sender { get; set; }
        public string RecipientList { get; set; }
        public string CopyRecipientList { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool AllowCustomization { get; set; }
        /// <summary>
        /// DisableUIEdit, UsageCount, CanDelete and CanDeleteReason are output only, since neither
        /// request carries them.
        /// </summary>
        public bool DisableUIEdit { get; set; }
        public int UsageCount { get; set; }
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        public List<MessageTemplateRecipientItemResponse> RecipientUsers { get; set; }
        public List<MessageTemplateRecipientItemResponse> RecipientGroups { get; set; }
    }

    /// <summary>
    /// Id/name pair used both for a template's chosen recipients and for the user and group lists
    /// in MessageTemplateRecipientOptionsResponse.
    /// </summary>
    public class MessageTemplateRecipientItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class MessageTemplateRecipientOptionsResponse
    {
        public List<MessageTemplateRecipientItemResponse> Users { get; set; }
        public List<MessageTemplateRecipientItemResponse> Groups { get; set; }
    }

    /// <summary>
    /// Enabled and AllowCustomization are nullable, so an omitted value arrives as null rather than
    /// false.
    /// </summary>
    public class CreateMessageTemplateRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool? Enabled { get; set; }
        public string Visibility { get; set; }
        public string Scope { get; set; }
        public string DocTypeId { get; set; }
        public string Sender { get; set; }
        public string RecipientList { get; set; }
        public string CopyRecipientList { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool? AllowCustomization { get; set; }
        public List<string> RecipientUserIds { get; set; }
        public List<string> RecipientGroupIds { get; set; }
    }

    /// <summary>
    /// Same properties and types as CreateMessageTemplateRequest.
    /// </summary>
    public class UpdateMessageTemplateRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool? Enabled { get; set; }
        public string Visibility { get; set; }
        public string Scope { get; set; }
        public string DocTypeId { get; set; }
        public string Sender { get; set; }
        public string RecipientList { get; set; }
        public string CopyRecipientList { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool? AllowCustomization { get; set; }
        /// <summary>
        /// Ids only. The names shown in the detail response are not sent back.
        /// </summary>
        public List<string> RecipientUserIds { get; set; }
        public List<string> RecipientGroupIds { get; set; }
    }

    public class MessageTemplateTypesResponse
    {
        public List<MessageTemplateTypeItemResponse> Types { get; set; }
    }

    /// <summary>
    /// Pair of strings for one type choice, returned inside MessageTemplateTypesResponse.
    /// </summary>
    public class MessageTemplateTypeItemResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
    }
}
