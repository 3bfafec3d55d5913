/*
 * Keeps a typed list of field-list entities loaded by an EntitySpaces query, so that attach,
 * detach, combine and indexing return the concrete entity type. When the base class hooks up a
 * query, HookupQuery passes it to InitQuery. InitQuery binds the query's load callback to
 * OnQueryLoaded and copies this collection's connection onto it, so executing the query fills this
 * collection.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esDocTypeFieldListQuickBooksOnlineCollection : EntitySpaces.Core.esEntityCollection
    {
        public esDocTypeFieldListQuickBooksOnlineCollection()
        {
        }

        protected override string GetCollectionName()
        {
            // Returns the name the base class uses for this collection.
            return "DocTypeFieldListQuickBooksOnlineCollection";
        }

        #region Query logic

        protected void InitQuery(esDocTypeFieldListQuickBooksOnlineQuery query)
        {
            // Setting the callback before the query runs is what routes the returned table into
            // this collection instead of leaving it unused.
            query.OnLoadDelegate = this.OnQueryLoaded;
            // The query shares the collection's connection, and with it that connection's
            // settings.
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // A result with no rows leaves the collection empty and makes the load report false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The as cast gives null for any other query type, and InitQuery then fails with a
            // NullReferenceException on the first assignment.
            this.InitQuery(query as esDocTypeFieldListQuickBooksOnlineQuery);
        }
        #endregion
        
        public virtual DocTypeFieldListQuickBooksOnline DetachEntity(DocTypeFieldListQuickBooksOnline entity)
        {
            return base.DetachEntity(entity) as DocTypeFieldListQuickBooksOnline;
        }
        
        public virtual DocTypeFieldListQuickBooksOnline AttachEntity(DocTypeFieldListQuickBooksOnline entity)
        {
            return base.AttachEntity(entity) as DocTypeFieldListQuickBooksOnline;
        }
        
        public virtual void Combine(DocTypeFieldListQuickBooksOnlineCollection collection)
        {
            // Merges through the base implementation; this overload only restricts the argument to
            // the matching collection type.
            base.Combine(collection);
        }
        
        new public DocTypeFieldListQuickBooksOnline this[int index]
        {
            get
            {
                // The as cast yields null, not an exception, if the element is of another type.
                return base[index] as DocTypeFieldListQuickBooksOnline;
            }
        }
        
        public override Type GetEntityType()
        {
            // Tells the base collection which concrete type to create for each row.
            return typeof(DocTypeFieldListQuickBooksOnline);
        }
    }
}
