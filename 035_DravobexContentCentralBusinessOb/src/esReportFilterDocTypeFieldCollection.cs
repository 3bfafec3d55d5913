/*
 * Loads ReportFilterDocTypeField rows as a typed collection. A query handed to HookupQuery is tied
 * by InitQuery to this collection's connection, with OnQueryLoaded as its callback, and
 * OnQueryLoaded then fills the collection from the returned table. The remaining members wrap base
 * calls and cast the results to ReportFilterDocTypeField.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esReportFilterDocTypeFieldCollection : EntitySpaces.Core.esEntityCollection
    {
        public esReportFilterDocTypeFieldCollection()
        {
        }

        /// <summary>
        /// The name returned here is fixed text, kept apart from the type name.
        /// </summary>
        protected override string GetCollectionName()
        {
            return "ReportFilterDocTypeFieldCollection";
        }

        #region Query logic

        protected void InitQuery(esReportFilterDocTypeFieldQuery query)
        {
            // The query hands its result table back to this collection instead of to a single
            // entity.
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // True only when the load yielded at least one row, so an empty result gives false
            // with no exception.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The query must be an esReportFilterDocTypeFieldQuery. For any other type the as cast
            // yields null, and InitQuery uses that value directly.
            this.InitQuery(query as esReportFilterDocTypeFieldQuery);
        }
        #endregion
        
        public virtual ReportFilterDocTypeField DetachEntity(ReportFilterDocTypeField entity)
        {
            return base.DetachEntity(entity) as ReportFilterDocTypeField;
        }
        
        public virtual ReportFilterDocTypeField AttachEntity(ReportFilterDocTypeField entity)
        {
            return base.AttachEntity(entity) as ReportFilterDocTypeField;
        }
        
        public virtual void Combine(ReportFilterDocTypeFieldCollection collection)
        {
            base.Combine(collection);
        }
        
        /// <summary>
        /// Hides the base indexer so callers get the typed entity. The as cast yields null for an
        /// item of another type.
        /// </summary>
        new public ReportFilterDocTypeField this[int index]
        {
            get
            {
                return base[index] as ReportFilterDocTypeField;
            }
        }
        
        /// <summary>
        /// Names the element type. Keep it in step with the casts in the indexer, AttachEntity and
        /// DetachEntity.
        /// </summary>
        public override Type GetEntityType()
        {
            return typeof(ReportFilterDocTypeField);
        }
    }
}
