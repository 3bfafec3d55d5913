/*
 * Loads WorkQueueDocument rows into a typed collection. A query arriving through HookupQuery is
 * tied by InitQuery to this collection's connection and to OnQueryLoaded, which fills the
 * collection once the query has run. Attach, detach, combine and indexing pass through to the base
 * collection with casts to WorkQueueDocument.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esWorkQueueDocumentCollection : EntitySpaces.Core.esEntityCollection
    {
        public esWorkQueueDocumentCollection()
        {
        }

        protected override string GetCollectionName()
        {
            // The name returned here is fixed text and does not change with the class name.
            return "WorkQueueDocumentCollection";
        }

        #region Query logic

        protected void InitQuery(esWorkQueueDocumentQuery query)
        {
            // The loaded table comes back to this collection, so the rows fill the collection and
            // not a single entity.
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // Returns whether any row arrived. Zero rows give false, and nothing is thrown.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // Requires an esWorkQueueDocumentQuery. Any other type becomes null through the as
            // cast, and InitQuery uses it directly.
            this.InitQuery(query as esWorkQueueDocumentQuery);
        }
        #endregion
        
        public virtual WorkQueueDocument DetachEntity(WorkQueueDocument entity)
        {
            return base.DetachEntity(entity) as WorkQueueDocument;
        }
        
        public virtual WorkQueueDocument AttachEntity(WorkQueueDocument entity)
        {
            return base.AttachEntity(entity) as WorkQueueDocument;
        }
        
        /// <summary>
        /// Takes only the typed collection, so collections of another entity type cannot be merged
        /// in through this overload.
        /// </summary>
        public virtual void Combine(WorkQueueDocumentCollection collection)
        {
            base.Combine(collection);
        }
        
        new public WorkQueueDocument this[int index]
        {
            get
            {
                // The as cast returns null for an element that is not a WorkQueueDocument.
                return base[index] as WorkQueueDocument;
            }
        }
        
        public override Type GetEntityType()
        {
            return typeof(WorkQueueDocument);
        }
    }
}
