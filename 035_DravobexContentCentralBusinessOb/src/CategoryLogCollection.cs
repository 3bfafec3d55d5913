/*
 * Collection of CategoryLog entities over esCategoryLogCollection, used as the child collection
 * that Category loads by CategoryID. It keeps one lazily created CategoryLogQuery shared by Query,
 * GetDynamicQuery and Load. It also offers typed enumeration, a List<CategoryLog> conversion,
 * AddNew and FindByPrimaryKey.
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
	[XmlType("CategoryLogCollection")]
	public class CategoryLogCollection : esCategoryLogCollection, IEnumerable<CategoryLog>
	{
		private CategoryLogQuery query;

		public CategoryLogCollection()
		{
		}
		
		/// <summary>
		/// The returned list is a new list of the same entity references. Edits to entities show in
		/// both, but additions to or removals from the list don't reach the collection.
		/// </summary>
		public static implicit operator List<CategoryLog>(CategoryLogCollection coll)
		{
			List<CategoryLog> list = new List<CategoryLog>();
			
			foreach (CategoryLog emp in coll)
			{
				list.Add(emp);
			}
			
			return list;	
		}
		
	
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return CategoryLogMetadata.Meta();
			}
		}
		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(null == this.query)
			{
				this.query = new CategoryLogQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CategoryLog(row);
		}

		protected override esEntity CreateEntity()
		{
			return new CategoryLog();
		}		
		#region Query Logic

		[BrowsableAttribute( false )]
		public CategoryLogQuery Query
		{
			get
			{
				if(null == this.query)
				{
					this.query = new CategoryLogQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Dropping the cached query makes the next Query access build and initialise a fresh one
		/// with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(CategoryLogQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		#endregion		
		
		#region IEnumerable<CategoryLog> Members

		IEnumerator<CategoryLog> IEnumerable<CategoryLog>.GetEnumerator()
		{
		   	// Goes through the non-generic enumerator to avoid recursing into this method;
		   	// non-CategoryLog items yield null.
		   	IEnumerable enumer = (IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as CategoryLog;
		}

		#endregion
		
		#region Client Specific
		
		public CategoryLog AddNew()
		{
			CategoryLog entity = base.AddNewEntity() as CategoryLog;
			
			return entity;
		}
		
		public CategoryLog FindByPrimaryKey(int categoryLogID)
		{
			return base.FindByPrimaryKey(categoryLogID) as CategoryLog;
		}
		
		#endregion
		
	}
}
