/*
 * Typed query for ReportFilterApprovalProcess whose column properties build comparisons such as
 * query.Id == id inside a Where clause, using the shared metadata from
 * ReportFilterApprovalProcessMetadata.Meta().
 */
#region

using System;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportFilterApprovalProcessQuery : esDynamicQuery
	{
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return ReportFilterApprovalProcessMetadata.Meta();
			}
		}

		
		
		/// <summary>
		/// Each access returns a new esQueryItem bound to this query and tagged with the column
		/// name and Guid type.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		}
		
		public esQueryItem ApprovalProcessId
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid);
			}
		}
		
	}
}
