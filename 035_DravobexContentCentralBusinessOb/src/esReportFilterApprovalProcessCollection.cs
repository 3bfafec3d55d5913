/*
 * Collection base for ReportFilterApprovalProcess entities. HookupQuery wires a query to
 * OnQueryLoaded and to the collection's connection, and the loaded table fills the collection.
 * Typed wrappers cast the base members' results to ReportFilterApprovalProcess.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportFilterApprovalProcessCollection : esEntityCollection
	{
		public esReportFilterApprovalProcessCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportFilterApprovalProcessCollection";
		}

		#region Query Logic

		protected void InitQuery(esReportFilterApprovalProcessQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when at least one row was loaded, false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esReportFilterApprovalProcessQuery becomes null through the
			// as cast, and InitQuery then throws NullReferenceException.
			this.InitQuery(query as esReportFilterApprovalProcessQuery);
		}

		#endregion

		virtual public ReportFilterApprovalProcess DetachEntity(ReportFilterApprovalProcess entity)
		{
			return base.DetachEntity(entity) as ReportFilterApprovalProcess;
		}

		virtual public ReportFilterApprovalProcess AttachEntity(ReportFilterApprovalProcess entity)
		{
			return base.AttachEntity(entity) as ReportFilterApprovalProcess;
		}

		virtual public void Combine(ReportFilterApprovalProcessCollection collection)
		{
			base.Combine(collection);
		}

		new public ReportFilterApprovalProcess this[int index]
		{
			get
			{
				// The as cast yields null, rather than throwing, if the stored item is of another
				// type.
				return base[index] as ReportFilterApprovalProcess;
			}
		}

		public override Type GetEntityType()
		{
			// Tells the base collection which entity type it holds.
			return typeof(ReportFilterApprovalProcess);
		}
	}
}
