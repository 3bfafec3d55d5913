/*
 * Typed query for ReportFilterApprovalProcessTimeframe whose column properties produce comparison
 * items for Where clauses, backed by the shared
 * ReportFilterApprovalProcessTimeframeMetadata.Meta() instance.
 */
#region

using System;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportFilterApprovalProcessTimeframeQuery : esDynamicQuery
	{
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return ReportFilterApprovalProcessTimeframeMetadata.Meta();
			}
		}

		
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		}
		
		/// <summary>
		/// Tagged as a string column, unlike the two Guid items; each access creates a new item
		/// bound to this query.
		/// </summary>
		public esQueryItem ApprovalProcessTimeframeKey
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ApprovalProcessTimeframeKey, esSystemType.String);
			}
		}
		
	}
}
