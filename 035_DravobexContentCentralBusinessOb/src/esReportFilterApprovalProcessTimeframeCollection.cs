/*
 * Base collection of ReportFilterApprovalProcessTimeframe entities. HookupQuery wires a dynamic
 * query to this collection's connection and load callback, and OnQueryLoaded then fills the
 * collection from the returned table. The public methods wrap base members with casts to the
 * concrete entity type.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportFilterApprovalProcessTimeframeCollection : esEntityCollection
	{
		public esReportFilterApprovalProcessTimeframeCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportFilterApprovalProcessTimeframeCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportFilterApprovalProcessTimeframeQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Reports success only when at least one row was loaded; an empty table gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// The as cast gives null for any other query type, and InitQuery then dereferences it, so
		/// only esReportFilterApprovalProcessTimeframeQuery instances may be passed.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esReportFilterApprovalProcessTimeframeQuery);
		}
		#endregion
		
		#region Public Methods
		public virtual ReportFilterApprovalProcessTimeframe DetachEntity(ReportFilterApprovalProcessTimeframe entity)
		{
			return base.DetachEntity(entity) as ReportFilterApprovalProcessTimeframe;
		}
		
		public virtual ReportFilterApprovalProcessTimeframe AttachEntity(ReportFilterApprovalProcessTimeframe entity)
		{
			return base.AttachEntity(entity) as ReportFilterApprovalProcessTimeframe;
		}
		
		public virtual void Combine(ReportFilterApprovalProcessTimeframeCollection collection)
		{
			base.Combine(collection);
		}
		
        /// <summary>
        /// Hides the base indexer with a typed one; an element of another type comes back as null
        /// from the as cast.
        /// </summary>
        public new ReportFilterApprovalProcessTimeframe this[int index]
		{
			get
			{
  return base[index] as ReportFilterApprovalProcessTimeframe;
			}
		}

		#endregion

		/// <summary>
		/// Tells the base collection which entity type it creates for each row.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(ReportFilterApprovalProcessTimeframe);
		}
	}
}
