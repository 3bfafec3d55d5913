/*
 * Wraps one external-lookup select item as an EntitySpaces entity that points at two parents, a
 * DocTypeFieldExternalLookup and a destination DocTypeField. Each parent is reachable through an
 * UpTo property that loads on first read. Assigning a parent through its setter writes the
 * parent's Id into the foreign key and registers the parent for pre-save, and ApplyPreSaveKeys
 * copies that Id again just before saving. The collection loads select items either by lookup or
 * by destination field, both sorted by ItemOrder, and each class keeps one cached query until
 * QueryReset.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldExternalLookupSelectItem : esDocTypeFieldExternalLookupSelectItem
	{
		/// <summary>
		/// The base runs first, then the defaults: ExternalValueColumn becomes an empty string
		/// rather than null, and ItemOrder becomes 0. Several new items therefore share order 0,
		/// and the sort in the collection loaders does not decide their relative order.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			ExternalValueColumn = "";
			ItemOrder = 0;
		}

		public enum SelectType
		{
			Field, Static
		}
		
		#region DataFarm ORM

		/// <summary>
		/// On first read, if DestinationDocTypeFieldId is set, it loads that DocTypeField on this
		/// entity's named connection, registers it for pre-save and caches it. A null id returns
		/// null without a query, and a cached parent is returned as is.
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDestinationDocTypeFieldId
		{
			get
			{
				if (_UpToDocTypeFieldByDestinationDocTypeFieldId == null && DestinationDocTypeFieldId != null)
				{
					_UpToDocTypeFieldByDestinationDocTypeFieldId = new DocTypeField();
					_UpToDocTypeFieldByDestinationDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDestinationDocTypeFieldId", _UpToDocTypeFieldByDestinationDocTypeFieldId);
					_UpToDocTypeFieldByDestinationDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDestinationDocTypeFieldId.Query.Id == DestinationDocTypeFieldId);
					_UpToDocTypeFieldByDestinationDocTypeFieldId.Query.Load();
				}

				return _UpToDocTypeFieldByDestinationDocTypeFieldId;
			}

			// Removes the old registration first. A null value then clears both the destination
			// key and the cache; otherwise the key takes value.Id and the parent is registered
			// again. PropertyChanged is raised only if the assigned object differs from the cached
			// one.
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDestinationDocTypeFieldId");

				bool changed = _UpToDocTypeFieldByDestinationDocTypeFieldId != value;

				if(value == null)
				{
					this.DestinationDocTypeFieldId = null;
					_UpToDocTypeFieldByDestinationDocTypeFieldId = null;
				}
				else
				{
					this.DestinationDocTypeFieldId = value.Id;
					_UpToDocTypeFieldByDestinationDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDestinationDocTypeFieldId", _UpToDocTypeFieldByDestinationDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDestinationDocTypeFieldId");
				}
			}
		}
		/// <summary>
		/// Same pattern for the owning DocTypeFieldExternalLookup, keyed on
		/// DocTypeFieldExternalLookupId.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldExternalLookup UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId
		{
			get
			{
				if (_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId == null && DocTypeFieldExternalLookupId != null)
				{
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = new DocTypeFieldExternalLookup();
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Where(_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Id == DocTypeFieldExternalLookupId);
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Load();
				}

				return _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;
			}

			set
			{
				this.RemovePreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");

				bool changed = _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId != value;

				if(value == null)
				{
					this.DocTypeFieldExternalLookupId = null;
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
				}
				else
				{
					this.DocTypeFieldExternalLookupId = value.Id;
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = value;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");
				}
			}
		}

		/// <summary>
		/// Returns an empty list, so no child properties are reported to the base class.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows. Otherwise each cached parent's current Id overwrites its
			// foreign key, so a key assigned while that parent was saved reaches this row.
			if (!this.es.IsDeleted && _UpToDocTypeFieldByDestinationDocTypeFieldId != null)
			{
				this.DestinationDocTypeFieldId = _UpToDocTypeFieldByDestinationDocTypeFieldId.Id;
			}
			if (!this.es.IsDeleted && _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId != null)
			{
				this.DocTypeFieldExternalLookupId = _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Id;
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// for the parent super class during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		#region Generated code below here; DO NOT MODIFY!
		
		public DocTypeFieldExternalLookupSelectItem()
		{
		}
	
		/// <summary>
		/// Wraps an already loaded DataRow; CreateEntityForCollection uses it.
		/// </summary>
		public DocTypeFieldExternalLookupSelectItem(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupSelectItemMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Shares the cached query field with Query, so both return the same object until
		/// QueryReset.
		/// </summary>
		protected override esDocTypeFieldExternalLookupSelectItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldExternalLookupSelectItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public DocTypeFieldExternalLookupSelectItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldExternalLookupSelectItemQuery();
					InitQuery(this.query);
				}
		
				return this.query;
			}
		}
		
		/// <summary>
		/// The next Query read then starts from a fresh query without earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Installs the caller's query as the cached one, initializes it and loads through it.
		/// </summary>
		public bool Load(DocTypeFieldExternalLookupSelectItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Lazily built query shared by Query, GetDynamicQuery and Load; it is null after
		/// QueryReset.
		/// </summary>
		private DocTypeFieldExternalLookupSelectItemQuery query;		
		#endregion		
	}

	[Serializable]
	[XmlType("DocTypeFieldExternalLookupSelectItemCollection")]
	public class DocTypeFieldExternalLookupSelectItemCollection : esDocTypeFieldExternalLookupSelectItemCollection, IEnumerable<DocTypeFieldExternalLookupSelectItem>
	{
		#region Custom Methods
		/// <summary>
		/// Loads the select items of one lookup in ascending ItemOrder, so orders 2, 0, 1 come back
		/// as 0, 1, 2. Returns the result of Load.
		/// </summary>
		public bool LoadByDocTypeFieldExternalLookupId(Guid docTypeFieldExternalLookupId)
		{
			this.Query.Where(this.Query.DocTypeFieldExternalLookupId == docTypeFieldExternalLookupId);
			this.Query.OrderBy(this.Query.ItemOrder.Ascending);
			return this.Query.Load();
		}

		/// <summary>
		/// Filters on the destination field, so the result can include items from different lookups
		/// that share that field, again ordered by ItemOrder.
		/// </summary>
		public bool LoadByDestinationDocTypeFieldId(Guid destinationDocTypeFieldId)
		{
			this.Query.Where(this.Query.DestinationDocTypeFieldId == destinationDocTypeFieldId);
			this.Query.OrderBy(this.Query.ItemOrder.Ascending);
			return this.Query.Load();
		}
		#endregion

		#region Generated code below here; DO NOT MODIFY!
		
		public DocTypeFieldExternalLookupSelectItemCollection()
		{
		}

		/// <summary>
		/// Copies the entities into a new List that holds the same objects as the collection.
		/// </summary>
		public static implicit operator List<DocTypeFieldExternalLookupSelectItem>(DocTypeFieldExternalLookupSelectItemCollection coll)
		{
			List<DocTypeFieldExternalLookupSelectItem> list = new List<DocTypeFieldExternalLookupSelectItem>();
			foreach (DocTypeFieldExternalLookupSelectItem emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}

		protected override IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupSelectItemMetadata.Meta();
			}
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldExternalLookupSelectItemQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Factory hooks the base collection calls to build elements of this type, either from a
		/// DataRow or empty.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldExternalLookupSelectItem(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeFieldExternalLookupSelectItem();
		}

		[Browsable(false)]
		public DocTypeFieldExternalLookupSelectItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldExternalLookupSelectItemQuery();
					InitQuery(this.query);
				}
		
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeFieldExternalLookupSelectItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Hides the base AddNew so the new element comes back already typed.
		/// </summary>
		public new DocTypeFieldExternalLookupSelectItem AddNew()
		{
			DocTypeFieldExternalLookupSelectItem entity = base.AddNewEntity() as DocTypeFieldExternalLookupSelectItem;
			return entity;
		}

		/// <summary>
		/// Casts the base result with as, so a miss gives null.
		/// </summary>
		public new DocTypeFieldExternalLookupSelectItem FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldExternalLookupSelectItem;
		}

		/// <summary>
		/// Casts each element with as, so an element of another type yields null instead of an
		/// exception.
		/// </summary>
		IEnumerator<DocTypeFieldExternalLookupSelectItem> IEnumerable<DocTypeFieldExternalLookupSelectItem>.GetEnumerator()
		{
			IEnumerable iterable = (IEnumerable)this;
			IEnumerator iterator = iterable.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldExternalLookupSelectItem;
			}
		}
		
		private DocTypeFieldExternalLookupSelectItemQuery query;		
		#endregion		
	}

	[Serializable]
	public class DocTypeFieldExternalLookupSelectItemQuery : esDocTypeFieldExternalLookupSelectItemQuery
	{
		public DocTypeFieldExternalLookupSelectItemQuery()
		{
		}

		/// <summary>
		/// Sets the alias this query uses when joined into another query.
		/// </summary>
		public DocTypeFieldExternalLookupSelectItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
