/*
 * Abstract EntitySpaces collection base for CaptureFormSession entities. Queries passed to
 * HookupQuery are wired by InitQuery, so their loaded table fills the collection through
 * OnQueryLoaded on the collection's connection. The remaining members wrap base operations and
 * cast their results to CaptureFormSession.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esCaptureFormSessionCollection : EntitySpaces.Core.esEntityCollection
    {
        public esCaptureFormSessionCollection()
        {
        }

        protected override string GetCollectionName()
        {
            return "CaptureFormSessionCollection";
        }

        #region Query logic

        protected void InitQuery(esCaptureFormSessionQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // Success means at least one row arrived; an empty result still runs
            // PopulateCollection and returns false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The query must be an esCaptureFormSessionQuery; any other type becomes null through
            // the as cast, and InitQuery then throws on it.
            this.InitQuery(query as esCaptureFormSessionQuery);
        }
        #endregion
        
        public virtual CaptureFormSession DetachEntity(CaptureFormSession entity)
        {
            return base.DetachEntity(entity) as CaptureFormSession;
        }
        
        public virtual CaptureFormSession AttachEntity(CaptureFormSession entity)
        {
            return base.AttachEntity(entity) as CaptureFormSession;
        }
        
        public virtual void Combine(CaptureFormSessionCollection collection)
        {
            base.Combine(collection);
        }
        
        new public CaptureFormSession this[int index]
        {
            get
            {
                // Hides the base indexer to return the typed entity; a member of another type
                // comes back as null.
                return base[index] as CaptureFormSession;
            }
        }
        
        /// <summary>
        /// Reports CaptureFormSession as the member type of this collection.
        /// </summary>
        public override Type GetEntityType()
        {
            return typeof(CaptureFormSession);
        }
    }
}
