using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esAdminPermissionCollection : esEntityCollection
	{
		public esAdminPermissionCollection()
		{
		}
	
		#region Query Logic
		/// <summary>
		/// Wires the query so its Load fills this collection, and shares this collection's
		/// connection so both run on it.
		/// </summary>
		protected void InitQuery(esAdminPermissionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		#endregion
		
		#region Methods Of Active on Collection

		/// <summary>
		/// Called from Query.Load(). Populates the entity collection.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// The load reports success only when at least one row came back; an empty result
			// returns false, not an error.
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// Hooks up the QueryReset and QueryWhere Query delegates.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esAdminPermissionQuery becomes null here and is passed on to
			// InitQuery.
			InitQuery(query as esAdminPermissionQuery);
		} 

		/// <summary>
		/// Detaches an AdminPermission from this collection (doesn't delete it, just removes it from this collection).
		/// </summary>
		public virtual AdminPermission DetachEntity(AdminPermission entity)
		{
			return base.DetachEntity(entity) as AdminPermission;
		}
		
		/// <summary>
		/// Attaches a AdminPermission to this collection (doesn't commit it to the databse, just adds it to this collection).
		/// </summary>
		public virtual AdminPermission AttachEntity(AdminPermission entity)
		{
			return base.AttachEntity(entity) as AdminPermission;
		}
		
		/// <summary>
		/// Combines another AdminPermissionCollection with this one. It only adds AdminPermission entities that are not already in this collection.
		/// </summary>
		public virtual void Combine(AdminPermissionCollection collection)
		{
			base.Combine(collection);
		}
		
		#endregion
		
		#region Collection Properties
		public AdminPermission this[int index]
		{
			get 
			{
				// Yields null when the item at this index is not an AdminPermission.
				return base[index] as AdminPermission;
			}
		}
		
		override protected string GetCollectionName()
		{
			return "AdminPermissionCollection";
		}
		
		public override Type GetEntityType()
		{
			return typeof(AdminPermission);
		}
		#endregion		
	}
}
