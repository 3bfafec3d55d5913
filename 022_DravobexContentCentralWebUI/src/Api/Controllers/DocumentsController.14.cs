/*
 * Handles the Q-card packet endpoints: listing the packet templates a user may add to, returning
 * or resetting a template's capture fields, and creating a packet of Q-cards. Creation checks the
 * user and template, then maps submitted field ids through the template's primary document type
 * into global field ids. Line-item rows and field selections are folded into that same global-id
 * space. A write-free preflight checks permissions and builds each member's local-id values. One
 * transaction then saves a Q-card per member, and the barcodes are returned with a packet PDF URL.
 * MergeLineItemsIntoFields is only called from creation, and both field endpoints share
 * GetPacketTemplateFieldsCore.
 */
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Collections.Generic;
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document management operations
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Converts line item rows (from the JS grid) into the encoded multi-value XML strings
        /// and merges them into fieldValues.
        /// </summary>
        private void MergeLineItemsIntoFields(List<Dictionary<string, string>> lineItemRows, Guid docTypeId, bool resolveToGlobalFields, Dictionary<Guid, string> fieldValues)
        {
            // Null or empty input leaves fieldValues untouched.
            if (lineItemRows == null || lineItemRows.Count == 0)
            {
                return;
            }

            var fieldMap = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
            // Columns are gathered from every row because a row may omit a column, so each column
            // seen anywhere gets its own LineItemsFieldValues.
            var allKeys = lineItemRows
                .SelectMany(r => r.Keys)
                .Distinct()
                .ToList();

            foreach (var key in allKeys)
            {
                Guid lineItemsFieldId;
                // Keys that are not GUIDs are skipped here rather than rejected; in the create
                // path every key is already a local field id string.
                if (!Guid.TryParse(key, out lineItemsFieldId))
                {
                    continue;
                }

                var lineItems = new DocumentPropertiesCommon.LineItemsFieldValues();
                // The row index is both the position and the key string. For rows [{A:"1"},
                // {A:"2", B:"x"}], column A gets (0,"0","1") and (1,"1","2"), while B gets only
                // (1,"1","x"), leaving row 0 empty for B.
                for (int i = 0; i < lineItemRows.Count; i++)
                {
                    string value;
                    if (lineItemRows[i].TryGetValue(key, out value))
                    {
                        lineItems.SetValue(i, i.ToString(), value ?? "");
                    }
                }
                fieldMap[lineItemsFieldId] = lineItems;
            }

            // This is reached when no column key parsed as a GUID, so nothing is converted.
            if (fieldMap.Count == 0)
            {
                return;
            }

            // Each converted entry overwrites any value already stored under the same key. The
            // resolveToGlobalFields flag decides which id space the returned keys use.
            var convertedFields = DocumentPropertiesCommon.ConvertLineItemFieldsToXml(docTypeId, fieldMap, resolveToGlobalFields);
            foreach (var converted in convertedFields)
            {
                fieldValues[converted.Key] = converted.Value;
            }
        }

        /// <summary>Creates a packet of Q-cards from a fully submitted capture form.</summary>
        [HttpPost]
        [Route("qcard/create-packet")]
        public IHttpActionResult CreateQCardPacket([FromBody] CreateQCardPacketRequest request)
        {
            // The two field-selection exception types map to their own responses, and every other
            // exception is logged and returned as a generic error.
            try
            {
                // Authentication is checked before the request body is validated.
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError();
                }

                if (request == null)
                {
                    return Error("INVALID_REQUEST", "Request body is required");
                }
                if (string.IsNullOrEmpty(request.PacketTemplateId))
                {
                    return Error("INVALID_REQUEST", "Packet template ID is required");
                }
                Guid packetTemplateId;
                if (!Guid.TryParse(request.PacketTemplateId, out packetTemplateId))
                {
                    return Error("INVALID_REQUEST", "Invalid packet template ID");
                }

                var packetTemplate = new PacketTemplate();
                if (!packetTemplate.LoadByPrimaryKey(packetTemplateId))
                {
                    return Error("NOT_FOUND", "Packet template not found");
                }

                // These keys are the ids the client sent, later looked up as global field ids;
                // null values are stored as empty strings.
                var submittedStandard = new Dictionary<Guid, string>();
                if (request.Fields != null)
                {
                    foreach (var f in request.Fields)
                    {
                        Guid fieldId;
                        // One unparseable key rejects the whole request.
                        if (!Guid.TryParse(f.Key, out fieldId))
                        {
                            return Error("INVALID_FIELD_ID", "A field does not belong to the packet template");
                        }
                        submittedStandard[fieldId] = f.Value ?? "";
                    }
                }

                // A non-null result is a ready-made error response; null means every value passed.
                var unsafeScalarValues = RejectUnsafeFieldValues(submittedStandard.Values);
                if (unsafeScalarValues != null)
                {
                    return unsafeScalarValues;
                }
                DocTypeFieldCollection dtf = new DocTypeFieldCollection();

                // The primary document type's capture fields decide which submitted ids are
                // accepted.
                if (!packetTemplate.PrimaryDocTypeId.HasValue)
                {
                    return Error("INVALID_REQUEST", "Packet template has no primary document type");
                }
                dtf.LoadCaptureFieldsInOrder(packetTemplate.PrimaryDocTypeId.Value);
                // Maps a global field id to the primary type's local field id, covering
                // non-line-item fields only.
                var validFieldIdByGlobalFieldId = dtf.BuildSubmittedNonLineItemFieldIdMap();
                var fieldValues = new Dictionary<Guid, string>();
                foreach (var submitted in submittedStandard)
                {
                    Guid localFieldId;
                    // Unknown ids fail the request instead of being dropped.
                    if (!validFieldIdByGlobalFieldId.TryGetValue(submitted.Key, out localFieldId))
                    {
                        return Error("INVALID_FIELD_ID", "A field does not belong to the packet template");
                    }
                    var field = dtf.Cast<DocTypeField>().FirstOrDefault(
                        candidate => candidate.Id == localFieldId);
                    if (field == null || !field.GlobalDocTypeFieldId.HasValue)
                    {
                        return Error("INVALID_FIELD_ID", "A field is not shared by the packet template");
                    }
                    // Keying by the global id lets each packet member later find its own local
                    // field for the same value.
                    fieldValues[field.GlobalDocTypeFieldId.Value] = submitted.Value;
                }

                if (request.LineItems != null && request.LineItems.Count > 0)
                {
                    // Line-item cell values are screened separately because they are not part of
                    // submittedStandard.
                    var unsafeLineItemValues = RejectUnsafeFieldValues(
                        request.LineItems.SelectMany(r => r.Values));
                    if (unsafeLineItemValues != null)
                    {
                        return unsafeLineItemValues;
                    }
                    // This map covers line-item fields only, so a line-item id sent as a scalar
                    // field, or the reverse, fails.
                    var validLineItemFieldIdByGlobalFieldId =
                        dtf.BuildSubmittedLineItemFieldIdMap();
                    var submittedLineItemRows = new List<Dictionary<string, string>>();
                    foreach (var row in request.LineItems)
                    {
                        var convertedRow = new Dictionary<string, string>();
                        foreach (var cell in row)
                        {
                            Guid globalFieldId, localFieldId;
                            if (!Guid.TryParse(cell.Key, out globalFieldId) ||
                                !validLineItemFieldIdByGlobalFieldId.TryGetValue(
                                    globalFieldId, out localFieldId))
                            {
                                return Error(
                                    "INVALID_FIELD_ID",
                                    "A line-item field does not belong to the packet template");
                            }
                            // Cells are rekeyed from global id to the primary type's local id
                            // string, the GUID-string form that MergeLineItemsIntoFields parses.
                            convertedRow[localFieldId.ToString()] = cell.Value ?? string.Empty;
                        }
                        submittedLineItemRows.Add(convertedRow);
                    }
                    // Passing true asks the conversion to resolve keys to global field ids, so the
                    // merged XML values share the key space of fieldValues.
                    MergeLineItemsIntoFields(
                        submittedLineItemRows, packetTemplate.PrimaryDocTypeId.Value,
                        true, fieldValues);
                }

                // Resolve field-selection lists by GLOBAL field id.
                var qFieldSelections
                    = new Dictionary<Guid, FieldSelectionMutationRequest>();
                var validNonLineItemFieldIdByGlobalFieldId =
                    dtf.BuildSubmittedNonLineItemFieldIdMap();
                // A null FieldSelections is treated as no selections.
                foreach (var selection in request.FieldSelections
                    ?? new Dictionary<string, FieldSelectionMutationRequest>())
                {
                    Guid submittedGlobalId;
                    Guid localId;
                    if (!Guid.TryParse(selection.Key, out submittedGlobalId) ||
                        !validNonLineItemFieldIdByGlobalFieldId.TryGetValue(
                            submittedGlobalId, out localId))
                    {
                        return Error(
                            "INVALID_FIELD_ID",
                            "A selection field does not belong to the packet template");
                    }
                    var field = dtf.Cast<DocTypeField>().First(
                        selectionField => selectionField.Id == localId);
                    // Two submitted keys that resolve to the same global field are rejected rather
                    // than one silently replacing the other.
                    if (!field.GlobalDocTypeFieldId.HasValue ||
                        qFieldSelections.ContainsKey(field.GlobalDocTypeFieldId.Value))
                    {
                        return Error(
                            "INVALID_FIELD_ID",
                            "A selection field is not shared by the packet template");
                    }
                    // A null selection value yields a request whose properties are all null.
                    qFieldSelections[field.GlobalDocTypeFieldId.Value]
                        = new FieldSelectionMutationRequest
                        {
                            Operation = selection.Value?.Operation,
                            ExpectedRevision = selection.Value?.ExpectedRevision,
                            Items = selection.Value?.Items,
                            BaselineValue = selection.Value?.BaselineValue
                        };
                }

                var performLookupAtCapture = !request.PerformLookupAtCapture;

                // Create a Q-Card for each doc type in the packet template
                List<string> barcodes = new List<String>();
                const CaptureSourceType qCaptureSource = CaptureSourceType.QCard;

                var packetTemplateDocTypes = new PacketTemplateDocTypeCollection();
                packetTemplateDocTypes.LoadByPacketTemplate(packetTemplateId);
                // Members are ordered by ItemOrder, with null treated as 0, and this order decides
                // the barcode order and the idN positions in the PDF URL.
                var qPacketDocuments = packetTemplateDocTypes.Cast<PacketTemplateDocType>()
                    .OrderBy(member => member.ItemOrder ?? 0).ToList();

                // ---- Phase A: preflight, no writes ----
                // Every document type is checked for AllowDocAdd before any
                // row is created, so a denied member leaves nothing committed.
                foreach (var qPacketDocument in qPacketDocuments)
                {
                    // A member without a document type fails before any record is written.
                    if (!qPacketDocument.DocTypeId.HasValue)
                    {
                        return Error("INVALID_REQUEST", "Packet template contains an invalid document type");
                    }
                    DocTypePermission qPerms =
                        DocTypePermission.GetUnifiedPermissions(
                            qPacketDocument.DocTypeId.Value,
                            currentUser.Id.Value, null, null,
                            null, null);
                    // Comparing with true treats a null permission as denied.
                    if (qPerms.AllowDocAdd != true)
                    {
                        return Error("PERMISSION_DENIED",
                            "You do not have permission to create documents of this type");
                    }
                }

                // Build and validate every member's value set without writing.
                // Members unify by GLOBAL field id; any member missing a
                // submitted field fails.
                var candidates =
                    new List<Tuple<PacketTemplateDocType,
                        Dictionary<Guid, string>, DocTypeFieldCollection,
                        FieldSelectionWritePlan>>();
                // The second preflight pass converts the shared global-id values into each
                // member's local field ids and validates them, still without writing.
                foreach (var qPacketDocument in qPacketDocuments)
                {
                    var memberFieldValues = new Dictionary<Guid, string>();
                    foreach (var submitted in fieldValues)
                    {
                        var field = new DocTypeField();
                        // If a member has no field linked to this global id, the whole packet
                        // fails.
                        if (!field.LoadByGlobalField(qPacketDocument.DocTypeId.Value,
                                submitted.Key))
                        {
                            return Error("INVALID_FIELD_ID",
                                "A field is not shared by every packet document type");
                        }
                        memberFieldValues[field.Id.Value] = submitted.Value;
                    }
                    var dtfCandidate = new DocTypeFieldCollection();
                    // Each member loads its own capture fields, because selections and validation
                    // work on that member's local fields.
                    dtfCandidate.LoadCaptureFieldsInOrder(
                        qPacketDocument.DocTypeId.Value);
                    var memberSelections
                        = new Dictionary<string, FieldSelectionMutationRequest>();
                    foreach (var mutation in qFieldSelections)
                    {
                        // Selections are matched to the member's field by GlobalDocTypeFieldId,
                        // the key used when qFieldSelections was built.
                        var field = dtfCandidate.Cast<DocTypeField>().FirstOrDefault(
                            memberField => memberField.GlobalDocTypeFieldId == mutation.Key);
                        if (field == null || !field.Id.HasValue)
                        {
                            return Error(
                                "INVALID_FIELD_ID",
                                "A selection field is not shared by every packet document type");
                        }
                        memberSelections[field.Id.Value.ToString()] = mutation.Value;
                    }
                    // Prepare builds a selection write plan for this member; nothing is persisted
                    // until Phase B attaches and saves it.
                    var candidateSelectionPlan = FieldSelectionApi.Prepare(
                        dtfCandidate, memberFieldValues, memberSelections,
                        null, memberFieldValues, true);
                    // Entry-list validation runs on the values the plan says still need checking,
                    // and its first failure is returned as is.
                    var candidateEntryValidationFailure = ValidateEntryListFieldValues(
                        dtfCandidate,
                        candidateSelectionPlan.LegacyValuesToValidate(memberFieldValues),
                        memberFieldValues);
                    if (candidateEntryValidationFailure != null)
                    {
                        return candidateEntryValidationFailure;
                    }
                    // Everything Phase B needs is carried in the tuple, so no member is reloaded
                    // inside the transaction.
                    candidates.Add(new Tuple<PacketTemplateDocType,
                        Dictionary<Guid, string>, DocTypeFieldCollection,
                        FieldSelectionWritePlan>(qPacketDocument, memberFieldValues,
                        dtfCandidate, candidateSelectionPlan));
                }

                // ---- Phase B: all-or-nothing persistence ----
                // One transaction spans every member's Q-Card, so any failure
                // rolls back all packet records.
                using (var packetTransaction = new DatabaseTransactionScope())
                {
                    // Candidates keep member order, so barcodes line up with the sorted members.
                    foreach (var candidate in candidates)
                    {
                        var qPacketDocType = candidate.Item1;
                        // This member's LOCAL-id field values.
                        var memberLocalValues = candidate.Item2;
                        var memberDtf = candidate.Item3;
                        var fieldSelectionPlan = candidate.Item4;
                        var qCard = new QCard();
                        // Each Q-card is created from the member's local-id values, with empty
                        // mapping dictionaries and the QCard capture source.
                        qCard.SetCreatePreCaptureAtomic(null, currentUser.Id.Value,
                            qPacketDocType.DocTypeId.Value, memberLocalValues,
                            new Dictionary<Guid, Guid>(),
                            new Dictionary<Guid, Guid>(),
                            0,
                            performLookupAtCapture, false,
                            qCaptureSource, null,
                            null,
                            false);
                        // The plan is attached before Save, and UpdateChoices runs only after the
                        // card is saved.
                        fieldSelectionPlan.AttachTo(qCard);
                        qCard.Save();
                        fieldSelectionPlan.UpdateChoices(
                            memberDtf, memberLocalValues, memberLocalValues);
                        barcodes.Add(qCard.Barcode);
                    }
                    // Complete is reached only after every member's card has been saved, so an
                    // exception in any iteration skips it.
                    packetTransaction.Complete();
                }

                // Build the packet PDF URL
                 string handler2 = VirtualPathUtility.ToAbsolute("~/Action/ViewQCardHandler.ashx");
                 // The handler path is converted from app-relative to absolute before the query
                 // string is added.
                 string url2 = handler2 + "?packet=1";
                 for (int i = 0; i < barcodes.Count; i++)
                 {
                     // Each barcode gets an indexed parameter; barcodes ["A","B"] give
                     // "?packet=1&id0=A&id1=B".
                     url2 += string.Format("&id{0}={1}", i, barcodes[i]);
                 }
                 if (request.IncludeEndOfDocumentCard)
                 {
                     // The eod flag is appended only when the end-of-document card was requested.
                     url2 += "&eod=1";
                 }

                return Success(new CreateQCardPacketResponse
                {
                    Barcodes = barcodes.ToArray(),
                    PdfUrl = url2
                });
                
            }
            catch (FieldSelectionApiException ex)
            {
                // The exception carries its own status code and response body, which are returned
                // unchanged.
                return Content(ex.StatusCode, ex.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // Concurrent changes to a selection surface as HTTP 409 so the client can reload
                // and retry.
                return Error(
                    "FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    System.Net.HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only the generic message for this code; details go to the
                // log.
                return Error("QCARD_PACKET_CREATE_ERROR", ErrorCodes.GenericMessageFor("QCARD_PACKET_CREATE_ERROR"));
            }
        }

        /// <summary>
        /// Gets all packet templates for Q-Card creation
        /// </summary>
        [HttpGet]
        [Route("qcard/packet-templates")]
        public IHttpActionResult GetPacketTemplates()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                var packetTemplates = new List<PacketTemplateDto>();
                var packetTemplateCollection = new PacketTemplateCollection();
                // The collection is already filtered to enabled templates on which the user has
                // AllowDocAdd, with no document-type filter.
                packetTemplateCollection.LoadEnabledByUserAndPermissionAndOptionalDocType(
                    user.Id.Value, "AllowDocAdd", null);
                foreach (PacketTemplate packetTemplate in packetTemplateCollection)
                {
                    var packetMembers = packetTemplate
                        .PacketTemplateDocTypeCollectionByPacketTemplateId
                        .Cast<PacketTemplateDocType>().ToList();
                    // A template is also hidden if it has no members, or if any member lacks a
                    // document type or fails CanAddToDocType for this user.
                    if (packetMembers.Count == 0
                        || packetMembers.Any(
                            member => !member.DocTypeId.HasValue
                                || !CanAddToDocType(
                                    user, member.DocTypeId.Value)))
                    {
                        continue;
                    }
                    packetTemplates.Add(new PacketTemplateDto
                    {
                        Id = packetTemplate.Id.Value.ToString(),
                        Name = packetTemplate.Name
                    });
                }

                // Templates are returned sorted by name.
                return Success(packetTemplates.OrderBy(t => t.Name).ToList());
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_TEMPLATES_ERROR", "Failed to load packet templates");
            }
        }

        /// <summary>
        /// Gets capture fields for a packet template (using its primary DocType)
        /// </summary>
        [HttpGet]
        [Route("qcard/packet-templates/{packetTemplateId}/fields")]
        public IHttpActionResult GetPacketTemplateFields(string packetTemplateId)
        {
            // The GET and the reset POST differ only in the flag passed to
            // GetPacketTemplateFieldsCore: false here, true for reset.
            return GetPacketTemplateFieldsCore(packetTemplateId, false);
        }

        /// <summary>
        /// Re-hydrates the packet-template capture form.
        /// </summary>
        [HttpPost]
        [Route("qcard/packet-templates/{packetTemplateId}/reset")]
        public IHttpActionResult ResetPacketTemplateFields(string packetTemplateId)
        {
            return GetPacketTemplateFieldsCore(packetTemplateId, true);
        }
    }
}
