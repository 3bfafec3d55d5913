/*
 * Collection of Category entities over the EntitySpaces base esCategoryCollection. It adds a
 * lazily created CategoryQuery, typed enumeration, a conversion to List<Category>, and typed
 * wrappers for adding and looking up entities. Query, GetDynamicQuery, LoadAll and Load all work
 * through the one query field.
 */
using System;
using System.Collections;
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
	[XmlType("CategoryCollection")]
	public class CategoryCollection : esCategoryCollection, IEnumerable<Category>
	{
		
		private CategoryQuery query;
		
		public void LoadAll()
		{
			Query.Load();
		}
		
		public CategoryCollection()
		{
		}
		
		/// <summary>
		/// Builds a new list holding the same Category references the collection enumerates. Adding
		/// to or removing from the list leaves the collection unchanged.
		/// </summary>
		public static implicit operator List<Category>(CategoryCollection coll)
		{
			List<Category> list = new List<Category>();
			
			foreach (Category emp in coll)
			{
				list.Add(emp);
			}
			
			return list;	
		}
		
	
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CategoryMetadata.Meta();
			}
		}
		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(null == this.query)
			{
				this.query = new CategoryQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new Category(row);
		}

		protected override esEntity CreateEntity()
		{
			return new Category();
		}		
		#region Query Logic

		[BrowsableAttribute( false )]
		public CategoryQuery Query
		{
			get
			{
				if(null == this.query)
				{
					this.query = new CategoryQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		

		/// <summary>
		/// Replaces any cached query, including its conditions, with the one given before loading.
		/// </summary>
		public bool Load(CategoryQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		#endregion		
		
		#region IEnumerable<Category> Members

		IEnumerator<Category> IEnumerable<Category>.GetEnumerator()
		{
		   	// Casting to the non-generic IEnumerable reaches the base enumerator rather than
		   	// calling this method again. Items that are not Category come out as null from the as
		   	// cast.
		   	IEnumerable enumer = (IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as Category;
		}

		#endregion
		
		#region Client Specific
		
		public Category AddNew()
		{
			Category entity = base.AddNewEntity() as Category;
			
			return entity;
		}
		
		public Category FindByPrimaryKey(int categoryID)
		{
			return base.FindByPrimaryKey(categoryID) as Category;
		}
		
		#endregion
		
	}
}
