/*
 * Business entity and collection for stored document version files, built on EntitySpaces. The
 * entity loads its full-text and thumbnail child rows and its parent folder and version on first
 * access and caches them. It registers each one with the base save hooks, and copies parent Ids
 * into its own foreign keys just before save. Thumbnail creation checks a global grid setting and
 * the document type's flag, renders a JPEG, writes it to a path taken from the thumbnail row and
 * marks that row processed. The collection adds hand-built SQL loaders: by document, by a batch of
 * version Ids, and paged by catalog, optionally limited to files whose thumbnail is not yet
 * processed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Thumbnails;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionFile : esDocumentVersionFile
    {
        /// <summary>
        /// Created on first read of DocumentVersionFullText and cleared only by setting that
        /// property to null; the next two fields follow the same pattern for their properties.
        /// </summary>
        private DocumentVersionFullText _DocumentVersionFullText;
        private DocumentVersionThumbnail _DocumentVersionThumbnail;
        private DocumentVersion _UpToDocumentVersion;
        /// <summary>
        /// Shared by Query, GetDynamicQuery and Load; QueryReset nulls it so the next access builds
        /// and initialises a fresh query.
        /// </summary>
        private DocumentVersionFileQuery query;

        public DocumentVersionFile()
        {
        }

        public DocumentVersionFile(DataRow row) : base(row)
        {
        }

        /// <summary>
        /// Starts a new row with an empty name, zero size, full-text indexing off and doc type id
        /// 0. It then reads each child property, which creates and registers the child entity, and
        /// starts a new row on that child as well.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.DocName = "";
            this.FileSize = 0L;
            this.FullTextForIndex = false;
            this.DtsDocTypeId = 0;
            this.DocumentVersionFullText.AddNew();
            this.DocumentVersionThumbnail.AddNew();
        }

        /// <summary>
        /// Truncates the base name to the column length, keeping its extension.
        /// </summary>
        public override string BaseName
        {
            get
            {
                return base.BaseName;
            }
            set
            {
                int maxLength = Common.GetColumnMaxLength(this, "BaseName");
                // Example: with a limit of 10, "longfilename.txt" (16 chars) keeps ".txt" and cuts
                // the name to 10 - 4 = 6 chars, "longfi", storing "longfi.txt".
                // Path.GetFileNameWithoutExtension also drops any directory part of an over-long
                // value; values within the limit are stored unchanged.
                if (value.Length > maxLength)
                {
                    string extension = Path.GetExtension(value);
                    string nameOnly = Path.GetFileNameWithoutExtension(value);
                    nameOnly = nameOnly.Substring(0, maxLength - extension.Length);
                    nameOnly += extension;
                    base.BaseName = nameOnly;
                    return;
                }
                base.BaseName = value;
            }
        }

        /// <summary>
        /// Returns the name unchanged for version 1 when the flag is set. Otherwise it inserts
        /// "_CCv" and the version, padded to at least four digits, before the extension:
        /// "report.pdf" with 12 gives "report_CCv0012.pdf". PadLeft never truncates, so 12345 stays
        /// five digits, and any directory in fileName is dropped from the result.
        /// </summary>
        public static string AppendVersionToFilename(string fileName, int version, bool excludeVersionNumberFromFileNameOfFirstDocVersion)
        {
            if (version == 1 && excludeVersionNumberFromFileNameOfFirstDocVersion)
            {
                return fileName;
            }

            int padWidth = 4;
            string versionText = version.ToString().PadLeft(padWidth, '0');
            return Path.GetFileNameWithoutExtension(fileName) + "_CCv" + versionText + Path.GetExtension(fileName);
        }

        /// <summary>
        /// Writes already-encoded JPEG bytes to the path supplied by the thumbnail row. Null or
        /// empty data, or an empty path, ends the call with nothing written.
        /// </summary>
        public void SaveThumbnail(byte[] thumbnailData, bool overwriteExisting)
        {
            if (thumbnailData == null || thumbnailData.Length == 0)
                return;

            string thumbnailPath = this.DocumentVersionThumbnail.ConstructAndSaveThumbnailPath(".jpg", overwriteExisting);
            if (string.IsNullOrEmpty(thumbnailPath))
                return;

            // A failed delete is ignored; FileMode.Create below then creates the file or truncates
            // an existing one. Any error it raises reaches the caller, where both CreateThumbnail
            // overloads catch and log it.
            if (File.Exists(thumbnailPath))
            {
                try
                {
                    File.Delete(thumbnailPath);
                }
                catch
                {
                }
            }

            using (FileStream stream = new FileStream(thumbnailPath, FileMode.Create))
            {
                stream.Write(thumbnailData, 0, thumbnailData.Length);
            }
        }

        /// <summary>
        /// Renders a thumbnail from in-memory image bytes at the configured width. Both the global
        /// grid setting and the document type's EnableThumbnails flag must be on; otherwise the
        /// method returns without touching Processed.
        /// </summary>
        public void CreateThumbnail(byte[] imageData, bool overwriteExisting)
        {
            XmlKeyedSection.GridSettings gridSettings = new XmlKeyedSection.GridSettings();
            if (!gridSettings.EnableThumbnails)
                return;

            // Reaches the doc type through the parent version loaded by UpToDocumentVersion, then
            // its document.
            if (!this.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                return;

            try
            {
                if (imageData != null && imageData.Length != 0)
                {
                    ThumbnailCreator creator = new ThumbnailCreator();
                    byte[] thumbnailData = creator.CreateJpeg(imageData, gridSettings.ThumbnailWidth);
                    if (thumbnailData != null && thumbnailData.Length != 0)
                    {
                        SaveThumbnail(thumbnailData, overwriteExisting);
                    }
                    creator.Dispose();

                    // Reached when the input bytes were non-empty and nothing above threw, even if
                    // the creator returned no bytes. Empty input or an exception leaves Processed
                    // unchanged, so the row stays eligible for
                    // LoadByMissingThumbnailsAndCatalogPaged, which selects Processed = 0.
                    this.DocumentVersionThumbnail.Processed = true;
                    this.DocumentVersionThumbnail.Save();
                }
            }
            catch (Exception ex)
            {
                // The version Id is formatted with "N", which gives 32 hex digits without hyphens.
                LogHelper.Log(string.Format("Could not create thumbnail image for DocumentVersionFile {0}. Exception: {1}", this.DocumentVersionId.Value.ToString("N"), ex.Message), TraceEventType.Error, "Imaging");
            }
        }

        /// <summary>
        /// Same as the byte overload but reads the image from a file. Once both enable checks pass,
        /// the finally block marks the thumbnail processed and saves it, even when the file is
        /// missing or rendering throws. Such rows therefore drop out of
        /// LoadByMissingThumbnailsAndCatalogPaged.
        /// </summary>
        public void CreateThumbnail(string filePath, bool overwriteExisting)
        {
            XmlKeyedSection.GridSettings gridSettings = new XmlKeyedSection.GridSettings();
            if (!gridSettings.EnableThumbnails)
                return;

            if (!this.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                return;

            try
            {
                if (File.Exists(filePath))
                {
                    ThumbnailCreator creator = new ThumbnailCreator();
                    byte[] thumbnailData = creator.CreateJpeg(filePath, gridSettings.ThumbnailWidth);
                    if (thumbnailData != null && thumbnailData.Length != 0)
                    {
                        SaveThumbnail(thumbnailData, overwriteExisting);
                    }
                    creator.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(string.Format("Could not create thumbnail image for DocumentVersionFile {0}. Exception: {1}", this.DocumentVersionId.Value.ToString("N"), ex.Message), TraceEventType.Error, "Imaging");
            }
            finally
            {
                this.DocumentVersionThumbnail.Processed = true;
                this.DocumentVersionThumbnail.Save();
            }
        }

		[XmlIgnore]
		public DocumentVersionFullText DocumentVersionFullText
		{
			// On first access, creates the child on this entity's connection and registers it
			// under "DocumentVersionFullText" as a post-one-save child. If DocumentVersionId is
			// set, it loads the existing row for that Id; with no Id it stays an empty entity.
			// Later reads return the cached instance.
			get
			{
				if(_DocumentVersionFullText == null)
				{
					_DocumentVersionFullText = new DocumentVersionFullText();
					_DocumentVersionFullText.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionFullText", _DocumentVersionFullText);

					if(this.DocumentVersionId != null)
					{
						_DocumentVersionFullText.Query.Where(_DocumentVersionFullText.Query.DocumentVersionId == this.DocumentVersionId);
						_DocumentVersionFullText.Query.Load();
					}
				}

				return _DocumentVersionFullText;
			}
			
			// Only null is accepted; any other value throws. Clearing unregisters the child and
			// drops the cache so the next read creates and loads a new one. PropertyChanged fires
			// only if something was cached.
			set
			{
				if(value != null) throw new Exception("'value' Must be null");

				if(_DocumentVersionFullText != null)
				{
					this.RemovePostOneSave("DocumentVersionFullText");
					_DocumentVersionFullText = null;

					this.OnPropertyChanged("DocumentVersionFullText");
				}
			}
		}

		[XmlIgnore]
		public DocumentVersionThumbnail DocumentVersionThumbnail
		{
			// Same create, register and load pattern as DocumentVersionFullText, keyed by this
			// file's DocumentVersionId; both CreateThumbnail overloads set Processed on this row
			// and save it.
			get
			{
				if(_DocumentVersionThumbnail == null)
				{
					_DocumentVersionThumbnail = new DocumentVersionThumbnail();
					_DocumentVersionThumbnail.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionThumbnail", _DocumentVersionThumbnail);

					if(this.DocumentVersionId != null)
					{
						_DocumentVersionThumbnail.Query.Where(_DocumentVersionThumbnail.Query.DocumentVersionId == this.DocumentVersionId);
						_DocumentVersionThumbnail.Query.Load();
					}
				}

				return _DocumentVersionThumbnail;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");

				if(_DocumentVersionThumbnail != null)
				{
					this.RemovePostOneSave("DocumentVersionThumbnail");
					_DocumentVersionThumbnail = null;

					this.OnPropertyChanged("DocumentVersionThumbnail");
				}
			}
		}

		#region Parent Properties

		[XmlIgnore]
		public DocumentFolder UpToDocumentFolderByDocumentFolderId
		{
			// Returns null while DocumentFolderId is null; otherwise it loads the folder by Id
			// once, caches it and registers it as a pre-save parent.
			get
			{
				if(_UpToDocumentFolderByDocumentFolderId == null)
				{
					if(this.DocumentFolderId != null)
					{
						_UpToDocumentFolderByDocumentFolderId = new DocumentFolder();
						_UpToDocumentFolderByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentFolderByDocumentFolderId", _UpToDocumentFolderByDocumentFolderId);
						_UpToDocumentFolderByDocumentFolderId.Query.Where(_UpToDocumentFolderByDocumentFolderId.Query.Id == this.DocumentFolderId);
						_UpToDocumentFolderByDocumentFolderId.Query.Load();
					}
				}
				
				return _UpToDocumentFolderByDocumentFolderId;
			}
			
			// Drops the old pre-save registration first, then copies value.Id into
			// DocumentFolderId (or clears it for null) and registers the new parent. Change is
			// compared by reference before the field is replaced, so assigning the same instance
			// raises no event.
			set
			{
				this.RemovePreSave("UpToDocumentFolderByDocumentFolderId");
				
				bool changed = _UpToDocumentFolderByDocumentFolderId != value;

				if(value == null)
				{
					this.DocumentFolderId = null;
					_UpToDocumentFolderByDocumentFolderId = null;
				}
				else
				{
					this.DocumentFolderId = value.Id;
					_UpToDocumentFolderByDocumentFolderId = value;
					this.SetPreSave("UpToDocumentFolderByDocumentFolderId", _UpToDocumentFolderByDocumentFolderId);
				}

				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentFolderByDocumentFolderId");
				}
			}
		}
		
		[XmlIgnore]
		public DocumentVersion UpToDocumentVersion
		{
			// Null while DocumentVersionId is null; the CreateThumbnail overloads go through this
			// parent to read the doc type flag.
			get
			{
				if(_UpToDocumentVersion == null)
				{
					if(this.DocumentVersionId != null)
					{
						_UpToDocumentVersion = new DocumentVersion();
						_UpToDocumentVersion.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
						_UpToDocumentVersion.Query.Where(_UpToDocumentVersion.Query.Id == this.DocumentVersionId);
						_UpToDocumentVersion.Query.Load();
					}
				}
				
				return _UpToDocumentVersion;
			}
			
			// Unlike the folder setter, this does not write DocumentVersionId at once;
			// ApplyPreSaveKeys copies the parent's Id at save. PropertyChanged fires on every set,
			// even an unchanged one.
			set
			{
				this.RemovePreSave("UpToDocumentVersion");

				if(value == null)
				{
					_UpToDocumentVersion = null;
				}
				else
				{
					_UpToDocumentVersion = value;
					this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
				}

				this.OnPropertyChanged("UpToDocumentVersion");
			}
		}
		#endregion

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}

		/// <summary>
		/// Runs before save and copies the Id of each cached parent into the matching foreign key.
		/// It reads the backing fields, so no parent is loaded just for this, and a deleted entity
		/// keeps its keys.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToDocumentFolderByDocumentFolderId != null)
			{
				this.DocumentFolderId = this._UpToDocumentFolderByDocumentFolderId.Id;
			}

			if (!this.es.IsDeleted && this._UpToDocumentVersion != null)
			{
				this.DocumentVersionId = this._UpToDocumentVersion.Id;
			}
		}
	
		/// <summary>
		/// Empty, so no keys are pushed after save, including into the full-text and thumbnail
		/// children registered as post-one-save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{

		}

		protected override void ApplyPostOneSaveKeys()
		{

		}
		
		override protected IMetadata Meta
		{
			get { return DocumentVersionFileMetadata.Meta(); }
		}
		
		/// <summary>
		/// Returns the same instance as Query, so criteria set through either apply to both.
		/// </summary>
		override protected esDocumentVersionFileQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocumentVersionFileQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		[BrowsableAttribute( false )]
		public DocumentVersionFileQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new DocumentVersionFileQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, initialises it for this entity and loads
		/// through it; the query then stays cached for later Query access.
		/// </summary>
		public bool Load(DocumentVersionFileQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
    }

    [XmlType("DocumentVersionFileCollection")]
    [Serializable]
    public class DocumentVersionFileCollection : esDocumentVersionFileCollection, IEnumerable<DocumentVersionFile>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Shared by Query, GetDynamicQuery and Load(query), as on the entity.
        /// </summary>
        private DocumentVersionFileQuery query;

        /// <summary>
        /// Loads the files of all versions of the given document, joined to the version table and ordered by major version.
        /// </summary>
        public bool LoadCustom(Guid docId)
        {
            DocumentVersion gDocumentVersion = new DocumentVersion();

            StringBuilder sbQuery = new StringBuilder();
            // Table names come from each entity's es.Source and column names from the metadata;
            // only docId is a parameter. Files with the same major version come back in no fixed
            // order, since only VersionMajor is sorted.
            sbQuery.AppendFormat("SELECT [{0}].*", this.es.Source);

            sbQuery.AppendFormat(" FROM [{0}] INNER JOIN [{1}]", this.es.Source, gDocumentVersion.es.Source);
            sbQuery.AppendFormat(" ON [{0}].[{1}] = [{2}].[{3}]", this.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, gDocumentVersion.es.Source, DocumentVersionMetadata.ColumnNames.Id);

            sbQuery.AppendFormat(" WHERE [{0}].[{1}] = @docId", gDocumentVersion.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId);

            sbQuery.AppendFormat(" ORDER BY [{0}].[{1}] ASC", gDocumentVersion.es.Source, DocumentVersionMetadata.ColumnNames.VersionMajor);

            esParameters pms = new esParameters();
            pms.Add("docId", docId);

            return Load(esQueryType.Text, sbQuery.ToString(), pms);
        }

        /// <summary>
        /// Batch load DocumentVersionFiles by a list of document version IDs.
        /// Returns all files associated with any of the specified document versions.
        /// </summary>
        public static DocumentVersionFileCollection LoadByDocumentVersionIdsBatch(List<Guid> documentVersionIds)
        {
            DocumentVersionFileCollection coll = new DocumentVersionFileCollection();
            // A null or empty list returns an empty collection without running any query.
            if (documentVersionIds == null || documentVersionIds.Count == 0) return coll;

            string tableName = new DocumentVersionFile().es.Source;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("SELECT * FROM [{0}] WHERE [DocumentVersionId] IN (", tableName);

            // Build parameter placeholders
            esParameters parms = new esParameters();
            // One parameter per Id: [a, b, c] gives "IN (@p0,@p1,@p2)" with p0 = a, and so on.
            // Duplicate Ids add parameters but each row still matches once.
            for (int i = 0; i < documentVersionIds.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.AppendFormat("@p{0}", i);
                parms.Add("p" + i, documentVersionIds[i]);
            }
            sb.Append(")");

            coll.Load(esQueryType.Text, sb.ToString(), parms);
            return coll;
        }

        /// <summary>
        /// 	Loads the document version files of the given catalog, most recently created documents first.
        /// 	Results are paged.
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="requiresIndexingOnly">
        ///     When true, documents that do not require indexing will be omitted from the results.
        /// </param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>		
        public bool LoadByCatalogPaged(Guid catalogId, bool requiresIndexingOnly, int pageNumber, int pageSize)
        {
            Document gDocument = new Document();
            DocType gDocType = new DocType();
            DocumentVersion gDocumentVersion = new DocumentVersion();
    
            // 1-based inclusive row range used only by the ROW_NUMBER branch: page 3 of 25 gives
            // rows 51 to 75.
            int firstRow = ((pageNumber - 1) * pageSize) + 1;
            int lastRow = pageNumber * pageSize;
            
            // We will ask for more recent documents by sorted desc on created date time before processing begins.
            StringBuilder sbOrderBy = new StringBuilder();
            sbOrderBy.AppendFormat("ORDER BY [{0}].[{1}] DESC", gDocument.es.Source, DocumentMetadata.ColumnNames.CreatedUtc);
    
            string extraWhereForRequiresIndexing = "";
            // Appended inside the WHERE parentheses, so it narrows the catalog match with an extra
            // AND.
            if (requiresIndexingOnly)
            {
                extraWhereForRequiresIndexing = string.Format("AND [{0}].[{1}] = 1", gDocument.es.Source, DocumentMetadata.ColumnNames.RequiresIndexing);
            }
    
            StringBuilder sbFromAndWhere = new StringBuilder();
            sbFromAndWhere.AppendFormat(" FROM [{0}] ", this.es.Source);
            // Join chain: file to version by DocumentVersionId, version to document, document to
            // doc type, whose CatalogId is filtered.
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocumentVersion.es.Source, this.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, DocumentVersionMetadata.ColumnNames.Id);
                
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocument.es.Source, gDocumentVersion.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId, DocumentMetadata.ColumnNames.Id);
            
			sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocType.es.Source, gDocument.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);

			sbFromAndWhere.AppendFormat(" WHERE ([{0}].[{1}] = @catalogId {2})", gDocType.es.Source, DocTypeMetadata.ColumnNames.CatalogId, extraWhereForRequiresIndexing);
            
    
            esParameters pms = new esParameters();
            pms.Add("catalogId", catalogId);
            
            StringBuilder sbPagedQueryText = new StringBuilder();
            // A page number of 0 or below also gets the first page; TOP takes pageSize as a
            // parameter.
            if(pageNumber <= 1)
			{
				// Note: We assume the request is only for the first page when the requested page number is not greater than 1.
				// This query is simpler, more direct, and more efficient than the paging select over a ROW_NUMBER.
				sbPagedQueryText.AppendFormat("SELECT TOP (@pageSize) [{0}].*", this.es.Source);
				sbPagedQueryText.Append(sbFromAndWhere.ToString());
				sbPagedQueryText.AppendFormat(" {0}", sbOrderBy.ToString());
				pms.Add("pageSize", pageSize);
			}
			else
			{
				// The CTE numbers every matching row in the same CreatedUtc DESC order and keeps
				// the page's range; the returned rows also carry the AdmRow column. Rows with
				// equal CreatedUtc have no fixed order, so they can fall on either side of a page
				// boundary.
				sbPagedQueryText.AppendFormat("WITH [DravobexRowWithStatement] AS (");
				sbPagedQueryText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER ({1}) AS [AdmRow]", this.es.Source, sbOrderBy.ToString());
				sbPagedQueryText.Append(sbFromAndWhere.ToString());
				sbPagedQueryText.Append(")");
				sbPagedQueryText.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]");
				sbPagedQueryText.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");
				pms.Add("rowFirst", firstRow);
				pms.Add("rowLast", lastRow);
			}
			string pagedQueryText = sbPagedQueryText.ToString();
    
            bool ret = Load(esQueryType.Text, pagedQueryText, pms);
            return ret;
        }

        /// <summary>
        /// Loads the document version files for versions (of documents) that do not yet have a thumbnail associated with the given catalog.
        /// This requires the generation of a thumbnail image in some other process.
        /// Results are paged.
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        public bool LoadByMissingThumbnailsAndCatalogPaged(Guid catalogId, int pageNumber, int pageSize)
        {
            Document gDocument = new Document();
            DocType gDocType = new DocType();
            DocumentPath gDocumentPath = new DocumentPath();
            DocumentVersionThumbnail gDocumentVersionThumbnail = new DocumentVersionThumbnail();

            // Same 1-based range as LoadByCatalogPaged: page 2 of 50 gives rows 51 to 100.
            int firstRow = ((pageNumber - 1) * pageSize) + 1;
            int lastRow = pageNumber * pageSize;

            StringBuilder sbOrderBy = new StringBuilder();
            sbOrderBy.AppendFormat("ORDER BY [{0}].[{1}] ASC", gDocumentPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath);

            StringBuilder sbFromAndWhere = new StringBuilder();
            sbFromAndWhere.AppendFormat(" FROM [{0}]", this.es.Source);
            // Joins the thumbnail row by version Id, then the path source by version Id, then
            // document and doc type to filter by catalog. The path join uses NOEXPAND, a SQL
            // Server hint that reads an indexed view through its own index.
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocumentVersionThumbnail.es.Source, this.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId);
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] WITH (NOEXPAND) ON [{1}].[{2}] = [{0}].[{3}]",
                gDocumentPath.es.Source, this.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, DocumentPathMetadata.ColumnNames.DocumentVersionId);
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocument.es.Source, gDocumentPath.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId, DocumentMetadata.ColumnNames.Id);
            sbFromAndWhere.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                gDocType.es.Source, gDocument.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
            sbFromAndWhere.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", gDocType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
            // Processed is the flag the CreateThumbnail overloads set to true, so rows leave this
            // result once a thumbnail attempt has marked them.
            sbFromAndWhere.AppendFormat("  AND [{0}].[{1}] = 0", gDocumentVersionThumbnail.es.Source, DocumentVersionThumbnailMetadata.ColumnNames.Processed);
		    
		    // Only include doc types that are enabled for thumbnail generation.
		    sbFromAndWhere.AppendFormat("  AND [{0}].[{1}] = 1", gDocType.es.Source, DocTypeMetadata.ColumnNames.EnableThumbnails);

            esParameters pms = new esParameters();
            pms.Add("catalogId", catalogId);

            StringBuilder sbPagedQueryText = new StringBuilder();
            if (pageNumber <= 1)
            {
                // Note: We assume the request is only for the first page when the requested page number is not greater than 1.
                // This query is simpler, more direct, and more efficient than the paging select over a ROW_NUMBER.
                sbPagedQueryText.AppendFormat("SELECT TOP (@pageSize) [{0}].*", this.es.Source);
                sbPagedQueryText.Append(sbFromAndWhere.ToString());
                sbPagedQueryText.AppendFormat(" {0}", sbOrderBy.ToString());
                pms.Add("pageSize", pageSize);
            }
            else
            {
                sbPagedQueryText.AppendFormat("WITH [DravobexRowWithStatement] AS (");
                sbPagedQueryText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER ({1}) AS [AdmRow]", this.es.Source, sbOrderBy.ToString());
                sbPagedQueryText.Append(sbFromAndWhere.ToString());
                sbPagedQueryText.Append(")");
                sbPagedQueryText.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]");
                sbPagedQueryText.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");
                pms.Add("rowFirst", firstRow);
                pms.Add("rowLast", lastRow);
            }
            string pagedQueryText = sbPagedQueryText.ToString();

            bool ret = Load(esQueryType.Text, pagedQueryText, pms);
            return ret;
        }


        /// <summary>
        /// 	Returns the entities of the collection as a list.
        /// </summary>
        /// <param name="coll"></param>
        /// <returns></returns>
        public static implicit operator List<DocumentVersionFile>(DocumentVersionFileCollection coll)
        {
            // Copies the entity references into a new list through the typed enumerator; later
            // adds or removes on the collection do not show in the list.
            List<DocumentVersionFile> retList = new List<DocumentVersionFile>();
            foreach (DocumentVersionFile item in coll)
            {
                retList.Add(item);
            }
            return retList;
        }

		override protected IMetadata Meta
		{
			get { return DocumentVersionFileMetadata.Meta(); }
		}
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocumentVersionFileQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Both factory overrides return DocumentVersionFile, so rows materialised by the base
		/// collection, from a DataRow or empty, are of this type.
		/// </summary>
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentVersionFile(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new DocumentVersionFile();
		}
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public DocumentVersionFileQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentVersionFileQuery();
					InitQuery(this.query);
				}
				
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocumentVersionFileQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		#region IEnumerable<DocumentVersionFile> Members

		System.Collections.Generic.IEnumerator<DocumentVersionFile> System.Collections.Generic.IEnumerable<DocumentVersionFile>.GetEnumerator()
		{
			// Adapts the base non-generic enumerator; the as cast yields null, rather than
			// throwing, for any element that is not a DocumentVersionFile.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			   yield return iterator.Current as DocumentVersionFile;
		}

		#endregion
		
		#region AddNew (Typed)

        public DocumentVersionFile AddNew()
        {
            // Hides the base AddNew to return the typed entity; the as cast gives null if the base
            // creates something of another type.
            DocumentVersionFile entity = base.AddNewEntity() as DocumentVersionFile;
            
            return entity;
        }

		#endregion
		
		#region FindByPrimaryKey (Typed)

		/// <summary>
		/// 	Finds a single entity based on it's primary key values. 
		/// </summary>
		/// <returns>
		/// 	A <see cref="DocumentVersionFile"/> object.
		/// </returns>
		public DocumentVersionFile FindByPrimaryKey(System.Guid documentVersionId)
		{
			// The as cast returns null when the base lookup yields anything other than a
			// DocumentVersionFile.
			return base.FindByPrimaryKey(documentVersionId) as DocumentVersionFile;
		}

		#endregion
    }
}
