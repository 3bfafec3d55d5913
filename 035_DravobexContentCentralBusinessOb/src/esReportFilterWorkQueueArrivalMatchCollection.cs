/*
 * Abstract collection base for ReportFilterWorkQueueArrivalMatch entities. HookupQuery and
 * InitQuery point a query's load at OnQueryLoaded and give the query the collection's connection.
 * OnQueryLoaded fills the collection and returns true when at least one row came back. The
 * remaining overrides narrow base members to the match entity type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterWorkQueueArrivalMatchCollection : esEntityCollection
	{
		public esReportFilterWorkQueueArrivalMatchCollection()
		{
			
		}
		
		protected override string GetCollectionName()
		{
			return "ReportFilterWorkQueueArrivalMatchCollection";
		}

		protected void InitQuery(esReportFilterWorkQueueArrivalMatchQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0 ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, and InitQuery then dereferences
			// it, so only match queries can be hooked up.
			this.InitQuery(query as esReportFilterWorkQueueArrivalMatchQuery);
		}

		#region Overrides

		public virtual new ReportFilterWorkQueueArrivalMatch DetachEntity(ReportFilterWorkQueueArrivalMatch entity)
		{
			return base.DetachEntity(entity) as ReportFilterWorkQueueArrivalMatch;
		}
		
		public virtual new ReportFilterWorkQueueArrivalMatch AttachEntity(ReportFilterWorkQueueArrivalMatch entity)
		{
			return base.AttachEntity(entity) as ReportFilterWorkQueueArrivalMatch;
		}

		public virtual void Combine(ReportFilterWorkQueueArrivalMatchCollection collection)
		{
			base.Combine(collection);
		}

	    /// <summary>
	    /// Returns null if the element at index is not a ReportFilterWorkQueueArrivalMatch.
	    /// </summary>
	    new public ReportFilterWorkQueueArrivalMatch this[int index]
		{
			get
			{
				return base[index] as ReportFilterWorkQueueArrivalMatch;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ReportFilterWorkQueueArrivalMatch);
		}

		#endregion
	}
}
