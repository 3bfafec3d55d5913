/*
 * Collects entities of the typed field-list kind loaded by an EntitySpaces query, and casts the
 * base collection's results to that type. HookupQuery hands an incoming query to InitQuery, which
 * binds its load callback to OnQueryLoaded and gives it this collection's connection. Running the
 * query then populates this collection from the returned DataTable.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esDocTypeFieldListSage50Collection : EntitySpaces.Core.esEntityCollection
    {
        public esDocTypeFieldListSage50Collection()
        {
        }

        protected override string GetCollectionName()
        {
            // Returns the name the base class uses for this collection.
            return "DocTypeFieldListSage50Collection";
        }

        #region Query logic

        protected void InitQuery(esDocTypeFieldListSage50Query query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            // Without this line the query would not run on the connection this collection is
            // using.
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // Load reports true only when at least one row came back; zero rows still populates
            // the collection and returns false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // A query of any other type becomes null through the as cast, and InitQuery then
            // throws when it sets OnLoadDelegate.
            this.InitQuery(query as esDocTypeFieldListSage50Query);
        }
        #endregion
        
        public virtual DocTypeFieldListSage50 DetachEntity(DocTypeFieldListSage50 entity)
        {
            return base.DetachEntity(entity) as DocTypeFieldListSage50;
        }
        
        public virtual DocTypeFieldListSage50 AttachEntity(DocTypeFieldListSage50 entity)
        {
            return base.AttachEntity(entity) as DocTypeFieldListSage50;
        }
        
        public virtual void Combine(DocTypeFieldListSage50Collection collection)
        {
            // Delegates to the base merge; the typed parameter only stops a collection of another
            // entity type from being passed.
            base.Combine(collection);
        }
        
        new public DocTypeFieldListSage50 this[int index]
        {
            get
            {
                // Returns null rather than throwing when the element is not of the typed entity
                // kind.
                return base[index] as DocTypeFieldListSage50;
            }
        }
        
        public override Type GetEntityType()
        {
            // Tells the base collection which concrete type to create for each loaded row.
            return typeof(DocTypeFieldListSage50);
        }
    }
}
