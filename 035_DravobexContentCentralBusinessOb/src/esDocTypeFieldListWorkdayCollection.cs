/*
 * Abstract EntitySpaces collection of DocTypeFieldListWorkday entities. A query hooked to it loads
 * every matching row through OnQueryLoaded on the collection's connection. Attach, Detach, Combine
 * and the indexer wrap the base methods with the concrete entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of DocTypeFieldListWorkday objects.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldListWorkdayCollection : esEntityCollection
	{
		public esDocTypeFieldListWorkdayCollection() {}
		
		#region Protected Methods
		
		protected override string GetCollectionName()
		{
		    return "DocTypeFieldListWorkdayCollection";
		}
		
		protected void InitQuery(esDocTypeFieldListWorkdayQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		/// <summary>
		/// Fills the collection with every row and reports success only when at least one row was
		/// loaded.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
            return this.RowCount > 0;
		}
		
		/// <summary>
		/// The cast yields null for a query of another type, and InitQuery then fails with
		/// NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery(query as esDocTypeFieldListWorkdayQuery);
		}

		#endregion

		#region Public Methods

        public virtual DocTypeFieldListWorkday DetachEntity(DocTypeFieldListWorkday entity)
        {
            return base.DetachEntity(entity) as DocTypeFieldListWorkday;
        }

        public virtual DocTypeFieldListWorkday AttachEntity(DocTypeFieldListWorkday entity)
        {
            return base.AttachEntity(entity) as DocTypeFieldListWorkday;
        }

        public virtual void Combine(DocTypeFieldListWorkdayCollection collection)
        {
            base.Combine(collection);
        }
		
		#endregion
	
		#region Indexers
		
		/// <summary>
		/// Read-only. The as cast gives null for an item of another type, and the base indexer
		/// handles an out-of-range index.
		/// </summary>
		new public DocTypeFieldListWorkday this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldListWorkday;
			}
		}
		
		#endregion
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldListWorkday);
		}
	}
}
