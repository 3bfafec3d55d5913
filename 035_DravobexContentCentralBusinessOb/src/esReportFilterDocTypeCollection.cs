/*
 * Holds ReportFilterDocType entities loaded by an EntitySpaces query, with typed attach, detach,
 * combine and index access. HookupQuery passes a query to InitQuery, which sets the query's load
 * callback to OnQueryLoaded and copies this collection's connection onto it. Running the query
 * therefore fills this collection from the returned table.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Data;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esReportFilterDocTypeCollection : EntitySpaces.Core.esEntityCollection
    {
        public esReportFilterDocTypeCollection()
        {
        }

        protected override string GetCollectionName()
        {
            // Returns the name the base class uses for this collection.
            return "ReportFilterDocTypeCollection";
        }

        #region Query logic

        protected void InitQuery(esReportFilterDocTypeQuery query)
        {
            // The callback must be set before the query runs so the result table is routed into
            // this collection.
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // An empty result still goes through PopulateCollection and leaves zero rows, but the
            // load reports false.
            return this.RowCount > 0;
        }

        /// <summary>
        /// Will use the esDynamicQuery instance during the LoadAll, Load, and CreateInstance
        /// query operations to initialize a collection once the query has been performed.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            // The as cast yields null for any other query type, and InitQuery would then throw on
            // its first assignment.
            this.InitQuery(query as esReportFilterDocTypeQuery);
        }
        #endregion
        
        public virtual ReportFilterDocType DetachEntity(ReportFilterDocType entity)
        {
            return base.DetachEntity(entity) as ReportFilterDocType;
        }
        
        public virtual ReportFilterDocType AttachEntity(ReportFilterDocType entity)
        {
            return base.AttachEntity(entity) as ReportFilterDocType;
        }
        
        public virtual void Combine(ReportFilterDocTypeCollection collection)
        {
            // Uses the base merge; the parameter type only limits the argument to
            // ReportFilterDocType collections.
            base.Combine(collection);
        }
        
        new public ReportFilterDocType this[int index]
        {
            get
            {
                // Yields null instead of throwing if the element is not a ReportFilterDocType.
                return base[index] as ReportFilterDocType;
            }
        }
        
        public override Type GetEntityType()
        {
            // Tells the base collection which concrete entity type to create for each row.
            return typeof(ReportFilterDocType);
        }
    }
}
