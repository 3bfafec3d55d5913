/*
 * Records which workflow actions and triggers still use a catalog's approval-process groups, so
 * that deleting the catalog can be refused with a readable message. The message lists each
 * dependency with an admin editor link and a scope label. Both Add methods write into a list and a
 * seen-key set owned by the caller, so each group/object/rule combination is recorded once across
 * repeated calls. Each of them calls ResolveExternalWorkflowScope and then BuildWorkflowScopeName,
 * and BuildCatalogDependencyReason turns the finished list into the refusal text. The other
 * helpers decide whether a document type may be deleted, split stored field choices, and supply
 * fixed dropdown options for zonal recognition. They also gather the users eligible for a doc
 * type's post-scan queue and copy or clear duplicate-check mappings across sibling fields.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using GdPicture14;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Records one workflow action that uses the approval-process group, either directly or
        /// through a rule. The scope doc type is taken from the rule first and then from the
        /// action. Any doc type listed in deletingDocTypeIds is skipped, since it goes away with
        /// the catalog.
        /// </summary>
        private static void AddApprovalGroupWorkflowActionDependency(
            ICollection<CatalogDeletionDependencyResponse> dependencies,
            ISet<string> seen,
            Guid deletingCatalogId,
            ISet<Guid> deletingDocTypeIds,
            ApprovalProcessGroup approvalGroup,
            WorkflowAction action,
            WorkflowRule rule)
        {
            // Group, action and rule ids are written in "N" form, and a missing id falls back to
            // the default Guid. A null rule becomes "none", so the same action reached once
            // without a rule and once through a rule gives two separate entries.
            var dedupeKey = "approval-group-action:" + approvalGroup.Id.GetValueOrDefault().ToString("N") + ":" + action.Id.GetValueOrDefault().ToString("N") + ":" + (rule == null ? "none" : rule.Id.GetValueOrDefault().ToString("N"));
            // ISet.Add returns false for a key already present, so a repeat returns here before
            // any database load or URL building.
            if (!seen.Add(dedupeKey))
            {
                return;
            }

            Guid? scopeDocTypeId = null;
            // If the rule's doc type is being deleted, this falls through to the action's doc
            // type. If that one is also being deleted or absent, the scope stays null and the
            // dependency is treated as not tied to a doc type.
            if (rule != null && rule.DocTypeId.HasValue && !deletingDocTypeIds.Contains(rule.DocTypeId.Value))
            {
                scopeDocTypeId = rule.DocTypeId;
            }
            else if (action.DocTypeId.HasValue && !deletingDocTypeIds.Contains(action.DocTypeId.Value))
            {
                scopeDocTypeId = action.DocTypeId;
            }

            // The catalog id and the names come back through out parameters. The catalog id stays
            // null when it would only point at the catalog being deleted.
            ResolveExternalWorkflowScope(deletingCatalogId, scopeDocTypeId, action.CatalogId, out var scopeCatalogId, out var scopeCatalogName, out var scopeDocTypeName);

            string editorUrl;
            // A rule with an id links to the rule editor; otherwise the link goes to the action
            // editor. Example: rule R on surviving doc type D in another catalog C gives
            // ...RuleDetails.aspx?id=R&docTypeId=D&catalogId=C. With no doc-type scope, the global
            // workflow page is used with only the id.
            if (rule != null && rule.Id.HasValue)
            {
                editorUrl = scopeDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRuleDetails.aspx?id={0}&docTypeId={1}{2}",
                        rule.Id.Value,
                        scopeDocTypeId.Value,
                        scopeCatalogId.HasValue ? "&catalogId=" + scopeCatalogId.Value : "")
                    : "/Admin/Workflow/AdminWorkflowRuleDetails.aspx?id=" + rule.Id.Value;
            }
            else
            {
                editorUrl = scopeDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx?id={0}&docTypeId={1}{2}",
                        action.Id.Value,
                        scopeDocTypeId.Value,
                        scopeCatalogId.HasValue ? "&catalogId=" + scopeCatalogId.Value : "")
                    : "/Admin/Workflow/AdminWorkflowActionDetails.aspx?id=" + action.Id.Value;
            }

            // Each entry names just this one group. A group reached again through a different
            // action or rule gets its own entry rather than being merged.
            dependencies.Add(new CatalogDeletionDependencyResponse
            {
                DependencyType = "ApprovalProcessGroupWorkflowAction",
                ActionId = action.Id,
                ActionName = action.Name,
                RuleId = rule?.Id,
                RuleName = rule?.Name,
                ApprovalProcessGroupNames = new List<string> { approvalGroup.Name },
                CatalogId = scopeCatalogId,
                CatalogName = scopeCatalogName,
                DocTypeId = scopeDocTypeId,
                DocTypeName = scopeDocTypeName,
                ScopeName = BuildWorkflowScopeName(scopeCatalogName, scopeDocTypeName),
                EditorUrl = editorUrl
            });
        }

        /// <summary>
        /// Same steps as the action version but for triggers. The distinct "approval-group-trigger"
        /// key prefix keeps a trigger from colliding in the shared seen set with an action that has
        /// the same ids.
        /// </summary>
        private static void AddApprovalGroupWorkflowTriggerDependency(
            ICollection<CatalogDeletionDependencyResponse> dependencies,
            ISet<string> seen,
            Guid deletingCatalogId,
            ISet<Guid> deletingDocTypeIds,
            ApprovalProcessGroup approvalGroup,
            WorkflowTrigger trigger,
            WorkflowRule rule)
        {
            var dedupeKey = "approval-group-trigger:" + approvalGroup.Id.GetValueOrDefault().ToString("N") + ":" + trigger.Id.GetValueOrDefault().ToString("N") + ":" + (rule == null ? "none" : rule.Id.GetValueOrDefault().ToString("N"));
            if (!seen.Add(dedupeKey))
            {
                return;
            }

            Guid? scopeDocTypeId = null;
            if (rule != null && rule.DocTypeId.HasValue && !deletingDocTypeIds.Contains(rule.DocTypeId.Value))
            {
                scopeDocTypeId = rule.DocTypeId;
            }
            else if (trigger.DocTypeId.HasValue && !deletingDocTypeIds.Contains(trigger.DocTypeId.Value))
            {
                scopeDocTypeId = trigger.DocTypeId;
            }

            // trigger.CatalogId only matters when no doc-type scope was found, because a resolved
            // doc type supplies its own catalog.
            ResolveExternalWorkflowScope(deletingCatalogId, scopeDocTypeId, trigger.CatalogId, out var scopeCatalogId, out var scopeCatalogName, out var scopeDocTypeName);

            string editorUrl;
            if (rule != null && rule.Id.HasValue)
            {
                editorUrl = scopeDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRuleDetails.aspx?id={0}&docTypeId={1}{2}",
                        rule.Id.Value,
                        scopeDocTypeId.Value,
                        scopeCatalogId.HasValue ? "&catalogId=" + scopeCatalogId.Value : "")
                    : "/Admin/Workflow/AdminWorkflowRuleDetails.aspx?id=" + rule.Id.Value;
            }
            else
            {
                editorUrl = scopeDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx?id={0}&docTypeId={1}{2}",
                        trigger.Id.Value,
                        scopeDocTypeId.Value,
                        scopeCatalogId.HasValue ? "&catalogId=" + scopeCatalogId.Value : "")
                    : "/Admin/Workflow/AdminWorkflowTriggerDetails.aspx?id=" + trigger.Id.Value;
            }

            dependencies.Add(new CatalogDeletionDependencyResponse
            {
                DependencyType = "ApprovalProcessGroupWorkflowTrigger",
                TriggerId = trigger.Id,
                TriggerName = trigger.Name,
                RuleId = rule?.Id,
                RuleName = rule?.Name,
                ApprovalProcessGroupNames = new List<string> { approvalGroup.Name },
                CatalogId = scopeCatalogId,
                CatalogName = scopeCatalogName,
                DocTypeId = scopeDocTypeId,
                DocTypeName = scopeDocTypeName,
                ScopeName = BuildWorkflowScopeName(scopeCatalogName, scopeDocTypeName),
                EditorUrl = editorUrl
            });
        }

        /// <summary>
        /// Works out where a dependency lives outside the catalog being deleted. All outputs start
        /// null. When a doc type is given, its own catalog is used and objectCatalogId is ignored;
        /// otherwise objectCatalogId is used. Either way the deleting catalog is never reported as
        /// the scope.
        /// </summary>
        private static void ResolveExternalWorkflowScope(
            Guid deletingCatalogId,
            Guid? scopeDocTypeId,
            Guid? objectCatalogId,
            out Guid? scopeCatalogId,
            out string scopeCatalogName,
            out string scopeDocTypeName)
        {
            scopeCatalogId = null;
            scopeCatalogName = null;
            scopeDocTypeName = null;

            if (scopeDocTypeId.HasValue)
            {
                var scopedDocType = new DocType();
                // If the doc type fails to load, every output stays null and objectCatalogId is
                // not tried as a fallback.
                if (scopedDocType.LoadByPrimaryKey(scopeDocTypeId.Value))
                {
                    scopeDocTypeName = scopedDocType.Name;
                    if (scopedDocType.CatalogId.HasValue && scopedDocType.CatalogId.Value != deletingCatalogId)
                    {
                        scopeCatalogId = scopedDocType.CatalogId;
                    }
                }
            }
            else if (objectCatalogId.HasValue && objectCatalogId.Value != deletingCatalogId)
            {
                scopeCatalogId = objectCatalogId;
            }

            // If the catalog load fails, scopeCatalogId stays set but its name stays null, so the
            // scope label shows only the doc type name, or "Global workflow".
            if (scopeCatalogId.HasValue)
            {
                var scopedCatalog = new Catalog();
                if (scopedCatalog.LoadByPrimaryKey(scopeCatalogId.Value))
                {
                    scopeCatalogName = scopedCatalog.Name;
                }
            }
        }

        /// <summary>
        /// Example: "Sales" and "Invoice" give "Sales / Invoice"; only "Invoice" gives "Invoice";
        /// both null gives "Global workflow".
        /// </summary>
        private static string BuildWorkflowScopeName(string catalogName, string docTypeName)
        {
            if (catalogName != null && docTypeName != null)
            {
                return catalogName + " / " + docTypeName;
            }

            return docTypeName ?? catalogName ?? "Global workflow";
        }

        /// <summary>
        /// The examples are the first three entries in collection order. Each is labelled by the
        /// first non-null of rule, action, trigger or approval-process name. Example: 5
        /// dependencies give three quoted examples followed by " and 2 more". An empty collection
        /// still produces the sentence, with a count of 0 and no examples.
        /// </summary>
        private static string BuildCatalogDependencyReason(ICollection<CatalogDeletionDependencyResponse> dependencies)
        {
            var examples = dependencies
                .Take(3)
                .Select(d => string.Format("'{0}' in {1}", d.RuleName ?? d.ActionName ?? d.TriggerName ?? d.ApprovalProcessName ?? "dependency", d.ScopeName ?? "Global workflow"));
            var suffix = dependencies.Count > 3 ? string.Format(" and {0} more", dependencies.Count - 3) : "";

            return string.Format(
                "Cannot delete this catalog because its templates or approval-process groups are used by {0} workflow dependency/dependencies: {1}{2}. Open the listed workflow rules, actions, triggers, or approval processes and remove those references first.",
                dependencies.Count,
                string.Join(", ", examples),
                suffix);
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so the later counts are not
        /// queried once an earlier check fails. On success the reason is left as an empty string.
        /// </summary>
        private bool CanDeleteDocType(DocType docType, Catalog catalog, bool isAdmin, out string canDeleteReason)
        {
            canDeleteReason = "";
            if (catalog.DefaultDocTypeId == docType.Id.Value)
            {
                canDeleteReason = "Cannot delete the default document type. Set a different default first.";
                return false;
            }

            // Filed documents are counted separately from coding-queue items. Either count being
            // above zero blocks deletion, and each gives its own reason.
            var docCount = GetDocTypeDocumentCount(docType.Id.Value);
            if (docCount > 0)
            {
                canDeleteReason = $"Document type contains {docCount} document(s). Remove all documents before deleting.";
                return false;
            }

            var postScanCount = GetDocTypePostScanDocumentCount(docType.Id.Value);
            if (postScanCount > 0)
            {
                canDeleteReason = $"Document type contains {postScanCount} coding-queue item(s). Commit, move, or delete those items before deleting.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splitting on both CR and LF and dropping empty entries makes "A\r\nB" and "A\nB" both
        /// give ["A","B"]. Entries are not trimmed, so surrounding spaces stay. A null or empty
        /// input gives a new empty list.
        /// </summary>
        private List<string> ParseFieldChoices(string fieldChoices)
        {
            if (string.IsNullOrEmpty(fieldChoices))
                return new List<string>();

            return fieldChoices.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Value is the enum member's name and Label is the display text, so whatever reads the
        /// selection back has to parse the name.
        /// </summary>
        private static List<EnumOptionResponse> BuildZonalRecognitionTypeOptions()
        {
            return new List<EnumOptionResponse>
            {
                new EnumOptionResponse { Value = ZonalRecognitionType.Ocr.ToString(), Label = "OCR" },
                new EnumOptionResponse { Value = ZonalRecognitionType.Barcode.ToString(), Label = "Custom Barcode" }
            };
        }

        private static List<EnumOptionResponse> BuildZonalConditionOperatorOptions()
        {
            return new List<EnumOptionResponse>
            {
                new EnumOptionResponse { Value = RecognitionZoneConditionOperator.Equals.ToString(), Label = "Equals" },
                new EnumOptionResponse { Value = RecognitionZoneConditionOperator.Contains.ToString(), Label = "Contains" }
            };
        }

        /// <summary>
        /// Each value is GdImage's own string form of a barcode type, so reading a stored value
        /// back must use GdImage's matching conversion, not the label.
        /// </summary>
        private static List<EnumOptionResponse> BuildZonalBarcodeTypeOptions()
        {
            return new List<EnumOptionResponse>
            {
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Any), Label = "Any" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Codabar), Label = "Codabar" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Code128), Label = "Code 128" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Code39), Label = "Code 3 of 9" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Ean13), Label = "EAN-13" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Ean8), Label = "EAN-8" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Industrial2of5), Label = "Industrial 2 of 5 (Code 25)" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Interleaved2of5), Label = "Interleaved 2 of 5" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Matrix2of5), Label = "Matrix 2 of 5" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.UpcA), Label = "UPC-A" },
                new EnumOptionResponse { Value = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.UpcE), Label = "UPC-E" }
            };
        }

        /// <summary>
        /// Collects users who hold a permission on the doc type, either directly or as members of a
        /// permitted group. The result is sorted case-insensitively by DomainUserName. The out set
        /// holds exactly the ids of the users that loaded successfully, for the caller to check
        /// against.
        /// </summary>
        private List<PostScanQueueUserItemResponse> BuildPostScanQueueUsers(Guid docTypeId, out HashSet<Guid> eligibleUserIds)
        {
            var localEligibleUserIds = new HashSet<Guid>();
            var users = new List<PostScanQueueUserItemResponse>();
            var docTypePermissions = new DocTypePermissionCollection();
            docTypePermissions.LoadByDocType(docTypeId);

            // The set does two jobs: it deduplicates and it records eligibility. A user reached
            // both directly and through a group is loaded only once. When a load fails the id is
            // removed again, so the set still matches the list and a later occurrence of that id
            // retries the load.
            Action<Guid> addUser = userId =>
            {
                if (!localEligibleUserIds.Add(userId))
                {
                    return;
                }

                var user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    localEligibleUserIds.Remove(userId);
                    return;
                }

                users.Add(new PostScanQueueUserItemResponse
                {
                    Id = user.Id.Value.ToString(),
                    Name = user.DomainUserName
                });
            };

            foreach (var docTypePermission in docTypePermissions)
            {
                // Permission entries of other types, or whose matching id is empty, are skipped
                // without being reported.
                if (docTypePermission.TypeEnum == GuidType.User && docTypePermission.UserId.HasValue)
                {
                    addUser(docTypePermission.UserId.Value);
                    continue;
                }

                if (docTypePermission.TypeEnum == GuidType.Group && docTypePermission.GroupId.HasValue)
                {
                    var groupMemberships = GroupMembershipCollection.LoadByGroupOrderedByName(docTypePermission.GroupId.Value);
                    foreach (var groupMembership in groupMemberships)
                    {
                        if (groupMembership.UserId.HasValue)
                        {
                            addUser(groupMembership.UserId.Value);
                        }
                    }
                }
            }

            // A lambda cannot capture an out parameter, so the lambda works on a local set that is
            // assigned to the out parameter only at the end.
            eligibleUserIds = localEligibleUserIds;
            return users.OrderBy(user => user.Name, StringComparer.InvariantCultureIgnoreCase).ToList();
        }

        /// <summary>
        /// Keeps the duplicate-value check consistent across sibling fields. Fields named in the
        /// new mappings get the checkbox and the same four mapping values; fields named before but
        /// not now are cleared. Example: editing "Invoice" with old {"Vendor","Amount"}, vendor
        /// "Vendor", refNumber "Invoice" and amount "Total" gives new {"Vendor","Total"} and clear
        /// {"Amount"}.
        /// </summary>
        private void PropagateQBDuplicateSettings(
            DocTypeField editField,
            bool isGlobalField,
            Guid? docTypeId,
            string vendor,
            string refNumber,
            string txnDate,
            string amount,
            HashSet<string> oldMappedFieldNames)
        {
            // Collect all new mapped field names being selected
            var newMappedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(vendor)) newMappedFieldNames.Add(vendor);
            if (!string.IsNullOrEmpty(refNumber)) newMappedFieldNames.Add(refNumber);
            if (!string.IsNullOrEmpty(txnDate)) newMappedFieldNames.Add(txnDate);
            if (!string.IsNullOrEmpty(amount)) newMappedFieldNames.Add(amount);

            // Remove the current field's own name
            newMappedFieldNames.Remove(editField.Name);

            // Fields that were mapped before but are no longer — need clearing
            var fieldNamesToClear = new HashSet<string>(oldMappedFieldNames, StringComparer.OrdinalIgnoreCase);
            // The copy uses OrdinalIgnoreCase, so names are matched case-insensitively even if
            // oldMappedFieldNames was built with another comparer. A name that is still mapped is
            // never cleared.
            fieldNamesToClear.ExceptWith(newMappedFieldNames);

            if (newMappedFieldNames.Count == 0 && fieldNamesToClear.Count == 0)
                return; // No changes needed — no propagation needed

            // Load sibling fields
            var siblings = new DocTypeFieldCollection();
            // Global fields look for siblings among the global fields. Other fields need a doc
            // type, and without one nothing is propagated.
            if (isGlobalField)
                siblings.LoadGlobalFields(DocTypeFieldLineItemType.Both);
            else if (docTypeId.HasValue)
                siblings.LoadByDocTypeIdAndFieldType(docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both);
            else
                return;

            var fieldsNeedingCheckbox = new List<Guid>();
            var fieldsNeedingClear = new List<Guid>();
            foreach (DocTypeField sibling in siblings)
            {
                // Siblings are matched by name, and the edited field itself is excluded by id. The
                // new-mapping test comes first, although the clear set cannot contain a new name
                // anyway.
                if (sibling.Id.HasValue && sibling.Id != editField.Id)
                {
                    if (newMappedFieldNames.Contains(sibling.Name))
                    {
                        // This sibling is mapped to one of our fields — ensure its checkbox is checked
                        fieldsNeedingCheckbox.Add(sibling.Id.Value);
                    }
                    else if (fieldNamesToClear.Contains(sibling.Name))
                    {
                        // This sibling was mapped but is no longer — clear its checkbox + mapping fields
                        fieldsNeedingClear.Add(sibling.Id.Value);
                    }
                }
            }

            // Each sibling is reloaded by id and saved on its own, and one that fails to load is
            // skipped silently. It receives all four values exactly as passed in, including the
            // empty ones.
            foreach (var id in fieldsNeedingCheckbox)
            {
                var sibling = new DocTypeField();
                if (!sibling.LoadByPrimaryKey(id))
                    continue;

                sibling.CheckForQuickBooksDuplicateValue = true;
                sibling.QBFieldMappingVendor = vendor;
                sibling.QBFieldMappingRefNumber = refNumber;
                sibling.QBFieldMappingTxnDate = txnDate;
                sibling.QBFieldMappingAmount = amount;
                sibling.Save();
            }

            // Clearing turns the checkbox off and nulls all four mappings, even if the sibling had
            // been mapped from a different field.
            foreach (var id in fieldsNeedingClear)
            {
                var sibling = new DocTypeField();
                if (!sibling.LoadByPrimaryKey(id))
                    continue;

                sibling.CheckForQuickBooksDuplicateValue = false;
                sibling.QBFieldMappingVendor = null;
                sibling.QBFieldMappingRefNumber = null;
                sibling.QBFieldMappingTxnDate = null;
                sibling.QBFieldMappingAmount = null;
                sibling.Save();
            }
        }
    }
}
