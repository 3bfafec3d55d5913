/*
 * Base collection of ReportColumn entities. It connects dynamic queries so that loaded tables
 * populate it, reports whether any rows arrived, and wraps the base indexer and attach, detach and
 * combine members with ReportColumn types.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportColumnCollection : esEntityCollection
	{
		public esReportColumnCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "ReportColumnCollection";
		}
	
		#region Query Logic		
		
		protected void InitQuery(esReportColumnQuery query)
		{
			// Routes query results into this collection and shares its connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
			// True means the load produced at least one row.
			return (this.RowCount > 0);
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast passes null when the query is not an esReportColumnQuery.
			this.InitQuery(query as esReportColumnQuery);
		}
		
		#endregion
			
		#region DetachEntity/AttachEntity/Combine Methods

		public virtual ReportColumn DetachEntity(ReportColumn entity)
		{
			return base.DetachEntity(entity) as ReportColumn;
		}
		
		public virtual ReportColumn AttachEntity(ReportColumn entity)
		{
			return base.AttachEntity(entity) as ReportColumn;
		}
		
		public virtual void Combine(ReportColumnCollection collection)
		{
			base.Combine(collection);
		}
		
		new public ReportColumn this[int index]
		{
			get
			{
				// Returns null if the item at the index is not a ReportColumn.
				return base[index] as ReportColumn;
			}
		}

		#endregion

		#region IEnumerable<ReportColumn> Members

		public override Type GetEntityType()
		{
			return typeof(ReportColumn);
		}

		#endregion

	}
}
