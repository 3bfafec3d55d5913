/*
 * Base collection of PacketTemplate entities. HookupQuery hands an esPacketTemplateQuery to
 * InitQuery, which sets the query's load callback and connection to this collection, so a load
 * populates it from the returned table. The typed members cast base results to PacketTemplate.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPacketTemplateCollection : esEntityCollection
	{
		public esPacketTemplateCollection()
		{

		}
	
	
		protected override string GetCollectionName()
		{
			return "PacketTemplateCollection";
		}

		#region Query Logic
		protected void InitQuery(esPacketTemplateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns false when the query produced no rows, true otherwise.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Passing a query of another type makes the as cast return null, and InitQuery then
			// fails with NullReferenceException.
			this.InitQuery(query as esPacketTemplateQuery);
		}
		#endregion
		
		
		public virtual PacketTemplate DetachEntity(PacketTemplate entity)
		{
			return base.DetachEntity(entity) as PacketTemplate;
		}
		
		public virtual PacketTemplate AttachEntity(PacketTemplate entity)
		{
			return base.AttachEntity(entity) as PacketTemplate;
		}

		public virtual void Combine(PacketTemplateCollection collection)
		{
			base.Combine(collection);
		}
		
		new public PacketTemplate this[int index]
		{
			get
			{
				// The as cast returns null instead of throwing when the item is not a
				// PacketTemplate.
				return base[index] as PacketTemplate;
			}
		}


		public override Type GetEntityType()
		{
			return typeof(PacketTemplate);
		}
	}
}
