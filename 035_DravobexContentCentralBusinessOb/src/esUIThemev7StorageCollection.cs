/*
 * Holds a typed list of stored-item entities and fills it from query results. The base collection
 * hands each query to HookupQuery, whose InitQuery attaches this collection's connection and
 * routes the loaded table to OnQueryLoaded, which copies the rows in. DetachEntity, AttachEntity,
 * Combine and the indexer forward to the base collection and cast the results back to
 * UIThemev7Storage.
 */
using System;
using System.Data;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public abstract class esUIThemev7StorageCollection : esEntityCollection
	{
		public esUIThemev7StorageCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "UIThemev7StorageCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esUIThemev7StorageQuery query)
		{
			query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row came back, so an empty result gives false
			// rather than an exception.
			return (this.RowCount > 0) ? true : false;

		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUIThemev7StorageQuery);
		}
		#endregion
			
		
		/// <summary>
		/// 	Detaches the entity off the collection.
		/// </summary>
		public virtual UIThemev7Storage DetachEntity(UIThemev7Storage entity)
		{
			return base.DetachEntity(entity) as UIThemev7Storage;
		}
		
		/// <summary>
		/// 	Attaches the entity onto the collection.
		/// </summary>
		public virtual UIThemev7Storage AttachEntity(UIThemev7Storage entity)
		{
			return base.AttachEntity(entity) as UIThemev7Storage;
		}
		
		/// <summary>
		/// 	Combines a collection into this collection.
		/// </summary>
		public virtual void Combine(UIThemev7StorageCollection collection)
		{
			base.Combine(collection);
		}
		
		new public UIThemev7Storage this[int index]
		{
			get
			{
				return base[index] as UIThemev7Storage;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(UIThemev7Storage);
		}
	}
}
