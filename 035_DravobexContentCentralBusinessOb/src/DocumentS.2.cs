/*
 * Extends the EntitySpaces entity for the DocumentS table with a path lookup and lazily loaded
 * related Catalog, DocType, Document, DocumentVersion and creating User objects. Each related
 * getter loads its object on the entity's own connection name and registers it for pre-save.
 * ApplyPreSaveKeys later copies the related objects' Ids back into the foreign key columns before
 * a save. The query object is created on demand and shared by Query, GetDynamicQuery, QueryReset
 * and Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentS : esDocumentS
	{
		/// <summary>
		/// Returns whatever base.Load reports for a query that matches the full path of the folder
		/// plus the current document name.
		/// </summary>
		public bool LoadByDocumentPath(string documentPath)
		{
			System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();

			sbSQL.AppendFormat("SELECT [{0}].* FROM [{0}]", es.Source);
			// Compares the folder hash column with BINARY_CHECKSUM of the lower-cased folder to
			// narrow the rows. Checksums can collide, so the next condition also compares the
			// exact concatenated folder and name.
			sbSQL.AppendFormat(" WHERE [{0}].[{1}] = BINARY_CHECKSUM(LOWER(@documentPathFolder))", es.Source, DocumentSMetadata.ColumnNames.DocFolderHash);
			sbSQL.AppendFormat(" AND ([{0}].[{1}] + [{0}].[{2}]) = @documentPath", es.Source, DocumentSMetadata.ColumnNames.DocFolder, DocumentSMetadata.ColumnNames.CurrentDocName);

			esParameters parms = new esParameters();

			// The folder part comes from FilePath.GetDocFolderFromFullPath. Both values are bound
			// as parameters, while the table and column names are formatted into the SQL text.
			parms.Add("documentPathFolder", FilePath.GetDocFolderFromFullPath(documentPath));
			parms.Add("documentPath", documentPath);
			
			return base.Load(esQueryType.SQL, sbSQL.ToString(), parms);
		}

		/// <summary>
		/// Maps to Catalog.Id by FK_DocumentS_Catalog
		/// </summary>
		[XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// Loads only on the first access with a cached value of null. When CatalogId is
				// null it returns null and tries again on a later access.
				if(_UpToCatalogByCatalogId == null)
				{
					if (CatalogId != null)
					{
						_UpToCatalogByCatalogId = new Catalog();
						// Copies the connection name so the related row is read from the same
						// database as this entity.
						_UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
						// Registering before the load means ApplyPreSaveKeys will copy this
						// Catalog's Id into CatalogId when this entity is saved.
						this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
						_UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
						_UpToCatalogByCatalogId.Query.Load();
					}
				}
				return _UpToCatalogByCatalogId;
			}
			set
			{
				// The old registration is dropped first, so assigning null leaves no stale object
				// to copy a key from.
				this.RemovePreSave("UpToCatalogByCatalogId");
				bool changed = _UpToCatalogByCatalogId != value;

				if (value == null)
				{
					this.CatalogId = null;
					_UpToCatalogByCatalogId = null;
				}
				else
				{
					// Sets the foreign key at once from the assigned object and caches that
					// object, so the getter returns it without a query.
					this.CatalogId = (Guid?)value.Id;
					_UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
				}
				
				// Raised only when a different reference is assigned; assigning the same instance
				// again is silent.
				if (changed)
				{
					OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}
			
		/// <summary>
		/// Maps to DocType.Id by FK_DocumentS_DocType
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Follows the same lazy load, caching and pre-save pattern as the Catalog
				// reference, keyed by DocTypeId.
				if(_UpToDocTypeByDocTypeId == null)
				{
					if (DocTypeId != null)
					{
						_UpToDocTypeByDocTypeId = new DocType();
						_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
						_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}
				return _UpToDocTypeByDocTypeId;
			}
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				bool changed = _UpToDocTypeByDocTypeId != value;

				if (value == null)
				{
					this.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = (Guid?)value.Id;
					_UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if (changed)
				{
					OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}

        /// <summary>
        /// Maps to Document.Id by FK_DocumentS_Document
        /// </summary>
        [XmlIgnore]
        public Document UpToDocument
        {
            get
            {
                // Lazily loads the Document whose Id equals DocumentId, on the same connection
                // name, and registers it for pre-save.
                if (_UpToDocument == null)
                {
                    if (DocumentId != null)
                    {
                        _UpToDocument = new Document();
                        _UpToDocument.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocument", _UpToDocument);
                        _UpToDocument.Query.Where(_UpToDocument.Query.Id == this.DocumentId);
                        _UpToDocument.Query.Load();
                    }
                }
                return _UpToDocument;
            }
            set
            {
                // Unlike the other references, the setter never changes DocumentId, so the key
                // changes only when ApplyPreSaveKeys runs. It also raises PropertyChanged even
                // when the same object is assigned.
                this.RemovePreSave("UpToDocument");

                if (value == null)
                {
                    _UpToDocument = null;
                }
                else
                {
                    _UpToDocument = value;
                    this.SetPreSave("UpToDocument", _UpToDocument);
                }

                OnPropertyChanged("UpToDocument");
            }
        }

		/// <summary>
		/// Maps to DocumentVersion.Id by FK_DOCUMENTS_DOCUMENTVERSION
		/// </summary>
		[XmlIgnore]
		public DocumentVersion UpToDocumentVersionByCurrentDocumentVersionId
		{
			get
			{
				// Follows the same lazy pattern, keyed by CurrentDocumentVersionId.
				if(_UpToDocumentVersionByCurrentDocumentVersionId == null)
				{
					if (CurrentDocumentVersionId != null)
					{
						_UpToDocumentVersionByCurrentDocumentVersionId = new DocumentVersion();
						_UpToDocumentVersionByCurrentDocumentVersionId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentVersionByCurrentDocumentVersionId", _UpToDocumentVersionByCurrentDocumentVersionId);
						_UpToDocumentVersionByCurrentDocumentVersionId.Query.Where(_UpToDocumentVersionByCurrentDocumentVersionId.Query.Id == this.CurrentDocumentVersionId);
						_UpToDocumentVersionByCurrentDocumentVersionId.Query.Load();
					}
				}
				return _UpToDocumentVersionByCurrentDocumentVersionId;
			}
			set
			{
				this.RemovePreSave("UpToDocumentVersionByCurrentDocumentVersionId");
				bool changed = _UpToDocumentVersionByCurrentDocumentVersionId != value;

				if (value == null)
				{
					this.CurrentDocumentVersionId = null;
					_UpToDocumentVersionByCurrentDocumentVersionId = null;
				}
				else
				{
					this.CurrentDocumentVersionId = (Guid?)value.Id;
					_UpToDocumentVersionByCurrentDocumentVersionId = value;
					this.SetPreSave("UpToDocumentVersionByCurrentDocumentVersionId", _UpToDocumentVersionByCurrentDocumentVersionId);
				}
				
				if (changed)
				{
					OnPropertyChanged("UpToDocumentVersionByCurrentDocumentVersionId");
				}
			}
		}
			
		/// <summary>
		/// Maps to User.Id by FK_DocumentS_User
		/// </summary>
		[XmlIgnore]
		public User UpToUserByCreatedByUserId
		{
			get
			{
				// Follows the same lazy pattern for the creating user, keyed by CreatedByUserId.
				if(_UpToUserByCreatedByUserId == null)
				{
					if (CreatedByUserId != null)
					{
						_UpToUserByCreatedByUserId = new User();
						_UpToUserByCreatedByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
						_UpToUserByCreatedByUserId.Query.Where(_UpToUserByCreatedByUserId.Query.Id == this.CreatedByUserId);
						_UpToUserByCreatedByUserId.Query.Load();
					}
				}
				return _UpToUserByCreatedByUserId;
			}
			set
			{
				this.RemovePreSave("UpToUserByCreatedByUserId");
				bool changed = _UpToUserByCreatedByUserId != value;

				if (value == null)
				{
					this.CreatedByUserId = null;
					_UpToUserByCreatedByUserId = null;
				}
				else
				{
					this.CreatedByUserId = (Guid?)value.Id;
					_UpToUserByCreatedByUserId = value;
					this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
				}
				
				if (changed)
				{
					OnPropertyChanged("UpToUserByCreatedByUserId");
				}
			}
		}

		#region Protected/Private: Save Rules

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Returns an empty list, so no child collections take part in hierarchical handling.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		/// <summary>
		/// Skipped for deleted entities. For each cached related object, copies its Id into the
		/// matching foreign key, so an Id assigned to that object after it was attached still
		/// reaches this row.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && _UpToCatalogByCatalogId != null)
			{
				this.CatalogId = _UpToCatalogByCatalogId.Id;
			}
			if(!this.es.IsDeleted && _UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = _UpToDocTypeByDocTypeId.Id;
			}
            if (!this.es.IsDeleted && _UpToDocument != null)
            {
                this.DocumentId = _UpToDocument.Id;
            }
			if(!this.es.IsDeleted && _UpToDocumentVersionByCurrentDocumentVersionId != null)
			{
				this.CurrentDocumentVersionId = _UpToDocumentVersionByCurrentDocumentVersionId.Id;
			}
			if(!this.es.IsDeleted && _UpToUserByCreatedByUserId != null)
			{
				this.CreatedByUserId = _UpToUserByCreatedByUserId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}
			
		#endregion
		
		#region Constructor

		public DocumentS()
		{
		}

		public DocumentS(DataRow row) 
			: base(row)
		{
		}
		#endregion
		
		#region Protected: MetaData

		protected override IMetadata Meta
		{
			get { return DocumentSMetadata.Meta(); }
		}
		#endregion
		
		#region Dynamic Query Interface

		protected override esDocumentSQuery GetDynamicQuery()
		{
			// Creates and initializes the query only once and then reuses it; Query below shares
			// the same field.
			if(query == null)
			{
				query = new DocumentSQuery();
				this.InitQuery(query);
			}

			return query;
		}

		[BrowsableAttribute(false)]
		public DocumentSQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new DocumentSQuery();
					InitQuery(query);
				}

				return query;
			}
		}

		public void QueryReset()
		{
			// Clearing the field makes the next access to Query or GetDynamicQuery build a fresh
			// query with no earlier conditions.
			this.query = null;
		}

		public bool Load(DocumentSQuery query)
		{
			// Replaces the shared query with the caller's query and initializes it for this
			// entity; the Query property then returns that instance and loads it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		#region Private Query
		private DocumentSQuery query;
		#endregion

        #region Private Object References

        /// <summary>
        /// Cache for UpToDocument; ApplyPreSaveKeys reads it directly to set DocumentId.
        /// </summary>
        private Document _UpToDocument;

        #endregion

	}

}
