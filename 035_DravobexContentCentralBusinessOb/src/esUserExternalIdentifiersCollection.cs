/*
 * Abstract collection base for UserExternalIdentifiers rows. HookupQuery wires a query to this
 * collection's connection and to OnQueryLoaded, which fills the collection from the returned
 * table. The typed members narrow base results to UserExternalIdentifiers.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	abstract public class esUserExternalIdentifiersCollection : esEntityCollection
	{
		public esUserExternalIdentifiersCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "UserExternalIdentifiersCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserExternalIdentifiersQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
	
		/// <summary>
		/// Returns false for an empty table and true once at least one row was loaded.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return this.RowCount > 0;
		}
	
		/// <summary>
		/// The query must be an esUserExternalIdentifiersQuery; any other type becomes null through
		/// the as-cast, and InitQuery then throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserExternalIdentifiersQuery);
		}
		#endregion
		
		virtual public UserExternalIdentifiers DetachEntity(UserExternalIdentifiers entity)
		{
			return base.DetachEntity(entity) as UserExternalIdentifiers;
		}
		
		virtual public UserExternalIdentifiers AttachEntity(UserExternalIdentifiers entity)
		{
			return base.AttachEntity(entity) as UserExternalIdentifiers;
		}
		
		virtual public void Combine(UserExternalIdentifiersCollection collection)
		{
			base.Combine(collection);
		}
		
		new public UserExternalIdentifiers this[int index]
		{
			get
			{
				return base[index] as UserExternalIdentifiers;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserExternalIdentifiers);
		}
	}
}
