/*
 * Typed query for ReportFilterApprovalProcess rows; the string constructor stores a join alias in
 * es.JoinAlias.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessQuery : esReportFilterApprovalProcessQuery
	{
		public ReportFilterApprovalProcessQuery()
		{

		}
		
		public ReportFilterApprovalProcessQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
