/*
 * Loads catalog-admin permission rows through a lazily built, cached CatalogAdminPermissionQuery
 * and wraps each data row as a CatalogAdminPermission. The static Count asks the database for the
 * row total, which CatalogAdminPermission.Load and AddNew use to create the single settings row
 * only when none exists and to refuse a second one.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;   



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("CatalogAdminPermissionCollection")]
	public partial class CatalogAdminPermissionCollection : esCatalogAdminPermissionCollection, System.Collections.Generic.IEnumerable<CatalogAdminPermission>
	{
		private CatalogAdminPermissionQuery query;

		/// <summary>
		/// Counts rows in the table, not items held by any collection instance, since it is static
		/// and runs its own query.
		/// </summary>
		public static int Count
		{
			get
			{
				// A throwaway entity supplies an initialized query; CountAll makes it return a row
				// count, and the ExecuteScalar result is unboxed as int.
				CatalogAdminPermission cap = new CatalogAdminPermission();
				CatalogAdminPermissionQuery q = cap.Query;
				q.es.CountAll = true;
				return (int)q.ExecuteScalar();
			}
		}

		public CatalogAdminPermissionCollection()
		{
		}

		public static implicit operator System.Collections.Generic.List<CatalogAdminPermission>(CatalogAdminPermissionCollection coll)
		{
			System.Collections.Generic.List<CatalogAdminPermission> list = new System.Collections.Generic.List<CatalogAdminPermission>();
			
			foreach (CatalogAdminPermission emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}		

		protected override IMetadata Meta
		{
			get{ return CatalogAdminPermissionMetadata.Meta(); }
		}

		/// <summary>
		/// Uses the same lazily created field as Query, so both hand out one query per collection
		/// until QueryReset clears it.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new CatalogAdminPermissionQuery();
				this.InitQuery(query);
			}
			return query;
		}	

		/// <summary>
		/// Each loaded DataRow becomes an entity through the DataRow constructor.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CatalogAdminPermission(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new CatalogAdminPermission();
		}
		
		#region Query Logic
				
		[System.ComponentModel.Browsable(false)]
		public CatalogAdminPermissionQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new CatalogAdminPermissionQuery();
					this.InitQuery(query);
				}
	
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogAdminPermissionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
				
		#region Query Logic
		
		/// <summary>
		/// The as cast gives null if the base creates an entity of another type.
		/// </summary>
		public CatalogAdminPermission AddNew()
		{
			CatalogAdminPermission entity = base.AddNewEntity() as CatalogAdminPermission;
			
			return entity;
		}
		
		public CatalogAdminPermission FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as CatalogAdminPermission;
		}
		#endregion

		#region IEnumerable<CatalogAdminPermission> Members

		System.Collections.Generic.IEnumerator<CatalogAdminPermission> System.Collections.Generic.IEnumerable<CatalogAdminPermission>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				// Items that are not a CatalogAdminPermission come out as null because of the as
				// cast.
				yield return iterator.Current as CatalogAdminPermission;
			}
		}

		#endregion
	}
}
