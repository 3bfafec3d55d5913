/*
 * Loads SavedSearch rows into a typed collection. HookupQuery hands each incoming query to
 * InitQuery, which binds it to this collection's connection and sets OnQueryLoaded as its
 * callback, and OnQueryLoaded then fills the collection from the result table. The remaining
 * members wrap base methods and cast their results to SavedSearch.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esSavedSearchCollection : EntitySpaces.Core.esEntityCollection
    {
        public esSavedSearchCollection()
        {
        }

        protected override string GetCollectionName()
        {
            // The name returned here is fixed text, kept apart from the class name.
            return "SavedSearchCollection";
        }

        #region Query logic

        protected void InitQuery(esSavedSearchQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            // The query uses the collection's connection, not a separate one.
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // An empty result gives false with no exception. One or more rows give true.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The as cast yields null unless the query is an esSavedSearchQuery, and InitQuery
            // uses that value without a check.
            this.InitQuery(query as esSavedSearchQuery);
        }
        #endregion
        
        public virtual SavedSearch DetachEntity(SavedSearch entity)
        {
            return base.DetachEntity(entity) as SavedSearch;
        }
        
        public virtual SavedSearch AttachEntity(SavedSearch entity)
        {
            return base.AttachEntity(entity) as SavedSearch;
        }
        
        public virtual void Combine(SavedSearchCollection collection)
        {
            base.Combine(collection);
        }
        
        /// <summary>
        /// Hides the base indexer so callers get the typed entity. An element of another type comes
        /// back as null.
        /// </summary>
        new public SavedSearch this[int index]
        {
            get
            {
                return base[index] as SavedSearch;
            }
        }
        
        public override Type GetEntityType()
        {
            // The element type reported here must agree with the casts used in this class.
            return typeof(SavedSearch);
        }
    }
}
