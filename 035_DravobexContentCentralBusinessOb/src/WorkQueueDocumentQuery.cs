/*
 * Extends the work-queue document query with optional joins to related document, type, catalog,
 * owner, version, file and folder tables for reporting. Each QueryX property calls its JoinX
 * method and lazily creates an aliased sub-query. Each JoinX adds its join once, guarded by a
 * private flag, and first calls the joins it depends on, so reading QueryDocumentFolder brings in
 * the whole document, version, file and folder chain. The flag is set before the join reads its
 * own property, which stops the property and the join method from calling each other endlessly.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkQueueDocumentQuery : esWorkQueueDocumentQuery
	{
		/// <summary>
		/// Fixed report column names exposed to callers; nothing in this class reads them.
		/// </summary>
		public static readonly string colReportType_DocumentName = "rptDocumentName";
		public static readonly string colReportType_WorkQueueOwnerType = "rptWorkQueueOwnerType";
		public static readonly string colReportType_WorkQueueOwnerUser = "rptWorkQueueOwnerUser";
		public static readonly string colReportType_WorkQueueOwnerGroup = "rptWorkQueueOwnerGroup";
		public static readonly string colReportType_ArrivalDateTime = "rptArrivalDateTime";
		
		#region Scalar Properties
		
		private DocumentQuery _QueryDocument;
		
		/// <summary>
		/// Reading this property is enough to add the inner document join, so merely referencing a
		/// column through it can drop result rows.
		/// </summary>
		public DocumentQuery QueryDocument
		{
			get
			{
				this.JoinDocument();
				
				if(this._QueryDocument == null)
				{
					this._QueryDocument = new DocumentQuery("document");
				}
				return this._QueryDocument;
			}
			set { this._QueryDocument = value; }
		}
		
		private DocTypeQuery _QueryDocType;
		
		public DocTypeQuery QueryDocType
		{
			get
			{
				this.JoinDocType();
				
				if(this._QueryDocType == null)
				{
					this._QueryDocType = new DocTypeQuery("doctype");
				}
				return this._QueryDocType;
			}
			set { this._QueryDocType = value; }
		}
		
		private CatalogQuery _QueryCatalog;
		
		public CatalogQuery QueryCatalog
		{
			get
			{
				this.JoinCatalog();
				
				if(this._QueryCatalog == null)
				{
					this._QueryCatalog = new CatalogQuery("catalog");
				}
				return this._QueryCatalog;
			}
			set { this._QueryCatalog = value; }
		}
		
		private UserQuery _QueryUser;
		
		public UserQuery QueryUser
		{
			get
			{
				this.JoinUser();
				
				if(this._QueryUser == null)
				{
					this._QueryUser = new UserQuery("ccUser");
				}
				return this._QueryUser;
			}
			set { this._QueryUser = value; }
		}
		
		private GroupQuery _QueryGroup;
		
		public GroupQuery QueryGroup
		{
			get
			{
				this.JoinGroup();
				
				if(this._QueryGroup == null)
				{
					this._QueryGroup = new GroupQuery("ccGroup");
				}
				return this._QueryGroup;
			}
			set { this._QueryGroup = value; }
		}
		
		private DocumentVersionQuery _QueryDocumentVersion;
		
		public DocumentVersionQuery QueryDocumentVersion
		{
			get
			{
				this.JoinDocumentVersion();
				
				if(this._QueryDocumentVersion == null)
				{
					this._QueryDocumentVersion = new DocumentVersionQuery("documentversion");
				}
				return this._QueryDocumentVersion;
			}
			set { this._QueryDocumentVersion = value; }
		}
		
		private DocumentVersionQuery _QueryDocumentVersionForFile;
		
		public DocumentVersionQuery QueryDocumentVersionForFile
		{
			get
			{
				this.JoinDocumentVersionForFile();
				
				if(this._QueryDocumentVersionForFile == null)
				{
					this._QueryDocumentVersionForFile = new DocumentVersionQuery("documentversionforfile");
				}
				return this._QueryDocumentVersionForFile;
			}
			set { this._QueryDocumentVersionForFile = value; }
		}
		
		private DocumentVersionFileQuery _QueryDocumentVersionFile;
		
		public DocumentVersionFileQuery QueryDocumentVersionFile
		{
			get
			{
				this.JoinDocumentVersionFile();
				
				if(this._QueryDocumentVersionFile == null)
				{
					this._QueryDocumentVersionFile = new DocumentVersionFileQuery("documentversionfile");
				}
				return this._QueryDocumentVersionFile;
			}
			set { this._QueryDocumentVersionFile = value; }
		}
		
		private DocumentFolderQuery _QueryDocumentFolder;
		
		public DocumentFolderQuery QueryDocumentFolder
		{
			get
			{
				this.JoinDocumentFolder();
				
				if(this._QueryDocumentFolder == null)
				{
					this._QueryDocumentFolder = new DocumentFolderQuery("documentfolder");
				}
				return this._QueryDocumentFolder;
			}
			set { this._QueryDocumentFolder = value; }
		}
		
		/// <summary>
		/// Guard that keeps the document join from being added twice.
		/// </summary>
		private bool HasDocumentJoin { get; set; }

		public void JoinDocument()
		{
			if (!this.HasDocumentJoin)
			{
				// Set before reading QueryDocument, whose getter calls back into this method and
				// now returns at once.
				this.HasDocumentJoin = true;

				this.InnerJoin(this.QueryDocument)
					.On(DocumentId == QueryDocument.Id);
			}
		}
		
		private bool HasDocTypeJoin { get; set; }

		public void JoinDocType()
		{
			if (!this.HasDocTypeJoin)
			{
				// A document type is reached through the document, so that join comes first.
				this.JoinDocument();
				this.HasDocTypeJoin = true;

				this.InnerJoin(this.QueryDocType)
					.On(QueryDocument.DocTypeId == QueryDocType.Id);
			}
		}
		
		private bool HasCatalogJoin { get; set; }

		public void JoinCatalog()
		{
			if (!this.HasCatalogJoin)
			{
				this.JoinDocType();
				this.HasCatalogJoin = true;

				this.InnerJoin(this.QueryCatalog)
					.On(QueryDocType.CatalogId == QueryCatalog.Id);
			}
		}
		
		private bool HasUserJoin { get; set; }

		/// <summary>
		/// Left join, so work-queue documents with no owning user stay in the result with null user
		/// columns; the group join below works the same way.
		/// </summary>
		public void JoinUser()
		{
			if (!this.HasUserJoin)
			{
				this.HasUserJoin = true;

				this.LeftJoin(this.QueryUser)
					.On(UserId == QueryUser.Id);
			}
		}
		
		private bool HasGroupJoin { get; set; }

		public void JoinGroup()
		{
			if (!this.HasGroupJoin)
			{
				this.HasGroupJoin = true;

				this.LeftJoin(this.QueryGroup)
					.On(GroupId == QueryGroup.Id);
			}
		}
		
		private bool HasDocumentVersionJoin { get; set; }

		public void JoinDocumentVersion()
		{
			if (!this.HasDocumentVersionJoin)
			{
				this.HasDocumentVersionJoin = true;
				
				// DocumentVersion always contains the latest version for a particular document
				DocumentVersionQuery dvQuery = new DocumentVersionQuery("documentversioncurrent");
				// Correlated subquery: the newest CreatedUtc among versions of the same document
				// as the joined version row.
				dvQuery.Select(dvQuery.CreatedUtc.Max());
				dvQuery.Where(dvQuery.DocumentId == QueryDocumentVersion.DocumentId);

				// Inner join to the version row whose CreatedUtc equals that maximum; documents
				// without any version drop out, and two versions sharing the maximum timestamp
				// both match.
				this.InnerJoin(this.QueryDocumentVersion)
					.On(DocumentId == QueryDocumentVersion.DocumentId
					& QueryDocumentVersion.CreatedUtc.In(dvQuery));
			}
		}
		
		private bool HasDocumentVersionForFileJoin { get; set; }

		public void JoinDocumentVersionForFile()
		{
			if (!this.HasDocumentVersionForFileJoin)
			{
				this.JoinDocumentVersion();
				this.HasDocumentVersionForFileJoin = true;

				// Joins the .0 release of the current major version: a current version 3.2 joins
				// the row for 3.0. If no such row exists, the work-queue document is excluded.
				this.InnerJoin(this.QueryDocumentVersionForFile)
					.On(QueryDocumentVersion.DocumentId == QueryDocumentVersionForFile.DocumentId
					& QueryDocumentVersion.VersionMajor == QueryDocumentVersionForFile.VersionMajor
					& QueryDocumentVersionForFile.VersionMinor == 0);
			}
		}
		
		private bool HasDocumentVersionFileJoin { get; set; }

		public void JoinDocumentVersionFile()
		{
			if (!this.HasDocumentVersionFileJoin)
			{
				this.JoinDocumentVersionForFile();
				this.HasDocumentVersionFileJoin = true;

				// The file belongs to that x.0 version, not to the current one.
				this.InnerJoin(this.QueryDocumentVersionFile)
					.On(QueryDocumentVersionForFile.Id == QueryDocumentVersionFile.DocumentVersionId);
			}
		}
		
		private bool HasDocumentFolderJoin { get; set; }

		public void JoinDocumentFolder()
		{
			if (!this.HasDocumentFolderJoin)
			{
				this.JoinDocumentVersionFile();
				this.HasDocumentFolderJoin = true;

				// Joins the folder through the file's DocumentFolderId, so the version, file and
				// folder joins are all in place.
				this.InnerJoin(this.QueryDocumentFolder)
					.On(QueryDocumentVersionFile.DocumentFolderId == QueryDocumentFolder.Id);
			}
		}
		#endregion
		#region Constructors
		public WorkQueueDocumentQuery() : base() { }
        /// <summary>
        /// Sets the alias used when this query is itself joined into another query.
        /// </summary>
        public WorkQueueDocumentQuery(string joinAlias) { es.JoinAlias = joinAlias; }
        #endregion
		}
}
