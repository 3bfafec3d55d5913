/*
 * Query class for ReportFilterWorkQueueArrival. The string constructor sets the alias this query
 * uses when it is joined with other queries.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterWorkQueueArrivalQuery : esReportFilterWorkQueueArrivalQuery
	{
		public ReportFilterWorkQueueArrivalQuery()
		{
		}
		
		public ReportFilterWorkQueueArrivalQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
