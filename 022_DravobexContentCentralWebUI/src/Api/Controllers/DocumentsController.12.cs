/*
 * Backs three email-composition endpoints for documents: settings and a template list for a batch
 * of documents, one template's text (optionally expanded against a document), and a contact
 * search. Each action first resolves the current user and returns an unauthorized error if there
 * is none. Each also logs any exception and returns a coded error without the exception detail.
 * GetEmailSettings filters the requested documents through a limiting-field policy and a
 * per-doc-type view memo, then uses the survivors to pick attachments and a template set.
 * SearchAddressBook merges the user's personal entries with up to 20 system users, removes
 * duplicate emails and caps the result at 50.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Services;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Gets email settings and templates for a set of documents.
        /// </summary>
        [HttpPost]
        [Route("email/settings")]
        public IHttpActionResult GetEmailSettings([FromBody] BulkDocumentRequest request)
        {
            // Any failure below, including a missing DocTypeId or template Id value, ends in the
            // EMAIL_SETTINGS_ERROR response.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // A null request, null array or empty array is rejected here. An array holding
                // only unparsable strings still passes and yields no attachments and the fallback
                // template set.
                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                    return Error("INVALID_REQUEST", "Document IDs are required");

                // Only the two zip flags are read from these settings, and they are passed
                // straight into the response.
                var settings = new EmailSettings();
                bool forceZip = settings.ForceZipOfAllEmailAttachments;
                bool forceEncryptPwd = settings.ForceEncryptedPasswordOfZippedAttachments;

                // Collect allowed document attachments and their DocTypeIds
                var attachmentFileNames = new List<string>();
                // commonDocTypeId stays null until the first accessible document is seen.
                // sameDocType turns false on the first mismatch and never turns back: for types A,
                // A, B it ends as A and false.
                Guid? commonDocTypeId = null;
                bool sameDocType = true;

                // Unparsable IDs are dropped without error. Duplicates are kept, so a repeated ID
                // is processed twice and its file name listed twice.
                var guids = new List<Guid>();
                foreach (string idStr in request.DocumentIds)
                    if (Guid.TryParse(idStr, out Guid gid))
                        guids.Add(gid);

                // IDs with no matching document are simply absent from docMap and are skipped in
                // the loop below.
                var docMap = LoadDocumentsByIds(guids);
                var allowedIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    user, docMap.Values.Select(d =>
                        new DocumentLimitingFieldAccessPolicy.DocumentTarget(d.Id.Value, d.DocTypeId.Value)));
                // Evaluate view access per DocType via a memo of the user's DocTypePermission rows.
                var docViewMemo = new BulkDocTypePermissionMemo(
                    user.Id.Value,
                    p => p.AllowDocView.GetValueOrDefault());

                // Iterating guids rather than docMap keeps attachment names in request order. A
                // document must exist, pass the limiting-field policy and pass the view memo; a
                // skipped document affects neither the doc-type comparison nor the attachment
                // list.
                foreach (Guid docId in guids)
                {
                    if (!docMap.TryGetValue(docId, out Document doc)) continue;
                    if (!allowedIds.Contains(docId)) continue;
                    if (!docViewMemo.Allows(doc.DocTypeId.Value, doc.CreatedByUserId)) continue;

                    if (commonDocTypeId == null)
                        commonDocTypeId = doc.DocTypeId;
                    else if (commonDocTypeId != doc.DocTypeId)
                        sameDocType = false;

                    // A document whose current major version has no file or no name still counts
                    // toward the doc-type comparison but adds no attachment name.
                    doc.CurrentVersionMajor = new DocumentVersion();
                    doc.CurrentVersionMajor.LoadCurrentMajor(docId);
                    var docFile = doc.CurrentVersionMajor.DocumentVersionFile;
                    if (docFile != null && !string.IsNullOrEmpty(docFile.DocName))
                        attachmentFileNames.Add(docFile.DocName);
                }

                var templates = new List<EmailTemplateDto>();
                var collection = new MessageTemplateCollection();
                var messageType = MessageTemplate.MessageType.Email;

                // When every accessible document shares one type, templates are loaded for that
                // type. Otherwise, including when no document was accessible, they load with a
                // null doc type, and the last two booleans before messageType are swapped.
                if (sameDocType && commonDocTypeId.HasValue)
                {
                    // If LoadCustom returns false, the list stays empty and the request still
                    // succeeds.
                    if (collection.LoadCustom(
                        null, commonDocTypeId.Value,
                        true, true,
                        false,
                        false, false,
                        false, false, true,
                        messageType,
                        "", false))
                    {
                        foreach (MessageTemplate t in collection)
                        {
                            // A null AllowCustomization is reported as true.
                            templates.Add(new EmailTemplateDto
                            {
                                Id = t.Id.Value.ToString(),
                                Name = t.Name,
                                AllowCustomization = t.AllowCustomization ?? true
                            });
                        }
                    }
                }
                else
                {
                    if (collection.LoadCustom(
                        null, null,
                        true, true,
                        false,
                        false, false,
                        false, true, false,
                        messageType,
                        "", false))
                    {
                        foreach (MessageTemplate t in collection)
                        {
                            templates.Add(new EmailTemplateDto
                            {
                                Id = t.Id.Value.ToString(),
                                Name = t.Name,
                                AllowCustomization = t.AllowCustomization ?? true
                            });
                        }
                    }
                }

                // Sort alphabetically by name
                templates = templates.OrderBy(t => t.Name).ToList();

                // For a single attachment "Report.pdf" this gives "Report.zip", and a name without
                // an extension gets ".zip" appended. Zero or several attachments give
                // "Documents.zip".
                string suggestedZip = attachmentFileNames.Count == 1
                    ? Path.ChangeExtension(attachmentFileNames[0], ".zip")
                    : "Documents.zip";

                // The full name is used only when both parts are present; otherwise the email,
                // then the domain user name, which may itself be null.
                string fromName = !string.IsNullOrEmpty(user.FirstName) && !string.IsNullOrEmpty(user.LastName)
                    ? user.FirstName + " " + user.LastName
                    : (!string.IsNullOrEmpty(user.Email) ? user.Email : user.DomainUserName);

                // FromEmail is never null here, but FromName can be.
                return Success(new EmailSettingsDto
                {
                    FromName = fromName,
                    FromEmail = user.Email ?? string.Empty,
                    AttachmentFileNames = attachmentFileNames.ToArray(),
                    SuggestedZipFileName = suggestedZip,
                    ForceZip = forceZip,
                    ForceZipPassword = forceEncryptPwd,
                    Templates = templates.ToArray()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EMAIL_SETTINGS_ERROR", "Failed to get email settings");
            }
        }

        /// <summary>
        /// Gets the content of a specific email template with code expansion.
        /// </summary>
        [HttpGet]
        [Route("email/template/{templateId}")]
        public IHttpActionResult GetEmailTemplateContent(string templateId, string documentId = null)
        {
            // Failures below, including permission lookups, end in the TEMPLATE_ERROR response.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // A malformed template ID is a request error, while a well-formed unknown one gets
                // a 404.
                if (!Guid.TryParse(templateId, out Guid tid))
                    return Error("INVALID_TEMPLATE_ID", "Invalid template ID");

                var template = new MessageTemplate();
                if (!template.LoadByPrimaryKey(tid))
                    return NotFoundError("Template not found");

                // Resolve optional docId
                Guid? docId = null;
                // An unparsable documentId is treated as absent, so the raw template is returned
                // instead of an error.
                if (!string.IsNullOrEmpty(documentId) && Guid.TryParse(documentId, out Guid did))
                    docId = did;

                // Server-side per-request permission gate when templates are resolved
                // against a specific document:
                // 404 if the document doesn't exist, 403 if the caller can't view it.
                if (docId.HasValue)
                {
                    // The checks run in order: existence (404), the read boundary, then unified
                    // doc-type permission for this document. Both denials return the same message.
                    var emailDoc = new Document();
                    if (!emailDoc.LoadByPrimaryKey(docId.Value))
                        return NotFoundError("Document not found");
                    if (!PassesDocumentReadBoundary(user, emailDoc))
                        return ForbiddenError("You do not have permission to view this document");
                    var emailDocPerm = DocTypePermission.GetUnifiedPermissions(
                        emailDoc.DocTypeId.Value,
                        user.Id.Value,
                        docId.Value);
                    // A null AllowDocView counts as denied.
                    if (!(emailDocPerm.AllowDocView ?? false))
                        return ForbiddenError("You do not have permission to view this document");
                }

                string expandedTo;
                string expandedCc;
                string expandedSubject;
                string expandedBody;

                if (docId.HasValue)
                {
                    // The same dictionary instance is passed to all four expansions, which run in
                    // the order To, Cc, Subject, Body.
                    var codeXrefs = new Dictionary<string, string>();
                    var objType = WorkflowRule.ObjectType.Document;
                    // Each field is trimmed before expansion, and a null field expands from an
                    // empty string.
                    expandedTo = MessageTemplate.GetStringWithCodesExpanded(
                        template.RecipientList?.Trim() ?? "", objType, docId.Value, codeXrefs);
                    expandedCc = MessageTemplate.GetStringWithCodesExpanded(
                        template.CopyRecipientList?.Trim() ?? "", objType, docId.Value, codeXrefs);
                    expandedSubject = MessageTemplate.GetStringWithCodesExpanded(
                        template.Subject?.Trim() ?? "", objType, docId.Value, codeXrefs);
                    expandedBody = MessageTemplate.GetStringWithCodesExpanded(
                        template.Body?.Trim() ?? "", objType, docId.Value, codeXrefs);
                }
                else
                {
                    // Without a document the fields come back untrimmed and unexpanded; only nulls
                    // become empty strings, so whitespace differs from the expanded path.
                    expandedTo = template.RecipientList ?? string.Empty;
                    expandedCc = template.CopyRecipientList ?? string.Empty;
                    expandedSubject = template.Subject ?? string.Empty;
                    expandedBody = template.Body ?? string.Empty;
                }

                // A null AllowCustomization is reported as true, matching the settings endpoint.
                return Success(new EmailTemplateContentDto
                {
                    To = expandedTo,
                    Cc = expandedCc,
                    Subject = expandedSubject,
                    Body = expandedBody,
                    AllowCustomization = template.AllowCustomization ?? true
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("TEMPLATE_ERROR", "Failed to load template content");
            }
        }

        /// <summary>
        /// Searches the user's address book for contacts matching a query.
        /// </summary>
        [HttpGet]
        [Route("email/address-book")]
        public IHttpActionResult SearchAddressBook(string query = "")
        {
            // Query or load failures end in the ADDRESS_BOOK_ERROR response.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // 1. Load matching entries from the user's private address book (highest priority)
                var results = new List<AddressBookEntryDto>();
                // Personal entries are restricted to rows owned by the current user.
                var items = new UserAddressBookItemCollection();
                items.Query.Where(items.Query.UserId == user.Id.Value);

                // An empty query returns every personal entry and skips the system-user search
                // entirely.
                if (!string.IsNullOrEmpty(query))
                {
                    // The query is wrapped in wildcards, so "ann" becomes "%ann%" and matches
                    // anywhere in the contact name or email. Any % or _ typed by the user also act
                    // as LIKE wildcards.
                    var q = "%" + query + "%";
                    items.Query.Where(items.Query.Or(
                        items.Query.ContactName.Like(q),
                        items.Query.Email.Like(q)));
                }

                // Personal results are sorted by contact name before loading, and this order
                // survives into the final list.
                items.Query.OrderBy(items.Query.ContactName.Ascending);
                items.Query.Load();

                foreach (var item in items)
                {
                    // Entries without an email are dropped, and a missing contact name falls back
                    // to the email.
                    if (!string.IsNullOrEmpty(item.Email))
                        results.Add(new AddressBookEntryDto
                        {
                            ContactName = item.ContactName ?? item.Email,
                            Email = item.Email
                        });
                }


                // 2. Also search system users when a query is provided
                if (!string.IsNullOrEmpty(query))
                {
                    // At most 20 users are fetched, and since no order is set, the database
                    // decides which 20.
                    var q      = "%" + query + "%";
                    var users  = new UserCollection();
                    users.Query
                        .Where(users.Query.Or(
                            users.Query.FirstName.Like(q),
                            users.Query.LastName.Like(q),
                            users.Query.Email.Like(q),
                            users.Query.UserName.Like(q)))
                        .es.Top = 20;
                    users.Query.Load();

                    foreach (var u in users)
                    {
                        // The duplicate check runs against every result added so far,
                        // case-insensitively, so it also drops repeated emails among system users.
                        // r.Email is safe to call because only non-empty emails are ever added.
                        if (string.IsNullOrEmpty(u.Email)) continue;
                        // Skip if already in personal address book results
                        if (results.Any(r => r.Email.Equals(u.Email, StringComparison.OrdinalIgnoreCase))) continue;
                        // The full name is used only when both parts are present, otherwise the
                        // user name.
                        string name = !string.IsNullOrEmpty(u.FirstName) && !string.IsNullOrEmpty(u.LastName)
                            ? u.FirstName + " " + u.LastName
                            : u.UserName;
                        results.Add(new AddressBookEntryDto { ContactName = name, Email = u.Email });
                    }
                }

                // Personal entries come first, so they can crowd out system users: 45 personal
                // plus 20 users keeps only 5 users.
                return Success(results.Take(50).ToArray());
            }
            catch (Exception ex)
            {
                // The error is logged before the generic error response is returned.
                LogException(ex);
                return Error("ADDRESS_BOOK_ERROR", "Failed to search address book");
            }
        }
    }
}
