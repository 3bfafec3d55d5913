/*
 * Checks document property values submitted for a document, decides whether the current user may
 * edit the submitted fields, and adds approval-process names to a name-to-value dictionary.
 * Validate walks the document type's fields once and collects at most one error per field, in this
 * order: required value, then number, date or text mask format, then duplicate value against other
 * documents. RestrictionError returns the first blocking message, or null when the edit is
 * allowed. AddApprovalProcessNames loads groups, processes and users in one batch each, then
 * writes readable names keyed by group name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.Api.Controllers;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers {
    public static class DocumentPropertyFieldValidation {
        /// <summary>
        /// Returns every field error found, or an empty list when the values pass. The required
        /// check reads effectiveValues, so a value the document already holds satisfies it. Format
        /// and duplicate checks read only submittedValues.
        /// </summary>
        public static List<CodingFieldValidationError> Validate(
            DocTypeFieldCollection fields,
            IDictionary<Guid, string> submittedValues,
            IDictionary<Guid, string> effectiveValues,
            Guid documentId,
            ISet<Guid> captureFieldIds
        ) {
            var result = new List<CodingFieldValidationError>();
            // The helpers receive this separate copy rather than the caller's effectiveValues
            // dictionary. It is used to resolve whether a field is required and which dependent
            // value scopes the duplicate search.
            var requiredValues = new Dictionary<Guid, string>(effectiveValues);
            foreach (DocTypeField field in fields) {
                // Fields without an Id and line-item fields are never validated here.
                if (!field.Id.HasValue || (field.IsLineItem ?? false)) continue;
                effectiveValues.TryGetValue(field.Id.Value, out var currentValue);
                // A field is checked for a missing value only when it is in the capture set or was
                // submitted. An untouched, unlisted required field raises no error even when it is
                // empty.
                if (
                    (captureFieldIds.Contains(field.Id.Value) ||
                     submittedValues.ContainsKey(field.Id.Value)) &&
                    DocumentPropertiesHelper.GetFieldIsRequired(field, requiredValues) &&
                    string.IsNullOrEmpty(currentValue)
                ) {
                    result.Add(BulkFieldValidationError(field, "REQUIRED_FIELD", "This required field needs a value"));
                    continue;
                }
                // A missing or empty submitted value ends the checks for that field, so empty
                // values are never format-checked or duplicate-checked.
                if (!submittedValues.TryGetValue(field.Id.Value, out var value) || string.IsNullOrEmpty(value)) {
                    continue;
                }

                // Entry-list fields skip all format checks. NumberStyles.Number allows sign,
                // thousands separators and a decimal point in the current culture but no exponent,
                // so "1e5" is rejected.
                if (!(field.UseEntryList ?? false) && field.DataTypeEnum == DocTypeFieldDataType.Numeric) {
                    if (!decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out _)) {
                        result.Add(BulkFieldValidationError(field, "INVALID_NUMBER", "Enter a valid number"));
                        continue;
                    }
                } else if (!(field.UseEntryList ?? false) && field.DataTypeEnum == DocTypeFieldDataType.Date) {
                    // A date that parses but falls before year 1753 is rejected the same way as
                    // one that does not parse.
                    if (!TryParseDocumentPropertyDate(field, value, out var parsedDate) || parsedDate.Year < 1753) {
                        result.Add(BulkFieldValidationError(field, "INVALID_DATE", "Enter a valid date in the configured format"));
                        continue;
                    }
                } else if (!(field.UseEntryList ?? false) && !MatchesDocumentPropertyTextMask(field, value)) {
                    result.Add(BulkFieldValidationError(field, "INVALID_FORMAT", "Enter a value that matches the configured format"));
                    continue;
                }

                // Duplicate checks run only when the field asks for them and is not
                // auto-incremented.
                if (!(field.CheckForDuplicateValue ?? false) || (field.AutoIncrement ?? false)) continue;

                var duplicateData = CodingFieldValidator.ResolveDependentDuplicateValue(field, requiredValues);
                // The current document's id is passed as an exclusion, so the document's own
                // stored value does not count as a duplicate.
                if (DocumentFieldCollection.GetExistingValueCount(field, value, duplicateData, new List<Guid> { documentId }) > 0) {
                    // With RequireUniqueValue the duplicate is a hard error. Otherwise
                    // CanAcknowledge is true, so the user can confirm the value and keep it.
                    bool requireUnique = (field.RequireUniqueValue ?? false);
                    result.Add(new CodingFieldValidationError {
                        FieldId = field.Id.Value.ToString(),
                        FieldName = field.DisplayName ?? field.Name,
                        Error = "DUPLICATE_VALUE",
                        Message = requireUnique ? "A document with this value already exists; this field does not allow duplicate values" : "A document with this value already exists and requires individual confirmation",
                        CanAcknowledge = !requireUnique
                    });
                }
            }
            return result;

            // Builds an error that leaves CanAcknowledge at its default.
            static CodingFieldValidationError BulkFieldValidationError(DocTypeField field, string code, string message)
                => new CodingFieldValidationError {
                    FieldId = field.Id.Value.ToString(),
                    FieldName = field.DisplayName ?? field.Name,
                    Error = code,
                    Message = message
                };

            // Tries four parses in order and stops at the first success: the configured format in
            // invariant culture, then in current culture, then a fixed month/day/year 12-hour
            // pattern, then the configured format again with separators normalized.
            static bool TryParseDocumentPropertyDate(DocTypeField field, string value, out DateTime parsedDate) {
                var format = field.Format ?? string.Empty;
                if (!string.IsNullOrEmpty(format) && (DateTime.TryParseExact(value, format,
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out parsedDate) ||
                        DateTime.TryParseExact(value, format, System.Globalization.CultureInfo.CurrentCulture,
                        System.Globalization.DateTimeStyles.None, out parsedDate))) return true;
                // This fallback pattern is tried even when the field has no configured format.
                if (DateTime.TryParseExact(value, "MM/dd/yyyy hh:mm:ss tt",
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out parsedDate)) return true;

                if (!string.IsNullOrEmpty(format)) {
                    // Turns '/' and '.' into '-' in both value and format, so a value typed with
                    // dots still matches a slash-separated format.
                    var normalizedValue = value.Replace('/', '-').Replace('.', '-');
                    var normalizedFormat = format.Replace('/', '-').Replace('.', '-');
                    if (DateTime.TryParseExact(normalizedValue, normalizedFormat,
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out parsedDate)) return true;
                }
                // Clears the out value that failed parse attempts left behind.
                parsedDate = default;
                return false;
            }

            // Returns true when the value fits the field's text mask. An empty or unresolvable
            // mask accepts any value.
            static bool MatchesDocumentPropertyTextMask(DocTypeField field, string value) {
                var format = field.Format ?? string.Empty;
                // A format naming a text-format enum member, case-insensitively, is replaced by
                // that member's mask. Unless the field uses a custom mask, other formats are
                // round-tripped through the enum, while custom masks are kept as written.
                if (Enum.TryParse(format, true, out CatalogTextFieldFormat textFormat)) {
                    format = DocTypeField.TextEnum2Format(textFormat);
                } else if (!(field.UseCustomMask ?? false)) {
                    format = DocTypeField.TextEnum2Format(DocTypeField.Format2TextEnum(format));
                }
                if (string.IsNullOrEmpty(format)) return true;

                // Each node holds a regex fragment, whether it is a placeholder, and whether that
                // placeholder is optional.
                var nodes = new List<Tuple<string, bool, bool>>();
                var escaped = false;
                foreach (var ch in format) {
                    // A character after a backslash is always a literal, even if it is a
                    // placeholder letter.
                    if (escaped) {
                        nodes.Add(Tuple.Create(System.Text.RegularExpressions.Regex.Escape(ch.ToString()), false, false));
                        escaped = false;
                    } else if (ch == '\\') {
                        escaped = true;
                    } else if (ch == '>' || ch == '<') {
                        // Case-conversion markers match no character.
                    } else {
                        switch (ch) {
                            case '#':
                            case '0':
                                // Required placeholders accept a space as well as their
                                // characters, so a blank position still counts as filled.
                                nodes.Add(Tuple.Create("[0-9 ]", true, false));
                                break;
                            case '9':
                                nodes.Add(Tuple.Create("[0-9 ]", true, true));
                                break;
                            case 'L':
                                nodes.Add(Tuple.Create("[A-Za-z ]", true, false));
                                break;
                            case '?':
                                nodes.Add(Tuple.Create("[A-Za-z ]", true, true));
                                break;
                            case 'A':
                                nodes.Add(Tuple.Create("[A-Za-z0-9 ]", true, false));
                                break;
                            case 'a':
                                nodes.Add(Tuple.Create("[A-Za-z0-9 ]", true, true));
                                break;
                            case '&':
                                // Matches any printable ASCII character, space through tilde.
                                nodes.Add(Tuple.Create(@"[\x20-\x7E]", true, false));
                                break;
                            case 'C':
                                nodes.Add(Tuple.Create(@"[\x20-\x7E]", true, true));
                                break;
                            default:
                                // Any other character is a literal that the value must contain at
                                // that position.
                                nodes.Add(Tuple.Create(System.Text.RegularExpressions.Regex.Escape(ch.ToString()), false, false));
                                break;
                        }
                    }
                }
                // A trailing lone backslash becomes a literal backslash.
                if (escaped) nodes.Add(Tuple.Create(System.Text.RegularExpressions.Regex.Escape("\\"), false, false));

                // When the mask has no required placeholder, for example "999" or only literals,
                // any value is accepted.
                int lastRequired = nodes.FindLastIndex(node => node.Item2 && !node.Item3);
                if (lastRequired < 0) return true;
                var requiredPattern = new System.Text.StringBuilder();
                // Everything up to the last required placeholder must be present. Optional
                // placeholders in this part get '?'.
                for (var i = 0; i <= lastRequired; i++) {
                    requiredPattern.Append(nodes[i].Item1);
                    if (nodes[i].Item2 && nodes[i].Item3) requiredPattern.Append('?');
                }
                var optionalPattern = new System.Text.StringBuilder();
                for (var i = lastRequired + 1; i < nodes.Count; i++) {
                    optionalPattern.Append(nodes[i].Item1);
                    if (nodes[i].Item2 && nodes[i].Item3) optionalPattern.Append('?');
                }
                // The part after the last required placeholder forms one optional group. For mask
                // "00-99" the nodes are two required digits, '-', then two optional digits, so
                // lastRequired is 1 and the pattern is ^[0-9 ][0-9 ](?:-[0-9 ]?[0-9 ]?)?$. That
                // matches "12" and "12-3" but not "12-345".
                var pattern = "^" + requiredPattern;
                if (optionalPattern.Length > 0) {
                    pattern += "(?:" + optionalPattern + ")?";
                }
                pattern += "$";
                return System.Text.RegularExpressions.Regex.IsMatch(value, pattern, System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            }
        }

        /// <summary>
        /// Returns the first message that blocks the edit, or null when nothing blocks it.
        /// </summary>
        public static string RestrictionError(
            Guid documentId,
            Guid userId,
            DocPropsSettings docPropsSettings,
            IEnumerable<Guid> submittedFieldIds,
            IDictionary<Guid, DocTypeField> fieldsById,
            bool enforceAutoCaptureDateRestriction
        ) {
            var submittedIds = submittedFieldIds.Distinct().ToList();
            // Returns null for an empty submission before any settings or database lookups run.
            if (submittedIds.Count == 0) return null;

            var approvalSettings = new ApprovalProcessSettings();
            // Approval-process restrictions are checked only when the field edit limiter is
            // enabled and the document has approval steps.
            if (approvalSettings.AllowFieldEditLimiter &&
                ApprovalProcessStepCollection.GetCountByDocument(documentId) > 0) {
                var approvalProcesses = new ApprovalProcessCollection();
                // When fully restrictive processes exist for the document, the user must be
                // associated with at least one of them. Otherwise every field is blocked.
                if (approvalProcesses.LoadByDocumentIdAndFullFieldEditingRestriction(documentId)) {
                    var allowsEdit = false;
                    foreach (var approvalProcess in approvalProcesses) {
                        if (ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(userId, documentId, approvalProcess.Id.Value)) {
                            allowsEdit = true;
                            break;
                        }
                    }
                    if (!allowsEdit) return "Approval-process restrictions do not allow these document fields to be edited";
                }
                // A user tied to a field-limiting process who is not its current member is also
                // blocked.
                if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(userId, documentId)) {
                    return "Approval-process restrictions do not allow these document fields to be edited";
                }
                // Each submitted field is checked against the user's queue limitations. The first
                // blocked field ends the check.
                foreach (var fieldId in submittedIds) {
                    if (ApprovalProcessMemberFieldPermissionCollection.DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(fieldId, documentId, userId)) {
                        return "Approval-process restrictions do not allow one or more submitted fields to be edited";
                    }
                }
            }

            // Submitted ids missing from fieldsById are skipped here rather than treated as
            // errors.
            if (enforceAutoCaptureDateRestriction && !docPropsSettings.AllowAutoCaptureDateEdit) {
                foreach (var fieldId in submittedIds) {
                    if (fieldsById.TryGetValue(fieldId, out var field) &&
                        field.DataTypeEnum == DocTypeFieldDataType.Date &&
                        (field.AutoCaptureDate ?? false)
                    ) return "Auto-capture date fields cannot be edited";
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the process name under each group's name, and the user's domain name under the
        /// group name followed by the localized user label.
        /// </summary>
        public static void AddApprovalProcessNames(
            Dictionary<string, string> dFieldsByName,
            Dictionary<Guid, Guid> approvalProcessesFromUi,
            Dictionary<Guid, Guid> approvalProcessUsersFromUi
        ) {
            var groupIds = new List<Guid>();
            var processIds = new List<Guid>();
            var userIds = new List<Guid>();
            foreach (var item in approvalProcessesFromUi) {
                // Entries with an empty process id are ignored. The lists are deduplicated so each
                // id appears once in the batch queries.
                if (item.Value == Guid.Empty) continue;
                if (!groupIds.Contains(item.Key)) groupIds.Add(item.Key);
                if (!processIds.Contains(item.Value)) processIds.Add(item.Value);
                if (approvalProcessUsersFromUi.TryGetValue(item.Key, out var userId) && !userIds.Contains(userId))
                    userIds.Add(userId);
            }
            // Returns early so no queries run when no process was chosen.
            if (groupIds.Count == 0) return;

            var groupsById = new Dictionary<Guid, ApprovalProcessGroup>();
            var groups = new ApprovalProcessGroupCollection();
            groups.Query.Where(groups.Query.Id.In(groupIds.Select(guid => guid.ToString()).ToArray()));
            // Records are matched by id string, and ids that do not load are simply absent from
            // the lookups.
            if (groups.Query.Load()) foreach (var group in groups) if (group.Id.HasValue) groupsById[group.Id.Value] = group;

            var processesById = new Dictionary<Guid, ApprovalProcess>();
            var processes = new ApprovalProcessCollection();
            processes.Query.Where(processes.Query.Id.In(processIds.Select(guid => guid.ToString()).ToArray()));
            if (processes.Query.Load()) foreach (var process in processes) if (process.Id.HasValue) processesById[process.Id.Value] = process;

            var usersById = new Dictionary<Guid, User>();
            // The user query is skipped when no users were chosen.
            if (userIds.Count > 0) {
                var users = new UserCollection();
                users.Query.Where(users.Query.Id.In(userIds.Select(guid => guid.ToString()).ToArray()));
                if (users.Query.Load()) foreach (var user in users) if (user.Id.HasValue) usersById[user.Id.Value] = user;
            }

            foreach (var item in approvalProcessesFromUi) {
                // Keys already present in dFieldsByName are never overwritten. When a group's name
                // is already a key, its user column is skipped too.
                if (item.Value == Guid.Empty || !groupsById.TryGetValue(item.Key, out var group) || dFieldsByName.ContainsKey(group.Name)) continue;
                // When the process did not load, the group's entry is left out, but the user
                // column can still be added.
                if (processesById.TryGetValue(item.Value, out var process))
                    dFieldsByName.Add(group.Name, process.Name);
                if (approvalProcessUsersFromUi.TryGetValue(item.Key, out var userId) && usersById.TryGetValue(userId, out var user)) {
                    var userColumn = group.Name + " " + Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_User;
                    if (!dFieldsByName.ContainsKey(userColumn)) dFieldsByName.Add(userColumn, user.DomainUserName);
                }
            }
        }
    }
}
