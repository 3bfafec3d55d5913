/*
 * Typed collection of DocTypeDefaultUserSearchField entities. A query hooked up to it loads every
 * matching row into the collection. The members re-expose base operations with the concrete entity
 * type.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of esDocTypeDefaultUserSearchField objects.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeDefaultUserSearchFieldCollection : esEntityCollection
	{
		public esDocTypeDefaultUserSearchFieldCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "DocTypeDefaultUserSearchFieldCollection";
		}

		#region Query Logic
		protected void InitQuery(esDocTypeDefaultUserSearchFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;			
			// Gives the query the collection's connection.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true when at least one row was loaded. An empty result returns false without
			// error.
			return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of any other type, so only
			// esDocTypeDefaultUserSearchFieldQuery instances get wired up.
			this.InitQuery(query as esDocTypeDefaultUserSearchFieldQuery);
		}
		#endregion

		/// <summary>
		/// Detaches an entity from this collection.
		/// </summary>
		new public virtual DocTypeDefaultUserSearchField DetachEntity(DocTypeDefaultUserSearchField entity)
		{
			return base.DetachEntity(entity) as DocTypeDefaultUserSearchField;
		}

        /// <summary>
        /// Attaches an entity to this collection.
        /// </summary>	
		new public virtual DocTypeDefaultUserSearchField AttachEntity(DocTypeDefaultUserSearchField entity)
        {
            return base.AttachEntity(entity) as DocTypeDefaultUserSearchField;
        }

		/// <summary>
		/// Combines data from the supplied collection into this collection.
		/// </summary>
		virtual public void Combine(DocTypeDefaultUserSearchFieldCollection collection)
		{
			base.Combine(collection);
		}

		new public DocTypeDefaultUserSearchField this[int index]
		{
			get
			{
				// Returns null if the element at index is not a DocTypeDefaultUserSearchField.
				return base[index] as DocTypeDefaultUserSearchField;
			}
		}

        public override Type GetEntityType()
        {
            // Reports the concrete entity type of the collection's elements.
            return typeof(DocTypeDefaultUserSearchField);
        }
	}
}
