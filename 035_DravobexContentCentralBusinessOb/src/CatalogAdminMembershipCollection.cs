/*
 * Holds a set of catalog-admin membership rows, loading them through a lazily built
 * CatalogAdminMembershipQuery and wrapping each data row as a CatalogAdminMembership. Save runs
 * every row's service-identity check and calls the base save only if none throws; Query,
 * GetDynamicQuery and Load all share one cached query field.
 */
using System;
using System.Data;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;   



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("CatalogAdminMembershipCollection")]
	public class CatalogAdminMembershipCollection : esCatalogAdminMembershipCollection, System.Collections.Generic.IEnumerable<CatalogAdminMembership>
	{
		private CatalogAdminMembershipQuery query;

		/// <summary>
		/// Checks every pending catalog-admin membership row before saving and throws if any
		/// belongs to a service identity onto which an API connection has folded a background
		/// service account.
		/// </summary>
		public override void Save()
		{
			// The caller's row-state filter is kept so the widened view set below can be undone
			// afterwards.
			System.Data.DataViewRowState savedRowStateFilter = this.RowStateFilter;
			try
			{
				// Widening the filter lets enumeration reach added, modified and deleted rows as
				// well, so no pending change skips the check; the entity check itself returns
				// early for unchanged and deleted rows.
				this.RowStateFilter = System.Data.DataViewRowState.Unchanged
					| System.Data.DataViewRowState.Added
					| System.Data.DataViewRowState.Deleted
					| System.Data.DataViewRowState.ModifiedCurrent;

				foreach (CatalogAdminMembership membership in this)
				{
					membership.EnsureServiceIdentityRelationshipMutationAllowed();
				}
			}
			finally
			{
				// Restored in finally, so a check that throws still leaves the filter as the
				// caller had it.
				this.RowStateFilter = savedRowStateFilter;
			}

			// Reached only when every row passed, so a single blocked row keeps the whole
			// collection from saving.
			base.Save();
		}

		public CatalogAdminMembershipCollection()
		{
		}

		/// <summary>
		/// Builds a new List holding the same entity objects, detached from the collection's own
		/// storage.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<CatalogAdminMembership>(CatalogAdminMembershipCollection coll)
		{
			System.Collections.Generic.List<CatalogAdminMembership> list = new System.Collections.Generic.List<CatalogAdminMembership>();
			
			foreach (CatalogAdminMembership emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}		

		protected override IMetadata Meta
		{
			get{ return CatalogAdminMembershipMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new CatalogAdminMembershipQuery();
				this.InitQuery(query);
			}
			return query;
		}	

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CatalogAdminMembership(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new CatalogAdminMembership();
		}
		
		#region Query Logic
				
		[System.ComponentModel.Browsable(false)]
		public CatalogAdminMembershipQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new CatalogAdminMembershipQuery();
					this.InitQuery(query);
				}
	
				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query so the next Query or GetDynamicQuery access builds and
		/// initializes a fresh one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, so Query afterwards returns this same
		/// instance.
		/// </summary>
		public bool Load(CatalogAdminMembershipQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
				
		#region Query Logic
		
		public CatalogAdminMembership AddNew()
		{
			CatalogAdminMembership entity = base.AddNewEntity() as CatalogAdminMembership;
			
			return entity;
		}
		
		public CatalogAdminMembership FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as CatalogAdminMembership;
		}
		#endregion

		#region IEnumerable<CatalogAdminMembership> Members

		System.Collections.Generic.IEnumerator<CatalogAdminMembership> System.Collections.Generic.IEnumerable<CatalogAdminMembership>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				// The as cast yields null for any item that is not a CatalogAdminMembership.
				yield return iterator.Current as CatalogAdminMembership;
			}
		}

		#endregion
	}
}
