/*
 * Abstract base for the catalog grid results field collection; it connects EntitySpaces dynamic
 * queries to the collection and gives typed access to its entities. InitQuery points a query's
 * load callback at OnQueryLoaded and gives the query the collection's connection. HookupQuery
 * applies the same wiring to queries used by LoadAll, Load and CreateInstance. When a query runs,
 * OnQueryLoaded fills the collection from the returned table. The other members wrap base
 * operations and cast their results to CatalogGridResultsField.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esCatalogGridResultsFieldCollection : EntitySpaces.Core.esEntityCollection
    {
        public esCatalogGridResultsFieldCollection()
        {
        }

        protected override string GetCollectionName()
        {
            return "CatalogGridResultsFieldCollection";
        }

        #region Query logic

        protected void InitQuery(esCatalogGridResultsFieldQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // Reports success only when at least one row was loaded, so an empty result table
            // gives false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            this.InitQuery(query as esCatalogGridResultsFieldQuery);
        }
        #endregion
        
        public virtual CatalogGridResultsField DetachEntity(CatalogGridResultsField entity)
        {
            return base.DetachEntity(entity) as CatalogGridResultsField;
        }
        
        public virtual CatalogGridResultsField AttachEntity(CatalogGridResultsField entity)
        {
            return base.AttachEntity(entity) as CatalogGridResultsField;
        }
        
        public virtual void Combine(CatalogGridResultsFieldCollection collection)
        {
            base.Combine(collection);
        }
        
        new public CatalogGridResultsField this[int index]
        {
            get
            {
                // The as cast yields null, instead of throwing, when the element at that index is
                // not a CatalogGridResultsField.
                return base[index] as CatalogGridResultsField;
            }
        }
        
        public override Type GetEntityType()
        {
            return typeof(CatalogGridResultsField);
        }
    }
}
