using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Typed collection of DocTypeFieldListEpicor entities that loads through
	/// esDocTypeFieldListEpicorQuery.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFieldListEpicorCollection : esEntityCollection
	{
		public esDocTypeFieldListEpicorCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocTypeFieldListEpicorCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocTypeFieldListEpicorQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded. An empty result gives false, not
			// an exception.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esDocTypeFieldListEpicorQuery. Any other type arrives as null,
			// and InitQuery then throws a NullReferenceException.
			this.InitQuery(query as esDocTypeFieldListEpicorQuery);
		}
		#endregion
		
		#region IEnumerable<DocTypeFieldListEpicor> Members	
		/// <summary>
		/// Returns the strongly typed DocTypeFieldListEpicor entity found by index.
		/// </summary>
		public DocTypeFieldListEpicor this[int index]
		{
			// Returns null instead of throwing if the entry at that index is not a
			// DocTypeFieldListEpicor.
			get { return base[index] as DocTypeFieldListEpicor; }
		}
		#endregion
		
		#region Housekeeping methods
        /// <summary>
        /// Detaches an entity from the collection
        /// </summary>
        /// <param name="entity">The DocTypeFieldListEpicor entity that will be removed from the collection</param>
        /// <returns>The DocTypeFieldListEpicor entity that was removed from the collection</returns>
		public virtual DocTypeFieldListEpicor DetachEntity(DocTypeFieldListEpicor entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldListEpicor;
		}
		
        /// <summary>
        /// Adds an entity to the collection
        /// </summary>
        /// <param name="entity">The DocTypeFieldListEpicor entity to add to the collection</param>
        /// <returns>The DocTypeFieldListEpicor entity that was added to the collection</returns>
		public virtual DocTypeFieldListEpicor AttachEntity(DocTypeFieldListEpicor entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldListEpicor;
		}
			
        /// <summary>
        /// Combines the current collection with another collection
        /// </summary>
        /// <param name="collection">The DocTypeFieldListEpicor collection that will be combined with this collection</param>
        public virtual void Combine(DocTypeFieldListEpicorCollection collection)
        {
            base.Combine(collection);
        }
        #endregion
		
		override public Type GetEntityType()
		{
			return typeof(DocTypeFieldListEpicor);
		}
		
	}
}
