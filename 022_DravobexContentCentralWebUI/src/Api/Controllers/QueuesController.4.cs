/*
 * Serves a React client's signing, coding and approval queue actions, returning coded error
 * results rather than letting exceptions escape. The two signing endpoints run the same gate in
 * the same order: current user, Guid parse, signatory load, the session's document, the document
 * access policy, signatory ownership, then marking the signatory pending. The details endpoint
 * reports a document version id and content revision, and the page endpoint can take both as query
 * values when it picks page files. Coding submission validates field values and writes them inside
 * a transaction scope. Bulk approval checks an optional PIN and the note once, then approves each
 * item on its own and collects failures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Data;
using System.Text.RegularExpressions;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Signatures;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Builds what a signer needs: document name, version and revision, page count, whether
        /// this signatory can sign, and every signature placement in the session, with this
        /// signatory's own placements pre-filled.
        /// </summary>
        [HttpGet, Route("signature/{signatoryId}/signing-details")]
        public IHttpActionResult GetSigningDetails(string signatoryId)
        {
            // The outer try sends review-required exceptions back as 409 Conflict and submission
            // exceptions with their own code and status. Anything else is logged and answered with
            // a generic message.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // A malformed id is rejected before any database lookup.
                if (!Guid.TryParse(signatoryId, out var sigId))
                {
                    return Error("INVALID_ID", "Invalid signatory ID format");
                }

                var signatory = new SignatureSessionSignatory();
                if (!signatory.LoadByPrimaryKey(sigId))
                {
                    return Error("NOT_FOUND", "Signature item not found");
                }
                // If the session is null, the null-conditional chain yields a null document, which
                // lands in the forbidden branch instead of throwing. A document without an Id or
                // DocTypeId is refused the same way.
                SignatureSession session = signatory.UpToSignatureSessionBySignatureSessionId;
                Document document = session?.LoadCurrentDocumentForSigning();
                if (document?.Id == null || document.DocTypeId == null
                    || !DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id.Value, document.DocTypeId.Value))
                {
                    return ForbiddenError("You are not authorized to view this signature item");
                }
                // The access-policy check and the ownership check return the same message, so the
                // response does not show which one failed.
                if (!UserOwnsSignatory(user, signatory))
                    return ForbiddenError("You are not authorized to view this signature item");

                // Ensure the signatory record is marked as pending
                RegularSignatureSubmissionService.EnsurePending(signatory, session);

                // canSign starts true, and only the branch below clears it.
                bool canSign = true;
                string cannotSignReason = null;

                var signatorySignatures = new SignatureSessionSignatorySignatureCollection();
                // The reason is set only when the load returns false and canSee is true. If canSee
                // is false, canSign stays true and no reason is given.
                if (!signatorySignatures.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(sigId, out bool canSee))
                {
                    if (canSee)
                    {
                        canSign = false;
                        cannotSignReason = "You are not the current signatory for this document";
                    }
                }

                // The name falls back to "Unknown Document" when the current major version has no
                // file record.
                string documentName = document.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "Unknown Document";

                Guid? documentVersionId = document.CurrentVersionMajor.Id;
                // The revision is read from the current major version's path. When the version has
                // an id, the id and revision are validated against the session, and the same pair
                // is then passed to page generation.
                string contentRevision = SignatureSourceContent.GetRevision(document.CurrentVersionMajor.GetDocPath());
                if (documentVersionId.HasValue)
                {
                    // session is non-null here, because document was obtained through it.
                    SignatureSession.ValidateRegularSigningSource(session.Id.Value, documentVersionId.Value, contentRevision);
                }

                string[] pageFiles;
                // Submission exceptions are rethrown so the outer handler can map them to their
                // own code and status. Any other page-generation failure is logged and reported as
                // IMAGE_GENERATION_FAILED.
                try
                {
                    pageFiles = SignatureHelper.GetRegularSessionPageFiles(session, documentVersionId, contentRevision);
                }
                catch (RegularSignatureSubmissionException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    return Error("IMAGE_GENERATION_FAILED", "Unable to generate document page images for signing");
                }

                // Loads the signatures of every signatory in the session. The code below filters
                // them for this signatory and also returns all of them to the client.
                var multiSignatories = new SignatureSessionSignatorySignatureCollection();
                multiSignatories.LoadForSignatureSession(session.Id.Value);

                // One server-local instant feeds the per-signature date previews, ServerDate and
                // DatePreviews, so all three agree.
                var signingDate = DateTime.Now;
                // The dictionary holds the same objects as multiSignatories, so values set here
                // appear in the client DTOs built below. A null Id or a duplicate Id throws, and
                // the generic handler catches it.
                var existingSignatures = multiSignatories
                    .Where(signature => signature.SignatureSessionSignatoryId == sigId)
                    .ToDictionary(signature => signature.Id.Value);
                foreach (var signature in existingSignatures.Values)
                {
                    // Type 3 entries always get their value from TryGetDatePreview, even when
                    // canSign is false, because canSign is passed in. One failed preview aborts
                    // the whole response. Other types are filled from the user only when canSign
                    // is true.
                    if (signature.SignatureType == 3)
                    {
                        if (!SignatureSubmissionPolicy.TryGetDatePreview(canSign, signingDate,
                            signature.DateFormat, signature.Value, out var serverDate))
                            return Error("INVALID_SIGNATURE", "A signature has an invalid date format. Ask the sender to review its locations.");
                        signature.Value = serverDate;
                    }
                    else if (canSign)
                        signature.SetSignatureValue(user);
                }
                if (canSign)
                {
                    // This second pass runs after the first, so parents already hold their values.
                    // A type 2 entry copies its parent's value only when the parent belongs to
                    // this signatory and has type 0 or 1. For example, a type 0 parent filled with
                    // the user's value is copied into its dependent. A parent belonging to another
                    // signatory leaves the dependent unchanged.
                    foreach (var dependentSignature in existingSignatures.Values.Where(signature =>
                        signature.SignatureType == 2 && signature.DependsOnSignatureId.HasValue))
                    {
                        if (existingSignatures.TryGetValue(dependentSignature.DependsOnSignatureId.Value, out var parentSignature) &&
                            parentSignature.SignatureType >= 0 && parentSignature.SignatureType <= 1)
                            dependentSignature.Value = parentSignature.Value;
                    }
                }

                // Every signature in the session is sent, including other signatories' entries,
                // and IsForThisUser marks this signatory's own. DateFormat is copied from the
                // entity, not from the built client data.
                var clientSignatures = new List<SigningSignatureDto>();
                foreach (SignatureSessionSignatorySignature sig in multiSignatories)
                {
                    bool isForThisUser = sig.SignatureSessionSignatoryId == sigId;
                    var clientSignature = SignaturesPresenter.BuildClientSignatureDataForSignature(sig, false);
                    clientSignatures.Add(new SigningSignatureDto
                    {
                        Id = clientSignature.id,
                        PageIndex = clientSignature.pageIndex,
                        FontFamily = clientSignature.fontFamily,
                        FontSize = clientSignature.fontSize,
                        Text = clientSignature.text,
                        LocationX = clientSignature.locationX,
                        LocationY = clientSignature.locationY,
                        LocationIsLocked = clientSignature.locationIsLocked,
                        SignatureType = clientSignature.signatureType,
                        DateFormat = sig.DateFormat,
                        Name = clientSignature.name,
                        DependsOnSignatureId = clientSignature.dependsOnSignatureId,
                        IsForThisUser = isForThisUser
                    });
                }

                // PageCount is the number of generated page files. ServerDate uses the invariant
                // culture in yyyy-MM-dd form, so the format does not depend on server locale.
                SigningDetailsDto signingDetailsDto = new SigningDetailsDto
                {
                    SignatoryId = sigId.ToString(),
                    DocumentName = documentName ?? "Unknown Document",
                    DocumentId = document.Id.Value.ToString(),
                    DocumentVersionId = documentVersionId?.ToString(),
                    ContentRevision = contentRevision,
                    PageCount = pageFiles.Length,
                    CanSign = canSign,
                    CannotSignReason = cannotSignReason,
                    MinimumRequired = session.MinimumRequiredSignaturesPerSignatory,
                    ServerDate = signingDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    DatePreviews = SignatureSubmissionPolicy.GetDatePreviews(signingDate),
                    Signatures = clientSignatures.ToArray()
                };

                return Success(signingDetailsDto);
            }
            catch (SignaturePublicationReviewRequiredException ex)
            {
                // A signature that needs review before publication is reported as a conflict with
                // the exception's own message.
                return Error("SIGNATURE_REVIEW_REQUIRED", ex.Message, HttpStatusCode.Conflict);
            }
            catch (RegularSignatureSubmissionException ex)
            {
                return Error(ex.Code, ex.Message, ex.Status);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The message shown to the client comes from a shared lookup, not from the
                // exception text.
                return Error("SIGNING_DETAILS_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("SIGNING_DETAILS_ERROR"));
            }
        }

        /// <summary>
        /// Returns one signing page as a PNG. Failures are bare status codes with no body, and the
        /// access gate is the same as for the details endpoint.
        /// </summary>
        [HttpGet, Route("signature/{signatoryId}/page/{pageIndex:int}")]
        public HttpResponseMessage GetSigningPageImage(string signatoryId, int pageIndex,
            string documentVersionId = null, string contentRevision = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return new HttpResponseMessage(HttpStatusCode.Unauthorized);

                if (!Guid.TryParse(signatoryId, out Guid sigId))
                {
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);
                }

                var signatory = new SignatureSessionSignatory();
                if (!signatory.LoadByPrimaryKey(sigId))
                {
                    return new HttpResponseMessage(HttpStatusCode.NotFound);
                }
                SignatureSession session = signatory.UpToSignatureSessionBySignatureSessionId;
                Document document = session?.LoadCurrentDocumentForSigning();
                if (document?.Id == null || document.DocTypeId == null
                    || !DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id.Value, document.DocTypeId.Value))
                {
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);
                }
                if (!UserOwnsSignatory(user, signatory))
                    return new HttpResponseMessage(HttpStatusCode.Forbidden);
                // Marking the signatory pending happens here too, so fetching a page has this
                // effect even without a prior details call.
                RegularSignatureSubmissionService.EnsurePending(signatory, session);

                // A missing or unparseable documentVersionId becomes null instead of an error.
                // contentRevision is passed through as given.
                Guid? requestedDocumentVersionId = Guid.TryParse(documentVersionId, out Guid parsedDocumentVersionId)
                    ? parsedDocumentVersionId
                    : (Guid?)null;
                string[] pageFiles = SignatureHelper.GetRegularSessionPageFiles(
                    session, requestedDocumentVersionId, contentRevision);

                // pageIndex must lie in 0 to count minus 1. For example, with 3 page files, index
                // 2 is served and index 3 returns 404.
                if (pageIndex < 0 || pageIndex >= pageFiles.Length)
                {
                    return new HttpResponseMessage(HttpStatusCode.NotFound);
                }

                // The whole file is read into memory, and the content type is always image/png.
                byte[] imageBytes = File.ReadAllBytes(pageFiles[pageIndex]);

                HttpResponseMessage responseMessage = new HttpResponseMessage(HttpStatusCode.OK);
                responseMessage.Content = new ByteArrayContent(imageBytes);
                responseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                // Private plus NoStore tells browsers and shared caches not to keep signing page
                // images.
                responseMessage.Headers.CacheControl = new CacheControlHeaderValue
                {
                    Private = true,
                    NoStore = true
                };

                return responseMessage;
            }
            catch (RegularSignatureSubmissionException ex)
            {
                // Submission exceptions map to their own HTTP status with no body. Anything else
                // is logged and returned as a 500.
                return new HttpResponseMessage(ex.Status);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Saves non-line-item capture field values for a post-scan document after safety and field
        /// validation.
        /// </summary>
        [HttpPost, Route("coding/{itemId}/submit")]
        public IHttpActionResult SubmitCoding(string itemId, [FromBody] SubmitCodingRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(itemId, out Guid postScanId))
                {
                    return Error("INVALID_ID", "Invalid document ID format");
                }

                var postscanDoc = new PostScanDocument();
                // A failed load and a failed permission check give the same forbidden response.
                // UserCanDeleteCodingItem acts as the gate, with a null third argument.
                if (!postscanDoc.LoadByPrimaryKey(postScanId) || !UserCanDeleteCodingItem(user, postscanDoc, null))
                {
                    return ForbiddenError("You are not authorized to act on this coding queue item");
                }

                // Any field selections reject the whole request before anything is written.
                if (request?.FieldSelections?.Count > 0)
                {
                    return Error("UNSUPPORTED_SELECTION_ACTION",
                        "Use the coding update or commit action to save multiple selections. No changes were saved.");
                }

                // When FieldValues is null, nothing is written but success is still returned.
                if (request?.FieldValues != null)
                {
                    // Values are converted to strings for the check, and a non-null result from
                    // RejectUnsafeFieldValues becomes the response as is.
                    var unsafeValueResult = RejectUnsafeFieldValues(request.FieldValues.Values.Select(v => v?.ToString()));
                    if (unsafeValueResult != null)
                    {
                        return unsafeValueResult;
                    }

                    // Existing values are captured before any write. They are used both for
                    // validation and, after saving, for finding which values changed.
                    Dictionary<Guid, string> existingValues = postscanDoc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                    var docTypeFields = new DocTypeFieldCollection();
                    // A null DocTypeId throws here and ends in the generic CODING_ERROR response.
                    docTypeFields.LoadCaptureFieldsInOrder(postscanDoc.DocTypeId.Value);
                    var validationErrors = CodingFieldValidator.ValidateFieldValues(
                        request.FieldValues, existingValues, docTypeFields, null, request.AcknowledgeDuplicateValues, null);

                    // Validation errors return 400 with the full error list, and nothing is
                    // written.
                    if (validationErrors.Count > 0)
                    {
                        return Content(HttpStatusCode.BadRequest, new
                        {
                            code = "FIELD_VALIDATION_ERROR",
                            message = "One or more field values failed validation",
                            errors = validationErrors
                        });
                    }

                    // submittedLegacyValues records exactly what was written. Keys that do not
                    // parse as a Guid are skipped silently, and a null value is stored as an empty
                    // string.
                    var submittedLegacyValues = new Dictionary<Guid, string>();
                    using (var transactionScope = new DatabaseTransactionScope())
                    {
                        foreach (var kvp in request.FieldValues)
                        {
                            if (Guid.TryParse(kvp.Key, out Guid docTypeFieldId))
                            {
                                string fieldValue = kvp.Value?.ToString() ?? "";
                                submittedLegacyValues[docTypeFieldId] = fieldValue;
                                postscanDoc.SetFieldData(docTypeFieldId, fieldValue);
                            }
                        }
                        // The document is saved before changes are computed. Complete is reached
                        // only if the save and the choice update did not throw.
                        postscanDoc.Save();

                        var legacyChanges = FieldSelectionApi.ChangedLegacyValues(
                            docTypeFields, submittedLegacyValues, existingValues);
                        // Only the fields whose submitted value differs from the existing one are
                        // passed, together with the effective values built from both.
                        docTypeFields.UpdateFieldChoicesForSubmittedValues(legacyChanges, BuildEffectiveFieldValues(existingValues, legacyChanges));
                        transactionScope.Complete();
                    }
                }

                return Success(new { message = "Coding submitted successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CODING_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("CODING_ERROR"));
            }
        }

        /// <summary>
        /// Approves many approval steps for the current user in one request. Each item succeeds or
        /// fails on its own, and the request as a whole still returns success.
        /// </summary>
        [HttpPost, Route("approval/bulk/approve")]
        public IHttpActionResult BulkApprove([FromBody] BulkActionRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // A null or empty id list is rejected before any settings or PIN work.
                if (request?.ItemIds == null || request.ItemIds.Length == 0)
                {
                    return Error("NO_ITEMS", "No items specified");
                }

                // Check if PIN is required globally
                var approvalSettings = new XmlKeyedSection.ApprovalProcessSettings();

                // Validate PIN if required
                if (approvalSettings.RequirePINForApproval && approvalSettings.PINLength > 0)
                {
                    // The PIN is checked only when the settings require it and PINLength is
                    // positive. One check covers every item.
                    if (string.IsNullOrEmpty(request?.Pin))
                    {
                        return Error("PIN_REQUIRED", "PIN is required for bulk approval");
                    }

                    // The submitted PIN is hashed and compared with the hash stored on the user,
                    // so the plain PIN is never compared directly.
                    string storedPinHash = SHA1.GetHash(request.Pin);
                    if (user.Pin != storedPinHash)
                    {
                        return Error("PIN_INVALID", "Incorrect PIN");
                    }

                    // One security log entry is written per request, with the item count, not one
                    // per item.
                    LogHelper.Log("PIN Bulk Approval made by " + user.UserName +
                        " for " + request.ItemIds.Length + " items", System.Diagnostics.TraceEventType.Information, "Security");
                }

                // Get the comment and validate
                string note = request?.Comments ?? "";
                // The pattern allows any character except control characters, with CR and LF as
                // exceptions, up to 250 characters. An empty note passes, while a tab or a
                // 251-character note fails.
                Regex printableRegex = new Regex(@"^[\P{Cc}\n\r]{0,250}$");
                if (!printableRegex.Match(note).Success)
                {
                    return Error("NOTE_INVALID", "Note must contain only printable characters and be 250 characters or less");
                }

                // failedIds gets every failed id. failures holds detailed entries only for
                // signature-operation exceptions and for items not attempted, while plain skips
                // carry no reason.
                int successCount = 0;
                var failedIds = new List<string>();
                var failures = new List<ApprovalActionFailure>();
                // Once a signature operation reports an unknown outcome, no later item is
                // attempted.
                bool approvalOutcomeUnknown = false;

                foreach (string itemId in request.ItemIds)
                {
                    // Items after an unconfirmed approval are recorded as APPROVAL_NOT_ATTEMPTED
                    // and skipped.
                    if (approvalOutcomeUnknown)
                    {
                        failedIds.Add(itemId);
                        failures.Add(new ApprovalActionFailure
                        {
                            ItemId = itemId,
                            Code = "APPROVAL_NOT_ATTEMPTED",
                            Message = "Not attempted because an earlier approval could not be confirmed. Refresh the queue before taking further action."
                        });
                        continue;
                    }
                    try
                    {
                        // Each pre-check below adds the id to failedIds and moves on without a
                        // message.
                        if (!Guid.TryParse(itemId, out Guid apsId))
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        var approvalProcessStep = new ApprovalProcessStep();
                        if (!approvalProcessStep.LoadByPrimaryKey(apsId))
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // Verify this is still the current (pending) step
                        var currentStep = new ApprovalProcessStep();
                        // The item is skipped unless it is the current step of its process for
                        // that document.
                        currentStep.LoadCurrentStepInProcess(
                            approvalProcessStep.ApprovalProcessId.Value,
                            approvalProcessStep.DocumentId.Value);

                        if (currentStep.Id != approvalProcessStep.Id)
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // Verify user can act on this
                        if (!UserCanActOnApprovalStep(user, approvalProcessStep))
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // Check if user has already voted
                        if (approvalProcessStep.HasUserAlreadyVoted(user.Id.Value))
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // Check if the next member is a forwarder-only group
                        var nextMember = new ApprovalProcessMember();
                        // The next member is found from the current member's position. The item is
                        // skipped when that next member is a group with Review routing.
                        if (nextMember.LoadNextMember(
                            approvalProcessStep.ApprovalProcessId.Value,
                            approvalProcessStep.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value) &&
                            nextMember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                            nextMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // Check if note is required but empty
                        if (approvalProcessStep.UpToApprovalProcessByApprovalProcessId.RequireNote.Value && string.IsNullOrEmpty(note))
                        {
                            failedIds.Add(itemId);
                            continue;
                        }

                        // successCount grows only when Approve returns without throwing.
                        approvalProcessStep.Approve(note, null, user, false,
                            BusinessObjects.Licensing.ContentCentralEdition.None, false, approvalSettings);
                        successCount++;
                    }
                    catch (ApprovalSignatureOperationException ex)
                    {
                        failedIds.Add(itemId);
                        failures.Add(new ApprovalActionFailure
                        {
                            ItemId = itemId,
                            Code = ex.Code,
                            Message = ex.Message,
                            OutcomeUnknown = ex.OutcomeUnknown,
                            OperationId = ex.OperationId
                        });
                        // The failure carries the exception's code, message and operation id, and
                        // its OutcomeUnknown flag stops all further attempts.
                        approvalOutcomeUnknown = ex.OutcomeUnknown;
                    }
                    catch
                    {
                        // Any other exception records the id without logging or a reason.
                        failedIds.Add(itemId);
                    }
                }

                // For example, with five ids where the second does not parse and the fourth
                // reports an unknown outcome, the result is SuccessCount 2, FailedCount 3 and two
                // detailed failures, for items four and five.
                var result = new BulkActionResult
                {
                    SuccessCount = successCount,
                    FailedCount = failedIds.Count,
                    FailedIds = failedIds.ToArray(),
                    Message = string.Format("Approved {0} of {1} items", successCount, request.ItemIds.Length),
                    ApprovalFailures = failures.ToArray()
                };
                return Success(result);
            }
            catch (Exception ex)
            {
                // Only failures outside the per-item loop reach this handler, such as reading
                // settings or the PIN check.
                LogException(ex);
                return Error("BULK_APPROVE_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("BULK_APPROVE_ERROR"));
            }
        }
    }
}
