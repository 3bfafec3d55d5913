/*
 * Base collection of ReportFilterApprovalProcessTimeframeMatch entities. HookupQuery attaches an
 * esReportFilterApprovalProcessTimeframeMatchQuery to this collection's connection and load
 * callback, and OnQueryLoaded fills the collection from the resulting table. Attach, detach,
 * combine and the indexer wrap base members and cast results to the concrete entity type.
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
	public abstract class esReportFilterApprovalProcessTimeframeMatchCollection : esEntityCollection
	{
		public esReportFilterApprovalProcessTimeframeMatchCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ReportFilterApprovalProcessTimeframeMatchCollection";
		}

		#region Query Logic
		protected void InitQuery(esReportFilterApprovalProcessTimeframeMatchQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true when at least one row was loaded and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// Any query that is not an esReportFilterApprovalProcessTimeframeMatchQuery becomes null
		/// through the as cast, and InitQuery would then dereference null.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esReportFilterApprovalProcessTimeframeMatchQuery);
		}
		#endregion
		
		#region Public Methods
		public virtual ReportFilterApprovalProcessTimeframeMatch DetachEntity(ReportFilterApprovalProcessTimeframeMatch entity)
		{
			return base.DetachEntity(entity) as ReportFilterApprovalProcessTimeframeMatch;
		}
		
		public virtual ReportFilterApprovalProcessTimeframeMatch AttachEntity(ReportFilterApprovalProcessTimeframeMatch entity)
		{
			return base.AttachEntity(entity) as ReportFilterApprovalProcessTimeframeMatch;
		}
		
		public virtual void Combine(ReportFilterApprovalProcessTimeframeMatchCollection collection)
		{
			base.Combine(collection);
		}
		
        /// <summary>
        /// The new indexer hides the base one and casts with as, yielding null for an element of
        /// another type.
        /// </summary>
        public new ReportFilterApprovalProcessTimeframeMatch this[int index]
		{
			get
			{
  return base[index] as ReportFilterApprovalProcessTimeframeMatch;
			}
		}

		#endregion

		/// <summary>
		/// Identifies the entity type that the base collection creates when populating.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(ReportFilterApprovalProcessTimeframeMatch);
		}
	}
}
