/*
 * Abstract base for collections of SystemField entities. It names the collection, wires a dynamic
 * query's load callback to fill the collection, and narrows the base array-like members to the
 * SystemField type.
 */
using System;
using System.Data.Common;
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSystemFieldCollection : esEntityCollection
	{
		public esSystemFieldCollection()
		{
			
		}

		protected override string GetCollectionName()
		{				
			return "SystemFieldCollection";
		}

		protected void InitQuery(esSystemFieldQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}

        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            // Fills the collection from the query result and returns true only when at least one
            // row arrived.
            return (this.RowCount > 0) ? true : false;
        }

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any query that is not an esSystemFieldQuery, and
			// InitQuery then fails on the null reference.
			this.InitQuery(query as esSystemFieldQuery);
		}	
		
		#region Array Like Member Functions
		
		virtual public SystemField DetachEntity(SystemField entity)
		{
			return base.DetachEntity(entity) as SystemField;
		}
		
		virtual public SystemField AttachEntity(SystemField entity)
		{
			return base.AttachEntity(entity) as SystemField;
		}
		
		virtual public void Combine(SystemFieldCollection collection)
		{
			base.Combine(collection);
		}
				
		new public SystemField this[int index]
		{
			get
			{
				// Hides the base indexer with a typed one; the as cast returns null if an element
				// is not a SystemField.
				return base[index] as SystemField;
			}
		}
		#endregion

		public override Type GetEntityType()
		{			
			return typeof(SystemField);
		}
	}
}
