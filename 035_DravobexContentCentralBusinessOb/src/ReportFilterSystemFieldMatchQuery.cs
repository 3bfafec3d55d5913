/*
 * Typed query for ReportFilterSystemFieldMatch rows; one constructor leaves the alias unset, the
 * other stores the given string in es.JoinAlias.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterSystemFieldMatchQuery : esReportFilterSystemFieldMatchQuery
	{
		public ReportFilterSystemFieldMatchQuery()
		{
		}
		
		public ReportFilterSystemFieldMatchQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
