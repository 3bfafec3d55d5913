/*
 * Abstract typed collection base for UserMenuItemv7 entities. It links an esUserMenuItemv7Query to
 * itself by sharing its connection and registering OnQueryLoaded, which fills the collection from
 * the loaded table and reports whether any row came back. It also narrows the base collection's
 * indexer, attach, detach and combine members to UserMenuItemv7.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esUserMenuItemv7Collection : esEntityCollection
	{
		public esUserMenuItemv7Collection()
		{
		}

		protected override string GetCollectionName()
		{
			return "UserMenuItemv7Collection";
		}

		#region Query Logic

		protected void InitQuery(esUserMenuItemv7Query query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query) 
		{
			// A query of any other type becomes null through the as cast, and InitQuery then
			// throws NullReferenceException.
			this.InitQuery(query as esUserMenuItemv7Query);
		}

		#endregion
		
		virtual public UserMenuItemv7 DetachEntity(UserMenuItemv7 entity)
		{
            return base.DetachEntity(entity) as UserMenuItemv7;
		}
		
		virtual public UserMenuItemv7 AttachEntity(UserMenuItemv7 entity)        
		{
			return base.AttachEntity(entity) as UserMenuItemv7;
		}
		
		virtual public void Combine(UserMenuItemv7Collection collection)
		{
		    base.Combine(collection);
		}

		public new UserMenuItemv7 this[int index]
		{
			get
			{
				return base[index] as UserMenuItemv7;
			}
		}
		
	
		public override Type GetEntityType()
		{
			return typeof(UserMenuItemv7);
		}
	}
}
