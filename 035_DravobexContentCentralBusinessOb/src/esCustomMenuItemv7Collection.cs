/*
 * Abstract EntitySpaces collection base for CustomMenuItemv7 entities. A dynamic query passed to
 * HookupQuery is wired through InitQuery, so its loaded DataTable reaches OnQueryLoaded, which
 * fills the collection. The typed members narrow base results to CustomMenuItemv7.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCustomMenuItemv7Collection : EntitySpaces.Core.esEntityCollection
	{
		public esCustomMenuItemv7Collection()
		{
		}
		
		protected override string GetCollectionName()
		{
			// Fixed collection name handed back to the base class.
			return "CustomMenuItemv7Collection";
		}	
		
		#region Query Logic		
		protected void InitQuery(esCustomMenuItemv7Query query)
		{
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            query.es.Connection = ((EntitySpaces.Core.IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// Populates the collection even when the table is empty, but reports true only when at
			// least one row was loaded.
			return (this.RowCount > 0) ? true : false;
		}
		
        override protected void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			// Casts with as, so the query is expected to be an esCustomMenuItemv7Query.
			this.InitQuery(query as esCustomMenuItemv7Query);
		}
		
		#endregion
			
		public virtual CustomMenuItemv7 DetachEntity(CustomMenuItemv7 entity)
		{
			return base.DetachEntity(entity) as CustomMenuItemv7;
		}
		
		public virtual CustomMenuItemv7 AttachEntity(CustomMenuItemv7 entity)
		{
			return base.AttachEntity(entity) as CustomMenuItemv7;
		}
		
		public virtual void Combine(CustomMenuItemv7Collection collection)
		{
			base.Combine(collection);
		}
		
		new public CustomMenuItemv7 this[int index]
		{
			get
			{
				// The as-cast yields null instead of throwing if the element at that index is not
				// a CustomMenuItemv7.
				return base[index] as CustomMenuItemv7;
			}
		}
		
		public override System.Type GetEntityType()
		{
			return typeof(CustomMenuItemv7);
		}
	};
}
