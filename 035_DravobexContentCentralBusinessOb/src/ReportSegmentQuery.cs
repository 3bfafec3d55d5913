/*
 * Query class for ReportSegment. The string constructor sets the alias used when this query takes
 * part in a join.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportSegmentQuery : esReportSegmentQuery
	{
		public ReportSegmentQuery()
		{
		}
		
		public ReportSegmentQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
