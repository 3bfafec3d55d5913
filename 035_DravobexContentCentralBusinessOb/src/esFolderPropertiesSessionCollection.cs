/*
 * Holds a list of FolderPropertiesSession entities loaded through an
 * esFolderPropertiesSessionQuery. HookupQuery wires the query via InitQuery so its result table
 * comes back to OnQueryLoaded, which fills the collection. The typed members cast the base
 * collection's results to FolderPropertiesSession.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esFolderPropertiesSessionCollection : esEntityCollection
	{
		public esFolderPropertiesSessionCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "FolderPropertiesSessionCollection";
		}

        #region Query Logic
		protected void InitQuery(esFolderPropertiesSessionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports success when at least one row was loaded, and false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}

        protected override void HookupQuery(esDynamicQuery query)
        {
            // The as-cast passes null for a query of any other type, so callers must supply an
            // esFolderPropertiesSessionQuery.
            this.InitQuery(query as esFolderPropertiesSessionQuery);
        }
		#endregion
		
        public virtual FolderPropertiesSession DetachEntity(FolderPropertiesSession entity)
        {
            return base.DetachEntity(entity) as FolderPropertiesSession;
        }
        
        public virtual FolderPropertiesSession AttachEntity(FolderPropertiesSession entity)
        {
            return base.AttachEntity(entity) as FolderPropertiesSession;
        }
        
		public virtual void Combine(FolderPropertiesSessionCollection collection)
		{
			base.Combine(collection);
		}
		
        new public FolderPropertiesSession this[int index]
        {
            get
            {
                // Returns null when the item at index is not a FolderPropertiesSession.
                return base[index] as FolderPropertiesSession;
            }
        }
		
		public override Type GetEntityType()
		{
			return typeof(FolderPropertiesSession);
		}
    }
}
