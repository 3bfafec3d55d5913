/*
 * Typed query for ReportFilterApprovalProcessTimeframeMatch rows; the string constructor stores
 * the alias used when this query takes part in a join.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframeMatchQuery : esReportFilterApprovalProcessTimeframeMatchQuery
	{
		public ReportFilterApprovalProcessTimeframeMatchQuery()
		{

		}
		
		public ReportFilterApprovalProcessTimeframeMatchQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
