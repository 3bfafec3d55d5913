/*
 * Base collection of Log entities. HookupQuery attaches an esLogQuery so that its loads come back
 * through OnQueryLoaded and fill this collection over the collection's connection. The typed
 * members cast base results to Log.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esLogCollection : esEntityCollection
	{
		public esLogCollection()
		{
			
		}
		
		#region Housekeeping methods
		override protected string GetCollectionName()
		{
			return "LogCollection";
		}

		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row arrives; an empty table yields false.
			return (this.RowCount > 0) ? true : false;
		}	

		override protected void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esLogQuery becomes null in the cast, which makes InitQuery
			// throw NullReferenceException.
			this.InitQuery(query as esLogQuery);
		}
		#endregion
				
		#region Query Logic
		protected void InitQuery(esLogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
        #endregion
        
		#region Public Methods
		public virtual Log DetachEntity(Log entity)
		{
			return base.DetachEntity(entity) as Log;
		}
		
		public virtual Log AttachEntity(Log entity)
		{
			return base.AttachEntity(entity) as Log;
		}
		
		public virtual void Combine(LogCollection collection)
		{
			base.Combine(collection);
		}
				
		new public Log this[int index]
		{
			get
			{
				// The as cast gives null, rather than throwing, for an element that is not a Log.
				return base[index] as Log;
			}
		}
		#endregion

		public override Type GetEntityType()
		{
			return typeof(Log);
		}
	}
	
}
