/*
 * Base collection for User entities that connects EntitySpaces queries to the collection and adds
 * User-typed wrappers over the untyped base members. When a query is hooked up, its load callback
 * and connection are taken from this collection, so loading that query fills this collection.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserCollection : esEntityCollection
	{
		public esUserCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "UserCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection from the loaded table and returns true only if at least one row
		/// arrived.
		/// </summary>
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}

		/// <summary>
		/// The query must be an esUserQuery; for any other type the as-cast yields null and
		/// InitQuery throws.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserQuery);
		}
		#endregion
		
		virtual public User DetachEntity(User entity)
		{
			return base.DetachEntity(entity) as User;
		}
		
		virtual public User AttachEntity(User entity)
		{
			return base.AttachEntity(entity) as User;
		}
		
		virtual public void Combine(UserCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Returns null instead of throwing when the stored entity is not a User.
		/// </summary>
		public User this[int index] 
		{
			get { return base[index] as User; }
		}

		public override System.Type GetEntityType()
		{
			return typeof(User);
		}	
	}
}
