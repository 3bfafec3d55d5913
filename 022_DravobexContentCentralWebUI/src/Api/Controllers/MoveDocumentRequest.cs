/*
 * Move and transfer request shapes. There is a single move to a target folder, a bare list of
 * document ids, and a bulk move with optional copy-review tokens. There is also a transfer job
 * start carrying typed items, and a transfer check that adds an Operation string to a bulk move.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class MoveDocumentRequest
    {
        public string TargetFolderId { get; set; }
    }

    public class BulkDocumentRequest
    {
        public string[] DocumentIds { get; set; }
    }

    public class BulkMoveRequest
    {
        public string[] DocumentIds { get; set; }
        public string TargetFolderId { get; set; }
        public bool RequireCopyReview { get; set; }
        public System.Collections.Generic.Dictionary<string, string> CopyReviewTokens { get; set; }
    }

    public sealed class StartDocumentTransferJobRequest
    {
        /// <summary>
        /// Id is a Guid, while the other ids in this file are strings.
        /// </summary>
        public System.Guid Id { get; set; }
        public string Operation { get; set; }
        public string TargetFolderId { get; set; }
        public System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.DocumentTransferJobs.Item> Items { get; set; }
    }

    /// <summary>
    /// Inherits DocumentIds, TargetFolderId, RequireCopyReview and CopyReviewTokens from
    /// BulkMoveRequest.
    /// </summary>
    public class BulkTransferCheckRequest : BulkMoveRequest
    {
        public string Operation { get; set; }
    }
}
