/*
 * Category entity over the EntitySpaces base esCategory, with a lazily loaded child collection of
 * CategoryLog rows and a cached query. The child collection is filtered by this category's
 * CategoryID and handed to SetPostSave. ApplyPostSaveKeys later copies CategoryID into every child
 * still marked as added. Query, GetDynamicQuery and Load share one query field, so conditions set
 * through one are seen by the others until QueryReset clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class Category : esCategory
	{
		/// <summary>
		/// Cache for the child collection. It stays null until the getter first runs, and assigning
		/// null to the property sets it back to null.
		/// </summary>
		private CategoryLogCollection _CategoryLogCollectionByCategoryID;


		private CategoryQuery query;	
	
		#region	XML Serialization	
		
		[XmlIgnore]
		public CategoryLogCollection CategoryLogCollectionByCategoryID
		{
			get
			{							
				if(_CategoryLogCollectionByCategoryID == null)
				{
						
					_CategoryLogCollectionByCategoryID = new CategoryLogCollection();
					_CategoryLogCollectionByCategoryID.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CategoryLogCollectionByCategoryID", _CategoryLogCollectionByCategoryID);
					// A new Category with no CategoryID gets an empty, unfiltered collection. Its
					// children receive the key only in ApplyPostSaveKeys.
					if (this.CategoryID != null)
					{						
						_CategoryLogCollectionByCategoryID.Query.Where(_CategoryLogCollectionByCategoryID.Query.CategoryID == this.CategoryID);
						_CategoryLogCollectionByCategoryID.Query.Load();
			
						// Auto-hookup Foreign Keys
						_CategoryLogCollectionByCategoryID.fks.Add("CategoryID", this.CategoryID);
					}
				}
				return _CategoryLogCollectionByCategoryID;
			}
			
			set 
			{ 
				// Only null is accepted. It drops the cache and its post-save entry, so the next
				// get reloads from the database. The change event fires only when something was
				// cached.
				if (value != null) throw new Exception("'value' Must be null"); 
				
				if(_CategoryLogCollectionByCategoryID != null) 
				{ 
					RemovePostSave("CategoryLogCollectionByCategoryID"); 
					_CategoryLogCollectionByCategoryID = null;
					
					this.OnPropertyChanged("CategoryLogCollectionByCategoryID");
				} 
			} 			
		}
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "CategoryLogCollectionByCategoryID", typeof(CategoryLogCollection), new CategoryLog()));
		
			return props;
		}
		
		#endregion	
  		
		#region Foreign Keys
		protected override void ApplyPreSaveKeys()
		{			
		}

		protected override void ApplyPostSaveKeys()
		{
			if(this._CategoryLogCollectionByCategoryID != null)
			{
				foreach(CategoryLog obj in this._CategoryLogCollectionByCategoryID)
				{
					// Only rows added since loading get the parent's key; existing rows keep
					// theirs.
					if(obj.es.IsAdded)
					{
						obj.CategoryID = this.CategoryID;
					}
				}
			}
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
	
	
		public Category()
		{
		}
		
		public Category (System.Data.DataRow row) : base(row)
		{
		}

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CategoryMetadata.Meta();
			}
		}
		
		protected override  esCategoryQuery GetDynamicQuery()
		{
			if(null == query)
			{
				query = new CategoryQuery();
				this.InitQuery(query);
			}
			return query;		
		}
		
		[BrowsableAttribute( false )]
		public CategoryQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new CategoryQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}
		
		public void QueryReset()
		{
			query = null;
		}
		

		public bool Load(CategoryQuery query)
		{
			this.query = query;
		
			this.InitQuery(this.query);

			return Query.Load();
		}
	}
}
