/*
 * Finds workflow and approval configuration scoped outside a catalog that still refers to message
 * templates or approval process groups reached from that catalog's doc types.
 * GetCatalogDeletionDependencies walks each doc type of the catalog and tests every referencing
 * workflow action, rule, trigger and approval process against the set of doc type ids being
 * deleted. It hands each outside reference to one of the Add...Dependency helpers. The helpers
 * share the caller's result list and a set of string keys, so a reference reached through several
 * paths is recorded once. Each helper loads the related doc type and catalog by primary key to
 * fill in names, builds an admin editor URL and a display scope, and appends one
 * CatalogDeletionDependencyResponse; the caller then sorts the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Returns one entry per outside reference, sorted. The catalog must have an Id, because
        /// catalog.Id.Value is read throughout and throws InvalidOperationException when empty. An
        /// item counts as inside when its doc type is in deletingDocTypeIds or, for actions and
        /// triggers, when it is attached straight to this catalog; an item with neither counts as
        /// outside.
        /// </summary>
        private List<CatalogDeletionDependencyResponse> GetCatalogDeletionDependencies(BusinessObjects.Catalog catalog) {
            List<CatalogDeletionDependencyResponse> dependencies = new List<CatalogDeletionDependencyResponse>();
            // Passed to every helper call. Each helper adds its own key and returns early when the
            // key is already present, so a combination reached through two doc types or two paths
            // appears once.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Doc types without an Id are skipped. This set is the only doc type test for whether
            // a rule, action, trigger or approval process belongs to the catalog being deleted.
            HashSet<Guid> deletingDocTypeIds = new HashSet<Guid>(
                catalog.DocTypeCollectionByCatalogId.Cast<BusinessObjects.DocType>()
                    .Where(docType => docType.Id.HasValue)
                    .Select(docType => docType.Id.Value));

            // Only doc types reached through the catalog's own collection are walked, so
            // references are found from the inside items outward.
            foreach (BusinessObjects.DocType docType in catalog.DocTypeCollectionByCatalogId) {
                foreach (BusinessObjects.MessageTemplate template in docType.MessageTemplateCollectionByDocTypeId) {
                    foreach (BusinessObjects.WorkflowAction action in template.WorkflowActionCollectionByMessageTemplateId) {
                        // An action is inside when its doc type is one being deleted or when its
                        // CatalogId is this catalog.
                        bool actionBelongsToDeletingCatalog =
                            (action.DocTypeId.HasValue && deletingDocTypeIds.Contains(action.DocTypeId.Value)) ||
                            (action.CatalogId.HasValue && action.CatalogId.Value == catalog.Id.Value);
                        BusinessObjects.WorkflowRuleActionCollection ruleActions = action.WorkflowRuleActionCollectionByWorkflowActionId;

                        // An action with no rules is reported on its own, with rule passed as
                        // null, only when it lives outside. An inside action with no rules goes
                        // with the catalog and needs no entry.
                        if (ruleActions.Count == 0) {
                            if (!actionBelongsToDeletingCatalog) {
                                AddCatalogDeletionDependency(dependencies, seen, catalog.Id.Value, deletingDocTypeIds, template, action, null);
                            }
                            continue;
                        }

                        // A rule/action pair is reported when either side is outside. Examples are
                        // an inside action used by another doc type's rule, or an outside action
                        // used by an inside rule. Only a pair with both sides inside is skipped.
                        foreach (BusinessObjects.WorkflowRuleAction ruleAction in ruleActions) {
                            BusinessObjects.WorkflowRule rule = ruleAction.UpToWorkflowRuleByWorkflowRuleId;
                            // A null rule counts as outside, so the pair is reported with rule
                            // null, the same shape as an action without rules.
                            bool ruleBelongsToDeletingCatalog =
                                rule != null &&
                                rule.DocTypeId.HasValue &&
                                deletingDocTypeIds.Contains(rule.DocTypeId.Value);

                            if (!actionBelongsToDeletingCatalog || !ruleBelongsToDeletingCatalog) {
                                AddCatalogDeletionDependency(dependencies, seen, catalog.Id.Value, deletingDocTypeIds, template, action, rule);
                            }
                        }
                    }

                    // Built fresh for each template. Keying by Id merges a process that refers to
                    // the template through several of the five collections below into one entry,
                    // and processes without an Id never enter it.
                    Dictionary<Guid, BusinessObjects.ApprovalProcess> approvalProcessesById = new Dictionary<Guid, BusinessObjects.ApprovalProcess>();
                    AddApprovalProcessesById(approvalProcessesById, template.ApprovalProcessCollectionByDeadlineMessageTemplateId);
                    AddApprovalProcessesById(approvalProcessesById, template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId);
                    AddApprovalProcessesById(approvalProcessesById, template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId);
                    AddApprovalProcessesByMember(approvalProcessesById, template.ApprovalProcessMemberCollectionByArrivalMessageTemplateId);
                    AddApprovalProcessesByMember(approvalProcessesById, template.ApprovalProcessMemberCollectionByDeadlineMessageTemplateId);

                    // A process with no DocTypeId can never be inside, so it is always reported.
                    foreach (BusinessObjects.ApprovalProcess approvalProcess in approvalProcessesById.Values) {
                        bool approvalProcessBelongsToDeletingCatalog = approvalProcess.DocTypeId.HasValue && deletingDocTypeIds.Contains(approvalProcess.DocTypeId.Value);
                        if (!approvalProcessBelongsToDeletingCatalog) {
                            AddApprovalProcessDeletionDependency(dependencies, seen, catalog.Id.Value, template, approvalProcess);
                        }
                    }
                }

                // Approval process groups hang off the doc type itself rather than a template.
                // Their member processes, workflow actions and triggers are checked by the same
                // inside/outside rules.
                foreach (BusinessObjects.ApprovalProcessGroup approvalGroup in docType.ApprovalProcessGroupCollectionByDocTypeId) {
                    foreach (BusinessObjects.ApprovalProcessGroupMember member in approvalGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId) {
                        BusinessObjects.ApprovalProcess approvalProcess = member.UpToApprovalProcessByApprovalProcessId;
                        bool approvalProcessBelongsToDeletingCatalog =
                            approvalProcess != null &&
                            approvalProcess.DocTypeId.HasValue &&
                            deletingDocTypeIds.Contains(approvalProcess.DocTypeId.Value);

                        // Null member processes and processes without an Id are skipped, since
                        // AddApprovalGroupDeletionDependency reads approvalProcess.Id.Value for
                        // its editor URL.
                        if (!approvalProcessBelongsToDeletingCatalog && approvalProcess != null && approvalProcess.Id.HasValue) {
                            AddApprovalGroupDeletionDependency(dependencies, seen, catalog.Id.Value, approvalGroup, approvalProcess);
                        }
                    }

                    // Same tests as the template actions above, but reported through
                    // AddApprovalGroupWorkflowActionDependency with the group in place of a
                    // template.
                    foreach (BusinessObjects.WorkflowAction action in approvalGroup.WorkflowActionCollectionByApprovalProcessGroupId) {
                        bool actionBelongsToDeletingCatalog =
                            (action.DocTypeId.HasValue && deletingDocTypeIds.Contains(action.DocTypeId.Value)) ||
                            (action.CatalogId.HasValue && action.CatalogId.Value == catalog.Id.Value);
                        BusinessObjects.WorkflowRuleActionCollection ruleActions = action.WorkflowRuleActionCollectionByWorkflowActionId;

                        // An action without rules is reported only when it is outside; the
                        // continue skips the empty rule loop.
                        if (ruleActions.Count == 0) {
                            if (!actionBelongsToDeletingCatalog) {
                                AddApprovalGroupWorkflowActionDependency(
                                    dependencies,
                                    seen,
                                    catalog.Id.Value,
                                    deletingDocTypeIds,
                                    approvalGroup,
                                    action,
                                    null
                                );
                            }
                            continue;
                        }

                        foreach (BusinessObjects.WorkflowRuleAction ruleAction in ruleActions) {
                            BusinessObjects.WorkflowRule rule = ruleAction.UpToWorkflowRuleByWorkflowRuleId;
                            bool ruleBelongsToDeletingCatalog =
                                rule != null &&
                                rule.DocTypeId.HasValue &&
                                deletingDocTypeIds.Contains(rule.DocTypeId.Value);

                            if (!actionBelongsToDeletingCatalog || !ruleBelongsToDeletingCatalog) {
                                AddApprovalGroupWorkflowActionDependency(
                                    dependencies,
                                    seen,
                                    catalog.Id.Value,
                                    deletingDocTypeIds,
                                    approvalGroup,
                                    action,
                                    rule
                                );
                            }
                        }
                    }

                    // Triggers follow the action pattern. A trigger is inside by doc type or by a
                    // direct catalog match, a trigger without rules is reported only when outside,
                    // and a trigger/rule pair is skipped only when both sides are inside.
                    foreach (BusinessObjects.WorkflowTrigger trigger in approvalGroup.WorkflowTriggerCollectionByApprovalProcessGroupId) {
                        bool triggerBelongsToDeletingCatalog =
                            (trigger.DocTypeId.HasValue && deletingDocTypeIds.Contains(trigger.DocTypeId.Value)) ||
                            (trigger.CatalogId.HasValue && trigger.CatalogId.Value == catalog.Id.Value);
                        BusinessObjects.WorkflowRuleTriggerCollection ruleTriggers = trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId;

                        if (ruleTriggers.Count == 0) {
                            if (!triggerBelongsToDeletingCatalog) {
                                AddApprovalGroupWorkflowTriggerDependency(
                                    dependencies,
                                    seen,
                                    catalog.Id.Value,
                                    deletingDocTypeIds,
                                    approvalGroup,
                                    trigger,
                                    null
                                );
                            }
                            continue;
                        }

                        foreach (BusinessObjects.WorkflowRuleTrigger ruleTrigger in ruleTriggers) {
                            BusinessObjects.WorkflowRule rule = ruleTrigger.UpToWorkflowRuleByWorkflowRuleId;
                            bool ruleBelongsToDeletingCatalog =
                                rule != null &&
                                rule.DocTypeId.HasValue &&
                                deletingDocTypeIds.Contains(rule.DocTypeId.Value);

                            if (!triggerBelongsToDeletingCatalog || !ruleBelongsToDeletingCatalog) {
                                AddApprovalGroupWorkflowTriggerDependency(
                                    dependencies,
                                    seen,
                                    catalog.Id.Value,
                                    deletingDocTypeIds,
                                    approvalGroup,
                                    trigger,
                                    rule
                                );
                            }
                        }
                    }
                }
            }

            // OrderBy and ThenBy are stable and use the default string comparer. Null catalog and
            // doc type names sort as empty, so entries with no related catalog come first. The
            // last key takes the first non-null of rule, action, trigger and approval process
            // name, so a rule entry sorts by rule name rather than action name.
            return dependencies
                .OrderBy(dependency => dependency.CatalogName ?? "")
                .ThenBy(dependency => dependency.DocTypeName ?? "")
                .ThenBy(dependency => dependency.RuleName ?? dependency.ActionName ?? dependency.TriggerName ?? dependency.ApprovalProcessName)
                .ToList();
        }

        /// <summary>
        /// Copies processes that have an Id into destination, keyed by Id. A later process with the
        /// same Id replaces the earlier one, and processes without an Id are dropped.
        /// </summary>
        private static void AddApprovalProcessesById(
            IDictionary<Guid, BusinessObjects.ApprovalProcess> destination,
            BusinessObjects.ApprovalProcessCollection source
        ) {
            foreach (BusinessObjects.ApprovalProcess approvalProcess in source) {
                if (approvalProcess.Id.HasValue) {
                    destination[approvalProcess.Id.Value] = approvalProcess;
                }
            }
        }

        /// <summary>
        /// Works like AddApprovalProcessesById, but reaches each process through a member row.
        /// Members whose process is null or has no Id add nothing.
        /// </summary>
        private static void AddApprovalProcessesByMember(
            IDictionary<Guid, BusinessObjects.ApprovalProcess> destination,
            BusinessObjects.ApprovalProcessMemberCollection source
        ) {
            foreach (BusinessObjects.ApprovalProcessMember member in source) {
                BusinessObjects.ApprovalProcess approvalProcess = member.UpToApprovalProcessByApprovalProcessId;
                if (approvalProcess != null && approvalProcess.Id.HasValue) {
                    destination[approvalProcess.Id.Value] = approvalProcess;
                }
            }
        }

        /// <summary>
        /// Records one template/action/rule reference, with rule null for an action that has no
        /// rules. Related names come from fresh LoadByPrimaryKey calls, so each new entry can cost
        /// up to two loads.
        /// </summary>
        private static void AddCatalogDeletionDependency(
            ICollection<CatalogDeletionDependencyResponse> dependencies,
            ISet<string> seen,
            Guid deletingCatalogId,
            ISet<Guid> deletingDocTypeIds,
            BusinessObjects.MessageTemplate template,
            BusinessObjects.WorkflowAction action,
            BusinessObjects.WorkflowRule rule
        ) {
            // The key is the template, action and rule ids in "N" format, which is 32 hex digits
            // with no hyphens, joined by colons. It uses "none" in place of a rule id, so the
            // no-rule case and the null-rule case share one key.
            string dependencyKey = template.Id.GetValueOrDefault().ToString("N") + ":" + action.Id.GetValueOrDefault().ToString("N") + ":" + (rule == null ? "none" : rule.Id.GetValueOrDefault().ToString("N"));
            // ISet.Add returns false for a key already present, so a repeat adds nothing and skips
            // the loads below.
            if (!seen.Add(dependencyKey)) {
                return;
            }

            // The related doc type is the first of the rule's and the action's doc type that lies
            // outside the deleting set. For example, a rule of a deleted doc type paired with an
            // action of another doc type yields the action's doc type. When neither qualifies, it
            // stays null.
            Guid? relatedDocTypeId = null;
            if (rule != null && rule.DocTypeId.HasValue && !deletingDocTypeIds.Contains(rule.DocTypeId.Value)) {
                relatedDocTypeId = rule.DocTypeId;
            }
            else if (action.DocTypeId.HasValue && !deletingDocTypeIds.Contains(action.DocTypeId.Value)) {
                relatedDocTypeId = action.DocTypeId;
            }

            Guid? relatedCatalogId = null;
            string relatedDocTypeName = null;
            string relatedCatalogName = null;
            // The catalog comes from the loaded doc type only when that doc type belongs to a
            // different catalog. If the load fails, both the doc type name and the catalog stay
            // null.
            if (relatedDocTypeId.HasValue) {
                BusinessObjects.DocType relatedDocType = new BusinessObjects.DocType();
                if (relatedDocType.LoadByPrimaryKey(relatedDocTypeId.Value)) {
                    relatedDocTypeName = relatedDocType.Name;
                    if (relatedDocType.CatalogId.HasValue && relatedDocType.CatalogId.Value != deletingCatalogId) {
                        relatedCatalogId = relatedDocType.CatalogId;
                    }
                }
            }
            else if (action.CatalogId.HasValue && action.CatalogId.Value != deletingCatalogId) {
                // The action's own CatalogId is used only when there is no related doc type and it
                // names a different catalog.
                relatedCatalogId = action.CatalogId;
            }

            // The name is filled only when the load succeeds; relatedCatalogId is kept in the
            // response either way.
            if (relatedCatalogId.HasValue) {
                BusinessObjects.Catalog relatedCatalog = new BusinessObjects.Catalog();
                if (relatedCatalog.LoadByPrimaryKey(relatedCatalogId.Value)) {
                    relatedCatalogName = relatedCatalog.Name;
                }
            }

            string editorUrl;
            // A rule with an Id links to the doc type-scoped rule editor when a related doc type
            // exists, otherwise to the global rule page, and catalogId is appended only when
            // known. A rule without an Id falls through to the action editor, while DependencyType
            // still reads WorkflowRule.
            if (rule != null && rule.Id.HasValue) {
                editorUrl = relatedDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRuleDetails.aspx?id={0}&docTypeId={1}{2}",
                        rule.Id.Value,
                        relatedDocTypeId.Value,
                        relatedCatalogId.HasValue ? "&catalogId=" + relatedCatalogId.Value.ToString() : ""
                    )
                    : "/Admin/Workflow/AdminWorkflowRuleDetails.aspx?id=" + rule.Id.Value.ToString();
            }
            else {
                // Action links make the same doc type/global choice. action.Id.Value throws if the
                // action has no Id.
                editorUrl = relatedDocTypeId.HasValue
                    ? string.Format(
                        "/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx?id={0}&docTypeId={1}{2}",
                        action.Id.Value,
                        relatedDocTypeId.Value,
                        relatedCatalogId.HasValue ? "&catalogId=" + relatedCatalogId.Value.ToString() : ""
                    )
                    : "/Admin/Workflow/AdminWorkflowActionDetails.aspx?id=" + action.Id.Value.ToString();
            }

            // The scope reads "catalog / doc type" when both names are known, otherwise whichever
            // name exists. It is "Global workflow" when neither resolved, for example an action
            // with no outside doc type and no other catalog.
            string relatedScopeName = (relatedCatalogName != null && relatedDocTypeName != null)
                ? relatedCatalogName + " / " + relatedDocTypeName
                : (relatedDocTypeName ?? relatedCatalogName ?? "Global workflow");

            // RuleId needs the (Guid?) cast so that both branches of the conditional have the
            // nullable type.
            dependencies.Add(new CatalogDeletionDependencyResponse {
                DependencyType = rule != null ? "WorkflowRule" : "WorkflowAction",
                MessageTemplateId = template.Id.Value,
                MessageTemplateName = template.Name,
                ActionId = action.Id.Value,
                ActionName = action.Name,
                RuleId = rule == null ? (Guid?) null : rule.Id,
                RuleName = rule == null ? null : rule.Name,
                CatalogId = relatedCatalogId,
                CatalogName = relatedCatalogName,
                DocTypeId = relatedDocTypeId,
                DocTypeName = relatedDocTypeName,
    ScopeName = relatedScopeName,
                EditorUrl = editorUrl
            });
        }

        /// <summary>
        /// Records an approval process outside the catalog that refers to a template inside it. The
        /// key pairs the template and process ids, so the same process under another template gets
        /// its own entry.
        /// </summary>
        private static void AddApprovalProcessDeletionDependency(
            ICollection<CatalogDeletionDependencyResponse> dependencies,
            ISet<string> seen,
            Guid deletingCatalogId,
            BusinessObjects.MessageTemplate template,
            BusinessObjects.ApprovalProcess approvalProcess
        ) {
            string dependencyKey = template.Id.GetValueOrDefault().ToString("N") + ":approval-process:" + approvalProcess.Id.GetValueOrDefault().ToString("N");
            if (!seen.Add(dependencyKey)) {
                return;
            }

            // The doc type is taken straight from the process and may be null. The catalog is
            // resolved from it only when the doc type loads and belongs to a different catalog
            // than the one being deleted.
            Guid? relatedDocTypeId = approvalProcess.DocTypeId;
            Guid? relatedCatalogId = null;
            string relatedDocTypeName = null;
            string relatedCatalogName = null;

            if (relatedDocTypeId.HasValue) {
                BusinessObjects.DocType relatedDocType = new BusinessObjects.DocType();
                if (relatedDocType.LoadByPrimaryKey(relatedDocTypeId.Value)) {
                    relatedDocTypeName = relatedDocType.Name;
                    if (relatedDocType.CatalogId.HasValue && relatedDocType.CatalogId.Value != deletingCatalogId) {
                        relatedCatalogId = relatedDocType.CatalogId;
                    }
                }
            }

            if (relatedCatalogId.HasValue) {
                BusinessObjects.Catalog relatedCatalog = new BusinessObjects.Catalog();
                if (relatedCatalog.LoadByPrimaryKey(relatedCatalogId.Value)) {
                    relatedCatalogName = relatedCatalog.Name;
                }
            }

            // Group names are made distinct by exact, case-sensitive match, and null or blank
            // names are skipped. They are then sorted ignoring case under the current culture, so
            // "B", "a", "B" becomes "a", "B".
            List<string> approvalGroupNames = new List<string>();
            foreach (BusinessObjects.ApprovalProcessGroupMember member in approvalProcess.ApprovalProcessGroupMemberCollectionByApprovalProcessId) {
                BusinessObjects.ApprovalProcessGroup approvalGroup = member.UpToApprovalProcessGroupByApprovalProcessGroupId;
                if (approvalGroup != null && !string.IsNullOrWhiteSpace(approvalGroup.Name) && !approvalGroupNames.Contains(approvalGroup.Name)) {
                    approvalGroupNames.Add(approvalGroup.Name);
                }
            }
            approvalGroupNames.Sort(StringComparer.CurrentCultureIgnoreCase);

            // Falls back to "Unknown approval-process scope" when neither name resolved, such as
            // for a process with no DocTypeId.
            string relatedScopeName = (relatedCatalogName != null && relatedDocTypeName != null)
                ? relatedCatalogName + " / " + relatedDocTypeName
                : (relatedDocTypeName ?? relatedCatalogName ?? "Unknown approval-process scope");

            // The details page needs both the process id and the doc type id; without either, the
            // link goes to the approval process list page instead.
            string editorUrl = approvalProcess.Id.HasValue && relatedDocTypeId.HasValue
                ? string.Format(
                    "/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx?processId={0}&docTypeId={1}{2}",
                    approvalProcess.Id.Value,
                    relatedDocTypeId.Value,
                    relatedCatalogId.HasValue ? "&catalogId=" + relatedCatalogId.Value.ToString() : ""
                )
                : "/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx";

            dependencies.Add(new CatalogDeletionDependencyResponse {
                DependencyType = "ApprovalProcess",
                MessageTemplateId = template.Id.Value,
                MessageTemplateName = template.Name,
                ApprovalProcessId = approvalProcess.Id,
                ApprovalProcessName = approvalProcess.Name,
                ApprovalProcessGroupNames = approvalGroupNames,
                CatalogId = relatedCatalogId,
                CatalogName = relatedCatalogName,
                DocTypeId = relatedDocTypeId,
                DocTypeName = relatedDocTypeName,
                ScopeName = relatedScopeName,
                EditorUrl = editorUrl
            });
        }

        /// <summary>
        /// Records an approval process group on one of the catalog's doc types that contains a
        /// process from outside the catalog. The caller passes only non-null processes that have an
        /// Id.
        /// </summary>
        private static void AddApprovalGroupDeletionDependency(
            ICollection<CatalogDeletionDependencyResponse> dependencies,
            ISet<string> seen,
            Guid deletingCatalogId,
            BusinessObjects.ApprovalProcessGroup approvalGroup,
            BusinessObjects.ApprovalProcess approvalProcess
        ) {
            // The "approval-group:" prefix keeps these keys apart from the template-based keys
            // that share the same seen set.
            string dependencyKey = "approval-group:" + approvalGroup.Id.GetValueOrDefault().ToString("N") + ":" + approvalProcess.Id.GetValueOrDefault().ToString("N");
            if (!seen.Add(dependencyKey)) {
                return;
            }

            // Resolves the doc type and catalog the same way as
            // AddApprovalProcessDeletionDependency: the process's own DocTypeId first, then that
            // doc type's catalog only when it differs from the one being deleted.
            Guid? relatedDocTypeId = approvalProcess.DocTypeId;
            Guid? relatedCatalogId = null;
            string relatedDocTypeName = null;
            string relatedCatalogName = null;

            if (relatedDocTypeId.HasValue) {
                BusinessObjects.DocType relatedDocType = new BusinessObjects.DocType();
                if (relatedDocType.LoadByPrimaryKey(relatedDocTypeId.Value)) {
                    relatedDocTypeName = relatedDocType.Name;
                    if (relatedDocType.CatalogId.HasValue && relatedDocType.CatalogId.Value != deletingCatalogId) {
                        relatedCatalogId = relatedDocType.CatalogId;
                    }
                }
            }

            if (relatedCatalogId.HasValue) {
                BusinessObjects.Catalog relatedCatalog = new BusinessObjects.Catalog();
                if (relatedCatalog.LoadByPrimaryKey(relatedCatalogId.Value)) {
                    relatedCatalogName = relatedCatalog.Name;
                }
            }

            string relatedScopeName = (relatedCatalogName != null && relatedDocTypeName != null)
                ? relatedCatalogName + " / " + relatedDocTypeName
                : (relatedDocTypeName ?? relatedCatalogName ?? "Unknown approval-process scope");

            // Always links to the process details page. docTypeId and catalogId are appended only
            // when resolved, so a process whose doc type has no catalog yields only processId and
            // docTypeId.
            string editorUrl = string.Format(
                "/Admin/Catalogs/AdminDocTypeApprovalProcessDetails.aspx?processId={0}{1}{2}",
                approvalProcess.Id.Value,
                relatedDocTypeId.HasValue ? "&docTypeId=" + relatedDocTypeId.Value.ToString() : "",
                relatedCatalogId.HasValue ? "&catalogId=" + relatedCatalogId.Value.ToString() : ""
            );

            // No MessageTemplateId is set here. The group list holds only this group's name,
            // which, unlike the filtered list in AddApprovalProcessDeletionDependency, may be null
            // or blank.
            dependencies.Add(new CatalogDeletionDependencyResponse {
                DependencyType = "ApprovalProcessGroup",
                ApprovalProcessId = approvalProcess.Id,
                ApprovalProcessName = approvalProcess.Name,
                ApprovalProcessGroupNames = new List<string> { approvalGroup.Name },
                CatalogId = relatedCatalogId,
                CatalogName = relatedCatalogName,
                DocTypeId = relatedDocTypeId,
                DocTypeName = relatedDocTypeName,
                ScopeName = relatedScopeName,
                EditorUrl = editorUrl
            });
        }
    }
}
