/*
 * A typed base for a collection of ReportFilterWorkQueueArrival entities. HookupQuery passes
 * dynamic queries to InitQuery, which routes their loaded tables into this collection, and the
 * overrides cast base results to the entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterWorkQueueArrivalCollection : esEntityCollection
	{
		public esReportFilterWorkQueueArrivalCollection()
		{
		}
		
		#region Convenience Methods
		override protected string GetCollectionName()
		{
			return "ReportFilterWorkQueueArrivalCollection";
		}
			
		#region Query Logic
		protected void InitQuery(esReportFilterWorkQueueArrivalQuery query)
		{
			// Sends the loaded table to this collection and makes the query use the collection's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when at least one row loaded, false when the result is empty.
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Expects a work queue arrival query, which InitQuery then binds.
			this.InitQuery(query as esReportFilterWorkQueueArrivalQuery);
		}
		#endregion
				
		virtual public ReportFilterWorkQueueArrival DetachEntity(ReportFilterWorkQueueArrival entity)
		{
			return base.DetachEntity(entity) as ReportFilterWorkQueueArrival;
		}
		
		virtual public ReportFilterWorkQueueArrival AttachEntity(ReportFilterWorkQueueArrival entity)
		{
			return base.AttachEntity(entity) as ReportFilterWorkQueueArrival;
		}
		
		virtual public void Combine(ReportFilterWorkQueueArrivalCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; the as cast gives null instead of
		/// throwing for any other type.
		/// </summary>
		new public ReportFilterWorkQueueArrival this[int index]
		{
			get
			{
				return base[index] as ReportFilterWorkQueueArrival;
			}
		}
		
		public override Type GetEntityType()
		{
			// Tells the base which entity type the collection holds.
			return typeof(ReportFilterWorkQueueArrival);
		}
		#endregion
	}
}
