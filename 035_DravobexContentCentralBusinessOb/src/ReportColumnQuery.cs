/*
 * Typed dynamic query for report columns. The string overload records a join alias so the query
 * can be joined into another.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.DynamicQuery.Sql;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportColumnQuery : esReportColumnQuery
	{
		public ReportColumnQuery()
		{
		}
		
		public ReportColumnQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
