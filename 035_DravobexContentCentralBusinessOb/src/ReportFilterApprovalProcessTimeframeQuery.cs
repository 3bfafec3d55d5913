/*
 * Typed query for ReportFilterApprovalProcessTimeframe rows; the string constructor sets
 * es.JoinAlias for use in joins.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframeQuery : esReportFilterApprovalProcessTimeframeQuery
	{
		public ReportFilterApprovalProcessTimeframeQuery()
		{

		}
		
		public ReportFilterApprovalProcessTimeframeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
