using System;																													
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using xmlv3 = System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Encapsulates the 'DocumentVersionFileCB' table
	/// </summary>

	[Serializable]
	public class DocumentVersionFileCB : esDocumentVersionFileCB
	{
		private DocumentVersion _UpToDocumentVersion;
		private DocumentVersionFileCBQuery query;
		
		
		
		
		/// <summary>
		/// Loads the record with the earliest DocCreatedUtc that matches both the doc type and the
		/// base name. It returns false when nothing matches. Because it adds to the shared Query,
		/// calling this and LoadOldestByDocumentId on the same instance combines their conditions.
		/// </summary>
		public bool LoadOldestByDocTypeAndBaseName(Guid docTypeId, string baseName)
		{
			DocumentVersionFileCBQuery q = this.Query;

			q.Where(q.DocTypeId.Equal(docTypeId), q.BaseName.Equal(baseName));
			q.OrderBy(q.DocCreatedUtc.Ascending);
			// Top 1 together with the ascending order keeps only the oldest match. Rows that tie
			// on DocCreatedUtc come back in no set order.
			q.es.Top = 1;

			return q.Load();

		}
		
		/// <summary>
		/// Loads the record with the earliest DocCreatedUtc for the document, or returns false when
		/// there is none.
		/// </summary>
		public bool LoadOldestByDocumentId(Guid documentId)
		{
			DocumentVersionFileCBQuery q = this.Query;

			q.Where(q.DocumentId.Equal(documentId));
			q.OrderBy(q.DocCreatedUtc.Ascending);
			q.es.Top = 1;

			return q.Load();

		}

		/// <summary>
		/// 	Gets the parent Catalog entity from the current DocumentVersionFileCB entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when CatalogId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// The first read loads the parent and caches it, even when no row matches. Later
				// reads never query again.
				if(_UpToCatalogByCatalogId == null)
				{
					if(this.CatalogId != null)
					{
						_UpToCatalogByCatalogId = new Catalog();
						_UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
						_UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
						_UpToCatalogByCatalogId.Query.Load();
					}
				}
				
				return _UpToCatalogByCatalogId;
			}
			
			set
			{
				this.RemovePreSave("UpToCatalogByCatalogId");
				

				// Compared by reference, so assigning the same instance again raises no
				// notification.
				bool changed = _UpToCatalogByCatalogId != value;

				if(value == null)
				{
					this.CatalogId = null;
					_UpToCatalogByCatalogId = null;
				}
				else
				{
					this.CatalogId = value.Id;
					_UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}

		/// <summary>
		/// 	Gets the parent DocType entity from the current DocumentVersionFileCB entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when DocTypeId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// The first read loads the parent and caches it. Setting DocTypeId later does not
				// refresh the cached parent.
				if(_UpToDocTypeByDocTypeId == null)
				{
					if(this.DocTypeId != null)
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
				

				// Compared by reference, so assigning the same instance again raises no
				// notification.
				bool changed = _UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}

		/// <summary>
		/// 	Gets the parent Document entity from the current DocumentVersionFileCB entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when DocumentId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				// The first read loads the parent and caches it. Setting DocumentId later does not
				// refresh the cached parent.
				if(_UpToDocumentByDocumentId == null)
				{
					if(this.DocumentId != null)
					{
						_UpToDocumentByDocumentId = new Document();
						_UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
						_UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == this.DocumentId);
						_UpToDocumentByDocumentId.Query.Load();
					}
				}
				
				return _UpToDocumentByDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");
				

				bool changed = _UpToDocumentByDocumentId != value;

				if(value == null)
				{
					this.DocumentId = null;
					_UpToDocumentByDocumentId = null;
				}
				else
				{
					this.DocumentId = value.Id;
					_UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}

		/// <summary>
		/// 	Gets the parent DocumentVersion entity from the current DocumentVersionFileCB entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when DocumentVersionId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersion UpToDocumentVersion
		{
			get
			{
				// The first read loads the parent and caches it. Setting DocumentVersionId later
				// does not refresh the cached parent.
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
			
			// This setter leaves DocumentVersionId unchanged. ApplyPreSaveKeys copies the key from
			// the parent at save time.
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

		/// <summary>
		/// 	Gets the parent User entity from the current DocumentVersionFileCB entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when CreatedByUserId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByCreatedByUserId
		{
			get
			{
				// The first read loads the parent and caches it. Setting CreatedByUserId later
				// does not refresh the cached parent.
				if(_UpToUserByCreatedByUserId == null)
				{
					if(this.CreatedByUserId != null)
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

				if(value == null)
				{
					this.CreatedByUserId = null;
					_UpToUserByCreatedByUserId = null;
				}
				else
				{
					this.CreatedByUserId = value.Id;
					_UpToUserByCreatedByUserId = value;
					this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByCreatedByUserId");
				}
			}
		}
		#region IHierarchical Members

		/// <summary>
		/// Returns a List Collection of all HierarchicalProperties 
		/// </summary>
		/// <returns>Returns a List Collection of esPropertyDescriptor</returns>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		#endregion
		
		
		#region ApplyPreSaveKeys Methods

		/// <summary>
		/// This protected method is called by Save() just before the
		/// DataTable is updated. It ensures that if a key was changed on a 
		/// child table it is propagated to all hierarchical children.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Each linked parent's current Id overwrites its foreign key just before saving.
			// Deleted rows are skipped, and so are links that were never loaded or set.
			if(!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
			{
				this.CatalogId = this._UpToCatalogByCatalogId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocumentVersion != null)
			{
				this.DocumentVersionId = this._UpToDocumentVersion.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByCreatedByUserId != null)
			{
				this.CreatedByUserId = this._UpToUserByCreatedByUserId.Id;
			}
		}
		
		/// <summary>
		/// This protected method is called by a child entities by Save() 
		/// to set it's foreign key on the parent entity.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		/// <summary>
		/// This protected method is called by Save() just after the
		/// DataTable is updated.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
		
				
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentVersionFileCB"/> class.
		/// </summary>
		public DocumentVersionFileCB()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentVersionFileCB"/> class.
		/// </summary>
		/// <param name="row">Row returned from a query</param>
		public DocumentVersionFileCB(DataRow row) : base(row) 
		{
		}
		#region Dynamic Query System

		protected override IMetadata Meta { get { return DocumentVersionFileCBMetadata.Meta(); } }
		protected override esDocumentVersionFileCBQuery GetDynamicQuery()
		{
			// The query is created once and reused. The LoadOldest methods add their conditions to
			// this same instance.
			if (null == this.query)
			{
				this.query = new DocumentVersionFileCBQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		[Browsable(false)]
		public DocumentVersionFileCBQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentVersionFileCBQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		/// <param name="query">DocumentVersionFileCBQuery</param>
		public bool Load(DocumentVersionFileCBQuery query)
		{
			// Replaces the current query, dropping any conditions added by earlier loads.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
