/*
 * Represents a row linking a folder path to a catalog, on top of the EntitySpaces base entity.
 * Folder values are normalized on every assignment: trimmed, blank becomes null, and a trailing
 * backslash is added. The related Catalog is fetched lazily by CatalogId on the same connection
 * name and cached. It is also registered for pre-save, so ApplyPreSaveKeys copies that catalog's
 * Id back into CatalogId before this row is written. A single query object is created lazily and
 * shared by GetDynamicQuery, Query and Load until QueryReset drops it.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

#endregion


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogFolderToCatalog : esCatalogFolderToCatalog
	{
		public override void AddNew()
		{
			base.AddNew();
			// Assigning "" goes through the Folder setter, which trims it to length 0 and stores
			// null, so a new row starts with a null Folder rather than an empty string.
			this.Folder = "";
		}
		
		public override string Folder
		{
			get
			{
				return base.Folder;
			}
			set
			{
				if (value == null)
				{
					base.Folder = null;
					return;
				}
				string val = value.Trim();
				if (val.Length < 1)
				{
					base.Folder = null;
					return;
				}
				// Worked cases: " C:\docs " becomes "C:\docs\", "C:\docs\" is stored unchanged,
				// and "   " becomes null, so any non-null stored folder ends in exactly one added
				// or existing backslash.
				if (!val.EndsWith("\\", StringComparison.InvariantCulture))
				{
					val += "\\";
				}
				base.Folder = val;
			}
		}
		
		[XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// Loads only when nothing is cached and a key exists; the Catalog object is cached
				// and registered for pre-save even if Load finds no matching row.
				if(_UpToCatalogByCatalogId == null)
				{
					if(this.CatalogId != null)
					{
						_UpToCatalogByCatalogId = new Catalog();
						_UpToCatalogByCatalogId.es.Connection.Name = ((esEntity)this).es.Connection.Name;
						this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
						_UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
						_UpToCatalogByCatalogId.Query.Load();
					}
				}
				
				return _UpToCatalogByCatalogId;
			}
					
			set
			{
				// The old pre-save registration is dropped first so a replaced or cleared catalog
				// no longer feeds its Id into this row on save; the change event fires only when
				// the reference differs.
				this.RemovePreSave("UpToCatalogByCatalogId");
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
					this.OnPropertyChanged("UpToCatalogByCatalogId");
			}
		}
		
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
			// Deleted rows are skipped; otherwise a cached catalog's Id overwrites CatalogId, so a
			// key assigned when that catalog is saved first reaches this row.
			if(!this.es.IsDeleted)
			{
				// UpToCatalogByCatalogId
				if(this._UpToCatalogByCatalogId != null)
				{
					this.CatalogId = _UpToCatalogByCatalogId.Id;
				}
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
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public CatalogFolderToCatalog()
		{	
		}
	
		public CatalogFolderToCatalog(DataRow row)
			: base(row)
		{	
		}
		
		protected override IMetadata Meta
		{
			get { return CatalogFolderToCatalogMetadata.Meta(); }
		}
		
		
		
		override protected esCatalogFolderToCatalogQuery GetDynamicQuery()
		{
			// Lazily creates and initializes the query; the same instance is returned by Query
			// until QueryReset clears it.
			if (this.query == null)
			{
				this.query = new CatalogFolderToCatalogQuery();
				InitQuery(this.query);
			}
			return this.query;
		}
		
		[Browsable(false)]
		public CatalogFolderToCatalogQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new CatalogFolderToCatalogQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(CatalogFolderToCatalogQuery query)
		{
			// The caller's query replaces any cached one, so later Query reads return this same
			// object with its conditions.
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		private CatalogFolderToCatalogQuery query;		
	}
}
