/*
 * These serializable document descriptors let one page hand a list of documents to another through
 * session state. AddToSessionAndReturnIdForQuerystring stores the list under a session key built
 * from a new GUID and returns that GUID, so the caller can pass it in a querystring.
 * GetFromSession uses the same key to read the list back. A separate index list in session holds
 * the most recent GUIDs, newest first, and is capped at 50 entries. DocIdDocInfo and its
 * subclasses carry document, version and context ids, and most of the subclasses add no fields of
 * their own.
 */
namespace Dravobex.ContentCentral.WebUI
{
    using System;
    using System.Collections.Generic;
	using System.Web.SessionState;
	using System.Web.UI;
    using Dravobex.ContentCentral.BusinessObjects;

    /// <summary>
    /// The class is marked serializable so that instances can live in session state modes that
    /// serialize their contents.
    /// </summary>
    [Serializable]
	public abstract class DocInfo
	{
		public Guid DocTypeId = Guid.Empty;

		/// <summary>
		/// Each subclass decides how the path is produced; DocIdDocInfo looks it up from its
		/// version id.
		/// </summary>
		public abstract string DocPath { get; }

		#region Constructors
		public DocInfo()
		{
		}

        public DocInfo(Guid docTypeId)
        {
            this.DocTypeId = docTypeId;
        }
        #endregion

        /// <summary>
        /// The single item is wrapped in a one-element list, so GetFromSession always returns a
        /// list, even for one document.
        /// </summary>
        public static Guid AddToSessionAndReturnIdForQuerystring(Page currentPage, DocInfo docInfo)
		{
			return AddToSessionAndReturnIdForQuerystring(currentPage, new List<DocInfo>() { docInfo });
		}

		public static Guid AddToSessionAndReturnIdForQuerystring(Page currentPage, List<DocInfo> docInfos)
		{
			List<Guid> guidList = new List<Guid>();
			// On the first call in a session there is no index yet, so an empty list is used.
			if (currentPage.Session["parmGlobal_DocInfo_guidList"] != null)
			{
				guidList = (List<Guid>) currentPage.Session["parmGlobal_DocInfo_guidList"];
			}

			// This keeps the index at no more than 50 ids. With 50 ids present, the one at index
			// 49 is removed before the insert, so the count stays at 50. Only the index entry is
			// dropped here.
			if (guidList.Count >= 50)
			{
				// Remove off the bottom, FIFO
				guidList.RemoveAt(49);
			}

			// This GUID is both the session key suffix and the return value. The "N" format gives
			// 32 hex digits with no hyphens, which keeps the key and the querystring value
			// compact.
			Guid newId = Guid.NewGuid();

			// Add  to the top
			guidList.Insert(0, newId);

			// Add to session
			currentPage.Session.Add("parmGlobal_DocInfo_guidList" + newId.ToString("N"), docInfos);
			// This stores the index the first time. Later calls write the same list back under the
			// same key.
			currentPage.Session.Add("parmGlobal_DocInfo_guidList", guidList);

			return newId;
		}

		/// <summary>
		/// Returns null when nothing is stored under the id, for example after the session expired,
		/// so callers must check for null.
		/// </summary>
		public static List<DocInfo> GetFromSession(HttpSessionState currentSession, Guid docInfoListId)
		{
			string sessionKey = "parmGlobal_DocInfo_guidList" + docInfoListId.ToString("N");
			if (currentSession[sessionKey] == null)
			{
				return null;
			}
			else
			{
				// The cast holds because AddToSessionAndReturnIdForQuerystring only ever stores
				// List<DocInfo> under these keys.
				return (List<DocInfo>) currentSession[sessionKey];
			}
		}

        public static List<DocInfo> GetFromSession(Page currentPage, Guid id)
        {
            return DocInfo.GetFromSession(currentPage.Session, id);
        }
	}

    #region Different DocInfo types

	/// <summary>
	/// This is the base for descriptors that name a specific document and version. Unset ids stay
	/// Guid.Empty.
	/// </summary>
	[Serializable]
	public class DocIdDocInfo : DocInfo
	{
		public Guid DocId = Guid.Empty;
		public Guid DocVersionId = Guid.Empty;

		#region Constructors
        public DocIdDocInfo()
        {
        }

        public DocIdDocInfo(Guid docTypeId, Guid docId, Guid docVersionId)
            : base(docTypeId)
        {
            this.DocId = docId;
            this.DocVersionId = docVersionId;
        }
        #endregion

        public override string DocPath
		{
			// The path is looked up through the business layer on every read and is not cached in
			// the instance.
			get { return Dravobex.ContentCentral.BusinessObjects.DocumentVersion.GetDocPathByDocVersionId(this.DocVersionId); }
		}
	}

    /// <summary>
    /// This type adds the encoded search item, which is an empty string unless the constructor sets
    /// it.
    /// </summary>
    [Serializable]
	public class SearchDocInfo : DocIdDocInfo
	{
		public string EncodedSearchItem = "";

		#region Constructors
        public SearchDocInfo()
        {
        }

        public SearchDocInfo(Guid docTypeId, Guid docId, Guid docVersionId, string encodedSearchItem)
            : base(docTypeId, docId, docVersionId)
        {
            this.EncodedSearchItem = encodedSearchItem;
        }
        #endregion
    }

    /// <summary>
    /// This type and the approval, work queue and packet variants each add one extra context id,
    /// which defaults to Guid.Empty.
    /// </summary>
    [Serializable]
	public class CheckedOutDocInfo : DocIdDocInfo
	{
		public Guid CheckedOutId = Guid.Empty;

		#region Constructors
        public CheckedOutDocInfo()
        {
        }

        public CheckedOutDocInfo(Guid docTypeId, Guid docId, Guid docVersionId, Guid checkedOutId) : base(docTypeId, docId, docVersionId)
        {
            this.CheckedOutId = checkedOutId;
        }
        #endregion
    }

    [Serializable]
    public class ApprovalProcessDocInfo : DocIdDocInfo
    {
        public Guid ApprovalProcessStepId = Guid.Empty;

        #region Constructors
        public ApprovalProcessDocInfo()
        {
        }

        public ApprovalProcessDocInfo(Guid docTypeId, Guid docId, Guid docVersionId, Guid approvalProcessStepId) : base(docTypeId, docId, docVersionId)
        {
            this.ApprovalProcessStepId = approvalProcessStepId;
        }
        #endregion
    }

    [Serializable]
	public class WorkQueueDocInfo : DocIdDocInfo
	{
		public Guid WorkQueueDocumentId = Guid.Empty;

		#region Constructors
        public WorkQueueDocInfo()
        {
        }

        public WorkQueueDocInfo(Guid docTypeId, Guid docId, Guid docVersionId, Guid workQueueDocumentId) : base(docTypeId, docId, docVersionId)
        {
            this.WorkQueueDocumentId = workQueueDocumentId;
        }
        #endregion
    }

    /// <summary>
    /// This type and the versions, retention and field-only search variants add no fields. Only the
    /// type itself records the context.
    /// </summary>
    [Serializable]
    public class BrowseDocInfo : DocIdDocInfo
    {
        #region Constructors
        public BrowseDocInfo()
        {
        }

        public BrowseDocInfo(Guid docTypeId, Guid docId, Guid docVersionId)
            : base(docTypeId, docId, docVersionId)
        {
        }
        #endregion
    }

    [Serializable]
    public class VersionsDocInfo : DocIdDocInfo
    {
        #region Constructors
        public VersionsDocInfo() 
        { 
        }

        public VersionsDocInfo(Guid docTypeId, Guid docId, Guid docVersionId) : base(docTypeId, docId, docVersionId)
        {
        }
        #endregion
    }

    [Serializable]
    public class RetentionDocInfo : DocIdDocInfo
    {
        #region Constructors
        public RetentionDocInfo()
        {
        }

        public RetentionDocInfo(Guid docTypeId, Guid docId, Guid docVersionId)
            : base(docTypeId, docId, docVersionId)
        {
        }
        #endregion
    }

    [Serializable]
    public class FieldOnlySearchDocInfo : DocIdDocInfo
    {
        #region Constructors
        public FieldOnlySearchDocInfo()
        {
        }

        public FieldOnlySearchDocInfo(Guid docTypeId, Guid docId, Guid docVersionId)
            : base(docTypeId, docId, docVersionId)
        {
        }
        #endregion
    }

    [Serializable]
	public class PacketSearchDocInfo : DocIdDocInfo 
	{
		public Guid PacketTemplateId = Guid.Empty;

		#region Constructors
        public PacketSearchDocInfo()
        {
        }

        public PacketSearchDocInfo(Guid docTypeId, Guid docId, Guid docVersionId, Guid packetTemplateId)
            : base(docTypeId, docId, docVersionId)
        {
            this.PacketTemplateId = packetTemplateId;
        }
        #endregion
    }
    #endregion
}
