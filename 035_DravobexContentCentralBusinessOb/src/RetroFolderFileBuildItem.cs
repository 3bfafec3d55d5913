/*
 * Represents a work item for renaming or moving a document's file, keyed by document id and
 * holding original, temporary and new folder and base-name values. `AddNew` fills defaults, and
 * the `NewFolder` and `NewBaseName` setters cut values to the column's maximum length.
 * `UpToDocument` lazily loads the linked document and relies on `ApplyPreSaveKeys` to write its
 * `Id` into `DocumentId`. The collection loads batches ordered oldest-modified first, optionally
 * only items not yet temp-renamed or with a blank new folder, and can count all rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class RetroFolderFileBuildItem : esRetroFolderFileBuildItem
	{
		/// <summary>
		/// Cache for the lazily loaded document, filled by the `UpToDocument` getter or setter.
		/// </summary>
		private Document _UpToDocument;
		private RetroFolderFileBuildItemQuery query;

		#region Default Constructor

		/// <summary>
		/// Sets defaults right after the base creates the row. Empty strings and
		/// `TempRenameComplete = false` mean a new item matches both
		/// `LoadTopWhereTempRenameNotComplete` and `LoadTopWhereNewDocPathIsBlank`.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			// Allows the user to add the default value in the Business Entity
			this.CreatedUtc = DateTime.UtcNow;
			// `DateTime.UtcNow` is read twice, so `CreatedUtc` and `ModifiedUtc` may differ by a
			// few ticks.
			this.ModifiedUtc = DateTime.UtcNow;
			// These assignments go through the overriding setters below, so they also pass the
			// length check.
			this.NewBaseName = "";
			this.NewFolder = "";
			this.OriginalBaseName = "";
			this.OriginalDocName = "";
			this.OriginalFolder = "";
			this.TempFolder = "";
			this.TempBaseName = "";
			this.TempRenameComplete = false;
			this.FolderBuilderDocTypeTracker = new byte[]{};
		}		
		#endregion

        public override string NewFolder 
		{ 
			get
			{
                return base.NewFolder;
			}

			set
			{
				// Values longer than the column limit are cut rather than rejected. For example,
				// with a limit of 10, a 14-character folder keeps its first 10 characters.
				int realMax = Common.GetColumnMaxLength(this, "NewFolder");
				if( value.Length > realMax ) base.NewFolder = value.Substring( 0, realMax );
				else base.NewFolder = value;
			}
		}

		public override string NewBaseName
		{
			get
			{
				return base.NewBaseName;
			}

			set
			{
				// Same truncation rule as `NewFolder`, using the `NewBaseName` column limit.
				int realMax = Common.GetColumnMaxLength( this, "NewBaseName" );
				if( value.Length > realMax ) base.NewBaseName = value.Substring( 0, realMax );
				else base.NewBaseName = value;
			}
		}

        #region UpTo...

		#region UpToDocument - One To One
		/// <summary>
		/// Maps to Document.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocument
		{
			get
			{
				// Loaded once and then cached; a null `DocumentId` returns null without querying.
				if(this._UpToDocument == null)
				{
					if(this.DocumentId != null)
					{
						this._UpToDocument = new Document();
						this._UpToDocument.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocument", this._UpToDocument);
						this._UpToDocument.Query.Where(this._UpToDocument.Query.Id == this.DocumentId);
						this._UpToDocument.Query.Load();
					}
				}

				return this._UpToDocument;
			}

			set
			{
				// The setter changes only the cached object and its pre-save registration, not
				// `DocumentId`. The key is taken from the document later, in `ApplyPreSaveKeys`,
				// and a change notification is raised on every assignment.
				this.RemovePreSave("UpToDocument");

				if(value == null)
				{
					// Assigning null drops the cached document but leaves `DocumentId` as it was.
					this._UpToDocument = null;
				}
				else
				{
					this._UpToDocument = value;
					this.SetPreSave("UpToDocument", this._UpToDocument);
				}
				
				this.OnPropertyChanged("UpToDocument");
			}
		}
		#endregion
		

		#endregion //UpTo...

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Copies the assigned document's `Id` into `DocumentId` before save, unless this row is
		/// being deleted.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocument != null)
			{
				this.DocumentId = this._UpToDocument.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}


		public RetroFolderFileBuildItem()
		{
		}

		public RetroFolderFileBuildItem(DataRow row) : base(row)
		{
		}

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return RetroFolderFileBuildItemMetadata.Meta();
			}
		}	
		#endregion
		
		
		protected override esRetroFolderFileBuildItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new RetroFolderFileBuildItemQuery();
				this.InitQuery(query);
			}
			return query;
		}
		
	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public RetroFolderFileBuildItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new RetroFolderFileBuildItemQuery();
					this.InitQuery(query);
				}
				
				return query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(RetroFolderFileBuildItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
		    return this.Query.Load();
		}
		
		#endregion		
	}

	[Serializable]
	[System.Xml.Serialization.XmlType("RetroFolderFileBuildItemCollection")]
	public class RetroFolderFileBuildItemCollection : esRetroFolderFileBuildItemCollection, IEnumerable<RetroFolderFileBuildItem>
	{
		/// <summary>
		/// Load the collection with the specified number of records.
		/// The records are ordered by ModifiedUtc ASC, then CreatedUtc ASC.
		/// </summary>
		/// <param name="top">The maximum number of records to return.</param>
		/// <returns>True if records are returned.</returns>
		public bool LoadTop( int top )
		{
			// Every `LoadTop` variant works on the cached collection query, so its ordering,
			// filter and `Top` stay set for later loads unless `QueryReset` is called.
			var q = this.Query;
			q.OrderBy( new esOrderByItem[] { q.ModifiedUtc.Ascending, q.CreatedUtc.Ascending } );
			q.es.Top = top;
			return q.Load();
		}

		public bool LoadTopWhereTempRenameNotComplete( int top )
		{
			var q = this.Query;
			// Selects only items whose temporary rename has not been marked complete,
			// oldest-modified first, with `CreatedUtc` breaking ties.
			q.Where( q.TempRenameComplete == false );
			q.OrderBy( new esOrderByItem[] { q.ModifiedUtc.Ascending, q.CreatedUtc.Ascending } );
			q.es.Top = top;
			return q.Load();
		}

		public bool LoadTopWhereNewDocPathIsBlank( int top )
		{
			var q = this.Query;
			// Matches rows whose `NewFolder` has zero length, which includes rows still holding
			// the empty default from `AddNew`.
			q.Where( q.NewFolder.Length() == 0 );
			q.OrderBy( new esOrderByItem[] { q.ModifiedUtc.Ascending, q.CreatedUtc.Ascending } );
			q.es.Top = top;
			return q.Load();
		}

		public static int GetCount()
		{
			// A throwaway entity is created only to get a query already set up with this table's
			// metadata and connection.
			var m = new RetroFolderFileBuildItem();	// get metadata required for qurey
			var q = m.Query;
			// With `CountAll` set, the scalar result is the total row count, cast to `int`.
			q.es.CountAll = true;
			return (int)q.ExecuteScalar();
		}

		public RetroFolderFileBuildItemCollection()
		{
		}

	    #region Operators

	    public static implicit operator List<RetroFolderFileBuildItem>(RetroFolderFileBuildItemCollection coll)
        {
            List<RetroFolderFileBuildItem> list = new List<RetroFolderFileBuildItem>();
            
            foreach (RetroFolderFileBuildItem emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }
        #endregion
        
		private RetroFolderFileBuildItemQuery query;

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return RetroFolderFileBuildItemMetadata.Meta();
			}
		}
		#endregion

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new RetroFolderFileBuildItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new RetroFolderFileBuildItem(row);
		}

		protected override esEntity CreateEntity()
		{
			return new RetroFolderFileBuildItem();
		}

	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public RetroFolderFileBuildItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new RetroFolderFileBuildItemQuery();
					this.InitQuery(query);
				}

				return query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(RetroFolderFileBuildItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		public RetroFolderFileBuildItem AddNew()
		{
			RetroFolderFileBuildItem entity = base.AddNewEntity() as RetroFolderFileBuildItem;
			return entity;
		}

		/// <summary>
		/// The key for this entity is a document id, so at most one build item exists per document.
		/// </summary>
		public RetroFolderFileBuildItem FindByPrimaryKey(System.Guid documentId)
		{
			return base.FindByPrimaryKey(documentId) as RetroFolderFileBuildItem;
		}

		#region IEnumerable<RetroFolderFileBuildItem> Members

		IEnumerator<RetroFolderFileBuildItem> IEnumerable<RetroFolderFileBuildItem>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			{
				// Items that are not `RetroFolderFileBuildItem` are yielded as null.
				yield return iterator.Current as RetroFolderFileBuildItem;
			}
		}

		#endregion
	}
	
	[Serializable]
	public class RetroFolderFileBuildItemQuery : esRetroFolderFileBuildItemQuery
	{
		public RetroFolderFileBuildItemQuery()
		{

		}		
		
		public RetroFolderFileBuildItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}	}

}
