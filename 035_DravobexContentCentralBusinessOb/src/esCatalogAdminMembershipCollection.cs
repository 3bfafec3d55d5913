/*
 * Base collection of CatalogAdminMembership entities. Queries attached through HookupQuery load
 * their table into the collection via OnQueryLoaded, and the typed members cast the base
 * collection's results to CatalogAdminMembership.
 */
using System;
using System.Data;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogAdminMembershipCollection : esEntityCollection
	{
		protected override string GetCollectionName()
		{
			return "CatalogAdminMembershipCollection";
		}

		#region Query Logic
		protected void InitQuery(esCatalogAdminMembershipQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}


		/// <summary>
		/// Returns true only when at least one row was loaded, so an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);  
			return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException.
			this.InitQuery(query as esCatalogAdminMembershipQuery);
		}
		#endregion
			
		public virtual CatalogAdminMembership DetachEntity(CatalogAdminMembership entity)
		{
			return base.DetachEntity(entity) as CatalogAdminMembership;
		}
		
		public virtual CatalogAdminMembership AttachEntity(CatalogAdminMembership entity)
		{
			return base.AttachEntity(entity) as CatalogAdminMembership;
		}
		
		public virtual void Combine(CatalogAdminMembershipCollection collection)
		{
			base.Combine(collection);
		}
		
		new public CatalogAdminMembership this[int index]
		{
			get
			{
				// Returns null when the element at index is not a CatalogAdminMembership.
				return base[index] as CatalogAdminMembership;
			}
		}
		
	    public override Type GetEntityType()
	    {
	        return typeof(CatalogAdminMembership);
	    }
	}
}
