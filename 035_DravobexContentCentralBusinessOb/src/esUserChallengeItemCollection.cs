/*
 * Holds a typed list of user challenge item entities and fills it from query results. HookupQuery
 * receives the base collection's query and passes it to InitQuery, which attaches this
 * collection's connection and routes the loaded table to OnQueryLoaded. The typed DetachEntity,
 * AttachEntity, Combine and indexer forward to the base collection and cast the results back to
 * UserChallengeItem.
 */
using System;
using System.Data;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public abstract class esUserChallengeItemCollection : esEntityCollection
	{
		public esUserChallengeItemCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "UserChallengeItemCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esUserChallengeItemQuery query)
		{
			query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports true when at least one row was loaded, and false for an empty result.
			return (this.RowCount > 0) ? true : false;

		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserChallengeItemQuery);
		}
		#endregion
			
		
		/// <summary>
		/// 	Detaches the entity off the collection.
		/// </summary>
		public virtual UserChallengeItem DetachEntity(UserChallengeItem entity)
		{
			return base.DetachEntity(entity) as UserChallengeItem;
		}
		
		/// <summary>
		/// 	Attaches the entity onto the collection.
		/// </summary>
		public virtual UserChallengeItem AttachEntity(UserChallengeItem entity)
		{
			return base.AttachEntity(entity) as UserChallengeItem;
		}
		
		/// <summary>
		/// 	Combines a collection into this collection.
		/// </summary>
		public virtual void Combine(UserChallengeItemCollection collection)
		{
			base.Combine(collection);
		}
		
		new public UserChallengeItem this[int index]
		{
			get
			{
				// The as cast gives null instead of throwing when the item is not a
				// UserChallengeItem.
				return base[index] as UserChallengeItem;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(UserChallengeItem);
		}
	}
}
