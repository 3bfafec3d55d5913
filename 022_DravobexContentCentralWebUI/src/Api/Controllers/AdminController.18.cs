/*
 * Serves the admin API endpoints that read, create and update message templates. All three
 * endpoints start with the same gate: no current user gives 401, and a user who is not an
 * administrator must hold the MessageTemplates admin permission or gets 403. The read endpoint
 * resolves the doc type and catalog names, counts where the template is referenced, runs the
 * deletion check and lists recipient users and groups. Create and update turn enum strings into
 * canonical names through TryCanonicalizeMessageTemplateEnum, check DocType scope and validate
 * recipients before anything is written. They then save the template and replace its recipients
 * inside one DatabaseTransactionScope. Any exception is logged and mapped to a generic error code
 * for that operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Handles the API response for Message Template Configuration
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Get detailed information for one message template.
        /// </summary>
        /// <param name="id">Template ID</param>
        /// <returns>Template details or error</returns>
        [HttpGet]
        [Route("message-templates/{id}")]
        public IHttpActionResult GetMessageTemplate(string id)
        {
            // Everything, including the access checks and the Guid cast below, runs inside this
            // try, so any exception becomes MESSAGE_TEMPLATE_LOAD_ERROR after logging.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Administrators skip the permission lookup; every other user needs the
                // MessageTemplates permission type.
                if (!currentUser.IsAdministrator())
                {
                    // The nullable Id is cast to Guid for the permission call; if it were null the
                    // cast would throw and the catch block would return the generic load error.
                    Guid? userId = currentUser.Id;
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        (Guid)userId,
                        AdminPermission.PermissionType.MessageTemplates))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid templateId;
                // A non-GUID id is rejected with 400 before any database access.
                if (!Guid.TryParse(id, out templateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid message template id", HttpStatusCode.BadRequest);
                }

                MessageTemplate template = new MessageTemplate();
                // LoadByPrimaryKey returns false when no row matches, and that is reported as 404
                // rather than as a load error.
                if (!template.LoadByPrimaryKey(templateId))
                {
                    return NotFoundError("Message template not found");
                }

                string catalogName = null;
                string docTypeName = null;
                string catalogId = null;

                // Doc type and catalog details are resolved only when the template references a
                // doc type; otherwise DocTypeName, CatalogId and CatalogName stay null in the
                // response.
                if (template.DocTypeId.HasValue)
                {
                    DocType docType = template.UpToDocTypeByDocTypeId;
                    // The navigation property may be null or an entity without data, so the doc
                    // type is loaded directly by key as a fallback.
                    if (docType == null || !docType.es.HasData)
                    {
                        docType = new DocType();
                        docType.LoadByPrimaryKey(template.DocTypeId.Value);
                    }

                    // If the direct load also finds nothing, every doc type and catalog field
                    // stays null instead of failing the request.
                    if (docType != null && docType.es.HasData)
                    {
                        docTypeName = docType.Name;
                        if (docType.CatalogId.HasValue)
                        {
                            // CatalogId is filled from the doc type even when the catalog name
                            // cannot be resolved below.
                            catalogId = docType.CatalogId.Value.ToString();
                        }

                        // The catalog follows the same pattern: navigation property first, then a
                        // direct load, attempted only when the doc type has a CatalogId.
                        if (docType.UpToCatalogByCatalogId != null && docType.UpToCatalogByCatalogId.es.HasData)
                        {
                            catalogName = docType.UpToCatalogByCatalogId.Name;
                        }
                        else
                        {
                            Catalog catalog = new Catalog();
                            if (docType.CatalogId.HasValue && catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                            {
                                catalogName = catalog.Name;
                            }
                        }
                    }
                }

                // Usage sums four referencing collections: workflow actions, signature sessions
                // using it as request email, and approval processes using it as custom arrival or
                // deadline message. For example, 2 actions, 1 session, 0 arrival and 3 deadline
                // references give 5, and one process using it for both roles counts twice.
                int usageCount =
                    template.WorkflowActionCollectionByMessageTemplateId.Count +
                    template.SignatureSessionCollectionByRequestEmailMessageTemplateId.Count +
                    template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count +
                    template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count;

                bool disableUiEdit = template.DisableUIEdit.GetValueOrDefault(false);
                // The check returns a pair: Item1 says whether deletion is allowed and Item2 holds
                // the reason, copied into CanDelete and CanDeleteReason.
                Tuple<bool, string> deletionCheck = CheckMessageTemplateCanDelete(template);

                // Recipient user and group links are loaded by template id, separately from the
                // template entity.
                MessageTemplateUserCollection templateUsers = new MessageTemplateUserCollection();
                templateUsers.LoadByMessageTemplate(templateId);
                MessageTemplateGroupCollection templateGroups = new MessageTemplateGroupCollection();
                templateGroups.LoadByMessageTemplate(templateId);

                // Null text fields are sent as empty strings. Recipient links with no id, or whose
                // user or group has no data, are dropped. The rest are sorted by name with ordinal
                // case-insensitive comparison, so "bob" comes before "Carol".
                MessageTemplateDetailResponse response = new MessageTemplateDetailResponse
                {
                    Id = template.Id.Value.ToString(),
                    Name = template.Name,
                    Description = template.Description ?? "",
                    Type = template.Type,
                    Enabled = template.Enabled.GetValueOrDefault(false),
                    Visibility = template.Visibility,
                    Scope = template.Scope,
                    DocTypeId = template.DocTypeId.HasValue ? template.DocTypeId.Value.ToString() : null,
                    DocTypeName = docTypeName,
                    CatalogId = catalogId,
                    CatalogName = catalogName,
                    Sender = template.Sender ?? "",
                    RecipientList = template.RecipientList ?? "",
                    CopyRecipientList = template.CopyRecipientList ?? "",
                    Subject = template.Subject ?? "",
                    Body = template.Body ?? "",
                    AllowCustomization = template.AllowCustomization.GetValueOrDefault(false),
                    DisableUIEdit = disableUiEdit,
                    UsageCount = usageCount,
                    CanDelete = deletionCheck.Item1,
                    CanDeleteReason = deletionCheck.Item2,
                    RecipientUsers = templateUsers.Cast<MessageTemplateUser>()
                        .Where(recipient => recipient.UserId.HasValue && recipient.UpToUserByUserId != null && recipient.UpToUserByUserId.es.HasData)
                        .Select(recipient => new MessageTemplateRecipientItemResponse
                        {
                            Id = recipient.UserId.Value.ToString(),
                            Name = recipient.UpToUserByUserId.DomainUserName
                        })
                        .OrderBy(recipient => recipient.Name, StringComparer.OrdinalIgnoreCase)
                        .ToList(),
                    RecipientGroups = templateGroups.Cast<MessageTemplateGroup>()
                        .Where(recipient => recipient.GroupId.HasValue && recipient.UpToGroupByGroupId != null && recipient.UpToGroupByGroupId.es.HasData)
                        .Select(recipient => new MessageTemplateRecipientItemResponse
                        {
                            Id = recipient.GroupId.Value.ToString(),
                            Name = recipient.UpToGroupByGroupId.Name
                        })
                        .OrderBy(recipient => recipient.Name, StringComparer.OrdinalIgnoreCase)
                        .ToList()
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log; the client receives the generic
                // message for the error code.
                LogException(ex);
                return Error("MESSAGE_TEMPLATE_LOAD_ERROR", ErrorCodes.GenericMessageFor("MESSAGE_TEMPLATE_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Create a new system message template.
        /// </summary>
        /// <param name="request">Create request payload</param>
        /// <returns>Created template id or error</returns>
        [HttpPost]
        [Route("message-templates")]
        public IHttpActionResult CreateMessageTemplate([FromBody] CreateMessageTemplateRequest request)
        {
            // Same authentication and permission gate as the read endpoint, with exceptions mapped
            // to MESSAGE_TEMPLATE_CREATE_ERROR.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!currentUser.IsAdministrator())
                {
                    Guid? userId = currentUser.Id;
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        (Guid)userId,
                        AdminPermission.PermissionType.MessageTemplates))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                // A missing body and a blank or whitespace-only name are both rejected with 400.
                if (request == null || string.IsNullOrWhiteSpace(request.Name))
                {
                    return Error("INVALID_REQUEST", "Template name is required", HttpStatusCode.BadRequest);
                }

                MessageTemplate template = new MessageTemplate();
                // AddNew prepares the entity as a new row, so the later Save inserts it instead of
                // updating.
                template.AddNew();
                template.Name = request.Name.Trim();
                // Name and description are trimmed; a missing description is stored as an empty
                // string.
                template.Description = request.Description?.Trim() ?? "";

                // Type, visibility and scope are optional; a blank value leaves the field unset,
                // and a non-blank value must name a defined enum member.
                if (!string.IsNullOrWhiteSpace(request.Type))
                {
                    string canonicalType;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.MessageType>(request.Type, out canonicalType))
                    {
                        return Error("INVALID_MESSAGE_TYPE", "Invalid message template type", HttpStatusCode.BadRequest);
                    }
                    template.Type = canonicalType;
                }

                if (!string.IsNullOrWhiteSpace(request.Visibility))
                {
                    string canonicalVisibility;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.VisibilityType>(request.Visibility, out canonicalVisibility))
                    {
                        return Error("INVALID_MESSAGE_VISIBILITY", "Invalid message template visibility", HttpStatusCode.BadRequest);
                    }
                    template.Visibility = canonicalVisibility;
                }

                if (!string.IsNullOrWhiteSpace(request.Scope))
                {
                    string canonicalScope;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.ScopeType>(request.Scope, out canonicalScope))
                    {
                        return Error("INVALID_MESSAGE_SCOPE", "Invalid message template scope", HttpStatusCode.BadRequest);
                    }
                    template.Scope = canonicalScope;
                }

                // Enabled and AllowCustomization default to true when omitted, and the message
                // text fields default to empty strings.
                template.Enabled = request.Enabled ?? true;
                template.Sender = request.Sender ?? "";
                template.RecipientList = request.RecipientList ?? "";
                template.CopyRecipientList = request.CopyRecipientList ?? "";
                template.Subject = request.Subject ?? "";
                template.Body = request.Body ?? "";
                template.AllowCustomization = request.AllowCustomization ?? true;

                // Scope is compared case-insensitively with the DocType member name; an unset
                // scope does not match and falls to the branch that clears DocTypeId.
                if (string.Equals(template.Scope, MessageTemplate.ScopeType.DocType.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // DocType scope requires a doc type id that parses as a GUID and exists,
                    // giving 400, 400 or 404 otherwise.
                    if (string.IsNullOrWhiteSpace(request.DocTypeId))
                    {
                        return Error("INVALID_DOC_TYPE_ID", "Document type is required for DocType scope", HttpStatusCode.BadRequest);
                    }

                    Guid docTypeId;
                    if (!Guid.TryParse(request.DocTypeId, out docTypeId))
                    {
                        return Error("INVALID_DOC_TYPE_ID", "Invalid document type id", HttpStatusCode.BadRequest);
                    }

                    DocType docType = new DocType();
                    if (!docType.LoadByPrimaryKey(docTypeId))
                    {
                        return NotFoundError("Document type not found");
                    }

                    template.DocTypeId = docTypeId;
                }
                else
                {
                    // Any other scope forces DocTypeId to null, so a doc type id sent with a
                    // non-DocType scope is ignored.
                    template.DocTypeId = null;
                }

                List<Guid> validatedUserIds;
                List<Guid> validatedGroupIds;
                string recipientValidationError;
                // Recipients are validated before the transaction opens, so an invalid list
                // returns 400 with nothing written; create passes false for useExistingWhenOmitted
                // where update passes true.
                if (!TryValidateMessageTemplateRecipients(
                    template,
                    request.RecipientUserIds,
                    request.RecipientGroupIds,
                    useExistingWhenOmitted: false,
                    out validatedUserIds,
                    out validatedGroupIds,
                    out recipientValidationError))
                {
                    return Error("INVALID_MESSAGE_TEMPLATE_RECIPIENTS", recipientValidationError, HttpStatusCode.BadRequest);
                }

                // The template save and the recipient replacement share one transaction scope, and
                // Complete is reached only when both finish without throwing.
                using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
                {
                    template.Save();
                    // The Id exists only after Save, so replacement must follow it. Both replace
                    // flags receive the same RequiresRecipients result for the saved type and
                    // visibility.
                    ReplaceMessageTemplateRecipients(
                        template.Id.Value,
                        validatedUserIds,
                        validatedGroupIds,
                        Helpers.MessageTemplateRecipientPolicy.RequiresRecipients(template.Type, template.Visibility),
                        Helpers.MessageTemplateRecipientPolicy.RequiresRecipients(template.Type, template.Visibility));
                    transaction.Complete();
                }

                // The new id is returned as a string along with a confirmation message.
                return Success(new { id = template.Id.Value.ToString(), message = "Message template created successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGE_TEMPLATE_CREATE_ERROR", ErrorCodes.GenericMessageFor("MESSAGE_TEMPLATE_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Update a non-read-only message template.
        /// </summary>
        /// <param name="id">Template ID</param>
        /// <param name="request">Update request payload</param>
        /// <returns>Success or error</returns>
        [HttpPut]
        [Route("message-templates/{id}")]
        public IHttpActionResult UpdateMessageTemplate(string id, [FromBody] UpdateMessageTemplateRequest request)
        {
            try
            {
                // Same gate as the other endpoints, with exceptions mapped to
                // MESSAGE_TEMPLATE_UPDATE_ERROR.
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (!currentUser.IsAdministrator())
                {
                    Guid? userId = currentUser.Id;
                    if (!AdminPermission.UserHasSpecifiedPermissions(
                        (Guid)userId,
                        AdminPermission.PermissionType.MessageTemplates))
                    {
                        return ForbiddenError("Access denied");
                    }
                }

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                {
                    return Error("INVALID_TEMPLATE_ID", "Invalid message template id", HttpStatusCode.BadRequest);
                }

                MessageTemplate template = new MessageTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                {
                    return NotFoundError("Message template not found");
                }

                // System-managed templates are refused before the body is examined; a null
                // DisableUIEdit counts as editable.
                if (template.DisableUIEdit.GetValueOrDefault(false))
                {
                    return Error("MESSAGE_TEMPLATE_READONLY", "This message template is system-managed and cannot be edited");
                }

                // The body is checked only after the template loads, so an unknown id yields 404
                // even when no body was sent.
                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);
                }

                // Disabling is blocked only by workflow action references; signature sessions and
                // approval processes do not block it. The check applies only when Enabled is
                // explicitly false.
                if (request.Enabled.HasValue && !request.Enabled.Value && template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
                {
                    return Error("MESSAGE_TEMPLATE_IN_USE", "Cannot disable a template used by workflow actions");
                }

                // Partial update: each field is changed only when the request supplies it. Name is
                // trimmed but, unlike create, not required to be non-blank.
                if (request.Name != null)
                {
                    template.Name = request.Name.Trim();
                }

                if (request.Description != null)
                {
                    template.Description = request.Description.Trim();
                }

                // These checks use a null test rather than IsNullOrWhiteSpace, so an empty string
                // reaches canonicalization and is rejected with 400 instead of being ignored.
                if (request.Type != null)
                {
                    string canonicalType;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.MessageType>(request.Type, out canonicalType))
                    {
                        return Error("INVALID_MESSAGE_TYPE", "Invalid message template type", HttpStatusCode.BadRequest);
                    }
                    template.Type = canonicalType;
                }

                if (request.Visibility != null)
                {
                    string canonicalVisibility;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.VisibilityType>(request.Visibility, out canonicalVisibility))
                    {
                        return Error("INVALID_MESSAGE_VISIBILITY", "Invalid message template visibility", HttpStatusCode.BadRequest);
                    }
                    template.Visibility = canonicalVisibility;
                }

                if (request.Scope != null)
                {
                    string canonicalScope;
                    if (!TryCanonicalizeMessageTemplateEnum<MessageTemplate.ScopeType>(request.Scope, out canonicalScope))
                    {
                        return Error("INVALID_MESSAGE_SCOPE", "Invalid message template scope", HttpStatusCode.BadRequest);
                    }
                    template.Scope = canonicalScope;
                }

                if (request.Enabled.HasValue)
                {
                    template.Enabled = request.Enabled.Value;
                }

                // Sender, recipient lists, subject and body are stored exactly as sent, without
                // trimming.
                if (request.Sender != null)
                {
                    template.Sender = request.Sender;
                }

                if (request.RecipientList != null)
                {
                    template.RecipientList = request.RecipientList;
                }

                if (request.CopyRecipientList != null)
                {
                    template.CopyRecipientList = request.CopyRecipientList;
                }

                if (request.Subject != null)
                {
                    template.Subject = request.Subject;
                }

                if (request.Body != null)
                {
                    template.Body = request.Body;
                }

                if (request.AllowCustomization.HasValue)
                {
                    template.AllowCustomization = request.AllowCustomization.Value;
                }

                // The DocType rule applies to the merged scope, so a template that stays
                // DocType-scoped must resend DocTypeId on every update, or the request fails with
                // 400.
                if (string.Equals(template.Scope, MessageTemplate.ScopeType.DocType.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (string.IsNullOrWhiteSpace(request.DocTypeId))
                    {
                        return Error("INVALID_DOC_TYPE_ID", "Document type is required for DocType scope", HttpStatusCode.BadRequest);
                    }

                    Guid docTypeId;
                    if (!Guid.TryParse(request.DocTypeId, out docTypeId))
                    {
                        return Error("INVALID_DOC_TYPE_ID", "Invalid document type id", HttpStatusCode.BadRequest);
                    }

                    DocType docType = new DocType();
                    if (!docType.LoadByPrimaryKey(docTypeId))
                    {
                        return NotFoundError("Document type not found");
                    }

                    template.DocTypeId = docTypeId;
                }
                else
                {
                    template.DocTypeId = null;
                }

                List<Guid> validatedUserIds;
                List<Guid> validatedGroupIds;
                string recipientValidationError;
                // Passing true for useExistingWhenOmitted lets the validator treat omitted
                // recipient lists differently from the create path.
                if (!TryValidateMessageTemplateRecipients(
                    template,
                    request.RecipientUserIds,
                    request.RecipientGroupIds,
                    useExistingWhenOmitted: true,
                    out validatedUserIds,
                    out validatedGroupIds,
                    out recipientValidationError))
                {
                    return Error("INVALID_MESSAGE_TEMPLATE_RECIPIENTS", recipientValidationError, HttpStatusCode.BadRequest);
                }

                using (DatabaseTransactionScope transaction = new DatabaseTransactionScope())
                {
                    template.Save();
                    // replaceUsers is true only when the policy requires recipients and the
                    // request carried a user list, and replaceGroups likewise. For example, with
                    // the policy true, user ids sent and group ids null, only replaceUsers is
                    // true.
                    bool legacyRequiresRecipients = Helpers.MessageTemplateRecipientPolicy.RequiresRecipients(template.Type, template.Visibility);
                    ReplaceMessageTemplateRecipients(
                        template.Id.Value,
                        validatedUserIds,
                        validatedGroupIds,
                        replaceUsers: legacyRequiresRecipients && request.RecipientUserIds != null,
                        replaceGroups: legacyRequiresRecipients && request.RecipientGroupIds != null);
                    transaction.Complete();
                }

                return Success(new { message = "Message template updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGE_TEMPLATE_UPDATE_ERROR", ErrorCodes.GenericMessageFor("MESSAGE_TEMPLATE_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Succeeds only for non-blank input that Enum.TryParse, after trimming and ignoring case,
        /// maps to a value Enum.IsDefined accepts. Numeric text such as "1" passes only when a
        /// member has that value, while an undefined number parses but fails IsDefined. On failure
        /// canonicalValue stays null.
        /// </summary>
        private static bool TryCanonicalizeMessageTemplateEnum<TEnum>(string value, out string canonicalValue)
            where TEnum : struct
        {
            canonicalValue = null;
            TEnum enumValue;
            if (string.IsNullOrWhiteSpace(value) ||
                !Enum.TryParse<TEnum>(value.Trim(), true, out enumValue) ||
                !Enum.IsDefined(typeof(TEnum), enumValue))
            {
                return false;
            }

            // ToString gives the declared member name, so stored values get consistent casing
            // whatever casing or numeric form the client sent.
            canonicalValue = enumValue.ToString();
            return true;
        }
    }
}
