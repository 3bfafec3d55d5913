/*
 * Extends the generated document query with lazily created sub-queries for catalog, doc type,
 * document versions, version files and folders, each under a fixed join alias. Reading a QueryX
 * property first calls its JoinX method. That method adds the inner join once, guarded by a
 * private flag, after first joining any table its ON clause depends on. The chains are Catalog
 * after DocType, and DocumentFolder after DocumentVersionFile after DocumentVersionForFile after
 * DocumentVersion. Because these are inner joins, a document with no matching row in a joined
 * table drops out of the results.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentQuery : esDocumentQuery
	{
		public static readonly string colReportType_DocumentName = "rptDocumentName";
		public static readonly string colReportType_Total = "rptTotal";

		private CatalogQuery _QueryCatalog;
		private DocTypeQuery _QueryDocType;
		private DocumentVersionQuery _QueryDocumentVersion;
		private DocumentVersionQuery _QueryDocumentVersionForFirstVersion;
		private DocumentVersionQuery _QueryDocumentVersionForFile;
		private DocumentVersionFileQuery _QueryDocumentVersionFile;
		private DocumentFolderQuery _QueryDocumentFolder;

		/// <summary>
		/// Reading this property also adds the catalog join and the doc type join, so read it only
		/// when those joins are wanted.
		/// </summary>
		public CatalogQuery QueryCatalog
		{
			get
			{
				this.JoinCatalog();
				if(_QueryCatalog == null)
				{
					_QueryCatalog = new CatalogQuery("catalog");
				}
				return _QueryCatalog;
			}
			// The setter only replaces the field; it leaves the join flag as it is, so no second
			// join is added.
			set { _QueryCatalog = value; }
		}

		public DocTypeQuery QueryDocType
		{
			get
			{
				this.JoinDocType();
				if(_QueryDocType == null)
				{
					_QueryDocType = new DocTypeQuery("doctype");
				}
				return _QueryDocType;
			}
			set { _QueryDocType = value; }
		}

		public DocumentVersionQuery QueryDocumentVersion
		{
			get
			{
				this.JoinDocumentVersion();
				if(_QueryDocumentVersion == null)
				{
					_QueryDocumentVersion = new DocumentVersionQuery("documentversion");
				}
				return _QueryDocumentVersion;
			}
			set { _QueryDocumentVersion = value; }
		}
		
		public DocumentVersionQuery QueryDocumentVersionForFirstVersion
		{
			get
			{
				this.JoinDocumentVersionForFirstVersion();
				if(_QueryDocumentVersionForFirstVersion == null)
				{
					_QueryDocumentVersionForFirstVersion = new DocumentVersionQuery("documentversionfirstversion");
				}
				return _QueryDocumentVersionForFirstVersion;
			}
			set { _QueryDocumentVersionForFirstVersion = value; }
		}
		
		public DocumentVersionQuery QueryDocumentVersionForFile
		{
			get
			{
				this.JoinDocumentVersionForFile();
				if(_QueryDocumentVersionForFile == null)
				{
					_QueryDocumentVersionForFile = new DocumentVersionQuery("documentversionforfile");
				}
				return _QueryDocumentVersionForFile;
			}
			set { _QueryDocumentVersionForFile = value; }
		}

		public DocumentVersionFileQuery QueryDocumentVersionFile
		{
			get
			{
				this.JoinDocumentVersionFile();
				if(_QueryDocumentVersionFile == null)
				{
					_QueryDocumentVersionFile = new DocumentVersionFileQuery("documentversionfile");
				}
				return _QueryDocumentVersionFile;
			}
			set { _QueryDocumentVersionFile = value; }
		}
		
		public DocumentFolderQuery QueryDocumentFolder
		{
			get
			{
				this.JoinDocumentFolder();
				if(_QueryDocumentFolder == null)
				{
					_QueryDocumentFolder = new DocumentFolderQuery("documentfolder");
				}
				return _QueryDocumentFolder;
			}
			set { _QueryDocumentFolder = value; }
		}

		private bool HasDocTypeJoin { get; set; }
		public void JoinDocType()
		{
			if(this.HasDocTypeJoin)
			{
				return;
			}
			
			// The flag is set before QueryDocType is read. That getter calls JoinDocType again,
			// which now returns at once instead of recursing without end.
			this.HasDocTypeJoin = true;
				this.InnerJoin(this.QueryDocType)
					.On(this.DocTypeId == this.QueryDocType.Id);
		}
		
		private bool HasCatalogJoin { get; set; }
		public void JoinCatalog()
		{
			if(this.HasCatalogJoin)
			{
				return;
			}
			// The catalog ON clause uses QueryDocType.CatalogId, so the doc type join must exist
			// first.
			this.JoinDocType();
			this.HasCatalogJoin = true;
				this.InnerJoin(this.QueryCatalog)
					.On(this.QueryDocType.CatalogId == this.QueryCatalog.Id);
		}
		
		private bool HasDocumentVersionJoin { get; set; }
		public void JoinDocumentVersion()
		{
			if(this.HasDocumentVersionJoin)
			{
				return;
			}
			
			this.HasDocumentVersionJoin = true;

			// The inner query for determining the most recent version
			DocumentVersionQuery qDocVer = new DocumentVersionQuery("documentversioncurrent");
			// A correlated sub-query finds the latest CreatedUtc among versions of the same
			// document. The join keeps each version whose CreatedUtc is in that result, so a tie
			// on the latest CreatedUtc keeps more than one row.
			qDocVer.Select(qDocVer.CreatedUtc.Max());
			qDocVer.Where(qDocVer.DocumentId == this.QueryDocumentVersion.DocumentId);
			
				this.InnerJoin(this.QueryDocumentVersion)
					.On(this.Id == this.QueryDocumentVersion.DocumentId
					 & this.QueryDocumentVersion.CreatedUtc.In(qDocVer));
		}
		
		private bool HasDocumentVersionForFirstVersionJoin { get; set; }
		public void JoinDocumentVersionForFirstVersion()
		{
			if(this.HasDocumentVersionForFirstVersionJoin)
			{
				return;
			}
			
			this.HasDocumentVersionForFirstVersionJoin = true;
				// Matches version 1.0 of the document; a document with no 1.0 version is dropped
				// by this inner join.
				this.InnerJoin(this.QueryDocumentVersionForFirstVersion)
					.On(this.Id == this.QueryDocumentVersionForFirstVersion.DocumentId
					 & this.QueryDocumentVersionForFirstVersion.VersionMajor == 1
					 & this.QueryDocumentVersionForFirstVersion.VersionMinor == 0);
		}
		
		private bool HasDocumentVersionForFileJoin { get; set; }
		public void JoinDocumentVersionForFile()
		{
			if(this.HasDocumentVersionForFileJoin)
			{
				return;
			}
			// This join needs the current version's VersionMajor, so JoinDocumentVersion runs
			// first. If the current version is 3.2, this join picks version 3.0 of the same
			// document.
			this.JoinDocumentVersion();
			this.HasDocumentVersionForFileJoin = true;
				this.InnerJoin(this.QueryDocumentVersionForFile)
					.On(this.QueryDocumentVersion.DocumentId == this.QueryDocumentVersionForFile.DocumentId
					 & this.QueryDocumentVersion.VersionMajor == this.QueryDocumentVersionForFile.VersionMajor
					 & this.QueryDocumentVersionForFile.VersionMinor == 0);
		}
		
		private bool HasDocumentVersionFileJoin { get; set; }
		public void JoinDocumentVersionFile()
		{
			if(this.HasDocumentVersionFileJoin)
			{
				return;
			}
			// Joins the files of the x.0 version found by JoinDocumentVersionForFile, not the
			// files of the current version itself.
			this.JoinDocumentVersionForFile();
			this.HasDocumentVersionFileJoin = true;
				this.InnerJoin(this.QueryDocumentVersionFile)
					.On(this.QueryDocumentVersionForFile.Id == this.QueryDocumentVersionFile.DocumentVersionId);
		}
		
		private bool HasDocumentFolderJoin { get; set; }
		public void JoinDocumentFolder()
		{
			if(this.HasDocumentFolderJoin)
			{
				return;
			}
			// The folder comes from the version file's DocumentFolderId, so the whole chain down
			// to the current version is joined first.
			this.JoinDocumentVersionFile();
			this.HasDocumentFolderJoin = true;
				this.InnerJoin(this.QueryDocumentFolder)
					.On(this.QueryDocumentVersionFile.DocumentFolderId == this.QueryDocumentFolder.Id);
		}
		
		public DocumentQuery()
		{
		}		

		/// <summary>
		/// The alias lets this query be joined into another query.
		/// </summary>
		public DocumentQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
