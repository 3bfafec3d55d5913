/*
 * Defines the queues controller's nested helper types, a batched lookup that maps signature
 * session ids to their document ids, and the DTO shapes for queue counts, items, scopes and assign
 * or approval options. The lookup removes duplicate ids and loads sessions in slices no larger
 * than MaxBulkActionRequirementItems. It then keeps only sessions that carry both ids. The nested
 * types hold intermediate state inside the controller, while the DTOs outside it are plain
 * property bags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.WorkQueue;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Setters are private, so the ids and options cannot be replaced after construction. The
        /// constructor stores the sets and arrays it is given, so later changes made through those
        /// references still show here.
        /// </summary>
        internal sealed class WorkQueueRecipientSnapshot
        {
            public WorkQueueRecipientSnapshot(HashSet<Guid> userIds, HashSet<Guid> groupIds, SimpleOptionDto[] users, SimpleOptionDto[] groups)
            {
                UserIds = userIds;
                GroupIds = groupIds;
                Users = users;
                Groups = groups;
            }

            public HashSet<Guid> UserIds { get; private set; }

            public HashSet<Guid> GroupIds { get; private set; }

            public SimpleOptionDto[] Users { get; private set; }

            public SimpleOptionDto[] Groups { get; private set; }
        }

        private sealed class CodingWorkQueueNotificationTarget
        {
            public Guid RecipientId { get; set; }

            public WorkQueueDocument.MemberType MemberType { get; set; }
        }

        /// <summary>
        /// Both lists start empty, so code can add to them without a null check.
        /// </summary>
        private sealed class QueueFieldSelection
        {
            public List<ResultFieldConfigDto> Fields { get; set; } = new List<ResultFieldConfigDto>();

            public List<GridColumn.ColumnInfo> Columns { get; set; } = new List<GridColumn.ColumnInfo>();
        }

        /// <summary>
        /// Implements IExpirationView with no UI behind it. Setters for visibility, label text and
        /// data source discard their values. NeverExpires, TimeMultiplier and TimeInterval keep
        /// what is assigned, so code can read the expiration choice back afterwards.
        /// </summary>
        private class ExpirationViewShim : IExpirationView
        {
            public bool NeverExpiresIsVisible { set { } }
            public bool NeverExpires { get; set; }

            public bool TimeControlsAreVisible { set { } }
            public string TimeMultiplier { get; set; }

            public string MaxExpiresInLabelText { set { } }
            public bool MaxExpiresInLabelIsVisible { set { } }

            public WorkQueueIntervalType? TimeInterval { get; set; }
            public Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.IOnDemandComboBoxDataSource TimeIntervalDataSource { set { } }
        }

        /// <summary>
        /// ContentItemIds has no initializer and stays null until assigned, unlike DocumentIds,
        /// which starts as an empty list.
        /// </summary>
        private class QueueExportIds
        {
            public List<Guid> ContentItemIds { get; set; }
            public List<Guid> DocumentIds { get; set; } = new List<Guid>();
        }

        /// <summary>
        /// Returns an empty map for null or empty input without loading anything. Sessions that are
        /// not loaded, or that lack an Id or a DocumentId, get no entry, so callers must allow for
        /// missing keys.
        /// </summary>
        private static Dictionary<Guid, Guid> LoadSignatureSessionDocumentIdsByIds(List<Guid> sessionIds)
        {
            var result = new Dictionary<Guid, Guid>();
            if (sessionIds == null || sessionIds.Count == 0)
            {
                return result;
            }

            // Duplicates are removed before batching so no id is requested twice.
            var uniqueSessionIds = sessionIds.Distinct().ToList();
            // Walks the ids in fixed-size slices. For example, if the limit were 100, then 250
            // unique ids would be loaded at offsets 0, 100 and 200, giving batches of 100, 100 and
            // 50.
            for (int offset = 0; offset < uniqueSessionIds.Count; offset += MaxBulkActionRequirementItems)
            {
                var batchIds = uniqueSessionIds.Skip(offset).Take(MaxBulkActionRequirementItems).ToList();
                foreach (var session in SignatureSessionCollection.LoadByIdsBatch(batchIds))
                {
                    if (session.Id.HasValue && session.DocumentId.HasValue)
                    {
                        // Uses indexer assignment rather than Add, so a session returned more than
                        // once overwrites its entry instead of throwing.
                        result[session.Id.Value] = session.DocumentId.Value;
                    }
                }
            }

            return result;
        }
    }


    public class QueueStatsDto
    {
        public int ApprovalCount { get; set; }
        public int WorkCount { get; set; }
        public int SignatureCount { get; set; }
        public int CodingCount { get; set; }
        public int AwaitingSignaturesCount { get; set; }
    }

    public class QueueCountsDto
    {
        public int ApprovalQueue { get; set; }
        public int WorkQueue { get; set; }
        public int SignatureQueue { get; set; }
        public int CodingQueue { get; set; }
    }

    public class QueueItemsDto
    {
        public QueueItemDto[] Items { get; set; }
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public QueueScopeDto Scope { get; set; }
        /// <summary>
        /// Defaults to an empty array, so the field list is not null unless a caller sets it to
        /// null.
        /// </summary>
        public ResultFieldConfigDto[] Fields { get; set; } = new ResultFieldConfigDto[0];
    }

    public class QueueScopesDto
    {
        /// <summary>
        /// Defaults to an empty array, so a response with no scopes still carries a list.
        /// </summary>
        public QueueScopeDto[] Scopes { get; set; } = new QueueScopeDto[0];
    }

    public class QueueScopeDto
    {
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
    }

    public class SimpleOptionDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class AssignOptionsDto
    {
        public SimpleOptionDto[] Users { get; set; }
        public SimpleOptionDto[] Groups { get; set; }
    }

    /// <summary>
    /// Adds expiration limits to the user and group options it inherits from AssignOptionsDto.
    /// </summary>
    public class WorkQueueAssignOptionsDto : AssignOptionsDto
    {
        public bool LimitExpiration { get; set; }
        public int? MaxExpirationMultiplier { get; set; }
        public string MaxExpirationInterval { get; set; }
    }

    /// <summary>
    /// Adds CanAssign to the inherited user and group options.
    /// </summary>
    public class CodingWorkQueueOptionsDto : AssignOptionsDto
    {
        public bool CanAssign { get; set; }
    }

    public class SingleUserOptionsResponse
    {
        public bool RequiresSelection { get; set; }
        public SingleUserOptionDto[] Options { get; set; }
    }

    public class SingleUserOptionDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ApprovalActionRequirementsDto
    {
        public bool PinRequired { get; set; }
        public bool NoteRequired { get; set; }
        public bool ApproveSingleUserRequired { get; set; }
        public SingleUserOptionDto[] SingleUserOptions { get; set; }
        public bool CanFastApprove { get; set; }
        public bool CanFastReject { get; set; }
        public string ApproveLabel { get; set; }
        public string RejectLabel { get; set; }
        public bool SignatureRequired { get; set; }
        public string ApproveLabelMode { get; set; }
        public string RejectLabelMode { get; set; }
    }
}
