/*
 * Validates and stores the user and group recipients of message templates, decides whether a
 * template may be deleted, and batch-loads doc type and catalog names and deletion blockers for a
 * page of templates. TryValidateMessageTemplateRecipients produces resolved id lists that
 * ReplaceMessageTemplateRecipients can then write as rows. ComputeMessageTemplateDeleteSignals
 * gathers usage sets for a whole page with a few batched queries. The two-argument
 * CheckMessageTemplateCanDelete checks membership in those sets instead of reading each template's
 * related collections. Both delete checks end in EvaluateMessageTemplateCanDelete, and the batched
 * lookups split id lists into chunks of at most 1000 for their IN clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Returns false with a message in error when a selection is rejected. The out lists hold
        /// the resolved ids that a caller can pass on to ReplaceMessageTemplateRecipients.
        /// </summary>
        private bool TryValidateMessageTemplateRecipients(
            MessageTemplate template,
            IList<string> requestedUserIds,
            IList<string> requestedGroupIds,
            bool useExistingWhenOmitted,
            out List<Guid> userIds,
            out List<Guid> groupIds,
            out string error)
        {
            // All outs are assigned first, so the early success return below hands back empty
            // lists and a null error.
            error = null;
            userIds = new List<Guid>();
            groupIds = new List<Guid>();

            // When the policy says this type and visibility need no recipients, no lookups run and
            // the method succeeds with empty lists.
            if (!Helpers.MessageTemplateRecipientPolicy.RequiresRecipients(
                template.Type,
                template.Visibility))
            {
                return true;
            }

            var existingUserIds = new List<Guid>();
            // Only a null request counts as omitted; an empty list is a real selection and skips
            // this load. A template without an Id has nothing stored, so its existing list stays
            // empty.
            if (requestedUserIds == null && useExistingWhenOmitted && template.Id.HasValue)
            {
                var existing = new MessageTemplateUserCollection();
                existing.LoadByMessageTemplate(template.Id.Value);
                // Stored rows whose UserId is null are dropped, not turned into empty Guids.
                existingUserIds = existing.Cast<MessageTemplateUser>()
                    .Where(recipient => recipient.UserId.HasValue)
                    .Select(recipient => recipient.UserId.Value)
                    .ToList();
            }

            var existingGroupIds = new List<Guid>();
            if (requestedGroupIds == null && useExistingWhenOmitted && template.Id.HasValue)
            {
                var existing = new MessageTemplateGroupCollection();
                existing.LoadByMessageTemplate(template.Id.Value);
                existingGroupIds = existing.Cast<MessageTemplateGroup>()
                    .Where(recipient => recipient.GroupId.HasValue)
                    .Select(recipient => recipient.GroupId.Value)
                    .ToList();
            }

            var validUsers = new UserCollection();
            // Allowed users are those of the template's doc type when it has one; otherwise every
            // user is allowed.
            if (template.DocTypeId.HasValue)
                validUsers.LoadByDocType(template.DocTypeId.Value);
            else
                validUsers.LoadAll();

            // A set gives constant-time membership checks when the policy helper tests each
            // requested id.
            var validUserIds = new HashSet<Guid>(
                validUsers.Cast<User>()
                    .Where(user => user.Id.HasValue)
                    .Select(user => user.Id.Value));

            // Users are resolved before groups, so a user error returns at once without loading
            // any groups. The helper receives the requested ids, the stored ids, the fallback
            // flag, the allowed set and a label for messages, and fills userIds and error.
            if (!Helpers.MessageTemplateRecipientPolicy.TryResolveIds(
                requestedUserIds,
                existingUserIds,
                useExistingWhenOmitted,
                validUserIds,
                "user",
                out userIds,
                out error))
            {
                return false;
            }

            var validGroups = new GroupCollection();
            if (template.DocTypeId.HasValue)
                validGroups.LoadByDocType(template.DocTypeId.Value);
            else
                validGroups.LoadAll();

            // Group rows with a null Id are left out of the allowed set, as with users above.
            var validGroupIds = new HashSet<Guid>(
                validGroups.Cast<Group>()
                    .Where(group => group.Id.HasValue)
                    .Select(group => group.Id.Value));

            // Same resolution for groups. On failure, userIds still holds the ids resolved for
            // users.
            if (!Helpers.MessageTemplateRecipientPolicy.TryResolveIds(
                requestedGroupIds,
                existingGroupIds,
                useExistingWhenOmitted,
                validGroupIds,
                "group",
                out groupIds,
                out error))
            {
                return false;
            }

            // A final check on the combined lists for the template's type and visibility, which
            // can still fail after both lists resolved.
            return Helpers.MessageTemplateRecipientPolicy.TryValidateRequiredSelection(
                template.Type,
                template.Visibility,
                userIds,
                groupIds,
                out error);
        }

        /// <summary>
        /// Each flag works on its own, so a caller can rewrite users while leaving groups
        /// untouched. Stored rows are deleted and saved before the new rows are saved, so if the
        /// second Save throws, the earlier deletions are already written. Ids are inserted in the
        /// order given, with no removal of repeats.
        /// </summary>
        private static void ReplaceMessageTemplateRecipients(
            Guid templateId,
            IList<Guid> userIds,
            IList<Guid> groupIds,
            bool replaceUsers,
            bool replaceGroups)
        {
            if (replaceUsers)
            {
                var existingUsers = new MessageTemplateUserCollection();
                // The delete-and-save step runs only when the load returns true.
                if (existingUsers.LoadByMessageTemplate(templateId))
                {
                    existingUsers.MarkAllAsDeleted();
                    existingUsers.Save();
                }

                // An empty userIds list gives an empty collection here, so the template ends up
                // with no user recipients.
                var newUsers = new MessageTemplateUserCollection();
                foreach (Guid userId in userIds)
                {
                    MessageTemplateUser recipient = newUsers.AddNew();
                    recipient.MessageTemplateId = templateId;
                    recipient.UserId = userId;
                }

                newUsers.Save();
            }

            // Same replace sequence for groups, keyed by the same template id.
            if (replaceGroups)
            {
                var existingGroups = new MessageTemplateGroupCollection();
                if (existingGroups.LoadByMessageTemplate(templateId))
                {
                    existingGroups.MarkAllAsDeleted();
                    existingGroups.Save();
                }

                var newGroups = new MessageTemplateGroupCollection();
                foreach (Guid groupId in groupIds)
                {
                    MessageTemplateGroup recipient = newGroups.AddNew();
                    recipient.MessageTemplateId = templateId;
                    recipient.GroupId = groupId;
                }

                newGroups.Save();
            }
        }

        /// <summary>
        /// Reads the template's related collections directly. Approval use counts when the template
        /// is either an arrival or a deadline message.
        /// </summary>
        private Tuple<bool, string> CheckMessageTemplateCanDelete(MessageTemplate template)
        {
            return EvaluateMessageTemplateCanDelete(
                usedByWorkflowActions: template.WorkflowActionCollectionByMessageTemplateId.Count > 0,
                usedBySignatureSessions: template.SignatureSessionCollectionByRequestEmailMessageTemplateId.Count > 0,
                isSystemTemplate: template.DisableUIEdit.GetValueOrDefault(),
                usedByApprovalProcesses: template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0
                    || template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0);
        }

        /// <summary>
        /// Requires template.Id to have a value, since Value throws otherwise. The signals must
        /// come from ComputeMessageTemplateDeleteSignals over a list that contains this template.
        /// An id missing from every set is treated as unused, so a template outside that list is
        /// reported deletable unless it is a system template.
        /// </summary>
        private Tuple<bool, string> CheckMessageTemplateCanDelete(
            MessageTemplate template,
            MessageTemplateDeleteSignals signals)
        {
            Guid templateId = template.Id.Value;
            return EvaluateMessageTemplateCanDelete(
                usedByWorkflowActions: signals.WorkflowActionTemplateIds.Contains(templateId),
                usedBySignatureSessions: signals.SignatureSessionTemplateIds.Contains(templateId),
                isSystemTemplate: template.DisableUIEdit.GetValueOrDefault(),
                usedByApprovalProcesses: signals.ApprovalProcessTemplateIds.Contains(templateId));
        }

        /// <summary>
        /// The first true condition decides the message. For example, a system template that is
        /// also used by workflow actions reports the workflow reason. Success returns true with an
        /// empty string, not null.
        /// </summary>
        private Tuple<bool, string> EvaluateMessageTemplateCanDelete(
            bool usedByWorkflowActions,
            bool usedBySignatureSessions,
            bool isSystemTemplate,
            bool usedByApprovalProcesses)
        {
            if (usedByWorkflowActions)
                return Tuple.Create(false, "Template is used by workflow actions");

            if (usedBySignatureSessions)
                return Tuple.Create(false, "Template is used by signature sessions");

            if (isSystemTemplate)
                return Tuple.Create(false, "System templates cannot be deleted");

            if (usedByApprovalProcesses)
                return Tuple.Create(false, "Template is associated with approval processes");

            return Tuple.Create(true, "");
        }

        /// <summary>
        /// Maps each doc type id found on the page to its doc type name and catalog name. Templates
        /// without a DocTypeId add no entry, and null or empty input gives an empty dictionary.
        /// </summary>
        private Dictionary<Guid, MessageTemplateDocTypeName> ResolveMessageTemplateDocTypeNames(
            IList<MessageTemplate> pageTemplates)
        {
            var result = new Dictionary<Guid, MessageTemplateDocTypeName>();
            if (pageTemplates == null || pageTemplates.Count == 0)
                return result;

            // Distinct removes repeats, so a doc type shared by many templates is queried once.
            var docTypeIds = pageTemplates
                .Where(t => t.DocTypeId.HasValue)
                .Select(t => t.DocTypeId.Value)
                .Distinct()
                .ToList();

            // Calls loadBatch once per slice of up to 1000 ids. For example, 2500 ids give slices
            // of 1000, 1000 and 500, and an empty array gives no calls.
            void ForEachIdBatch(string[] ids, Action<string[]> loadBatch)
            {
                for (int offset = 0; offset < ids.Length; offset += 1000)
                    loadBatch(ids.Skip(offset).Take(1000).ToArray());
            }

            if (docTypeIds.Count == 0)
                return result;

            var docTypeNameById = new Dictionary<Guid, string>();
            var catalogIdByDocType = new Dictionary<Guid, Guid>();
            var allCatalogIds = new HashSet<Guid>();

            // Selects only Id, Name and CatalogId. The three maps filled here are read after every
            // batch has run.
            ForEachIdBatch(
                docTypeIds.Select(id => id.ToString()).ToArray(),
                batch =>
                {
                    var docTypes = new DocTypeCollection();
                    docTypes.Query.Select(
                        docTypes.Query.Id,
                        docTypes.Query.Name,
                        docTypes.Query.CatalogId);
                    docTypes.Query.Where(docTypes.Query.Id.In(batch));
                    docTypes.Query.Load();

                    foreach (DocType docType in docTypes)
                    {
                        if (docType.Id.HasValue)
                        {
                            docTypeNameById[docType.Id.Value] = docType.Name;
                            if (docType.CatalogId.HasValue)
                            {
                                catalogIdByDocType[docType.Id.Value] = docType.CatalogId.Value;
                                // The set collects each catalog id once, even when several doc
                                // types share a catalog.
                                allCatalogIds.Add(docType.CatalogId.Value);
                            }
                        }
                    }
                });

            var catalogNameById = new Dictionary<Guid, string>();
            // The catalog pass is skipped when no loaded doc type has a catalog.
            if (allCatalogIds.Count > 0)
            {
                ForEachIdBatch(
                    allCatalogIds.Select(id => id.ToString()).ToArray(),
                    batch =>
                    {
                        var catalogs = new CatalogCollection();
                        catalogs.Query.Select(catalogs.Query.Id, catalogs.Query.Name);
                        catalogs.Query.Where(catalogs.Query.Id.In(batch));
                        catalogs.Query.Load();

                        foreach (Catalog catalog in catalogs)
                        {
                            if (catalog.Id.HasValue)
                                catalogNameById[catalog.Id.Value] = catalog.Name;
                        }
                    });
            }

            // Iterates the requested ids rather than the loaded rows, so a doc type id with no
            // matching row is skipped and gets no entry.
            foreach (Guid docTypeId in docTypeIds)
            {
                string docTypeName;
                if (!docTypeNameById.TryGetValue(docTypeId, out docTypeName))
                    continue;

                // CatalogName stays null when the doc type has no catalog or when its catalog row
                // was not found.
                string catalogName = null;
                Guid catalogId;
                if (catalogIdByDocType.TryGetValue(docTypeId, out catalogId))
                    catalogNameById.TryGetValue(catalogId, out catalogName);

                result[docTypeId] = new MessageTemplateDocTypeName
                {
                    DocTypeName = docTypeName,
                    CatalogName = catalogName
                };
            }

            return result;
        }

        /// <summary>
        /// Builds the usage sets for a page of templates with four batched queries per chunk, one
        /// for each column that can refer to a template. It does not check for system templates;
        /// that flag is read from the template itself.
        /// </summary>
        private MessageTemplateDeleteSignals ComputeMessageTemplateDeleteSignals(
            IList<MessageTemplate> pageTemplates)
        {
            var signals = new MessageTemplateDeleteSignals();

            if (pageTemplates == null || pageTemplates.Count == 0)
                return signals;

            // Templates without an Id are left out; if none have one, the signals are returned
            // empty and no query runs.
            var templateIds = pageTemplates
                .Where(t => t.Id.HasValue)
                .Select(t => t.Id.Value)
                .Distinct()
                .ToList();

            if (templateIds.Count == 0)
                return signals;

            // The ids are converted to strings once and reused by all four query loops.
            var idStrings = templateIds.Select(id => id.ToString()).ToArray();

            // Same 1000-id slicing as in ResolveMessageTemplateDocTypeNames.
            void ForEachIdBatch(string[] ids, Action<string[]> loadBatch)
            {
                for (int offset = 0; offset < ids.Length; offset += 1000)
                    loadBatch(ids.Skip(offset).Take(1000).ToArray());
            }

            ForEachIdBatch(
                idStrings,
                batch =>
                {
                    var actions = new WorkflowActionCollection();
                    // Only the template id column is selected, because only membership matters; a
                    // template used by many actions is added many times to the same set.
                    actions.Query.Select(actions.Query.MessageTemplateId);
                    actions.Query.Where(actions.Query.MessageTemplateId.In(batch));
                    actions.Query.Load();

                    foreach (WorkflowAction action in actions)
                    {
                        if (action.MessageTemplateId.HasValue)
                            signals.WorkflowActionTemplateIds.Add(action.MessageTemplateId.Value);
                    }
                });

            ForEachIdBatch(
                idStrings,
                batch =>
                {
                    var sessions = new SignatureSessionCollection();
                    sessions.Query.Select(sessions.Query.RequestEmailMessageTemplateId);
                    sessions.Query.Where(sessions.Query.RequestEmailMessageTemplateId.In(batch));
                    sessions.Query.Load();

                    foreach (SignatureSession session in sessions)
                    {
                        if (session.RequestEmailMessageTemplateId.HasValue)
                            signals.SignatureSessionTemplateIds.Add(session.RequestEmailMessageTemplateId.Value);
                    }
                });

            // Arrival and deadline references both go into ApprovalProcessTemplateIds. This
            // matches the two-collection check in the single-template overload.
            ForEachIdBatch(
                idStrings,
                batch =>
                {
                    var processes = new ApprovalProcessCollection();
                    processes.Query.Select(processes.Query.CustomArrivalMessageTemplateId);
                    processes.Query.Where(processes.Query.CustomArrivalMessageTemplateId.In(batch));
                    processes.Query.Load();

                    foreach (ApprovalProcess process in processes)
                    {
                        if (process.CustomArrivalMessageTemplateId.HasValue)
                            signals.ApprovalProcessTemplateIds.Add(process.CustomArrivalMessageTemplateId.Value);
                    }
                });

            ForEachIdBatch(
                idStrings,
                batch =>
                {
                    var processes = new ApprovalProcessCollection();
                    processes.Query.Select(processes.Query.CustomDeadlineMessageTemplateId);
                    processes.Query.Where(processes.Query.CustomDeadlineMessageTemplateId.In(batch));
                    processes.Query.Load();

                    foreach (ApprovalProcess process in processes)
                    {
                        if (process.CustomDeadlineMessageTemplateId.HasValue)
                            signals.ApprovalProcessTemplateIds.Add(process.CustomDeadlineMessageTemplateId.Value);
                    }
                });

            // An id present in any set blocks deletion in the signals overload of
            // CheckMessageTemplateCanDelete.
            return signals;
        }
    }
}
