/*
 * Query class for ReportFilterWorkQueueArrivalMatch. The string constructor sets the alias this
 * query uses when it is joined with other queries.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterWorkQueueArrivalMatchQuery : esReportFilterWorkQueueArrivalMatchQuery
	{
		public ReportFilterWorkQueueArrivalMatchQuery()
		{
		}
		
		public ReportFilterWorkQueueArrivalMatchQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
