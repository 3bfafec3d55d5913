/*
 * Serves two per-document operations. One builds the entry fields a packet template asks for. It
 * checks the user, parses and loads the template, and refuses it unless every member doc type is
 * set and open to adding. It then counts how many members capture each global field and emits the
 * key field first, followed by the primary doc type's fields that all members share. The other
 * issues an append or replace Q-Card for an existing document, after gates on file type, edit
 * permission and check-out by another user. Both methods log any exception and return a fixed
 * error response instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API controller for per-document operations: packet template
    /// fields and append-replace Q-Cards.
    /// </summary>
    public partial class DocumentsController
    {
        #region Packet templates

        /// <summary>
        /// Returns the template's fields wrapped in a PacketTemplateFieldsResponse, or an error
        /// result; resetPriorValues decides whether capture values stashed in session are cleared
        /// first.
        /// </summary>
        private IHttpActionResult GetPacketTemplateFieldsCore(
            string packetTemplateId, bool resetPriorValues)
        {
            // Everything runs inside this try, so a failed load, a bad cast or a mapping error is
            // logged and becomes PACKET_TEMPLATE_FIELDS_ERROR rather than leaving the method.
            try
            {
                // The user check comes before any parsing or lookup, so an anonymous caller gets
                // Unauthorized even for a malformed or unknown template id.
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                Guid packetTemplateGuid;
                // A null or non-Guid string fails TryParse and yields INVALID_REQUEST before any
                // database work.
                if (!Guid.TryParse(packetTemplateId, out packetTemplateGuid))
                    return Error("INVALID_REQUEST", "Invalid packet template ID");

                PacketTemplate packetTemplate = new PacketTemplate();
                if (!packetTemplate.LoadByPrimaryKey(packetTemplateGuid))
                    return Error("NOT_FOUND", "Packet template not found");

                // Deny the whole packet if any single member DocType is
                // missing or disallowed.
                List<PacketTemplateDocType> members = packetTemplate
                    .PacketTemplateDocTypeCollectionByPacketTemplateId
                    .Cast<PacketTemplateDocType>()
                    .ToList();
                // An empty template is refused too, because Any over no members is false.
                // Otherwise one member with no DocTypeId, or one the user cannot add to, forbids
                // the whole packet. This check is also what lets the loop below cast
                // member.DocTypeId to Guid.
                if (members.Count == 0 ||
                    members.Any(member =>
                        !member.DocTypeId.HasValue ||
                        !CanAddToDocType(user, member.DocTypeId.Value)))
                {
                    return ForbiddenError(
                        "You do not have permission to use this packet template");
                }

                // When the request is fresh, clear any captured values that
                // might be stashed in session from a prior template.
                if (resetPriorValues)
                {
                    // HttpContext.Current?.Session yields null when there is no current context,
                    // and that null is passed on as is.
                    DocumentPropertiesHelper.ClearPriorCaptureValues(
                        System.Web.HttpContext.Current?.Session);
                }

                // Count, per GlobalDocTypeFieldId, how many members capture it
                // (line-item fields excluded), and record those of the primary
                // docType.
                DocPropsSettings settings = new DocPropsSettings();
                // Maps each global field id to the number of times it appears among the members'
                // capture fields; a global id listed twice in one member's fields is counted
                // twice.
                Dictionary<Guid, int> fieldSubscription = new Dictionary<Guid, int>();
                // Holds the primary doc type's global field ids in capture order, which becomes
                // the output order after the key field.
                List<Guid> capturedInPrimaryDocType = new List<Guid>();
                int memberCount = 0;

                foreach (PacketTemplateDocType member in packetTemplate
                    .PacketTemplateDocTypeCollectionByPacketTemplateId)
                {
                    // memberCount is the number of members seen in this loop, and is the count a
                    // field must reach to count as shared by all.
                    memberCount++;

                    DocTypeFieldCollection fields = new DocTypeFieldCollection();
                    fields.LoadCaptureFieldsInOrder((Guid)member.DocTypeId);

                    foreach (DocTypeField f in fields)
                    {
                        // Fields with no global id cannot be matched across doc types and are
                        // skipped; IsLineItem == true treats a null flag as not a line item.
                        if (f.GlobalDocTypeFieldId == null) continue;
                        if (f.IsLineItem == true) continue;

                        if (fieldSubscription.ContainsKey((Guid)f.GlobalDocTypeFieldId))
                            fieldSubscription[(Guid)f.GlobalDocTypeFieldId] += 1;
                        else
                            fieldSubscription.Add((Guid)f.GlobalDocTypeFieldId, 1);

                        // Example: with three members, a field captured once by each ends at 3,
                        // equal to memberCount, and is kept if the primary captures it; one
                        // captured by only two members ends at 2 and is dropped below.
                        if ((Guid)member.DocTypeId == (Guid)packetTemplate.PrimaryDocTypeId)
                            capturedInPrimaryDocType.Add((Guid)f.GlobalDocTypeFieldId);
                    }
                }

                // The key field comes first; after it, only fields shared by
                // every member are emitted, each once.
                List<PacketTemplateFieldDto> fields2 = new List<PacketTemplateFieldDto>();
                // Owner ids from the primary doc type's choice-list filters feed
                // HasDependentChoices; with no primary doc type the empty set leaves
                // FieldChoicesDependOnDocTypeFieldId as the only sign of dependence.
                HashSet<Guid> dependentOwnerIds = packetTemplate.PrimaryDocTypeId != null
                    ? DocTypeFieldChoiceListFilterCollection.LoadOwnerIdsByDocTypeId(
                          (Guid)packetTemplate.PrimaryDocTypeId)
                    : new HashSet<Guid>();

                // Ensures each field is emitted at most once and lets the key field block what
                // follows.
                HashSet<Guid> seenGlobalFieldIds = new HashSet<Guid>();

                // The key field is used only when its id is set and the navigation resolves to a
                // loaded field; otherwise the output starts with the shared fields.
                if (packetTemplate.KeyDocTypeFieldId != null &&
                    packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId?.Id != null)
                {
                    DocTypeField keyField = packetTemplate
                        .UpToDocTypeFieldByKeyDocTypeFieldId;

                    if (keyField.GlobalDocTypeFieldId != null)
                        seenGlobalFieldIds.Add((Guid)keyField.GlobalDocTypeFieldId);

                    // The key's own Id is added as well, so a shared global id equal to the key
                    // field's id is also skipped later.
                    seenGlobalFieldIds.Add((Guid)keyField.Id);
                    bool autoDateKey = keyField.AutoCaptureDate == true;

                    // The key is marked seen even when it is not emitted here, so a non-template
                    // or auto-capture-date key also keeps its shared global field out of the list.
                    if (keyField.TemplateField == true && !autoDateKey)
                    {
                        bool defaultCurrentDateKey = keyField.DefaultCurrentDate == true;
                        // Nulls fall back to defaults: DataType "Text", flags false, pad chars
                        // empty, Label to Name. With DefaultCurrentDate, the default is today
                        // formatted by Format, or MM/dd/yyyy, in the invariant culture; a Format
                        // of yyyy-MM-dd gives year, month and day with dashes. AllowMultiSelect
                        // needs both the global setting and the field flag.
                        fields2.Add(new PacketTemplateFieldDto
                        {
                            Id = keyField.Id.Value.ToString(),
                            Name = keyField.Name,
                            Label = keyField.DisplayName ?? keyField.Name,
                            DataType = keyField.DataType ?? "Text",
                            MultiLineText = keyField.MultiLineText ?? false,
                            MultiLineTextHeight = keyField.MultiLineTextHeight,
                            IsRequired = keyField.RequiredEntry ?? false,
                            DefaultValue = defaultCurrentDateKey
                                ? DateTime.Now.ToString(keyField.Format ?? "MM/dd/yyyy",
                                                       CultureInfo.InvariantCulture)
                                : keyField.DefaultEntryValue,
                            SelectionValue = FieldSelectionApi.Map(keyField,
                                FieldSelectionValue.FromRaw(defaultCurrentDateKey
                                    ? DateTime.Now.ToString(keyField.Format ?? "MM/dd/yyyy",
                                                           CultureInfo.InvariantCulture)
                                    : keyField.DefaultEntryValue, null)),
                            Choices = GetFieldOptions(keyField)?.ToList(),
                            UseEntryList = keyField.UseEntryList ?? false,
                            AllowNewEntry = keyField.AllowNewEntry ?? false,
                            AddNewEntry = keyField.AddNewEntry ?? false,
                            MaxLength = keyField.Length,
                            IsOdbcLookupKey = false,
                            IsFolderBuilderField = false,
                            AutoCaptureDate = autoDateKey,
                            DefaultCurrentDate = defaultCurrentDateKey,
                            DateFormat = keyField.Format,
                            Format = keyField.Format,
                            UseCustomMask = keyField.UseCustomMask ?? false,
                            LeftPad = keyField.LeftPad ?? false,
                            LeftPadChar = keyField.LeftPadChar ?? string.Empty,
                            RightPad = keyField.RightPad ?? false,
                            RightPadChar = keyField.RightPadChar ?? string.Empty,
                            AllowMultiSelect = settings.AllowMultipleSelectionDropDownLists &&
                                               (keyField.AllowMultiSelect ?? false),
                            HasDependentChoices = keyField.FieldChoicesDependOnDocTypeFieldId != null ||
                                                  dependentOwnerIds.Contains(keyField.Id.Value) ||
                                                  (keyField.GlobalDocTypeFieldId != null &&
                                                   dependentOwnerIds.Contains(
                                                       (Guid)keyField.GlobalDocTypeFieldId)),
                        });
                    }
                }

                // Walks the primary doc type's global ids in order, skipping those already emitted
                // or not captured by every member.
                foreach (Guid globalFieldId in capturedInPrimaryDocType)
                {
                    if (seenGlobalFieldIds.Contains(globalFieldId)) continue;
                    if (!fieldSubscription.ContainsKey(globalFieldId) ||
                        fieldSubscription[globalFieldId] != memberCount) continue;

                    // Marked seen before loading, so a repeated id in the primary list is tried
                    // only once even if the load fails or the field is filtered out.
                    seenGlobalFieldIds.Add(globalFieldId);

                    DocTypeField docField = new DocTypeField();
                    // Loads the field by its global id; a missing record is skipped and does not
                    // abort the response.
                    if (!docField.LoadByPrimaryKey(globalFieldId)) continue;

                    bool autoDate = docField.AutoCaptureDate == true;
                    // Same rule as for the key field: only template fields without auto-capture
                    // date are offered.
                    if (docField.TemplateField != true || autoDate) continue;

                    bool defaultCurrentDate = docField.DefaultCurrentDate == true;
                    // Mapped exactly as the key field above, including the current-date default
                    // and the dependent-choices test on both the field id and its global id.
                    fields2.Add(new PacketTemplateFieldDto
                    {
                        Id = docField.Id.Value.ToString(),
                        Name = docField.Name,
                        Label = docField.DisplayName ?? docField.Name,
                        DataType = docField.DataType ?? "Text",
                        MultiLineText = docField.MultiLineText ?? false,
                        MultiLineTextHeight = docField.MultiLineTextHeight,
                        IsRequired = docField.RequiredEntry ?? false,
                        DefaultValue = defaultCurrentDate
                            ? DateTime.Now.ToString(docField.Format ?? "MM/dd/yyyy",
                                                   CultureInfo.InvariantCulture)
                            : docField.DefaultEntryValue,
                        SelectionValue = FieldSelectionApi.Map(docField,
                            FieldSelectionValue.FromRaw(defaultCurrentDate
                                ? DateTime.Now.ToString(docField.Format ?? "MM/dd/yyyy",
                                                       CultureInfo.InvariantCulture)
                                : docField.DefaultEntryValue, null)),
                        Choices = GetFieldOptions(docField)?.ToList(),
                        UseEntryList = docField.UseEntryList ?? false,
                        AllowNewEntry = docField.AllowNewEntry ?? false,
                        AddNewEntry = docField.AddNewEntry ?? false,
                        MaxLength = docField.Length,
                        IsOdbcLookupKey = false,
                        IsFolderBuilderField = false,
                        AutoCaptureDate = autoDate,
                        DefaultCurrentDate = defaultCurrentDate,
                        DateFormat = docField.Format,
                        Format = docField.Format,
                        UseCustomMask = docField.UseCustomMask ?? false,
                        LeftPad = docField.LeftPad ?? false,
                        LeftPadChar = docField.LeftPadChar ?? string.Empty,
                        RightPad = docField.RightPad ?? false,
                        RightPadChar = docField.RightPadChar ?? string.Empty,
                        AllowMultiSelect = settings.AllowMultipleSelectionDropDownLists &&
                                           (docField.AllowMultiSelect ?? false),
                        HasDependentChoices = docField.FieldChoicesDependOnDocTypeFieldId != null ||
                                              dependentOwnerIds.Contains(docField.Id.Value) ||
                                              (docField.GlobalDocTypeFieldId != null &&
                                               dependentOwnerIds.Contains(
                                                   (Guid)docField.GlobalDocTypeFieldId)),
                    });
                }

                // Echoes the id string as the caller sent it, not the parsed Guid;
                // PrimaryDocTypeId is null when the template has none.
                PacketTemplateFieldsResponse response =
                    new PacketTemplateFieldsResponse
                    {
                        PacketTemplateId = packetTemplateId,
                        PacketTemplateName = packetTemplate.Name,
                        PrimaryDocTypeId = packetTemplate.PrimaryDocTypeId?.ToString(),
                        Fields = fields2,
                    };
                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception detail only reaches the log; the caller gets a fixed code and
                // message.
                LogException(ex);
                return Error("PACKET_TEMPLATE_FIELDS_ERROR",
                             "Failed to load packet template fields");
            }
        }

        #endregion

        // ---------------------------------------------------------------------
        // POST: api/react/documents/{id}/append-replace-qcard
        //
        // Creates a replace Q-Card, or an append Q-Card when Mode = "append".
        // ---------------------------------------------------------------------
        [HttpPost]
        [Route("{documentId}/append-replace-qcard")]
        public IHttpActionResult CreateAppendReplaceQCard(
            string documentId,
            [FromBody] AppendReplaceQCardRequest request)
        {
            // Any exception below, including a failed .Value on a missing version id, is logged
            // and becomes QCARD_ERROR.
            try
            {
                // Authentication is checked first, so anonymous callers learn nothing about
                // whether the document exists.
                User user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                Guid documentGuid;
                if (!Guid.TryParse(documentId, out documentGuid))
                    return Error("INVALID_REQUEST", "Invalid document ID");

                Document doc = new Document();
                // An unknown document id returns NotFoundError, while a malformed one returns
                // INVALID_REQUEST.
                if (!doc.LoadByPrimaryKey(documentGuid))
                    return NotFoundError("Document not found");

                // The mode is compared ignoring case; a null request or any Mode other than
                // "append" means replace.
                bool appendMode = request != null &&
                                  "append".Equals(request.Mode,
                                                  StringComparison.OrdinalIgnoreCase);

                // ---------------------------------------------------------
                // File-type gate.
                // ---------------------------------------------------------
                Guid majorVersionId = Dravobex.ContentCentral.BusinessObjects
                    .Document.GetDocCurrentVersionMajorId(documentGuid).Value;
                // The path comes from the document's current major version, so the gates below
                // apply to that version's file.
                string docPath = Dravobex.ContentCentral.BusinessObjects
                    .DocumentVersion.GetDocPathByDocVersionId(majorVersionId);
                string docFileName = Path.GetFileName(docPath);

                // Runs for both modes before the append-only checks; its return value, if any, is
                // not used here.
                AppendReplaceHelper.EnsureFileTypeIsCompatibleWithAppendReplace(docFileName);

                // The extension compare ignores case, so ".PDF" passes; replace has no extension
                // limit at this point.
                if (appendMode &&
                    string.Compare(Path.GetExtension(docPath), ".pdf", true) != 0)
                {
                    return Error("INVALID_FILE_TYPE",
                                 "Append is only available for PDF documents.");
                }

                // Only append requires the file to exist on disk; replace goes ahead without this
                // check.
                if (appendMode && !File.Exists(docPath))
                {
                    return Error("FILE_NOT_FOUND",
                                 "The document file was not found on the server.");
                }

                // ---------------------------------------------------------
                // Permission gate: the user must be allowed to edit the
                // document.
                // ---------------------------------------------------------
                DocTypePermission docTypePermission =
                    DocTypePermission.GetUnifiedPermissions(
                        (Guid)doc.DocTypeId,
                        (Guid)user.Id,
                        documentGuid,
                        (Guid?)null,
                        null,
                        null);

                // AllowDocEdit is nullable, and null counts as denied, the same as false.
                if (docTypePermission.AllowDocEdit != true)
                {
                    return ForbiddenError(
                        "You do not have permission to edit this document.");
                }

                // ---------------------------------------------------------
                // Another-user-editing gate.
                // ---------------------------------------------------------
                DocumentCheckedOut checkedOut = new DocumentCheckedOut();
                // The check-out record is looked up by file path; no record, or a record held by
                // the current user, lets the request through.
                if (checkedOut.LoadCustom(docPath))
                {
                    if (checkedOut.UserId != user.Id)
                    {
                        // Falls back to "another user" when the holder or their domain name cannot
                        // be resolved.
                        string otherUserName =
                            checkedOut.UpToUserByUserId?.DomainUserName
                            ?? "another user";
                        return Error("CHECKED_OUT",
                                     $"This document is checked out by {otherUserName}.");
                    }
                }

                // Only the append branch uses this; a replace ignores it.
                bool insertAtBeginning =
                    request?.InsertAtBeginning ?? false;

                QCard qCard = new QCard();
                if (appendMode)
                {
                    qCard.SetAppendAtomic(
                        user.Id.Value,
                        doc.DocTypeId.Value,
                        documentGuid,
                        false,
                        insertAtBeginning,
                        null);
                }
                else
                {
                    qCard.SetReplaceAtomic(
                        user.Id.Value,
                        doc.DocTypeId.Value,
                        documentGuid,
                        false,
                        null);
                }
                // The card is saved before the response is built, so the returned barcode refers
                // to a stored card.
                qCard.Save();

                // Tells the client to offer the insert position only for append, and only when the
                // PDF capture setting allows adding at the beginning.
                bool showInsertPosition = appendMode &&
                                          new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc;

                // viewUrl is a relative link to the Q-Card handler, built from the barcode with
                // eod=1 appended.
                return Success(new
                {
                    barcode = qCard.Barcode,
                    viewUrl = "Action/ViewQCardHandler.ashx?id=" + qCard.Barcode + "&eod=1",
                    showInsertPosition
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The response carries the generic message for QCARD_ERROR; the exception itself
                // is only logged.
                return Error("QCARD_ERROR", ErrorCodes.GenericMessageFor("QCARD_ERROR"));
            }
        }
    }
}
