/*
 * Abstract base for a collection of ActiveDirectoryDomain entities: InitQuery hooks a query so its
 * loaded table populates this collection on the collection's connection, and typed wrappers cast
 * base members to ActiveDirectoryDomain.
 */
#region using directives

using System;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esActiveDirectoryDomainCollection : esEntityCollection
	{	

		#region Constructors
		public esActiveDirectoryDomainCollection() : base() { }
        #endregion

        #region Protected Methods
        protected override string GetCollectionName() { return "ActiveDirectoryDomainCollection"; }
        #endregion

		#region Private Methods
		protected void InitQuery(esActiveDirectoryDomainQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Unlike the single entity, any number of rows is accepted; the result is true when at
			// least one row was loaded.
			return (this.RowCount > 0) ? true : false;
		}
		#endregion
		
		/// <summary>
		/// Expects an esActiveDirectoryDomainQuery; the as cast gives null for any other query
		/// type.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esActiveDirectoryDomainQuery);
		}
		
		public virtual ActiveDirectoryDomain DetachEntity(ActiveDirectoryDomain entity)
		{
			return base.DetachEntity(entity) as ActiveDirectoryDomain;
		}
		
		public virtual ActiveDirectoryDomain AttachEntity(ActiveDirectoryDomain entity)
		{
			return base.AttachEntity(entity) as ActiveDirectoryDomain;
		}
		
		public virtual void Combine(ActiveDirectoryDomainCollection collection)
		{ 
			base.Combine(collection);
		}
		
		/// <summary>
		/// Read-only typed indexer; null when the item is not an ActiveDirectoryDomain.
		/// </summary>
		new public ActiveDirectoryDomain this[int index]
		{
			get { return base[index] as ActiveDirectoryDomain; }
		}
		
		public override Type GetEntityType()
		{
			return typeof(ActiveDirectoryDomain);
		}
	}
}
