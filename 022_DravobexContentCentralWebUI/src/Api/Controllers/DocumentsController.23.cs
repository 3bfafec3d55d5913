/*
 * Serves two document endpoints: one starts an approval process on a document and one reports who
 * can be asked to sign it. Each action resolves the current user, parses the route Guid, loads the
 * document and checks unified doc-type permissions before doing its own work. Each early failure
 * becomes an error result with a code. Any exception is logged and returned as BadRequest.
 * Starting a process validates the requested process, note, starting member and optional packet,
 * then passes them all to ApprovalProcessStep.Assign. The signature config detects an active
 * ordered signing session and then limits recipients to the current internal signer.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.WebUI.Api.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Checks run in a fixed order (user, document id, document, assign permission, checkout,
        /// process id, process, note, starting member), so the first failing check decides the
        /// error the caller sees. Started is returned only when Assign produces a step.
        /// </summary>
        [HttpPost]
        [Route("{documentId}/start-approval-process")]
        public IHttpActionResult StartApprovalProcess(string documentId, [FromBody] StartApprovalProcessRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!Guid.TryParse(documentId, out Guid docId))
                {
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                {
                    return Error("NOT_FOUND", "Document not found", HttpStatusCode.BadRequest);
                }

                // Check permissions via the unified permission API.
                var perms = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    document.Id.Value,
                    null,
                    null
                );
                // Comparing with true means a null permission value counts as not allowed.
                if (perms.AllowApprovalProcessAssign != true)
                {
                    return ForbiddenError("You do not have permission to process this item.");
                }

                // Checked-out behavior
                var approvalProcessSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings();
                // The checkout rule applies only when both settings are on. Only the first
                // checkout record is compared, so the user who holds the checkout may still
                // proceed, while any other user is refused.
                if (approvalProcessSettings.AllowCheckOut && approvalProcessSettings.HideWhenCheckedOut)
                {
                    var checkedOutCollection = document.DocumentCheckedOutCollectionByDocumentId;
                    if (checkedOutCollection.Count > 0 && checkedOutCollection[0].UserId != user.Id.Value)
                    {
                        return ForbiddenError("You cannot process this item while it is checked out.");
                    }
                }

                // The process id is parsed only after the document and permission checks, so a bad
                // process id sent for a forbidden document still yields Forbidden.
                if (!Guid.TryParse(request.ApprovalProcessId, out Guid approvalProcessId))
                {
                    return Error("INVALID_REQUEST", "Invalid approval process ID", HttpStatusCode.BadRequest);
                }

                var approvalProcess = new ApprovalProcess();
                if (!approvalProcess.LoadByPrimaryKey(approvalProcessId))
                {
                    return Error("NOT_FOUND", "Approval process not found", HttpStatusCode.BadRequest);
                }

                Guid? userId = null;
                // An empty or unparsable UserId is ignored rather than rejected, leaving userId
                // null for Assign.
                if (!string.IsNullOrEmpty(request.UserId) && Guid.TryParse(request.UserId, out Guid parsedUserId))
                {
                    userId = parsedUserId;
                }

                // Priority falls back in order: request 3 gives 3; request null and process 7
                // gives 7; both null gives 5.
                int priority = request.Priority ?? approvalProcess.Priority ?? 5;
                // Defaulting to an empty string keeps null away from Assign. Because the check
                // below uses IsNullOrWhiteSpace, a note of only spaces still fails RequireNote.
                string note = request.Note ?? "";

                if (approvalProcess.RequireNote == true && string.IsNullOrWhiteSpace(note))
                {
                    return Error("NOTE_REQUIRED", "A note is required for this approval process.", HttpStatusCode.BadRequest);
                }

                ApprovalProcessMember startingMember = new ApprovalProcessMember();
                // The starting member is loaded only to prove the process is configured. The
                // loaded object is not passed on.
                if (!startingMember.LoadStartingMemberByApprovalProcess(approvalProcessId))
                {
                    return Error("INVALID_PROCESS", "This approval process is not properly configured (no starting member).", HttpStatusCode.BadRequest);
                }

                Packet packet = null;
                // A packet is built only when AssignmentType equals Packet ignoring case, the
                // template id parses, the template loads, its key field maps onto this doc type,
                // and the document holds a non-empty value in that field. Any miss leaves packet
                // null and assignment continues without one, with no error.
                if (!string.IsNullOrEmpty(request.AssignmentType) &&
                    request.AssignmentType.Equals("Packet", StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(request.PacketTemplateId) && Guid.TryParse(request.PacketTemplateId, out Guid packetTemplateId))
                {
                    var template = new PacketTemplate();
                    if (template.LoadByPrimaryKey(packetTemplateId))
                    {
                        var keyField = new DocTypeField();
                        if (keyField.LoadByGlobalField(document.DocTypeId.Value, template.KeyDocTypeFieldId.Value))
                        {
                            string keyVal = document.GetFieldData(keyField.Id.Value);
                            if (!string.IsNullOrEmpty(keyVal))
                            {
                                packet = new Packet(packetTemplateId, keyVal);
                            }
                        }
                    }
                }

                // A fresh settings instance is handed to Assign, and the edition passed is always
                // Standard.
                var currentSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings();
                var systemEdition = Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Standard;

                var step = ApprovalProcessStep.Assign(
                    note,
                    userId,
                    user,
                    document,
                    approvalProcess,
                    priority,
                    packet,
                    systemEdition,
                    false, // addToPreviousPacket
                    currentSettings
                );

                // A null step is the only signal of a failed assignment and is reported as
                // ASSIGNMENT_FAILED.
                if (step == null)
                {
                    return Error("ASSIGNMENT_FAILED", "Could not assign approval process. It may already be active or the document creator is missing.", HttpStatusCode.BadRequest);
                }

                return Success(new { Started = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exception details are only logged. The client gets the generic message for the
                // code.
                return Error("APPROVAL_PROCESS_ERROR", ErrorCodes.GenericMessageFor("APPROVAL_PROCESS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Two gates must pass, the document read boundary and then AllowDocShare. Both refusals
        /// use the same message.
        /// </summary>
        [HttpGet]
        [Route("{documentId}/request-signatures-config")]
        public IHttpActionResult GetRequestSignaturesConfig(string documentId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!Guid.TryParse(documentId, out Guid docId))
                {
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);
                }

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                {
                    return Error("NOT_FOUND", "Document not found", HttpStatusCode.BadRequest);
                }

                if (!PassesDocumentReadBoundary(user, document))
                {
                    return ForbiddenError("You do not have permission to request signatures on this document");
                }

                var perms = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    user.Id.Value,
                    document.Id.Value,
                    null,
                    null
                );
                if (perms.AllowDocShare != true)
                {
                    return ForbiddenError("You do not have permission to request signatures on this document");
                }

                // Check if the document supports signatures
                bool isPdf = CurrentDocumentSupportsSignatures(document);

                var activeSession = new SignatureSession();
                // Resend mode applies only when the newest regular session loads and that session
                // has a workflow. Otherwise every doc-type user is a candidate.
                bool resendOnly = activeSession.LoadNewestByDocument(
                    docId,
                    true,
                    SignatureSession.SessionPurposeType.Regular) &&
                    activeSession.SessionHasWorkflowById(activeSession.Id.Value);
                HashSet<Guid> completedSigners;
                SignatureSessionSignatory currentRecipient = resendOnly
                    ? GetCurrentInternalWorkflowRecipient(activeSession, out completedSigners)
                    : null;

                IEnumerable<User> users;
                if (resendOnly)
                {
                    var currentUser = new User();
                    // When there is no current recipient or the user record fails to load,
                    // currentRecipient is cleared so that the message and the filter below both
                    // reflect that no one can be resent to.
                    if (currentRecipient != null &&
                        currentUser.LoadByPrimaryKey(currentRecipient.UserId.Value))
                    {
                        users = new[] { currentUser };
                    }
                    else
                    {
                        currentRecipient = null;
                        users = Array.Empty<User>();
                    }
                }
                else
                {
                    var userCollection = new UserCollection();
                    userCollection.LoadByDocType(document.DocTypeId.Value);
                    users = userCollection;
                }

                string resendMessage = resendOnly
                    ? currentRecipient == null
                        ? "An ordered signing request is already in progress. No internal recipient is ready for a resend. Wait for the current recipient to sign. Ask an administrator to review any required workflow changes."
                        : "An ordered signing request is already in progress. You can resend it to the current recipient. Ask an administrator to review any required workflow changes."
                    : null;
                // In resend mode only the current recipient survives. Otherwise the requesting
                // user is excluded. Names combine first and last name with the user name, for
                // example "Jo" and an empty last name with user jlee gives "Jo (jlee)". When both
                // names are empty, only the user name is shown.
                var mappedUsers = users
                    .Where(u => u.Id.HasValue && (resendOnly
                        ? currentRecipient?.UserId == u.Id
                        : u.Id.Value != user.Id.Value))
                    .Select(u => new SignatureRecipientOption
                    {
                        Id = u.Id.Value.ToString(),
                        Name = !string.IsNullOrEmpty(u.FirstName) || !string.IsNullOrEmpty(u.LastName)
                            ? $"{u.FirstName} {u.LastName}".Trim() + $" ({u.UserName})"
                            : u.UserName,
                        Email = u.Email
                    })
                    .OrderBy(u => u.Name)
                    .ToList();

                return Success(new RequestSignaturesConfigResponse
                {
                    DocumentId = docId.ToString(),
                    CanRequestSignatures = isPdf && (!resendOnly || mappedUsers.Count > 0),
                    ResendOnly = resendOnly,
                    RecipientSelectionMessage = resendMessage,
                    Users = mappedUsers
                });
            }
            catch (Exception ex)
            {
                // Exception details are only logged. The client receives a fixed message.
                LogException(ex);
                return Error("SIGNATURE_CONFIG_ERROR", "Failed to load signature configuration", HttpStatusCode.BadRequest);
            }
        }
    }
}
