/*
 * Serves the capture screen's endpoints: approval process groups for a document type, capture UI
 * and PDF capture settings, a pre-upload check of index values for duplicates, and capture forms
 * with their viewer URL. Every public action has the same shape: it resolves the current user,
 * rejects a null user, parses GUID input, loads business-object collections, maps them into DTOs
 * or anonymous objects, and wraps the result in Success. Any exception is logged and turned into
 * an Error with its own code. No state is shared between actions, because each request builds its
 * own collections. FindRequireUniqueValueDuplicate repeats the duplicate-count branch of
 * CheckDuplicateValues, but takes values keyed by Guid and returns the first field that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document operations: upload, download, metadata, checklist
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Approval Process Group Operations

        /// <summary>
        /// Gets approval process groups available for a document type
        /// </summary>
        [HttpGet]
        [Route("capture/approval-process-groups/{docTypeId}")]
        public IHttpActionResult GetApprovalProcessGroups(string docTypeId)
        {
            // The whole body is inside the try, so a failure while loading groups, members or
            // users returns only APPROVAL_PROCESS_ERROR and never a partly built list.
            try
            {
                var currentUser = GetCurrentUser();
                // A null user is rejected before the route value is even parsed.
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // docTypeId arrives as a route string. A value such as "abc" fails TryParse and
                // returns INVALID_REQUEST instead of throwing.
                if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
                {
                    return Error("INVALID_REQUEST", "Invalid document type ID");
                }

                // Receives one DTO for each loaded group that has an Id. Groups with a null Id are
                // skipped along with all their members.
                var groups = new List<ApprovalProcessGroupDto>();
                var approvalProcessGroupCollection = new ApprovalProcessGroupCollection();
                approvalProcessGroupCollection.LoadForAssignmentByDocType(docTypeGuid);

                foreach (var apg in approvalProcessGroupCollection)
                {
                    if (apg.Id.HasValue)
                    {
                        var groupDto = new ApprovalProcessGroupDto
                        {
                            Id = apg.Id.Value.ToString(),
                            Name = apg.Name,
                            Options = new List<ApprovalProcessOptionDto>()
                        };

                        var membersCollection = new ApprovalProcessGroupMemberCollection();
                        // A separate member collection is loaded for each group, so the number of
                        // loads grows with the number of groups.
                        membersCollection.LoadByApprovalProcessGroup(apg.Id.Value);

                        foreach (var member in membersCollection)
                        {
                            // A member needs both ids. The option's Id is the member's own Id, not
                            // the ApprovalProcessId, so that is the value the client gets back.
                            if (member.Id.HasValue && member.ApprovalProcessId.HasValue)
                            {
                                // The name falls back to "Unknown" when the related approval
                                // process comes back null. The option starts as not needing a user
                                // choice and has an empty, non-null user list.
                                var option = new ApprovalProcessOptionDto
                                {
                                    Id = member.Id.Value.ToString(),
                                    Name = member.UpToApprovalProcessByApprovalProcessId?.Name ?? "Unknown",
                                    RequiresSingleUserSelection = false,
                                    SingleUserOptions = new List<ApprovalProcessUserDto>()
                                };

                                var firstMember = new ApprovalProcessMember();
                                // If the process has no starting member, the option is still
                                // added, with RequiresSingleUserSelection false.
                                if (firstMember.LoadStartingMemberByApprovalProcess(member.ApprovalProcessId.Value))
                                {
                                    // need to check if the first member is a group type that requires single user selection
                                    if (firstMember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                                        firstMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single &&
                                        firstMember.GroupId.HasValue)
                                    {
                                        // Set only when all three checks pass: the starting member
                                        // is a Group, it routes to a Single member, and it has a
                                        // GroupId. The client must then pick one user from
                                        // SingleUserOptions.
                                        option.RequiresSingleUserSelection = true;

                                        // Load group members for the dropdown
                                        var groupMemberships = GroupMembershipCollection.LoadByGroupOrderedByName(firstMember.GroupId.Value);
                                        // Memberships are added in the order the loader returns
                                        // them, which is ordered by name.
                                        foreach (var membership in groupMemberships)
                                        {
                                            if (membership.UserId.HasValue)
                                            {
                                                var user = membership.UpToUserByUserId;
                                                // Skips a missing user and any user whose Disabled
                                                // is true. A null Disabled counts as enabled.
                                                if (user != null && user.Disabled != true)
                                                {
                                                    // Example: FirstName "Ann" and LastName null give
                                                    // "Ann " trimmed to "Ann". If both names are null or
                                                    // empty, UserName is used instead.
                                                    option.SingleUserOptions.Add(new ApprovalProcessUserDto
                                                    {
                                                        Id = membership.UserId.Value.ToString(),
                                                        Name = !string.IsNullOrEmpty(user.FirstName) || !string.IsNullOrEmpty(user.LastName)
                                                            ? $"{user.FirstName} {user.LastName}".Trim()
                                                            : user.UserName
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }

                                // Always add the option, whether single user or not
                                groupDto.Options.Add(option);
                            }
                        }

                        // A group is added even when none of its members produced an option.
                        groups.Add(groupDto);
                    }
                }

                // Echoes the docTypeId string exactly as received, not the parsed Guid.
                return Success(new GetApprovalProcessGroupsResponse
                {
                    DocTypeId = docTypeId,
                    Groups = groups
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The exception details go only to LogException. The client gets a fixed code and
                // message.
                return Error("APPROVAL_PROCESS_ERROR", "Failed to load approval process groups");
            }
        }

        #endregion

        #region Capture Settings

        /// <summary>
        /// Gets capture UI configuration settings.
        /// Returns settings for display modes, tab visibility, and feature toggles.
        /// </summary>
        [HttpGet]
        [Route("capture/settings")]
        public IHttpActionResult GetCaptureSettings()
        {
            // Same guard and error pattern as the other actions, with no input to validate.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // Both settings objects are created fresh for each request, and only their
                // properties are read.
                var captureUiSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.CaptureUISettings();
                var pdfCaptureSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.PdfCaptureSettings();

                // The response is grouped into four sections: display, methods, features and
                // pdfCapture. These property names are the keys the client reads.
                var response = Success(new
                {
                    display = new
                    {
                        showDirectScan = captureUiSettings.CaptureUIShowDirectScan,
                        showZonal = captureUiSettings.CaptureUIShowZonal,
                        showQCard = captureUiSettings.CaptureUIShowQCard,
                        showQCardPacket = captureUiSettings.CaptureUIShowQCardPacket,
                        showDocTypeQCard = captureUiSettings.CaptureUIShowDocTypeQCard,
                        showElectronic = captureUiSettings.CaptureUIShowElectronic,
                        showForm = captureUiSettings.CaptureUIShowForm
                    },
                    methods = new
                    {
                        showPreCapture = captureUiSettings.CaptureUIShowMethodPreCapture,
                        showPostCapture = captureUiSettings.CaptureUIShowMethodPostCapture,
                        showVersatile = captureUiSettings.CaptureUIShowMethodVersatile,
                        showOcrOnly = captureUiSettings.CaptureUIShowMethodOcrOnly
                    },
                    features = new
                    {
                        updateFormPreviewOnFieldTab = captureUiSettings.CaptureUIUpdateFormPreviewOnFieldTab,
                        updateFormPreviewOnFieldEnter = captureUiSettings.CaptureUIUpdateFormPreviewOnFieldEnter,
                        includeSubmitButtonOnDownloadAction = captureUiSettings.CaptureUIIncludeSubmitButtonOnDownloadAction,
                        displayInternalSubmitFeedback = captureUiSettings.CaptureUIDisplayInternalSubmitFeedback
                    },
                    pdfCapture = new
                    {
                        addPdfCaptureOriginal = pdfCaptureSettings.PdfCaptureOriginal,
                        makeSearchable = pdfCaptureSettings.PdfCaptureMakeSearchable,
                        makeSearchableOriginalForm = pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm
                    }
                });

                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any failure while building the settings is returned as CAPTURE_SETTINGS_ERROR.
                return Error("CAPTURE_SETTINGS_ERROR", "Failed to load capture settings");
            }
        }

        #endregion

        #region Duplicate Value Checking

        /// <summary>
        /// Checks for duplicate index field values before document upload.
        ///
        /// For each field that requires duplicate checking, calculates how many existing
        /// documents already hold the entered value.
        /// </summary>
        [HttpPost]
        [Route("capture/check-duplicates")]
        public IHttpActionResult CheckDuplicateValues([FromBody] CheckDuplicateValuesRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // request?. covers a missing body. A null FieldValues is also rejected. An empty
                // dictionary passes and simply finds no duplicates.
                if (string.IsNullOrEmpty(request?.DocTypeId) || request.FieldValues == null)
                {
                    return Error("INVALID_REQUEST", "Invalid request");
                }

                // A DocTypeId that is present but not a GUID gets its own message.
                if (!Guid.TryParse(request.DocTypeId, out Guid docTypeId))
                {
                    return Error("INVALID_REQUEST", "Invalid doc type ID");
                }

                var duplicatesFound = new List<DuplicateFieldDto>();

                var fields = new DocTypeFieldCollection();
                // Fields are read in LoadCaptureFieldsInOrder's order, so the duplicates list
                // follows that order.
                fields.LoadCaptureFieldsInOrder(docTypeId);

                foreach (var field in fields)
                {
                    if (field.Id.HasValue)
                    {
                        // get the value entered for this field from the request
                        var fieldIdGuid = field.Id.Value.ToString();
                        // Values are looked up under the hyphenated lowercase form that
                        // Guid.ToString() produces. A missing or empty value means the field is
                        // not checked.
                        if (request.FieldValues.TryGetValue(fieldIdGuid, out string value) && !string.IsNullOrEmpty(value))
                        {
                            // The two checks are exclusive. AutoIncrement is tested first, so an
                            // auto-increment field is never sent to the CheckForDuplicateValue
                            // count, even if that flag is set.
                            bool hasDuplicate = false;
                            // In the auto-increment branch, a non-numeric value such as "12a"
                            // fails long.TryParse and reports no duplicate. A field copied from a
                            // global field checks spent numbers under its GlobalDocTypeFieldId.
                            int existingCount = 0;

                            // check for AutoIncrement numeric value (reserved/spent number)
                            if (field.AutoIncrement == true)
                            {
                                // parse numeric value
                                if (long.TryParse(value, out long numericValue))
                                {
                                    // use GlobalDocTypeFieldId if this is a global field
                                    var fieldGuidForSpent = field.FromGlobalField && field.GlobalDocTypeFieldId.HasValue
                                        ? field.GlobalDocTypeFieldId.Value
                                        : field.Id.Value;

                                    // check whether the number has already been spent
                                    if (DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(fieldGuidForSpent, numericValue, true))
                                    {
                                        // The spent-number check only says yes or no, so the count
                                        // is fixed at 1 rather than being a real document count.
                                        hasDuplicate = true;
                                        existingCount = 1;
                                    }
                                }
                            }
                            // check for duplicate value in existing documents
                            else if (field.CheckForDuplicateValue == true)
                            {
                                // will determine dependent value if needed
                                string dependentValue = null;
                                // When a field's duplicates depend on another field, the count is
                                // narrowed by the value entered for that other field.
                                if (field.DuplicateValueDependsOnDocTypeFieldId.HasValue)
                                {
                                    var dependentField = new DocTypeField();
                                    if (dependentField.LoadByPrimaryKey(field.DuplicateValueDependsOnDocTypeFieldId.Value))
                                    {
                                        // A dependent field with no DocTypeId is a global field.
                                        // It is reloaded as this doc type's copy so that its Id
                                        // matches a key in FieldValues.
                                        if (!dependentField.DocTypeId.HasValue)
                                        {
                                            // it is a global field so we need to pull the appropriate doc type field
                                            var dtfId = dependentField.Id.Value;
                                            dependentField = new DocTypeField();
                                            // Reading field.DocTypeId.Value throws if the field
                                            // itself has no DocTypeId, and that surfaces as
                                            // DUPLICATE_CHECK_ERROR.
                                            dependentField.LoadByGlobalField(field.DocTypeId.Value, dtfId);
                                        }
                                        // If no doc-type copy was found, Id stays null and
                                        // dependentValue stays null.
                                        if (dependentField.Id.HasValue)
                                        {
                                            var dependentFieldIdGuid = dependentField.Id.Value.ToString();
                                            // The dependent value comes from the same request, so
                                            // it is the value typed alongside, not a stored one. A
                                            // missing key leaves it null.
                                            if (request.FieldValues.TryGetValue(dependentFieldIdGuid, out string depValue))
                                            {
                                                dependentValue = depValue;
                                            }
                                        }
                                    }
                                }

                                // Passes the field, the entered value, the dependent value
                                // (possibly null) and a new empty Guid list. Any count above zero
                                // marks the field.
                                existingCount = DocumentFieldCollection.GetExistingValueCount(
                                    field, value, dependentValue, new List<Guid>());
                                hasDuplicate = existingCount > 0;
                            }

                            if (hasDuplicate)
                            {
                                // FieldName falls back to Name only when DisplayName is null, not
                                // when it is empty. Both flags are copied so the client can see
                                // which kind of field it is.
                                duplicatesFound.Add(new DuplicateFieldDto
                                {
                                    FieldId = fieldIdGuid,
                                    FieldName = field.DisplayName ?? field.Name,
                                    Value = value,
                                    ExistingCount = existingCount,
                                    IsAutoIncrement = field.AutoIncrement == true,
                                    RequireUniqueValue = field.RequireUniqueValue == true
                                });
                            }
                        }
                    }
                }

                // Duplicates still produce a Success response. hasDuplicates is true exactly when
                // at least one field was reported.
                return Success(new
                {
                    hasDuplicates = duplicatesFound.Count > 0,
                    duplicates = duplicatesFound
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any failure, including a failed field or dependent-field load, is returned as
                // DUPLICATE_CHECK_ERROR.
                return Error("DUPLICATE_CHECK_ERROR", "Failed to check for duplicate values");
            }
        }

        /// <summary>
        /// Walks fields in collection order and returns the first field whose entered value already
        /// exists, or null. Unlike CheckDuplicateValues, values are keyed by Guid, and only fields
        /// that are both RequireUniqueValue and CheckForDuplicateValue are counted.
        /// </summary>
        private static DocTypeField FindRequireUniqueValueDuplicate(DocTypeFieldCollection fields, Dictionary<Guid, string> fieldValues)
        {
            foreach (var field in fields)
            {
                // All four filters must pass. For example, a RequireUniqueValue field with
                // CheckForDuplicateValue false is skipped, and so is any auto-increment field.
                if (!field.Id.HasValue) continue;
                if (field.RequireUniqueValue != true) continue;
                if (field.AutoIncrement == true) continue; // auto-number fields handled separately
                if (field.CheckForDuplicateValue != true) continue;

                // A missing or empty value means the field is skipped, not treated as a violation.
                if (!fieldValues.TryGetValue(field.Id.Value, out var value) || string.IsNullOrEmpty(value))
                    continue;

                string dependentValue = null;
                if (field.DuplicateValueDependsOnDocTypeFieldId.HasValue)
                {
                    var dependentField = new DocTypeField();
                    if (dependentField.LoadByPrimaryKey(field.DuplicateValueDependsOnDocTypeFieldId.Value))
                    {
                        // global field? If DocTypeId is null it is global, so we need the doc type's copy
                        if (dependentField.DocTypeId == null)
                        {
                            var dtfId = dependentField.Id.Value;
                            dependentField = new DocTypeField();
                            dependentField.LoadByGlobalField(field.DocTypeId.Value, dtfId);
                        }
                        // When the key is absent, TryGetValue sets dependentValue to null, so the
                        // count runs without the dependent value.
                        if (dependentField.Id.HasValue)
                            fieldValues.TryGetValue(dependentField.Id.Value, out dependentValue);
                    }
                }

                var existing = DocumentFieldCollection.GetExistingValueCount(
                    field, value, dependentValue, new List<Guid>());
                // Returns at the first match, so at most one field is reported even if several
                // would fail.
                if (existing > 0)
                    return field;
            }
            return null;
        }

        #endregion

        #region Capture Forms

        /// <summary>
        /// Gets all enabled capture forms available for a document type.
        /// Used to populate the capture form dropdown in the upload UI.
        /// </summary>
        [HttpGet]
        [Route("capture-forms")]
        public IHttpActionResult GetCaptureForms(string docTypeId)
        {
            // docTypeId is not in the route template, so it is bound from the query string.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (string.IsNullOrEmpty(docTypeId))
                {
                    // The empty check comes before parsing so that a missing value gets its own
                    // message.
                    return Error("INVALID_REQUEST", "Document type ID is required");
                }

                if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
                {
                    return Error("INVALID_REQUEST", "Invalid document type ID");
                }

                // check permissions
                if (!CanAddToDocType(currentUser, docTypeGuid))
                {
                    // The caller must pass CanAddToDocType for the doc type before any form is
                    // listed.
                    return ForbiddenError("You do not have permission to use capture forms for this document type");
                }

                var forms = new List<CaptureFormDto>();
                DocTypeCaptureFormCollection captureForms = new DocTypeCaptureFormCollection();
                // Only forms loaded by LoadEnabledByDocTypeId are returned.
                captureForms.LoadEnabledByDocTypeId(docTypeGuid);

                foreach (var form in captureForms)
                {
                    // A null IsLegacy is reported as false. A null DocTypeId becomes a null
                    // string.
                    forms.Add(new CaptureFormDto
                    {
                        Id = form.Id.Value.ToString(),
                        Name = form.Name,
                        Description = form.Description,
                        DocTypeId = form.DocTypeId.HasValue ? form.DocTypeId.Value.ToString() : null,
                        IsLegacy = form.IsLegacy ?? false
                    });
                }

                // The list is sorted by Name with the default string comparer, so null names come
                // first.
                return Success(forms.OrderBy(f => f.Name).ToList());
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any loading or mapping failure is returned as CAPTURE_FORMS_ERROR.
                return Error("CAPTURE_FORMS_ERROR", "Failed to load capture forms");
            }
        }

        /// <summary>
        /// Gets the content (URL) for a specific capture form.
        /// For non-legacy forms, returns the PdfFormShow.aspx URL.
        /// For legacy forms, no URL is returned.
        /// </summary>
        [HttpGet]
        [Route("capture-forms/{formId}/content")]
        public IHttpActionResult GetCaptureFormContent(string formId)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // formId comes from the route. A non-GUID value returns INVALID_REQUEST.
                if (!Guid.TryParse(formId, out Guid formGuid))
                {
                    return Error("INVALID_REQUEST", "Invalid capture form ID");
                }

                var captureForm = new DocTypeCaptureForm();
                if (!captureForm.LoadByPrimaryKey(formGuid))
                {
                    // A missing form is reported through Error with code NOT_FOUND.
                    return Error("NOT_FOUND", "Capture form not found");
                }

                // check permissions
                if (!captureForm.DocTypeId.HasValue || !CanAddToDocType(currentUser, captureForm.DocTypeId.Value))
                {
                    // A form without a DocTypeId is refused for every user, because there is no
                    // doc type to check permission against.
                    return ForbiddenError("You do not have permission to use this capture form");
                }

                // A null IsLegacy counts as non-legacy, so such a form gets a URL.
                bool isLegacy = captureForm.IsLegacy ?? false;
                string formUrl = null;

                if (!isLegacy)
                {
                    // for non-legacy forms, return the PdfFormShow.aspx URL
                    var pdfFormPath = System.Web.VirtualPathUtility.ToAbsolute("~/Capture/PdfFormShow.aspx");
                    // The :N format writes the id as 32 hex digits with no hyphens, for example
                    // dtcfid=0f8fad5bd9cb469fa16570867728950e. ToAbsolute resolves ~ against the
                    // application root, giving /app/Capture/PdfFormShow.aspx when the app is
                    // hosted under /app.
                    formUrl = $"{pdfFormPath}?dtcfid={captureForm.Id.Value:N}";
                }

                // FormUrl is null for legacy forms, and DownloadUrl is null in every case.
                return Success(new CaptureFormContentDto
                {
                    Id = captureForm.Id.Value.ToString(),
                    Name = captureForm.Name,
                    FormUrl = formUrl,
                    DocTypeId = captureForm.DocTypeId.HasValue ? captureForm.DocTypeId.Value.ToString() : null,
                    IsLegacy = isLegacy,
                    DownloadUrl = null
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Failures are returned as CAPTURE_FORM_CONTENT_ERROR after logging.
                return Error("CAPTURE_FORM_CONTENT_ERROR", "Failed to load capture form content");
            }
        }

        #endregion
    }
}
