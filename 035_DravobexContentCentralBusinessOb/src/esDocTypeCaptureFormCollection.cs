/*
 * Holds a loaded set of DocTypeCaptureForm entities and narrows the base EntitySpaces collection
 * operations to that type. When the base class hooks up a query, InitQuery points the query's load
 * callback at OnQueryLoaded and gives it this collection's connection. Running the query then
 * fills this collection from the returned DataTable.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esDocTypeCaptureFormCollection : EntitySpaces.Core.esEntityCollection
    {
        public esDocTypeCaptureFormCollection()
        {
        }

        protected override string GetCollectionName()
        {
            return "DocTypeCaptureFormCollection";
        }

        #region Query logic

        protected void InitQuery(esDocTypeCaptureFormQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            // The query runs on the same connection as the collection, so it uses that
            // connection's settings rather than a default.
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // An empty result still goes through PopulateCollection, leaving zero rows, but the
            // load reports false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The as cast yields null for a query of another type, and InitQuery then throws a
            // NullReferenceException when it sets OnLoadDelegate.
            this.InitQuery(query as esDocTypeCaptureFormQuery);
        }
        #endregion
        
        public virtual DocTypeCaptureForm DetachEntity(DocTypeCaptureForm entity)
        {
            return base.DetachEntity(entity) as DocTypeCaptureForm;
        }
        
        public virtual DocTypeCaptureForm AttachEntity(DocTypeCaptureForm entity)
        {
            return base.AttachEntity(entity) as DocTypeCaptureForm;
        }
        
        public virtual void Combine(DocTypeCaptureFormCollection collection)
        {
            base.Combine(collection);
        }
        
        new public DocTypeCaptureForm this[int index]
        {
            get
            {
                // The as cast returns null rather than throwing if the stored item is not a
                // DocTypeCaptureForm.
                return base[index] as DocTypeCaptureForm;
            }
        }
        
        public override Type GetEntityType()
        {
            return typeof(DocTypeCaptureForm);
        }
    }
}
