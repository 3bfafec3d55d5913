/*
 * Abstract EntitySpaces collection for DocTypeFieldSelectiveFieldChoices entities. HookupQuery
 * sends each typed query through InitQuery, which sets this collection's connection and routes the
 * loaded table into OnQueryLoaded. Detach, Attach, Combine and the indexer call the base
 * collection and return the concrete entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of DocTypeFieldSelectiveFieldChoices objects.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldSelectiveFieldChoicesCollection : esEntityCollection
	{
		public esDocTypeFieldSelectiveFieldChoicesCollection() {}
		
		#region Protected Methods
		
		protected override string GetCollectionName()
		{
		    return "DocTypeFieldSelectiveFieldChoicesCollection";
		}
		
		protected void InitQuery(esDocTypeFieldSelectiveFieldChoicesQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		/// <summary>
		/// Every row in the table becomes an entity. The method returns true when the collection
		/// holds one or more rows afterwards, and false when the query matched nothing.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
            return this.RowCount > 0;
		}
		
		/// <summary>
		/// Any query that is not an esDocTypeFieldSelectiveFieldChoicesQuery becomes null here, so
		/// InitQuery's field assignments throw NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery(query as esDocTypeFieldSelectiveFieldChoicesQuery);
		}

		#endregion

		#region Public Methods

        public virtual DocTypeFieldSelectiveFieldChoices DetachEntity(DocTypeFieldSelectiveFieldChoices entity)
        {
            return base.DetachEntity(entity) as DocTypeFieldSelectiveFieldChoices;
        }

        public virtual DocTypeFieldSelectiveFieldChoices AttachEntity(DocTypeFieldSelectiveFieldChoices entity)
        {
            return base.AttachEntity(entity) as DocTypeFieldSelectiveFieldChoices;
        }

        public virtual void Combine(DocTypeFieldSelectiveFieldChoicesCollection collection)
        {
            base.Combine(collection);
        }
		
		#endregion
	
		#region Indexers
		
		/// <summary>
		/// Only get is provided. An item that is not DocTypeFieldSelectiveFieldChoices comes back
		/// as null because of the as cast.
		/// </summary>
		new public DocTypeFieldSelectiveFieldChoices this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldSelectiveFieldChoices;
			}
		}
		
		#endregion
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldSelectiveFieldChoices);
		}
	}
}
