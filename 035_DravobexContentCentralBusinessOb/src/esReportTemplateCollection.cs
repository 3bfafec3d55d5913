/*
 * Typed EntitySpaces collection base for ReportTemplate rows. InitQuery binds a query's load
 * callback and connection to this collection. OnQueryLoaded then fills it from the returned
 * DataTable and reports whether any row arrived. HookupQuery lets the base class bind a dynamic
 * query the same way. The remaining members cast base results to ReportTemplate with as, so an
 * item of another type comes back as null.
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
	abstract public class esReportTemplateCollection : esEntityCollection
	{
		public esReportTemplateCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportTemplateCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportTemplateQuery query)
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
			this.InitQuery(query as esReportTemplateQuery);
		}
		#endregion
				
		public virtual ReportTemplate DetachEntity(ReportTemplate entity)
		{
			return base.DetachEntity(entity) as ReportTemplate;
		}
		
		public virtual ReportTemplate AttachEntity(ReportTemplate entity)
		{
			return base.AttachEntity(entity) as ReportTemplate;
		}
		
		public virtual void Combine(ReportTemplateCollection collection)
		{
			base.Combine(collection);
		}
		
		public new ReportTemplate this[int index]
		{
			get
			{
				return base[index] as ReportTemplate;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ReportTemplate);
		}
	}

}
