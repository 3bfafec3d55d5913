/*
 * Serves the admin endpoints for a document type's approval processes. One lists the processes and
 * groups for a doc type, and the other works out the signing locations a process can use. Both
 * endpoints first require a current user, then admin permission for the doc type, then load the
 * entities and map them into response objects. Unexpected exceptions are logged and turned into
 * generic errors. ApplySignatureTarget and ParseApprovalGuid apply requested signature targets to
 * a loaded process. Bad input comes back either as a message or as an
 * ApprovalSignatureConfigurationException, which ApprovalConfigurationError maps to an HTTP
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using ApprovalPacketTemplate = Dravobex.ContentCentral.BusinessObjects.PacketTemplate;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Returns the approval processes and groups for one doc type, plus the priority range the
        /// client should offer. The checks run in a fixed order: unauthorized, then forbidden, then
        /// the three not-found cases. The first failing check decides the response.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/approval-processes")]
        public IHttpActionResult GetApprovalProcesses(Guid docTypeId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!HasApprovalProcessAdminPermission(currentUser, docTypeId))
                    return ForbiddenError("You do not have permission to manage approval processes");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (docType.CatalogId == null)
                    return NotFoundError("Document type has no associated catalog");

                var catalog = new Catalog();
                if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                    return NotFoundError("Associated catalog not found");

                var processCollection = new ApprovalProcessCollection();
                processCollection.LoadByDocType(docTypeId);
                // Processes without an Id are dropped. A null Priority counts as 5, both for
                // sorting and in the output, and ties sort by Name. For example, priorities 3,
                // null and 7 come out as 3, 5, 7.
                var processes = processCollection
                    .Cast<ApprovalProcess>()
                    .Where(p => p.Id.HasValue)
                    .OrderBy(p => p.Priority ?? 5)
                    .ThenBy(p => p.Name)
                    .Select(p => new ApprovalProcessListItemResponse
                    {
                        Id = p.Id.Value.ToString(),
                        Name = p.Name,
                        Priority = p.Priority ?? 5,
                        Enabled = p.Enabled ?? false,
                        EnableDeadlines = p.EnableDeadlines ?? false,
                        MemberCount = p.ApprovalProcessMemberCollectionByApprovalProcessId.Count,
                        CanDelete = CanDeleteApprovalProcess(p),
                        CanDeleteReason = GetApprovalProcessCanDeleteReason(p)
                    })
                    .ToList();

                // Groups without an Id are dropped and the rest are sorted by Name. A null
                // Description is sent as an empty string.
                var groupCollection = new ApprovalProcessGroupCollection();
                groupCollection.LoadByDocType(docTypeId);
                var groups = groupCollection
                    .Cast<ApprovalProcessGroup>()
                    .Where(g => g.Id.HasValue)
                    .OrderBy(g => g.Name)
                    .Select(g => new ApprovalProcessGroupListItemResponse
                    {
                        Id = g.Id.Value.ToString(),
                        Name = g.Name,
                        Description = g.Description ?? "",
                        AssignToDocument = g.AssignToDocument ?? false,
                        ProcessCount = g.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.Count
                    })
                    .ToList();

                // The default of 5 matches the value used above for processes whose Priority is
                // null.
                return Success(new ApprovalProcessesResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogId = catalog.Id.Value.ToString(),
                    CatalogName = catalog.Name,
                    Processes = processes,
                    Groups = groups,
                    PriorityMin = 1,
                    PriorityMax = 10,
                    PriorityDefault = 5
                });
            }
            catch (Exception ex)
            {
                // Only the error code and its generic message reach the client; the exception
                // details go to the log alone.
                LogException(ex);
                return Error("APPROVAL_PROCESSES_LOAD_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESSES_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Builds one option per packet template linked to the doc type. Each option lists the doc
        /// types in that packet, the current one first, with their signature definitions. The
        /// options are sorted by label.
        /// </summary>
        private static List<SignaturePacketTemplateOptionResponse> BuildSignaturePacketTemplateOptions(DocType docType)
        {
            var options = new List<SignaturePacketTemplateOptionResponse>();
            // A null doc type, or one without an Id, yields an empty list rather than an
            // exception.
            if (docType?.Id == null)
                return options;

            var links = new PacketTemplateDocTypeCollection();
            links.Query.Where(
                links.Query.DocTypeId == docType.Id.Value);
            // When the link query's Load returns false, no options are built.
            if (!links.Query.Load())
                return options;

            var linkedPacketIds = new HashSet<Guid>();
            foreach (var link in links)
            {
                // HashSet.Add returns false for an Id already seen, so each packet template is
                // processed once even if several links point to it.
                if (!link.PacketTemplateId.HasValue || !linkedPacketIds.Add(link.PacketTemplateId.Value))
                    continue;

                var packetTemplate = new ApprovalPacketTemplate();
                if (!packetTemplate.LoadByPrimaryKey(link.PacketTemplateId.Value))
                    continue;

                // Loads every doc type in this packet, not just the current one, in ascending
                // ItemOrder.
                var packetDocLinks = new PacketTemplateDocTypeCollection();
                packetDocLinks.Query.Where(
                    packetDocLinks.Query.PacketTemplateId == packetTemplate.Id.Value);
                packetDocLinks.Query.OrderBy(packetDocLinks.Query.ItemOrder.Ascending);
                packetDocLinks.Query.Load();

                var docTypes = new List<SignatureDocTypeOptionResponse>();
                foreach (var packetDocLink in packetDocLinks)
                {
                    // A doc type linked twice to the same packet is listed once. The check
                    // compares the string form already stored in Value.
                    if (!packetDocLink.DocTypeId.HasValue ||
                        docTypes.Any(o => o.Value == packetDocLink.DocTypeId.Value.ToString()))
                        continue;

                    // The passed docType is reused when it is the linked one. A new DocType has no
                    // Id, so the next check loads it from the database, while the reused one
                    // already has its Id and is not reloaded.
                    var linkedDocType = packetDocLink.DocTypeId.Value == docType.Id.Value
                        ? docType
                        : new DocType();
                    if (linkedDocType.Id == null &&
                        !linkedDocType.LoadByPrimaryKey(packetDocLink.DocTypeId.Value))
                        continue;

                    var definitions = new SignatureDefinitionCollection();
                    definitions.LoadByDocTypeIdOrdered(linkedDocType.Id.Value);

                    // Only the current doc type gets the " (current)" suffix. A null Name becomes
                    // an empty string for the others, and just " (current)" for the current one.
                    docTypes.Add(new SignatureDocTypeOptionResponse
                    {
                        Value = linkedDocType.Id.Value.ToString(),
                        Label = linkedDocType.Id.Value == docType.Id.Value
                            ? linkedDocType.Name + " (current)"
                            : linkedDocType.Name ?? "",
                        IsCurrent = linkedDocType.Id.Value == docType.Id.Value,
                        SignatureDefinitions = definitions
                            .Where(sd => sd.Id.HasValue)
                            .Select(sd => new EnumOptionResponse
                            {
                                Value = sd.Id.Value.ToString(),
                                Label = sd.Name ?? ""
                            })
                            .ToList()
                    });
                }
                // OrderBy is a stable sort, so the current doc type moves to the front while the
                // others keep their ItemOrder sequence.
                docTypes = docTypes.OrderBy(o => o.IsCurrent ? 0 : 1).ToList();

                // Enabled must be exactly true. Both false and null count as disabled and add the
                // " (disabled)" suffix.
                options.Add(new SignaturePacketTemplateOptionResponse
                {
                    Value = packetTemplate.Id.Value.ToString(),
                    Label = packetTemplate.Name +
                        (packetTemplate.Enabled == true ? "" : " (disabled)"),
                    IsEnabled = packetTemplate.Enabled == true,
                    DocTypes = docTypes
                });
            }

            // Sorting uses the full label, so the " (disabled)" suffix takes part in the order.
            return options.OrderBy(t => t.Label).ToList();
        }
        /// <summary>
        /// A null argument keeps the process's stored value, while an empty or whitespace string
        /// clears it. A receiving doc type equal to the process's own doc type clears both values.
        /// When only one of the two would be set, the message is returned and the process is left
        /// unchanged. Returns null after writing both values to the process.
        /// </summary>
        private static string ApplySignatureTarget(ApprovalProcess process,
            string packetTemplateId, string signatureDocTypeId)
        {
            var packetTemplate = packetTemplateId == null
                ? process.ApprovalSignaturePacketTemplateId
                : ParseApprovalGuid(packetTemplateId, "packet template");
            var receivingDocType = signatureDocTypeId == null
                ? process.ApprovalSignatureDocTypeId
                : ParseApprovalGuid(signatureDocTypeId, "receiving document type");
            if (receivingDocType == process.DocTypeId)
            {
                packetTemplate = null;
                receivingDocType = null;
            }
            // Example: packetTemplateId is null with a stored template, and signatureDocTypeId is
            // an empty string. The template keeps its stored value, the doc type becomes null, and
            // this check returns the message.
            if (packetTemplate.HasValue != receivingDocType.HasValue)
                return "Choose both the packet template and the document type that receives the signatures";

            process.ApprovalSignaturePacketTemplateId = packetTemplate;
            process.ApprovalSignatureDocTypeId = receivingDocType;
            return null;
        }
        /// <summary>
        /// Whitespace or null gives null, meaning "none". Text that is not a Guid, or is
        /// Guid.Empty, throws with the label in the message, for example "Choose a valid packet
        /// template.".
        /// </summary>
        private static Guid? ParseApprovalGuid(string value, string label)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            if (!Guid.TryParse(value, out var parsed) || parsed == Guid.Empty)
                throw new ApprovalSignatureConfigurationException(
                    "VALIDATION_ERROR", "Choose a valid " + label + ".");
            return parsed;
        }
        /// <summary>
        /// FORBIDDEN maps to 403 and CONFIGURATION_CONFLICT to 409. Any other code, including
        /// VALIDATION_ERROR, maps to 400.
        /// </summary>
        private IHttpActionResult ApprovalConfigurationError(ApprovalSignatureConfigurationException error) =>
            Error(error.Code, error.Message, error.Code == "FORBIDDEN"
                ? HttpStatusCode.Forbidden
                : error.Code == "CONFIGURATION_CONFLICT" ? HttpStatusCode.Conflict : HttpStatusCode.BadRequest);

        /// <summary>
        /// The query arguments override the stored signature setup for this request only. Nothing
        /// in this method saves the process.
        /// </summary>
        [HttpGet]
        [Route("approval-processes/{processId:guid}/signature-choices")]
        public IHttpActionResult GetApprovalSignatureChoices(Guid processId,
            [FromUri] string signaturePacketTemplateId = null, [FromUri] string signatureDocTypeId = null,
            [FromUri] string signatureDefinitionId = null, [FromUri] string signatureConfigurationToken = null)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null) return UnauthorizedError("Unauthorized");
                var process = new ApprovalProcess();
                if (!process.LoadByPrimaryKey(processId)) return NotFoundError("Approval process not found");
                // A process with no DocTypeId is answered as forbidden, because there is no doc
                // type to check the permission against.
                if (process.DocTypeId == null || !HasApprovalProcessAdminPermission(currentUser, process.DocTypeId.Value))
                    return ForbiddenError("Access denied");
                var members = new ApprovalProcessMemberCollection();
                members.LoadByApprovalProcess(processId);
                // The current configuration is captured and checked against the client's token
                // before ApplySignatureTarget changes the process. The returned token comes from
                // this capture.
                var current = ApprovalProcessSignatureConfiguration.Capture(process, members);
                ApprovalProcessSignatureConfiguration.RequireCurrentToken(current, signatureConfigurationToken);
                var targetError = ApplySignatureTarget(process, signaturePacketTemplateId,
                    signatureDocTypeId);
                if (targetError != null) return Error("VALIDATION_ERROR", targetError);
                // Target validation runs only when the process signs a document in a different
                // packet doc type.
                if (process.SignsDifferentPacketDocument)
                    ApprovalProcessSignatureConfiguration.ValidateTarget(process);
                // Uses the same convention as ApplySignatureTarget: null keeps the stored
                // definition, and an empty string selects none, which leaves the choice list
                // empty.
                var selectedDefinition = signatureDefinitionId == null
                    ? process.ApprovalSignatureDefinitionId
                    : ParseApprovalGuid(signatureDefinitionId, "signature definition");
                // Signatures land on the packet's receiving doc type when one is set, and
                // otherwise on the process's own doc type.
                var receivingDocTypeId = process.SignsDifferentPacketDocument
                    ? process.ApprovalSignatureDocTypeId : process.DocTypeId;
                var choices = new List<EnumOptionResponse>();
                if (selectedDefinition.HasValue)
                {
                    var definition = new SignatureDefinition();
                    // A definition that cannot be loaded, or that belongs to a different doc type
                    // than the receiving one, is rejected.
                    if (!definition.LoadByPrimaryKey(selectedDefinition.Value) ||
                        definition.DocTypeId != receivingDocTypeId)
                        return Error("VALIDATION_ERROR",
                            "Choose a signature definition for the receiving document type.");
                    var signatures = new SignatureDefinitionSignatureCollection();
                    signatures.LoadBySignatureDefinitionId(selectedDefinition.Value);
                    // For cross-document signing, only signing locations accepted by
                    // IsCrossDocumentSigningLocation are offered. Otherwise every location with an
                    // Id is offered.
                    choices = signatures
                        .Where(s => s.Id.HasValue && (!process.SignsDifferentPacketDocument ||
                            ApprovalProcessSignatureConfiguration.IsCrossDocumentSigningLocation(s)))
                        .Select(s => new EnumOptionResponse { Value = s.Id.Value.ToString(), Label = s.Name ?? "" })
                        .ToList();
                }
                // The response is an anonymous object, so its property names come straight from
                // these member names.
                return Success(new
                {
                    choices,
                    signatureConfigurationToken = current.Token,
                    canManageReceiver = ApprovalProcessSignatureConfiguration
                        .CanManageReceiver(currentUser, receivingDocTypeId)
                });
            }
            catch (ApprovalSignatureConfigurationException ex) { return ApprovalConfigurationError(ex); }
            catch (Exception ex)
            {
                // Configuration exceptions are answered by the catch above without being logged.
                // Every other exception is logged and reported with a fixed message.
                LogException(ex);
                return Error("APPROVAL_SIGNATURE_CHOICES_ERROR", "Unable to load signing choices. Reload and try again.");
            }
        }
    }
}
