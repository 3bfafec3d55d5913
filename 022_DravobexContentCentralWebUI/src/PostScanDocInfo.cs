namespace Dravobex.ContentCentral.WebUI
{
    using System;
    using Dravobex.ContentCentral.BusinessObjects;

    /// <summary>
    /// A scanned document in the coding (post-scan) queue, which has no document or version yet;
    /// it is named by its PostScanDocument id and the queue it waits in.
    /// </summary>
    [Serializable]
    public class PostScanDocInfo : DocInfo
    {
        public Guid PostScanId = Guid.Empty;
        public string QueueType = null;

        #region Constructors
        public PostScanDocInfo()
        {
        }

        public PostScanDocInfo(Guid docTypeId, Guid postScanId, string queueType)
            : base(docTypeId)
        {
            this.PostScanId = postScanId;
            this.QueueType = queueType;
        }
        #endregion

        public override string DocPath
        {
            // Looked up on every access, like DocIdDocInfo, so nothing but the id is kept in
            // session.
            get
            {
                PostScanDocument postScanDocument = new PostScanDocument();
                return postScanDocument.LoadByPrimaryKey(this.PostScanId) ? postScanDocument.DocumentPath : null;
            }
        }
    }
}
