/*
 * Typed query over report filter packet template rows; the alias constructor names it through
 * es.JoinAlias for use in joins.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterPacketTemplateQuery : esReportFilterPacketTemplateQuery
	{
		public ReportFilterPacketTemplateQuery()
		{
		}
		
		public ReportFilterPacketTemplateQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
