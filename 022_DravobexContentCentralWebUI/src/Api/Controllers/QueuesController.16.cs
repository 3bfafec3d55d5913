/*
 * Builds the data a coding-queue screen shows for a scanned document: one DTO per capture field,
 * the approval process groups with their options, and the catalogs the user can choose.
 * BuildCodingFields starts from the document's doc type and loads its capture fields. It fills
 * each field with its stored value, or with the session's last committed value when the settings
 * allow. It then marks key fields, fields with dependent choices and balance-check links.
 * BuildApprovalProcessGroups and GetCodingCatalogOptions load their own data per call, and none of
 * the three methods shares state with the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Script.Serialization;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.Messaging;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using HtmlAgilityPack;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Returns the non-line-item capture fields of the document's doc type as DTOs, in the
        /// order the capture fields load, each with its current value and display and lookup
        /// settings.
        /// </summary>
        private CodingFieldDto[] BuildCodingFields(PostScanDocument psd)
        {
            var docType = psd.UpToDocTypeByDocTypeId;

            // With no doc type or no doc type id there are no fields to describe, so the result is
            // an empty array rather than null.
            if (docType?.Id == null)
                return Array.Empty<CodingFieldDto>();

            // Read twice below: for the committed-value fallback and to gate multi-select
            // drop-downs.
            var docPropsSettings = new DocPropsSettings();

            Dictionary<string, string> lastCommittedValues = null;

            if (docPropsSettings.HoldCommittedValuesInCodingQueue)
            {
                // If no session is available and the lookup throws, the empty catch leaves
                // lastCommittedValues null, and the per-field fallback is then skipped.
                try
                {
                    lastCommittedValues = HttpContext.Current?.Session["session_DocumentPropertiesLastCommitValues"]
                        as Dictionary<string, string>;
                }
                catch
                {
                }
            }

            var allFields = new DocTypeFieldCollection();
            // The load order here becomes the order of the returned array.
            allFields.LoadCaptureFieldsInOrder(docType.Id.Value);

            // Ids of fields that own choice-list filters; used further down to flag a field, or
            // its global field, as having dependent choices.
            var ownerIds = DocTypeFieldChoiceListFilterCollection.LoadOwnerIdsByDocTypeId(docType.Id.Value);
            var storedFields = psd.PostScanDocumentFieldCollectionByPostScanDocumentId;
            var storedSelectionValues = psd.GetFieldSelectionValues();
            var odbcLookupIds = DocumentPropertiesHelper.GetOdbcLookupsDocTypeFieldIds(docType.Id.Value);

            // The helper needs a parent control collection; this one is never read afterwards, and
            // only the returned key field ids are used.
            var parentControl = new ControlCollection(new Control());
            var packetReturnKeyFieldIds = DocumentPropertiesHelper.HandlePacketLookupsReturnKeyFieldIds(
                docType.Id.Value,
                GetCurrentUser()?.Id ?? Guid.Empty,
                DocumentPropertiesHelper.TypeOfField.Regular,
                parentControl);

            // The key-field set is the union of ODBC lookup fields and packet-lookup return key
            // fields; the HashSet drops ids that appear in both lists.
            var displayedKeyDisplayFieldIds = new HashSet<Guid>(odbcLookupIds);

            foreach (var keyFieldId in packetReturnKeyFieldIds)
            {
                displayedKeyDisplayFieldIds.Add(keyFieldId);
            }

            // Maps a line-item field id of this doc type to the id of the field it balances
            // against.
            var balanceCheckLineItemFieldIdMap = new Dictionary<Guid, Guid>();

            var fieldsWithBalanceCheckQuery = new DocTypeFieldCollection();
            // Loads every field that has a balance-check field and belongs either to this doc type
            // or to no doc type (global fields).
            fieldsWithBalanceCheckQuery.Query
                .Select(
                    fieldsWithBalanceCheckQuery.Query.Id,
                    fieldsWithBalanceCheckQuery.Query.BalanceCheckFieldId,
                    fieldsWithBalanceCheckQuery.Query.DocTypeId)
                .Where(fieldsWithBalanceCheckQuery.Query.BalanceCheckFieldId.IsNotNull())
                .Where(
                    fieldsWithBalanceCheckQuery.Query.Or(
                        fieldsWithBalanceCheckQuery.Query.DocTypeId == docType.Id.Value,
                        fieldsWithBalanceCheckQuery.Query.DocTypeId.IsNull()))
                .Load();

            foreach (var fwBalanceCheck in fieldsWithBalanceCheckQuery)
            {
                // A row needs both ids to produce a map entry.
                if (
                    fwBalanceCheck.BalanceCheckFieldId == null ||
                    fwBalanceCheck.Id == null)
                {
                    continue;
                }

                Guid lineItemFieldId;
                Guid balanceCheckFieldId;

                // A global row names global field ids, so both ends are converted to this doc
                // type's own fields through GlobalDocTypeFieldId. For example, global field G1
                // with balance field G2, where the doc type has field L linked to G1 and B linked
                // to G2, gives map[L] = B.
                if (fwBalanceCheck.DocTypeId == null)
                {
                    var lineItemFields = new DocTypeFieldCollection();
                    lineItemFields.Query
                        .Select(lineItemFields.Query.Id)
                        .Where(lineItemFields.Query.DocTypeId == docType.Id.Value)
                        .Where(lineItemFields.Query.GlobalDocTypeFieldId == fwBalanceCheck.Id.Value)
                        .Load();

                    if (lineItemFields.Count == 0)
                    {
                        // No local copy of the global line-item field means no entry for this row.
                        continue;
                    }

                    // If several local fields link to the same global field, only the first loaded
                    // one is used.
                    lineItemFieldId = lineItemFields[0].Id.Value;

                    var balanceCheckLineItemFields = new DocTypeFieldCollection();
                    balanceCheckLineItemFields.Query
                        .Select(balanceCheckLineItemFields.Query.Id)
                        .Where(balanceCheckLineItemFields.Query.DocTypeId == docType.Id.Value)
                        .Where(
                            balanceCheckLineItemFields.Query.GlobalDocTypeFieldId ==
                            fwBalanceCheck.BalanceCheckFieldId.Value)
                        .Load();

                    if (balanceCheckLineItemFields.Count == 0)
                    {
                        // Without a local copy of the balance field the pair is incomplete and is
                        // skipped.
                        continue;
                    }

                    balanceCheckFieldId = balanceCheckLineItemFields[0].Id.Value;
                }
                else
                {
                    lineItemFieldId = fwBalanceCheck.Id.Value;
                    balanceCheckFieldId = fwBalanceCheck.BalanceCheckFieldId.Value;
                }

                // Indexer assignment, so a later row with the same line-item id replaces the
                // earlier one and never throws.
                balanceCheckLineItemFieldIdMap[lineItemFieldId] = balanceCheckFieldId;
            }

            var result = new List<CodingFieldDto>();

            foreach (var docTypeField in allFields)
            {
                // Line-item fields are left out of this list, though their ids can still be keys
                // in the balance-check map.
                if (docTypeField.Id == null || docTypeField.IsLineItem == true)
                {
                    continue;
                }

                var currentValue = string.Empty;

                if (storedFields != null)
                {
                    // Linear search of the stored fields for each doc type field; a stored null
                    // FieldText becomes an empty string.
                    var storedField = storedFields.Cast<PostScanDocumentField>().FirstOrDefault(
                        f => f.DocTypeFieldId == docTypeField.Id);

                    if (storedField != null)
                    {
                        currentValue = storedField.FieldText ?? string.Empty;
                    }
                }

                // The fallback only fills fields that are still empty, and never auto-increment
                // fields, whose values must not be copied between documents.
                if (string.IsNullOrEmpty(currentValue) && docPropsSettings.HoldCommittedValuesInCodingQueue)
                {
                    if (docTypeField.AutoIncrement != true && lastCommittedValues != null &&
                        lastCommittedValues.Count > 0)
                    {
                        // Matches by field name, ignoring case. With no match, FirstOrDefault
                        // returns a default pair whose Key is null, hence the Key check. For
                        // example, an empty "Vendor" with a committed "vendor" = "Acme" gets
                        // "Acme".
                        var matchedFieldValue = lastCommittedValues.FirstOrDefault(
                            fv => string.Equals(
                                fv.Key,
                                docTypeField.Name,
                                StringComparison.OrdinalIgnoreCase));

                        if (matchedFieldValue.Key != null)
                        {
                            currentValue = matchedFieldValue.Value;
                        }
                    }
                }

                // Null settings fall back to plain defaults ("Text", false, empty strings).
                // AllowMultiSelect needs both the global setting and the field's flag.
                // HasDependentChoices is true if the field depends on another field, or if its own
                // id or its global id owns a choice-list filter. BalanceCheckLineItemFieldId stays
                // null when the field is not a key in the map.
                result.Add(
                    new CodingFieldDto
                    {
                        Id = docTypeField.Id.Value.ToString(),
                        Name = docTypeField.Name,
                        DataType = docTypeField.DataType ?? "Text",
                        MultiLineText = docTypeField.MultiLineText ?? false,
                        MultiLineTextHeight = docTypeField.MultiLineTextHeight,
                        IsRequired = docTypeField.RequiredEntry ?? false,
                        MaxLength = docTypeField.Length,
                        DefaultValue = docTypeField.DefaultEntryValue,
                        CurrentValue = currentValue,
                        SelectionValue = Helpers.FieldSelectionApi.Map(
                            docTypeField,
                            storedSelectionValues.ContainsKey(docTypeField.Id.Value)
                                ? storedSelectionValues[docTypeField.Id.Value]
                                : FieldSelectionValue.FromRaw(string.Empty, null)),
                        ListItems = GetFieldOptions(docTypeField),
                        UseEntryList = docTypeField.UseEntryList ?? false,
                        AllowNewEntry = docTypeField.AllowNewEntry ?? false,
                        AddNewEntry = docTypeField.AddNewEntry ?? false,
                        Format = docTypeField.Format ?? string.Empty,
                        UseCustomMask = docTypeField.UseCustomMask ?? false,
                        LeftPad = docTypeField.LeftPad ?? false,
                        LeftPadChar = docTypeField.LeftPadChar ?? string.Empty,
                        RightPad = docTypeField.RightPad ?? false,
                        RightPadChar = docTypeField.RightPadChar ?? string.Empty,
                        AllowMultiSelect = docPropsSettings.AllowMultipleSelectionDropDownLists &&
                                           (docTypeField.AllowMultiSelect ?? false),
                        IsKeyField =
                            docTypeField.Id != null && displayedKeyDisplayFieldIds.Contains(docTypeField.Id.Value),
                        IsContextField = docTypeField.FieContextField ?? false,
                        IsHidden = docTypeField.HideFieldInUI ?? false,
                        FieldChoicesDependOnDocTypeFieldId =
                            docTypeField.FieldChoicesDependOnDocTypeFieldId?.ToString() ?? string.Empty,
                        HasDependentChoices =
                            docTypeField.FieldChoicesDependOnDocTypeFieldId != null ||
                            (docTypeField.Id != null && ownerIds.Contains(docTypeField.Id.Value)) ||
                            (docTypeField.GlobalDocTypeFieldId != null &&
                             ownerIds.Contains(docTypeField.GlobalDocTypeFieldId.Value)),
                        BalanceCheckLineItemFieldId = docTypeField.Id != null &&
                                                      balanceCheckLineItemFieldIdMap.TryGetValue(
                                                          docTypeField.Id.Value,
                                                          out var balanceCheckValue)
                                                          ? balanceCheckValue.ToString()
                                                          : null,
                    });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Lists the approval process groups assignable for a doc type. currentSelections and
        /// currentUsers are keyed by group id; a group missing from either dictionary gets a null
        /// selected member or user.
        /// </summary>
        private List<CodingApprovalProcessGroupDto> BuildApprovalProcessGroups(
            Guid docTypeId,
            Dictionary<Guid, Guid> currentSelections,
            Dictionary<Guid, Guid> currentUsers)
        {
            var result = new List<CodingApprovalProcessGroupDto>();

            var apColl = new ApprovalProcessGroupCollection();
            apColl.LoadForAssignmentByDocType(docTypeId);

            foreach (var apg in apColl)
            {
                if (apg.Id == null)
                {
                    continue;
                }

                var apgDto = new CodingApprovalProcessGroupDto
                {
                    Id = apg.Id.Value.ToString(),
                    Name = apg.Name,
                    RequireAssignment = apg.RequireAssignment ?? false,
                    SelectedMemberId = !currentSelections.ContainsKey(apg.Id.Value)
                        ? null
                        : currentSelections[apg.Id.Value].ToString(),
                    SelectedUserId = !currentUsers.ContainsKey(apg.Id.Value)
                        ? null
                        : currentUsers[apg.Id.Value].ToString(),
                    Options = new List<ApprovalProcessOptionDto>(),
                };

                var apgmColl = new ApprovalProcessGroupMemberCollection();
                // One member load per group.
                apgmColl.LoadByApprovalProcessGroup(apg.Id.Value);

                foreach (var member in apgmColl)
                {
                    if (member.Id == null)
                    {
                        continue;
                    }

                    // A member with no approval process cannot be offered, so it is skipped.
                    if (member.ApprovalProcessId == null)
                    {
                        continue;
                    }

                    var choiceDto = new ApprovalProcessOptionDto
                    {
                        Id = member.Id.Value.ToString(),
                        Name = member.UpToApprovalProcessByApprovalProcessId?.Name ?? "Unknown",
                        RequiresSingleUserSelection = false,
                        SingleUserOptions = new List<ApprovalProcessUserDto>(),
                    };

                    var startingMember = new ApprovalProcessMember();

                    // An option needs a single-user pick only when its process's starting member
                    // loads, is a group, routes to a single user and has a group id; otherwise the
                    // flag stays false and the user list stays empty.
                    if (startingMember.LoadStartingMemberByApprovalProcess(member.ApprovalProcessId.Value) &&
                        startingMember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                        startingMember.GroupMemberRoutingTypeEnum ==
                        ApprovalProcessMember.GroupRoutingType.Single &&
                        startingMember.GroupId != null)
                    {
                        choiceDto.RequiresSingleUserSelection = true;

                        // Users come back ordered by name, so the option list keeps that order.
                        var members =
                            GroupMembershipCollection.LoadByGroupOrderedByName(startingMember.GroupId.Value);

                        foreach (var m in members)
                        {
                            if (m.UserId == null)
                            {
                                continue;
                            }

                            var user = m.UpToUserByUserId;
                            // Missing or disabled users are not offered.
                            if (user == null || user.Disabled == true)
                            {
                                continue;
                            }

                            choiceDto.SingleUserOptions.Add(
                                new ApprovalProcessUserDto
                                {
                                    Id = m.UserId.Value.ToString(),
                                    Name = !string.IsNullOrEmpty(user.FirstName) || !string.IsNullOrEmpty(user.LastName)
                                        ? (user.FirstName + " " + user.LastName).Trim()
                                        : user.UserName,
                                });
                        }
                    }

                    // The option is added even when its single-user list ended up empty.
                    apgDto.Options.Add(choiceDto);
                }

                result.Add(apgDto);
            }

            return result;
        }

        /// <summary>
        /// Returns the catalogs loaded for the user's membership, each listed once. When
        /// ensureCatalogId is given and missing from those, it adds that catalog at the end.
        /// </summary>
        private List<SimpleOptionDto> GetCodingCatalogOptions(
            User user,
            Guid? ensureCatalogId = null)
        {
            var catalogs = new CatalogCollection();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission(
                user,
                "AllowDocAdd",
                false);

            var result = new List<SimpleOptionDto>();
            var seen = new HashSet<Guid>();

            foreach (var catalog in catalogs)
            {
                // A catalog returned more than once keeps only its first occurrence and position.
                if (catalog.Id == null || seen.Contains(catalog.Id.Value))
                    continue;

                seen.Add(catalog.Id.Value);

                result.Add(
                    new SimpleOptionDto
                    {
                        Id = catalog.Id.Value.ToString(),
                        Name = catalog.Name
                    });
            }

            // A catalog id that fails to load is left out silently. The extra entry makes the
            // given catalog appear among the options even when the membership load did not return
            // it.
            if (ensureCatalogId.HasValue && !seen.Contains(ensureCatalogId.Value))
            {
                var selected = new Catalog();
                if (selected.LoadByPrimaryKey(ensureCatalogId.Value))
                {
                    result.Add(
                        new SimpleOptionDto
                        {
                            Id = selected.Id.Value.ToString(),
                            Name = selected.Name
                        });
                }
            }

            return result;
        }
    }
}
