/*
 * Provides an abstract EntitySpaces collection base typed to CaptureJobInputItem: it names the
 * collection, wires each query so loaded rows fill this collection over the collection's own
 * connection, and narrows the inherited indexer, attach, detach and combine members to that entity
 * type.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobInputItemCollection : esEntityCollection
	{
		public esCaptureJobInputItemCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
			return "CaptureJobInputItemCollection";
		}

		#region Query Logic
		protected void InitQuery(esCaptureJobInputItemQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// True when the load left at least one row in the collection.
			return (this.RowCount > 0) ? true : false;
		}

		override protected void HookupQuery(esDynamicQuery query) 
		{
			// The query has to be an esCaptureJobInputItemQuery: the as cast turns any other type
			// into null, and InitQuery then throws NullReferenceException.
			this.InitQuery(query as esCaptureJobInputItemQuery);
		}
		#endregion
		
		virtual public CaptureJobInputItem DetachEntity(CaptureJobInputItem entity)
		{
			return base.DetachEntity(entity) as CaptureJobInputItem;
		}
		
		virtual public CaptureJobInputItem AttachEntity(CaptureJobInputItem entity)
		{
			return base.AttachEntity(entity) as CaptureJobInputItem;
		}
		
		virtual public void Combine(CaptureJobInputItemCollection collection)
		{
			base.Combine(collection);
		}
		
		new public CaptureJobInputItem this[int index]
		{
			get
			{
				return base[index] as CaptureJobInputItem;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(CaptureJobInputItem);
		}
	}
}
