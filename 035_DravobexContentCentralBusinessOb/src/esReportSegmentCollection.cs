/*
 * Typed EntitySpaces collection base for ReportSegment rows. InitQuery binds a query's load
 * callback and connection to this collection. OnQueryLoaded then fills it from the returned
 * DataTable and reports whether any row arrived. HookupQuery lets the base class bind a dynamic
 * query the same way. The remaining members cast base results to ReportSegment with as, so an item
 * of another type comes back as null.
 */
using System;
using System.Data.Common;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportSegmentCollection : esEntityCollection
	{
		public esReportSegmentCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportSegmentCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportSegmentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esReportSegmentQuery);
		}
		#endregion
				
		public virtual ReportSegment DetachEntity(ReportSegment entity)
		{
			return base.DetachEntity(entity) as ReportSegment;
		}
		
		public virtual ReportSegment AttachEntity(ReportSegment entity)
		{
			return base.AttachEntity(entity) as ReportSegment;
		}
		
		public virtual void Combine(ReportSegmentCollection collection)
		{
			base.Combine(collection);
		}
		
		public new ReportSegment this[int index]
		{
			get
			{
				return base[index] as ReportSegment;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ReportSegment);
		}
	}
}
