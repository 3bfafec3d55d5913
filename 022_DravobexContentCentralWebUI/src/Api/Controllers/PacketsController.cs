/*
 * Serves the packet endpoints of the web API. A packet is identified by a packet template id and a
 * key field value, and these actions search a packet by key, prepare a zip download of it, list
 * and describe templates, and find the packets that a given document belongs to. Every action
 * first requires a current user and validates its route or body input, then loads the template or
 * document and checks doc-type permissions before answering through Success or an error helper.
 * Search, by-document and panel listings all go through LoadPacketDocumentsPaged and
 * LoadPacketDocumentCollection, which count and page the packet's documents under the user's
 * AllowDocSearch permission using a legacy data source probe's filters. Downloads instead gather
 * at most 500 documents, test each one through a cached type permission with a document-level
 * fallback, and pass the surviving ids to DownloadHelper.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// All routes below are relative to api/react/packets. Each action wraps its whole body in
    /// try/catch, writes any exception to the event log and returns a generic error code, so
    /// callers never see exception details.
    /// </summary>
    [RoutePrefix("api/react/packets")]
    public class PacketsController : ReactApiController
    {
        /// <summary>
        /// Looks up a packet by template id and key value and returns its visible documents
        /// together with completion data.
        /// </summary>
        [HttpPost]
        [Route("search")]
        public IHttpActionResult SearchPacket([FromBody] PacketSearchRequest request)
        {
            try
            {
                // An anonymous or unresolved user is rejected before any input is read.
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // The template id is parsed here, and the out value is Guid.Empty whenever a
                // message comes back, so it is only used after the null check below.
                var validationError = ValidatePacketRequest(request, out var packetTemplateId);
                if (validationError != null)
                {
                    return Error("INVALID_REQUEST", validationError, HttpStatusCode.BadRequest);
                }

                // A template id that parses but matches no row gives 404 rather than an empty
                // packet.
                var template = new PacketTemplate();
                if (!template.LoadByPrimaryKey(packetTemplateId))
                {
                    return NotFoundError("Packet template not found");
                }

                // The key value is trimmed, so "  A100 " and "A100" resolve to the same packet.
                var resolvedPacket = new Packet(packetTemplateId, request.KeyFieldValue.Trim());
                // Loads every document of the packet that the user may search, with no paging,
                // because pageSize is int.MaxValue.
                var documents = LoadPacketDocuments(user, resolvedPacket, template);

                // When the user can see no documents, completion status and missing doc types are
                // computed for a packet keyed by a newly generated GUID string instead of the
                // requested key. The name and key fields of the response still come from
                // resolvedPacket.
                var effectivePacket = documents.Count > 0
                    ? resolvedPacket
                    : new Packet(packetTemplateId, Guid.NewGuid().ToString("N"));

                // Both values are read once and reused, so IsComplete and CompletionStatus in the
                // response agree with the decision to list missing types.
                var isComplete = effectivePacket.IsComplete;
                var completionStatus = effectivePacket.CompletionStatus;

                var missingDocTypes = new List<PacketMissingDocTypeDto>();
                // Missing doc types are only loaded for an incomplete packet; a complete one
                // returns an empty list, not null.
                if (!isComplete)
                {
                    var missing = new DocTypeCollection();
                    missing.LoadMissingDocTypesByPacket(effectivePacket);

                    foreach (var docType in missing)
                    {
                        // CatalogName is only looked up when the doc type has a catalog id, and it
                        // stays null if that catalog cannot be resolved.
                        missingDocTypes.Add(new PacketMissingDocTypeDto
                        {
                            Id = docType.Id.Value.ToString(),
                            Name = docType.Name,
                            CatalogId = docType.CatalogId?.ToString(),
                            CatalogName = docType.CatalogId.HasValue
                                ? docType.UpToCatalogByCatalogId?.Name
                                : null
                        });
                    }
                }

                // TotalCount equals the number of documents returned, since LoadPacketDocuments
                // returns every visible document in a single page.
                return Success(new PacketSearchResultDto
                {
                    PacketTemplateId = packetTemplateId.ToString(),
                    PacketTemplateName = resolvedPacket.PacketTemplateName,
                    KeyFieldName = resolvedPacket.PacketTemplateKeyFieldName,
                    KeyFieldValue = resolvedPacket.PacketTemplateKeyFieldValue,
                    IsComplete = isComplete,
                    CompletionStatus = completionStatus,
                    Documents = documents,
                    MissingDocTypes = missingDocTypes,
                    TotalCount = documents.Count
                });
            }
            catch (Exception ex)
            {
                // The error code is fixed, so the client cannot tell a database failure apart from
                // a mapping failure; the detail only reaches the event log.
                LogException(ex);
                return Error("PACKET_SEARCH_ERROR", "Failed to search packet");
            }
        }

        /// <summary>
        /// Builds a zip download for a whole packet and returns a URL for DownloadHandler along
        /// with how many documents were included and how many were skipped.
        /// </summary>
        [HttpPost]
        [Route("download")]
        public IHttpActionResult PreparePacketDownload([FromBody] PacketDownloadRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // The download request is passed straight into the search validator, so it goes
                // through the same checks on template id and key value.
                var validationError = ValidatePacketRequest(request, out var packetTemplateId);
                if (validationError != null)
                {
                    return Error("INVALID_REQUEST", validationError, HttpStatusCode.BadRequest);
                }

                var template = new PacketTemplate();
                if (!template.LoadByPrimaryKey(packetTemplateId))
                {
                    return NotFoundError("Packet template not found");
                }

                var packet = new Packet(packetTemplateId, request.KeyFieldValue.Trim());
                // Loads only the first page of 500 documents; totalCount comes from a separate
                // count query, so a larger packet is detected without loading it.
                var packetDocuments = LoadPacketDocumentCollection(user, packet, 0, 500, out var totalCount, null, false);
                // For example, a packet with 501 visible documents is refused outright rather than
                // truncated to 500.
                if (totalCount > 500)
                {
                    return Error("PACKET_DOWNLOAD_LIMIT", string.Format(
                        "This packet has more than {0} documents. Download a smaller selection from Search.", 500),
                        HttpStatusCode.BadRequest);
                }

                // Documents without an id are dropped and a repeated id is kept only once, so
                // candidateIds holds distinct ids in load order and docsById can resolve every one
                // of them in the lambda below.
                var docsById = new Dictionary<Guid, Document>();
                var candidateIds = new List<Guid>();
                foreach (Document doc in packetDocuments)
                {
                    if (doc.Id.HasValue && !docsById.ContainsKey(doc.Id.Value))
                    {
                        docsById.Add(doc.Id.Value, doc);
                        candidateIds.Add(doc.Id.Value);
                    }
                }

                // This cache is captured by the lambda, so each doc type's type-level permission
                // is fetched at most once per request, however many documents share that type.
                var typePermissionCache = new Dictionary<Guid, DocTypePermission>();
                // The policy runs the per-document download check over the candidate ids and
                // reports an outcome, the ids allowed and a skipped count.
                var plan = PacketDownloadPolicy.Resolve(
                    candidateIds,
                    id => CanDownloadPacketDocument(user, docsById[id], typePermissionCache));

                // Empty and NothingDownloadable are told apart so the user sees whether the packet
                // had no documents or whether permissions removed all of them.
                if (plan.Outcome == PacketDownloadPolicy.Outcome.Empty)
                {
                    return Error("PACKET_EMPTY", "This packet has no documents to download.", HttpStatusCode.BadRequest);
                }

                if (plan.Outcome == PacketDownloadPolicy.Outcome.NothingDownloadable)
                {
                    return Error("PACKET_NOTHING_TO_DOWNLOAD",
                        "You do not have permission to download any of the documents in this packet.",
                        HttpStatusCode.BadRequest);
                }

                // docIds is materialized once and reused for the reason check, the form values,
                // the download call and the returned count.
                var docIds = plan.DocumentIds.ToList();

                // Line breaks become spaces, and "\r\n" is replaced first so that "a\r\nb" becomes
                // "a b" with one space rather than two. A null reason stays null.
                var reason = request.ReasonForAccess?.Trim().Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
                // The length is checked after trimming and replacing; a null reason compares as
                // false here and passes.
                if (reason?.Length > 1000)
                {
                    return Error("PACKET_DOWNLOAD_REASON_TOO_LONG", string.Format(
                        "Use {0} characters or fewer for the reason.", 1000));
                }

                // Only a non-empty reason goes through the XSS check; an empty one is handled by
                // the required-reason rule below.
                if (!string.IsNullOrEmpty(reason) && !BusinessObjects.Security.StringIsXssSafe(reason))
                {
                    return Error("PACKET_DOWNLOAD_REASON_INVALID", "Enter the reason as plain text.");
                }

                // Whether a reason is required depends on the packet-search grid, the download
                // action and the chosen documents, and it is only asked when no reason was given.
                if (string.IsNullOrEmpty(reason)
                    && ActionRouterHelper.IsReasonForAccessRequired(
                        GridColumn.TypeOfGrid.PacketSearch,
                        ActionRouterHelper.ActionRouterAction.download,
                        docIds,
                        false))
                {
                    return Error("PACKET_DOWNLOAD_REASON_REQUIRED", "Enter a reason to download this packet.");
                }

                // Builds the form-style values DownloadHelper receives, one entry per document.
                var values = new NameValueCollection();
                foreach (var docId in docIds)
                {
                    // Each key is the object key prefix followed by the id in "N" format (32 hex
                    // digits with no hyphens), and the value is that same string.
                    values.Add(ContentItemHelper._objectKeyPrefix + docId.ToString("N"), docId.ToString("N"));
                }

                // The zip file name is built from the template name and the server's local time.
                // DownloadHelper reports success and, through out parameters, a download id and an
                // error message; the third out value is discarded.
                var prepared = DownloadHelper.PrepareDownload(
                    GridColumn.TypeOfGrid.PacketSearch,
                    docIds,
                    user,
                    HttpContext.Current.Session,
                    values,
                    PacketDownloadPolicy.BuildZipFileName(template.Name, DateTime.Now),
                    reason,
                    out var downloadId,
                    out var downloadError,
                    out _);

                if (!prepared)
                {
                    // A helper failure without a message falls back to a generic text.
                    return Error("DOWNLOAD_PREPARE_ERROR", downloadError ?? "Failed to prepare download");
                }

                // The URL is relative and carries only the download id, which the handler resolves
                // later; SkippedCount lets the client report the documents that were left out.
                return Success(new PacketDownloadResultDto
                {
                    DownloadUrl = "DownloadHandler?__downloadId=" + downloadId,
                    DocumentCount = docIds.Count,
                    SkippedCount = plan.SkippedCount
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_DOWNLOAD_ERROR", "Failed to prepare the packet download");
            }
        }

        /// <summary>
        /// Lists the templates that the user can search at least one doc type of, sorted by name.
        /// </summary>
        [HttpGet]
        [Route("templates")]
        public IHttpActionResult GetPacketTemplates()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // Every template is loaded and then filtered in memory by permission.
                var templates = new PacketTemplateCollection();
                templates.LoadAll();

                // Caches the searchability of each doc type across all templates, so a type shared
                // by several templates is checked only once.
                var docTypeSearchableCache = new Dictionary<Guid, bool>();
                var result = new List<PacketTemplateSummaryDto>();

                foreach (var template in templates)
                {
                    // A template is kept as soon as one of its doc types allows document search;
                    // the break stops any further permission lookups for that template.
                    var anySearchable = false;
                    foreach (var item in template.PacketTemplateDocTypeCollectionByPacketTemplateId)
                    {
                        // A missing DocTypeId throws here, and the outer catch turns that into
                        // PACKET_TEMPLATES_ERROR for the whole list.
                        var docTypeId = item.DocTypeId!.Value;
                        if (!docTypeSearchableCache.TryGetValue(docTypeId, out var searchable))
                        {
                            // Type-level permission only: no document id is given, so
                            // document-specific grants are not taken into account here.
                            var permission = DocTypePermission.GetUnifiedPermissions(
                                docTypeId,
                                user.Id!.Value,
                                null,
                                null);
                            // A null permission counts as not searchable.
                            searchable = permission?.AllowDocSearch == true;
                            docTypeSearchableCache[docTypeId] = searchable;
                        }

                        if (searchable)
                        {
                            anySearchable = true;
                            break;
                        }
                    }

                    // Templates with no searchable doc type are left out entirely rather than
                    // returned with a flag.
                    if (!anySearchable)
                    {
                        continue;
                    }

                    var keyField = template.UpToDocTypeFieldByKeyDocTypeFieldId;
                    // KeyFieldName prefers the field's display name, then its name, then the
                    // literal "Key Field". DocTypeCount counts all of the template's doc types,
                    // including ones the user cannot search.
                    result.Add(new PacketTemplateSummaryDto
                    {
                        Id = template.Id!.Value.ToString(),
                        Name = template.Name,
                        KeyFieldId = template.KeyDocTypeFieldId?.ToString(),
                        KeyFieldName = keyField?.DisplayName ?? keyField?.Name ?? "Key Field",
                        DocTypeCount = template.PacketTemplateDocTypeCollectionByPacketTemplateId.Count
                    });
                }

                // Names are ordered with the default string comparer; templates with equal names
                // keep their load order.
                return Success(result.OrderBy(t => t.Name).ToList());
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_TEMPLATES_ERROR", "Failed to load packet templates");
            }
        }

        /// <summary>
        /// Returns one template with its key field and its doc types ordered by display order.
        /// </summary>
        [HttpGet]
        [Route("templates/{id}")]
        public IHttpActionResult GetPacketTemplateDetails(string id)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                // A malformed id gives 400 before any database access.
                if (!Guid.TryParse(id, out var templateId))
                {
                    return Error("INVALID_REQUEST", "Invalid packet template ID", HttpStatusCode.BadRequest);
                }

                var template = new PacketTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                {
                    return NotFoundError("Packet template not found");
                }

                var keyField = template.UpToDocTypeFieldByKeyDocTypeFieldId;
                var docTypes = new List<PacketTemplateDocTypeDto>();
                // Walks the template's doc type links, skipping any link whose doc type cannot be
                // resolved or has no id.
                foreach (var item in template.PacketTemplateDocTypeCollectionByPacketTemplateId)
                {
                    var docType = item.UpToDocTypeByDocTypeId;
                    if (docType?.Id == null)
                    {
                        continue;
                    }

                    // A null RequiredForCompletion is reported as false and a null ItemOrder as 0.
                    docTypes.Add(new PacketTemplateDocTypeDto
                    {
                        DocTypeId = docType.Id!.Value.ToString(),
                        DocTypeName = docType.Name,
                        CatalogId = docType.CatalogId?.ToString(),
                        CatalogName = docType.CatalogId.HasValue
                            ? docType.UpToCatalogByCatalogId?.Name
                            : null,
                        RequiredForCompletion = item.RequiredForCompletion ?? false,
                        DisplayOrder = item.ItemOrder ?? 0
                    });
                }

                // Doc types are sorted by DisplayOrder with a stable sort, so a type whose order
                // was null (now 0) comes first and ties keep link order.
                return Success(new PacketTemplateDetailDto
                {
                    Id = template.Id!.Value.ToString(),
                    Name = template.Name,
                    KeyFieldId = template.KeyDocTypeFieldId?.ToString(),
                    KeyFieldName = keyField?.DisplayName ?? keyField?.Name ?? "Key Field",
                    DocTypes = docTypes.OrderBy(d => d.DisplayOrder).ToList()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_TEMPLATE_ERROR", "Failed to load packet template details");
            }
        }

        /// <summary>
        /// Finds the packet that a document belongs to by reading its key field value and returns
        /// the same shape as the search action, or an isPacketMember=false message.
        /// </summary>
        [HttpGet]
        [Route("by-document/{documentId}")]
        public IHttpActionResult GetPacketByDocument(string documentId, string packetTemplateId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (!Guid.TryParse(documentId, out var docId))
                {
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                // packetTemplateId is optional; when present it must parse and must not be
                // Guid.Empty, and an empty string counts as present and is rejected.
                Guid? requestedTemplateId = null;
                if (packetTemplateId != null)
                {
                    if (!Guid.TryParse(packetTemplateId, out var templateGuid) || templateGuid == Guid.Empty)
                    {
                        return Error("INVALID_REQUEST", "Invalid packet template ID", HttpStatusCode.BadRequest);
                    }

                    requestedTemplateId = templateGuid;
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                {
                    return NotFoundError("Document not found");
                }

                // The limiting-field policy is checked before the doc-type permission, and either
                // one failing returns the same 403 message.
                if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id!.Value, document.DocTypeId!.Value))
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                // Unlike the template listing, this permission includes the document id, so
                // document-specific grants take part.
                var permission = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId!.Value,
                    user.Id!.Value,
                    document.Id!.Value,
                    null);

                if (permission?.AllowDocSearch != true)
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                var docType = document.UpToDocTypeByDocTypeId;
                // A requested template must be linked to the document's doc type, otherwise 404.
                if (requestedTemplateId.HasValue && (docType == null || !docType.PacketTemplateDocTypeCollectionByDocTypeId
                        .Any(item => item.PacketTemplateId == requestedTemplateId.Value)))
                {
                    return NotFoundError("Packet template is not available for this document");
                }

                // These "not a member" answers are anonymous objects with camelCase properties,
                // not PacketSearchResultDto.
                if (docType == null || docType.PacketTemplateDocTypeCollectionByDocTypeId.Count == 0)
                {
                    return Success(new
                    {
                        isPacketMember = false,
                        message = "This document is not part of any packet template"
                    });
                }

                PacketTemplate packetTemplate = null;
                string keyFieldValue = null;

                // Takes the first linked template (or only the requested one) whose key field
                // yields a non-empty value for this document; templates without a key field are
                // skipped.
                foreach (var item in docType.PacketTemplateDocTypeCollectionByDocTypeId)
                {
                    if (requestedTemplateId.HasValue && item.PacketTemplateId != requestedTemplateId.Value)
                    {
                        continue;
                    }

                    var template = item.UpToPacketTemplateByPacketTemplateId;
                    if (template?.KeyDocTypeFieldId == null)
                    {
                        continue;
                    }

                    keyFieldValue = GetKeyFieldValueForDocument(
                        document,
                        docType.Id!.Value,
                        template.KeyDocTypeFieldId!.Value);

                    if (!string.IsNullOrEmpty(keyFieldValue))
                    {
                        packetTemplate = template;
                        break;
                    }
                }

                // keyFieldValue can be non-empty while packetTemplate is null only if no template
                // matched, so both are checked.
                if (packetTemplate == null || string.IsNullOrEmpty(keyFieldValue))
                {
                    return Success(new
                    {
                        isPacketMember = false,
                        message = "Document does not have a key field value for packet lookup"
                    });
                }

                // The key value is used exactly as read from the document, without trimming,
                // unlike the search action and the panel.
                var packet = new Packet(packetTemplate.Id!.Value, keyFieldValue);
                var isComplete = packet.IsComplete;
                var completionStatus = packet.CompletionStatus;
                // Unlike SearchPacket, completion is read from this packet even when the user can
                // see none of its documents.
                var documents = LoadPacketDocuments(user, packet, packetTemplate);

                var missingDocTypes = new List<PacketMissingDocTypeDto>();
                if (!isComplete)
                {
                    var missing = new DocTypeCollection();
                    missing.LoadMissingDocTypesByPacket(packet);

                    foreach (var mdt in missing)
                    {
                        missingDocTypes.Add(new PacketMissingDocTypeDto
                        {
                            Id = mdt.Id!.Value.ToString(),
                            Name = mdt.Name,
                            CatalogId = mdt.CatalogId?.ToString(),
                            CatalogName = mdt.CatalogId.HasValue
                                ? mdt.UpToCatalogByCatalogId?.Name
                                : null
                        });
                    }
                }

                // The template id comes from the matched template; the name and key fields come
                // from the Packet built for it.
                return Success(new PacketSearchResultDto
                {
                    PacketTemplateId = packetTemplate.Id!.Value.ToString(),
                    PacketTemplateName = packet.PacketTemplateName,
                    KeyFieldName = packet.PacketTemplateKeyFieldName,
                    KeyFieldValue = packet.PacketTemplateKeyFieldValue,
                    IsComplete = isComplete,
                    CompletionStatus = completionStatus,
                    Documents = documents,
                    MissingDocTypes = missingDocTypes,
                    TotalCount = documents.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_BY_DOCUMENT_ERROR", "Failed to load packet from document");
            }
        }

        /// <summary>
        /// Returns the packet side panel for a document: every template the document could belong
        /// to, the selected template's members page by page, and missing-type placeholders on the
        /// first page.
        /// </summary>
        [HttpGet]
        [Route("by-document/{documentId}/panel")]
        public IHttpActionResult GetPacketPanelByDocument(
            string documentId,
            string packetTemplateId = null,
            int pageIndex = 0,
            int pageSize = 0,
            string sortField = null,
            string sortDirection = null)
        {
            try
            {
                // The sort is validated before authentication. An error comes back when sortField
                // names an unsupported field, or when a supported field comes with a direction
                // other than exactly "asc" or "desc"; for example, sortField "size" with no
                // direction is rejected, while no sortField ignores the direction.
                var contextSortField = NormalizeContextPacketSort(sortField);
                if (!string.IsNullOrWhiteSpace(sortField) && contextSortField == null
                    || contextSortField != null && sortDirection != "asc" && sortDirection != "desc")
                {
                    return Error("INVALID_REQUEST", "Invalid packet sort. Choose a supported field and direction.", HttpStatusCode.BadRequest);
                }

                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (!Guid.TryParse(documentId, out var docId))
                {
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                {
                    return NotFoundError("Document not found");
                }

                if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id!.Value, document.DocTypeId!.Value))
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                var permission = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId!.Value,
                    user.Id!.Value,
                    document.Id!.Value,
                    null);

                if (permission?.AllowDocSearch != true)
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                var docType = document.UpToDocTypeByDocTypeId;
                // The empty responses fill every field, including empty lists, so the client never
                // receives null collections.
                if (docType == null || docType.PacketTemplateDocTypeCollectionByDocTypeId.Count == 0)
                {
                    return Success(new PacketPanelResponseDto
                    {
                        HasPacket = false,
                        Message = "This document is not part of any packet template",
                        Templates = new List<PacketPanelTemplateDto>(),
                        SelectedPacketTemplateId = null,
                        SelectedPacketTemplateName = null,
                        Members = new List<PacketPanelMemberDto>(),
                        TotalCount = 0,
                        PageIndex = 0,
                        PageSize = 0,
                        HasMore = false
                    });
                }

                // Candidates hold one entry per distinct template, including templates where the
                // document has no key value (KeyFieldValue null).
                var candidates = new List<PacketTemplateCandidate>();

                foreach (var item in docType.PacketTemplateDocTypeCollectionByDocTypeId)
                {
                    var packetTemplate = item.UpToPacketTemplateByPacketTemplateId;
                    if (packetTemplate?.Id == null || packetTemplate.KeyDocTypeFieldId == null)
                    {
                        continue;
                    }

                    // The key lookup runs before the duplicate check, so a template linked twice
                    // still costs a second lookup before it is skipped.
                    var keyFieldValue = GetKeyFieldValueForDocument(
                        document,
                        docType.Id!.Value,
                        packetTemplate.KeyDocTypeFieldId!.Value);

                    if (candidates.Any(x => x.PacketTemplateId == packetTemplate.Id.Value))
                    {
                        continue;
                    }

                    // A blank key value is stored as null and any other value is trimmed; the key
                    // field name falls back from display name to name to "Key Field".
                    candidates.Add(new PacketTemplateCandidate
                    {
                        PacketTemplateId = packetTemplate.Id!.Value,
                        PacketTemplateName = packetTemplate.Name ?? "",
                        KeyFieldValue = string.IsNullOrWhiteSpace(keyFieldValue)
                            ? null
                            : keyFieldValue.Trim(),
                        KeyFieldName = packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId?.DisplayName
                                      ?? packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId?.Name
                                      ?? "Key Field"
                    });
                }

                if (candidates.Count == 0)
                {
                    return Success(new PacketPanelResponseDto
                    {
                        HasPacket = false,
                        Message = "Document does not have a key field value for packet lookup",
                        Templates = new List<PacketPanelTemplateDto>(),
                        SelectedPacketTemplateId = null,
                        SelectedPacketTemplateName = null,
                        Members = new List<PacketPanelMemberDto>(),
                        TotalCount = 0,
                        PageIndex = 0,
                        PageSize = 0,
                        HasMore = false
                    });
                }

                // Defaults to the first candidate. A requested id that is blank, malformed or not
                // among the candidates is ignored instead of producing an error, unlike the
                // by-document action.
                var selectedTemplateGuid = candidates[0].PacketTemplateId;
                if (!string.IsNullOrWhiteSpace(packetTemplateId)
                    && Guid.TryParse(packetTemplateId, out var requestedTemplateGuid)
                    && candidates.Any(x => x.PacketTemplateId == requestedTemplateGuid))
                {
                    selectedTemplateGuid = requestedTemplateGuid;
                }

                // First cannot fail here, because selectedTemplateGuid is always a candidate's id.
                var selectedCandidate = candidates.First(x => x.PacketTemplateId == selectedTemplateGuid);
                // When the selected template has no key value, HasPacket is still true and the
                // template list is returned so the client can switch templates, but no members are
                // loaded.
                if (string.IsNullOrWhiteSpace(selectedCandidate.KeyFieldValue))
                {
                    var templatesWithoutMembers = candidates
                        .Select(x => new PacketPanelTemplateDto
                        {
                            PacketTemplateId = x.PacketTemplateId.ToString(),
                            PacketTemplateName = x.PacketTemplateName,
                            KeyFieldName = x.KeyFieldName,
                            KeyFieldValue = x.KeyFieldValue
                        })
                        .ToList();

                    return Success(new PacketPanelResponseDto
                    {
                        HasPacket = true,
                        Message = "Document does not have a key field value for packet lookup",
                        Templates = templatesWithoutMembers,
                        SelectedPacketTemplateId = selectedTemplateGuid.ToString(),
                        SelectedPacketTemplateName = selectedCandidate.PacketTemplateName,
                        KeyFieldName = selectedCandidate.KeyFieldName,
                        KeyFieldValue = selectedCandidate.KeyFieldValue,
                        Members = new List<PacketPanelMemberDto>(),
                        TotalCount = 0,
                        PageIndex = pageIndex < 0 ? 0 : pageIndex,
                        PageSize = pageSize > 0 ? pageSize : 48,
                        HasMore = false
                    });
                }

                // The template row is reloaded so that a template deleted since the candidates
                // were read gives an error instead of an empty packet.
                var template = new PacketTemplate();
                if (!template.LoadByPrimaryKey(selectedTemplateGuid))
                {
                    return Error("PACKET_PANEL_ERROR", "Selected packet template could not be loaded");
                }

                var packet = new Packet(selectedTemplateGuid, selectedCandidate.KeyFieldValue);

                // A pageSize of zero or less falls back to 48 rows per page.
                var effectivePageSize = pageSize > 0 ? pageSize : 48;
                if (effectivePageSize <= 0)
                {
                    effectivePageSize = 20;
                }

                // A negative pageIndex is clamped to 0; pageIndex is zero-based.
                var effectivePageIndex = pageIndex < 0 ? 0 : pageIndex;
                // The current document is passed in so its row can be marked IsCurrent; the sort
                // is descending only for the exact string "desc".
                var members = LoadPacketDocumentsPaged(
                    user,
                    packet,
                    document.Id!.Value,
                    effectivePageIndex,
                    effectivePageSize,
                    out var totalCount,
                    out var hasMore,
                    contextSortField,
                    sortDirection == "desc");

                var resultMembers = new List<PacketPanelMemberDto>(members);

                // Missing doc type placeholders are appended only on page 0 and only when that
                // page has members. They are not counted in TotalCount, so page 0 can hold more
                // rows than PageSize; for example 48 members plus 2 missing types gives 50 rows.
                if (effectivePageIndex == 0 && members.Count > 0)
                {
                    resultMembers.AddRange(LoadMissingPacketDocTypeMembers(packet));
                }

                // The template list is rebuilt from the candidates so the client can offer every
                // template the document belongs to.
                var templates = candidates
                    .Select(x => new PacketPanelTemplateDto
                    {
                        PacketTemplateId = x.PacketTemplateId.ToString(),
                        PacketTemplateName = x.PacketTemplateName,
                        KeyFieldName = x.KeyFieldName,
                        KeyFieldValue = x.KeyFieldValue
                    })
                    .ToList();

                return Success(new PacketPanelResponseDto
                {
                    HasPacket = true,
                    Message = null,
                    Templates = templates,
                    SelectedPacketTemplateId = selectedTemplateGuid.ToString(),
                    SelectedPacketTemplateName = selectedCandidate.PacketTemplateName,
                    KeyFieldName = selectedCandidate.KeyFieldName,
                    KeyFieldValue = selectedCandidate.KeyFieldValue,
                    Members = resultMembers,
                    TotalCount = totalCount,
                    PageIndex = effectivePageIndex,
                    PageSize = effectivePageSize,
                    HasMore = hasMore
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_PANEL_ERROR", "Failed to load packet panel");
            }
        }

        /// <summary>
        /// Loads one page of packet documents, maps them to panel rows and works out whether later
        /// pages exist.
        /// </summary>
        private List<PacketPanelMemberDto> LoadPacketDocumentsPaged(
            User user,
            Packet packet,
            Guid currentDocumentId,
            int pageIndex,
            int pageSize,
            out int totalCount,
            out bool hasMore,
            string contextSortField = null,
            bool contextSortDescending = false)
        {
            // totalCount is the full count of visible packet documents, not the size of this page.
            var docs = LoadPacketDocumentCollection(user, packet, pageIndex, pageSize, out totalCount, contextSortField, contextSortDescending);

            var members = new List<PacketPanelMemberDto>();
            // The mapper batch is built once for the whole page so each document's mapping can
            // share its lookups; field values are left out.
            var mapperBatch = DocumentMapperBatch.Build(docs, user.Id!.Value, includeFieldValues: false);
            foreach (Document doc in docs)
            {
                members.Add(new PacketPanelMemberDto
                {
                    Document = DocumentMapper.MapToDto(doc, user.Id!.Value, batch: mapperBatch),
                    IsCurrent = doc.Id != null && doc.Id.Value == currentDocumentId
                });
            }

            // For example pageIndex 1, pageSize 48 and totalCount 100 gives 96 < 100, so hasMore
            // is true. With pageIndex 0 and pageSize int.MaxValue the product is int.MaxValue and
            // hasMore is false.
            hasMore = ((pageIndex + 1) * pageSize) < totalCount;
            return members;
        }

        /// <summary>
        /// Counts and loads one page of a packet's documents that the user may search, in either
        /// the probe's stored order or a context sort.
        /// </summary>
        private DocumentCollection LoadPacketDocumentCollection(
            User user,
            Packet packet,
            int pageIndex,
            int pageSize,
            out int totalCount,
            string contextSortField = null,
            bool contextSortDescending = false)
        {
            // The probe is built on an empty Page and the session (which may be null); its Filters
            // and Fields are used for both the count and the page load, so both apply the same
            // filters.
            var emptyPage = new Page();
            var compatibilityProbe = new PacketPanelLegacyDataSourceProbe(
                emptyPage,
                user,
                packet,
                HttpContext.Current?.Session,
                false);

            // The count uses the AllowDocSearch permission name, the same one the page load below
            // uses.
            totalCount = DocumentCollection.GetCountByPacketAndUserAndPermission(
                packet,
                user.Id!.Value,
                "AllowDocSearch",
                false,
                false,
                compatibilityProbe.Filters,
                compatibilityProbe.Fields);

            // Without a context sort, the probe's DataOrder supplies the sort table, column and
            // data type.
            var docs = new DocumentCollection();
            var table = compatibilityProbe.DataOrder.DataTable;
            var column = compatibilityProbe.DataOrder.DataColumn;
            var fieldDataType = compatibilityProbe.DataOrder.FieldDataType;
            // A context sort resets the data type to Text and then replaces the table and column;
            // dates and numeric columns set their own data type so values sort by value instead of
            // as text.
            if (contextSortField != null)
            {
                fieldDataType = DocTypeFieldDataType.Text;
                switch (contextSortField)
                {
                    case "modifiedDate":
                        table = new Document().es.Source;
                        column = "ModifiedUtc";
                        fieldDataType = DocTypeFieldDataType.Date;
                        break;
                    case "createdDate":
                        table = new Document().es.Source;
                        column = "CreatedUtc";
                        fieldDataType = DocTypeFieldDataType.Date;
                        break;
                    case "catalogName":
                        table = new Catalog().es.Source;
                        column = "Name";
                        break;
                    case "docTypeName":
                        table = new DocType().es.Source;
                        column = "Name";
                        break;
                    case "size":
                        table = new DocumentVersionFile().es.Source;
                        column = "FileSize";
                        fieldDataType = DocTypeFieldDataType.Numeric;
                        break;
                    case "pageCount":
                        table = new DocumentVersion().es.Source;
                        column = "PagesCaptured";
                        fieldDataType = DocTypeFieldDataType.Numeric;
                        break;
                    // The default branch handles "name", the one whitelisted field not listed
                    // above, and sorts by the file's BaseName.
                    default:
                        table = new DocumentVersionFile().es.Source;
                        column = "BaseName";
                        break;
                }
            }

            // The zero-based pageIndex is passed as 1 + pageIndex, so page 0 is sent as 1. The
            // probe's custom order and direction are only used without a context sort, and the
            // last argument is true exactly when a context sort is given.
            docs.LoadByPacketAndUserAndPermissionPaged(
                packet,
                user.Id!.Value,
                "AllowDocSearch",
                1 + pageIndex,
                pageSize,
                fieldDataType,
                table,
                column,
                contextSortField == null ? compatibilityProbe.DataOrder.Custom : null,
                contextSortField == null ? compatibilityProbe.DataOrder.Descending : contextSortDescending,
                false,
                false,
                compatibilityProbe.Filters,
                compatibilityProbe.Fields,
                contextSortField != null);

            return docs;
        }

        /// <summary>
        /// Whitelists the sort fields that the panel accepts and returns the same string, or null
        /// for anything else. The match is case-sensitive, so "Name" is rejected, and a null field
        /// gives null.
        /// </summary>
        internal static string NormalizeContextPacketSort(string field)
        {
            switch (field)
            {
                case "name":
                case "size":
                case "modifiedDate":
                case "createdDate":
                case "catalogName":
                case "docTypeName":
                case "pageCount":
                    return field;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides whether one packet document may be downloaded, trying the cached type-level
        /// permission first and the document-level permission second.
        /// </summary>
        private static bool CanDownloadPacketDocument(
            User user,
            Document doc,
            Dictionary<Guid, DocTypePermission> typePermissionCache)
        {
            // A document without an id or doc type is never downloadable.
            if (doc.Id == null || doc.DocTypeId == null)
            {
                return false;
            }

            var docTypeId = doc.DocTypeId!.Value;
            // The cached entry may be null when no permission was found; AllowsPacketDownload
            // treats that as a denial.
            if (!typePermissionCache.TryGetValue(docTypeId, out var permission))
            {
                permission = DocTypePermission.GetUnifiedPermissions(
                    docTypeId,
                    user.Id!.Value,
                    null,
                    null,
                    null,
                    null);
                typePermissionCache[docTypeId] = permission;
            }

            // If the type-level permission already allows the download, the document-level lookup
            // is skipped.
            if (AllowsPacketDownload(user, doc, permission))
            {
                return true;
            }

            // The document-level lookup is not cached because it depends on the document id; it
            // runs for every document that the type-level check refused.
            var docPermission = DocTypePermission.GetUnifiedPermissions(
                docTypeId,
                user.Id!.Value,
                doc.Id!.Value,
                null,
                null,
                null);
            return AllowsPacketDownload(user, doc, docPermission);
        }

        /// <summary>
        /// Requires AllowDocDownload on the given permission and then the view check, which
        /// receives that permission's edition.
        /// </summary>
        private static bool AllowsPacketDownload(User user, Document doc, DocTypePermission permission)
        {
            // A null permission or a false or null flag denies the download.
            if (permission?.AllowDocDownload != true)
            {
                return false;
            }

            // The third DocIdDocInfo argument is always Guid.Empty here.
            return DocumentLookup.CanView(
                new DocIdDocInfo(
                    doc.DocTypeId!.Value,
                    doc.Id!.Value,
                    Guid.Empty),
                permission,
                user,
                null,
                permission.Edition);
        }

        /// <summary>
        /// Builds placeholder panel rows for the doc types the packet still lacks; these rows carry
        /// no Document.
        /// </summary>
        private List<PacketPanelMemberDto> LoadMissingPacketDocTypeMembers(Packet packet)
        {
            var members = new List<PacketPanelMemberDto>();
            // A null or complete packet gives an empty list, so no query runs.
            if (packet == null || packet.IsComplete)
            {
                return members;
            }

            var missing = new DocTypeCollection();
            missing.LoadMissingDocTypesByPacket(packet);

            // Null catalog and doc type names become empty strings, so the client gets no null
            // text.
            foreach (var docType in missing)
            {
                members.Add(new PacketPanelMemberDto
                {
                    IsMissing = true,
                    MissingCatalogName = docType.UpToCatalogByCatalogId?.Name ?? "",
                    MissingDocTypeName = docType.Name ?? "",
                    MissingDisplayText = "Missing Document"
                });
            }

            return members;
        }

        /// <summary>
        /// Reads a document's value for a template's key field by first mapping the global field id
        /// to this doc type's own field.
        /// </summary>
        private string GetKeyFieldValueForDocument(Document doc, Guid docTypeId, Guid globalKeyFieldId)
        {
            var docTypeField = new DocTypeField();
            // Returns null when the doc type has no field bound to that global field, which
            // callers treat the same as an empty value.
            if (!docTypeField.LoadByGlobalField(docTypeId, globalKeyFieldId))
            {
                return null;
            }

            return doc.GetFieldData(docTypeField.Id!.Value);
        }

        /// <summary>
        /// Returns the first problem as a user-facing message, or null when the request is usable.
        /// The checks run in order: missing body, blank template id, blank key value, then template
        /// id parsing.
        /// </summary>
        private static string ValidatePacketRequest(PacketSearchRequest request, out Guid packetTemplateId)
        {
            // Set first so every early return leaves a defined out value.
            packetTemplateId = Guid.Empty;

            if (request == null)
            {
                return "Packet request is required";
            }

            if (string.IsNullOrWhiteSpace(request.PacketTemplateId))
            {
                return "Packet template ID is required";
            }

            if (string.IsNullOrWhiteSpace(request.KeyFieldValue))
            {
                return "Key field value is required";
            }

            // Parsing comes after the blank checks, so a body missing both fields reports the
            // template id first.
            if (!Guid.TryParse(request.PacketTemplateId, out packetTemplateId))
            {
                return "Invalid packet template ID";
            }

            return null;
        }

        /// <summary>
        /// Returns every visible packet document as plain document DTOs, dropping the panel wrapper
        /// and its IsCurrent flag.
        /// </summary>
        private List<DocumentDto> LoadPacketDocuments(User user, Packet packet, PacketTemplate packetTemplate)
        {
            return LoadPacketDocuments(user, packet, packetTemplate, null).Select(member => member.Document).ToList();
        }

        private List<PacketPanelMemberDto> LoadPacketDocuments(
            User user, Packet packet, PacketTemplate packetTemplate, Guid? currentDocumentId)
        {
            // Loads everything as a single page 0 with pageSize int.MaxValue; the count and
            // hasMore outputs are discarded, and a null current id becomes Guid.Empty.
            return LoadPacketDocumentsPaged(
                user,
                packet,
                currentDocumentId ?? Guid.Empty,
                0,
                int.MaxValue,
                out _,
                out _);
        }

        /// <summary>
        /// Writes an exception to the Windows event log under the source name shown; any failure to
        /// write is swallowed so the caller still returns its error response.
        /// </summary>
        private void LogException(Exception ex)
        {
            try
            {
                // The exception text is formatted by Utility.ExceptionToEventLogString and logged
                // at the Error level.
                System.Diagnostics.EventLog.WriteEntry(
                    "AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
                // event log errors are non-fatal
            }
        }
    }
}
