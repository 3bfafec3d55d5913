/*
 * Typed collection base for SubscriptionAccount entities. It wires its queries so loaded rows fill
 * the collection, and narrows the base class's attach, detach, combine and indexer results to
 * SubscriptionAccount.
 */
using System;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSubscriptionAccountCollection : esEntityCollection
	{
		public esSubscriptionAccountCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "SubscriptionAccountCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esSubscriptionAccountQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;		
		}
		
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
		    this.PopulateCollection(table);
		    // True when at least one row was loaded, false for an empty result.
		    return (this.RowCount > 0) ? true : false;
		}		
		
		protected override void HookupQuery(esDynamicQuery query)
		{
            // The as-cast gives null for any other query type, and InitQuery then dereferences it,
            // so only esSubscriptionAccountQuery objects may be hooked up.
            this.InitQuery(query as esSubscriptionAccountQuery);
		}		
		#endregion		
		
		
		public virtual SubscriptionAccount DetachEntity(SubscriptionAccount entity)
		{
			return base.DetachEntity(entity) as SubscriptionAccount;
		}

		public virtual SubscriptionAccount AttachEntity(SubscriptionAccount entity)
		{
			return base.AttachEntity(entity) as SubscriptionAccount;
		}

		public virtual void Combine(SubscriptionAccountCollection collection)
		{
			base.Combine(collection);
		}
		
		public new SubscriptionAccount this[int index]
		{
			get
			{
				// Returns null when the item at that index is not a SubscriptionAccount.
				return base[index] as SubscriptionAccount;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(SubscriptionAccount);
		}
    }
}
