/*
 * Typed base collection for address-book items. Queries hooked up by the base class are bound to
 * this collection's connection, and their results fill it through OnQueryLoaded, which reports
 * whether any row came back. The indexer and the attach, detach and combine members wrap the base
 * members, so callers get UserAddressBookItem instead of the base entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esUserAddressBookItemCollection : esEntityCollection
	{
		public esUserAddressBookItemCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "UserAddressBookItemCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserAddressBookItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
			
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);

            return (this.RowCount > 0) ? true : false;
		}		
		
		/// <summary>
		/// The cast uses as, so a query of any other type reaches InitQuery as null and fails there
		/// with NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserAddressBookItemQuery);
		}
		#endregion
			
		
		public virtual UserAddressBookItem DetachEntity(UserAddressBookItem entity)
		{
			return base.DetachEntity(entity) as UserAddressBookItem;
		}
		
		public virtual UserAddressBookItem AttachEntity(UserAddressBookItem entity)
		{
			return base.AttachEntity(entity) as UserAddressBookItem;
		}
		
		public virtual void Combine(UserAddressBookItemCollection collection)
		{
			base.Combine(collection);
		}
		
        new public UserAddressBookItem this[int index]
        {
            get
            {
                return base[index] as UserAddressBookItem;
            }
        }

        public override Type GetEntityType()
        {
            return typeof(UserAddressBookItem);
        }
	}
}
