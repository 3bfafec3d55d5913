/*
 * Abstract collection of CustomMenuItemv7Source entities. HookupQuery passes a dynamic query to
 * InitQuery, which wires the query's load callback and connection to this collection, and
 * OnQueryLoaded then fills the collection from the returned table. The typed members wrap the base
 * collection, casting its results with as.
 */
using System;
using System.Data; 
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItemv7SourceCollection : esEntityCollection
	{
		public esCustomMenuItemv7SourceCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "CustomMenuItemv7SourceCollection";
		}
		
		#region Query Logic			
		protected void InitQuery(esCustomMenuItemv7SourceQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;			
		}
		
		protected bool OnQueryLoaded(DataTable table)			
		{			
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded, so an empty result reports
			// false.
			return (this.RowCount > 0) ? true : false;			
		}
		
		protected override void HookupQuery(esDynamicQuery query)	
		{
			// If the query is not an esCustomMenuItemv7SourceQuery, the as cast yields null and
			// InitQuery throws NullReferenceException.
			this.InitQuery(query as esCustomMenuItemv7SourceQuery);
		}
		#endregion

		#region Overridden Implicit Conversions
		public virtual new CustomMenuItemv7Source DetachEntity(CustomMenuItemv7Source entity)
		{
			return base.DetachEntity(entity) as CustomMenuItemv7Source;
		}
		
		public virtual new CustomMenuItemv7Source AttachEntity(CustomMenuItemv7Source entity)
		{
			return base.AttachEntity(entity) as CustomMenuItemv7Source;
		}
		
		
		public virtual new void Combine(CustomMenuItemv7SourceCollection collection)
		{
			base.Combine(collection);
		}
		

		public new CustomMenuItemv7Source this[int index]
		{
			get
			{
				// Yields null when the stored entity is not a CustomMenuItemv7Source.
				return base[index] as CustomMenuItemv7Source;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(CustomMenuItemv7Source);
		}
		#endregion
	}
	
	
}
